using System.Windows;
using System.Windows.Controls;

namespace IOLConfig
{
    /// <summary>
    /// The dialog that sets the device's IP address; its DataContext is a SetIPAddressVM.
    /// </summary>
    public partial class SetIPAddressDlg : Window
    {
        public SetIPAddressDlg()
        {
            InitializeComponent();
        }

        private void OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ((SetIPAddressVM)DataContext).SetIPOptionIndexChangedCMD.Execute(null);
        }
    }
}
