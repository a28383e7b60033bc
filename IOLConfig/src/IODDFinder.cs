/*
 * Small state holders kept in the Model: the last scanned IP address, the inputs for setting a new
 * IP configuration, and the lists and strings used when finding and loading an IODD file.
 */
using System.Collections.Generic;

namespace IOLConfig
{
    public class ScanSettings
    {
        public string ScannedIPAddress;
    }

    public class SetIPAddressInfo
    {
        public string NewIPAddress;
        public string NewSubnet;
        public string NewGateway;
        public string Message;
        public bool ManuallySetIP;
    }
    

    public class IODDFinder
    {
        #region Public Fields

        // Ready to load (iodd file)
        public List<string> DeviceNames { get; set; }
        public List<string> DeviceIDs { get; set; }
        public List<string> VendorIDs { get; set; }
        public List<string> Filenames { get; set; }
        public string DownloadPath;
        public List<string> Messages { get; set; }
        public string ProductIDMatchingLoadedIODD;
        public string DevIDMatchingLoadedIODD;
        #endregion

        /// <summary>
        /// Creates the five lists empty; DownloadPath and the two MatchingLoadedIODD strings stay
        /// null until they are set.
        /// </summary>
        public IODDFinder()
        {
            DeviceNames = new List<string>();
            DeviceIDs = new List<string>();
            VendorIDs = new List<string>();
            Filenames = new List<string>();

            Messages = new List<string>();
        }

    }
}
