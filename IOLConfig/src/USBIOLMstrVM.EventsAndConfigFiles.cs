/*
 * Reads and checks a port's process data OUT over Modbus, records process data IN samples to a
 * file, raises the view model's events, accepts newly read IODD files, loads and saves XML
 * port/parameter configurations, and looks up variables by ID. Modbus reads run under
 * MainViewModel.lockObj, and IODD handling pauses polling through _inhibitPolling and
 * _insidePolling. Config loading fills the display lists and parameter grid rows that config
 * saving later reads back. Each load and save reports its outcome through Utils.SendSentryMessage.
 */
using LiquidTechnologies.XmlObjects;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows;
using DevExpress.Mvvm;
using LiquidXmlObjects.SaveLoadConfig.Tns;
using Microsoft.Win32;

namespace IOLConfig
{
    public partial class USBIOLMstrVM : ViewModelBase
    {
        /// <summary>
        /// Reads one port's process data OUT under the shared lock, publishes the valid flag, bytes
        /// and hex text to the UI, and, when checkData is given, compares the read-back bytes with
        /// what was written. The port status register block sits at (portNum + 1) * 1000 + 500, so
        /// port 0 reads from 1500 and port 2 from 3500.
        /// </summary>
        private void ReadProcessDataOUT(List<byte> checkData, int portNum)
        {
            lock (MainViewModel.lockObj)
            {
                var u16Buffer = _iolDevice.ReadModbusHoldingRegs(TheModel.ConnectionSettings.SlaveID,
                        (portNum + 1) * 1000 + 500, 2, Transport);
                // Element 4 of the status read goes to the disconnect check, and nothing else
                // below runs when it reports the device gone.
                if (!CheckIOLDeviceDisconnected(u16Buffer[4], portNum))
                {
                    var stopWatch = new Stopwatch();

                    stopWatch.Start();
                    // Bit 0x02 of element 6 is the PDO valid flag: 0x0003 gives true and 0x0001
                    // gives false.
                    TheModel.IOLDevInfos[portNum].PDOValid = 0 != (u16Buffer[6] & 0x02);
                    RaisePropertiesChanged(nameof(ProcDataOutValid));
                    if (TheModel.IOLDevInfos[portNum].PDOValid == false)
                    {
                        // The time fields are not padded, so 9:05:03.007 prints as "9:5:3:7".
                        var msg = string.Format("{0}:{1}:{2}:{3} - Process Data OUT not valid.", DateTime.Now.Hour, DateTime.Now.Minute,
                            DateTime.Now.Second,
                            DateTime.Now.Millisecond);
                        MainViewModel._notes.AddLine(msg);
                        // Health goes to 2 when data is invalid and 1 when valid; a later
                        // read-back mismatch can still lower a 1 to 2 within the same call.
                        MainViewModel._connHealth.SetHealth(2);
                    }
                    else
                        MainViewModel._connHealth.SetHealth(1);

                    // The data block starts at (portNum + 1) * 1000 + 50, for example 1050 for
                    // port 0, and 17 registers are requested.
                    var u32Buffer = _iolDevice.ReadModbusHoldingRegs(TheModel.ConnectionSettings.SlaveID,
                        (portNum + 1) * 1000 + 50, 17, Transport);
                    stopWatch.Stop();
                    if (TheModel.IOLDevInfos[portNum].DevData.ProcDataOUTBytes.Count > 0)
                        TheModel.IOLDevInfos[portNum].DevData.ProcDataOUTBytes.Clear();
                    // Payload entries start at index 5 of the buffer, so indices 5 through 36
                    // become the 32 stored values; earlier entries are not data.
                    for (uint bufferWalkerIdx = 0; bufferWalkerIdx < 32; bufferWalkerIdx++)
                        TheModel.IOLDevInfos[portNum].DevData.ProcDataOUTBytes.Add(u32Buffer[(int)(bufferWalkerIdx + 5)]);
                    RaisePropertiesChanged(nameof(ProcDataOUTBytes));
                    if (checkData != null)
                    {
                        var mismatch = false;
                        // Only the first ProcDataOUTSize values are compared, and checkData is
                        // offset by 2 against the buffer's offset of 5, so checkData[2] pairs with
                        // u32Buffer[5]. One differing value sets the mismatch flag.
                        for (var ii = 0; ii < TheModel.IOLDevInfos[portNum].DevData.ProcDataOUTSize; ii++)
                            if (u32Buffer[ii + 5] != checkData[ii + 2])
                                mismatch = true;
                        if (mismatch)
                        {
                            var msg = string.Format("{0}:{1}:{2}:{3} - After writing PDO, the data read back is not the same.", DateTime.Now.Hour, DateTime.Now.Minute,
                                DateTime.Now.Second,
                                DateTime.Now.Millisecond);
                            MainViewModel._notes.AddLine(msg);
                            MainViewModel._connHealth.SetHealth(2);
                        }
                    }

                    // Builds the display text from the stored values, each as two hex digits plus
                    // a space: size 3 with 0x01, 0xAB, 0x00 gives "01 AB 00 " with a trailing
                    // space.
                    var elemSb = new StringBuilder();
                    for (uint bufferWalkerIdx = 0;
                        bufferWalkerIdx < TheModel.IOLDevInfos[portNum].DevData.ProcDataOUTSize;
                        bufferWalkerIdx++)
                        elemSb.AppendFormat("{0:X2} ",
                            TheModel.IOLDevInfos[portNum].DevData.ProcDataOUTBytes[(int)bufferWalkerIdx]);
                    TheModel.IOLDevInfos[portNum].DevData.ProcessDataOut = elemSb.ToString();
                    RaisePropertiesChanged(nameof(ProcessDataOut));
                }
            }
        }

        /// <summary>
        /// Asks for a target file and, unless the dialog is cancelled, starts a new recording. The
        /// list gets the device info and PDI header as its first entry and the sample counter
        /// restarts. The command parameter arrives as an object and is parsed through its string
        /// form, so "2" and 2 both give port 2.
        /// </summary>
        private void RecordPDICmdImpl(object portNum)
        {
            var p = int.Parse(portNum.ToString());
            var dlg = new SaveFileDialog();
            dlg.Filter = TheModel.DataRecord.DlgFilter;
            dlg.DefaultExt = TheModel.DataRecord.DlgExtension;
            dlg.FileName = TheModel.DataRecord.GetDefaultFilename();

            // ShowDialog returns bool?; Cancel returns false, and then no recording state changes.
            if ((bool)dlg.ShowDialog())
            {
                Recording = true;

                TheModel.DataRecord.SelectedFilePath = dlg.FileName;

                // Fresh buffers drop lines left from any earlier recording, since the list is only
                // written to disk when recording stops.
                _dataRecordEntryList = new List<string>();
                _dataRecordCSVBasicInfo = new StringBuilder();

                TheModel.DataRecord.AppendDeviceInfoToFile(TheModel, _dataRecordCSVBasicInfo, p);
                TheModel.DataRecord.AppendPDIHeader(_dataRecordCSVBasicInfo);

                // The header block is trimmed and stored as a single entry, so its inner line
                // breaks stay in the file.
                _dataRecordEntryList.Add(_dataRecordCSVBasicInfo.ToString().Trim());
                _dataRecordSampleNumber = 0;

                // The recorded port is taken from _curPort, while the device info above used the
                // command parameter p.
                TheModel.DataRecord.DataRecordPortPDI = _curPort;
            }
        }

        /// <summary>
        /// Writes every buffered entry to the chosen file, replacing its contents, then clears
        /// Recording. RecordPDICmdImpl must have run first so that the path and list exist.
        /// </summary>
        private void StopRecordPDICmdImpl()
        {
            File.WriteAllLines(TheModel.DataRecord.SelectedFilePath, _dataRecordEntryList);
            Recording = false;
        }


        public void OnFoundIOLDevice(StringEventArgs e)
        {
            // Each raiser uses a null-conditional invoke, so with no subscribers the call does
            // nothing.
            FoundIOLDevice?.Invoke(this, e);
        }

        public void OnCleanupAfterDisconnect(StringEventArgs e)
        {
            CleanupAfterDisconnect?.Invoke(this, e);
        }

        public void OnFinishedShutdown(StringEventArgs e)
        {
            FinishedShutdown?.Invoke(this, e);
        }


        /// <summary>
        /// Takes a payload of "fileName,folder", associates the file with the device ID of the IODD
        /// already parsed into TheModel.IODDFILE, copies it into the ./IODD folder, and processes
        /// it for every active port whose device reports that ID. Polling is paused first, and this
        /// waits in 10 ms steps until any poll in progress ends, so port data is not read while the
        /// IODD is being attached.
        /// </summary>
        public async void OnNewIODDFileRead(object sender, StringEventArgs e)
        {
            _inhibitPolling = true;
            while (_insidePolling)
                await System.Threading.Tasks.Task.Delay(10);
            try
            {
                // Splits on the first comma only: "dev.xml,C:\iodd,x" gives "dev.xml" and
                // "C:\iodd,x". With no comma, data[1] does not exist and the access below throws
                // into the catch.
                var data = e.Payload.Split(new[] { ',' }, 2);
                List<int> ports = new List<int>();
                var devID = (uint)0;
                var loaded = false;
                var existingFileName = "";

                // The device ID comes from the already parsed IODD, not from the payload, so
                // TheModel.IODDFILE must be filled before this event fires.
                devID = TheModel.IODDFILE.ProfileBody.DeviceIdentity.DeviceId;
                existingFileName = CheckForIODDFileName(devID.ToString());

                if (ActivePorts.Count > 0)
                {

                    var connected_devIDs = new StringBuilder();
                    // Every active port whose reported ID matches, as a decimal string, gets the
                    // IODD attached. When several ports match, the finder's product and device IDs
                    // end up from the last one.
                    foreach (var n in ActivePorts)
                    {
                        string dev_id = TheModel.IOLDevInfos[n].DevData.DevID;

                        connected_devIDs.Append(dev_id);
                        connected_devIDs.Append(",");
                        if (dev_id.Equals(devID.ToString()))
                        {
                            ports.Add(n);
                            loaded = true;
                            TheModel.IOLDevInfos[n].IODDFILE = TheModel.IODDFILE;
                            TheModel.IOLDevInfos[n].IODDFile_Valid = true;
                            TheModel.IODDFinder.ProductIDMatchingLoadedIODD = TheModel.IOLDevInfos[n].DevData.ProductID.Trim('\0');
                            TheModel.IODDFinder.DevIDMatchingLoadedIODD = TheModel.IOLDevInfos[n].DevData.DevID;
                        }
                    }

                    if (!loaded)
                    {
                        // At least one ID and comma were appended on this path, so removing the
                        // last character only drops the trailing comma: "123,456," becomes
                        // "123,456".
                        connected_devIDs.Remove(connected_devIDs.Length - 1, 1);
                        MessageBox.Show(string.Format("Currently connected IOLink devices (ID:{0}) not compatible with the IODD file being loaded (ID:{1}).  Will cache file.",
                            connected_devIDs.ToString(), devID.ToString()));
                    }
                }
                // The file is associated and copied even when no connected device matches, which
                // is the caching the message above announces. An existing association asks to
                // replace it when the name differs, or to overwrite it when the name is the same;
                // no existing association copies without asking.
                if (!string.IsNullOrEmpty(existingFileName))
                {
                    if (!data[0].Equals(existingFileName))
                    {
                        if (MessageBox.Show(string.Format("Device ID:{0} already has a file associated with it ({1}).  Do you wish to change the file to ({2})?", devID, existingFileName, data[0]),
                            "Changing IODD file", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                        {
                            SetIODDFilename(devID.ToString(), data[0]);
                            var sourceFileName = Path.Combine(data[1], data[0]);
                            // The destination is relative to the current working directory, and
                            // File.Copy overwrites any file of the same name.
                            var destFileName = string.Format("./IODD/{0}", data[0]);
                            File.Copy(sourceFileName, destFileName, true);
                        }
                    }
                    else
                    {
                        if (MessageBox.Show(
                            string.Format("Do you wish to overwrite file {0} for Device ID:{1}?", existingFileName, devID),
                            "OverWrite IODD file", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                        {
                            SetIODDFilename(devID.ToString(), data[0]);
                            var sourceFileName = Path.Combine(data[1], data[0]);
                            var destFileName = string.Format("./IODD/{0}", data[0]);
                            File.Copy(sourceFileName, destFileName, true);
                        }
                    }
                }
                else
                {
                    SetIODDFilename(devID.ToString(), data[0]);
                    var sourceFileName = Path.Combine(data[1], data[0]);
                    var destFileName = string.Format("./IODD/{0}", data[0]);
                    File.Copy(sourceFileName, destFileName, true);
                }
                // Only matching ports are processed, after the copy, and the read-parameter
                // buttons are refreshed after each one.
                if (loaded)
                {
                    foreach (var n in ports)
                    {
                        ProcessIODDFile(data[0], data[1], n);
                        RaisePropertiesChanged(nameof(ReadParameterButtonsEnable));
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure, including a short payload or a failed copy, is reported with the
                // user name and does not reach the caller.
                var strException = $"{"Prod "} Error Processing New IODD filename: {ex.Message}";
                var keys = new Dictionary<string, string>
                {
                    { "Username", System.Environment.UserName },
                    { "Device", "Prod "+" Device" }
                };

                Utils.SendSentryMessage(keys, strException);
            }

            // This reset sits after the catch, so polling resumes whether or not processing
            // succeeded.
            _inhibitPolling = false;
        }

        /// <summary>
        /// Loads a saved configuration into the port setup display lists and the parameter grids,
        /// leaving LoadSuccessful and any mismatch messages in TheModel.IOLinkConfig. Mismatch
        /// state is cleared first so results from an earlier load do not carry over. A file from
        /// different firmware loads nothing, and every outcome, exceptions included, is sent as one
        /// result string.
        /// </summary>
        public void OnLoadConfigFile(object sender, StringEventArgs e)
        {
            var fileName = e.Payload;
            var filename = System.IO.Path.GetFileName(fileName);
            var identifier = $"Load config for {IOLMstrName}: ";
            var keys = new Dictionary<string, string>();
            keys["Event"] = "LoadConfig";
            keys["Username"] = System.Environment.UserName;
            keys["DeviceType"] = IOLMstrName;
            keys["ConfigFileName"] = filename;

            var resultString = "";
            TheModel.IOLinkConfig.FWIDMismatchMsg = "";
            TheModel.IOLinkConfig.ConfigMismatch = false;
            TheModel.IOLinkConfig.ConfigMismatchMsg = "";
            try
            {
                LxSerializer<IOLConfigElm> IOLConfigSerializer = new LxSerializer<IOLConfigElm>();
                IOLConfigElm IOLConfig = new IOLConfigElm();
                var rSettings = new LxReaderSettings();
                // With this handler, a schema error of Error severity throws out of Deserialize
                // and ends in the catch below as a failed load; warnings only print.
                rSettings.ErrorHandler = XmlReader_ErrorHandler;
                IOLConfig = IOLConfigSerializer.Deserialize(fileName, rSettings);
                if (this.FWPartNum == IOLConfig.DeviceConfig.FirmwareID.Value1)
                {
                    TheModel.IOLinkConfig.FWIDMismatch = false;
                    // The flags are set from the file before the modal dialog and read again after
                    // it closes, so choices made in the dialog, which works on the same TheModel,
                    // decide what is applied.
                    TheModel.IOLinkConfig.PortSetupFlag = IOLConfig.SaveFlags.SavePortSetup;
                    TheModel.IOLinkConfig.ParametersFlag = IOLConfig.SaveFlags.SaveParameters;
                    var dlg = new SaveLoadDlg();
                    var vm = new SaveLoadVM();
                    TheModel.IOLinkConfig.SavingConfig = false;
                    vm.TheModel = TheModel;
                    dlg.DataContext = vm;
                    dlg.ShowDialog();
                    if (TheModel.IOLinkConfig.PortSetupFlag == true)
                    {
                        var portMode = new List<string>();
                        var portCycleTimes = new List<int>();
                        var portCycleTimesMs = new List<string>();
                        var vendorID = new List<int>();
                        var deviceID = new List<uint>();
                        var validBackup = new List<string>();
                        var pin4InputType = new List<string>();
                        var pin4OutputType = new List<string>();
                        var pin2IOBehavior = new List<string>();
                        var pin2InputType = new List<string>();
                        var d1OutputState = new List<bool>();
                        var d1Invert = new List<bool?>();
                        var d1Diag = new List<bool?>();
                        var d2OutputState = new List<bool>();


                        // The file must hold at least NumPortsSupported port entries, and each
                        // stored index must be in range of its lookup list. Otherwise indexing
                        // throws and the whole load is reported as failed.
                        for (var i = 0; i < this.NumPortsSupported; i++)
                        {
                            // Stored values are list indices: a Mode of 1 shows as
                            // PortModeList[1].
                            portMode.Add(PortModeList[IOLConfig.PortSetup.Ports[i].Mode]);
                            portCycleTimes.Add(IOLConfig.PortSetup.Ports[i].CycleTime);
                            portCycleTimesMs.Add(ConvertCycleTimeToMs(IOLConfig.PortSetup.Ports[i].CycleTime));
                            vendorID.Add(IOLConfig.PortSetup.Ports[i].VendorID);
                            deviceID.Add(IOLConfig.PortSetup.Ports[i].DeviceID);
                            validBackup.Add(ValidBackupList[IOLConfig.PortSetup.Ports[i].ValidationBackup]);
                            pin4InputType.Add(Pin4InputTypeList[IOLConfig.PortSetup.Ports[i].D1InputType]);
                            pin4OutputType.Add(Pin4OutputTypeList[IOLConfig.PortSetup.Ports[i].D1OutputType]);
                            d1OutputState.Add(IOLConfig.PortSetup.Ports[i].D1TriggerOutput);
                            d1Invert.Add(IOLConfig.PortSetup.Ports[i].D1InvertInput);
                            d1Diag.Add(IOLConfig.PortSetup.Ports[i].D1DiagMode);
                            pin2IOBehavior.Add(IOBehaviorList[IOLConfig.PortSetup.Ports[i].D2IOBehavior]);
                            d2OutputState.Add(IOLConfig.PortSetup.Ports[i].D2TriggerOutput);
                            pin2InputType.Add(Pin2InputTypeList[IOLConfig.PortSetup.Ports[i].D2InputType]);
                        }
                        // New lists replace the old ones as a whole, and each one gets its own
                        // change notification.
                        PortModeDisp = portMode;
                        PortCycleTimesDisp = portCycleTimes;
                        PortCycleTimesDispMs = portCycleTimesMs;
                        VendorIDDisp = vendorID;
                        DeviceIDDisp = deviceID;
                        ValidBackupDisp = validBackup;
                        Pin4InputTypeDisp = pin4InputType;
                        Pin4OutputTypeDisp = pin4OutputType;
                        D1OutputState = d1OutputState;
                        Pin4InvertDisp = d1Invert;
                        Pin4DiagDisp = d1Diag;
                        IOBehaviorDisp = pin2IOBehavior;
                        D2OutputState = d2OutputState;
                        Pin2InputTypeDisp = pin2InputType;

                        RaisePropertiesChanged(nameof(PortModeDisp));
                        RaisePropertiesChanged(nameof(PortCycleTimesDisp));
                        RaisePropertiesChanged(nameof(PortCycleTimesDispMs));
                        RaisePropertiesChanged(nameof(VendorIDDisp));
                        RaisePropertiesChanged(nameof(DeviceIDDisp));
                        RaisePropertiesChanged(nameof(ValidBackupDisp));
                        RaisePropertiesChanged(nameof(Pin4InputTypeDisp));
                        RaisePropertiesChanged(nameof(Pin4OutputTypeDisp));
                        RaisePropertiesChanged(nameof(D1OutputState));
                        RaisePropertiesChanged(nameof(Pin4InvertDisp));
                        RaisePropertiesChanged(nameof(Pin4DiagDisp));
                        RaisePropertiesChanged(nameof(IOBehaviorDisp));
                        RaisePropertiesChanged(nameof(D2OutputState));
                        RaisePropertiesChanged(nameof(Pin2InputTypeDisp));
                    }

                    if (TheModel.IOLinkConfig.ParametersFlag == true)
                    {
                        for (var n = 0; n < this.ActivePorts.Count; n++)
                        {
                            var displayForGrid = new List<ParamDisplayRow>();
                            var curPortNum = this.ActivePorts[n];
                            // Only active ports whose write buttons are enabled are considered;
                            // other ports keep their current grid values.
                            if(WriteParameterButtonsEnable[curPortNum]==true)
                            { 
                                var devIDMatch = true;
                                var portString = "";
                                // The stored device ID is compared with DeviceIDDisp, which the
                                // port setup branch above may already have replaced with the
                                // file's values.
                                if (IOLConfig.Parameters.PortParameters[curPortNum].DeviceID != DeviceIDDisp[curPortNum])
                                {
                                    TheModel.IOLinkConfig.ConfigMismatch = true;
                                    devIDMatch = false;
                                    portString = string.Format("Device ID doesn't match config on port {0}", curPortNum+1);
                                }
                                if (devIDMatch)
                                { 
                                    var configuredParams = new List<IOLConfigElm.ParametersElm.PortParametersElm.ParameterElm>();
                                    configuredParams.AddRange(IOLConfig.Parameters.PortParameters[curPortNum].Parameters);
                                    displayForGrid = this.ParamDispRows[curPortNum];
                                    // Rows marked "wo" are skipped. Each other row takes the value
                                    // of the first saved parameter with the same name, and that
                                    // parameter is then removed, so rows sharing a name are filled
                                    // in order: rows X, X with saved X=1, X=2 get 1 and 2.
                                    foreach (var row in displayForGrid)
                                    {
                                        if (row.RW != "wo")
                                        {
                                            var foundAt = -1;
                                            foreach (var p in configuredParams)
                                            {
                                                if (p.Name == row.ExecutableCommand)
                                                {
                                                    row.Value = p.Value1;
                                                    foundAt = configuredParams.IndexOf(p);
                                                    break;
                                                }
                                            }
                                            if (foundAt != -1)
                                            {
                                                configuredParams.RemoveAt(foundAt);
                                            }
                                        }
                                    }
                                    ParamDispRows[curPortNum] = displayForGrid;
                                    RaisePropertiesChanged(nameof(ParamDispRows));
                                    // Grid names follow the port: port 0 uses "ParamGrid" and port
                                    // 1 uses "ParamGrid2".
                                    var gridName = "ParamGrid";
                                    if (curPortNum > 0)
                                        gridName = $"{gridName}{curPortNum + 1}";
                                    CheckForChangesInParamsCMDImpl(gridName);
                                }
                                else
                                {
                                    TheModel.IOLinkConfig.ConfigMismatch = true;
                                    // One line per mismatching port accumulates in the message,
                                    // and the load as a whole is marked failed below.
                                    TheModel.IOLinkConfig.ConfigMismatchMsg += portString + "\n";
                                }
                            }
                        }
                    }
                    if (TheModel.IOLinkConfig.ConfigMismatch == true)
                    {
                        TheModel.IOLinkConfig.LoadSuccessful = false;
                        resultString = $"FAILED: Config Mismatch";
                    }
                    else
                    {
                        TheModel.IOLinkConfig.LoadSuccessful = true;
                        resultString = $"SUCCESS";
                    }
                }
                else
                {
                    TheModel.IOLinkConfig.FWIDMismatch = true;
                    TheModel.IOLinkConfig.FWIDMismatchMsg = string.Format($"Firmware ID doesn't match config. Actual: {FWPartNum}, Expected: {IOLConfig.DeviceConfig.FirmwareID.Value1}");
                    TheModel.IOLinkConfig.LoadSuccessful = false;
                    resultString = "FAILED: FW ID Mismatch";
                }
            }
            catch (Exception ee)
            {
                TheModel.IOLinkConfig.LoadSuccessful = false;
                resultString = $"FAILED: " + ee.Message;
            }
            Utils.SendSentryMessage(keys, "Prod " + identifier + resultString);
        }
        
        public void OnTogglePolling(object sender, StringEventArgs e)
        {
            // A payload containing "Stop" anywhere, case-sensitive, stops polling; any other
            // payload starts it.
            if(e.Payload.Contains("Stop"))
                StopPolling();
            else 
                StartPolling();
            
        }
        /// <summary>
        /// Saves the current port setup and parameters as a configuration file. It shows the save
        /// dialog, reads a template config from the program files folder, fills it from the display
        /// lists and grids, stamps metadata, then writes the file with a checksum line. The
        /// template is read outside the try, so a missing or invalid template throws to the caller
        /// and sends no result message.
        /// </summary>
        public void OnSaveConfigFile(object sender, StringEventArgs e)
        {
            var filename_config = @"C:\" + ProgFilesFolder + @"\IOLConfig\IOLinkTemplateConfig.config";
            var fileName = e.Payload;
            var filename = System.IO.Path.GetFileName(fileName);
            var identifier = $"Save config for {IOLMstrName}: ";
            var keys = new Dictionary<string, string>();
            keys["Event"] = "SaveConfig";
            keys["Username"] = System.Environment.UserName;
            keys["DeviceType"] = IOLMstrName;
            keys["ConfigFileName"] = filename;
            var resultString = "";
            var dlg = new SaveLoadDlg();
            var vm = new SaveLoadVM();
            // SavingConfig = true sets the dialog up for saving; PortSetupFlag and ParametersFlag
            // are read after it closes.
            TheModel.IOLinkConfig.SavingConfig = true;
            vm.TheModel = TheModel;
            dlg.DataContext = vm;
            dlg.ShowDialog();

            LxSerializer<IOLConfigElm> IOLConfigSerializer = new LxSerializer<IOLConfigElm>();
            IOLConfigElm IOLConfig = new IOLConfigElm();
            var rSettings = new LxReaderSettings();
            rSettings.ErrorHandler = XmlReader_ErrorHandler;
            IOLConfig = IOLConfigSerializer.Deserialize(filename_config, rSettings);

            IOLConfig.SaveFlags.SavePortSetup = TheModel.IOLinkConfig.PortSetupFlag;
            IOLConfig.SaveFlags.SaveParameters = TheModel.IOLinkConfig.ParametersFlag;

            if (TheModel.IOLinkConfig.PortSetupFlag == true)
            {
                // Display strings map back to indices with IndexOf, so a string not in its list is
                // stored as -1. The Pin4 invert and diag values are nullable and must hold a value
                // for the cast.
                for (var i = 0; i < NumPortsSupported; i++)
                {
                    IOLConfig.PortSetup.Ports[i].PortNumber = i;
                    IOLConfig.PortSetup.Ports[i].Mode = PortModeList.IndexOf(PortModeDisp[i]);
                    IOLConfig.PortSetup.Ports[i].CycleTime = ConvertCycleTimeBack(PortCycleTimesDispMs[i]);
                    IOLConfig.PortSetup.Ports[i].VendorID = VendorIDDisp[i];
                    IOLConfig.PortSetup.Ports[i].DeviceID = DeviceIDDisp[i];
                    IOLConfig.PortSetup.Ports[i].ValidationBackup = ValidBackupList.IndexOf(ValidBackupDisp[i]);
                    IOLConfig.PortSetup.Ports[i].D1InputType = Pin4InputTypeList.IndexOf(Pin4InputTypeDisp[i]);
                    IOLConfig.PortSetup.Ports[i].D1OutputType = Pin4OutputTypeList.IndexOf(Pin4OutputTypeDisp[i]);
                    IOLConfig.PortSetup.Ports[i].D1TriggerOutput = D1OutputState[i];
                    IOLConfig.PortSetup.Ports[i].D1InvertInput = (bool)Pin4InvertDisp[i];
                    IOLConfig.PortSetup.Ports[i].D1DiagMode = (bool)Pin4DiagDisp[i];
                    IOLConfig.PortSetup.Ports[i].D2IOBehavior = IOBehaviorList.IndexOf(IOBehaviorDisp[i]);
                    IOLConfig.PortSetup.Ports[i].D2TriggerOutput = D2OutputState[i];
                    IOLConfig.PortSetup.Ports[i].D2InputType = Pin2InputTypeList.IndexOf(Pin2InputTypeDisp[i]);
                }
            }
            if (TheModel.IOLinkConfig.ParametersFlag == true)
            {
                for (var n = 0; n < ActivePorts.Count; n++)
                {
                    var curPortNum = ActivePorts[n];
                    if (WriteParameterButtonsEnable[curPortNum] == true)
                    {
                        IOLConfig.Parameters.PortParameters[curPortNum].DeviceID = DeviceIDDisp[curPortNum];
                        IOLConfig.Parameters.PortParameters[curPortNum].PortNumber = curPortNum;
                        var paramsPerPort = new List<IOLConfigElm.ParametersElm.PortParametersElm.ParameterElm>();
                        foreach (var row in ParamDispRows[curPortNum])
                        {
                            if (row.RW != "wo")
                            {
                                var location = new IOLConfigElm.ParametersElm.PortParametersElm.ParameterElm();
                                location.Name = row.ExecutableCommand;
                                location.Value1 = row.Value;
                                paramsPerPort.Add(location);
                            }
                        }
                        // Rows are appended to whatever parameters the template already holds for
                        // that port.
                        IOLConfig.Parameters.PortParameters[curPortNum].Parameters.AddRange(paramsPerPort);
                    }
                }
            }
            IOLConfig.Copyright = TheModel.IOLinkConfig.Copyright;
            IOLConfig.Timestamp = LxDateTime.Now;
            IOLConfig.Filename = filename;
            var revision = Assembly.GetExecutingAssembly().GetName().Version.ToString();
            IOLConfig.Revision = revision.Substring(0,revision.Length - 2);
            IOLConfig.Author = System.Environment.UserName;
            IOLConfig.DeviceConfig.FirmwareID.Value1 = FWPartNum;
            IOLConfig.DeviceConfig.FirmwareVersion.Value1 = FWVersion;

            // The file is written twice. First it is serialised, then it is read back, line 1 is
            // removed, and a checksum line is appended. A path that cannot be written is reported
            // as a failed save.
            try
            {
                IOLConfigSerializer.Serialize( fileName, IOLConfig, null, null);

                List<string> fileContents = System.IO.File.ReadLines(fileName).ToList<string>();
                // Remove takes a value, so it deletes the first line whose text equals the second
                // line read back.
                fileContents.Remove(fileContents[1]);
                // The checksum is computed over the remaining lines joined with CRLF plus a final
                // CRLF, then added as the last line.
                fileContents.Add(Utils.GetChecksumString(string.Join("\r\n", fileContents) + "\r\n", false));

                System.IO.File.WriteAllLines(fileName, fileContents.ToArray<string>());
                TheModel.IOLinkConfig.SaveSuccessful = true;
                resultString = $"SUCCESS";
            }
            catch (Exception ee)
            {
                TheModel.IOLinkConfig.SaveSuccessful = false;
                resultString = $"FAILED: " + ee.Message;
            }

            Utils.SendSentryMessage(keys, "Prod " + identifier + resultString);
        }

        /// <summary>
        /// Writes every reader message to the console and throws only for Error severity, so the
        /// load and save code above treat errors as fatal and let warnings pass.
        /// </summary>
        static void XmlReader_ErrorHandler(string msg, LxErrorSeverity severity, LxErrorCode errorCode, 
            TextLocation location, object targetObject)
        {
            Console.WriteLine($"{severity}:{errorCode}:{location} {msg}");
            if (severity == LxErrorSeverity.Error)
                throw new LxSerializationException(msg, severity, errorCode, location, targetObject);
        }


        /// <summary>
        /// Runs the IODD parsing steps for one port in a fixed order: text, identity, features,
        /// data types, variables and UI items, then process data IN and OUT, each read before it is
        /// processed.
        /// </summary>
        private void ProcessIODDFile(string ioddFileName, string pathForFile, int portNum)
        {
            GetTextFromIODD(portNum);
            GetDeviceIdentity(ioddFileName, pathForFile, portNum);
            GetFeatures(portNum);
            GrabDatatypesFromIODD(portNum);
            GetVariablesFromIODD(portNum);
            GetUIItemsFromIODD(portNum);
            GetProcessDataIN(portNum);
            ProcessProcDataIN(portNum);
            GetProcessDataOUT(portNum);
            ProcessProcDataOUT(portNum);
        }

        /// <summary>
        /// Linear search of the port's IODD variables by case-sensitive ID. The first match wins
        /// and null means not found, so callers must check for null.
        /// </summary>
        private UserVar FindUserVar(string variableID, int portNum)
        {
            UserVar retVal = null;
            foreach (var v in TheModel.IOLDevInfos[portNum].IoddData.Variables.Vars)
            {
                if (v.ID.Equals(variableID))
                {
                    retVal = v;
                    break;
                }
            }

            return retVal;
        }

        /// <summary>
        /// Same lookup as FindUserVar, over the variables of the standard definitions file.
        /// Returns null when nothing matches.
        /// </summary>
        private UserVar FindStdDefVar(string variableID)
        {
            UserVar retVal = null;
            // The standard definitions data is shared by all ports, so this lookup takes no port
            // number.
            foreach (var v in TheModel.IOLStdDefData.Variables.Vars)
            {
                if (v.ID.Equals(variableID))
                {
                    retVal = v;
                    break;
                }
            }

            return retVal;
        }

        /// <summary>
        /// Same first-match search as FindUserVar, over the port's standard variables (StdVars)
        /// instead of its own variables; null means not found.
        /// </summary>
        private StdVar FindStdVar(string variableID, int portNum)
        {
            StdVar retVal = null;
            foreach (var v in TheModel.IOLDevInfos[portNum].IoddData.Variables.StdVars)
            {
                if (v.ID.Equals(variableID))
                {
                    retVal = v;
                    break;
                }
            }

            return retVal;
        }

    }
}
