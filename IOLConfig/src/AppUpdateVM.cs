/*
 * View model for an update dialog that exposes current and new version strings and an upgrade
 * command, which sets the dialog result to "Success" and closes the window passed as the command
 * parameter.
 */
using System.Windows.Input;
using System.Windows;
using DevExpress.Mvvm;

namespace IOLConfig
{
    class AppUpdateVM : ViewModelCommon
    {
        public AppUpdateVM() : base()
        {
            UpgradeItCMD = new DelegateCommand<object>(UpgradeItCMDImpl);
        }

        public string CurrentVersion
        {
            get
            {
                return _curVersion;
            }
        }

        public string NewVersion
        {
            get
            {
                return _newVersion;
            }
        }

        public ICommand UpgradeItCMD { get; private set; }

        void UpgradeItCMDImpl(object param)
        {
            // The command parameter is taken to be the dialog's Window, so the result is set
            // before that window closes.
            _dialogResult = "Success";
            (param as Window).Close();
        }
    }
}
