/*
 * Defines a protocol-buffer self-test record for protobuf-net. It holds the four shared header
 * tags, then an St block with the test frequency, whether hardware gain was on, lower and upper
 * limits, readings and pass flags. Limits and readings share one shape, ChanData, made of six Data
 * channels. ChanResults repeats the same six tag numbers and names with a bool per channel, so a
 * channel's limits, reading and result sit at matching tags. Constructors build the whole tree at
 * once, so callers can write deep paths without null checks.
 */
using MyLocator3;

[global::ProtoBuf.ProtoContract()]
public class PbST : global::ProtoBuf.IExtensible
{
    private global::ProtoBuf.IExtension __pbn__extensionData;

    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

    /// <summary>
    /// Creating SelfTest here, together with the St and ChanData constructors, gives a full tree on
    /// construction: one St, three ChanData, one ChanResults and eighteen Data objects.
    /// protobuf-net runs this constructor for new instances by default, so a payload that omits
    /// self_test leaves an empty St rather than null.
    /// </summary>
    public PbST() => SelfTest = new St();

    [global::ProtoBuf.ProtoMember(1, Name = @"survey_id")]
    public ulong SurveyId { get; set; }

    [global::ProtoBuf.ProtoMember(2, Name = @"created")]
    public ulong Created { get; set; }

    [global::ProtoBuf.ProtoMember(3, Name = @"log_number")]
    public uint LogNumber { get; set; }

    [global::ProtoBuf.ProtoMember(4, Name = @"log_type")]
    public PbHeader.LogType LogType { get; set; }

    [global::ProtoBuf.ProtoMember(5, Name = @"self_test")]
    public St SelfTest { get; set; }

    [global::ProtoBuf.ProtoContract(Name = @"ST")]
    public class St : global::ProtoBuf.IExtensible
    {
        private global::ProtoBuf.IExtension __pbn__extensionData;

        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

        /// <summary>
        /// The three ChanData slots are separate instances. If they shared one object, setting a
        /// reading would also change both limits.
        /// </summary>
        public St()
        {
            LowerLimits = new ChanData();
            UpperLimits = new ChanData();
            Readings = new ChanData();
            Passes = new ChanResults();
        }

        [global::ProtoBuf.ProtoMember(1, Name = @"frequency_hz")]
        public uint FrequencyHz { get; set; }

        [global::ProtoBuf.ProtoMember(2, Name = @"hardware_gain_enabled")]
        public bool HardwareGainEnabled { get; set; }

        [global::ProtoBuf.ProtoMember(3, Name = @"lower_limits")]
        public ChanData LowerLimits { get; set; }

        [global::ProtoBuf.ProtoMember(4, Name = @"upper_limits")]
        public ChanData UpperLimits { get; set; }

        [global::ProtoBuf.ProtoMember(5, Name = @"readings")]
        public ChanData Readings { get; set; }

        [global::ProtoBuf.ProtoMember(6, Name = @"passes")]
        public ChanResults Passes { get; set; }

        [global::ProtoBuf.ProtoContract()]
        public class ChanData : global::ProtoBuf.IExtensible
        {
            private global::ProtoBuf.IExtension __pbn__extensionData;

            global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
                => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

            /// <summary>
            /// Each of the six channels gets its own Data, so a path such as
            /// Readings.Top90.PhaseRadians can be assigned right after construction.
            /// </summary>
            public ChanData()
            {
                TopHorizontal = new Data();
                TopVertical = new Data();
                Top90 = new Data();
                BottomHorizontal = new Data();
                BottomVertical = new Data();
                Bottom90 = new Data();
            }

            [global::ProtoBuf.ProtoMember(1, Name = @"top_horizontal")]
            public Data TopHorizontal { get; set; }

            [global::ProtoBuf.ProtoMember(2, Name = @"top_vertical")]
            public Data TopVertical { get; set; }

            [global::ProtoBuf.ProtoMember(3, Name = @"top_90")]
            public Data Top90 { get; set; }

            [global::ProtoBuf.ProtoMember(4, Name = @"bottom_horizontal")]
            public Data BottomHorizontal { get; set; }

            [global::ProtoBuf.ProtoMember(5, Name = @"bottom_vertical")]
            public Data BottomVertical { get; set; }

            [global::ProtoBuf.ProtoMember(6, Name = @"bottom_90")]
            public Data Bottom90 { get; set; }
        }

        /// <summary>
        /// Data carries a magnitude and a phase, each followed by a matching Sd field. The phase is
        /// in radians, so a half-turn is about 3.1416.
        /// </summary>
        [global::ProtoBuf.ProtoContract]
        public class Data : global::ProtoBuf.IExtensible
        {
            private global::ProtoBuf.IExtension __pbn__extensionData;

            global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
                => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

            /// <summary>
            /// The property keeps the spelling magnitudenT while the schema name is magnitude_nT;
            /// only tag 1 ties it to the wire.
            /// </summary>
            [global::ProtoBuf.ProtoMember(1, Name = @"magnitude_nT")]
            public float magnitudenT { get; set; }

            [global::ProtoBuf.ProtoMember(2, Name = @"magnitude_sd")]
            public float MagnitudeSd { get; set; }

            [global::ProtoBuf.ProtoMember(3, Name = @"phase_radians")]
            public float PhaseRadians { get; set; }

            [global::ProtoBuf.ProtoMember(4, Name = @"phase_sd")]
            public float PhaseSd { get; set; }
        }

        /// <summary>
        /// ChanResults has no constructor because its members are bools, which start as false. A
        /// channel missing from a payload therefore reads as false.
        /// </summary>
        [global::ProtoBuf.ProtoContract()]
        public class ChanResults : global::ProtoBuf.IExtensible
        {
            private global::ProtoBuf.IExtension __pbn__extensionData;

            global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
                => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

            [global::ProtoBuf.ProtoMember(1, Name = @"top_horizontal")]
            public bool TopHorizontal { get; set; }

            [global::ProtoBuf.ProtoMember(2, Name = @"top_vertical")]
            public bool TopVertical { get; set; }

            [global::ProtoBuf.ProtoMember(3, Name = @"top_90")]
            public bool Top90 { get; set; }

            [global::ProtoBuf.ProtoMember(4, Name = @"bottom_horizontal")]
            public bool BottomHorizontal { get; set; }

            [global::ProtoBuf.ProtoMember(5, Name = @"bottom_vertical")]
            public bool BottomVertical { get; set; }

            [global::ProtoBuf.ProtoMember(6, Name = @"bottom_90")]
            public bool Bottom90 { get; set; }
        }
    }
}
