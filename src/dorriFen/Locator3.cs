/*
 * Declares the value types shared by the dorriFen locator code: product and variant identifiers,
 * profile menu items, download targets and directions, GPS and locate-screen states, datalog
 * format choices, and four structs laid out with Pack = 1. The packed structs keep their declared
 * field order with no padding, so their marshaled size is the plain sum of their fields. Several
 * enums end with a LAST, Max or end-stop member whose value equals the count of the members before
 * it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;

namespace dorriFen
{
    /// <summary>
    /// ConfigTypeMax equals the number of members before it, so a real type lies strictly between
    /// ConfigTypeUnknown and ConfigTypeMax, that is, 1 or 2.
    /// </summary>
    public enum ConfigTypeIdentifier
    {
        ConfigTypeUnknown = 0,
        ConfigTypeVScan,      // 1
        ConfigTypeVLoc3,      // 2
        ConfigTypeMax,        // 3
    }

    /// <summary>
    /// Values are explicit and run from 0 to 42 without gaps, so EndStopDoNotRemove equals the
    /// count of the items before it (42). Adding an item before the end stop raises that count by
    /// one.
    /// </summary>
    public enum ProfileItem
    {
        SpeakerVolume = 0,
        Backlight = 1,
        Units = 2,
        ContinuousInfo = 3,
        SoundsMenu = 4,
        PowerSound = 5,
        RadioSound = 6,
        ActiveSound = 7,
        DmSimultaneousInfo = 8,
        LocatePerspective = 9,
        PerspectiveClassic = 10,
        SignalStrengthUnits = 11,
        PowerDown = 12,
        SOLLEVOScreenStyle = 13,
        DmFrequencies = 14,
        Language = 15,
        SurveyType = 16,
        FrequencyMenu = 17,
        MarkerDiagnostics = 18,
        MarkerLocate = 19,
        TallAdapter = 20,
        DmCurrentWarning = 21,
        PipeDiameter = 22,
        GPSSource = 23,
        Warnings = 24,
        DmCurrentLive = 25,
        SatelliteInfo = 26,
        BluetoothPairing = 27,
        txLink = 28,
        txControl = 29,
        Diagnostics = 30,
        PitchAndRoll = 31,
        DiscreteFourierTransform = 32,
        TiltLog = 33,
        LogFeature = 34,
        AutoLogFeatures = 35,
        WalkBack = 36,
        CoordinateFormat = 37,
        CloudData = 38,
        GpsDeviation = 39,
        SurveyView = 40,
        PositionAccuracyUnits = 41,
        EndStopDoNotRemove = 42,
    };

    /// <summary>
    /// Each main identifier is its boot identifier plus one: 304 and 305, then 320 and 321.
    /// </summary>
    public enum ProductID
    {
        VLP3_BOOT_PID = 304,
        VLP3_MAIN_PID = 305,
        VLP3_CAM_BOOT_PID = 320,
        VLP3_CAM_MAIN_PID = 321
    }

    /// <summary>
    /// Packed, this is eight bytes: an unsigned frequency followed by a signed gain, so gains below
    /// zero decibels can be held.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct DftData
    {
        public uint frequencyHz;
        public Int32 gainDecibel;
    }

    /// <summary>
    /// Four floats with no padding make sixteen bytes, in the order magnitude, magnitudeSD, phase,
    /// phaseSD.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct SelftestData
    {
        public float magnitude;
        public float magnitudeSD;
        public float phase;
        public float phaseSD;
    }

    /// <summary>
    /// Invalid is -1, outside the zero-based run. Code is 0 and the rest count up implicitly, which
    /// puts Bootloader at 8 and AllConfig at 12. Inserting a member mid-list renumbers everything
    /// after it.
    /// </summary>
    public enum DOWNLOAD_TARGET
    {
        Invalid = -1,
        Code = 0,
        HardwareConfig,
        SoftwareConfig,
        FrequencyTable,
        MenuProfile,
        SplashScreen,
        FrequencyProfile,
        DataLog,
        Bootloader,
        GeographicOptions,
        CloudSettings,
        FeatureLog,
        AllConfig
    }

    /// <summary>
    /// Has no access modifier, so it is internal to its assembly; Down is 0 and Up is 1.
    /// </summary>
    enum DOWNLOAD_DIRECTION
    {
        Down = 0,
        Up
    }

    /// <summary>
    /// Nine ints in the member order of C's struct tm, packed to 36 bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct GPSdatetime
    {
        public int tm_sec;
        public int tm_min;
        public int tm_hour;
        public int tm_mday;
        public int tm_mon;
        public int tm_year;
        public int tm_wday;
        public int tm_yday;
        public int tm_isdst;
    }

    //Enumerations
    public enum accessoryState_e : uint
    {
        /// <summary>
        /// The Description attributes hold display text separate from the member names and are
        /// reachable through reflection. ACCESSORY_LAST (7) follows ACCESSORY_UNKNOWN (6).
        /// </summary>
        [Description("None")]
        ACCESSORY_NONE = 0,
        [Description("Marker")]
        ACCESSORY_ML = 1,
        [Description("A-Frame")]
        ACCESSORY_A_FRAME = 2,
        [Description("Stethoscope")]
        ACCESSORY_STETHOSCOPE = 3,
        [Description("Clamp")]
        ACCESSORY_CLAMP = 4,
        [Description("Vector Bar")]
        ACCESSORY_VECTORBAR = 5,
        [Description("Unknown")]
        ACCESSORY_UNKNOWN = 6,
        [Description("Last Accessory")]
        ACCESSORY_LAST = 7
    }

    public enum barGraphMode_e : uint
    {
        /// <summary>
        /// NONE is 9, the highest value, rather than 0, so a zero-initialised value means PEAK.
        /// </summary>
        PEAK = 0,
        PEAK_ARROWS = 1,
        NULL = 2,
        BROAD = 3,
        DELTA_NULL = 4,
        OMNI_PEAK = 5,
        OMNI_PEAK_WIDE = 6,
        LR9800 = 7,
        PEAK9800 = 8,
        NONE = 9
    }

    [Flags]
    public enum depthStatus_e
    {
        /// <summary>
        /// Bit flags that combine: a noisy reading with a centreline error is 0x01 | 0x04 = 0x05.
        /// No member is zero, so a clear status prints as 0.
        /// </summary>
        DEPTH_NOISY = 0x01,    //indicates a noisy depth reading, must be verified by user
        DEPTH_OVER_RANGE = 0x02,    //indicates an unreliable reading exceeding max calibrated depth
        CENTRELINE_ERROR = 0x04,    //indicates the pipe is offset relative to locator
        UNUSED = 0x08
    }

    public enum detectorMode_e : uint
    {
        NOT_SET = 0,
        POWER = 1,
        RADIO = 2,
        ACTIVE = 3
    }

    public enum directionMethod_e : uint
    {
        NONE = 0,
        SD1 = 1,
        SD2 = 2,
        SiS = 3,
        FF8K = 4,
        LFFF = 5
    }

    public enum direction_e : uint
    {
        /// <summary>
        /// Zero is FORWARD, so a zero-initialised value reads as forward rather than UNKNOWN (2).
        /// </summary>
        FORWARD = 0,
        BACKWARD = 1,
        UNKNOWN = 2
    }

    public enum dmFrequency_e : uint
    {
        DM_FREQUENCY_3_6_HZ = 0,
        DM_FREQUENCY_4_8_HZ,
        DM_FREQUENCY_3_HZ,
        DM_FREQUENCY_4_HZ,
        DM_FREQUENCY_LAST
    }

    enum featureCfgOrder : uint
    {
        /// <summary>
        /// Internal and numbered explicitly from 0 to 9, so each feature's value fixes its place in
        /// the list.
        /// </summary>
        FEAT_BLUETOOTH = 0,    //Old config order list
        FEAT_5000_SIS = 1,
        FEAT_5000_LR_ARROWS = 2,
        FEAT_5000_CENTRELINE = 3,
        FEAT_CAM_FREQ = 4,
        FEAT_5000_COMPASS_ARROW = 5,
        FEAT_DM_FOOT_OFF_MAPPING = 6,
        FEAT_BACKGROUND_LOGGING = 7,
        FEAT_ENFORCE_TICKET_USE = 8,
        FEAT_START_PAUSE_LOGGING = 9
    }

    public enum filterBandwidth_e : uint
    {
        /// <summary>
        /// WIDE_PLUS, shown as Extra Wide, takes 4 after NARROW, so numeric order does not follow
        /// bandwidth order.
        /// </summary>
        [Description("Not Set")]
        NOT_SET = 0,
        [Description("Wide")]
        WIDE = 1,
        [Description("Medium")]
        MEDIUM = 2,
        [Description("Narrow")]
        NARROW = 3,
        [Description("Extra Wide")]
        WIDE_PLUS = 4
    }

    [Flags]
    public enum frequencyStatus_e
    {
        /// <summary>
        /// Bit flags: a tracked signal that also auto gain switched is 0x01 | 0x10 = 0x11.
        /// </summary>
        LO_TRACK = 0x01,    //indicates we have a valid LO signal
        FAULTFIND = 0x02,    //indicates we have a faultfind signal - could be hardwired or miniclamp
        NB_OVERRIDE = 0x04,    //indicates we should display a narrow band symbol
        SiS_REJECT = 0x08,    //indicates that we should flash a red SiS reject symbol
        AUTO_GAIN_SWITCH = 0x10,    //indicates that we auto gain switched so display the indicator
        UNUSED = 0x20
    }

    public enum gps_fixD_e : uint
    {
        [Description("Not Available")]
        GPS_FIXD_NOT_AVAILABLE = 0,
        [Description("2D")]
        GPS_FIXD_2D,
        [Description("3D")]
        GPS_FIXD_3D,
        [Description("Last Fix")]
        GPS_FIXD_LAST
    }

    public enum gps_fixIndicator_e : uint
    {
        NO_GPS_FIX = 0,
        GPS_SPS_VALID,
        DGPS_SPS_VALID,
        GPS_PPS_VALID,
        RTK,
        RTK_FLOAT,
        DEAD_RECKONING_VALID,
        MANUAL_INPUT,
        SIMULATOR,
        FIX_LAST
    }

    public enum gps_mode_e : uint
    {
        /// <summary>
        /// Ordered differently from gps_fixIndicator_e. Here AUTONOMOUS is 0 and RTK is 8, while
        /// there NO_GPS_FIX is 0 and RTK is 4, so one cannot be cast into the other.
        /// </summary>
        AUTONOMOUS = 0,
        DIFFERENTIAL,
        ESTIMATED_DEAD_RECKONING,
        MANUAL_INPUT,
        SIMULATOR,
        NO_FIX,
        FLOAT_RTK,
        PRECISE,
        RTK
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct gps_satelliteInfo_s
    {
        /// <summary>
        /// Sixteen bytes packed; SNRdBHz is the only signed field.
        /// </summary>
        public uint id;
        public uint elevationDegrees;
        public uint azimuthDegrees;
        public int SNRdBHz;
    }

    public enum gps_source_e : uint
    {
        INTERNAL = 0,
        BLUETOOTH
    }

    public enum gps_tiltLog_e : uint
    {
        [Description("In RTK")]
        GPS_TILT_LOG_IN_RTK = 0,
        [Description("In RTK and Float")]
        GPS_TILT_LOG_IN_RTK_AND_FLOAT,
        [Description("Always")]
        GPS_TILT_LOG_ALWAYS,
        [Description("Never")]
        GPS_TILT_LOG_NEVER,
        [Description("Last")]
        GPS_TILT_LOG_LAST
    }

    public enum locateAngleCompType_e : uint
    {
        OFF = 0,
        FIXED,
        DYNAMIC
    }

    public enum locateTarget_e : uint
    {
        LINE = 0,
        SONDE
    }

    public enum locateView_e : uint
    {
        /// <summary>
        /// Fifteen members, from VECTOR (0) to VECTORBAR (14), so a zero-initialised value means
        /// VECTOR.
        /// </summary>
        VECTOR = 0,
        TRANSGRAPH,
        PLANVIEW,
        CLASSIC,
        SONDE,
        LR9800,
        BAR9800,
        A_FRAME,
        STETHOSCOPE,
        ML_DUAL,
        ML_DEDICATED,
        DEFECT_MAPPER,
        CLASSIC_PRO_5000,
        CLAMP,
        VECTORBAR
    }

    public enum ATTRIBUTE_TYPE
    {
        [Description("List")]
        ATTRIBUTE_LIST = 0,
        [Description("String")]
        ATTRIBUTE_STRING = 1
    }
    public enum LocatorType
    {
        /// <summary>
        /// None, then one member for each ProductID entry, listed in the same order: boot, main,
        /// camera boot, camera main.
        /// </summary>
        None = 0,
        vLocBoot,
        vLocMain,
        vLocCamBoot,
        vLocCamMain
    }

    public enum LocatorVariant
    {
        Unknown = 0,
        vLocPro3,
        vLocML3,
        vLocDM3,
        vLoc9800,
        vLoc5000,
        vLocCam,
        vLocRTKPro,
        vLoc3RTKML,
        vLoc3RTKDM,
        vLoc3RTK9800,
        vLoc3RTK5000,
        vLoc3XLF,
        vLoc6000,
        vLoc3RTK6000,
    }

    /// <summary>
    /// Firmware images named by their VariantNames index; VAR_23AC is the camera locator's image.
    /// </summary>
    public enum var_t
    {
        /// <summary>
        /// Takes its number from LocatorVariant, so VAR_23AC is 6 and a cast between the two enums
        /// keeps that value.
        /// </summary>
        VAR_23AC = LocatorVariant.vLocCam,
    }

    public enum DatalogCoordsFormat : uint
    {
        /// <summary>
        /// The hex literals 0x00 to 0x03 are the ordinals 0 to 3, and CoordsUTMshort comes after
        /// CoordsWKID.
        /// </summary>
        CoordsLatLong = 0x00,
        CoordsUTM = 0x01,
        CoordsWKID = 0x02,
        CoordsUTMshort = 0x03
    }

    public enum DatalogDatumFormat : uint
    {
        DefaultIfMissing = 0x00,
        OverrideAlways = 0x01
    }

    public enum DatalogCurrentFormat : uint
    {
        Amps = 0x00,
        Milliamps = 0x01
    }

    public enum DatalogHeightFormat : uint
    {
        AboveGeoid = 0x00,
        AboveEllipsoid = 0x01
    }

    public enum DatalogHeightOfFormat : uint
    {
        GnssAntenna = 0x00,
        LocatorFoot = 0x01
    }

    public enum DatalogLatLongFormat : uint
    {
        DD = 0x00,
        DM = 0x01,
        DMS = 0x02
    }

    public enum DatalogDateFormat : uint
    {
        UkDate = 0,    //Use this millennium's UK dd/mm/yyyy format
        UsDate,        //Use this millennium's US mm/dd/yyyy format
        CnDate		//Use China's yyyy/mm/dd format
    }

    public enum DatalogDistanceUnits : uint
    {
        /// <summary>
        /// ukFeet and usFeet are separate values, 1 and 2, and otherEPSG is 3.
        /// </summary>
        metres = 0,
        ukFeet,
        usFeet,
        otherEPSG
    }

    public enum DatalogAngularFormat : uint
    {
        Radians = 0,
        Degrees,
        Gradians
    }
}
