/*
 * Holds the command handlers of the IO-Link master view model, together with the constructor that
 * wires them to DelegateCommands and sizes all per-port state for eight ports. The master port
 * read and write handlers and the tab change handler set _inhibitPolling first. They then wait in
 * 10 ms steps until _insidePolling clears, so background polling and these commands do not work on
 * the device at the same time, and they clear the flag again when done. _curPort is set when a tab
 * gains focus and selects which port's parameter rows the change check, parameter write and
 * read-back act on. Edits are tracked by comparing ParamDispRows with _savedDispRows; the write
 * sends each changed variable whole and then copies the written values into the saved rows. Port
 * mode and IO behavior selections are mirrored into one-hot flag lists per port.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Threading;
using System.Windows;
using DevExpress.Mvvm;
using DevExpress.Xpf.Grid;

namespace IOLConfig
{
    public partial class USBIOLMstrVM : ViewModelBase
    {
		public DelegateCommand<object> CycleTimeWindowClosing { get; set; }
		public DelegateCommand<object> RecordPDICmd { get; set; }
		public DelegateCommand StopRecordPDICmd { get; set; }
		public string ProgFilesFolder = string.Empty;
		Dictionary<byte, byte[]> idxSubidxVals = new Dictionary<byte, byte[]>();
		/// <summary>
		/// Fixed port count used to size every per-port list, array and dictionary below. Ports are
		/// indexed 0 to 7 throughout, while status and note messages show them as 1 to 8.
		/// </summary>
		int MAX_NUM_PORTS_SUPPORTED = 8;
		double MAX_CYCLE_TIME = 132.8;
        public USBIOLMstrVM(Model mod, EvdaRa.IDeviceEx mainDev, EvdaRa.IModbusIOLDevice iolDev, MainViewModel parentVM)
        {
            // The order of this list matters: PortModeChangedCMDImpl maps positions 0 to 4 to the
            // deactivated, manual, autostart, DI and DO flags. Inserting or reordering an entry
            // changes which flag a selection sets.
            PortModeStrs = new List<string>{ "DEACTIVATE", "IOL Manual", "IOL AUTOSTART", "DI C/Q", "DO C/Q" };
            ValidBackupStrs = new List<string> { "No Device check", "Device v1.0 compat", "Device v1.1 compat", "Device v1.1 Backup/Restore", "Device v1.1 Restore" };
			// IOBehaviorChangedCMDImpl relies on positions 0, 1 and 2 for disabled, input and
			// output, and CreateBehaviorList matches the exact text "Digital Output".
			IOBehaviorStrs = new List<string> { "Disabled", "Digital Input", "Digital Output" };
			Pin4OutputTypeStrs = new List<string> { "Push-Pull", "PNP", "NPN"};
			Pin4InputTypeStrs = new List<string> { "Electromechanical", "Transistor" };
            Pin2InputTypeStrs = new List<string> { "Normal", "Diagnostic Input", "Inverted Output" };

            ShowTriggerOut = true;

            PortConfigs = new List<PortConfigData>();
            PortModeDisp = new List<string>();

            // One flag per port, all false until a mode is chosen. PortModeChangedCMDImpl keeps
            // exactly one of these five lists true at a port for a recognised selection.
            PortModeIsInIOLConvMode = Enumerable.Repeat(false, MAX_NUM_PORTS_SUPPORTED).ToList();
            PortModeDeactivated = Enumerable.Repeat(false, MAX_NUM_PORTS_SUPPORTED).ToList();
            PortModeManual = Enumerable.Repeat(false, MAX_NUM_PORTS_SUPPORTED).ToList();
            PortModeAuto = Enumerable.Repeat(false, MAX_NUM_PORTS_SUPPORTED).ToList();
            PortModeDI = Enumerable.Repeat(false, MAX_NUM_PORTS_SUPPORTED).ToList();
            PortModeDO = Enumerable.Repeat(false, MAX_NUM_PORTS_SUPPORTED).ToList();

            IOBehaviorDisabled = Enumerable.Repeat(false, MAX_NUM_PORTS_SUPPORTED).ToList();
            IOBehaviorDigitalInput = Enumerable.Repeat(false, MAX_NUM_PORTS_SUPPORTED).ToList();
            IOBehaviorDigitalOutput = Enumerable.Repeat(false, MAX_NUM_PORTS_SUPPORTED).ToList();
            
			ValidBackupDisp = new List<string>();
			IOBehaviorDisp = new List<string>();
            
			Pin4InputTypeDisp = new List<string>();
            Pin4OutputTypeDisp = new List<string>();
            Pin2InputTypeDisp = new List<string>();

            PortCycleTimesDisp = new List<int>();
            PortCycleTimesDispMs = new List<string>();
            Pin4InvertDisp = new List<bool?>();
            Pin4DiagDisp = new List<bool?>();
            VendorIDDisp = new List<int>();
            DeviceIDDisp = new List<UInt32>();

            // Per-port switch checked after a parameter write to decide whether that port's
            // parameters are read back from the device.
            _needToReadAfterParamsWrite = Enumerable.Repeat(false, MAX_NUM_PORTS_SUPPORTED).ToList();

            D1InputStatus = Enumerable.Repeat(0, MAX_NUM_PORTS_SUPPORTED).ToList();
            D2InputStatus = Enumerable.Repeat(0, MAX_NUM_PORTS_SUPPORTED).ToList();
            D1OutputState = Enumerable.Repeat(false, MAX_NUM_PORTS_SUPPORTED).ToList();
            D2OutputState = Enumerable.Repeat(false, MAX_NUM_PORTS_SUPPORTED).ToList();
            ProcDataINDispRows = new Dictionary<int, List<ProcessDataINDispRow>>();
            ProcDataOUTDispRows = new Dictionary<int, List<ProcessDataOUTDispRow>>();
            ParamDispRows = new Dictionary<int, List<ParamDisplayRow>>();
            _savedDispRows = new Dictionary<int, List<ParamDisplayRow>>();

            // Every port gets an empty row list in all four dictionaries up front, so lookups by
            // port number never miss a key. ParamDispRows and _savedDispRows must later hold their
            // rows in the same order, or the change check compares unrelated rows.
            for (int i = 0; i < MAX_NUM_PORTS_SUPPORTED; i++)
            {
                ProcDataINDispRows.Add(i, new List<ProcessDataINDispRow>());
                ProcDataOUTDispRows.Add(i, new List<ProcessDataOUTDispRow>());
                ParamDispRows.Add(i, new List<ParamDisplayRow>());
                _savedDispRows.Add(i, new List<ParamDisplayRow>());
            }
            // Grids are added here by CheckForChangesInParamsCMDImpl. The refreshes after a change
            // check or a write walk this whole list.
            _theGrids = new List<GridControl>();
            _writeParamButtonEn = new bool[MAX_NUM_PORTS_SUPPORTED];

            _curPort = 0;
            HexIsChecked = true;
            ioddMapLines = null;
            // Write buttons start disabled for every port.
            for (int i = 0; i < _writeParamButtonEn.Length; i++)
            {
                WriteParameterButtonsEnable[i] = false;
            }
            idxSubidxDatasizeLookup = new IndexSubIndexDataSize();
            _inhibitPolling = false;
            _foundIOLDevDisconnected = false;
            _iolProdNames = new string[MAX_NUM_PORTS_SUPPORTED];

            TheModel = mod;
            _mainDevice = mainDev;
			_iolDevice = iolDev;
			_parentVM = parentVM;
            performedWrite = false;

            ReadBytesRaw = new List<byte>();
            WriteBytesRaw = new List<byte>();

            LoadedUSBWindow = new DelegateCommand(LoadedUSBWindowImpl);
            ReadISDU = new DelegateCommand(ReadISDUImpl);
            WriteISDU = new DelegateCommand(WriteISDUImpl);
            RadChangeToCharCmd = new DelegateCommand(RadChangeToCharCmdImpl);
            RadChangeToHexCmd = new DelegateCommand(RadChangeToHexCmdImpl);
            RadChangeToDecCmd = new DelegateCommand(RadChangeToDecCmdImpl);
            WriteProcessDataOutCMD = new DelegateCommand(WriteProcessDataOutCMDImpl);
            ToggleAdvPDIPDOCMD = new DelegateCommand(ToggleAdvPDIPDOCMDImpl);
            WritePDOBytesCMD = new DelegateCommand(WritePDOBytesCMDImpl);
            ReadParamsCMD = new DelegateCommand<object>(ReadParamsCMDImpl);
            WriteParamsCMD = new DelegateCommand(WriteParamsCMDImpl);
            SystemCommCMD = new DelegateCommand<object>(SystemCommCMDImpl);
            CustomCommCMD = new DelegateCommand<object>(CustomCommCMDImpl);
            ParamGotFocusCMD = new DelegateCommand(ParamGotFocusCMDImpl);
            ParamLostFocusCMD = new DelegateCommand(ParamLostFocusCMDImpl);
            CheckForChangesInParamsCMD = new DelegateCommand<object>(CheckForChangesInParamsCMDImpl);
            TabGettingFocusCMD = new DelegateCommand<object>(TabGettingFocusCMDImpl);
            ReadMasterPortSettingsCMD = new DelegateCommand<object>(ReadMasterPortSettingsCMDImpl);
            WriteMasterPortSettingsCMD = new DelegateCommand<object>(WriteMasterPortSettingsCMDImpl);
            PortModeChangedCMD = new DelegateCommand<object>(PortModeChangedCMDImpl);
            IOBehaviorChangedCMD = new DelegateCommand<object>(IOBehaviorChangedCMDImpl);
            ClearAllMasterPortSettingsCMD = new DelegateCommand(ClearAllMasterPortSettingsCMDImpl);
            ShowCycleTimeWindowCmd = new DelegateCommand(ShowCycleTimeWindowCmdImpl); 
            CycleTimeWindowLoaded = new DelegateCommand<object>(CycleTimeWindowLoadedImpl);
            CycleTimeWindowClosing = new DelegateCommand<object>(CycleTimeWindowClosingImpl);
            RecordPDICmd = new DelegateCommand<object>(RecordPDICmdImpl);
			StopRecordPDICmd = new DelegateCommand(StopRecordPDICmdImpl);

			ReadPDICMD = new DelegateCommand(ReadPDICMDImpl);
			ReadPDOCMD = new DelegateCommand(ReadPDOCMDImpl); 
			
            ReadSubIndex = "0";
            WriteSubIndex = "0";
			ReadIndex = "0";
			WriteIndex = "0";

            // _token is taken from this source, so cancelling _source is seen by anything that
            // holds _token.
            _source = new CancellationTokenSource();
            _token = _source.Token;
            curDataState = DataState.Normal;
            _insidePolling = false;
            TabsVisible = Enumerable.Repeat(false, MAX_NUM_PORTS_SUPPORTED).ToList();
            ActivePorts = new List<byte>();
            IOLProdNames = Enumerable.Repeat("", MAX_NUM_PORTS_SUPPORTED).ToArray();
            RPDIOVisible = false;
            IODDFileNotLoaded = false;
        }

        /// <summary>
        /// While a parameter editor has focus, the automatic reading is suspended so it does not
        /// run during editing. ParamLostFocusCMDImpl resumes it.
        /// </summary>
        private void ParamGotFocusCMDImpl()
        {
            _inhibitPolling = true;
        }

        private void ParamLostFocusCMDImpl() // Restart the automatic reading of the device parameters when they lose focus
        {
            _inhibitPolling = false;
        }

        /// <summary>
        /// Returns IOBehaviorStrs in the same order, leaving out "Digital Output" when
        /// ShowTriggerOut is false. For example, with it false the result is Disabled, Digital
        /// Input.
        /// </summary>
        List<string> CreateBehaviorList(List<string> strs)
        {
            List<string> ret = new List<string>();
            foreach(var s in IOBehaviorStrs)
            {
                if(s.Equals("Digital Output"))
                {
                    if(ShowTriggerOut)
                    {
                        ret.Add(s);
                    }
                }
                else
                {
                    ret.Add(s);
                }
            }
            return ret;
        }

        /// <summary>
        /// Flags each parameter row of one port whose displayed Value differs from the saved copy
        /// at the same position, so the grid can mark edited cells. The argument may be the
        /// GridControl or its name. A name is resolved against grids already registered and also
        /// fixes the port from that name, while a grid object keeps _curPort.
        /// </summary>
        private void CheckForChangesInParamsCMDImpl(object gridName)
        {
            int forPort = _curPort;
            if (gridName.GetType().FullName == "System.String") // Determined that the name was provided instead of the grid item (which is usually a better way to do things)
            {
                foreach (GridControl g in _theGrids)
                {
                    if (g.Name == (string)gridName)
                    {
                        gridName = g;
                        forPort = GetCurrentConfigPort(g.Name);
                        break;
                    }
                }
            }
            GridControl sentGrid = (GridControl)gridName;
            // Registering each grid once means later refreshes reach every grid that has reported,
            // not only the one raising this call.
            if (!_theGrids.Contains(sentGrid))
            {
                _theGrids.Add(sentGrid);
            }
            // Rows are compared by index with _savedDispRows, which the write path updates after
            // sending. For example, a row showing 10 against a saved 5 becomes changed, and typing
            // 5 back clears the flag again.
            for (int i = 0; i < ParamDispRows[forPort].Count; i++)
            {
                if (!ParamDispRows[forPort][i].ColName.Contains("Command")) // The command ones should never trigger the check!!
                {
                    if (ParamDispRows[forPort][i].Value != _savedDispRows[forPort][i].Value)
                    {
                        ParamDispRows[forPort][i].IsValueChanged = true;
                    }
                    else
                    {
                        ParamDispRows[forPort][i].IsValueChanged = false;
                    }
                }
                else
                {
                    ParamDispRows[forPort][i].IsValueChanged = false; // The comand ones are always false
                }
            }
            if (_theGrids.Count > 0) // This allows the GridControl to recognize the "changes" that have been made and display the red triangle next to the changed values
            {
                foreach (GridControl g in _theGrids)
                {
                    g.RefreshData();
                }
            }
        }

        /// <summary>
        /// Maps a grid name to a zero-based port. The bare name "ParamGrid" is port 0, and a
        /// numbered name loses the prefix and drops by one, so "ParamGrid3" gives 2. A suffix that
        /// is not an integer makes Int32.Parse throw.
        /// </summary>
        int GetCurrentConfigPort(string gridName)
        {
            if (gridName == "ParamGrid")
            {
                return 0;
            }
            else
            {
                return (Int32.Parse(gridName.Replace("ParamGrid", "")) - 1);
            }
        }

        /// <summary>
        /// Switches the port that the shared properties refer to. Polling is held off, and the
        /// method waits for a running poll to finish before _curPort changes, so a poll never sees
        /// the port switch partway through. The notifications then make the bound controls re-read
        /// every port-dependent property.
        /// </summary>
        async private void TabGettingFocusCMDImpl(object tabnum)
        {
            _inhibitPolling = true;
            while (_insidePolling)
            {
                await Task.Delay(10); // Wait NOT indefinitely, but wait for the polling to finish what it is doing first
            }

            // The tab parameter is a string holding the zero-based port number used to index the
            // per-port lists.
            _curPort = Int32.Parse((string)tabnum);
            RaisePropertiesChanged("ReadParameterButtonsEnable");
            RaisePropertiesChanged("WriteParameterButtonsEnable");
            RaisePropertiesChanged("DirectParams1Str");
            RaisePropertiesChanged("RevisionID");
            RaisePropertiesChanged("DeviceID");
            RaisePropertiesChanged("VendorID");
            RaisePropertiesChanged("ProcDataInLen");
            RaisePropertiesChanged("ProcDataOutLen");
            RaisePropertiesChanged("MSeqCap");
            RaisePropertiesChanged("MinCycleTimeTxt");
            RaisePropertiesChanged("MasterCycleTimeTxt");
            RaisePropertiesChanged("ProcessDataIN");
            RaisePropertiesChanged("ProcessDataOut");
            RaisePropertiesChanged("ProcDataINBytes");
            RaisePropertiesChanged("ProcDataOUTBytes");
            RaisePropertiesChanged("ProcDataInValid");
            RaisePropertiesChanged("ProcDataOutValid");
            RaisePropertiesChanged("CurPortState");
            _inhibitPolling = false;
        }

        /// <summary>
        /// Reads and processes the port configuration, then reads two holding registers for the
        /// port to refresh the input status and the trigger output state. A failed configuration
        /// read ends it there.
        /// </summary>
        async private void ReadMasterPortSettingsCMDImpl(object portNum)
        {
            _inhibitPolling = true;
            while (_insidePolling)
            {
                await Task.Delay(10); // Wait NOT indefinitely, but wait for the polling to finish what it is doing first
            }
            // portNum arrives as a string holding the zero-based port.
            int numPort = Int32.Parse((string)portNum);
            if (ReadIOLMasterPortConfigData(NumPortsSupported, false, numPort))
            {
                ProcessPortConfigData(NumPortsSupported, false, numPort);
            }
            else
            {
                // The failure has been reported; polling resumes and no success is shown.
                _inhibitPolling = false;
                return;
            }
            // Each port has its own block of holding registers at a multiple of 1000: port 0 reads
            // 1000 and then 1050, and port 2 reads 3000 and then 3050. One register is requested
            // each time, and the byte at offset 4 of the returned list is what gets passed on.
            List<byte> ret = _iolDevice.ReadModbusHoldingRegs(TheModel.ConnectionSettings.SlaveID, ((numPort + 1) * 1000), 1, Transport);
            UpdateInputStatus(ret[4], numPort);
            List<byte> ret2 = _iolDevice.ReadModbusHoldingRegs(TheModel.ConnectionSettings.SlaveID, ((numPort + 1) * 1000 + 50), 1, Transport);
            UpdateTriggerOutputCheckboxState(ret2[4], numPort); //To update the 'Trigger Output' value on GUI when 'DIQ' mode is selected on Port 1
            // Polling resumes before the status text is set, so the success message appears only
            // after both register reads have returned.
            _inhibitPolling = false;
            string msg = $"Read successful on port {numPort + 1}";
            _parentVM.StatusLabelStr = msg; //Added because Master IO Tab Port Read/Write StatusBar should also update "Read Successful" msg
        }

        /// <summary>
        /// Turns the selected mode text of one port into one-hot flags. A value matching none of
        /// PortModeStrs leaves the flags as they were, but the notifications are still raised.
        /// Notifications name the whole lists, because setting an element of a List raises no
        /// change event by itself.
        /// </summary>
        private void PortModeChangedCMDImpl(object portNum)
        {
            int numPort = Int32.Parse((string)portNum);
            string val = PortModeDisp[numPort];

            if (val.Equals(PortModeStrs[0]))
            {
                PortModeDeactivated[numPort] = true;
                PortModeManual[numPort] = false;
                PortModeAuto[numPort] = false;
                PortModeDI[numPort] = false;
                PortModeDO[numPort] = false;
            }
            else if (val.Equals(PortModeStrs[1]))
            {
                PortModeDeactivated[numPort] = false;
                PortModeManual[numPort] = true;
                PortModeAuto[numPort] = false;
                PortModeDI[numPort] = false;
                PortModeDO[numPort] = false;
            }
            else if (val.Equals(PortModeStrs[2]))
            {
                PortModeDeactivated[numPort] = false;
                PortModeManual[numPort] = false;
                PortModeAuto[numPort] = true;
                PortModeDI[numPort] = false;
                PortModeDO[numPort] = false;
            }
            else if (val.Equals(PortModeStrs[3]))
            {
                PortModeDeactivated[numPort] = false;
                PortModeManual[numPort] = false;
                PortModeAuto[numPort] = false;
                PortModeDI[numPort] = true;
                PortModeDO[numPort] = false;
            }
            else if (val.Equals(PortModeStrs[4]))
            {
                PortModeDeactivated[numPort] = false;
                PortModeManual[numPort] = false;
                PortModeAuto[numPort] = false;
                PortModeDI[numPort] = false;
                PortModeDO[numPort] = true;
            }
            RaisePropertiesChanged("PortModeDeactivated");
            RaisePropertiesChanged("PortModeManual");
            RaisePropertiesChanged("PortModeAuto");
            RaisePropertiesChanged("PortModeDI");
            RaisePropertiesChanged("PortModeDO");
        }

        /// <summary>
        /// Applies the same one-hot mapping to the IO behavior selection, using positions 0 to 2 of
        /// IOBehaviorStrs. For example, choosing "Digital Input" on port 1 sets only
        /// IOBehaviorDigitalInput[1].
        /// </summary>
        private void IOBehaviorChangedCMDImpl(object portNum)
        {
            int numPort = Int32.Parse((string)portNum);
            string val = IOBehaviorDisp[numPort];

            if (val.Equals(IOBehaviorStrs[0]))
            {
                IOBehaviorDisabled[numPort] = true;
                IOBehaviorDigitalInput[numPort] = false;
                IOBehaviorDigitalOutput[numPort] = false;
            }
            else if (val.Equals(IOBehaviorStrs[1]))
            {
                IOBehaviorDisabled[numPort] = false;
                IOBehaviorDigitalInput[numPort] = true;
                IOBehaviorDigitalOutput[numPort] = false;
            }
            else if (val.Equals(IOBehaviorStrs[2]))
            {
                IOBehaviorDisabled[numPort] = false;
                IOBehaviorDigitalInput[numPort] = false;
                IOBehaviorDigitalOutput[numPort] = true;
            }
            RaisePropertiesChanged("IOBehaviorDisabled");
            RaisePropertiesChanged("IOBehaviorDigitalInput");
            RaisePropertiesChanged("IOBehaviorDigitalOutput");
        }

        /// <summary>
        /// Writes one port's master settings while polling is held off. ValidateCycleTime runs
        /// before the write. Only a successful write adds a timestamped line to the notes and sets
        /// the connection health.
        /// </summary>
        async private void WriteMasterPortSettingsCMDImpl(object portNum)
        {
            _inhibitPolling = true;
            while (_insidePolling)
            {
                await Task.Delay(10); // Wait NOT indefinitely, but wait for the polling to finish what it is doing first
            }
            int num = Int32.Parse((string)portNum);

            ValidateCycleTime(num);

            if (WriteIOLMasterPortConfigData(num)) 
            {
                // The time fields are not zero-padded, so 9 h 5 min 3 s 42 ms prints as 9:5:3:42.
                string dateTimeStr = $"{System.DateTime.Now.Hour}:{System.DateTime.Now.Minute}:{System.DateTime.Now.Second}:{System.DateTime.Now.Millisecond}";
				//when user gives presses write this string is added in notes where configuration are shown in time stamps when user writes to the port
				string portConfigWrite = $"{dateTimeStr} - Write of IOL Master Port Data. Port: {num + 1}";
                MainViewModel._notes.AddLine(portConfigWrite);
				MainViewModel._connHealth.SetHealth(1);
			}

            _inhibitPolling = false;
        }

        /// <summary>
        /// Clears every port on the master, then re-reads ports 0 to NumPortsSupported - 1 so the
        /// display shows the cleared state. The reads are started without awaiting. Each one runs
        /// to its end at once unless polling is in progress; in that case they all wait and then
        /// finish independently.
        /// </summary>
        private void ClearAllMasterPortSettingsCMDImpl()
        {
            WriteClearAllDataToIOLMaster();
            for (int i = 0; i < NumPortsSupported; i++)
            {
                ReadMasterPortSettingsCMDImpl(i.ToString());
            }
        }

        /// <summary>
        /// Waits for a running poll to finish, then marks a parameter write as in progress for its
        /// whole duration. WriteParamsToDevice catches failures during the send and the read-back,
        /// so the flag is also cleared after such a failure.
        /// </summary>
        async private void WriteParamsCMDImpl() // Try to put a progress bar here instead of just a silent write
        {
            while (_insidePolling)
            {
                await Task.Delay(10); // Wait NOT indefinitely, but wait for the polling to finish what it is doing first
            }
            _writingParams = true;
            await WriteParamsToDevice();
            _writingParams = false;
        }
        /// <summary>
        /// Sends the edited parameters of _curPort while a modal progress window is shown. Rows are
        /// walked in order and grouped by consecutive VarName, and every row of a group adds its
        /// subindex, value and write flag. A group is sent only if at least one of its rows is
        /// marked changed. The whole variable is packed by PutVarDataIntoPositions and written at
        /// its index with subindex 0, so unchanged members are resent with their displayed values.
        /// </summary>
        async private Task WriteParamsToDevice()
        {
            ProgressWin pw = new ProgressWin();
            ProgWinVM pwvm = new ProgWinVM("Saving information...", "Please wait while device info is Saved");
            pw.DataContext = pwvm;
            pw.Owner = Application.Current.MainWindow;
            pw.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            // BeginInvoke queues ShowDialog instead of calling it, so this method carries on to
            // the write while the dialog is open. The finally block closes it.
            pw.Dispatcher.BeginInvoke(new Action(() => { pw.ShowDialog(); }));

            try
            {
                await Task.Run(() =>
                {
                    // Starting with the first row's variable makes the first row fall into the
                    // same-variable branch, which opens the first group. An empty row list throws
                    // here; the exception is caught below and shown as a failed command.
                    string varName = ParamDispRows[_curPort][0].VarName;
                    int varIndex = ParamDispRows[_curPort][0].VarIndex;
                    List<int> subInds = new List<int>();
                    List<string> vals = new List<string>();
                    List<byte> writeData = null;
                    List<int> indChanged = new List<int>();
                    List<bool> rw = new List<bool>();
                    int counter = 0;
                    bool doAWrite = false;

                    foreach (ParamDisplayRow r in ParamDispRows[_curPort])
                    {
                        // A new variable name closes the previous group. If any of that group's
                        // rows changed, the variable is packed and written before the lists are
                        // reset for the new one. For example, with rows A.1 (changed), A.2 and
                        // B.1, reaching B.1 writes A with subindices 1 and 2.
                        if (!varName.Equals(r.VarName))
                        {
                            if (doAWrite)
                            {
                                writeData = PutVarDataIntoPositions(varName, varIndex, subInds, vals, rw, _curPort);
                                // A null result from packing skips the write for that variable.
                                if (writeData != null)
                                {
                                    WriteIndSubInd((ushort)varIndex, 0, writeData, -1);
    							}
                            }
                            doAWrite = false;
                            varName = r.VarName;
                            varIndex = r.VarIndex;
                            subInds.Clear();
                            vals.Clear();
                            rw.Clear();
                            subInds.Add(r.VarSubindex);
                            // Any RW text containing "ro" marks the subindex as not writable;
                            // everything else counts as writable.
                            rw.Add(r.RW.Contains("ro") ? false : true);
                            string valu = "";

                            // Combo rows show text but must write the underlying value at the same
                            // position in SingleValValues. For example, a display index of 2
                            // writes SingleValValues[2].
                            if (r.EditType == "comboEditor")
                            {
                                int dispIndex = r.SingleValDispText.IndexOf(r.Value);
                                if (dispIndex >= 0)
                                {
                                    valu = r.SingleValValues[dispIndex];
                                }
                                else // Memory aware conditions.....
                                {
                                    // When the shown text is not among the choices, the event is
                                    // reported with the row and device details. An empty value is
                                    // still added, so vals stays aligned with subInds.
                                    Dictionary<string, string> logthis = new Dictionary<string, string>();
                                    logthis["Event"] = "WriteParamFAIL";
                                    logthis["Username"] = Environment.UserName;
                                    logthis["DeviceType"] = IOLMstrName;
                                    logthis["ProductID"] = TheModel.IOLDevInfos[_curPort].DevData.ProductID.Trim('\0');
                                    logthis["DeviceID"] = TheModel.IOLDevInfos[_curPort].DevData.DevID;
                                    logthis["ExecCmd"] = r.ExecutableCommand;
                                    logthis["RowVal"] = r.Value;
                                    logthis["idx"] = dispIndex.ToString();
                                    Utils.SendSentryMessage(logthis, "Prod  Write params failed for comboEditor. Index not valid.");
                                }
                            }
                            else
                            {
                                // Other editors convert the shown value back using the row's
                                // Gradient before packing.
                                valu = ConvertValueBack(r.Value, r.Gradient);
                            }
                            vals.Add(valu);
                        }
                        else
                        {
                            // Same variable as the previous row, so only this subindex, its write
                            // flag and its value join the current group.
                            subInds.Add(r.VarSubindex);
                            rw.Add(r.RW.Contains("ro") ? false : true);
                            string valu = "";

                            if (r.EditType == "comboEditor")
                            {
                                int dispIndex = r.SingleValDispText.IndexOf(r.Value);
                                if (dispIndex >= 0)
                                {
                                    valu = r.SingleValValues[dispIndex];
                                }
                                else // Memory aware conditions.....
                                {
                                    Dictionary<string, string> logthis = new Dictionary<string, string>();
                                    logthis["Event"] = "WriteParamFAIL";
                                    logthis["Username"] = Environment.UserName;
                                    logthis["DeviceType"] = IOLMstrName;
                                    logthis["ProductID"] = TheModel.IOLDevInfos[_curPort].DevData.ProductID.Trim('\0');
                                    logthis["DeviceID"] = TheModel.IOLDevInfos[_curPort].DevData.DevID;
                                    logthis["ExecCmd"] = r.ExecutableCommand;
                                    logthis["RowVal"] = r.Value;
                                    logthis["idx"] = dispIndex.ToString();
                                    Utils.SendSentryMessage(logthis, "Prod  Write params failed for comboEditor. Index not valid.");
                                }
                            }
                            else
                            {
                                valu = ConvertValueBack(r.Value, r.Gradient);
                            }
                            vals.Add(valu);
                        }
                        // counter is the row's position in the port's list, so indChanged can
                        // later address the same row in both ParamDispRows and _savedDispRows.
                        if (r.IsValueChanged)
                        {
                            indChanged.Add(counter);
                            doAWrite = true;
                        }
                        counter++;
                    }
                    // Now need to write the final one
                    if (subInds.Count > 0)
                    {
                        if (doAWrite)
                        {
                            writeData = PutVarDataIntoPositions(varName, varIndex, subInds, vals, rw, _curPort);
                            if (writeData != null)
                            {
                                WriteIndSubInd((ushort)varIndex, 0, writeData, -1);
    						}
                        }
                    }
                    // Only rows that were marked changed are copied into the saved rows and
                    // unmarked. The next change check then treats them as unedited.
                    for (int i = 0; i < indChanged.Count; i++) // Use the list of changed row numbers to copy the updated values into the "saved" rows
                    {
                        _savedDispRows[_curPort][indChanged[i]].Value = ParamDispRows[_curPort][indChanged[i]].Value;
                        ParamDispRows[_curPort][indChanged[i]].IsValueChanged = false;
                    }
                    if (_theGrids.Count > 0) // This allows the GridControl to recognize the "changes" that have been made and display the red triangle next to the changed values
                    {
                        foreach (GridControl thisGrid in _theGrids)
                        {
                            // The grids belong to the UI thread while this code runs on a pool
                            // thread, so each refresh goes through the grid's dispatcher.
                            thisGrid.Dispatcher.Invoke(() =>
                            {
                                thisGrid.RefreshData();
                            });
                        }
                    }
                    UpdateProcessData();
                });

                // Some ports need their parameters read back after a write. The read runs after
                // the pool work, so the progress window stays open until it completes.
                if (_needToReadAfterParamsWrite[_curPort])
                {
                    await ReadParamsFromDevice(_curPort);
                }
            }
            catch (Exception exc)
            {
                // A failed write or read-back is reported, so the dialog below still closes and
                // the caller clears _writingParams.
                Utils.SendSentryMessage(new Dictionary<string, string> { { "Event", "WriteParamFAIL" }, { "Username", Environment.UserName }, { "Exc", exc.Message } }, "Prod  Write params failed.");
                MessageBox.Show("Command failed");
            }
            finally
            {
                // Closing in finally removes the progress window whether the write succeeded or
                // failed.
                pw.Close();
            }
        }

        /// <summary>
        /// Toggles the cycle time window. If a window is open, this call closes it and clears the
        /// field; otherwise a new window bound to this view model is shown modelessly.
        /// </summary>
        private void ShowCycleTimeWindowCmdImpl()
        {
            if(_cycleTimeWindow!= null)
            {
                _cycleTimeWindow.Close();
                _cycleTimeWindow = null;
            }
            else
            {
                _cycleTimeWindow = new Views.CycleTimeWin();
                _cycleTimeWindow.DataContext = this;
                _cycleTimeWindow.Show();
            }
        }

		/// <summary>
		/// Places the window 100 units to the right of and below the main window's top-left corner
		/// once it has loaded. The parameter is expected to be the window itself.
		/// </summary>
		public void CycleTimeWindowLoadedImpl(object param)
		{
            var val = param as Window;
            val.Left = Application.Current.MainWindow.Left + 100;
            val.Top = Application.Current.MainWindow.Top + 100;
        }

		/// <summary>
		/// Clearing the field when the user closes the window lets the next toggle open a fresh
		/// window.
		/// </summary>
		public void CycleTimeWindowClosingImpl(object param)
		{
			_cycleTimeWindow = null;
		}

	}
}
