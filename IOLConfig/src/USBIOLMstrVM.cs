/*
 * Loads the standard IO-Link definition files into TheModel.IOLStdDefData and holds the view-model
 * state that the USB IO-Link master window binds to. GrabDataFromStdDefs stores the texts first,
 * then the datatypes, then the variables, whose names and descriptions are looked up in those
 * texts. GrabDataFromStdUnitDefs does the same for units: unit texts first, then the unit list
 * that FindStdDefUnit searches. Most properties below hold no data of their own. They forward
 * either to TheModel.IOLMasterData or to TheModel.IOLDevInfos[_curPort], so TheModel and _curPort
 * must be valid before any binding reads them. Every setter raises a change notification for its
 * own name only.
 */
using System;
using System.Collections.Generic;

namespace IOLConfig
{
    public partial class USBIOLMstrVM : DevExpress.Mvvm.ViewModelBase
    {

        // STD DEF Convenience Functions and Data
        /// <summary>
        /// Fills the standard texts, datatypes and variables from the standard definitions file.
        /// The texts come first, because the datatypes and variables look their names up in them.
        /// </summary>
        private void GrabDataFromStdDefs()
        {
            // PrimaryLanguage texts are read with no null check on ExternalTextCollection, so the
            // definitions file must contain a text collection. Otherwise this loop throws before
            // any datatype or variable is loaded.
            foreach (LiquidXmlObjIODDStdDefs113.Iodd.TextDefinitionTCt TextElm in TheModel.StdDefFile.ExternalTextCollection.PrimaryLanguage.Texts)
            {
                // Each text is stored under its Id, the same key that later variable Name and
                // Description references use. The assignment goes through the indexer rather than
                // Add, so a later entry with the same Id sits where the earlier one was.
                TheModel.IOLStdDefData.TextStrs[TextElm.Id] = TextElm.Value1;
            }

            // Only the datatype collection is treated as optional. VariableCollection, read
            // further down, is dereferenced without a check, so a file with variables but no
            // datatypes is accepted, but not the reverse.
            if (TheModel.StdDefFile.DatatypeCollection != null)
            {
                foreach (LiquidXmlObjIODDStdDefs113.Iodd.DatatypeTCt curType in TheModel.StdDefFile.DatatypeCollection.Datatypes)
                {
                    // Datatypes are appended before any variable is processed, so the DatatypeRef
                    // lookup in the variable loop can see every collection datatype. Because this
                    // is Add, running the method a second time appends a second copy of each one.
                    TheModel.IOLStdDefData.DataTypes.Add(ProcessIODDStdDefDatatype(curType));
                }
            }

            // Each standard variable becomes one UserVar appended to Variables.Vars, in file
            // order.
            foreach (LiquidXmlObjIODDStdDefs113.Iodd.VariableCollectionTCt.VariableElm stdVar in TheModel.StdDefFile.VariableCollection.Variables)
            {
                UserVar tempVar = new UserVar();
                tempVar.ID = stdVar.Id;
                tempVar.Index = stdVar.Index;
                // Unlike Description below, Name is not checked for null. Every variable must
                // therefore carry a Name whose TextId was stored by the text loop above.
                tempVar.Name = TheModel.IOLStdDefData.TextStrs[stdVar.Name.TextId];
                if (stdVar.Description != null)
                {
                    // Description is optional. When it is absent, tempVar.Description keeps
                    // whatever value a new UserVar starts with.
                    tempVar.Description = TheModel.IOLStdDefData.TextStrs[stdVar.Description.TextId];
                }
                // The access-rights enum is stored as the lower-cased text of its member name.
                // Code that compares ReadWrite must therefore use lower-case strings.
                tempVar.ReadWrite = stdVar.AccessRights.ToString().ToLower();
                tempVar.DefaultVal = stdVar.DefaultValue;
                // A variable may carry an inline datatype, a reference to a collection datatype,
                // or both. The two checks are independent, so when both are present the reference
                // branch runs second, and its bit length replaces the inline one. When neither is
                // present, bitLength is never assigned here.
                if (stdVar.Datatype != null)
                {
                    // Inline datatypes go through the same conversion as collection datatypes, but
                    // the result is kept only on this variable and is not added to DataTypes.
                    tempVar.DType = ProcessIODDStdDefDatatype(stdVar.Datatype);
                    tempVar.bitLength = tempVar.DType.BitLen;
                }
                if (stdVar.DatatypeRef != null)
                {
                    tempVar.DataTypeRef = stdVar.DatatypeRef.DatatypeId;
                    // The reference ID is recorded in DataTypeRef even if the lookup below fails.
                    // The ID then stays visible while the bit length is not filled in from the
                    // referenced type.
                    IODD_DataType itsType = FindStdDefDataType(stdVar.DatatypeRef.DatatypeId);
                    // A null result means no loaded datatype matched the ID. bitLength then keeps
                    // the inline type's length or its initial value, and no error is raised.
                    if (itsType != null)
                    {
                        tempVar.bitLength = itsType.BitLen;
                    }
                }
                TheModel.IOLStdDefData.Variables.Vars.Add(tempVar);
            }
        }

        // STD UNIT DEF Convenience Functions and Data
        private void GrabDataFromStdUnitDefs()
        {
            // Unit texts must be stored before GetStdDefUnits runs, because each unit's
            // Description is fetched from UnitTextStrs by TextId.
            GetTextFromStdUnitDef();

            // UnitCollection is used without a null check, so the unit definitions file must
            // contain one.
            LiquidXmlObjIODDStdDefs113.Iodd.UnitCollectionTCt UnitColl = TheModel.StdUnitDefFile.UnitCollection;

            GetStdDefUnits(UnitColl);
        }

        private void GetTextFromStdUnitDef()
        {
            // Unit texts go into UnitTextStrs, a table separate from TextStrs. The ID spaces of
            // the two files therefore cannot collide.
            foreach (LiquidXmlObjIODDStdDefs113.Iodd.TextDefinitionTCt TextElm in TheModel.StdUnitDefFile.ExternalTextCollection.PrimaryLanguage.Texts)
            {
                TheModel.IOLStdDefData.UnitTextStrs[TextElm.Id] = TextElm.Value1;
            }
        }

        /// <summary>
        /// Builds a new list and assigns it to Units only after the loop finishes, so repeated
        /// calls replace the units rather than accumulate them. This differs from
        /// GrabDataFromStdDefs, which appends. If a TextId lookup throws part-way, Units keeps its
        /// previous contents.
        /// </summary>
        private void GetStdDefUnits(LiquidXmlObjIODDStdDefs113.Iodd.UnitCollectionTCt UnitColl)
        {
            List<UserVar> loUnitData = new List<UserVar>();

            foreach (LiquidXmlObjIODDStdDefs113.Iodd.UnitCollectionTCt.UnitElm UnitElm in UnitColl.Units)
            {
                UserVar loUnit = new UserVar();

                // UserVar is reused as a unit record. Description holds the unit's text, ID holds
                // the numeric code as a string (code 1001 becomes "1001"), and Name holds the
                // abbreviation.
                loUnit.Description = TheModel.IOLStdDefData.UnitTextStrs[UnitElm.TextId];
                loUnit.ID = UnitElm.Code.ToString();
                loUnit.Name = UnitElm.Abbr;

                loUnitData.Add(loUnit);
            }

            TheModel.IOLStdDefData.Units = loUnitData;
        }

        /// <summary>
        /// Scans Units in order and returns the Name, which is the unit abbreviation, of the first
        /// entry whose ID matches. Returns "" when nothing matches or the list is empty. The match
        /// is an exact, case-sensitive string comparison, so "01001" does not find an entry stored
        /// as "1001". Units must be filled by GetStdDefUnits before this is called.
        /// </summary>
        private string FindStdDefUnit(string unitID)
        {
            string unitStr = "";

            foreach (UserVar CurUnit in TheModel.IOLStdDefData.Units)
            {
                if (CurUnit.ID.Equals(unitID))
                {
                    unitStr = CurUnit.Name;
                    break;
                }
            }

            return unitStr;
        }

        /// <summary>
        /// Source strings behind PortModeList, which returns this same list instance.
        /// </summary>
        public List<string> PortModeStrs;

        public List<string> ValidBackupStrs;

        public List<string> IOBehaviorStrs;

        private List<string> Pin4InputTypeStrs;

        private List<string> Pin4OutputTypeStrs;

        private List<string> Pin2InputTypeStrs;

        /// <summary>
        /// Public field with no change notification, so replacing it does not refresh bindings.
        /// </summary>
        public List<PortConfigData> PortConfigs;

        /// <summary>
        /// Backing fields for the bound display lists below. Each setter raises a change only when
        /// the whole list is replaced. Changing an element in place, such as _portModeDisp[2] = x,
        /// sends no notification, and the view will not update.
        /// </summary>
        private List<string> _portModeDisp;
        private List<bool> _portModeIsInIOLConvMode;
        private List<string> _validBackupDisp;
        private List<string> _ioBehaviorDisp;
        private List<string> _pin4InputTypeDisp;
        private List<string> _pin4OutputTypeDisp;
        private List<string> _pin2InputTypeDisp;
        private List<int> _portCycleTimes;
        private List<string> _portCycleTimesMs;
        private List<int> _vendorIDDisp;
        private List<UInt32> _deviceIDDisp;
        private List<Nullable<bool>> _pin4InvertDisp;
        private List<Nullable<bool>> _pin4DiagDisp;
        private List<int> _d1InputStatus;
        private List<int> _d2InputStatus;
        private List<bool> _d1OutputState;
        private List<bool> _d2OutputState;

        /// <summary>
        /// Reassigning this property, even with the same list instance, raises PropertyChanged for
        /// PortModeDisp so that bound controls re-read it.
        /// </summary>
        public List<string> PortModeDisp
        {
            get { return _portModeDisp; }
            set { _portModeDisp = value; RaisePropertiesChanged("PortModeDisp"); }
        }

        public List<bool> PortModeIsInIOLConvMode
        {
            get { return _portModeIsInIOLConvMode; }
            set { _portModeIsInIOLConvMode = value; RaisePropertiesChanged("PortModeIsInIOLConvMode"); }
        }

        public List<string> ValidBackupDisp
        {
            get { return _validBackupDisp; }
            set { _validBackupDisp = value; RaisePropertiesChanged("ValidBackupDisp"); }
        }

        public List<string> IOBehaviorDisp
        {
            get { return _ioBehaviorDisp; }
            set { _ioBehaviorDisp = value; RaisePropertiesChanged("IOBehaviorDisp"); }
        }

        public List<int> PortCycleTimesDisp
        {
            get { return _portCycleTimes; }
            set { _portCycleTimes = value; RaisePropertiesChanged("PortCycleTimesDisp"); }
        }

        public List<string> PortCycleTimesDispMs
        {
            get { return _portCycleTimesMs; }
            set { _portCycleTimesMs = value; RaisePropertiesChanged("PortCycleTimesDispMs"); }
        }

        public List<int> VendorIDDisp
        {
            get { return _vendorIDDisp; }
            set { _vendorIDDisp = value; RaisePropertiesChanged("VendorIDDisp"); }
        }

        public List<uint> DeviceIDDisp
        {
            get { return _deviceIDDisp; }
            set { _deviceIDDisp = value; RaisePropertiesChanged("DeviceIDDisp"); }
        }

        public List<string> Pin4InputTypeDisp
        {
            get { return _pin4InputTypeDisp; }
            set { _pin4InputTypeDisp = value; RaisePropertiesChanged("Pin4InputTypeDisp"); }
        }

        public List<string> Pin4OutputTypeDisp
        {
            get { return _pin4OutputTypeDisp; }
            set { _pin4OutputTypeDisp = value; RaisePropertiesChanged("Pin4OutputTypeDisp"); }
        }

        public List<string> Pin2InputTypeDisp
        {
            get { return _pin2InputTypeDisp; }
            set { _pin2InputTypeDisp = value; RaisePropertiesChanged("Pin2InputTypeDisp"); }
        }

        public List<Nullable<bool>> Pin4InvertDisp
        {
            get { return _pin4InvertDisp; }
            set { _pin4InvertDisp = value; RaisePropertiesChanged("Pin4InvertDisp"); }
        }

        public List<Nullable<bool>> Pin4DiagDisp
        {
            get { return _pin4DiagDisp; }
            set { _pin4DiagDisp = value; RaisePropertiesChanged("Pin4DiagDisp"); }
        }

        public List<int> D1InputStatus
        {
            get { return _d1InputStatus; }
            set { _d1InputStatus = value; RaisePropertiesChanged("D1InputStatus"); }
        }

        public List<int> D2InputStatus
        {
            get { return _d2InputStatus; }
            set { _d2InputStatus = value; RaisePropertiesChanged("D2InputStatus"); }
        }

        public List<bool> D1OutputState
        {
            get { return _d1OutputState; }
            set { _d1OutputState = value; RaisePropertiesChanged("D1OutputState"); }
        }

        public List<bool> D2OutputState
        {
            get { return _d2OutputState; }
            set { _d2OutputState = value; RaisePropertiesChanged("D2OutputState"); }
        }

        /// <summary>
        /// Returns the stored PortModeStrs reference itself, not a copy, and raises no
        /// notification. Callers that modify the returned list change PortModeStrs.
        /// </summary>
        public List<string> PortModeList
        {
            get
            {
                return this.PortModeStrs;
            }
        }

        public List<string> ValidBackupList
        {
            get
            {
                return this.ValidBackupStrs;
            }
        }

        /// <summary>
        /// Unlike the neighbouring list properties, this one calls CreateBehaviorList on every read
        /// instead of returning a stored field. Each binding refresh therefore re-runs that call on
        /// IOBehaviorStrs.
        /// </summary>
        public List<string> IOBehaviorList
        {
            get
            {
                return CreateBehaviorList(this.IOBehaviorStrs);
            }
        }

        public List<string> Pin4InputTypeList
        {
            get
            {
                return this.Pin4InputTypeStrs;
            }
        }

        public List<string> Pin4OutputTypeList
        {
            get
            {
                return this.Pin4OutputTypeStrs;
            }
        }

        public List<string> Pin2InputTypeList
        {
            get
            {
                return this.Pin2InputTypeStrs;
            }
        }

        /// <summary>
        /// Nearly every forwarding property dereferences TheModel. Reading any of them before
        /// TheModel is set throws a NullReferenceException.
        /// </summary>
        private Model _theModel;
        public Model TheModel
        {
            get { return _theModel; }
            set { _theModel = value; RaisePropertiesChanged("TheModel"); }
        }

        private List<DevExpress.Xpf.Grid.GridControl> _theGrids;

        public EvdaRa.IDeviceEx MainDevice
        {
            get { return _mainDevice; }
            set { _mainDevice = value; RaisePropertiesChanged("MainDevice"); }
        }

        public EvdaRa.IModbusIOLDevice IOLDevice
        {
            get { return _iolDevice; }
            set { _iolDevice = value; RaisePropertiesChanged("IOLDevice"); }
        }

        /// <summary>
        /// Computed on each read from the device info at _curPort and never announced by this
        /// property. A binding refreshes only when a change for ReadParameterButtonsEnable is
        /// raised explicitly.
        /// </summary>
        public bool ReadParameterButtonsEnable
        {
            get
            {
                return this.TheModel.IOLDevInfos[_curPort].IODDFile_Valid;
            }
        }



        private bool _clearAllButtonVis;

        public bool ClearAllButtonVis
        {
            get { return _clearAllButtonVis; }
            set { _clearAllButtonVis = value; RaisePropertiesChanged("ClearAllButtonVis"); }
        }


        private List<bool> _needToReadAfterParamsWrite;

        /// <summary>
        /// One flag per element. Raising happens only when the whole array is replaced through
        /// WriteParameterButtonsEnable, so writing a single element gives no notification.
        /// </summary>
        private bool[] _writeParamButtonEn;

        public bool[] WriteParameterButtonsEnable
        {
            get { return _writeParamButtonEn; }
            set {_writeParamButtonEn = value; RaisePropertiesChanged("WriteParameterButtonsEnable"); }
        }

        public int NumPortsSupported
        {
            get 
            { 
                // The model stores the channel count as a byte, and the getter widens it back to
                // int.
                return this.TheModel.IOLMasterData.NumChannels; 
            }
            set 
            { 
                // The int is cast to byte. In the default unchecked context, values above 255
                // wrap: 256 becomes 0, 300 becomes 44, and -1 becomes 255.
                TheModel.IOLMasterData.NumChannels = (byte)value; 
                RaisePropertiesChanged("NumPortsSupported"); 
            }
        }

        public List<byte> ActivePorts
        {
            get
            {
                // Returns the model's own list. Changing its contents bypasses the setter, so no
                // ActivePorts change is raised.
                return this.TheModel.IOLMasterData.ActiveChans;
            }
            set
            {
                TheModel.IOLMasterData.ActiveChans = value;
                RaisePropertiesChanged("ActivePorts");
            }
        }

        /// <summary>
        /// This property and the master-data properties that follow read and write
        /// TheModel.IOLMasterData directly, so their values live in the model, not the view-model.
        /// </summary>
        public string VendorIDTxt
        {
            get
            {
                return this.TheModel.IOLMasterData.VendorIDTxt;
            }
            set
            {
                TheModel.IOLMasterData.VendorIDTxt = value;
                RaisePropertiesChanged("VendorIDTxt");
            }
        }

        public string MasterIDTxt
        {
            get
            {
                return this.TheModel.IOLMasterData.MasterIDTxt;
            }
            set
            {
                TheModel.IOLMasterData.MasterIDTxt = value;
                RaisePropertiesChanged("MasterIDTxt");
            }
        }

        public string VendorIDName
        {
            get
            {
                return this.TheModel.IOLMasterData.VendorName;
            }
            set
            {
                TheModel.IOLMasterData.VendorName = value;
                RaisePropertiesChanged("VendorIDName");
            }
        }

        public string IOLMstrRevision
        {
            get
            {
                return this.TheModel.IOLMasterData.IOLMstrRevision;
            }
            set
            {
                TheModel.IOLMasterData.IOLMstrRevision = value;
                RaisePropertiesChanged("IOLMstrRevision");
            }
        }

        public string IOLMstrDesc
        {
            get
            {
                return this.TheModel.IOLMasterData.IOLMstrDesc;
            }
            set
            {
                TheModel.IOLMasterData.IOLMstrDesc = value;
                RaisePropertiesChanged("IOLMstrDesc");
            }
        }

        public string IOLMstrName
        {
            get
            {
                return this.TheModel.IOLMasterData.IOLMstrName;
            }
            set
            {
                TheModel.IOLMasterData.IOLMstrName = value;
                RaisePropertiesChanged("IOLMstrName");
            }
        }

        public string ProductName
        {
            get
            {
                return this.TheModel.IOLMasterData.ProductName;
            }
            set
            {
                TheModel.IOLMasterData.ProductName = value;
                RaisePropertiesChanged("ProductName");
            }
        }

        public string VendorURL
        {
            get
            {
                return this.TheModel.IOLMasterData.VendorUrl;
            }
            set
            {
                TheModel.IOLMasterData.VendorUrl = value;
                RaisePropertiesChanged("VendorURL");
            }
        }

        public string ManualURL
        {
            get
            {
                return this.TheModel.IOLMasterData.ManualURL;
            }
            set
            {
                TheModel.IOLMasterData.ManualURL = value;
                RaisePropertiesChanged("ManualURL");
            }
        }


        public int FWPartNum
        {
            get
            {
                return this.TheModel.IOLMasterData.FWPartNum;
            }
            set
            {
                TheModel.IOLMasterData.FWPartNum = value;
                RaisePropertiesChanged("FWPartNum");
            }
        }

        public short FWVersion
        {
            get
            {
                return this.TheModel.IOLMasterData.FWVersion;
            }
            set
            {
                TheModel.IOLMasterData.FWVersion = value;
                RaisePropertiesChanged("FWVersion");
            }
        }

        public short FWBuildNum
        {
            get
            {
                return this.TheModel.IOLMasterData.FWBuildNum;
            }
            set
            {
                TheModel.IOLMasterData.FWBuildNum = value;
                RaisePropertiesChanged("FWBuildNum");
            }
        }


        /// <summary>
        /// This property and the following device-data properties read from
        /// TheModel.IOLDevInfos[_curPort]. When _curPort changes, none of them raises a change by
        /// itself, so each one must be re-announced for the view to show the new port's values.
        /// </summary>
        public string DirectParams1Str
        {
            get
            {
                return this.TheModel.IOLDevInfos[_curPort].DevData.DirectParams1;
            }
            set
            {
                TheModel.IOLDevInfos[_curPort].DevData.DirectParams1 = value;
                RaisePropertiesChanged("DirectParams1Str");
            }
        }

        public string RevisionID
        {
            get
            {
                return this.TheModel.IOLDevInfos[_curPort].DevData.DPRevisionID;
            }
            set
            {
                TheModel.IOLDevInfos[_curPort].DevData.DPRevisionID = value;
                RaisePropertiesChanged("RevisionID");
            }
        }

        public string DeviceID
        {
            get
            {
                return this.TheModel.IOLDevInfos[_curPort].DevData.DevID;
            }
            set
            {
                TheModel.IOLDevInfos[_curPort].DevData.DevID = value;
                RaisePropertiesChanged("DeviceID");
            }
        }

        public string VendorID
        {
            get
            {
                return this.TheModel.IOLDevInfos[_curPort].DevData.VendorID;
            }
            set
            {
                TheModel.IOLDevInfos[_curPort].DevData.VendorID = value;
                RaisePropertiesChanged("VendorID");
            }
        }

        /// <summary>
        /// The process-data lengths are kept as strings, as stored in the model's device data, not
        /// as numbers.
        /// </summary>
        public string ProcDataInLen
        {
            get
            {
                return this.TheModel.IOLDevInfos[_curPort].DevData.DPProcDataINLen;
            }
            set
            {
                TheModel.IOLDevInfos[_curPort].DevData.DPProcDataINLen = value;
                RaisePropertiesChanged("ProcDataInLen");
            }
        }

        public string ProcDataOutLen
        {
            get
            {
                return this.TheModel.IOLDevInfos[_curPort].DevData.DPProcDataOUTLen;
            }
            set
            {
                TheModel.IOLDevInfos[_curPort].DevData.DPProcDataOUTLen = value;
                RaisePropertiesChanged("ProcDataOutLen");
            }
        }

        public string MSeqCap
        {
            get
            {
                return this.TheModel.IOLDevInfos[_curPort].DevData.DPMSeqCap;
            }
            set
            {
                TheModel.IOLDevInfos[_curPort].DevData.DPMSeqCap = value;
                RaisePropertiesChanged("MSeqCap");
            }
        }

        public string MinCycleTimeTxt
        {
            get
            {
                return this.TheModel.IOLDevInfos[_curPort].DevData.DPMinCycleTime;
            }
            set
            {
                TheModel.IOLDevInfos[_curPort].DevData.DPMinCycleTime = value;
                RaisePropertiesChanged("MinCycleTimeTxt");
            }
        }

        public string MasterCycleTimeTxt
        {
            get
            {
                return this.TheModel.IOLDevInfos[_curPort].DevData.DPMasterCycleTime;
            }
            set
            {
                TheModel.IOLDevInfos[_curPort].DevData.DPMasterCycleTime = value;
                RaisePropertiesChanged("MasterCycleTimeTxt");
            }
        }

        public string ProcessDataOut
        {
            get
            {
                return this.TheModel.IOLDevInfos[_curPort].DevData.ProcessDataOut;
            }
            set
            {
                TheModel.IOLDevInfos[_curPort].DevData.ProcessDataOut = value;
                RaisePropertiesChanged("ProcessDataOut");
            }
        }

        public string ProcessDataIN
        {
            get
            {
                return this.TheModel.IOLDevInfos[_curPort].DevData.ProcessDataIN;
            }
            set
            {
                TheModel.IOLDevInfos[_curPort].DevData.ProcessDataIN = value;
                RaisePropertiesChanged("ProcessDataIN");
            }
        }

        /// <summary>
        /// Returns the live byte list of the current port's device data. An in-place edit changes
        /// the model without raising a ProcDataINBytes change.
        /// </summary>
        public List<byte> ProcDataINBytes
        {
            get
            {
                return this.TheModel.IOLDevInfos[_curPort].DevData.ProcDataINBytes;
            }
            set
            {
                TheModel.IOLDevInfos[_curPort].DevData.ProcDataINBytes = value;
                RaisePropertiesChanged("ProcDataINBytes");
            }
        }

        public List<byte> ProcDataOUTBytes
        {
            get
            {
                return this.TheModel.IOLDevInfos[_curPort].DevData.ProcDataOUTBytes;
            }
            set
            {
                TheModel.IOLDevInfos[_curPort].DevData.ProcDataOUTBytes = value;
                RaisePropertiesChanged("ProcDataOUTBytes");
            }
        }

        private List<bool> _tabsVisible;

        public List<bool> TabsVisible
        {
            get { return _tabsVisible; }
            set { _tabsVisible = value; RaisePropertiesChanged("TabsVisible"); }
        }

        private string _procDataOutWriteBytes;

        public string ProcDataOutWriteBytes
        {
            get { return _procDataOutWriteBytes; }
            set { _procDataOutWriteBytes = value; RaisePropertiesChanged("ProcDataOutWriteBytes"); }
        }

        private bool _recording;

        public bool Recording
        {
            get { return _recording; }
            set { _recording = value; RaisePropertiesChanged("Recording"); }
        }
        
        /// <summary>
        /// Only the Serial connection type shows as "Serial". Every other connection type, including
        /// any added later, shows as "Ethernet".
        /// </summary>
        public string Transport
        {
            get
            {               
                // Evaluated on every read and has no setter, so this property never raises its own
                // change. A binding picks up a new connection type only when Transport is
                // re-announced.
                if (this.TheModel.ConnectionSettings.ConnType == CommsLib.Comms.ConnectionType.Serial)
                {
                    return "Serial";
                }
                else
                {
                    return "Ethernet";
                }
            }
        }
        

        /// <summary>
        /// This StringBuilder keeps accumulated text between appends until it is cleared or
        /// replaced.
        /// </summary>
        private System.Text.StringBuilder _dataRecordCSVBasicInfo;

        private List<string> _dataRecordEntryList;

        private int _dataRecordSampleNumber;

        /// <summary>
        /// The index and subindex values are held as the raw text typed into the view. Nothing in
        /// these properties parses or range-checks them.
        /// </summary>
        private string _readIndex;

        public string ReadIndex
        {
            get { return _readIndex; }
            set { _readIndex = value; RaisePropertiesChanged("ReadIndex"); }
        }

        private string _readSubIndex;

        public string ReadSubIndex
        {
            get { return _readSubIndex; }
            set { _readSubIndex = value; RaisePropertiesChanged("ReadSubIndex"); }
        }

        private string _writeIndex;

        public string WriteIndex
        {
            get { return _writeIndex; }
            set { _writeIndex = value; RaisePropertiesChanged("WriteIndex"); }
        }

        private string _writeSubIndex;

        public string WriteSubIndex
        {
            get { return _writeSubIndex; }
            set { _writeSubIndex = value; RaisePropertiesChanged("WriteSubIndex"); }
        }

        private string _readBytes;

        public string ReadBytes
        {
            get { return _readBytes; }
            set { _readBytes = value; RaisePropertiesChanged("ReadBytes"); }
        }

        private string _writeBytes;

        public string WriteBytes
        {
            get { return _writeBytes; }
            // SetWriteBytesRaw runs after the new text is stored and before the change is raised.
            // By the time listeners see WriteBytes change, WriteBytesRaw has already been derived
            // from the new value.
            set { _writeBytes = value; 
                  SetWriteBytesRaw();
                  RaisePropertiesChanged("WriteBytes"); }
        }

        /// <summary>
        /// Byte-list counterparts of ReadBytes and WriteBytes. Unlike their string versions, they
        /// are private and not bound.
        /// </summary>
        private List<byte> ReadBytesRaw;
        private List<byte> WriteBytesRaw;

        private string[] _iolProdNames;

        public string[] IOLProdNames
        {
            get { return _iolProdNames; }
            set { _iolProdNames = value; RaisePropertiesChanged("IOLProdNames"); }
        }

        /// <summary>
        /// HexIsChecked, DecIsChecked and CharIsChecked are independent flags. Setting one here
        /// does not clear the others, so two can be true at once unless the setters' callers
        /// prevent it.
        /// </summary>
        private bool _hexIsChecked;

        public bool HexIsChecked
        {
            get { return _hexIsChecked; }
            set { _hexIsChecked = value; RaisePropertiesChanged("HexIsChecked"); }
        }

        private bool _decIsChecked;

        public bool DecIsChecked
        {
            get { return _decIsChecked; }
            set { _decIsChecked = value; RaisePropertiesChanged("DecIsChecked"); }
        }

        private bool _charIsChecked;

        public bool CharIsChecked
        {
            get { return _charIsChecked; }
            set { _charIsChecked = value; RaisePropertiesChanged("CharIsChecked"); }
        }

        bool performedWrite;

        private bool _show3ExtraColsOnPDIPDO;

        public bool Show3ExtraColsOnPDIPDO
        {
            get { return _show3ExtraColsOnPDIPDO; }
            set { _show3ExtraColsOnPDIPDO = value; RaisePropertiesChanged("Show3ExtraColsOnPDIPDO"); }
        }

        /// <summary>
        /// Commands with private setters are assigned only from inside this class. The group
        /// starting at CheckForChangesInParamsCMD has public setters and can be replaced from
        /// outside.
        /// </summary>
        public DevExpress.Mvvm.DelegateCommand<object> PortModeChangedCMD { get; private set; }
        public DevExpress.Mvvm.DelegateCommand<object> IOBehaviorChangedCMD { get; private set; }

        public DevExpress.Mvvm.DelegateCommand LoadedUSBWindow { get; private set; }

        public DevExpress.Mvvm.DelegateCommand ReadISDU { get; private set; }
        public DevExpress.Mvvm.DelegateCommand WriteISDU { get; private set; }
        public DevExpress.Mvvm.DelegateCommand RadChangeToHexCmd { get; private set; }
        public DevExpress.Mvvm.DelegateCommand RadChangeToDecCmd { get; private set; }
        public DevExpress.Mvvm.DelegateCommand RadChangeToCharCmd { get; private set; }

        public DevExpress.Mvvm.DelegateCommand WriteProcessDataOutCMD { get; private set; }
        public DevExpress.Mvvm.DelegateCommand ToggleAdvPDIPDOCMD { get; private set; }

        public DevExpress.Mvvm.DelegateCommand WritePDOBytesCMD { get; private set; }
        public DevExpress.Mvvm.DelegateCommand ReadPDICMD { get; private set; }
        public DevExpress.Mvvm.DelegateCommand ReadPDOCMD { get; private set; }

        public DevExpress.Mvvm.DelegateCommand<object> ReadParamsCMD { get; private set; }
        public DevExpress.Mvvm.DelegateCommand WriteParamsCMD { get; private set; }

        public DevExpress.Mvvm.DelegateCommand<object> SystemCommCMD { get; private set; }
        public DevExpress.Mvvm.DelegateCommand<object> CustomCommCMD { get; private set; }
        public DevExpress.Mvvm.DelegateCommand ParamLostFocusCMD { get; private set; }
        public DevExpress.Mvvm.DelegateCommand ParamGotFocusCMD { get; private set; }
        
        /// <summary>
        /// Public setter with no change notification. Replacing the command after the view has
        /// bound to it does not rebind the view.
        /// </summary>
        public DevExpress.Mvvm.DelegateCommand<object> CheckForChangesInParamsCMD { get; set; }
        public DevExpress.Mvvm.DelegateCommand<object> TabGettingFocusCMD { get; set; }

        public DevExpress.Mvvm.DelegateCommand<object> ReadMasterPortSettingsCMD { get; set; }
        public DevExpress.Mvvm.DelegateCommand<object> WriteMasterPortSettingsCMD { get; set; }
        public DevExpress.Mvvm.DelegateCommand ClearAllMasterPortSettingsCMD { get; set; }

        public DevExpress.Mvvm.DelegateCommand ShowCycleTimeWindowCmd { get; set; }
        public DevExpress.Mvvm.DelegateCommand<object> CycleTimeWindowLoaded { get; set; }


        private bool _foundIOLDevDisconnected;

        /// <summary>
        /// Subscribers receive a StringEventArgs. Raising an event with no subscribers does nothing
        /// only if the raise site checks for null.
        /// </summary>
        public event EventHandler<StringEventArgs> FoundIOLDevice;
        public event EventHandler<StringEventArgs> CleanupAfterDisconnect;
        public event EventHandler<StringEventArgs> FinishedShutdown;

        private System.Windows.Window _cycleTimeWindow;

        /// <summary>
        /// Per-port flag lists, one list for each port mode choice, backing the PortMode*
        /// properties. As with the display lists, only whole-list replacement raises a change.
        /// </summary>
        private List<bool> _portModeDeact;
        private List<bool> _portModeMan;
        private List<bool> _portModeAuto;
        private List<bool> _portModeDI;
        private List<bool> _portModeDO;

        /// <summary>
        /// Per-port flag lists for each IO behaviour choice, backing the IOBehavior* properties,
        /// with the same whole-list notification rule.
        /// </summary>
        private List<bool> _iOBehaviorDisabled;
        private List<bool> _iOBehaviorDigitalInput;
        private List<bool> _iOBehaviorDigitalOutput;

        public System.Collections.Generic.List<bool> PortModeDeactivated
        {
            get { return _portModeDeact; }
            set { _portModeDeact = value; RaisePropertiesChanged("PortModeDeactivated"); }
        }

        public System.Collections.Generic.List<bool> PortModeManual
        {
            get { return _portModeMan; }
            set { _portModeMan = value; RaisePropertiesChanged("PortModeManual"); }
        }

        public System.Collections.Generic.List<bool> PortModeAuto
        {
            get { return _portModeAuto; }
            set { _portModeAuto = value; RaisePropertiesChanged("PortModeAuto"); }
        }

        public System.Collections.Generic.List<bool> PortModeDI
        {
            get { return _portModeDI; }
            set { _portModeDI = value; RaisePropertiesChanged("PortModeDI"); }
        }

        public System.Collections.Generic.List<bool> PortModeDO
        {
            get { return _portModeDO; }
            set { _portModeDO = value; RaisePropertiesChanged("PortModeDO"); }
        }

        public System.Collections.Generic.List<bool> IOBehaviorDisabled
        {
            get { return _iOBehaviorDisabled; }
            set { _iOBehaviorDisabled = value; RaisePropertiesChanged("IOBehaviorDisabled"); }
        }

        public System.Collections.Generic.List<bool> IOBehaviorDigitalInput
        {
            get { return _iOBehaviorDigitalInput; }
            set { _iOBehaviorDigitalInput = value; RaisePropertiesChanged("IOBehaviorDigitalInput"); }
        }

        public System.Collections.Generic.List<bool> IOBehaviorDigitalOutput
        {
            get { return _iOBehaviorDigitalOutput; }
            set { _iOBehaviorDigitalOutput = value; RaisePropertiesChanged("IOBehaviorDigitalOutput"); }
        }



        // reading, writing parameters, changing portmode:
        private EvdaRa.IModbusIOLDevice _iolDevice;

        private EvdaRa.IDeviceEx _mainDevice;

        /// <summary>
        /// A CancellationToken is a struct. _token reflects cancellation only of the source it was
        /// taken from, so if _source is replaced, _token must be taken again from the new source or
        /// it stays tied to the old one.
        /// </summary>
        private System.Threading.CancellationTokenSource _source;

        private System.Threading.CancellationToken _token;


        // IOL process data polling related variables:
        private System.Threading.Timer pollTimer;

        /// <summary>
        /// pollTimer is a System.Threading.Timer, whose callbacks run on thread-pool threads, and a
        /// callback can start while the previous one is still running. This flag and the ones below
        /// are plain bool fields shared between those callbacks and the UI thread.
        /// </summary>
        private bool _insidePolling;

        private bool _readingParams;

        private bool _writingParams;

        private bool _inhibitPolling;

        private int curDataState;

        /// <summary>
        /// Holds an IndexSubIndexDataSize instance, used as a lookup.
        /// </summary>
        private  IndexSubIndexDataSize idxSubidxDatasizeLookup;

        private bool _showTriggerOut;

        public bool ShowTriggerOut
        {
            get { return _showTriggerOut; }
            set { _showTriggerOut = value; RaisePropertiesChanged("ShowTriggerOut"); }
        }

        /// <summary>
        /// Holds the loaded IODD device element, separate from the standard definitions that
        /// GrabDataFromStdDefs copies into TheModel.
        /// </summary>
        private LiquidXmlObjectsIODD113.Iodd.IODeviceElm ioddFile;
        List<string> ioddMapLines;


        // Per Port Indexed Process Data DataGrids lists
        private Dictionary<int, List<ParamDisplayRow>> _savedDispRows;

        /// <summary>
        /// Keyed by an int. The setter raises a change only when the whole dictionary is replaced,
        /// so adding a key or editing a row list in place does not notify the view.
        /// </summary>
        private Dictionary<int, List<ParamDisplayRow>> _paramDispRows;
        public Dictionary<int, List<ParamDisplayRow>> ParamDispRows
        { 
            get { return _paramDispRows;  }
            set { _paramDispRows = value; RaisePropertiesChanged("ParamDispRows"); }
        }

        /// <summary>
        /// Same whole-dictionary notification rule as ParamDispRows.
        /// </summary>
        private Dictionary<int, List<ProcessDataINDispRow>> _procDataINDispRows;
        public Dictionary<int, List<ProcessDataINDispRow>> ProcDataINDispRows
        {
            get { return _procDataINDispRows;  }
            set { _procDataINDispRows = value; RaisePropertiesChanged("ProcDataINDispRows"); }
        }

        private Dictionary<int, List<ProcessDataOUTDispRow>> _procDataOUTDispRows;
        public Dictionary<int, List<ProcessDataOUTDispRow>> ProcDataOUTDispRows
        {
            get { return _procDataOUTDispRows; }
            set { _procDataOUTDispRows = value; RaisePropertiesChanged("ProcDataOUTDispRows"); }
        }

        private bool _ioddFileNotLoaded;

        public bool IODDFileNotLoaded 
        { 
            get { return _ioddFileNotLoaded; }
            set { _ioddFileNotLoaded = value; RaisePropertiesChanged("IODDFileNotLoaded"); }
        } 

        /// <summary>
        /// Validity flags are stored per device info and resolved through _curPort. Switching ports
        /// changes what this returns without raising ProcDataInValid.
        /// </summary>
        public bool ProcDataInValid
        {
            get
            {
                return this.TheModel.IOLDevInfos[_curPort].PDIValid;
            }
            set
            {
                TheModel.IOLDevInfos[_curPort].PDIValid = value;
                RaisePropertiesChanged("ProcDataInValid");
            }
        }

        public bool ProcDataOutValid
        {
            get
            {
                return this.TheModel.IOLDevInfos[_curPort].PDOValid;
            }
            set
            {
                TheModel.IOLDevInfos[_curPort].PDOValid = value;
                RaisePropertiesChanged("ProcDataOutValid");
            }
        }

        /// <summary>
        /// The port state lives in the model at the current port's index. Writing it here changes
        /// that device info directly.
        /// </summary>
        public PortState CurPortState
        {
            get
            {
                return this.TheModel.IOLDevInfos[_curPort].CurPortState;
            }
            set
            {
                this.TheModel.IOLDevInfos[_curPort].CurPortState = value;
                RaisePropertiesChanged("CurPortState");
            }
        }

        /// <summary>
        /// Index into TheModel.IOLDevInfos for every per-port property above. It must stay within
        /// that collection's range, or each of those getters throws. Assigning it raises no
        /// notification, so dependent properties must be re-announced explicitly.
        /// </summary>
        private int _curPort;

        private bool _RPDIOVisible;

        public bool RPDIOVisible
        {
            get { return _RPDIOVisible; }
            set { _RPDIOVisible = value; RaisePropertiesChanged("RPDIOVisible"); }
        }

        /// <summary>
        /// Read-only pass-through that lets the view bind to MAX_CYCLE_TIME. It raises no change,
        /// because the value it returns is fixed.
        /// </summary>
        public double MaxCycleTime {  get { return MAX_CYCLE_TIME; } }

        /// <summary>
        /// Reference to the owning MainViewModel.
        /// </summary>
        private MainViewModel _parentVM;

    }
}
