using System.Collections.Generic;

namespace IOLConfig
{
    /// <summary>
    /// IO-Link port status as the master reports it.
    /// </summary>
    public enum PortState
    {
        NO_DEVICE = 0,
        DEACTIVATED = 1,
        PORT_DIAG = 2,
        PREOPERATE = 3,
        OPERATE = 4,
        DI_CQ = 5,
        DO_CQ = 6,
        PORT_POWER_OFF = 254,
        NOT_AVAILABLE = 255
    }

    /// <summary>
    /// Command of an ISDU request block written at (port + 1) * 1000 + 300.
    /// </summary>
    public enum cmdType : byte
    {
        Write = 0x03
    }

    /// <summary>
    /// ISDU status at (port + 1) * 1000 + 100: done, or the device answered with an error.
    /// </summary>
    public enum pdCmdStatus : byte
    {
        Ok = 0x02,
        ApplOk = 0x03
    }

    /// <summary>
    /// How raw ISDU bytes are shown: Normal is hex; 1 is decimal and 2 characters.
    /// </summary>
    public static class DataState
    {
        public const int Normal = 0;
    }

    /// <summary>
    /// Which access locks a device supports.
    /// </summary>
    public class SuppAccessLock
    {
        public bool DataStorage { get; set; }
        public bool Parameter { get; set; }
        public bool LocalParameterization { get; set; }
        public bool LocalUI { get; set; }
    }

    /// <summary>
    /// Data size last seen for each index and subindex.
    /// </summary>
    public class IndexSubIndexDataSize
    {
        private readonly Dictionary<(int, int), int> _sizes = new Dictionary<(int, int), int>();

        public void AddOrUpdateDataSize(int index, int subIndex, int dataSize)
        {
            _sizes[(index, subIndex)] = dataSize;
        }
    }

    /// <summary>
    /// The port configuration block of 9 registers at (port + 1) * 1000 + 850, high byte first:
    /// port mode, cycle time, vendor ID (one register each), device ID (two registers),
    /// validation and backup, IO behavior (one register each), then one byte each for the pin 4
    /// input type, pin 4 output type and pin 2 input type, and a byte whose bit 0 is the pin 4
    /// input inversion and bit 1 the pin 4 diagnostic mode.
    /// </summary>
    public class PortConfigData
    {
        public int PortMode { get; set; }
        public int CycleTime { get; set; }
        public int VendorID { get; set; }
        public uint DeviceID { get; set; }
        public int ValidBackup { get; set; }
        public int IOBehavior { get; set; }
        public int Pin4InputType { get; set; }
        public int Pin4OutputType { get; set; }
        public int Pin2InputType { get; set; }
        public int Pin4InvertInput { get; set; }
        public int Pin4DiagMode { get; set; }

        public PortConfigData(List<byte> data)
        {
            PortMode = (data[0] << 8) | data[1];
            CycleTime = (data[2] << 8) | data[3];
            VendorID = (data[4] << 8) | data[5];
            DeviceID = (uint)((data[6] << 24) | (data[7] << 16) | (data[8] << 8) | data[9]);
            ValidBackup = (data[10] << 8) | data[11];
            IOBehavior = (data[12] << 8) | data[13];
            Pin4InputType = data[14];
            Pin4OutputType = data[15];
            Pin2InputType = data[16];
            Pin4InvertInput = data[17] & 0x01;
            Pin4DiagMode = (data[17] >> 1) & 0x01;
        }

        /// <summary>The 18 bytes of the block, the inverse of the constructor.</summary>
        public List<byte> GetBytes()
        {
            return new List<byte>
            {
                (byte)(PortMode >> 8), (byte)PortMode,
                (byte)(CycleTime >> 8), (byte)CycleTime,
                (byte)(VendorID >> 8), (byte)VendorID,
                (byte)(DeviceID >> 24), (byte)(DeviceID >> 16), (byte)(DeviceID >> 8), (byte)DeviceID,
                (byte)(ValidBackup >> 8), (byte)ValidBackup,
                (byte)(IOBehavior >> 8), (byte)IOBehavior,
                (byte)Pin4InputType, (byte)Pin4OutputType, (byte)Pin2InputType,
                (byte)((Pin4InvertInput & 0x01) | ((Pin4DiagMode & 0x01) << 1))
            };
        }
    }
}
