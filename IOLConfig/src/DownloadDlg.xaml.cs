using System.Windows;

namespace IOLConfig
{
    /// <summary>
    /// Shown while the update installer downloads.
    /// </summary>
    public partial class DownloadDlg : Window
    {
        public DownloadDlg()
        {
            InitializeComponent();
        }
    }
}
