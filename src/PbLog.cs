/*
 * Defines a flat protocol-buffer record of one locate log entry for protobuf-net. It starts with
 * the same four header tags as PbAFrame and PbST, then gives each of these its own numbered field:
 * instrument settings, measurements, orientation, GPS fix details and paired warning flags. The
 * nested enums are a shared vocabulary: PbAFrame.AFrame types its View, DetectorMode,
 * FilterBandwidth, DirectionMethod and Direction with them. Changing a value here therefore
 * changes what both records mean. Each enum reserves 0 for an Unknown member, which is what a
 * field reads back as when a payload leaves it out. Only the tag and enum numbers reach the wire;
 * the Name strings label the schema.
 */
using MyLocator3;

[global::ProtoBuf.ProtoContract()]
public class PbLog : global::ProtoBuf.IExtensible
{
    /// <summary>
    /// Keeps any field with an undeclared tag, so reading a log that carries extra fields and
    /// writing it back does not drop them.
    /// </summary>
    private global::ProtoBuf.IExtension __pbn__extensionData;

    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

    [global::ProtoBuf.ProtoMember(1, Name = @"survey_id")]
    public ulong SurveyId { get; set; }

    [global::ProtoBuf.ProtoMember(2, Name = @"created")]
    public ulong Created { get; set; }

    [global::ProtoBuf.ProtoMember(3, Name = @"log_number")]
    public uint LogNumber { get; set; }

    [global::ProtoBuf.ProtoMember(4, Name = @"log_type")]
    public PbHeader.LogType LogType { get; set; }

    /// <summary>
    /// Tags 5 to 7, and several later tags, carry no Name, so their schema names follow the
    /// lower-case property names. Renaming these properties therefore renames the schema fields,
    /// while renumbering a tag stops existing logs from decoding into it.
    /// </summary>
    [global::ProtoBuf.ProtoMember(5)]
    public LocateView locate_view { get; set; }
    [global::ProtoBuf.ProtoMember(6)]
    public BargraphMode bargraph_mode { get; set; }
    [global::ProtoBuf.ProtoMember(7)]
    public LocateTarget locate_target { get; set; }

    /// <summary>
    /// FrequencyHz is a uint, so only whole hertz from 0 up to about 4.29 billion can be stored.
    /// </summary>
    [global::ProtoBuf.ProtoMember(8, Name = @"frequency_hz")]
    public uint FrequencyHz { get; set; }

    [global::ProtoBuf.ProtoMember(9)]
    public DetectorMode detector_mode { get; set; }
    [global::ProtoBuf.ProtoMember(10)]
    public FilterBandwidth filter_bandwidth { get; set; }
    [global::ProtoBuf.ProtoMember(11)]
    public DirectionMethod direction_method { get; set; }
    /// <summary>
    /// AngleCompensation has no counterpart in AFrame, and the two records number their shared
    /// settings differently: freq_LO_tracking is tag 13 here but tag 9 in AFrame. Values cannot be
    /// copied between the two by tag number.
    /// </summary>
    [global::ProtoBuf.ProtoMember(12, Name = @"angle_compensation")]
    public AngleCompType AngleCompensation { get; set; }
    [global::ProtoBuf.ProtoMember(13, Name = @"freq_LO_tracking")]
    public bool freqLOtracking { get; set; }
    [global::ProtoBuf.ProtoMember(14, Name = @"freq_fault_find")]
    public bool FreqFaultFind { get; set; }
    [global::ProtoBuf.ProtoMember(15, Name = @"freq_auto_hardware_gain")]
    public bool FreqAutoHardwareGain { get; set; }
    /// <summary>
    /// The three depth flags are separate booleans, so any combination, including all three at
    /// once, can be recorded alongside DepthMetres.
    /// </summary>
    [global::ProtoBuf.ProtoMember(16, Name = @"depth_noisy")]
    public bool DepthNoisy { get; set; }
    [global::ProtoBuf.ProtoMember(17, Name = @"depth_over_range")]
    public bool DepthOverRange { get; set; }
    [global::ProtoBuf.ProtoMember(18, Name = @"depth_centreline_error")]
    public bool DepthCentrelineError { get; set; }

    /// <summary>
    /// Distances and current are plain floats in the units their names state, with no scaling or
    /// conversion applied in this class.
    /// </summary>
    [global::ProtoBuf.ProtoMember(19, Name = @"depth_metres")]
    public float DepthMetres { get; set; }

    [global::ProtoBuf.ProtoMember(20, Name = @"offset_metres")]
    public float OffsetMetres { get; set; }

    [global::ProtoBuf.ProtoMember(21, Name = @"current_amperes")]
    public float CurrentAmperes { get; set; }

    /// <summary>
    /// Orientation angles are stored in radians, not degrees; for example, a compass heading of 90
    /// degrees is about 1.5708 here.
    /// </summary>
    [global::ProtoBuf.ProtoMember(22, Name = @"pitch_radians")]
    public float PitchRadians { get; set; }

    [global::ProtoBuf.ProtoMember(23, Name = @"roll_radians")]
    public float RollRadians { get; set; }

    [global::ProtoBuf.ProtoMember(24, Name = @"compass_radians")]
    public float CompassRadians { get; set; }

    [global::ProtoBuf.ProtoMember(25)]
    public Direction direction { get; set; }

    /// <summary>
    /// GainDecibel is a signed int, so negative gains are allowed. It is written as a plain varint,
    /// where any negative value takes ten bytes, unlike the ZigZag fields further down.
    /// </summary>
    [global::ProtoBuf.ProtoMember(26, Name = @"gain_decibel")]
    public int GainDecibel { get; set; }

    /// <summary>
    /// BargraphPercent is a float while BatteryPercent is a uint, so only the bar graph can hold a
    /// fractional percentage such as 42.5.
    /// </summary>
    [global::ProtoBuf.ProtoMember(27, Name = @"bargraph_percent")]
    public float BargraphPercent { get; set; }

    [global::ProtoBuf.ProtoMember(28, Name = @"battery_percent")]
    public uint BatteryPercent { get; set; }

    [global::ProtoBuf.ProtoMember(29, Name = @"vector_separation_metres")]
    public float VectorSeparationMetres { get; set; }

    [global::ProtoBuf.ProtoMember(30)]
    public GpsSource gps_source { get; set; }
    /// <summary>
    /// GpsValid, GpsFix, FixDimension and gps_mode are independent fields, and nothing in this
    /// class keeps them consistent. A record may, for instance, carry GpsValid false alongside
    /// non-zero coordinates.
    /// </summary>
    [global::ProtoBuf.ProtoMember(31, Name = @"gps_valid")]
    public bool GpsValid { get; set; }

    [global::ProtoBuf.ProtoMember(32, Name = @"gps_time")]
    public ulong GpsTime { get; set; }

    /// <summary>
    /// Latitude and Longitude are doubles, with about 15 to 16 significant digits, while the other
    /// GPS quantities are floats with about 7.
    /// </summary>
    [global::ProtoBuf.ProtoMember(33, Name = @"latitude")]
    public double Latitude { get; set; }

    [global::ProtoBuf.ProtoMember(34, Name = @"longitude")]
    public double Longitude { get; set; }

    [global::ProtoBuf.ProtoMember(35, Name = @"gps_fix")]
    public GpsFix GpsFix { get; set; }

    [global::ProtoBuf.ProtoMember(36, Name = @"satellites_used")]
    public uint SatellitesUsed { get; set; }

    /// <summary>
    /// Pdop, Hdop and Vdop are floats. A stored zero looks the same as a field absent from the
    /// payload, since both read back as 0.
    /// </summary>
    [global::ProtoBuf.ProtoMember(37, Name = @"pdop")]
    public float Pdop { get; set; }

    [global::ProtoBuf.ProtoMember(38, Name = @"hdop")]
    public float Hdop { get; set; }

    [global::ProtoBuf.ProtoMember(39, Name = @"vdop")]
    public float Vdop { get; set; }

    [global::ProtoBuf.ProtoMember(40, Name = @"altitude_msl_metres")]
    public float AltitudeMslMetres { get; set; }

    [global::ProtoBuf.ProtoMember(41, Name = @"geoid_separation_metres")]
    public float GeoidSeparationMetres { get; set; }

    [global::ProtoBuf.ProtoMember(42)]
    public GpsMode gps_mode { get; set; }
    [global::ProtoBuf.ProtoMember(43, Name = @"auto_mode")]
    public bool AutoMode { get; set; }

    [global::ProtoBuf.ProtoMember(44, Name = @"fix_dimension")]
    public GpsFixD FixDimension { get; set; }

    /// <summary>
    /// AgeDiffDataSeconds is a float, so fractional seconds are kept; DiffRefStationId is an
    /// unsigned whole number.
    /// </summary>
    [global::ProtoBuf.ProtoMember(45, Name = @"age_diff_data_seconds")]
    public float AgeDiffDataSeconds { get; set; }

    [global::ProtoBuf.ProtoMember(46, Name = @"diff_ref_station_id")]
    public uint DiffRefStationId { get; set; }

    [global::ProtoBuf.ProtoMember(47, Name = @"sd_latitude_metres")]
    public float SdLatitudeMetres { get; set; }

    [global::ProtoBuf.ProtoMember(48, Name = @"sd_longitude_metres")]
    public float SdLongitudeMetres { get; set; }

    [global::ProtoBuf.ProtoMember(49, Name = @"sd_altitude_metres")]
    public float SdAltitudeMetres { get; set; }

    /// <summary>
    /// ZigZag maps a signed value n to (n &lt;&lt; 1) ^ (n &gt;&gt; 63) before varint encoding, so
    /// small magnitudes of either sign stay short: -1 becomes 1, 1 becomes 2 and -3 becomes 5, each
    /// one byte. Switching a field to or from ZigZag changes its wire form, so logs written one way
    /// decode to wrong values when read the other way.
    /// </summary>
    [global::ProtoBuf.ProtoMember(50, Name = @"rtk_ref_station_x", DataFormat = global::ProtoBuf.DataFormat.ZigZag)]
    public long RtkRefStationX { get; set; }

    [global::ProtoBuf.ProtoMember(51, Name = @"rtk_ref_station_y", DataFormat = global::ProtoBuf.DataFormat.ZigZag)]
    public long RtkRefStationY { get; set; }

    [global::ProtoBuf.ProtoMember(52, Name = @"rtk_ref_station_z", DataFormat = global::ProtoBuf.DataFormat.ZigZag)]
    public long RtkRefStationZ { get; set; }
    /// <summary>
    /// Warnings come in enabled/active pairs on consecutive tags, from 53/54 to 59/60. The two
    /// flags are independent, so nothing here stops a warning from being active while its enabled
    /// flag is false.
    /// </summary>
    [global::ProtoBuf.ProtoMember(53, Name = @"warn_overhead_cable_enabled")]
    public bool WarnOverheadCableEnabled { get; set; }
    [global::ProtoBuf.ProtoMember(54, Name = @"warn_overhead_cable_active")]
    public bool WarnOverheadCableActive { get; set; }
    [global::ProtoBuf.ProtoMember(55, Name = @"warn_swing_enabled")]
    public bool WarnSwingEnabled { get; set; }
    [global::ProtoBuf.ProtoMember(56, Name = @"warn_swing_active")]
    public bool WarnSwingActive { get; set; }
    [global::ProtoBuf.ProtoMember(57, Name = @"warn_shallow_enabled")]
    public bool WarnShallowEnabled { get; set; }
    [global::ProtoBuf.ProtoMember(58, Name = @"warn_shallow_active")]
    public bool WarnShallowActive { get; set; }
    [global::ProtoBuf.ProtoMember(59, Name = @"warn_overload_enabled")]
    public bool WarnOverloadEnabled { get; set; }
    [global::ProtoBuf.ProtoMember(60, Name = @"warn_overload_active")]
    public bool WarnOverloadActive { get; set; }

    /// <summary>
    /// Enum member numbers are the values written to the wire, so members may be renamed but must
    /// keep their numbers for saved logs to decode the same. Within this file, AngleCompType is
    /// used only by AngleCompensation at tag 12.
    /// </summary>
    [global::ProtoBuf.ProtoContract()]
    public enum AngleCompType
    {
        [global::ProtoBuf.ProtoEnum(Name = @"ANGLE_COMP_UNKNOWN")]
        AngleCompUnknown = 0,
        [global::ProtoBuf.ProtoEnum(Name = @"ANGLE_COMP_OFF")]
        AngleCompOff = 1,
        [global::ProtoBuf.ProtoEnum(Name = @"ANGLE_COMP_FIXED")]
        AngleCompFixed = 2,
        [global::ProtoBuf.ProtoEnum(Name = @"ANGLE_COMP_DYNAMIC")]
        AngleCompDynamic = 3
    }

    /// <summary>
    /// BargraphMode is used by bargraph_mode at tag 6. AFrame has no bar-graph field, so this
    /// setting exists only in PbLog records.
    /// </summary>
    [global::ProtoBuf.ProtoContract()]
    public enum BargraphMode
    {
        [global::ProtoBuf.ProtoEnum(Name = @"BARGRAPH_UNKNOWN")] BargraphUnknown = 0,
        [global::ProtoBuf.ProtoEnum(Name = @"BARGRAPH_PEAK")] BargraphPeak = 1,
        [global::ProtoBuf.ProtoEnum(Name = @"BARGRAPH_PEAK_ARROWS")] BargraphPeakArrows = 2,
        [global::ProtoBuf.ProtoEnum(Name = @"BARGRAPH_NULL")] BargraphNull = 3,
        [global::ProtoBuf.ProtoEnum(Name = @"BARGRAPH_PEAK_WIDE")] BargraphPeakWide = 4,
        [global::ProtoBuf.ProtoEnum(Name = @"BARGRAPH_DELTA_NULL")] BargraphDeltaNull = 5,
        [global::ProtoBuf.ProtoEnum(Name = @"BARGRAPH_OMNI_PEAK")] BargraphOmniPeak = 6,
        [global::ProtoBuf.ProtoEnum(Name = @"BARGRAPH_OMNI_PEAK_WIDE")] BargraphOmniPeakWide = 7,
        [global::ProtoBuf.ProtoEnum(Name = @"BARGRAPH_9800_LR_AUTO")] Bargraph9800LrAuto = 8,
        [global::ProtoBuf.ProtoEnum(Name = @"BARGRAPH_9800_LR_MANUAL")] Bargraph9800LrManual = 9,
        [global::ProtoBuf.ProtoEnum(Name = @"BARGRAPH_NONE")] BargraphNone = 10,
        [global::ProtoBuf.ProtoEnum(Name = @"BARGRAPH_PEAK_WIDE_ARROWS")] BargraphPeakWideArrows = 11
    }

    /// <summary>
    /// DetectorMode is shared: it types detector_mode at tag 9 here and DetectorMode at tag 3 in
    /// AFrame.
    /// </summary>
    [global::ProtoBuf.ProtoContract()]
    public enum DetectorMode
    {
        [global::ProtoBuf.ProtoEnum(Name = @"DETECTOR_MODE_UNKNOWN")]
        DetectorModeUnknown = 0,
        [global::ProtoBuf.ProtoEnum(Name = @"DETECTOR_MODE_POWER")]
        DetectorModePower = 1,
        [global::ProtoBuf.ProtoEnum(Name = @"DETECTOR_MODE_RADIO")]
        DetectorModeRadio = 2,
        [global::ProtoBuf.ProtoEnum(Name = @"DETECTOR_MODE_ACTIVE")]
        DetectorModeActive = 3
    }

    /// <summary>
    /// Direction types both direction at tag 25 here and AFrame's Direction at tag 13, so adding a
    /// member affects both records.
    /// </summary>
    [global::ProtoBuf.ProtoContract()]
    public enum Direction
    {
        [global::ProtoBuf.ProtoEnum(Name = @"DIRECTION_UNKNOWN")]
        DirectionUnknown = 0,
        [global::ProtoBuf.ProtoEnum(Name = @"DIRECTION_FORWARDS")]
        DirectionForwards = 1,
        [global::ProtoBuf.ProtoEnum(Name = @"DIRECTION_BACKWARDS")]
        DirectionBackwards = 2
    }

    /// <summary>
    /// DirectionMethod is used by direction_method at tag 11 here and by AFrame's DirectionMethod
    /// at tag 5.
    /// </summary>
    [global::ProtoBuf.ProtoContract()]
    public enum DirectionMethod
    {
        [global::ProtoBuf.ProtoEnum(Name = @"DIRECTION_METHOD_UNKNOWN")]
        DirectionMethodUnknown = 0,
        [global::ProtoBuf.ProtoEnum(Name = @"DIRECTION_METHOD_NONE")]
        DirectionMethodNone = 1,
        [global::ProtoBuf.ProtoEnum(Name = @"DIRECTION_METHOD_SD1")]
        DirectionMethodSd1 = 2,
        [global::ProtoBuf.ProtoEnum(Name = @"DIRECTION_METHOD_SD2")]
        DirectionMethodSd2 = 3,
        [global::ProtoBuf.ProtoEnum(Name = @"DIRECTION_METHOD_SIS")]
        DirectionMethodSis = 4,
        [global::ProtoBuf.ProtoEnum(Name = @"DIRECTION_METHOD_8KFF")]
        DirectionMethod8kff = 5,
        [global::ProtoBuf.ProtoEnum(Name = @"DIRECTION_METHOD_LFFF")]
        DirectionMethodLfff = 6
    }

    /// <summary>
    /// FilterBandwidth member numbers do not follow width order: BandwidthExtraWide is 4, after
    /// BandwidthNarrow at 3.
    /// </summary>
    [global::ProtoBuf.ProtoContract()]
    public enum FilterBandwidth
    {
        [global::ProtoBuf.ProtoEnum(Name = @"BANDWIDTH_UNKNOWN")]
        BandwidthUnknown = 0,
        [global::ProtoBuf.ProtoEnum(Name = @"BANDWIDTH_WIDE")]
        BandwidthWide = 1,
        [global::ProtoBuf.ProtoEnum(Name = @"BANDWIDTH_MEDIUM")]
        BandwidthMedium = 2,
        [global::ProtoBuf.ProtoEnum(Name = @"BANDWIDTH_NARROW")]
        BandwidthNarrow = 3,
        [global::ProtoBuf.ProtoEnum(Name = @"BANDWIDTH_EXTRA_WIDE")]
        BandwidthExtraWide = 4
    }

    /// <summary>
    /// GpsFixD types FixDimension at tag 44. Its 2D and 3D members have the values 2 and 3.
    /// </summary>
    [global::ProtoBuf.ProtoContract()]
    public enum GpsFixD
    {
        [global::ProtoBuf.ProtoEnum(Name = @"GPS_FIXD_UNKNOWN")]
        GpsFixdUnknown = 0,
        [global::ProtoBuf.ProtoEnum(Name = @"GPS_FIXD_NOT_AVAILABLE")]
        GpsFixdNotAvailable = 1,
        [global::ProtoBuf.ProtoEnum(Name = @"GPS_FIXD_2D")]
        GpsFixd2d = 2,
        [global::ProtoBuf.ProtoEnum(Name = @"GPS_FIXD_3D")]
        GpsFixd3d = 3
    }

    /// <summary>
    /// GpsMode has ten members numbered 0 to 9 with no gaps. A value outside that range has no
    /// named member here.
    /// </summary>
    [global::ProtoBuf.ProtoContract()]
    public enum GpsMode
    {
        [global::ProtoBuf.ProtoEnum(Name = @"GPS_MODE_UNKNOWN")]
        GpsModeUnknown = 0,
        [global::ProtoBuf.ProtoEnum(Name = @"GPS_MODE_AUTONOMOUS")]
        GpsModeAutonomous = 1,
        [global::ProtoBuf.ProtoEnum(Name = @"GPS_MODE_DIFFERENTIAL")]
        GpsModeDifferential = 2,
        [global::ProtoBuf.ProtoEnum(Name = @"GPS_MODE_ESTIMATED_DEAD_RECKONING")]
        GpsModeEstimatedDeadReckoning = 3,
        [global::ProtoBuf.ProtoEnum(Name = @"GPS_MODE_MANUAL_INPUT")]
        GpsModeManualInput = 4,
        [global::ProtoBuf.ProtoEnum(Name = @"GPS_MODE_SIMULATOR")]
        GpsModeSimulator = 5,
        [global::ProtoBuf.ProtoEnum(Name = @"GPS_MODE_NO_FIX")]
        GpsModeNoFix = 6,
        [global::ProtoBuf.ProtoEnum(Name = @"GPS_MODE_FLOAT_RTK")]
        GpsModeFloatRtk = 7,
        [global::ProtoBuf.ProtoEnum(Name = @"GPS_MODE_PRECISE")]
        GpsModePrecise = 8,
        [global::ProtoBuf.ProtoEnum(Name = @"GPS_MODE_RTK")]
        GpsModeRtk = 9
    }

    /// <summary>
    /// GpsSource types gps_source at tag 30.
    /// </summary>
    [global::ProtoBuf.ProtoContract()]
    public enum GpsSource
    {
        [global::ProtoBuf.ProtoEnum(Name = @"GPS_SOURCE_UNKNOWN")]
        GpsSourceUnknown = 0,
        [global::ProtoBuf.ProtoEnum(Name = @"GPS_SOURCE_INTERNAL")]
        GpsSourceInternal = 1,
        [global::ProtoBuf.ProtoEnum(Name = @"GPS_SOURCE_BLUETOOTH")]
        GpsSourceBluetooth = 2
    }

    /// <summary>
    /// LocateTarget types locate_target at tag 7.
    /// </summary>
    [global::ProtoBuf.ProtoContract()]
    public enum LocateTarget
    {
        [global::ProtoBuf.ProtoEnum(Name = @"TARGET_UNKNOWN")]
        TargetUnknown = 0,
        [global::ProtoBuf.ProtoEnum(Name = @"TARGET_LINE")]
        TargetLine = 1,
        [global::ProtoBuf.ProtoEnum(Name = @"TARGET_SONDE")]
        TargetSonde = 2
    }

    /// <summary>
    /// LocateView is shared: PbLog stores it at tag 5 as locate_view, and AFrame stores it at tag 1
    /// as View. ViewAFrame is 8, and the members run from 0 to 15 with no gaps.
    /// </summary>
    [global::ProtoBuf.ProtoContract()]
    public enum LocateView
    {
        [global::ProtoBuf.ProtoEnum(Name = @"VIEW_UNKNOWN")]
        ViewUnknown = 0,
        [global::ProtoBuf.ProtoEnum(Name = @"VIEW_VECTOR")]
        ViewVector = 1,
        [global::ProtoBuf.ProtoEnum(Name = @"VIEW_TRANS_GRAPH")]
        ViewTransGraph = 2,
        [global::ProtoBuf.ProtoEnum(Name = @"VIEW_PLAN")]
        ViewPlan = 3,
        [global::ProtoBuf.ProtoEnum(Name = @"VIEW_CLASSIC")]
        ViewClassic = 4,
        [global::ProtoBuf.ProtoEnum(Name = @"VIEW_SONDE")]
        ViewSonde = 5,
        [global::ProtoBuf.ProtoEnum(Name = @"VIEW_9800_LEFT_RIGHT")]
        View9800LeftRight = 6,
        [global::ProtoBuf.ProtoEnum(Name = @"VIEW_9800_BAR_GRAPH")]
        View9800BarGraph = 7,
        [global::ProtoBuf.ProtoEnum(Name = @"VIEW_A_FRAME")]
        ViewAFrame = 8,
        [global::ProtoBuf.ProtoEnum(Name = @"VIEW_STETHOSCOPE")]
        ViewStethoscope = 9,
        [global::ProtoBuf.ProtoEnum(Name = @"VIEW_ML_DUAL")] ViewMlDual = 10,
        [global::ProtoBuf.ProtoEnum(Name = @"VIEW_ML_DEDICATED")]
        ViewMlDedicated = 11,
        [global::ProtoBuf.ProtoEnum(Name = @"VIEW_DM")]
        ViewDm = 12,
        [global::ProtoBuf.ProtoEnum(Name = @"VIEW_CLASSIC_PRO_ON_5000")]
        ViewClassicProOn5000 = 13,
        [global::ProtoBuf.ProtoEnum(Name = @"VIEW_CLAMP")]
        ViewClamp = 14,
        [global::ProtoBuf.ProtoEnum(Name = @"VIEW_VECTORBAR")]
        ViewVectorbar = 15,
    }
}
