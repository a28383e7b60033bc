
namespace IOLConfig
{
    /// <summary>
    /// State for one port. A new instance is not valid, all three validity flags are false, and
    /// IODDFILE is null.
    /// </summary>
    public class IOLDevInfo
    {
        private bool _isValid;
        private bool _pdiValid;
        private bool _pdoValid;
        private bool _ioddFileValid;
        private LiquidXmlObjectsIODD113.Iodd.IODeviceElm _ioddFile;
        /// <summary>
        /// Defaults to the first value of the PortState enum until it is assigned.
        /// </summary>
        private PortState _portState;
        private IOLDevData _devData;
        private IODD_Data _ioddData;

        // Whether the data covered in this class is valid or not
        // True if we can get info about the device
        public bool IsValid
        {
            get { return _isValid; }
            set { _isValid = value; }
        }

        // Returned data from master
        public IOLDevData DevData
        {
            get { return _devData; }
            set { _devData = value; }
        }

        // PDI Valid
        public bool PDIValid
        {
            get { return _pdiValid; }
            set { _pdiValid = value; }
        }

        // PDO Valid
        public bool PDOValid
        {
            get { return _pdoValid; }
            set { _pdoValid = value; }
        }

        // IODD File Loaded
        public bool IODDFile_Valid
        {
            get { return _ioddFileValid; }
            set { _ioddFileValid = value; }
        }

        // IODD File with data
        public LiquidXmlObjectsIODD113.Iodd.IODeviceElm IODDFILE
        {
            get { return _ioddFile; }
            set { _ioddFile = value; }
        }

        // Port state - if no device connected
        public PortState CurPortState
        {
            get { return _portState; }
            set { _portState = value; }
        }

        // IODD Data
        public IODD_Data IoddData
        {
            get { return _ioddData; }
            set { _ioddData = value; }
        }

        public IOLDevInfo()
        {
            _isValid = false;
            // Both data objects are created up front, so DevData and IoddData can be read before
            // any device has been queried.
            _devData = new IOLDevData();
            _ioddData = new IODD_Data();
        }
    }
}
