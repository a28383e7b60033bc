/*
 * Runs a two-stage scan of a chosen /24 subnet for DXM devices and lets the user pick one, whose
 * address is written into the shared Model. A press of the scan command either starts a scan or,
 * if one is running, sets _abort, which both worker loops check. The first stage pings hosts 0 to
 * 254, and PingCompleted adds each responding address to DiscoveredIPs. The second stage opens an
 * Ethernet link to each responding address through MainViewModel._commsInterface, sends a query,
 * and decodes the model name with GetModelName and GetAsciiString. Addresses whose model contains
 * "DXM" fill ValidIPs and DiscoveredDevices, and confirming a selection stores its address and
 * closes the window.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;

namespace IOLConfig
{
    public class ScanVM : ViewModelCommon
    {
        #region PrivateVariables
        private Model _model;
        private bool _scanning;
        private bool _validIPFound;
        private string _subnetToScan;
        private List<string> _subnetList;
        /// <summary>
        /// Addresses that answered a ping in the current scan, filled by PingCompleted and read by
        /// the second scan stage.
        /// </summary>
        private List<string> _discoveredIPs;
        /// <summary>
        /// Subset of DiscoveredIPs whose reply decoded to a model name containing "DXM"; its count
        /// decides whether ValidIPFound is set at the end of a scan.
        /// </summary>
        private List<string> _validIPs;
        /// <summary>
        /// Display entries in the form "address - model", the format that
        /// GetIPAddressFromSelectedDevice splits on '-'.
        /// </summary>
        private List<string> _discoveredDevices;
        private string _selectedDevice;
        private bool _confirmButtonEnabled;
        /// <summary>
        /// Set when the scan command is pressed during a scan, polled by both worker loops, and
        /// cleared once the scan ends.
        /// </summary>
        private bool _abort;
        /// <summary>
        /// Guards the copy-and-replace of DiscoveredIPs in PingCompleted, which runs on several
        /// pool threads at once.
        /// </summary>
        private readonly object _discoveredIPsLock = new object();
        #endregion

        #region PublicProperties
        public Model TheModel
        {
            get { return _model; }
            set { _model = value; RaisePropertiesChanged("TheModel"); }
        }
        public bool Scanning
        {
            get { return _scanning;}
            set { _scanning = value; RaisePropertiesChanged("Scanning"); }
        }
        public bool ValidIPFound
        {
            get { return _validIPFound;}
            set { _validIPFound = value; RaisePropertiesChanged("ValidIPFound"); }
        }
        public string SubnetToScan
        {
            get { return _subnetToScan;}
            set { _subnetToScan = value; RaisePropertiesChanged("SubnetToScan"); }
        }
        public List<string> SubnetList
        {
            get { return _subnetList;}
            set { _subnetList = value; RaisePropertiesChanged("SubnetList");}
        }
        public List<string> DiscoveredIPs
        {
            get { return _discoveredIPs;}
            set { _discoveredIPs = value; RaisePropertiesChanged("DiscoveredIPs");}
        }
        public List<string> ValidIPs
        {
            get { return _validIPs;}
            set { _validIPs = value; RaisePropertiesChanged("ValidIPs");}
        }
        public List<string> DiscoveredDevices
        {
            get { return _discoveredDevices; }
            set { _discoveredDevices = value; RaisePropertiesChanged("DiscoveredDevices");}
        }
        public string SelectedDevice
        {
            get { return _selectedDevice; }
            set { _selectedDevice = value; RaisePropertiesChanged("SelectedDevice"); }
        }
        public bool ConfirmButtonEnabled
        {
            get { return _confirmButtonEnabled ; }
            set { _confirmButtonEnabled = value; RaisePropertiesChanged("ConfirmButtonEnabled"); }
        }
        /// <summary>
        /// Has no setter, so ScanCMDImpl raises its change notification by hand whenever Scanning
        /// changes.
        /// </summary>
        public string ScanButtonText
        {
            get 
            { 
                if(Scanning)
                return "Cancel";
                else return "Go";
            }
        }
        #endregion

        public ScanVM()
        {
            ScanCMD = new DevExpress.Mvvm.DelegateCommand(ScanCMDImpl);
            IPAddressSelectionChangedCMD = new DevExpress.Mvvm.DelegateCommand(IPAddressSelectionChangedCMDImpl);
            ConfirmCMD = new DevExpress.Mvvm.DelegateCommand<object>(ConfirmCMDImpl);

            Scanning = false;
            ValidIPFound = false;
            ConfirmButtonEnabled = false;
            _abort = false;
            // Each entry ends in '*', which the scan strips and replaces with a host number from 0
            // to 254.
            string[] subnets =
            {
                "10.10.14.*",
                "10.10.15.*",
                "169.254.0.*",
                "169.254.1.*",
                "169.254.2.*",
                "169.254.3.*",
                "192.168.0.*",
            };

            List<string> list = new List<string>();
            foreach (string str in subnets)
            {
                list.Add(str);
            }
            SubnetList = list;

            // Preselects "192.168.0.*" when the list holds it, which the list above does, and
            // otherwise falls back to the first entry.
            if (SubnetList.Contains("192.168.0.*"))
            {
                var subnetToScan = SubnetList.FindIndex(a => a.Contains("192.168.0.*"));
                SubnetToScan = SubnetList[subnetToScan];
            }
            else
            {
                SubnetToScan = SubnetList[0];
            }
            

            var ipList = new List<string>();
            var validIPs = new List<string>();
            var validDevices = new List<string>();
            DiscoveredIPs = ipList;
            ValidIPs = validIPs;
            DiscoveredDevices = validDevices;
        }

        #region Commands
        public DevExpress.Mvvm.DelegateCommand ScanCMD { get; private set; }
        public DevExpress.Mvvm.DelegateCommand IPAddressSelectionChangedCMD { get; private set; }
        public DevExpress.Mvvm.DelegateCommand<object> ConfirmCMD { get; private set; }
        #endregion

        #region Implementation
        /// <summary>
        /// Toggles between cancelling and starting a scan; async void, so exceptions that escape
        /// the awaited tasks are not observed by the command.
        /// </summary>
        private async void ScanCMDImpl()
        {
            if(Scanning)
            {
                _abort = true;
            }
            else
            {
                ValidIPFound = false;
                Scanning = true;
                RaisePropertiesChanged("ScanButtonText");
                // Cleared in place before pinging; PingCompleted then replaces the list on each
                // reply rather than adding to it.
                DiscoveredIPs.Clear();
                System.Net.NetworkInformation.Ping ping = new System.Net.NetworkInformation.Ping();
                string subnetToPing = SubnetToScan.TrimEnd(new Char[] { '*' });

                await Task.Run(() =>
                {
                    

                    // Sends 255 pings, for hosts .0 to .254, each with a 100 ms timeout and spaced
                    // 10 ms apart, so this stage takes about 2.55 s unless aborted.
                    for (int i = 0; (i < 255 && !_abort); i++)
                    {
                        var ipToPing = subnetToPing + i.ToString();

                        ping = new System.Net.NetworkInformation.Ping();

                        // Each Ping object gets its own handler subscription, and the handler
                        // disposes the sender when the reply or timeout arrives.
                        ping.PingCompleted += PingCompleted;
                        try
                        {
                            // The address is passed as user state so PingCompleted can tell which
                            // host answered.
                            ping.SendAsync(ipToPing, 100, ipToPing);
                            System.Threading.Thread.Sleep(10);
                        }
                        catch
                        {
                        };
                    }

                });
                // A cancel during the ping stage skips the device query stage entirely.
                if(!_abort)
                {

               
                List<string> tempIPList = new List<string>();
                ValidIPs.Clear();
                DiscoveredDevices.Clear();

                await Task.Run(() =>
                {

                    // Count is read on every pass, so addresses added while this loop runs are
                    // also visited.
                    for (int i = 0; i < (DiscoveredIPs.Count) && (!_abort); i++)
                    {
                        string modelName = "";
                        
                        try
                        {
                            // Reconfigures the shared comms interface for this address; if that
                            // throws, the address is skipped without being queried.
                            MainViewModel._commsInterface.ConfigureCommsWEth(CommsLib.Comms.TimeoutPolicy.NoTimeout, 0, "COM3", CommsLib.Comms.ConnectionType.Ethernet, 1, Int32.Parse(TheModel.ConnectionSettings.BaudRate), 5000, TheModel.ConnectionSettings.ParityVal, System.Threading.CancellationToken.None,  DiscoveredIPs[i], TheModel.ConnectionSettings.DevicePortNum);
                        }
                        catch
                        {
                            continue;
                        }

                        List<CommsLib.IMessage> messageList = new List<CommsLib.IMessage>();
                        CommsLib.DXMProtocol scanIP = new CommsLib.DXMProtocol(MainViewModel._commsInterface)
                        {
                            MessageFormat = CommsLib.Comms.PacketFormat.Binary,
                        };
                        try{
                            scanIP.TXCommand = 1;
                            scanIP.TXMessage = "41,16,0,0,0";
                            messageList.Add(scanIP);
                            scanIP.Send(messageList);


                            
                             // Drops the first 10 characters of the reply and any trailing commas,
                             // then decodes the remaining comma-separated numbers into a name; any
                             // exception here is swallowed and the address is treated as not a
                             // DXM.
                             modelName = GetModelName(scanIP.RXMessage.Substring(10).TrimEnd(new Char[] { ',' }));

                            // Only devices whose decoded name contains "DXM" are kept as
                            // selectable.
                            if (modelName.Contains("DXM"))
                            {
                                ValidIPs.Add(DiscoveredIPs[i]);
                                DiscoveredDevices.Add( DiscoveredIPs[i] + " - " + modelName);
                            }
                        }
                        catch
                        {

                        }
                        messageList.Clear();
                    }
                });
                // The list was filled in place on the worker thread: a new list lets the view show it.
                DiscoveredDevices = new List<string>(DiscoveredDevices);


                }//end of abort if statement
                // Reached both after a full scan and after an abort, so the flags are reset for
                // the next press in either case.
                Scanning = false;
                _abort = false;

                // Shows the "No devices found" box whenever ValidIPs is empty when the scan ends.
                if (ValidIPs.Count>0)
                {
                    ValidIPFound = true;
                }
                else
                {

                    MessageBox.Show("No devices found. Please check connection or choose a different subnet.", "Scan Results",
                                         MessageBoxButton.OK, MessageBoxImage.Information);
                }
            }

            // Runs on both the cancel and the start path, so the button text matches the current
            // value of Scanning.
            RaisePropertiesChanged("ScanButtonText");

        }


        /// <summary>
        /// Handles each ping's completion on a pool thread; only successful replies are recorded,
        /// while timeouts and failures are just disposed.
        /// </summary>
        private void PingCompleted(object sender, System.Net.NetworkInformation.PingCompletedEventArgs e)
        {

            System.Diagnostics.Stopwatch stopwatch = new System.Diagnostics.Stopwatch();
            stopwatch.Start();

            if (e.Reply != null && e.Reply.Status == System.Net.NetworkInformation.IPStatus.Success)
            {
                string ip = e.UserState.ToString();
                // Replies complete on pool threads at the same time, so the copy and replace is
                // done under a lock to lose none of them.
                lock (_discoveredIPsLock)
                {
                    List<string> ipList = new List<string>(DiscoveredIPs);
                    ipList.Add(ip);
                    // Assigning a new list, rather than adding to the old one, makes the setter
                    // raise a change notification for bound views.
                    DiscoveredIPs = ipList;
                }
            }
            ((System.Net.NetworkInformation.Ping)sender).Dispose();

        }
        /// <summary>
        /// Enables the confirm button only while a device entry is selected.
        /// </summary>
        private void IPAddressSelectionChangedCMDImpl()
        {
            if (SelectedDevice != null)
            {
                ConfirmButtonEnabled = true;
            }
            else
                ConfirmButtonEnabled = false;
        }

        /// <summary>
        /// Expects the view's Window as the command parameter, stores the selected device's address
        /// in the model's scan settings, then closes that window.
        /// </summary>
        private void ConfirmCMDImpl(object param)
        {
            Window window = param as Window;

            TheModel.ScanSettings.ScannedIPAddress = GetIPAddressFromSelectedDevice(SelectedDevice);
            window.Close();
        }
        private string GetIPAddressFromSelectedDevice(string device)
        {
            string[] split = device.Split('-');
            return split[0].Trim();
        }
        #endregion

        #region Conversions
        /// <summary>
        /// Treats each comma-separated decimal as one character code, stops at the first "0", and
        /// builds a hex string for GetAsciiString; e.g. "68,88,77,0" gives "44584D" and then "DXM".
        /// </summary>
        public string GetModelName(string responseString)
        {

            string modelName = "";

            string[] stringSplit = responseString.Split(',');
            for (int i = 0; i < stringSplit.Length; i++)
            {
                //This marks that there are no longer any numbers used in the name so should end the loop. 
                if (stringSplit[i] == "0")
                {
                    break;
                }

                // Converts to uppercase hex with no padding, e.g. 77 becomes "4D".
                modelName += int.Parse(stringSplit[i]).ToString("X");

            }
            modelName = GetAsciiString(modelName);

            return modelName;
        }
        /// <summary>
        /// Reads the string two hex digits at a time, each pair becoming one character, so "44584D"
        /// yields "DXM".
        /// </summary>
        public string GetAsciiString(string hexString)
        {
            string modelAscii = "";
            for (int i = 0; i < hexString.Length; i += 2)
            {
                char ch = (char)Convert.ToInt32(hexString.Substring(i, 2), 16);
                modelAscii += ch.ToString();
            }
            return modelAscii;
        }

        #endregion
    }
}
