/*
 * Holds identification and firmware values for the IO-Link master; DataRecording writes several of
 * them into the device block of a recording.
 */
using System;
using System.Collections.Generic;

namespace IOLConfig
{
    public class IOLMstrData
    {
        // Master values
        public byte NumChannels { get; set; }
        /// <summary>
        /// The constructor creates this list empty, so it is not null unless it is replaced.
        /// </summary>
        public List<byte> ActiveChans { get; set; }
        public string VendorIDTxt { get; set; }
        public string MasterIDTxt { get; set; }
        public string VendorName { get; set; }
        public string ProductName { get; set; }
        public string VendorUrl { get; set; }

        public string IOLMstrRevision { get; set; }
        public string IOLMstrDesc { get; set; }
        public string IOLMstrName { get; set; }
        public string ManualURL { get; set; }

        /// <summary>
        /// Stored as a short, so a recording writes it as a plain number rather than a dotted
        /// version.
        /// </summary>
        public short FWVersion { get; set; }
        public short FWBuildNum { get; set; }
        public Int32 FWPartNum { get; set; }

        public IOLMstrData()
        {
            ActiveChans = new List<byte>();
        }
    }
}
