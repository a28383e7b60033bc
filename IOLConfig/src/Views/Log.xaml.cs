using System.Windows;

namespace IOLConfig.Views
{
    /// <summary>
    /// The notifications window; its DataContext is the MainViewModel.
    /// </summary>
    public partial class Log : Window
    {
        public Log()
        {
            InitializeComponent();
            Loaded += (sender, e) => ((MainViewModel)DataContext).LoadedLogWindowCMD.Execute(null);
            Closing += (sender, e) => ((MainViewModel)DataContext).ClosingLogWindowCMD.Execute(null);
        }
    }
}
