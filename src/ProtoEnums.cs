/*
 * Declares the enumerations exchanged through protobuf-net. The binary encoding carries each
 * member's integer, while the ProtoEnum Name is only the identifier written into a generated
 * .proto schema. Every enum has a member at zero, named unknown, unspecified or default, so a
 * field left at the C# default of zero still reads as a named member. Several of these enums
 * describe the same idea as enums in the dorriFen namespace but number their members differently,
 * so values moving between the two sets need an explicit mapping rather than a cast.
 */
using ProtoBuf;

/// <summary>
/// Member numbers are part of the message format. Renumbering a member changes what already encoded
/// data decodes to, while editing only the Name string leaves the binary encoding as it was. The
/// numbering differs from dorriFen.locateView_e, where VECTOR is 0 and CLASSIC is 3, so casting
/// LocateViewVector (2) to locateView_e yields PLANVIEW.
/// </summary>
[ProtoContract]
public enum LocateView
{
    [ProtoEnum(Name = "LOCATE_VIEW_UNKNOWN")]
    LocateViewUnknown = 0,
    [ProtoEnum(Name = "LOCATE_VIEW_CLASSIC")]
    LocateViewClassic = 1,
    [ProtoEnum(Name = "LOCATE_VIEW_VECTOR")]
    LocateViewVector = 2,
    [ProtoEnum(Name = "LOCATE_VIEW_TRANS_GRAPH")]
    LocateViewTransGraph = 3,
    [ProtoEnum(Name = "LOCATE_VIEW_PLAN")]
    LocateViewPlan = 4,
    [ProtoEnum(Name = "LOCATE_VIEW_SONDE")]
    LocateViewSonde = 5,
    [ProtoEnum(Name = "LOCATE_VIEW_CLASSIC_ON_5000")]
    LocateViewClassicOn5000 = 6,
}

/// <summary>
/// Unlocked and locked are 1 and 2, so zero never means unlocked. A check for the unlocked state
/// has to compare with LockUnlocked, not with zero.
/// </summary>
[ProtoContract]
public enum Lock
{
    [ProtoEnum(Name = "LOCK_UNKNOWN")]
    LockUnknown = 0,
    [ProtoEnum(Name = "LOCK_UNLOCKED")]
    LockUnlocked = 1,
    [ProtoEnum(Name = "LOCK_LOCKED")]
    LockLocked = 2,
}

/// <summary>
/// Only one value beyond zero is defined, so LmStartPause (1) is the sole named mode.
/// </summary>
[ProtoContract]
public enum LogMode
{
    [ProtoEnum(Name = "LM_UNKNOWN")]
    LmUnknown = 0,
    [ProtoEnum(Name = "LM_START_PAUSE")]
    LmStartPause = 1,
}

/// <summary>
/// Two display scales are defined: percent at 1 and DB_PT at 2.
/// </summary>
[ProtoContract]
public enum Mag5000
{
    [ProtoEnum(Name = "MAG_5000_UNKNOWN")]
    Mag5000Unknown = 0,
    [ProtoEnum(Name = "MAG_5000_PERCENT")]
    Mag5000Percent = 1,
    [ProtoEnum(Name = "MAG_5000_DB_PT")]
    Mag5000DbPt = 2,
}

/// <summary>
/// Members are plain sequential values, not bit flags, so each value names one marker type.
/// MarkerPowerEurope takes 8, after the other seven.
/// </summary>
[ProtoContract]
public enum Marker
{
    [ProtoEnum(Name = "MARKER_UNKNOWN")]
    MarkerUnknown = 0,
    [ProtoEnum(Name = "MARKER_POWER")]
    MarkerPower = 1,
    [ProtoEnum(Name = "MARKER_WATER")]
    MarkerWater = 2,
    [ProtoEnum(Name = "MARKER_SANITARY")]
    MarkerSanitary = 3,
    [ProtoEnum(Name = "MARKER_TELEPHONE")]
    MarkerTelephone = 4,
    [ProtoEnum(Name = "MARKER_GAS")]
    MarkerGas = 5,
    [ProtoEnum(Name = "MARKER_CATV")]
    MarkerCatv = 6,
    [ProtoEnum(Name = "MARKER_NON_POTABLE")]
    MarkerNonPotable = 7,
    [ProtoEnum(Name = "MARKER_POWER_EUROPE")]
    MarkerPowerEurope = 8,
}

[ProtoContract]
public enum SollevoStyle
{
    [ProtoEnum(Name = "SOLLEVO_STYLE_UNKNOWN")]
    SollevoStyleUnknown = 0,
    [ProtoEnum(Name = "SOLLEVO_STYLE_PRO")]
    SollevoStylePro = 1,
    [ProtoEnum(Name = "SOLLEVO_STYLE_5000")]
    SollevoStyle5000 = 2,
}

/// <summary>
/// Each nonzero value names a whole pairing of two modules rather than a single bit.
/// </summary>
[ProtoContract]
public enum Modules
{
    [ProtoEnum(Name = "MODULES_UNKNOWN")]
    ModulesUnknown = 0,
    [ProtoEnum(Name = "MODULES_BT_TX_LINK")]
    ModulesBtTxLink = 1,
    [ProtoEnum(Name = "MODULES_CELL_TX_LINK")]
    ModulesCellTxLink = 2,
    [ProtoEnum(Name = "MODULES_CELL_BT")]
    ModulesCellBt = 3,
}

/// <summary>
/// Zero is named default instead of unknown, so an unset field reads as ObpFormatDefault. Formats 1
/// to 3 follow in order.
/// </summary>
[ProtoContract]
public enum ObpFormat
{
    [ProtoEnum(Name = "OBP_FORMAT_DEFAULT")]
    ObpFormatDefault = 0,
    [ProtoEnum(Name = "OBP_FORMAT_1")]
    ObpFormat1 = 1,
    [ProtoEnum(Name = "OBP_FORMAT_2")]
    ObpFormat2 = 2,
    [ProtoEnum(Name = "OBP_FORMAT_3")]
    ObpFormat3 = 3,
}

[ProtoContract]
public enum PassiveSound
{
    [ProtoEnum(Name = "PASSIVE_SOUND_UNKNOWN")]
    PassiveSoundUnknown = 0,
    [ProtoEnum(Name = "PASSIVE_SOUND_REAL")]
    PassiveSoundReal = 1,
    [ProtoEnum(Name = "PASSIVE_SOUND_FM")]
    PassiveSoundFm = 2,
}

[ProtoContract]
public enum PosAccyUnits
{
    [ProtoEnum(Name = "POS_ACCY_UNITS_UNKNOWN")]
    PosAccyUnitsUnknown = 0,
    [ProtoEnum(Name = "POS_ACCY_UNITS_2DRMS")]
    PosAccyUnits2drms = 1,
    [ProtoEnum(Name = "POS_ACCY_UNITS_DRMS")]
    PosAccyUnitsDrms = 2,
}

/// <summary>
/// The numbers are ordinals, not minutes: PowerOff10Mins is 2 and PowerOffNever is 3. A timeout in
/// minutes cannot be read from the value directly.
/// </summary>
[ProtoContract]
public enum PowerOff
{
    [ProtoEnum(Name = "POWER_OFF_UNKNOWN")]
    PowerOffUnknown = 0,
    [ProtoEnum(Name = "POWER_OFF_5_MINS")]
    PowerOff5Mins = 1,
    [ProtoEnum(Name = "POWER_OFF_10_MINS")]
    PowerOff10Mins = 2,
    [ProtoEnum(Name = "POWER_OFF_NEVER")]
    PowerOffNever = 3,
}

[ProtoContract]
public enum RadioBand
{
    [ProtoEnum(Name = "RADIO_BAND_UNKNOWN")]
    RadioBandUnknown = 0,
    [ProtoEnum(Name = "RADIO_BAND_EUROPE")]
    RadioBandEurope = 1,
    [ProtoEnum(Name = "RADIO_BAND_USA")]
    RadioBandUsa = 2,
    [ProtoEnum(Name = "RADIO_BAND_ROW_WIDE")]
    RadioBandRowWide = 3,
}

[ProtoContract]
public enum RequestSenderType
{
    [ProtoEnum(Name = "RST_UNKNOWN")]
    RstUnknown = 0,
    [ProtoEnum(Name = "RST_LOCATOR3")]
    RstLocator3 = 1,
    [ProtoEnum(Name = "RST_MYLOCATOR3")]
    RstMylocator3 = 2,
    [ProtoEnum(Name = "RST_VSCAN2")]
    RstVscan2 = 3,
}

/// <summary>
/// Success is 1 rather than 0, so a code left at its zero default reads as ResponseCodeUnspecified,
/// not as success. The four error members occupy 2 to 5 after it.
/// </summary>
[ProtoContract]
public enum ResponseCode
{
    [ProtoEnum(Name = "RESPONSE_CODE_UNSPECIFIED")]
    ResponseCodeUnspecified = 0,
    [ProtoEnum(Name = "RESPONSE_CODE_SUCCESS")]
    ResponseCodeSuccess = 1,
    [ProtoEnum(Name = "RESPONSE_CODE_ERROR")]
    ResponseCodeError = 2,
    [ProtoEnum(Name = "RESPONSE_CODE_ERROR_TOO_BIG")]
    ResponseCodeErrorTooBig = 3,
    [ProtoEnum(Name = "RESPONSE_CODE_ERROR_DECODE")]
    ResponseCodeErrorDecode = 4,
    [ProtoEnum(Name = "RESPONSE_CODE_ERROR_CRC")]
    ResponseCodeErrorCrc = 5,
}

/// <summary>
/// TallAdapterNone (1) is a value of its own, distinct from the unset TallAdapterUnknown (0).
/// </summary>
[ProtoContract]
public enum TallAdapter
{
    [ProtoEnum(Name = "TALL_ADAPTER_UNKNOWN")]
    TallAdapterUnknown = 0,
    [ProtoEnum(Name = "TALL_ADAPTER_NONE")]
    TallAdapterNone = 1,
    [ProtoEnum(Name = "TALL_ADAPTER_TALL")]
    TallAdapterTall = 2,
    [ProtoEnum(Name = "TALL_ADAPTER_SURVEY")]
    TallAdapterSurvey = 3,
    [ProtoEnum(Name = "TALL_ADAPTER_LONG_SURVEY")]
    TallAdapterLongSurvey = 4,
}

[ProtoContract]
public enum TicketType
{
    [ProtoEnum(Name = "TICKET_TYPE_UNSPECIFIED")]
    TicketTypeUnspecified = 0,
    [ProtoEnum(Name = "TICKET_TYPE_811")]
    TicketType811 = 1,
    [ProtoEnum(Name = "TICKET_TYPE_MANUAL_ENTRY")]
    TicketTypeManualEntry = 2,
}

/// <summary>
/// Each named member is one above the matching dorriFen.gps_tiltLog_e member. TiltRtkFix is 1 where
/// GPS_TILT_LOG_IN_RTK is 0, and TiltNever is 4 where GPS_TILT_LOG_NEVER is 3. Converting between
/// the two therefore adds or subtracts one, and TiltUnknown has no counterpart.
/// </summary>
[ProtoContract]
public enum Tilt
{
    [ProtoEnum(Name = "TILT_UNKNOWN")]
    TiltUnknown = 0,
    [ProtoEnum(Name = "TILT_RTK_FIX")]
    TiltRtkFix = 1,
    [ProtoEnum(Name = "TILT_RTK_FIX_AND_FLOAT")]
    TiltRtkFixAndFloat = 2,
    [ProtoEnum(Name = "TILT_ALWAYS")]
    TiltAlways = 3,
    [ProtoEnum(Name = "TILT_NEVER")]
    TiltNever = 4,
}

[ProtoContract]
public enum TimeSource
{
    [ProtoEnum(Name = "TIME_SOURCE_UNSPECIFIED")]
    TimeSourceUnspecified = 0,
    [ProtoEnum(Name = "TIME_SOURCE_INTERNAL_GNSS")]
    TimeSourceInternalGnss = 1,
    [ProtoEnum(Name = "TIME_SOURCE_EXTERNAL_GNSS")]
    TimeSourceExternalGnss = 2,
    [ProtoEnum(Name = "TIME_SOURCE_USB")]
    TimeSourceUsb = 3,
    [ProtoEnum(Name = "TIME_SOURCE_UART_MTC")]
    TimeSourceUartMtc = 4,
}

[ProtoContract]
public enum Units
{
    [ProtoEnum(Name = "UNITS_UNKNOWN")]
    UnitsUnknown = 0,
    [ProtoEnum(Name = "UNITS_CM")]
    UnitsCm = 1,
    [ProtoEnum(Name = "UNITS_INCHES")]
    UnitsInches = 2,
}

/// <summary>
/// Ten sequential values from 0 to 9, not flags. UtilOil takes 9, after the proposed-excavation
/// entry.
/// </summary>
[ProtoContract]
public enum UtilType
{
    [ProtoEnum(Name = "UTIL_UNKNOWN")]
    UtilUnknown = 0,
    [ProtoEnum(Name = "UTIL_ELECTRIC")]
    UtilElectric = 1,
    [ProtoEnum(Name = "UTIL_GAS")]
    UtilGas = 2,
    [ProtoEnum(Name = "UTIL_COMMUNICATIONS")]
    UtilCommunications = 3,
    [ProtoEnum(Name = "UTIL_POTABLE_WATER")]
    UtilPotableWater = 4,
    [ProtoEnum(Name = "UTIL_RECLAIM_WATER")]
    UtilReclaimWater = 5,
    [ProtoEnum(Name = "UTIL_SEWER")]
    UtilSewer = 6,
    [ProtoEnum(Name = "UTIL_TEMP_SURVEY")]
    UtilTempSurvey = 7,
    [ProtoEnum(Name = "UTIL_PROPOSED_EXCAVATN")]
    UtilProposedExcavatn = 8,
    [ProtoEnum(Name = "UTIL_OIL")]
    UtilOil = 9,
}

/// <summary>
/// Each member from VariantVloc3Pro to VariantVloc36000 is one above the dorriFen.LocatorVariant
/// member in the same position; for example, VariantVloc3Cam is 7 where vLocCam is 6. VariantVscan
/// (15) has no LocatorVariant counterpart, so the offset grows to two after it: VariantVloc3Rtk6000
/// is 16 where vLoc3RTK6000 is 14.
/// </summary>
[ProtoContract]
public enum Variant
{
    [ProtoEnum(Name = "VARIANT_UNKNOWN")]
    VariantUnknown = 0,
    [ProtoEnum(Name = "VARIANT_VLOC3_NONE")]
    VariantVloc3None = 1,
    [ProtoEnum(Name = "VARIANT_VLOC3_PRO")]
    VariantVloc3Pro = 2,
    [ProtoEnum(Name = "VARIANT_VLOC3_ML")]
    VariantVloc3Ml = 3,
    [ProtoEnum(Name = "VARIANT_VLOC3_DM")]
    VariantVloc3Dm = 4,
    [ProtoEnum(Name = "VARIANT_VLOC3_9800")]
    VariantVloc39800 = 5,
    [ProtoEnum(Name = "VARIANT_VLOC3_5000")]
    VariantVloc35000 = 6,
    [ProtoEnum(Name = "VARIANT_VLOC3_CAM")]
    VariantVloc3Cam = 7,
    [ProtoEnum(Name = "VARIANT_VLOC3_RTK_PRO")]
    VariantVloc3RtkPro = 8,
    [ProtoEnum(Name = "VARIANT_VLOC3_RTK_ML")]
    VariantVloc3RtkMl = 9,
    [ProtoEnum(Name = "VARIANT_VLOC3_RTK_DM")]
    VariantVloc3RtkDm = 10,
    [ProtoEnum(Name = "VARIANT_VLOC3_RTK_9800")]
    VariantVloc3Rtk9800 = 11,
    [ProtoEnum(Name = "VARIANT_VLOC3_RTK_5000")]
    VariantVloc3Rtk5000 = 12,
    [ProtoEnum(Name = "VARIANT_VLOC3_XLF")]
    VariantVloc3Xlf = 13,
    [ProtoEnum(Name = "VARIANT_VLOC3_6000")]
    VariantVloc36000 = 14,
    [ProtoEnum(Name = "VARIANT_VSCAN")]
    VariantVscan = 15,
    [ProtoEnum(Name = "VARIANT_VLOC3_RTK_6000")]
    VariantVloc3Rtk6000 = 16,
}

/// <summary>
/// Loudness rises with the number from VolumeOff (1) to VolumeHigh (4), so numeric comparison
/// orders the levels. VolumeUnknown (0) sorts below Off, however, and has to be excluded first.
/// </summary>
[ProtoContract]
public enum Volume
{
    [ProtoEnum(Name = "VOLUME_UNKNOWN")]
    VolumeUnknown = 0,
    [ProtoEnum(Name = "VOLUME_OFF")]
    VolumeOff = 1,
    [ProtoEnum(Name = "VOLUME_LOW")]
    VolumeLow = 2,
    [ProtoEnum(Name = "VOLUME_MEDIUM")]
    VolumeMedium = 3,
    [ProtoEnum(Name = "VOLUME_HIGH")]
    VolumeHigh = 4,
}

/// <summary>
/// Sequential values, not bit flags. WarningOverload is 4 and is not a combination of the lower
/// warnings.
/// </summary>
[ProtoContract]
public enum Warning
{
    [ProtoEnum(Name = "WARNING_UNKNOWN")]
    WarningUnknown = 0,
    [ProtoEnum(Name = "WARNING_OVERHEAD")]
    WarningOverhead = 1,
    [ProtoEnum(Name = "WARNING_SWING")]
    WarningSwing = 2,
    [ProtoEnum(Name = "WARNING_SHALLOW")]
    WarningShallow = 3,
    [ProtoEnum(Name = "WARNING_OVERLOAD")]
    WarningOverload = 4,
}

/// <summary>
/// Supervisor lockout of one configuration page, as TabBase maps it to SupervisorLock 0..2.
/// </summary>
[ProtoContract]
public enum ConfigLockout
{
    /// <summary>
    /// CfgLockoutUnlocked is 1 rather than 0, so a field left at zero reads as CfgLockoutUnknown,
    /// not unlocked.
    /// </summary>
    [ProtoEnum(Name = "CFG_LOCKOUT_UNKNOWN")]
    CfgLockoutUnknown = 0,
    [ProtoEnum(Name = "CFG_LOCKOUT_UNLOCKED")]
    CfgLockoutUnlocked = 1,
    [ProtoEnum(Name = "CFG_LOCKOUT_LEVEL1")]
    CfgLockoutLevel1 = 2,
    [ProtoEnum(Name = "CFG_LOCKOUT_LEVEL2")]
    CfgLockoutLevel2 = 3,
}

/// <summary>
/// The field types of the messages below. Only the members the program names are listed; other
/// values are cast from their numbers.
/// </summary>
[ProtoContract]
public enum GpsFix
{
    /// <summary>
    /// Each fix kind from GpsFixNone to GpsFixSimulator is one above its
    /// dorriFen.gps_fixIndicator_e counterpart. GpsFixRtk is 5 where RTK is 4, and GpsFixFloatRtk
    /// is 6 where RTK_FLOAT is 5. GpsFixUnknown (0) has no counterpart there.
    /// </summary>
    [ProtoEnum(Name = "GPS_FIX_UNKNOWN")]
    GpsFixUnknown = 0,
    [ProtoEnum(Name = "GPS_FIX_NONE")]
    GpsFixNone = 1,
    [ProtoEnum(Name = "GPS_FIX_GPS_SPS_VALID")]
    GpsFixGpsSpsValid = 2,
    [ProtoEnum(Name = "GPS_FIX_DGPS_SPS_VALID")]
    GpsFixDgpsSpsValid = 3,
    [ProtoEnum(Name = "GPS_FIX_GPS_PPS_VALID")]
    GpsFixGpsPpsValid = 4,
    [ProtoEnum(Name = "GPS_FIX_RTK")]
    GpsFixRtk = 5,
    [ProtoEnum(Name = "GPS_FIX_FLOAT_RTK")]
    GpsFixFloatRtk = 6,
    [ProtoEnum(Name = "GPS_FIX_ESTIMATED_DEAD_RECKONING")]
    GpsFixEstimatedDeadReckoning = 7,
    [ProtoEnum(Name = "GPS_FIX_MANUAL_INPUT")]
    GpsFixManualInput = 8,
    [ProtoEnum(Name = "GPS_FIX_SIMULATOR")]
    GpsFixSimulator = 9,
}

/// <summary>
/// Antenna and Antenna9800 number their members independently. Value 3 is AntennaLf1 here but
/// Antenna9800LitzRev6b in Antenna9800, so a value must be read with the enum its field declares.
/// </summary>
[ProtoContract]
public enum Antenna
{
    [ProtoEnum(Name = "ANTENNA_UNKNOWN")]
    AntennaUnknown = 0,
    [ProtoEnum(Name = "ANTENNA_LITZ")]
    AntennaLitz = 1,
    [ProtoEnum(Name = "ANTENNA_ENAMELLED")]
    AntennaEnamelled = 2,
    [ProtoEnum(Name = "ANTENNA_LF1")]
    AntennaLf1 = 3,
    [ProtoEnum(Name = "ANTENNA_RFH1")]
    AntennaRfh1 = 4,
    [ProtoEnum(Name = "ANTENNA_LF2")]
    AntennaLf2 = 5,
}

[ProtoContract]
public enum Antenna9800
{
    [ProtoEnum(Name = "ANTENNA_9800_UNKNOWN")]
    Antenna9800Unknown = 0,
    [ProtoEnum(Name = "ANTENNA_9800_LITZ")]
    Antenna9800Litz = 1,
    [ProtoEnum(Name = "ANTENNA_9800_ENAMELLED")]
    Antenna9800Enamelled = 2,
    [ProtoEnum(Name = "ANTENNA_9800_LITZ_REV6B")]
    Antenna9800LitzRev6b = 3,
}

/// <summary>
/// List is 1 and text is 2 here, whereas dorriFen.ATTRIBUTE_TYPE has ATTRIBUTE_LIST at 0 and
/// ATTRIBUTE_STRING at 1, so a direct cast shifts every value by one.
/// </summary>
[ProtoContract]
public enum AttributeType
{
    [ProtoEnum(Name = "ATTRIBUTE_UNKNOWN")]
    AttributeUnknown = 0,
    [ProtoEnum(Name = "ATTRIBUTE_LIST")]
    AttributeList = 1,
    [ProtoEnum(Name = "ATTRIBUTE_TEXT")]
    AttributeText = 2,
}

/// <summary>
/// Combinations are listed as separate values, not built from bits. OR-ing GSM (1), UMTS (3) and
/// LTE (4) gives 7, which is CellRatsUmtsLte, while the three-way combination is CellRatsGsmUmtsLte
/// at 5.
/// </summary>
[ProtoContract]
public enum CellRats
{
    [ProtoEnum(Name = "CELL_RATS_UNKNOWN")]
    CellRatsUnknown = 0,
    [ProtoEnum(Name = "CELL_RATS_GSM")]
    CellRatsGsm = 1,
    [ProtoEnum(Name = "CELL_RATS_GSM_UMTS")]
    CellRatsGsmUmts = 2,
    [ProtoEnum(Name = "CELL_RATS_UMTS")]
    CellRatsUmts = 3,
    [ProtoEnum(Name = "CELL_RATS_LTE")]
    CellRatsLte = 4,
    [ProtoEnum(Name = "CELL_RATS_GSM_UMTS_LTE")]
    CellRatsGsmUmtsLte = 5,
    [ProtoEnum(Name = "CELL_RATS_GSM_LTE")]
    CellRatsGsmLte = 6,
    [ProtoEnum(Name = "CELL_RATS_UMTS_LTE")]
    CellRatsUmtsLte = 7,
}

/// <summary>
/// This enum and those after it define only the zero member, so any nonzero value they carry has no
/// name. Enum.IsDefined returns false for such a value, and ToString returns the bare number.
/// </summary>
[ProtoContract]
public enum ActiveSound
{
    [ProtoEnum(Name = "ACTIVE_SOUND_UNKNOWN")]
    ActiveSoundUnknown = 0,
}

[ProtoContract]
public enum AutoFeatures
{
    [ProtoEnum(Name = "AUTO_FEATURES_UNKNOWN")]
    AutoFeaturesUnknown = 0,
}

[ProtoContract]
public enum Backlight
{
    [ProtoEnum(Name = "BACKLIGHT_UNKNOWN")]
    BacklightUnknown = 0,
}

[ProtoContract]
public enum BuildType
{
    [ProtoEnum(Name = "BUILD_TYPE_UNKNOWN")]
    BuildTypeUnknown = 0,
}

[ProtoContract]
public enum CamLineF
{
    [ProtoEnum(Name = "CAM_LINE_F_UNKNOWN")]
    CamLineFUnknown = 0,
}

[ProtoContract]
public enum CellAuth
{
    [ProtoEnum(Name = "CELL_AUTH_UNKNOWN")]
    CellAuthUnknown = 0,
}

[ProtoContract]
public enum CellIp
{
    [ProtoEnum(Name = "CELL_IP_UNKNOWN")]
    CellIpUnknown = 0,
}

[ProtoContract]
public enum ClassicMode
{
    [ProtoEnum(Name = "CLASSIC_MODE_UNKNOWN")]
    ClassicModeUnknown = 0,
}

[ProtoContract]
public enum CloudData
{
    [ProtoEnum(Name = "CLOUD_DATA_UNKNOWN")]
    CloudDataUnknown = 0,
}

[ProtoContract]
public enum ConfigGenerator
{
    [ProtoEnum(Name = "CONFIG_GENERATOR_UNKNOWN")]
    ConfigGeneratorUnknown = 0,
}

[ProtoContract]
public enum ConfigItem
{
    [ProtoEnum(Name = "CONFIG_ITEM_UNKNOWN")]
    ConfigItemUnknown = 0,
}

[ProtoContract]
public enum ContInfo
{
    [ProtoEnum(Name = "CONT_INFO_UNKNOWN")]
    ContInfoUnknown = 0,
}

[ProtoContract]
public enum CoordFormat
{
    [ProtoEnum(Name = "COORD_FORMAT_UNKNOWN")]
    CoordFormatUnknown = 0,
}

[ProtoContract]
public enum DistanceUnit
{
    [ProtoEnum(Name = "DISTANCE_UNIT_UNKNOWN")]
    DistanceUnitUnknown = 0,
}

[ProtoContract]
public enum DMCurrent
{
    [ProtoEnum(Name = "DM_CURRENT_UNKNOWN")]
    DmCurrentUnknown = 0,
}

[ProtoContract]
public enum DMFrequency
{
    [ProtoEnum(Name = "DM_FREQUENCY_UNKNOWN")]
    DmFrequencyUnknown = 0,
}

[ProtoContract]
public enum DMSimultaneous
{
    [ProtoEnum(Name = "DM_SIMULTANEOUS_UNKNOWN")]
    DmSimultaneousUnknown = 0,
}

[ProtoContract]
public enum DMWarning
{
    [ProtoEnum(Name = "DM_WARNING_UNKNOWN")]
    DmWarningUnknown = 0,
}

[ProtoContract]
public enum ErrorCode
{
    [ProtoEnum(Name = "ERROR_CODE_UNKNOWN")]
    ErrorCodeUnknown = 0,
}

[ProtoContract]
public enum GnssDevice
{
    [ProtoEnum(Name = "GNSS_DEVICE_UNKNOWN")]
    GnssDeviceUnknown = 0,
}

[ProtoContract]
public enum GpsSrc
{
    [ProtoEnum(Name = "GPS_SRC_UNKNOWN")]
    GpsSrcUnknown = 0,
}

[ProtoContract]
public enum Language
{
    [ProtoEnum(Name = "LANGUAGE_UNKNOWN")]
    LanguageUnknown = 0,
}
