using System.Windows;

namespace IOLConfig
{
    /// <summary>
    /// The IODD finder dialog; its DataContext is an IODDFinderVM.
    /// </summary>
    public partial class IODDFinderDlg : Window
    {
        public IODDFinderDlg()
        {
            InitializeComponent();
            Loaded += (sender, e) => ((IODDFinderVM)DataContext).IODDFinderDlgLoadedCmd.Execute(null);
        }
    }
}
