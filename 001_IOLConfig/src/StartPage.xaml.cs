using System.Windows.Controls;

namespace IOLConfig
{
    /// <summary>
    /// Interaction logic for StartPage.xaml
    /// </summary>
    public partial class StartPage : UserControl
    {
        /// <summary>
        /// The page has no content or logic of its own beyond the generated initialization.
        /// </summary>
        public StartPage()
        {
            InitializeComponent();
        }
    }
}
