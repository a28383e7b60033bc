using System.Collections.Generic;

namespace IOLConfig
{
    /// <summary>
    /// Data read back from the device on one port. Only the four byte lists start non-null. The
    /// string fields and the process data parameter objects stay null until they are assigned.
    /// </summary>
    public class IOLDevData
    {
        private ushort _procDataINSize;
        private ushort _procDataOUTSize;
        private string _processDataIN;
        private string _processDataOUT;
        private List<byte> _procDataINBytes;
        private List<byte> _procDataOUTBytes;
        private ProcessDataCls _processDataINParams;
        private ProcessDataCls _processDataOUTParams;
        private List<byte> _rawPDIbytes;

        // These are possibly encoded
        public string IdentStr { get; set; }
        public string IoddPath { get; set; }
        public string IoddFileName { get; set; }

        // base64 encoded
        public string VendorLogoStr { get; set; }
        public string DeviceIconStr { get; set; }
        public string DeviceSymbolStr { get; set; }

        // DT16 for Variable id string
        public string VendorID { get; set; }
        public string VendorName { get; set; }
        public string VendorText { get; set; }

        // V_DeviceDciID string
        public string ProductID { get; set; }
        public string ProductName { get; set; }
        public string ProductText { get; set; }
        // 'Regular' text below - NOT in the variables
        public string DirectParams1 { get; set; } // DT1 Value
        public List<byte> DirectParams1RawBytes { get; set; } // DT1
        public string DirectParams2 { get; set; } // DT2 Value
        public List<byte> DirectParams2RawBytes { get; set; } // DT2
        public string DPProcDataINLen { get; set; } // DT2
        public string DPProcDataOUTLen { get; set; } // DT2
        public string DPRevisionID { get; set; } // DT2
        public string DPMSeqCap { get; set; } // DT2
        public string DPMinCycleTime { get; set; } // DT2
        public string DPMasterCycleTime { get; set; } // DT2

        // We get the device ID for the same reason that the VendorText/VendorName
        // is passed along when the result is a connected device
        public string DevID { get; set; }

        // command line support only
        public int MasterCycleTime { get; set; }
        public int MinCycleTime { get; set; }


        // This is bytes from direct param 2, bytes 0-1, if IM_BASED
        public ushort ProcDataINSize
        {
            get { return _procDataINSize; }
            set { _procDataINSize = value; }
        }

        // This is bytes from direct param 2, bytes 2-3, if IM_BASED
        public ushort ProcDataOUTSize
        {
            get { return _procDataOUTSize; }
            set { _procDataOUTSize = value; }
        }


        // Formatted PDO
        public string ProcessDataOut
        {
            get { return _processDataOUT; }
            set { _processDataOUT = value; }
        }

        // Formatted PDI
        public string ProcessDataIN
        {
            get { return _processDataIN; }
            set { _processDataIN = value; }
        }

        // Raw bytes
        public List<byte> ProcDataINBytes
        {
            get { return _procDataINBytes; }
            set { _procDataINBytes = value; }
        }

        // Raw bytes
        public List<byte> ProcDataOUTBytes
        {
            get { return _procDataOUTBytes; }
            set { _procDataOUTBytes = value; }
        }

        // PDI Process Data Parameters - passed to IOLink Master to parse
        public ProcessDataCls ProcessDataINParams
        {
            get { return _processDataINParams; }
            set { _processDataINParams = value; }
        }

        // PDO Process Data Parameters - passed to IOLink Master to parse
        public ProcessDataCls ProcessDataOUTParams
        {
            get { return _processDataOUTParams; }
            set { _processDataOUTParams = value; }
        }

        // raw 16 bytes
        public List<byte> RawPDIBytes
        {
            get { return _rawPDIbytes; }
            set { _rawPDIbytes = value; }
        }

        // Supports 'Parameters'
        public bool SupportsISDU { get; set; }
        public IOLDevData()
        {
            ProcDataINBytes = new List<byte>();
            ProcDataOUTBytes = new List<byte>();
            DirectParams1RawBytes = new List<byte>();
            DirectParams2RawBytes = new List<byte>();
        }
    }
}
