using System.Collections.Generic;

namespace IOLConfig
{
    /// <summary>
    /// Definitions shared by all devices, taken from the standard definition files. Every
    /// collection starts empty rather than null.
    /// </summary>
    public class IOLStddefData
    {
        public List<IODD_DataType> DataTypes { get; set; }
        public VarData Variables { get; set; }
        public List<UserVar> Units { get; set; }
        // Dictionary of TextId key, TextId value
        // E.g. Key => StringRef7, Value => Value of StringRef7
        public Dictionary<string, string> TextStrs { get; set; }
        // New for std defs 1.1.3
        public Dictionary<string, string> UnitTextStrs { get; set; }

        public IOLStddefData()
        {
            DataTypes = new List<IODD_DataType>();
            Variables = new VarData();
            Units = new List<UserVar>();
            TextStrs = new Dictionary<string, string>();
            UnitTextStrs = new Dictionary<string, string>();
        }
    }
}
