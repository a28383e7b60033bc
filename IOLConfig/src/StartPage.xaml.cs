using System.Windows.Controls;

namespace IOLConfig
{
    /// <summary>
    /// Interaction logic for StartPage.xaml
    /// </summary>
    public partial class StartPage : UserControl
    {
        /// <summary>
        /// The page has no logic of its own: Loaded goes to the StartPageVM, which loads the images.
        /// </summary>
        public StartPage()
        {
            InitializeComponent();
            Loaded += (sender, e) => ((StartPageVM)DataContext).LoadedWindowCommand.Execute(null);
        }
    }
}
