/*
 * Acts as the main window's view model: it owns the shared model and drives connecting,
 * disconnecting, configuration files, polling, update checks and shutdown. The constructor builds
 * the Model, the start-page and USB master child view models, and wires events in both directions.
 * This class raises NewIODDFileRead, IOLinkDevDisConnected, ClosingApp, LoadConfigFile,
 * SaveConfigFile and TogglePolling for USBIOLMstrVM to handle. That child reports back through
 * FoundIOLDevice, CleanupAfterDisconnect and FinishedShutdown. Each connect attempt creates a new
 * static Comms and device and hands the device to both child view models, and CurrentScreen
 * switches between the two children as the connection state changes.
 */
namespace IOLConfig
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.IO.Ports;
    using System.Net;
    using System.Reflection;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Media;
    using System.Xml;
    using CommsLib;
    using DevExpress.Mvvm;
    using IOLConfig.Properties;
    using Microsoft.Win32;

    /// <summary>
    /// Notifications and connection health are static, so every instance reads the same
    /// NotificationCls and ConnHealth, and the last constructor to run replaces them.
    /// </summary>
    public class MainViewModel : ViewModelCommon
    {
        public static object lockObj = new object();

        /// <summary>
        /// A new source and token are created on every connect attempt in OnModbusDeviceConnect.
        /// </summary>
        private CancellationTokenSource _source;
        private CancellationToken _token;
        /// <summary>
        /// Set by the log window's loaded command and cleared by its closing command, so
        /// ShowNotesCMDImpl opens at most one log window at a time.
        /// </summary>
        private bool _showingLogWindow;
        private string _togglePollText;
        private string _titleText;
        private string _usbDevModel;
        private string _statusLabelStr;
        private string _currentFileStr;
        private Model _model;
        private bool _devConnected;
        /// <summary>
        /// The same object is stored in theDevice, _mainDevice and _iolDevice; these stay null
        /// until the first connect attempt.
        /// </summary>
        private IOLMstrXPortDev.Device theDevice;
        private EvdaRa.IDeviceEx _mainDevice;
        private EvdaRa.IModbusIOLDevice _iolDevice;
        public static bool _deviceTabVisible;
        private string _ioLinkDevModel;
        private StartPageVM _startPageVM;
        private USBIOLMstrVM _usbIOLMstrVM;
        /// <summary>
        /// Static so that every instance shares the serial or Ethernet link; it is replaced on each
        /// connect attempt and its serial port is disposed on disconnect and on shutdown.
        /// </summary>
        public static Comms _commsInterface;
        private IOLConfig.Views.Log _logWindow;

        /// <summary>
        /// Handled by USBIOLMstrVM, which the constructor subscribes to each of these events.
        /// </summary>
        public event EventHandler<StringEventArgs> NewIODDFileRead;

        public event EventHandler<StringEventArgs> IOLinkDevDisConnected;

        public event EventHandler<StringEventArgs> ClosingApp;

        public event EventHandler<StringEventArgs> LoadConfigFile;

        public event EventHandler<StringEventArgs> SaveConfigFile;

        public event EventHandler<StringEventArgs> TogglePolling;

        /// <summary>
        /// TogglePollingCMDImpl decides the next action by checking whether the current button text
        /// contains "Stop", so these two strings have to keep that difference.
        /// </summary>
        private const string StopPollingTxt = "Stop Polling";
        private const string StartPollingTxt = "Start Polling";
        /// <summary>
        /// DXM command numbers passed to GetNetworkSettings to read the subnet and gateway after an
        /// Ethernet connection to a DXM.
        /// </summary>
        private const int GET_SUBNET_CMD = 17;
        private const int GET_GATEWAY_CMD = 18;

        public string TogglePollText
        {
            get
            {
                return _togglePollText;
            }
            set
            {
                _togglePollText = value;
                RaisePropertyChanged("TogglePollText");
            }
        }


        public string TitleText
        {
            get
            {
                return _titleText;
            }
            set
            {
                _titleText = value;
                RaisePropertyChanged("TitleText");
            }
        }


        public string USBDevModel
        {
            get
            {
                return _usbDevModel;
            }

            set
            {
                _usbDevModel = value;
                this.RaisePropertiesChanged("USBDevModel");
            }
        }

        public string StatusLabelStr
        {
            get
            {
                return _statusLabelStr;
            }

            set
            {
                _statusLabelStr = value;
                this.RaisePropertiesChanged("StatusLabelStr");
            }
        }

        public string CurrentFileStr
        {
            get
            {
                return _currentFileStr;
            }

            set
            {
                _currentFileStr = value;
                this.RaisePropertiesChanged("CurrentFileStr");
            }
        }

        public bool Connected
        {
            get
            {
                return _devConnected;
            }

            set
            {
                _devConnected = value;
                this.RaisePropertiesChanged("Connected");
            }
        }

        public Model TheModel
        {
            get
            {
                return _model;
            }

            set
            {
                _model = value;
                this.RaisePropertiesChanged("TheModel");
            }
        }

        /// <summary>
        /// Static, so the current screen is shared by all instances rather than held per object.
        /// </summary>
        protected static ViewModelBase _currentScreen;
        public ViewModelBase CurrentScreen
        {
            get
            {
                return _currentScreen;
            }

            set
            {
                _currentScreen = value;
                RaisePropertiesChanged("CurrentScreen");
            }
        }

        public string IOLinkDevModel
        {
            get
            {
                return _ioLinkDevModel;
            }

            set
            {
                _ioLinkDevModel = value;
                this.RaisePropertiesChanged("IOLinkDevModel");
            }
        }

        public static NotificationCls _notes;
        /// <summary>
        /// The getter always rebuilds the text from the shared NotificationCls. The setter ignores
        /// its value and only raises a change notification, which OnAddedNotify also does whenever
        /// a note is added.
        /// </summary>
        public string CurrentNotificatons
        {
            get
            {
                return _notes.GetAllNotes();
            }

            set
            {
                this.RaisePropertiesChanged("CurrentNotificatons");
            }
        }

        public static ConnHealth _connHealth;
        /// <summary>
        /// Like CurrentNotificatons, the getter reads the shared ConnHealth and the setter drops
        /// its value. Assigning any number only makes the binding read the health again, and
        /// OnChangedConnHealth does the same.
        /// </summary>
        public int ConnectHealth
        {
            get
            {
                return _connHealth.GetHealth();
            }

            set
            {
                this.RaisePropertiesChanged("ConnectHealth");
            }
        }

        public bool NewUpdate
        {
            get
            {
                return _newUpdate;
            }
            set
            {
                _newUpdate = value;
                this.RaisePropertiesChanged("NewUpdate");
            }
        }

        public bool DeviceTabVisible
        {
            get
            {
                return _deviceTabVisible;
            }
            set
            {
                _deviceTabVisible = value;
                this.RaisePropertiesChanged("DeviceTabVisible");
            }
        }

        public DelegateCommand ShowNotesCMD { get; private set; }

        public DelegateCommand ClearNotesCMD { get; private set; }

        public DelegateCommand ConnectDeviceCMD { get; private set; }

        public DelegateCommand DisconnectDeviceCMD { get; private set; }

        public DelegateCommand OpenExistingConfigFileCMD { get; private set; }

        public DelegateCommand LoadConfigFileCMD { get; private set; }

        public DelegateCommand SaveConfigFileCMD { get; private set; }

        public DelegateCommand OpenNewConfigFileCMD { get; private set; }

        public DelegateCommand<object> ExitAppCMD { get; private set; }

        public DelegateCommand ClosingMainWindow { get; private set; }

        public DelegateCommand LoadedWindowCommand { get; private set; }

        public DelegateCommand AppUpdateCMD { get; private set; }

        public DelegateCommand HelpFileCMD { get; private set; }

        public DelegateCommand ClosingLogWindowCMD { get; private set; }

        public DelegateCommand LoadedLogWindowCMD { get; private set; }

        public DelegateCommand OpenSetIPAddressDlgCMD { get; private set; }

        public DelegateCommand TogglePollingCMD { get; private set; }

        public static SolidColorBrush GREENBRUSH;

        public static SolidColorBrush YELLOWBRUSH;

        public static SolidColorBrush REDBRUSH;

        protected static string ProgFilesFolder =  string.Empty;

        /// <summary>
        /// Order matters here: _notes and _connHealth must exist before ConnectHealth is assigned,
        /// because the notification makes bindings call getters that dereference them.
        /// </summary>
        public MainViewModel()
        {
            TogglePollText = StopPollingTxt;
            _logWindow = null;
            _notes = new NotificationCls();
            _notes.AddedItem += this.OnAddedNotify;
            _connHealth = new ConnHealth();
            _connHealth.ChangedConnHealth += this.OnChangedConnHealth;

            GREENBRUSH = new SolidColorBrush(Colors.Green);
            YELLOWBRUSH = new SolidColorBrush(Colors.Yellow);
            REDBRUSH = new SolidColorBrush(Colors.Red);
            // The 1 is discarded by the setter; this line only raises the first ConnectHealth
            // notification.
            ConnectHealth = 1;

            this.ShowNotesCMD = new DelegateCommand(this.ShowNotesCMDImpl);
            this.ClearNotesCMD = new DelegateCommand(this.ClearNotesCMDImpl);

            this.ConnectDeviceCMD = new DelegateCommand(this.ConnectDeviceCMDImpl);
            this.DisconnectDeviceCMD = new DelegateCommand(this.DisconnectDeviceCMDImpl);

            this.OpenExistingConfigFileCMD = new DelegateCommand(this.OpenExistingConfigFileCMDImpl);
            this.LoadConfigFileCMD = new DelegateCommand(this.LoadConfigFileCMDImpl);
            this.SaveConfigFileCMD = new DelegateCommand(this.SaveConfigFileCMDImpl);

            this.ExitAppCMD = new DelegateCommand<object>(this.ExitAppCMDImpl);
            this.ClosingMainWindow = new DelegateCommand(this.ClosingMainWindowImpl);
            this.LoadedWindowCommand = new DelegateCommand(this.LoadedWindowCommandImpl);
            this.AppUpdateCMD = new DelegateCommand(this.AppUpdateCMDImpl);
            this.HelpFileCMD = new DelegateCommand(this.HelpFileCMDImpl);

            this.LoadedLogWindowCMD = new DelegateCommand(this.LoadedLogWindowCMDImpl);
            this.ClosingLogWindowCMD = new DelegateCommand(this.ClosingLogWindowCMDImpl);
            this.OpenSetIPAddressDlgCMD = new DelegateCommand(this.OpenSetIPAddressDlgCMDImpl);
            this.TogglePollingCMD = new DelegateCommand(this.TogglePollingCMDImpl);

            // Keeps only the last path segment, for example "C:\Program Files (x86)" becomes
            // "Program Files (x86)". Every install path built from it is then rebuilt under "C:\".
            ProgFilesFolder = Environment.Is64BitOperatingSystem ? Environment.GetEnvironmentVariable("ProgramFiles(x86)") : Environment.GetEnvironmentVariable("ProgramFiles");
            ProgFilesFolder = ProgFilesFolder.Substring(ProgFilesFolder.LastIndexOf('\\') + 1);

            string tempStr = Assembly.GetExecutingAssembly().GetName().Version.ToString();
            this.TitleText = "IO-Link Config v" + tempStr.Substring(0, tempStr.Length - 2);

            TheModel = new Model();
            // Default serial settings used until the connect dialog changes them.
            TheModel.ConnectionSettings.ParityVal = Parity.None;
            TheModel.ConnectionSettings.CommPort = "COM8";
            TheModel.ConnectionSettings.BaudRate = "19200";
            StatusLabelStr = string.Empty;

            // _mainDevice and _iolDevice are still null at this point; OnModbusDeviceConnect
            // assigns the real device to both child view models later.
            this._startPageVM = new StartPageVM(this.TheModel, this._mainDevice);
            this._startPageVM.ModbusDeviceConnect += this.OnModbusDeviceConnect;
            this._startPageVM.ProgFilesFolder = ProgFilesFolder;

            this.TheModel.IODDFinder.DownloadPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "\\";

            // USBIOLMstrVM gets this instance as well, and its three events report IO-Link device
            // detection, disconnect cleanup and completed shutdown back here.
            this._usbIOLMstrVM = new USBIOLMstrVM(this.TheModel, this._mainDevice, this._iolDevice, this);
            this._usbIOLMstrVM.FoundIOLDevice += this.OnIOLDeviceConnected;
            this._usbIOLMstrVM.CleanupAfterDisconnect += this.CleanupOnDisconnect;
            this._usbIOLMstrVM.FinishedShutdown += this.OnFinishedShutdown;
            this._usbIOLMstrVM.ProgFilesFolder = ProgFilesFolder;

            // Subscribe USB to events
            this.NewIODDFileRead += this._usbIOLMstrVM.OnNewIODDFileRead;
            this.IOLinkDevDisConnected += this._usbIOLMstrVM.OnIOLinkDevDisConnected;
            this.ClosingApp += this._usbIOLMstrVM.OnClosingApp;
            this.LoadConfigFile += this._usbIOLMstrVM.OnLoadConfigFile;
            this.SaveConfigFile += this._usbIOLMstrVM.OnSaveConfigFile;
            this.TogglePolling += this._usbIOLMstrVM.OnTogglePolling;

            // The app starts on the start page and switches to the USB master view only after a
            // successful connect.
            this.CurrentScreen = this._startPageVM;
            this.Connected = false;
            this.DeviceTabVisible = false;
            USBDevModel = "";

            // Read the IODD standard defs files during construction
            this.ReadStdDefsFile();
            // Both readers go through Utils and write into TheModel, so they must run after the
            // Model has been created.
            this.ReadStdUnitsFile();

            // Send start app event to Sentry
            Utils.SendSentryMessage(new Dictionary<string, string> { { "Username", Environment.UserName }, { "Device", USBDevModel } }, "Prod  Launching IOLConfig!");

            // Create file with IODD Map if one hasn't been created at the desired location
            if (!File.Exists(IOLConfig.Properties.Resources.IODDMapFile))
            {
                // Dispose releases the handle returned by File.Create at once, leaving an empty
                // file that later code can open.
                File.Create(IOLConfig.Properties.Resources.IODDMapFile).Dispose();
            }
        }

        /// <summary>
        /// Subscribed to NotificationCls.AddedItem so the log window's bound text refreshes on
        /// every new note.
        /// </summary>
        public void OnAddedNotify(object sender, System.EventArgs e)
        {
            this.RaisePropertiesChanged("CurrentNotificatons");
        }

        public void OnChangedConnHealth(object sender, System.EventArgs e)
        {
            this.RaisePropertiesChanged("ConnectHealth");
        }

        /// <summary>
        /// The command parameter must be the main Window, or the cast throws; closing it goes
        /// through the same closing path as the title-bar X button.
        /// </summary>
        private void ExitAppCMDImpl(object mainWindow)
        {
            ((Window)mainWindow).Close();
        }

        // Clean up resources if the main window closes with the upper right X button
        private void ClosingMainWindowImpl()
        {
            // The argument is ignored, because OnClosingApp always raises ClosingApp with an empty
            // payload.
            OnClosingApp(new StringEventArgs(""));
        }

        /// <summary>
        /// Runs when USBIOLMstrVM raises FinishedShutdown. Only then are the serial port and any
        /// open log window closed, so the child can finish its own shutdown while the link is still
        /// alive.
        /// </summary>
        private void OnFinishedShutdown(object sender, EventArgs e)
        {
            if (_commsInterface != null)
            {
                _commsInterface.DisposeSerialPort();
            }
            if (_logWindow != null)
            {
                _logWindow.Close();
            }
        }

        // Check for new updates
        private async void LoadedWindowCommandImpl()
        {
            // The check runs on a thread-pool thread so the web request does not block the UI
            // while the window loads.
            bool updateAvailable = await Task.Run(() =>
            {
                return CheckForUpdates();
            });

            // NewUpdate is only ever set to true here; a failed check leaves it unchanged.
            if (updateAvailable)
            {
                NewUpdate = true;
            }
        }

        private void LoadedLogWindowCMDImpl()
        {
            _showingLogWindow = true;
        }

        private void ClosingLogWindowCMDImpl()
        {
            _showingLogWindow = false;
        }

        /// <summary>
        /// Goes through the same dialog flow the start page uses when it raises
        /// ModbusDeviceConnect.
        /// </summary>
        private void ConnectDeviceCMDImpl()
        {
            // If a connection to another device wants to be made from the start up view, revert to the usb view
            this.OnModbusDeviceConnect(this, new StringEventArgs(""));
        }

        /// <summary>
        /// The payload sent to USBIOLMstrVM is the action just chosen, while the button text
        /// switches to the opposite action. For example, text "Stop Polling" sends "Stop" and
        /// changes the text to "Start Polling".
        /// </summary>
        private void TogglePollingCMDImpl()
        {
            StringEventArgs sevent = new StringEventArgs("");
            if (TogglePollText.Contains("Stop"))
            {
                sevent.Payload = "Stop";
                TogglePollText = StartPollingTxt;
            }
            else
            {
                sevent.Payload = "Start";
                TogglePollText = StopPollingTxt;
            }
            OnTogglePolling(sevent);
        }

        /// <summary>
        /// The dialog is prefilled from the current connection IP and the last known subnet and
        /// gateway, which OnModbusDeviceConnect reads from a DXM.
        /// </summary>
        private void OpenSetIPAddressDlgCMDImpl()
        {
            var setIPDlg = new SetIPAddressDlg();
            var setIPVM = new SetIPAddressVM();
            setIPVM.TheModel = TheModel;
            setIPVM.NewIPAddress = TheModel.ConnectionSettings.DeviceIPAddress;
            setIPVM.NewSubnet = TheModel.SetIPAddressInfo.NewSubnet;
            setIPVM.NewGateway = TheModel.SetIPAddressInfo.NewGateway;
            setIPDlg.DataContext = setIPVM;

            // Preset to "Fail" so that closing the dialog without the dialog setting "Success"
            // counts as cancelled.
            TheModel.SetIPAddressInfo.Message = "Fail";

            setIPDlg.ShowDialog();

            if (TheModel.SetIPAddressInfo.Message == "Success")
            {
                if (TheModel.SetIPAddressInfo.ManuallySetIP)
                {
                    TheModel.ConnectionSettings.DeviceIPAddress = TheModel.SetIPAddressInfo.NewIPAddress;
                }
                else
                {
                    TheModel.ConnectionSettings.DeviceIPAddress = "0.0.0.0";
                }
                // The address is saved in user settings so that later sessions can use it.
                Settings.Default.LastIPAddress = TheModel.ConnectionSettings.DeviceIPAddress;
                Settings.Default.Save();

                // Disconnect the device and let the user reconnect with new IP settings via the connect dialog
                DisconnectDeviceCMDImpl();
            }
        }

        /// <summary>
        /// No new window is opened while _showingLogWindow is true.
        /// </summary>
        private void ShowNotesCMDImpl()
        {
            if (!_showingLogWindow)
            {
                _logWindow = new IOLConfig.Views.Log();
                _logWindow.DataContext = this;
                _logWindow.Show();
            }
        }

        private void ClearNotesCMDImpl()
        {
            _notes.ClearAllNotes();
        }

        /// <summary>
        /// Payload "Full" is passed to USBIOLMstrVM, which is expected to raise
        /// CleanupAfterDisconnect and so reach CleanupOnDisconnect.
        /// </summary>
        private void DisconnectDeviceCMDImpl()
        {
            DeviceTabVisible = false;
            this.OnIOLinkDevDisConnected(new StringEventArgs("Full"));
        }

        /// <summary>
        /// Resets the UI to the disconnected start page and disposes the serial port of the shared
        /// Comms, if a connect attempt ever created one.
        /// </summary>
        public void CleanupOnDisconnect(object sender, StringEventArgs e)
        {
            Connected = false;
            this.USBDevModel = "";
            this.IOLinkDevModel = "";
            CurrentScreen = this._startPageVM;
            if (_commsInterface != null)
            {
                _commsInterface.DisposeSerialPort();
            }
        }

        private void OpenExistingConfigFileCMDImpl()
        {
            var fileDlg = new OpenFileDialog();

            // The file is parsed by Utils.ReadIODDFile together with the current USB device model,
            // so which IODD applies can depend on the connected master.
            fileDlg.Filter = "IODD files (*.xml)|*.xml";
            fileDlg.InitialDirectory = System.Environment.GetFolderPath(Environment.SpecialFolder.Personal);

            if (fileDlg.ShowDialog() == true)
            {
                Utils.ReadIODDFile(fileDlg.FileName, this, this.TheModel, USBDevModel);
            }
        }

        private void LoadConfigFileCMDImpl()
        {
            var fileDlg = new OpenFileDialog();

            fileDlg.Filter = "Config Files (*.config)|*.config";

            if (fileDlg.ShowDialog() == true)
            {
                string strFilename = fileDlg.FileName;
                string titleStr = "Load Configuration";

                // Utils.LoadConfigFile fills TheModel; when it fails, a firmware ID mismatch takes
                // priority over a configuration mismatch, and any other failure gets a generic
                // error.
                if (Utils.LoadConfigFile(strFilename, this.TheModel, this))
                {
                    MessageBox.Show("Configuration Successfully Loaded", titleStr, MessageBoxButton.OK, MessageBoxImage.Information);
                }
                else
                {
                    if (this.TheModel.IOLinkConfig.FWIDMismatch)
                    {
                        MessageBox.Show(this.TheModel.IOLinkConfig.FWIDMismatchMsg, titleStr, MessageBoxButton.OK, MessageBoxImage.Error);
                    }
                    else if (this.TheModel.IOLinkConfig.ConfigMismatch)
                    {
                        MessageBox.Show(this.TheModel.IOLinkConfig.ConfigMismatchMsg, titleStr, MessageBoxButton.OK, MessageBoxImage.Warning);
                    }
                    else
                    {
                        MessageBox.Show("Load Configuration Failed", titleStr, MessageBoxButton.OK, MessageBoxImage.Error);
                    }
                }
            }
        }

        private void SaveConfigFileCMDImpl()
        {
            var fileDlg = new SaveFileDialog();

            fileDlg.Filter = "IO Link Config Files (*.config)|*.config";
            // DefaultExt adds ".config" when the user types a name without an extension.
            fileDlg.DefaultExt = "config";
            
            if (fileDlg.ShowDialog() == true)
            {
                if (Utils.SaveConfigFile(fileDlg.FileName, TheModel, this))
                {
                    MessageBox.Show("Configuration Saved Successfully", "Save Configuration", MessageBoxButton.OK, MessageBoxImage.Information);
                }
                else
                {
                    MessageBox.Show("Configuration Save Failed", "Save Configuration", MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
        }

        /// <summary>
        /// Also called directly by ConnectDeviceCMDImpl. Every call builds a new Comms and device
        /// and shares them with both child view models before the dialog opens, so even a cancelled
        /// attempt replaces the previous link objects.
        /// </summary>
        public async void OnModbusDeviceConnect(object sender, StringEventArgs e)
        {
            var connDlg = new ConnectDlg();
            var connectVM = new ConnectVM();

            connectVM.TheModel = this.TheModel;
            connDlg.DataContext = connectVM;

            this._source = new CancellationTokenSource();
            this._token = this._source.Token;
            _commsInterface = new Comms();
            this.theDevice = new IOLMstrXPortDev.Device(_commsInterface);
            this._mainDevice = this.theDevice;
            this._iolDevice = this.theDevice;
            this._startPageVM.MainDevice = this._mainDevice;
            this._usbIOLMstrVM.MainDevice = this._mainDevice;
            this._usbIOLMstrVM.IOLDevice = this._iolDevice;

            try
            {
                // _dialogResult is preset to "Failed", so only a ConnectDlg that writes "Success"
                // triggers a real ConnectAsync. It is cleared again on every exit path.
                _dialogResult = "Failed";
                connDlg.ShowDialog();

                string retValue = "";
                bool suppressMsg = false;
                // The connection type chosen in the dialog becomes the "Serial" or "Ethernet"
                // string that ConnectAsync expects.
                string connTypeString = TheModel.ConnectionSettings.ConnType == Comms.ConnectionType.Serial ? "Serial" : "Ethernet";

                if (_dialogResult.Contains("Success"))
                {
                    // int.Parse throws on a non-numeric baud rate, and the catch below handles
                    // that as a failed connection.
                    retValue = await this._mainDevice.ConnectAsync(0, TheModel.ConnectionSettings.ParityVal, 3000, int.Parse(TheModel.ConnectionSettings.BaudRate), 1,
                connTypeString, TheModel.ConnectionSettings.CommPort, TheModel.ConnectionSettings.DeviceIPAddress, TheModel.ConnectionSettings.DevicePortNum,
                TheModel.ConnectionSettings.SlaveID);
                }
                else
                {
                    retValue = "Failed";
                    // A cancelled dialog counts as a failure but shows no message box or note; it
                    // only sends the failure report.
                    suppressMsg = true;
                }

                // Check retValue for proper connection, then establish master port
                if (!retValue.Contains("Failed"))
                {
                    // Over Ethernet the first ':'-separated field holds the model name as
                    // comma-separated decimal codes, so it is decoded and the reply is rebuilt
                    // with commas. For example "68,88,77,0:A:B:C:D" becomes "DXM,A,B,C,D,".
                    if (connTypeString == "Ethernet")
                    {
                        string modifiedResultString = "";
                        string[] tempResult = retValue.Split(':');
                        tempResult[0] = GetModelName(tempResult[0]);
                        // The device tab and the subnet and gateway reads apply only to an
                        // Ethernet connection whose decoded model name contains "DXM".
                        if ((this.TheModel.ConnectionSettings.ConnType == Comms.ConnectionType.Ethernet) && (tempResult[0].Contains("DXM")))
                        {
                            DeviceTabVisible = true;
                            TheModel.SetIPAddressInfo.NewSubnet = await GetNetworkSettings(GET_SUBNET_CMD);
                            TheModel.SetIPAddressInfo.NewGateway = await GetNetworkSettings(GET_GATEWAY_CMD);
                        }
                        for (int i = 0; i < tempResult.Length; i++)
                        {
                            modifiedResultString += tempResult[i] + ",";
                        }

                        retValue = modifiedResultString;
                        string strConnectedTo = String.Format("Connected to {0} over Ethernet at: {1}", tempResult[0], this.TheModel.ConnectionSettings.DeviceIPAddress);
                        _notes.AddLine(strConnectedTo);
                    }
                    // Fields 0, 2, 3 and 4 are read, so the reply needs at least five
                    // comma-separated fields or the catch below reports the attempt as failed.
                    string[] ModelNomenclatureStrs = retValue.Split(',');

                    // Send connection success to Sentry
                    Utils.SendSentryMessage(new Dictionary<string, string> { { "Username", Environment.UserName }, { "FWPartNum", ModelNomenclatureStrs[2] }, { "FWVers", ModelNomenclatureStrs[3] }, { "FWBuildNum", ModelNomenclatureStrs[4] }, { "Device", ModelNomenclatureStrs[0] } }, "Prod  IOLConfig connected!");

                    this.Connected = true;
                    TogglePollText = StopPollingTxt;
                    USBDevModel = ModelNomenclatureStrs[0];
                    // Only the "DXMR190-8K" model hides the trigger output.
                    _usbIOLMstrVM.ShowTriggerOut = !USBDevModel.Equals("DXMR190-8K");
                    this.CurrentScreen = _usbIOLMstrVM;
                    // Health is set to 1 after a successful connect and to 3 on any failure path.
                    _connHealth.SetHealth(1);
                }
                else
                {
                    // The failure message names the configured COM port even when the connection
                    // type was Ethernet.
                    if (!suppressMsg)
                    {
                        _connHealth.SetHealth(3);
                        string closeUSBCommPortMsg = String.Format("Failed to connect.  Check connected USB devices on Comm port {0}.\nNote: If attempting to connect to a DXMR90 please make sure no script is running.", TheModel.ConnectionSettings.CommPort);
                        MessageBox.Show(closeUSBCommPortMsg);
                        string strFailedToConnect = String.Format("{0}:{1}:{2}:{3} - Failed to connect.  Check connected USB devices on Comm port {4}",
                            DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second, DateTime.Now.Millisecond, TheModel.ConnectionSettings.CommPort);
                        _notes.AddLine(strFailedToConnect);
                    }

                    // Send failed connection event to Sentry
                    Utils.SendSentryMessage(new Dictionary<string, string> { { "Username", Environment.UserName }, { "Device", USBDevModel } }, "Prod  IOLConfig connection failed.");
                }
                _dialogResult = "";
            }
            catch (Exception exc)
            {
                // Any exception in the dialog, connect or decode steps ends here. It sends a
                // failure report, clears the dialog result, sets health to 3 and shows the
                // message.
                Utils.SendSentryMessage(new Dictionary<string, string> { { "Event", "OnModbusDeviceConnectFAIL" }, { "Username", Environment.UserName }, { "Exc", exc.Message } }, "Prod  OnModbusDeviceConnect failed.");
                _dialogResult = "";
                _connHealth.SetHealth(3);
                MessageBox.Show("Failed to connect: " + exc.Message);
            }
        }

        /// <summary>
        /// Turns a comma-separated list of decimal byte values into text. Each value is written as
        /// hex, the hex digits are joined, and the result is converted back two digits at a time.
        /// Reading stops at the first "0".
        /// </summary>
        public string GetModelName(string responseString)
        {
            string tempResponse = "";

            string[] idStr = responseString.Split(',');

            for (int i=0; i<idStr.Length;i++)
            {
                // Only an exact "0" field ends the scan, so anything after it, such as trailing
                // codes, is ignored.
                if (idStr[i] == "0")
                {
                    // found a termination just stop looking
                    break;
                }
                // "X" writes no leading zero, so the two-digit pairs stay aligned only when every
                // value is between 16 and 255. For example 68 gives "44" and 77 gives "4D".
                tempResponse += int.Parse(idStr[i]).ToString("X");
            }

            tempResponse = GetAsciiString(tempResponse);
            
            return tempResponse;
        }

        /// <summary>
        /// Reads two hex digits per character, so "44584D" gives "DXM". An odd-length input makes
        /// the last Substring throw.
        /// </summary>
        public string GetAsciiString(string hexString)
        {
            string output = "";
             for (int i=0; i<hexString.Length; i += 2)
            {
                var temp = Convert.ToChar(Convert.ToInt32(hexString.Substring(i,2),16));
                output += temp;
            }
            return output;
        }

        /// <summary>
        /// Stores only the first comma-separated field of the payload sent with USBIOLMstrVM's
        /// FoundIOLDevice event.
        /// </summary>
        public void OnIOLDeviceConnected(object sender, StringEventArgs e)
        {
            string[] deviceInfo = e.Payload.Split(',');
            IOLinkDevModel = deviceInfo[0];
        }

        /// <summary>
        /// Read the IODD standard defs files
        /// </summary>
        public void ReadStdDefsFile()
        {
            // The flag is reset to true before each validation, and the same flag is used by both
            // standard-definition readers. The file is serialized into TheModel only when
            // Utils.ValidateStdDefs accepts it.
            TheModel.IODDStdDefs_Valid = true;
            // Built as "C:\" plus the program-files folder name taken in the constructor.
            string stdDefsLocation = "C:\\" + ProgFilesFolder + "\\IOLConfig\\IODD-StandardDefinitions1.1.xml";
            if (Utils.ValidateStdDefs(stdDefsLocation, TheModel))
            {
                Utils.SerializeStdDefs(stdDefsLocation, TheModel);
            }
        }

        /// <summary>
        /// Read the std units file
        /// </summary>
        public void ReadStdUnitsFile()
        {
            // Same flow as ReadStdDefsFile, but for the units file and SerializeStdUnitDefs.
            TheModel.IODDStdDefs_Valid = true;
            string stdDefsLocation = "C:\\" + ProgFilesFolder + "\\IOLConfig\\IODD-StandardUnitDefinitions1.1.xml";
            if (Utils.ValidateStdDefs(stdDefsLocation, TheModel))
            {
                Utils.SerializeStdUnitDefs(stdDefsLocation, TheModel);
            }
        }
        /// <summary>
        /// The handler is copied to a local before the null check, so an unsubscribe between the
        /// check and the call cannot leave it null.
        /// </summary>
        public void OnNewIODDFileRead(StringEventArgs e)
        {
            EventHandler<StringEventArgs> handler = this.NewIODDFileRead;

            if (handler != null)
            {
                handler(this, e);
            }
        }

        public void OnLoadConfigFile(StringEventArgs e)
        {
            EventHandler<StringEventArgs> handler = this.LoadConfigFile;

            if (handler != null)
            {
                handler(this, e);
            }
        }

        public void OnSaveConfigFile(StringEventArgs e)
        {
            EventHandler<StringEventArgs> handler = this.SaveConfigFile;

            if (handler != null)
            {
                handler(this, e);
            }
        }

        public void OnTogglePolling(StringEventArgs e)
        {
            TogglePolling?.Invoke(this, e);
        }

        public void OnIOLinkDevDisConnected(StringEventArgs e)
        {
            EventHandler<StringEventArgs> handler = this.IOLinkDevDisConnected;

            if (handler != null)
            {
                handler(this, e);
            }
        }

        public void OnClosingApp(StringEventArgs e)
        {
            // The incoming argument is ignored and subscribers always receive an empty payload.
            ClosingApp?.Invoke(this, new StringEventArgs(""));
        }

        private bool CheckForUpdates()
        {
            bool retValue = false;
            try
            {
                // The list and the installer are fetched over HTTPS only, so neither can be
                // swapped on the way.
                string updateURL = @"https://updates.example/iolinkconfig/updates.xml";

                WebClient wc = new WebClient();

                // The download blocks this thread, and any network, parse or missing-attribute
                // error falls into the catch and gives false.
                string updateURLData = wc.DownloadString(updateURL);

                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.LoadXml(updateURLData);

                //select all elements with name = "product"
                foreach (XmlNode node in xmlDoc.SelectSingleNode("updates").SelectNodes("product"))
                {
                    // A product node without an "id" attribute throws here, which ends the whole
                    // check as false.
                    if ((node != null) && (node.Attributes["id"].InnerText == "IOLinkConfig"))
                    {
                        // _newVersion and _curVersion are stored even when no update results, so
                        // they hold the last values that were compared.
                        _newVersion = node.Attributes["ver"].InnerText;
                        Version newVersion = new Version(_newVersion);
                        Version currentVersion = Assembly.GetExecutingAssembly().GetName().Version;
                        _curVersion = currentVersion.ToString();

                        if (newVersion.CompareTo(currentVersion) > 0 && node.Attributes["loc"].InnerText.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
                        {
                            //found the latest version
                            _updatePath = node.Attributes["loc"].InnerText;
                            retValue = true;
                        }
                        // Only the first matching product is examined.
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                retValue = false;
                // Reporting the error is wrapped in its own try so that a failure while reporting
                // cannot escape the background task.
                try
                {
                    Utils.SendSentryMessage(new Dictionary<string, string> { { "Username", Environment.UserName }, { "Device", USBDevModel } }, "Prod " + ex.Message);
                }
                catch (Exception e2)
                {

                }
            }
            return retValue;
        }

        /// <summary>
        /// Downloads the installer found by CheckForUpdates to the desktop and then shuts the
        /// application down. Nothing happens unless the AppUpdate dialog sets "Success" and an
        /// HTTPS update path was recorded.
        /// </summary>
        private async void AppUpdateCMDImpl()
        {
            var updateDialog = new AppUpdate();

            // Same pattern as the connect dialog: the result is preset to "Failed" and only the
            // dialog writing "Success" continues.
            _dialogResult = "Failed";
            updateDialog.ShowDialog();

            if (_dialogResult.Contains("Success"))
            {
                string desktopFolder = System.Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);

                WebClient webClient = new WebClient();
                string downloadPath;

                if (!string.IsNullOrEmpty(_updatePath))
                {
                    string filename = @"IOLinkConfigInstaller.exe";
                    if (!string.IsNullOrEmpty(filename))
                    {
                        // A file with this name already on the desktop is overwritten by
                        // DownloadFile.
                        downloadPath = Path.Combine(desktopFolder, filename);
                        try
                        {
                            var downloadDlg = new DownloadDlg();
                            downloadDlg.Owner = Application.Current.MainWindow;
                            downloadDlg.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                            // ShowDialog is queued through the dispatcher instead of called
                            // directly, because a modal call here would block this method before
                            // the download starts.
                            downloadDlg.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                downloadDlg.ShowDialog();
                            }));

                            // The download runs on a worker thread so the UI keeps running while
                            // the progress dialog is shown.
                            await Task.Run(() =>
                            {
                                webClient.DownloadFile(_updatePath, downloadPath);
                            });

                            downloadDlg.Close();

                            // File.Exists decides which message is shown, and the application
                            // shuts down afterwards in either case.
                            if (File.Exists(downloadPath))
                            {
                                MessageBox.Show(filename + " has been downloaded onto the desktop (" + downloadPath + ")\n\nPlease double click installer to begin installation of new version (existing version will be overwritten).");
                            }
                            else
                            {
                                MessageBox.Show(filename + " download failed. Please check network connection and try again.");
                            }

                            ExitImpl();
                        }
                        catch (Exception exc1)
                        {
                            // A download exception is only reported, and in that case the
                            // application keeps running.
                            try
                            {
                                Utils.SendSentryMessage(new Dictionary<string, string> { { "Username", Environment.UserName }, { "Device", USBDevModel } }, "Prod " + exc1.Message);
                            }
                            catch (Exception e2)
                            {

                            }
                        }
                    }
                }
            }
        }

        private void ExitImpl()
        {
            Application.Current.Shutdown();
        }


        private void HelpFileCMDImpl()
        {
            // The PDF is opened only after the user answers Yes.
            MessageBoxResult result = System.Windows.MessageBox.Show("The IO-Link Configuration Software help file will be opened in your default PDF viewer. Would you like to proceed?", "", MessageBoxButton.YesNo);
            if (result ==  MessageBoxResult.Yes) {
                try
                {
                    // UseShellExecute hands the file to the shell, so the user's default PDF
                    // viewer opens it.
                    System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("C:\\" + ProgFilesFolder + "\\IOLConfig\\helpfile.pdf") { UseShellExecute = true });
                }
                catch (Exception exc1)
                {
                    // Any launch failure, such as a missing file, shows this message and is then
                    // reported.
                    MessageBox.Show("Error: Unable to locate help file. Please update the IO-Link application if an update alert is visible in the bottom-right of the main window, otherwise contact Fabrikam support.");
                    try
                    {
                        Utils.SendSentryMessage(new Dictionary<string, string> { { "Username", Environment.UserName }, { "Device", USBDevModel } }, "Prod " + exc1.Message);
                    }
                    catch (Exception e2)
                    {

                    }
                }
            }
        }

        /// <summary>
        /// Sends one DXM-A packet carrying the command number and waits for the reply in Send. The
        /// returned task is always already complete.
        /// </summary>
        private Task<string> GetNetworkSettings(int command)
        {
            List<IMessage> _packets = new List<IMessage>();

            var dxm = new DXMProtocol(_commsInterface);
            dxm.MessageFormat = Comms.PacketFormat.DXM_A;
            dxm.TXCommand = command;
            _packets.Add(dxm);
            // The result is read from RXStatus and RXMessage straight after Send returns.
            dxm.Send(_packets);

            // DXM-A already strips out the 3 byte header
            if (dxm.RXStatus == CommsLib.Comms.Errors.noError)
            {
                // Skip first 7 characters they are not needed
                return Task.FromResult(dxm.RXMessage.Substring(7));
            }
            else
            {
                return Task.FromResult("0.0.0.0");
            }
        }
    }
}
