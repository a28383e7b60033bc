using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace IOLConfig
{
    /// <summary>
    /// The master view; its DataContext is the USBIOLMstrVM. The window events go to the view
    /// model's commands: Loaded reads the master, a tab selection picks the port, and the
    /// parameter grids report edits and focus. Once the ports are found, the tab of the first port
    /// with a device is selected. The handlers do nothing once the DataContext is another view model.
    /// </summary>
    public partial class USBIOLMstrView : UserControl
    {
        public USBIOLMstrView()
        {
            InitializeComponent();
            Loaded += (sender, e) => ViewModel?.LoadedUSBWindow.Execute(null);
            DataContextChanged += (sender, e) =>
            {
                if (e.OldValue is USBIOLMstrVM oldVM) oldVM.PropertyChanged -= OnViewModelPropertyChanged;
                if (e.NewValue is USBIOLMstrVM newVM) newVM.PropertyChanged += OnViewModelPropertyChanged;
            };
        }

        private USBIOLMstrVM ViewModel
        {
            get { return DataContext as USBIOLMstrVM; }
        }

        private void OnViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Raised from the worker thread that checks the ports; selecting the tab runs
            // OnPortTabChanged, as a click does.
            if (e.PropertyName == "TabsVisible")
            {
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    int firstPort = ((USBIOLMstrVM)sender).TabsVisible.IndexOf(true);
                    if (firstPort >= 0) PortTabs.SelectedIndex = firstPort;
                }));
            }
        }

        private void OnPortTabChanged(object sender, SelectionChangedEventArgs e)
        {
            // Selection changes of the combo boxes and grids inside the tabs bubble up to here too.
            if (ViewModel != null && e.OriginalSource == PortTabs && PortTabs.SelectedItem is TabItem tab)
            {
                ViewModel.TabGettingFocusCMD.Execute((string)tab.Tag);
            }
        }

        private void OnPortModeChanged(object sender, SelectionChangedEventArgs e)
        {
            if (ViewModel != null && ((ComboBox)sender).SelectedItem != null)
            {
                ViewModel.PortModeChangedCMD.Execute((string)((FrameworkElement)sender).Tag);
            }
        }

        private void OnIOBehaviorChanged(object sender, SelectionChangedEventArgs e)
        {
            if (ViewModel != null && ((ComboBox)sender).SelectedItem != null)
            {
                ViewModel.IOBehaviorChangedCMD.Execute((string)((FrameworkElement)sender).Tag);
            }
        }

        private void OnParamCellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {
            // The check runs once the edited value has been committed to the row.
            Dispatcher.BeginInvoke(new Action(() => ViewModel?.CheckForChangesInParamsCMD.Execute(sender)), DispatcherPriority.Background);
        }

        private void OnParamGridFocusChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (ViewModel == null)
            {
                return;
            }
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
