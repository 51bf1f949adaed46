/*
 * Declares the program's user settings. Each property maps to a setting of the same name, reads it
 * through the ApplicationSettingsBase indexer and casts the stored object to the property's type.
 * Code elsewhere reaches all of them through the one shared Default instance. Displacement, for
 * one, turns distanceUnits into the unit that every exported length is converted to and labelled
 * with.
 */
using System.Configuration;

namespace dorriFen.Properties
{
    /// <summary>
    /// The user's settings, kept between runs by the framework's local settings provider.
    /// </summary>
    internal sealed class Settings : ApplicationSettingsBase
    {
        /// <summary>
        /// Synchronized wraps the single instance so that reads and writes from several threads are
        /// synchronized, and the static readonly field builds it once, when the class is first
        /// used.
        /// </summary>
        private static readonly Settings defaultInstance = (Settings)Synchronized(new Settings());

        /// <summary>
        /// All callers share this instance, so a value set in one place is seen at once everywhere
        /// else during the run.
        /// </summary>
        public static Settings Default
        {
            get { return defaultInstance; }
        }

        /// <summary>
        /// UserScopedSetting makes each setting writable and kept per user. When no stored value
        /// exists, the DefaultSettingValue text is converted to the property's type, so "1" becomes
        /// the int 1 and "True" the bool true.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string browseDirSplash
        {
            // The indexer key must be the property's own name, because the base class looks the
            // setting up by it; a key that differs from the property name fails at run time.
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
            // The unboxing cast needs the stored object to be an int, and the default "1" is
            // converted to one, so a fresh setting reads 1.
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
            // Displacement casts this to DatalogDistanceUnits. ukFeet divides metres by 0.3048 and
            // labels them "ft", usFeet multiplies by 3937/1200 and labels them "US ft", and any
            // other value keeps metres and "m". With ukFeet, 3.048 m exports as 10.00 under the F2
            // format.
            get { return (int)this["distanceUnits"]; }
            set { this["distanceUnits"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("1")]
        public int FilterIndexDatalog
        {
            get { return (int)this["FilterIndexDatalog"]; }
            set { this["FilterIndexDatalog"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("0")]
        public int SelectedIndexDatalog
        {
            get { return (int)this["SelectedIndexDatalog"]; }
            set { this["SelectedIndexDatalog"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("0")]
        public int dateFormat
        {
            get { return (int)this["dateFormat"]; }
            set { this["dateFormat"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("0")]
        public int coordsFormat
        {
            get { return (int)this["coordsFormat"]; }
            set { this["coordsFormat"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("0")]
        public int exportHeight
        {
            get { return (int)this["exportHeight"]; }
            set { this["exportHeight"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("0")]
        public int exportHeightOf
        {
            get { return (int)this["exportHeightOf"]; }
            set { this["exportHeightOf"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("0")]
        public int exportDatum
        {
            get { return (int)this["exportDatum"]; }
            set { this["exportDatum"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("0")]
        public int exportSourceDatum
        {
            get { return (int)this["exportSourceDatum"]; }
            set { this["exportSourceDatum"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("0")]
        public int exportCurrent
        {
            get { return (int)this["exportCurrent"]; }
            set { this["exportCurrent"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("0")]
        public int exportLatLong
        {
            get { return (int)this["exportLatLong"]; }
            set { this["exportLatLong"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("0")]
        public int exportAngular
        {
            get { return (int)this["exportAngular"]; }
            set { this["exportAngular"] = value; }
        }

        /// <summary>
        /// Bool settings unbox the same way: utcSelected and rbIndex start true, and saveToCloud
        /// and useLocalGeoTiff start false, until a stored value replaces them.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool utcSelected
        {
            get { return (bool)this["utcSelected"]; }
            set { this["utcSelected"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool saveToCloud
        {
            get { return (bool)this["saveToCloud"]; }
            set { this["saveToCloud"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool useLocalGeoTiff
        {
            get { return (bool)this["useLocalGeoTiff"]; }
            set { this["useLocalGeoTiff"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool rbIndex
        {
            get { return (bool)this["rbIndex"]; }
            set { this["rbIndex"] = value; }
        }

        /// <summary>
        /// No DefaultSettingValue is declared here, unlike browseDirSplash and the others that
        /// default to an empty string.
        /// </summary>
        [UserScopedSetting]
        public string browseDirDatalog
        {
            get { return (string)this["browseDirDatalog"]; }
            set { this["browseDirDatalog"] = value; }
        }

        [UserScopedSetting]
        public string browseDirGeoTiff
        {
            get { return (string)this["browseDirGeoTiff"]; }
            set { this["browseDirGeoTiff"] = value; }
        }

        /// <summary>
        /// The default is the text "None" rather than an empty string, so on a first run that word
        /// is what reads back.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("None")]
        public string SelectedItemGeoTiff
        {
            get { return (string)this["SelectedItemGeoTiff"]; }
            set { this["SelectedItemGeoTiff"] = value; }
        }

        /// <summary>
        /// Like browseDirDatalog, this setting and SelectedItemEpsgCode declare no default value.
        /// </summary>
        [UserScopedSetting]
        public string localGeoTiffFilename
        {
            get { return (string)this["localGeoTiffFilename"]; }
            set { this["localGeoTiffFilename"] = value; }
        }

        [UserScopedSetting]
        public string SelectedItemEpsgCode
        {
            get { return (string)this["SelectedItemEpsgCode"]; }
            set { this["SelectedItemEpsgCode"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string browseDirDownload
        {
            get { return (string)this["browseDirDownload"]; }
            set { this["browseDirDownload"] = value; }
        }

        /// <summary>
        /// autoLoadConfig starts true for a new user, while browseDirTransmitter and
        /// browseDirUpdateApp below start as empty strings.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("True")]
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
