/*
 * Defines one protocol-buffer log record for the A-frame view, which protobuf-net reads and
 * writes. Tags 1 to 4 hold the same header fields, under the same numbers, as in PbLog and PbST.
 * Tag 5 holds a nested AFrame whose settings reuse PbLog's nested enums. Nothing here creates
 * nested objects, so a_frame, Gps, Warnings and Feature stay null until they are assigned or read
 * from a payload that contains them.
 */
using MyLocator3;

[global::ProtoBuf.ProtoContract()]
public class PbAFrame : global::ProtoBuf.IExtensible
{
    /// <summary>
    /// Holds any field whose tag number this contract does not declare, so that field survives a
    /// read-then-write round trip. GetExtensionObject creates this store only when createIfMissing
    /// is true.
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
    /// No Name is given, so the schema name is the property name a_frame. Tag 5 is what goes on the
    /// wire, and it must stay fixed for existing logs to decode.
    /// </summary>
    [global::ProtoBuf.ProtoMember(5)]
    public AFrame a_frame { get; set; }

    [global::ProtoBuf.ProtoMember(6, Name = @"gps")]
    public PbLog2.Gps Gps { get; set; }

    [global::ProtoBuf.ProtoMember(7, Name = @"warnings")]
    public PbLog2.Warnings Warnings { get; set; }

    [global::ProtoBuf.ProtoMember(8, Name = @"feature")]
    public PbLog2.Feature Feature { get; set; }

    [global::ProtoBuf.ProtoContract(Name = @"AFrame")]
    public class AFrame : global::ProtoBuf.IExtensible
    {
        private global::ProtoBuf.IExtension __pbn__extensionData;

        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

        [global::ProtoBuf.ProtoMember(1, Name = @"view")]
        public PbLog.LocateView View { get; set; }

        [global::ProtoBuf.ProtoMember(2, Name = @"frequency_hz")]
        public uint FrequencyHz { get; set; }

        [global::ProtoBuf.ProtoMember(3, Name = @"detector_mode")]
        public PbLog.DetectorMode DetectorMode { get; set; }

        [global::ProtoBuf.ProtoMember(4, Name = @"filter_bandwidth")]
        public PbLog.FilterBandwidth FilterBandwidth { get; set; }

        [global::ProtoBuf.ProtoMember(5, Name = @"direction_method")]
        public PbLog.DirectionMethod DirectionMethod { get; set; }

        /// <summary>
        /// Tags jump from 5 to 9 here. Numbers 6 to 8 are not declared in AFrame, so a payload
        /// field with one of those tags lands in the extension store rather than in a property.
        /// </summary>
        [global::ProtoBuf.ProtoMember(9, Name = @"freq_LO_tracking")]
        public bool freqLOtracking { get; set; }
        [global::ProtoBuf.ProtoMember(10, Name = @"freq_fault_find")]
        public bool FreqFaultFind { get; set; }
        [global::ProtoBuf.ProtoMember(11, Name = @"freq_auto_hardware_gain")]
        public bool FreqAutoHardwareGain { get; set; }

        [global::ProtoBuf.ProtoMember(12)]
        public float dBuV { get; set; }

        [global::ProtoBuf.ProtoMember(13, Name = @"direction")]
        public PbLog.Direction Direction { get; set; }

        [global::ProtoBuf.ProtoMember(14, Name = @"battery_percent")]
        public uint BatteryPercent { get; set; }
    }
}
