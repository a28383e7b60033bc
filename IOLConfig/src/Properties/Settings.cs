/*
 * Keeps four user-scoped values across runs through .NET's ApplicationSettingsBase: the bool
 * SerialChecked, plus the last IP address, slave ID and COM port as strings. Each one reads as its
 * DefaultSettingValue until a value has been saved for that user; LastSlaveID is kept as text, so
 * callers must parse it.
 */
namespace IOLConfig.Properties
{
    /// <summary>
    /// The connection choices remembered between runs, saved per user.
    /// </summary>
    internal sealed class Settings : System.Configuration.ApplicationSettingsBase
    {
        /// <summary>
        /// Synchronized wraps the instance so that calls from several threads are serialized.
        /// Default always returns this same object, so a change made anywhere is seen everywhere,
        /// but it persists only after Save.
        /// </summary>
        private static Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        [System.Configuration.UserScopedSetting]
        [System.Configuration.DefaultSettingValue("True")]
        public bool SerialChecked
        {
            get { return (bool)this["SerialChecked"]; }
            set { this["SerialChecked"] = value; }
        }

        [System.Configuration.UserScopedSetting]
        [System.Configuration.DefaultSettingValue("")]
        public string LastIPAddress
        {
            get { return (string)this["LastIPAddress"]; }
            set { this["LastIPAddress"] = value; }
        }

        [System.Configuration.UserScopedSetting]
        [System.Configuration.DefaultSettingValue("1")]
        public string LastSlaveID
        {
            get { return (string)this["LastSlaveID"]; }
            set { this["LastSlaveID"] = value; }
        }

        [System.Configuration.UserScopedSetting]
        [System.Configuration.DefaultSettingValue("None")]
        public string LastCommPort
        {
            get { return (string)this["LastCommPort"]; }
            set { this["LastCommPort"] = value; }
        }
    }
}
