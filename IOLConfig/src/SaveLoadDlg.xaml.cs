using System.Windows;

namespace IOLConfig
{
    /// <summary>
    /// The dialog that picks the sections to save or load; its DataContext is a SaveLoadVM.
    /// </summary>
    public partial class SaveLoadDlg : Window
    {
        public SaveLoadDlg()
        {
            InitializeComponent();
            Loaded += (sender, e) => ((SaveLoadVM)DataContext).SaveLoadDlgLoadedCmd.Execute(null);
        }
    }
}
