using System.Windows;

namespace IOLConfig
{
    /// <summary>
    /// The main window; its XAML creates the MainViewModel, and Loaded and Closing go to its
    /// commands.
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
            Loaded += (sender, e) => ((MainViewModel)DataContext).LoadedWindowCommand.Execute(null);
            Closing += (sender, e) => ((MainViewModel)DataContext).ClosingMainWindow.Execute(null);
        }
    }
}
