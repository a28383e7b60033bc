/*
 * View model behind a connect dialog that collects serial or Ethernet connection settings and
 * restores the last used ones from saved user settings. On connect it writes them into the shared
 * model's ConnectionSettings and back to the saved settings. The constructor seeds defaults, fills
 * the port list and then tries to reselect the last used port, so RefreshPortsImpl has to run
 * before that lookup. Helper commands open scan and IP-address dialogs that share the same model.
 * Two async commands search for or rewrite a Modbus slave ID by sending RTU requests over the
 * static MainViewModel._commsInterface on a worker thread.
 */
using CommsLib;
using static CommsLib.Comms;
using DevExpress.Mvvm;
using IOLConfig.Properties;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO.Ports;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;

namespace IOLConfig
{
    /// <summary>
    /// This class implements the Connect/Scan dialog's View Model
    /// </summary>
    public class ConnectVM : ViewModelCommon
    {
        /// <summary>
        /// Dialog size and position, exposed through the ConnectDlg properties below; the
        /// constructor sets only height and width.
        /// </summary>
        int _connectDlgHeight;
        int _connectDlgWidth;
        int _connectDlgLeft;
        int _connectDlgTop;

        private Model _model;   //ref to data model

        private string _commPort;
        private ObservableCollection<string> _serialPorts;

        /// <summary>
        /// Left at the enum default, Parity.None, because the constructor does not assign it.
        /// </summary>
        private Parity _parity;
        /// <summary>
        /// Static, so one array is shared by every ConnectVM; the setter replaces it for all
        /// instances but raises the change notice only on the instance used.
        /// </summary>
        protected static Parity[] _parityCollection;

        private string _baudRate;
        private List<string> _baudRates;

        private bool _showSpinner = false;

        public bool ShowSpinner
        {
            get { return _showSpinner; }
            set
            {
                _showSpinner = value;
                RaisePropertiesChanged("ShowSpinner");
            }
        }

        public int ConnectDlgHeight
        {
            get { return _connectDlgHeight; }
            set
            {
                _connectDlgHeight = value;
                RaisePropertiesChanged("ConnectDlgHeight");
            }
        }        

        public int ConnectDlgWidth
        {
            get { return _connectDlgWidth; }
            set
            {
                _connectDlgWidth = value;
                RaisePropertiesChanged("ConnectDlgWidth");
            }
        }

        public int ConnectDlgLeft
        {
            get { return _connectDlgLeft; }
            set
            {
                _connectDlgLeft = value;
                RaisePropertiesChanged("ConnectDlgLeft");
            }
        }        

        public int ConnectDlgTop
        {
            get { return _connectDlgTop; }
            set
            {
                _connectDlgTop = value;
                RaisePropertiesChanged("ConnectDlgTop");
            }
        }

        /// <summary>
        /// Local model reference
        /// </summary>
        public Model TheModel
        {
            get { return _model; }
            set
            {
                _model = value;
                RaisePropertiesChanged("TheModel");
            }
        }

        //For Modbus
        bool? _serialChecked;
        bool? _ethernetChecked;

        /// <summary>
        /// Nullable; the constructor derives EthernetChecked as its negation, and ConnectMethod
        /// treats anything other than true, null included, as Ethernet.
        /// </summary>
        public bool? SerialChecked
        {
            get { return _serialChecked; }
            set
            {
                _serialChecked = value; RaisePropertiesChanged("SerialChecked");
            }
        }
        public bool? EthernetChecked
        {
            get { return _ethernetChecked; }
            set
            {
                _ethernetChecked = value; RaisePropertiesChanged("EthernetChecked");
            }
        }

        private string _deviceIPAddr;
        public string DeviceIPAddr
        {
            get { return _deviceIPAddr; }
            set
            {
                _deviceIPAddr = value;
                RaisePropertiesChanged("DeviceIPAddr");
            }
        }
        /// <summary>
        /// Kept as text: ConnectMethod parses it with int.Parse on the serial path only, and
        /// SetSIDCmdImpl parses it with byte.Parse.
        /// </summary>
        private string _slaveID;
        public string SlaveID
        {
            get { return _slaveID; }
            set
            {
                _slaveID = value;
                RaisePropertiesChanged("SlaveID");
            }
        }

        /// <summary>
        /// Set true for the duration of FindSIDCmdImpl and set back to false when it ends.
        /// </summary>
        private bool _findingSID;
        public bool FindingSID
        {
            get { return _findingSID; }
            set
            {
                _findingSID = value;
                RaisePropertiesChanged("FindingSID");
            }
        }
        /// <summary>
        /// Value that SetSIDCmdImpl writes to the device; it is cast to byte there, so only the low
        /// 8 bits are sent, e.g. 300 goes out as 44.
        /// </summary>
        private int _newSlaveID;
        public int NewSlaveID
        {
            get { return _newSlaveID; }
            set
            {
                _newSlaveID = value;
                RaisePropertiesChanged("NewSlaveID");
            }
        }
        /// <summary>
        /// Collection of Serial Ports that are initially populated on dialog load
        /// </summary>
        public ObservableCollection<string> SerialPorts
        {
            get { return _serialPorts; }
            set
            {
                _serialPorts = value; RaisePropertiesChanged("SerialPorts");
            }
        }
        /// <summary>
        /// Specifies the Com Port to communicate over
        /// </summary>
        public string CommPort
        {
            get { return _commPort; }
            set
            {
                _commPort = value; RaisePropertiesChanged("CommPort");
            }
        }
        /// <summary>
        /// Specifies parity to use in serial communication
        /// </summary>
        public Parity DeviceParity
        {
            get { return _parity; }
            set
            {
                _parity = value; RaisePropertiesChanged("DeviceParity");
            }
        }
        /// <summary>
        /// Collection of Parity settings
        /// </summary>
        public Parity[] ParityCollection
        {
            get { return _parityCollection; }
            set
            {
                _parityCollection = value; RaisePropertiesChanged("ParityCollection");
            }
        }
        /// <summary>
        /// Specifies baud rate to use in serial communication
        /// </summary>
        public string BaudRate
        {
            get { return _baudRate; }
            set
            {
                _baudRate = value; RaisePropertiesChanged("BaudRate");
            }
        }
        /// <summary>
        /// Collection of Baud Rate settings
        /// </summary>
        public List<string> BaudRates
        {
            get { return _baudRates; }
            set
            {
                _baudRates = value; RaisePropertiesChanged("BaudRates");
            }
        }
        /// <summary>
        /// Plain auto-property without change notification; set to 8844 by the constructor and
        /// copied into the model on connect and before a scan.
        /// </summary>
        public int DeviceIPPortNum { get; set; }

        /// <summary>
        /// This simple command reloads the Serial Port list
        /// </summary>
        public DelegateCommand RefreshPorts { get; private set; }

        /// <summary>
        /// Connect to the selected port
        /// </summary>
        public DelegateCommand<object> ConnectCommand { get; private set; }

        /// <summary>
        /// Close the dialog. It is the responsibility of the Dialog Service to actually do this
        /// </summary>
        public DelegateCommand<object> CancelCommand { get; private set; }

        //This command will open the Scan Device dialog box
        public DelegateCommand OpenScanDlgCommand { get; private set; }

        //This command will open the Set IP Address dialog box
        public DelegateCommand OpenSetIPDlgCommand { get; private set; }

        public DelegateCommand FindSIDCmd { get; private set; }

        public DelegateCommand SetSIDCmd { get; private set; }

        /// <summary>
        /// Default constructor
        /// </summary>
        public ConnectVM()
        {
            // Only height and width get starting values; left and top stay 0 unless set elsewhere.
            ConnectDlgHeight = 175;

            ConnectDlgWidth = 250;

            SerialPorts = new ObservableCollection<string>();

            // Restores the last chosen link type; a saved true gives EthernetChecked false, and a
            // saved null leaves both null.
            SerialChecked = Settings.Default.SerialChecked;
            EthernetChecked = SerialChecked == null ? null : !(bool)SerialChecked;
            
            RefreshPorts = new DelegateCommand(RefreshPortsImpl);
            ConnectCommand = new DelegateCommand<object>(ConnectMethod);
            CancelCommand = new DelegateCommand<object>(CancelMethod);
            OpenScanDlgCommand = new DelegateCommand(OpenScanDlgCommandImpl);
            OpenSetIPDlgCommand = new DelegateCommand(OpenSetIPDlgCommandImpl);
            FindSIDCmd = new DelegateCommand(FindSIDCmdImpl);
            SetSIDCmd = new DelegateCommand(SetSIDCmdImpl);

            DeviceIPAddr = Settings.Default.LastIPAddress;
            DeviceIPPortNum = 8844;
            SlaveID = Settings.Default.LastSlaveID;
            NewSlaveID = 1;

            // initialize and retrieve the available parity values using reflection
            ParityCollection = (Parity[])(Enum.GetValues(typeof(Parity)));

            // Must run before the lookup below: it fills SerialPorts and preselects the first
            // port, which stays selected if the saved port is no longer present.
            RefreshPortsImpl();
            
            // The saved port is matched by exact string; e.g. saved COM3 with ports COM1 and COM3
            // gives index 1, and CommPort becomes COM3. A saved value of None skips the lookup.
            if (!Settings.Default.LastCommPort.Equals("None"))
            {
                int compare = 0;
                bool portFound = false;
                foreach (var s in SerialPorts)
                {
                    if (s.Equals(Settings.Default.LastCommPort))
                    {
                        portFound = true;
                        break;
                    }
                    compare++;
                }
                if (portFound)
                {
                    CommPort = SerialPorts[compare];
                }
            }
            //Serial dropdown handling            
            List<string> brList = new List<string>();
            brList.Add("9600");
            brList.Add("19200");
            brList.Add("38400");
            BaudRates = brList;
            BaudRate = BaudRates[1];

            //Modbus custom
            FindingSID = false;
        }

        //Refreshes the available serial ports for selecting
        void RefreshPortsImpl()
        {
            var myPortNames = SerialPort.GetPortNames();
            // Clearing keeps the same collection instance, so bound lists update without the
            // SerialPorts setter running.
            SerialPorts.Clear();
            if (myPortNames.Count() != 0)
            {
                foreach (var s in myPortNames)
                {
                    SerialPorts.Add(s);
                }
                CommPort = SerialPorts.First();
            }
            else
            {
                // With no ports found, one empty entry is added so the list is not empty and
                // CommPort has a matching item to select.
                CommPort = string.Empty;
                SerialPorts.Add(string.Empty);                               
            }            
        }

        void ConnectMethod(object param)
        {
            // The parameter is expected to be the dialog window, which is closed at the end.
            var window = param as Window;

            // Port, parity and baud rate go to the model whatever the link type; only the
            // link-specific fields differ below.
            TheModel.ConnectionSettings.CommPort = CommPort;
            Settings.Default.LastCommPort = CommPort;

            Settings.Default.LastIPAddress = DeviceIPAddr;

            TheModel.ConnectionSettings.ParityVal = DeviceParity;
            TheModel.ConnectionSettings.BaudRate = BaudRate;

            Settings.Default.LastSlaveID = SlaveID;

            // Anything but true falls into the Ethernet branch. The serial path clears the IP
            // fields and needs SlaveID as numeric text, e.g. "5" gives 5; the Ethernet path leaves
            // the model's SlaveID unchanged.
            if (SerialChecked == true)
            {
                Settings.Default.SerialChecked = true;
                TheModel.ConnectionSettings.ConnType = ConnectionType.Serial;
                TheModel.ConnectionSettings.DeviceIPAddress = "";
                TheModel.ConnectionSettings.DevicePortNum = 0;
                TheModel.ConnectionSettings.SlaveID = int.Parse(SlaveID);
            }
            else
            {
                Settings.Default.SerialChecked = false;
                TheModel.ConnectionSettings.ConnType = ConnectionType.Ethernet;
                TheModel.ConnectionSettings.DeviceIPAddress = DeviceIPAddr;
                TheModel.ConnectionSettings.DevicePortNum = DeviceIPPortNum;                
            }
            // Persists the remembered port, address, slave ID and link type together before the
            // window closes.
            Settings.Default.Save();
           
            _dialogResult = "Success";
            window.Close();

        }

        void CancelMethod(object param)
        {
            var window = param as Window;
            // Cancel changes neither the model nor the saved settings.
            _dialogResult = "Cancelled";
            window.Close();
        }

        //The following will open the Scan Device dialog box
        void OpenScanDlgCommandImpl()
        {
            // The scan dialog sees the same model, so it gets the current port number first.
            TheModel.ConnectionSettings.DevicePortNum = DeviceIPPortNum;
            
            ScanDlg scanDlg = new ScanDlg();
            ScanVM scanVM = new ScanVM();
            scanVM.TheModel = TheModel;
            scanDlg.DataContext = scanVM;
            // ShowDialog blocks until the scan dialog closes; a non-null ScannedIPAddress then
            // replaces the typed address, otherwise the address is kept.
            scanDlg.ShowDialog();

            if (TheModel.ScanSettings.ScannedIPAddress != null)
            {
                DeviceIPAddr = TheModel.ScanSettings.ScannedIPAddress;
            }
        }

        void OpenSetIPDlgCommandImpl()
        {
            // The dialog's commands go over the shared link, which is pointed at the typed address.
            MainViewModel._commsInterface.ConfigureCommsWEth(TimeoutPolicy.NoTimeout, 0, CommPort, ConnectionType.Ethernet, 1, Int32.Parse(BaudRate), 5000, DeviceParity, CancellationToken.None, DeviceIPAddr, DeviceIPPortNum);
            SetIPAddressDlg setIPDlg = new SetIPAddressDlg();
            SetIPAddressVM setIPVM = new SetIPAddressVM();
            setIPVM.TheModel = TheModel;
            setIPDlg.DataContext = setIPVM;
            setIPDlg.ShowDialog();
        }

        /// <summary>
        /// async void: the search runs on a worker thread, and the code after the await updates
        /// SlaveID and FindingSID back in the calling context.
        /// </summary>
        private async void FindSIDCmdImpl()
        {
            FindingSID = true;
            string foundID = "";
            await Task.Run(() =>            
            {
                CancellationTokenSource cts = new CancellationTokenSource();
                CancellationToken token = cts.Token;

                // First attempt goes through Utils.ReadGregBus; for a non-null reply the byte at
                // index 3 is taken as the ID, e.g. 17 there gives "17".
                var badrcv = Utils.ReadGregBus(MainViewModel._commsInterface, CommPort, BaudRate, DeviceParity);
                if (badrcv != null)
                {
                    int q = badrcv[3];
                    foundID = q.ToString();
                }
                else //Boot loader read failed, we are probably in connectSIDChecker mode
                {
                    List<CommsLib.IMessage> _messages = new List<CommsLib.IMessage>();
                    TimeoutPolicy policy2 = TimeoutPolicy.Retry3Times;
                    // Fallback: configures a serial link with the dialog's port, baud and parity
                    // and Retry3Times, then probes IDs with a read request.
                    MainViewModel._commsInterface.ConfigureCommsWEth(policy2, 0, CommPort, ConnectionType.Serial, 0, Int32.Parse(BaudRate), 150, DeviceParity, token, "", 0);

                    ModbusProto request = new ModbusProto(MainViewModel._commsInterface);
                    request.Start();
                    request.MessageFormat = PacketFormat.RTU;

                    // Modbus function 0x03 reads holding registers; per the Modbus layout the four
                    // payload bytes are a two-byte start address followed by a two-byte register
                    // count.
                    request.TXCommand = 0x03;//Modbus
                    request.Payload.Add(0x02);
                    request.Payload.Add(0x5A);
                    request.Payload.Add(0x00);
                    request.Payload.Add(0x01);

                    _messages.Clear();
                    _messages.Add(request);

                    // Tries IDs 1 through 246 in order, reusing one request with only SlaveID
                    // changed, and stops at the first one for which Send_NoOpenDispose returns
                    // true.
                    for (int sid = 1; sid < 247; sid++)
                    {
                        request.SlaveID = (byte)sid;

                        if (request.Send_NoOpenDispose(_messages))
                        {
                            foundID = sid.ToString();
                            break;
                        }
                    }

                    // Stop runs once after the loop completes, whether or not an ID was found.
                    request.Stop();

                }
                // The log line is written from the worker thread on both paths, with foundID empty
                // when nothing answered.
                string logentry = string.Format("Found this for modbus ID: {0}", foundID);
                MainViewModel._notes.AddLine(logentry);

            });
            //If foundID is blank then no devices with SIDChecker8MHZ was found
            if (string.IsNullOrEmpty(foundID))
            {
                MessageBox.Show("Failed to find SID. Please check connection.\nNote: This operation is only supported for devices R45C-2K-MQ and R90-4K-MQ. See help file for details.", "Find Operation Failed", MessageBoxButton.OK, MessageBoxImage.Warning);
                // The fallback gives SlaveID a numeric value even after a failed search.
                foundID = "1";
            }
            // Back in the calling context after the await: publishes the ID and clears the busy
            // flag.
            SlaveID = foundID;
            FindingSID = false;
            return;
        }

        /// <summary>
        /// async void: the whole exchange, including the result message boxes, runs inside
        /// Task.Run, and SlaveID changes only when the send returns true.
        /// </summary>
        private async void SetSIDCmdImpl()
        {
            await Task.Run(() =>
            {
                CancellationTokenSource cts = new CancellationTokenSource();
                CancellationToken token = cts.Token;
                List<CommsLib.IMessage> _messages = new List<CommsLib.IMessage>();
                TimeoutPolicy policy = TimeoutPolicy.Retry3Times;
                // Sets up the serial link from the dialog's port, baud and parity with Retry3Times
                // before the request starts; BaudRate must be numeric text for Int32.Parse.
                MainViewModel._commsInterface.ConfigureCommsWEth(policy, 0, CommPort, ConnectionType.Serial, 0, Int32.Parse(BaudRate), 400, DeviceParity, token, "", 0);
                ModbusProto request = new ModbusProto(MainViewModel._commsInterface);
                request.Start();
                request.MessageFormat = PacketFormat.RTU;
                // The port opened by Start is stopped in every case, also when parsing or the
                // send throws.
                try
                {
                    // Modbus function 0x10 writes multiple registers at the current SlaveID. The
                    // payload carries the start address and count used in the Find read, then a
                    // byte count and two value bytes: high 0, low NewSlaveID.
                    request.TXCommand = 0x10;
                    // byte.Parse throws for values outside 0-255 or non-numeric text; that is
                    // reported as a failed update below.
                    request.SlaveID = byte.Parse(SlaveID);
                    request.Payload.Add(0x02);
                    request.Payload.Add(0x5A);
                    request.Payload.Add(0x00);
                    request.Payload.Add(0x01);
                    request.Payload.Add(0x02);
                    request.Payload.Add(0x00);
                    request.Payload.Add((byte)NewSlaveID);
                    _messages.Clear();
                    _messages.Add(request);

                    if (request.Send_NoOpenDispose(_messages))
                    {
                        // On success the dialog switches to the new ID, so a later connect uses
                        // the device's new address.
                        SlaveID = NewSlaveID.ToString();
                        MessageBox.Show("SID updated successfully", "Update Successful", MessageBoxButton.OK, MessageBoxImage.Information);
                    }
                    else
                    {
                        MessageBox.Show("SID failed to update", "Update Failed", MessageBoxButton.OK, MessageBoxImage.Warning);
                    }
                }
                catch (Exception)
                {
                    MessageBox.Show("SID failed to update", "Update Failed", MessageBoxButton.OK, MessageBoxImage.Warning);
                }
                finally
                {
                    request.Stop();
                }
            });           
            return;
        }

    }
}
