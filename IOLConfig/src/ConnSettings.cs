using static CommsLib.Comms;
using System.IO.Ports;

namespace IOLConfig
{
    /// <summary>
    /// Connection parameters for either a serial link or a network link. Nothing is set in the
    /// constructor, so strings start null and numbers start at 0.
    /// </summary>
    public class ConnSettings
    {
        // For serial connections
        private string _commPort;
        /// <summary>
        /// Defaults to Parity.None, the zero value of the System.IO.Ports enum.
        /// </summary>
        private Parity _parityVal;
        public string _baudRate;
        private int _slaveID;

        // Network Connection type
        private ConnectionType _connType;

        // If connected to remote device
        private string _deviceIPAddress;
        private int _devicePortNum;

        // Selected COM Port
        public string CommPort
        {
            get { return _commPort; }
            set
            {
                _commPort = value;
            }
        }

        // Parity value selected
        public Parity ParityVal
        {
            get { return _parityVal; }
            set
            {
                _parityVal = value;
            }
        }


        // Baud rate selected
        public string BaudRate
        {
            get { return _baudRate; }
            set
            {
                _baudRate = value;
            }
        }


        // Slave ID selected
        public int SlaveID
        {
            get { return _slaveID; }
            set
            {
                _slaveID = value;
            }
        }

        // Network or serial
        public ConnectionType ConnType
        {
            get { return _connType; }
            set
            {
                _connType = value;
            }
        }

        // If connected to remote device, IP Address
        public string DeviceIPAddress
        {
            get { return _deviceIPAddress; }
            set
            {
                _deviceIPAddress = value;
            }
        }

        // If connected to remote device, Port Number
        public int DevicePortNum
        {
            get { return _devicePortNum; }
            set
            {
                _devicePortNum = value;
            }
        }

        public ConnSettings()
        {
        }
    }  // class
}  // namespace
