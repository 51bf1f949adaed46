/*
 * Defines three protobuf contracts that share one header layout: survey_id, created, log_number
 * and log_type sit at tags 1 to 4 in each, and the payload starts at tag 5. PbDelete carries one
 * nested Delete message, PbDft a repeated list of frequency and gain pairs, and PbDM a nested Dm
 * reading plus GPS, warnings and feature messages. Every class, nested ones included, implements
 * IExtensible, so unknown fields survive a read followed by a write. The tag numbers, not the
 * property names or their order, define the wire format, so they must stay fixed for stored data
 * to keep decoding.
 */
using MyLocator3;

#pragma warning disable CS1591, CS0612, CS3021, IDE1006

[global::ProtoBuf.ProtoContract()]
public class PbDelete : global::ProtoBuf.IExtensible
{
    /// <summary>
    /// Store for unrecognized fields, created lazily: GetExtensionObject below allocates it only
    /// when createIfMissing is true and otherwise returns whatever is already held.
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
    /// No Name is given, so the member name delete stands as the field name. The message is null
    /// after reading data that lacks tag 5.
    /// </summary>
    [global::ProtoBuf.ProtoMember(5)]
    public Delete delete { get; set; }

    /// <summary>
    /// Repeats log_type, created and log_number, but at tags 1, 2 and 3 instead of the outer 4, 2
    /// and 3. Code copying between the two sets must map by property, not by tag number.
    /// </summary>
    [global::ProtoBuf.ProtoContract()]
    public class Delete : global::ProtoBuf.IExtensible
    {
        private global::ProtoBuf.IExtension __pbn__extensionData;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

        [global::ProtoBuf.ProtoMember(1, Name = @"log_type")]
        public PbHeader.LogType LogType { get; set; }

        [global::ProtoBuf.ProtoMember(2, Name = @"created")]
        public ulong Created { get; set; }

        [global::ProtoBuf.ProtoMember(3, Name = @"log_number")]
        public uint LogNumber { get; set; }

    }
}
#pragma warning restore CS1591, CS0612, CS3021, IDE1006

#pragma warning disable CS1591, CS0612, CS3021, IDE1006

[global::ProtoBuf.ProtoContract()]
public class PbDft : global::ProtoBuf.IExtensible
{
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
    /// Repeated field: every tag-5 entry on the wire becomes one list element, in order. The list
    /// is get-only and created up front, so it is empty rather than null when no entries are
    /// present, and reading appends to it.
    /// </summary>
    [global::ProtoBuf.ProtoMember(5, Name = @"dft")]
    public global::System.Collections.Generic.List<Dft> Dfts { get; } = new global::System.Collections.Generic.List<Dft>();

    /// <summary>
    /// The contract name DFT differs from the class name Dft. Only the name shown in schemas
    /// changes; the encoding goes by tag.
    /// </summary>
    [global::ProtoBuf.ProtoContract(Name = @"DFT")]
    public class Dft : global::ProtoBuf.IExtensible
    {
        private global::ProtoBuf.IExtension __pbn__extensionData;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

        [global::ProtoBuf.ProtoMember(1, Name = @"frequency_hz")]
        public uint FrequencyHz { get; set; }

        [global::ProtoBuf.ProtoMember(2, Name = @"gain_decibel")]
        public int GainDecibel { get; set; }

    }
}
#pragma warning restore CS1591, CS0612, CS3021, IDE1006

#pragma warning disable CS1591, CS0612, CS3021, IDE1006

[global::ProtoBuf.ProtoContract()]
public class PbDM : global::ProtoBuf.IExtensible
{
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
    /// Nested reading. Like Gps, Warnings and Feature at tags 6 to 8, it stays null when its tag is
    /// absent from the data.
    /// </summary>
    [global::ProtoBuf.ProtoMember(5)]
    public Dm dm { get; set; }

    [global::ProtoBuf.ProtoMember(6, Name = @"gps")]
    public PbLog2.Gps Gps { get; set; }

    [global::ProtoBuf.ProtoMember(7, Name = @"warnings")]
    public PbLog2.Warnings Warnings { get; set; }

    [global::ProtoBuf.ProtoMember(8, Name = @"feature")]
    public PbLog2.Feature Feature { get; set; }

    /// <summary>
    /// One reading of 31 fields, with tags running from 1 to 31 without gaps, so a new field needs
    /// tag 32 or above to avoid colliding with an existing one.
    /// </summary>
    [global::ProtoBuf.ProtoContract(Name = @"DM")]
    public class Dm : global::ProtoBuf.IExtensible
    {
        private global::ProtoBuf.IExtension __pbn__extensionData;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

        [global::ProtoBuf.ProtoMember(1, Name = @"view")]
        public PbLog.LocateView View { get; set; }

        [global::ProtoBuf.ProtoMember(2, Name = @"bargraph_mode")]
        public PbLog.BargraphMode BargraphMode { get; set; }

        [global::ProtoBuf.ProtoMember(3, Name = @"frequency_hz")]
        public uint FrequencyHz { get; set; }

        [global::ProtoBuf.ProtoMember(4, Name = @"detector_mode")]
        public PbLog.DetectorMode DetectorMode { get; set; }

        [global::ProtoBuf.ProtoMember(5, Name = @"filter_bandwidth")]
        public PbLog.FilterBandwidth FilterBandwidth { get; set; }

        [global::ProtoBuf.ProtoMember(6, Name = @"direction_method")]
        public PbLog.DirectionMethod DirectionMethod { get; set; }

        [global::ProtoBuf.ProtoMember(7, Name = @"angle_compensation")]
        public PbLog.AngleCompType AngleCompensation { get; set; }

        /// <summary>
        /// The property name freqLOtracking breaks the casing of its neighbours. Only tag 8 matters
        /// on the wire, so renaming the property would not change the encoding.
        /// </summary>
        [global::ProtoBuf.ProtoMember(8, Name = @"freq_LO_tracking")]
        public bool freqLOtracking { get; set; }

        [global::ProtoBuf.ProtoMember(9, Name = @"freq_fault_find")]
        public bool FreqFaultFind { get; set; }

        [global::ProtoBuf.ProtoMember(10, Name = @"freq_auto_hardware_gain")]
        public bool FreqAutoHardwareGain { get; set; }

        [global::ProtoBuf.ProtoMember(11, Name = @"depth_noisy")]
        public bool DepthNoisy { get; set; }

        [global::ProtoBuf.ProtoMember(12, Name = @"depth_over_range")]
        public bool DepthOverRange { get; set; }

        [global::ProtoBuf.ProtoMember(13, Name = @"depth_centreline_error")]
        public bool DepthCentrelineError { get; set; }

        [global::ProtoBuf.ProtoMember(14, Name = @"dm_foot_attached")]
        public bool DmFootAttached { get; set; }

        [global::ProtoBuf.ProtoMember(15, Name = @"depth_metres")]
        public float DepthMetres { get; set; }

        [global::ProtoBuf.ProtoMember(16, Name = @"offset_metres")]
        public float OffsetMetres { get; set; }

        [global::ProtoBuf.ProtoMember(17, Name = @"current_amperes")]
        public float CurrentAmperes { get; set; }

        [global::ProtoBuf.ProtoMember(18, Name = @"dm_current_amperes")]
        public float DmCurrentAmperes { get; set; }

        /// <summary>
        /// Separate from Direction at tag 26, though both use PbLog.Direction. The two values
        /// travel under different tags and are never merged here.
        /// </summary>
        [global::ProtoBuf.ProtoMember(19, Name = @"dm_direction")]
        public PbLog.Direction DmDirection { get; set; }

        /// <summary>
        /// Uses the nested Frequency enum rather than a PbLog type. When tag 20 is missing, the
        /// property keeps the enum's zero value, DmFrequencyUnknown.
        /// </summary>
        [global::ProtoBuf.ProtoMember(20, Name = @"dm_frequency")]
        public Frequency DmFrequency { get; set; }

        [global::ProtoBuf.ProtoMember(21, Name = @"distance_total_metres")]
        public float DistanceTotalMetres { get; set; }

        [global::ProtoBuf.ProtoMember(22, Name = @"distance_delta_metres")]
        public float DistanceDeltaMetres { get; set; }

        [global::ProtoBuf.ProtoMember(23, Name = @"pitch_radians")]
        public float PitchRadians { get; set; }

        [global::ProtoBuf.ProtoMember(24, Name = @"roll_radians")]
        public float RollRadians { get; set; }

        [global::ProtoBuf.ProtoMember(25, Name = @"compass_radians")]
        public float CompassRadians { get; set; }

        [global::ProtoBuf.ProtoMember(26, Name = @"direction")]
        public PbLog.Direction Direction { get; set; }

        [global::ProtoBuf.ProtoMember(27, Name = @"gain_decibel")]
        public int GainDecibel { get; set; }

        [global::ProtoBuf.ProtoMember(28, Name = @"bargraph_percent")]
        public float BargraphPercent { get; set; }

        [global::ProtoBuf.ProtoMember(29, Name = @"battery_percent")]
        public uint BatteryPercent { get; set; }

        [global::ProtoBuf.ProtoMember(30, Name = @"vector_separation_metres")]
        public float VectorSeparationMetres { get; set; }

        [global::ProtoBuf.ProtoMember(31, Name = @"pipe_diameter_metres")]
        public float PipeDiameterMetres { get; set; }

        /// <summary>
        /// Zero is kept for the unknown case, so an unset or absent value maps to it. A new member
        /// needs a value above 4 to keep existing numbers decoding to the same names.
        /// </summary>
        [global::ProtoBuf.ProtoContract()]
        public enum Frequency
        {
            [global::ProtoBuf.ProtoEnum(Name = @"DM_FREQUENCY_UNKNOWN")]
            DmFrequencyUnknown = 0,
            [global::ProtoBuf.ProtoEnum(Name = @"DM_FREQUENCY_3_6_HZ")]
            DmFrequency36Hz = 1,
            [global::ProtoBuf.ProtoEnum(Name = @"DM_FREQUENCY_4_8_HZ")]
            DmFrequency48Hz = 2,
            [global::ProtoBuf.ProtoEnum(Name = @"DM_FREQUENCY_3_HZ")]
            DmFrequency3Hz = 3,
            [global::ProtoBuf.ProtoEnum(Name = @"DM_FREQUENCY_4_HZ")]
            DmFrequency4Hz = 4,
        }

    }
}
#pragma warning restore CS1591, CS0612, CS3021, IDE1006
