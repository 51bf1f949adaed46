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
        [DefaultSettingValue("")]
        public string browseDirSplash
        {
            get { return (string)this["browseDirSplash"]; }
            set { this["browseDirSplash"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string browseDirFeatureLog
        {
            get { return (string)this["browseDirFeatureLog"]; }
            set { this["browseDirFeatureLog"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("1")]
        public int FilterIndexLogFeature
        {
            get { return (int)this["FilterIndexLogFeature"]; }
            set { this["FilterIndexLogFeature"] = value; }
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
    }
}
