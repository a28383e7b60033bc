using System.Windows;

namespace IOLConfig.Views
{
    /// <summary>
    /// The cycle time window; its DataContext is the USBIOLMstrVM.
    /// </summary>
    public partial class CycleTimeWin : Window
    {
        public CycleTimeWin()
        {
            InitializeComponent();
            Loaded += (sender, e) => ((USBIOLMstrVM)DataContext).CycleTimeWindowLoaded.Execute(this);
            Closing += (sender, e) => ((USBIOLMstrVM)DataContext).CycleTimeWindowClosing.Execute(this);
        }
    }
}
