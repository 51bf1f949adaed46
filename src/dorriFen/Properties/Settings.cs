using System.Configuration;

namespace dorriFen.Properties
{
    /// <summary>
    /// The user's settings, kept between runs by the framework's local settings provider.
    /// </summary>
    internal sealed class Settings : ApplicationSettingsBase
    {
        private static readonly Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("0")]
        public int DisplayLanguage
        {
            get { return (int)this["DisplayLanguage"]; }
            set { this["DisplayLanguage"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("0")]
        public int distanceUnits
        {
            get { return (int)this["distanceUnits"]; }
            set { this["distanceUnits"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string browseDirDownload
        {
            get { return (string)this["browseDirDownload"]; }
            set { this["browseDirDownload"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool autoLoadConfig
        {
            get { return (bool)this["autoLoadConfig"]; }
            set { this["autoLoadConfig"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string browseDirTransmitter
        {
            get { return (string)this["browseDirTransmitter"]; }
            set { this["browseDirTransmitter"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string browseDirUpdateApp
        {
            get { return (string)this["browseDirUpdateApp"]; }
            set { this["browseDirUpdateApp"] = value; }
        }
    }
}
