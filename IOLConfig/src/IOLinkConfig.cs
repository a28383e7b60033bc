/*
 * Flags and messages for saving and loading a configuration. SaveLoadVM reads SavingConfig to pick
 * its mode, presets its checkboxes from PortSetupFlag and ParametersFlag, and writes the user's
 * choice back into those two flags.
 */
namespace IOLConfig
{
    public class IOLinkConfig
    {
        public bool LoadSuccessful { get; set; }
        public bool SaveSuccessful { get; set; }
        public bool FWIDMismatch { get; set; }
        public string FWIDMismatchMsg;
        public bool ConfigMismatch { get; set; }
        public string ConfigMismatchMsg;
        public bool PortSetupFlag { get; set; }
        public bool ParametersFlag { get; set; }
        public bool SavingConfig { get; set; }

        public string Copyright = "Copyright 2024 Northwind Devices Inc. All Rights Reserved.";
    }
}
