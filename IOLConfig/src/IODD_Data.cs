using System.Collections.Generic;

namespace IOLConfig
{
    /// <summary>
    /// Holds the data parsed from one device description file. The constructor fills every
    /// collection, so callers can add to them without null checks.
    /// </summary>
    public class IODD_Data
    {
        // Identification text - What filename we are using
        public string IdentStr { get; set; }

        // What the path is
        public string IoddPath { get; set; }

        // the file name that we parse to get the vendor id and device id
        public string IoddFileName { get; set; }

        // Base 64 Encoded String that has the *random* vendor logo
        public string VendorLogoStr { get; set; }

        // Base 64 Encoded string that has *random* device picture
        public string DeviceIconStr { get; set; }

        // Base 64 Encoded string that has the device symbol
        public string DeviceSymbolStr { get; set; }

        // Vendor ID - if not exists, blank string
        public string VendorID { get; set; }

        // Device ID - if not exists, blank string
        public string DevID { get; set; }

        // Data Types List
        public List<IODD_DataType> DataTypes { get; set; }

        // Feature whether the device uses parameters (isdu)
        public FeatureData Features { get; set; }

        // Device variables
        public VarData Variables { get; set; }

        // Dictionary of TextId key, TextId value
        // E.g. Key => StringRef7, Value => Value of StringRef7
        public Dictionary<string, string> TextStrs { get; set; }

        // Menus
        public MenuData Menus { get; set; }

        public IODD_Data()
        {
            DataTypes = new List<IODD_DataType>();
            Features = new FeatureData();
            Variables = new VarData();
            TextStrs = new Dictionary<string, string>();
            Menus = new MenuData();
        }

    }
}
