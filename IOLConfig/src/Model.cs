
/*
 * Central state object shared by the view models. It owns the connection, scan, IP and IODD finder
 * settings, the save/load flags, the master data, one device slot per port and the recording
 * helper. The constructor creates all of these, so none is null unless it is replaced. The parsed
 * IODD, standard definition, unit definition and config file objects, and the standard definition
 * data, start null and must be assigned before use. DataRecording.AppendDeviceInfoToFile takes a
 * port index and relies on the eight slots built here.
 */
namespace IOLConfig
{
    public class Model
    {
        ConnSettings _connSettings;
        ScanSettings _scanSettings;
        SetIPAddressInfo _setIPAddressInfo;
        IODDFinder _iODDFinder;
        IOLinkConfig _iOLinkConfig;
        LiquidXmlObjectsIODD113.Iodd.IODeviceElm _ioddFile;
        LiquidXmlObjIODDStdDefs113.Iodd.IODDStandardDefinitionsElm _stdDefFile;
        LiquidXmlObjIODDStdDefs113.Iodd.IODDStandardUnitDefinitionsElm _stdUnitDefFile;
        LiquidXmlObjects.SaveLoadConfig.Tns.IOLConfigElm _configFile;
        /// <summary>
        /// Both validity flags start false, and the constructor loads none of the related file
        /// objects.
        /// </summary>
        bool _ioddFileValid;
        bool _ioddStdDefsValid;
        IOLMstrData _iolMstrData;
        /// <summary>
        /// Indexed by port starting at 0; a port index of 8 or more falls outside the array the
        /// constructor builds.
        /// </summary>
        IOLDevInfo[] _iolDevInfos;
        IOLStddefData _iolStddefData;
        DataRecording _dataRecord;

        // Direct data members
        public ConnSettings ConnectionSettings
        {
            get { return _connSettings; }
            set { _connSettings = value; }
        }

        public ScanSettings ScanSettings
        {
            get { return _scanSettings; }
            set { _scanSettings = value; }
        }

        public SetIPAddressInfo SetIPAddressInfo
        {
            get { return _setIPAddressInfo; }
            set { _setIPAddressInfo = value; }
        }

        public IODDFinder IODDFinder
        {
            get { return _iODDFinder; }
            set { _iODDFinder = value; }
        }

        public IOLinkConfig IOLinkConfig
        {
            get { return _iOLinkConfig; }
            set { _iOLinkConfig = value; }
        }

        public LiquidXmlObjectsIODD113.Iodd.IODeviceElm IODDFILE
        {
            get { return _ioddFile; }
            set { _ioddFile = value; }
        }

        public LiquidXmlObjIODDStdDefs113.Iodd.IODDStandardDefinitionsElm StdDefFile
        {
            get { return _stdDefFile; }
            set { _stdDefFile = value; }
        }

        public LiquidXmlObjIODDStdDefs113.Iodd.IODDStandardUnitDefinitionsElm StdUnitDefFile
        {
            get { return _stdUnitDefFile; }
            set { _stdUnitDefFile = value; }
        }

        public LiquidXmlObjects.SaveLoadConfig.Tns.IOLConfigElm ConfigFile
        {
            get { return _configFile; }
            set { _configFile = value; }
        }

        public bool IODDFile_Valid
        {
            get { return _ioddFileValid; }
            set { _ioddFileValid = value; }
        }

        public bool IODDStdDefs_Valid
        {
            get { return _ioddStdDefsValid; }
            set { _ioddStdDefsValid = value; }
        }

        /// <summary>
        /// Replacing the array through this setter can change the slot count or leave slots null;
        /// the constructor's guarantee holds only for its own array.
        /// </summary>
        public IOLDevInfo[] IOLDevInfos
        {
            get { return _iolDevInfos; }
            set { _iolDevInfos = value; }
        }

        public IOLMstrData IOLMasterData
        {
            get { return _iolMstrData; }
            set { _iolMstrData = value; }
        }

        public IOLStddefData IOLStdDefData
        {
            get { return _iolStddefData; }
            set { _iolStddefData = value; }
        }

        public DataRecording DataRecord
        {
            get { return _dataRecord; }
            set { _dataRecord = value; }
        }

        public Model()
        {
            this.IOLMasterData = new IOLMstrData();

            // set 8 port info slots
            this.IOLDevInfos = new IOLDevInfo[8];
            // Each slot gets its own IOLDevInfo, which creates its own device data and IODD data,
            // so no two ports share state and no slot starts null.
            this.IOLDevInfos[0] = new IOLDevInfo();
            this.IOLDevInfos[1] = new IOLDevInfo();
            this.IOLDevInfos[2] = new IOLDevInfo();
            this.IOLDevInfos[3] = new IOLDevInfo();
            this.IOLDevInfos[4] = new IOLDevInfo();
            this.IOLDevInfos[5] = new IOLDevInfo();
            this.IOLDevInfos[6] = new IOLDevInfo();
            this.IOLDevInfos[7] = new IOLDevInfo();

            this._connSettings = new ConnSettings();
            this._scanSettings = new ScanSettings();
            this._setIPAddressInfo = new SetIPAddressInfo();
            this._iODDFinder = new IODDFinder();
            this._iOLinkConfig = new IOLinkConfig();

            this._ioddFileValid = false;

            // DataRecord is assigned through its property and the other helpers through their
            // fields; both routes set the same backing members.
            this.DataRecord = new DataRecording();
        }
    }  // class
}  // namespace
