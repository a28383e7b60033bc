using System.Windows;
using System.Windows.Controls;

namespace IOLConfig
{
    /// <summary>
    /// The subnet scan dialog; its DataContext is a ScanVM.
    /// </summary>
    public partial class ScanDlg : Window
    {
        public ScanDlg()
        {
            InitializeComponent();
        }

        private void OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ((ScanVM)DataContext).IPAddressSelectionChangedCMD.Execute(null);
        }
    }
}
