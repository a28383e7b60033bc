using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace IOLConfig
{
    /// <summary>
    /// The master view; its DataContext is the USBIOLMstrVM. The window events go to the view
    /// model's commands: Loaded reads the master, a tab selection picks the port, and the
    /// parameter grids report edits and focus.
    /// </summary>
    public partial class USBIOLMstrView : UserControl
    {
        public USBIOLMstrView()
        {
            InitializeComponent();
            Loaded += (sender, e) => ViewModel.LoadedUSBWindow.Execute(null);
        }

        private USBIOLMstrVM ViewModel
        {
            get { return (USBIOLMstrVM)DataContext; }
        }

        private void OnPortTabChanged(object sender, SelectionChangedEventArgs e)
        {
            // Selection changes of the combo boxes and grids inside the tabs bubble up to here too.
            if (e.OriginalSource == PortTabs && PortTabs.SelectedItem is TabItem tab)
            {
                ViewModel.TabGettingFocusCMD.Execute((string)tab.Tag);
            }
        }

        private void OnPortModeChanged(object sender, SelectionChangedEventArgs e)
        {
            ViewModel.PortModeChangedCMD.Execute((string)((FrameworkElement)sender).Tag);
        }

        private void OnIOBehaviorChanged(object sender, SelectionChangedEventArgs e)
        {
            ViewModel.IOBehaviorChangedCMD.Execute((string)((FrameworkElement)sender).Tag);
        }

        private void OnParamCellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {
            // The check runs once the edited value has been committed to the row.
            Dispatcher.BeginInvoke(new Action(() => ViewModel.CheckForChangesInParamsCMD.Execute(sender)), DispatcherPriority.Background);
        }

        private void OnParamGridFocusChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if ((bool)e.NewValue)
            {
                ViewModel.ParamGotFocusCMD.Execute(null);
            }
            else
            {
                ViewModel.ParamLostFocusCMD.Execute(null);
            }
        }
    }
}
