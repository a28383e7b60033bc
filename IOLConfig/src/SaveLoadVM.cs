/*
 * View model for the dialog that asks which sections of a configuration to save or load. The
 * Loaded command reads IOLinkConfig.SavingConfig to choose the mode, then sets the title, the
 * message and the two checkbox states. The confirm command copies the checkbox values back into
 * PortSetupFlag and ParametersFlag and closes the dialog. TheModel must be assigned before the
 * dialog loads, since both commands dereference it.
 */
using DevExpress.Mvvm;
using System.Windows;

namespace IOLConfig
{
    public class SaveLoadVM : ViewModelCommon
    {
        // Internal
        private Model _model;
        private string _titleText;
        private string _userMsg;
        /// <summary>
        /// The Checked fields hold the user's selection; the Enabled fields decide whether the user
        /// may change it.
        /// </summary>
        private bool _portSetupChecked;
        private bool _parametersChecked;
        private bool _portSetupEnabled;
        private bool _parametersEnabled;

        public Model TheModel 
        {
            get { return _model; }
            set
            {
                _model = value;
                RaisePropertiesChanged(nameof(TheModel));
            }
        }

        public string TitleText
        {
            get { return _titleText; }
            set
            {
                _titleText = value;
                RaisePropertiesChanged(nameof(TitleText));
            }
        }

        public string UserMsg
        {
            get { return _userMsg; }
            set
            {
                _userMsg = value;
                RaisePropertiesChanged(nameof(UserMsg));
            }
        }

        public bool PortSetupChecked
        {
            get { return _portSetupChecked; }
            set
            {
                _portSetupChecked = value;
                RaisePropertiesChanged(nameof(PortSetupChecked));
            }
        }

        public bool ParametersChecked
        {
            get { return _parametersChecked; }
            set
            {
                _parametersChecked = value;
                RaisePropertiesChanged(nameof(ParametersChecked));
            }
        }

        public bool PortSetupEnabled
        {
            get { return _portSetupEnabled; }
            set
            {
                _portSetupEnabled = value;
                RaisePropertiesChanged(nameof(PortSetupEnabled));
            }
        }
        public bool ParametersEnabled
        {
            get { return _parametersEnabled; }
            set
            {
                _parametersEnabled = value;
                RaisePropertiesChanged(nameof(ParametersEnabled));
            }
        }

        #region Interface Bindings
        public DelegateCommand SaveLoadDlgLoadedCmd { get; private set; }
        public DelegateCommand<object> ConfirmCmd { get; private set; }
        #endregion


        public SaveLoadVM()
        {
            // Interface delegates
            SaveLoadDlgLoadedCmd = new DelegateCommand(SaveLoadDlgLoadedCmdImpl);
            ConfirmCmd = new DelegateCommand<object>(ConfirmCmdImpl);
        }

        /// <summary>
        /// In save mode both boxes are enabled, with port setup preselected and parameters not. In
        /// load mode each box is checked and enabled only if the loaded config set its flag. So a
        /// section the file lacks starts unchecked and cannot be turned on, while a section it has
        /// starts checked and can be turned off.
        /// </summary>
        private void SaveLoadDlgLoadedCmdImpl()
        {
            if (TheModel.IOLinkConfig.SavingConfig)
            {
                TitleText = "Save Config";
                string saveOrLoad = "save";
                PortSetupChecked = true;
                ParametersChecked = false;
                PortSetupEnabled = ParametersEnabled = true;

                UserMsg = string.Format("Please select data to {0}", saveOrLoad);
            }
            else
            {
                TitleText = "Load Config";
                string saveOrLoad = "load";
                // when loading config
                // set if config has any sections with parameters
                // if parameters exists, parameters checkbox
                // should show checked by default and should be enabled
                PortSetupChecked = PortSetupEnabled = TheModel.IOLinkConfig.PortSetupFlag;
                ParametersChecked = ParametersEnabled = TheModel.IOLinkConfig.ParametersFlag;

                UserMsg = string.Format("Please select data to {0}", saveOrLoad);
            }
        }

        /// <summary>
        /// Writes the final checkbox states into the shared IOLinkConfig, replacing the load-time
        /// values, so after a load they can only keep or narrow what the file contained. param must
        /// be the dialog Window: the as-cast yields null for any other object, and Close would then
        /// throw.
        /// </summary>
        private void ConfirmCmdImpl(object param)
        {
            TheModel.IOLinkConfig.PortSetupFlag = PortSetupChecked;
            TheModel.IOLinkConfig.ParametersFlag = ParametersChecked;

            (param as Window).Close();
        }
    }
}
