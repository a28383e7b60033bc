using System.Windows;

namespace IOLConfig
{
    /// <summary>
    /// Offers the new version; its XAML creates its AppUpdateVM.
    /// </summary>
    public partial class AppUpdate : Window
    {
        public AppUpdate()
        {
            InitializeComponent();
        }
    }
}
