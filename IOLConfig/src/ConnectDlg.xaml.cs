using System.Windows;

namespace IOLConfig
{
    /// <summary>
    /// The connection dialog; its DataContext is a ConnectVM.
    /// </summary>
    public partial class ConnectDlg : Window
    {
        public ConnectDlg()
        {
            InitializeComponent();
        }
    }
}
