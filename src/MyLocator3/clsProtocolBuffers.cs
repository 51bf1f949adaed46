/*
 * Defines protobuf-net wire contracts for three survey log record kinds, each starting with the
 * same four header fields (tags 1–4: survey id, created, log number, log type) followed by its own
 * payload. PbLog2 carries a locate reading, a GPS fix, warning flags and a feature record. PbML
 * and PbWalkBack reuse PbLog2's nested Gps, Warnings and Feature types rather than declaring their
 * own, so editing those nested classes changes all three formats at once. Every class keeps an
 * extension buffer so fields it does not map survive a read-then-write round trip. The classes
 * hold data only; serialization is driven by protobuf-net reading the attributes.
 */
using ProtoBuf;
using System.Collections.Generic;

namespace MyLocator3
{
    /// <summary>
    /// Top-level log record; only the tag numbers and wire types below define compatibility with
    /// stored data, so property names can change freely but a tag number or field type must not.
    /// </summary>
    [ProtoContract]
    public class PbLog2 : IExtensible
    {
        /// <summary>
        /// Holds wire fields whose tag numbers this class does not map, so a record written by a
        /// newer schema keeps them when re-serialized; it stays null until protobuf-net first needs
        /// to store something there.
        /// </summary>
        private IExtension __pbn__extensionData;
        /// <summary>
        /// Explicit interface implementation, so it is reachable only through an IExtensible
        /// reference; with createIfMissing false and nothing stored it returns null, otherwise it
        /// allocates the buffer into the field and returns it.
        /// </summary>
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
        }

        /// <summary>
        /// Tags 1 to 4 match PbML and PbWalkBack in number and type, so code can read this common
        /// header from any of the three; keep the three in step when changing one.
        /// </summary>
        [ProtoMember(1, IsRequired = false, Name = @"survey_id")]
        public ulong SurveyId { get; set; }

        [ProtoMember(2, IsRequired = false, Name = @"created")]
        public ulong Created { get; set; }

        [ProtoMember(3, IsRequired = false, Name = @"log_number")]
        public uint LogNumber { get; set; }

        /// <summary>
        /// With IsRequired false, protobuf-net omits a member holding its type's default (0, false,
        /// the zero enum member), so on read an absent field and an explicit zero are
        /// indistinguishable.
        /// </summary>
        [ProtoMember(4, IsRequired = false, Name = @"log_type")]
        public PbHeader.LogType LogType { get; set; }

        /// <summary>
        /// Nested messages are written length-prefixed; a null reference writes nothing and reads
        /// back as null, so callers must check each of these four before use.
        /// </summary>
        [ProtoMember(5, IsRequired = false, Name = @"locate")]
        public Locate locate { get; set; }

        [ProtoMember(6, IsRequired = false, Name = @"gps")]
        public Gps gps { get; set; }

        [ProtoMember(7, IsRequired = false, Name = @"warnings")]
        public Warnings warnings { get; set; }

        [ProtoMember(8, IsRequired = false, Name = @"feature")]
        public Feature feature { get; set; }

        /// <summary>
        /// Instrument state for one locate reading; it mixes settings (view, frequency, filter,
        /// detector) with measured values (depth, offset, current, attitude, signal arrays).
        /// </summary>
        [ProtoContract]
        public class Locate : IExtensible
        {
            private IExtension __pbn__extensionData;
            IExtension IExtensible.GetExtensionObject(bool createIfMissing)
            {
                return Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
            }

            /// <summary>
            /// Enum types qualified with PbLog are declared outside this class and encoded as their
            /// integer values.
            /// </summary>
            [ProtoMember(1, IsRequired = false, Name = @"view")]
            public PbLog.LocateView View { get; set; }

            [ProtoMember(2, IsRequired = false, Name = @"bargraph_mode")]
            public PbLog.BargraphMode BargraphMode { get; set; }

            [ProtoMember(3, IsRequired = false, Name = @"target")]
            public PbLog.LocateTarget Target { get; set; }

            [ProtoMember(4, IsRequired = false, Name = @"frequency_hz")]
            public uint FrequencyHz { get; set; }

            [ProtoMember(5, IsRequired = false, Name = @"detector_mode")]
            public PbLog.DetectorMode DetectorMode { get; set; }

            [ProtoMember(6, IsRequired = false, Name = @"filter_bandwidth")]
            public PbLog.FilterBandwidth FilterBandwidth { get; set; }

            [ProtoMember(7, IsRequired = false, Name = @"direction_method")]
            public PbLog.DirectionMethod DirectionMethod { get; set; }

            [ProtoMember(8, IsRequired = false, Name = @"angle_compensation")]
            public PbLog.AngleCompType AngleCompensation { get; set; }

            [ProtoMember(9, IsRequired = false, Name = @"freq_LO_tracking")]
            public bool freqLOtracking { get; set; }

            [ProtoMember(10, IsRequired = false, Name = @"freq_fault_find")]
            public bool FreqFaultFind { get; set; }

            [ProtoMember(11, IsRequired = false, Name = @"freq_auto_hardware_gain")]
            public bool FreqAutoHardwareGain { get; set; }

            [ProtoMember(12, IsRequired = false, Name = @"depth_noisy")]
            public bool DepthNoisy { get; set; }

            [ProtoMember(13, IsRequired = false, Name = @"depth_over_range")]
            public bool DepthOverRange { get; set; }

            [ProtoMember(14, IsRequired = false, Name = @"depth_centreline_error")]
            public bool DepthCentrelineError { get; set; }

            [ProtoMember(15, IsRequired = false, Name = @"depth_metres")]
            public float DepthMetres { get; set; }

            [ProtoMember(16, IsRequired = false, Name = @"offset_metres")]
            public float OffsetMetres { get; set; }

            [ProtoMember(17, IsRequired = false, Name = @"current_amperes")]
            public float CurrentAmperes { get; set; }

            [ProtoMember(18, IsRequired = false, Name = @"pitch_radians")]
            public float PitchRadians { get; set; }

            [ProtoMember(19, IsRequired = false, Name = @"roll_radians")]
            public float RollRadians { get; set; }

            [ProtoMember(20, IsRequired = false, Name = @"compass_radians")]
            public float CompassRadians { get; set; }

            [ProtoMember(21, IsRequired = false, Name = @"direction")]
            public PbLog.Direction Direction { get; set; }

            [ProtoMember(22, IsRequired = false, Name = @"gain_decibel")]
            public int GainDecibel { get; set; }

            [ProtoMember(23, IsRequired = false, Name = @"bargraph_percent")]
            public float BargraphPercent { get; set; }

            [ProtoMember(24, IsRequired = false, Name = @"battery_percent")]
            public uint BatteryPercent { get; set; }

            [ProtoMember(25, IsRequired = false, Name = @"vector_separation_metres")]
            public float VectorSeparationMetres { get; set; }

            /// <summary>
            /// Unlike the PbLog enums, this and tags 28, 29, 45 and 46 use enums declared in this
            /// file or namespace, so their numbering is maintained here.
            /// </summary>
            [ProtoMember(26, IsRequired = false, Name = @"tilt_log")]
            public TiltLog tilt_log { get; set; }

            [ProtoMember(27, IsRequired = false, Name = @"pipe_diameter_metres")]
            public float PipeDiameterMetres { get; set; }

            [ProtoMember(28, IsRequired = false, Name = @"variant")]
            public Variant Variant { get; set; }

            [ProtoMember(29, IsRequired = false, Name = @"accessory")]
            public Accessory accessory { get; set; }

            [ProtoMember(30, IsRequired = false, Name = @"dm_foot_attached")]
            public bool DmFootAttached { get; set; }

            [ProtoMember(31, IsRequired = false, Name = @"tall_adapter_attached")]
            public bool TallAdapterAttached { get; set; }

            /// <summary>
            /// Packed repeated fields write all elements as one length-delimited block of 4-byte
            /// floats; for example three values give a 12-byte payload after a single tag and
            /// length. A null array writes nothing.
            /// </summary>
            [ProtoMember(32, Name = @"magnitude_tesla", IsPacked = true)]
            public float[] MagnitudeTeslas { get; set; }

            [ProtoMember(33, Name = @"aligned_magnitude_tesla", IsPacked = true)]
            public float[] AlignedMagnitudeTeslas { get; set; }

            [ProtoMember(34, Name = @"phase_radians", IsPacked = true)]
            public float[] PhaseRadians { get; set; }

            /// <summary>
            /// The four packed arrays are independent on the wire; nothing here enforces equal
            /// lengths, so consumers that index them together must check each length.
            /// </summary>
            [ProtoMember(35, Name = @"snr", IsPacked = true)]
            public float[] Snrs { get; set; }

            [ProtoMember(36, IsRequired = false, Name = @"left_right_percent")]
            public float LeftRightPercent { get; set; }

            [ProtoMember(37, IsRequired = false, Name = @"accel_x_metres_ps_ps")]
            public float AccelXMetresPsPs { get; set; }

            [ProtoMember(38, IsRequired = false, Name = @"accel_y_metres_ps_ps")]
            public float AccelYMetresPsPs { get; set; }

            [ProtoMember(39, IsRequired = false, Name = @"accel_z_metres_ps_ps")]
            public float AccelZMetresPsPs { get; set; }

            [ProtoMember(40, IsRequired = false, Name = @"gyro_x_radians_ps")]
            public float GyroXRadiansPs { get; set; }

            [ProtoMember(41, IsRequired = false, Name = @"gyro_y_radians_ps")]
            public float GyroYRadiansPs { get; set; }

            [ProtoMember(42, IsRequired = false, Name = @"gyro_z_radians_ps")]
            public float GyroZRadiansPs { get; set; }

            [ProtoMember(43, IsRequired = false, Name = @"depth_error_metres")]
            public float DepthErrorMetres { get; set; }

            [ProtoMember(44, IsRequired = false, Name = @"offset_error_metres")]
            public float OffsetErrorMetres { get; set; }

            [ProtoMember(45, IsRequired = false, Name = @"tall_adapter")]
            public TallAdapter tall_adapter { get; set; }

            [ProtoMember(46, IsRequired = false, Name = @"cause")]
            public Cause cause { get; set; }

            /// <summary>
            /// Member 0 is the value read back when the field is absent, since zero values are not
            /// written; the Name strings affect only schema output, not the integer carried on the
            /// wire.
            /// </summary>
            [ProtoContract]
            public enum TiltLog
            {
                [ProtoEnum(Name = @"TILT_LOG_UNKNOWN")]
                TiltLogUnknown = 0,
                [ProtoEnum(Name = @"TILT_LOG_RTK")]
                TiltLogRtk = 1,
                [ProtoEnum(Name = @"TILT_LOG_RTK_AND_FLOAT")]
                TiltLogRtkAndFloat = 2,
                [ProtoEnum(Name = @"TILT_LOG_ALWAYS")]
                TiltLogAlways = 3,
                [ProtoEnum(Name = @"TILT_LOG_NEVER")]
                TiltLogNever = 4,
            }
            /// <summary>
            /// Numbers here are the wire values; inserting a member or renumbering would
            /// reinterpret stored logs, so new members need fresh numbers.
            /// </summary>
            [ProtoContract]
            public enum Accessory
            {
                [ProtoEnum(Name = @"ACCESSORY_UNKNOWN")]
                AccessoryUnknown = 0,
                [ProtoEnum(Name = @"ACCESSORY_NONE")]
                AccessoryNone = 1,
                [ProtoEnum(Name = @"ACCESSORY_ML")]
                AccessoryMl = 2,
                [ProtoEnum(Name = @"ACCESSORY_A_FRAME")]
                AccessoryAFrame = 3,
                [ProtoEnum(Name = @"ACCESSORY_STETHOSCOPE")]
                AccessoryStethoscope = 4,
                [ProtoEnum(Name = @"ACCESSORY_UNRECOGNISED")]
                AccessoryUnrecognised = 5,
                [ProtoEnum(Name = @"ACCESSORY_CLAMP")]
                AccessoryClamp = 6,
                [ProtoEnum(Name = @"ACCESSORY_VECTORBAR")]
                AccessoryVectorbar = 7,
            }
            /// <summary>
            /// As with the other enums, TaUnknown (0) is also what an absent field decodes to.
            /// </summary>
            [ProtoContract]
            public enum TallAdapter
            {
                [ProtoEnum(Name = @"TA_UNKNOWN")]
                TaUnknown = 0,
                [ProtoEnum(Name = @"TA_NOT_ATTACHED")]
                TaNotAttached = 1,
                [ProtoEnum(Name = @"TA_TALL_ATTACHED")]
                TaTallAttached = 2,
                [ProtoEnum(Name = @"TA_SURVEY_ATTACHED")]
                TaSurveyAttached = 3,
                [ProtoEnum(Name = @"TA_LONG_SURVEY_ATTACHED")]
                TaLongSurveyAttached = 4,
            }
            /// <summary>
            /// Stored at tag 46 on Locate; a record written without it reads as CauseUnknown.
            /// </summary>
            [ProtoContract]
            public enum Cause
            {
                [ProtoEnum(Name = @"CAUSE_UNKNOWN")]
                CauseUnknown = 0,
                [ProtoEnum(Name = @"CAUSE_USER")]
                CauseUser = 1,
                [ProtoEnum(Name = @"CAUSE_AUTO")]
                CauseAuto = 2,
            }

        }

        /// <summary>
        /// Position fix shared by all three record types: PbML tag 6 and PbWalkBack tag 6 both use
        /// this class.
        /// </summary>
        [ProtoContract]
        public class Gps : IExtensible
        {
            private IExtension __pbn__extensionData;
            IExtension IExtensible.GetExtensionObject(bool createIfMissing)
            {
                return Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
            }

            [ProtoMember(1, IsRequired = false, Name = @"source")]
            public PbLog.GpsSource Source { get; set; }

            [ProtoMember(2, IsRequired = false, Name = @"valid")]
            public bool Valid { get; set; }

            /// <summary>
            /// Raw integer on the wire; this class applies no unit or epoch conversion to it.
            /// </summary>
            [ProtoMember(3, IsRequired = false, Name = @"time")]
            public ulong Time { get; set; }

            /// <summary>
            /// Latitude and longitude are doubles and so take a fixed 8 bytes each, while the
            /// remaining measurements use 4-byte floats.
            /// </summary>
            [ProtoMember(4, IsRequired = false, Name = @"latitude")]
            public double Latitude { get; set; }

            [ProtoMember(5, IsRequired = false, Name = @"longitude")]
            public double Longitude { get; set; }

            [ProtoMember(6, IsRequired = false, Name = @"fix")]
            public GpsFix Fix { get; set; }

            [ProtoMember(7, IsRequired = false, Name = @"satellites_used")]
            public uint SatellitesUsed { get; set; }

            [ProtoMember(8, IsRequired = false, Name = @"pdop")]
            public float Pdop { get; set; }

            [ProtoMember(9, IsRequired = false, Name = @"hdop")]
            public float Hdop { get; set; }

            [ProtoMember(10, IsRequired = false, Name = @"vdop")]
            public float Vdop { get; set; }

            [ProtoMember(11, IsRequired = false, Name = @"altitude_msl_metres")]
            public float AltitudeMslMetres { get; set; }

            [ProtoMember(12, IsRequired = false, Name = @"geoid_separation_metres")]
            public float GeoidSeparationMetres { get; set; }

            [ProtoMember(13, IsRequired = false, Name = @"mode")]
            public PbLog.GpsMode Mode { get; set; }

            [ProtoMember(14, IsRequired = false, Name = @"auto_mode")]
            public bool AutoMode { get; set; }

            [ProtoMember(15, IsRequired = false, Name = @"fix_dimension")]
            public PbLog.GpsFixD FixDimension { get; set; }

            [ProtoMember(16, IsRequired = false, Name = @"age_diff_data_seconds")]
            public float AgeDiffDataSeconds { get; set; }

            [ProtoMember(17, IsRequired = false, Name = @"diff_ref_station_id")]
            public uint DiffRefStationId { get; set; }

            [ProtoMember(18, IsRequired = false, Name = @"sd_latitude_metres")]
            public float SdLatitudeMetres { get; set; }

            [ProtoMember(19, IsRequired = false, Name = @"sd_longitude_metres")]
            public float SdLongitudeMetres { get; set; }

            [ProtoMember(20, IsRequired = false, Name = @"sd_altitude_metres")]
            public float SdAltitudeMetres { get; set; }

            /// <summary>
            /// ZigZag maps signed values to small unsigned varints, for example 0→0, -1→1, 1→2,
            /// -2→3, so small negative coordinates stay a few bytes instead of the ten a plain
            /// varint needs for any negative long.
            /// </summary>
            [ProtoMember(21, IsRequired = false, Name = @"rtk_ref_station_x", DataFormat = DataFormat.ZigZag)]
            public long RtkRefStationX { get; set; }

            [ProtoMember(22, IsRequired = false, Name = @"rtk_ref_station_y", DataFormat = DataFormat.ZigZag)]
            public long RtkRefStationY { get; set; }

            [ProtoMember(23, IsRequired = false, Name = @"rtk_ref_station_z", DataFormat = DataFormat.ZigZag)]
            public long RtkRefStationZ { get; set; }

            /// <summary>
            /// Unsigned varint; like the other numeric fields, 0 is not written and reads back as
            /// 0.
            /// </summary>
            [ProtoMember(24, IsRequired = false, Name = @"datum_wkid")]
            public uint DatumWkid { get; set; }

            [ProtoMember(25, IsRequired = false, Name = @"gps_antenna_height_metres")]
            public float GpsAntennaHeightMetres { get; set; }

            [ProtoMember(26, IsRequired = false, Name = @"sd_semi_major_axis_metres")]
            public float SdSemiMajorAxisMetres { get; set; }

            [ProtoMember(27, IsRequired = false, Name = @"sd_semi_minor_axis_metres")]
            public float SdSemiMinorAxisMetres { get; set; }

            [ProtoMember(28, IsRequired = false, Name = @"twodrms_metres")]
            public float TwodrmsMetres { get; set; }

        }

        /// <summary>
        /// Warning state as enabled/active pairs; since false is not written, a record with all
        /// eight false serializes to an empty message body.
        /// </summary>
        [ProtoContract]
        public class Warnings : IExtensible
        {
            private IExtension __pbn__extensionData;
            IExtension IExtensible.GetExtensionObject(bool createIfMissing)
            {
                return Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
            }

            /// <summary>
            /// Each enabled flag is independent of its active partner here; no code in these
            /// classes ties an active flag to its enabled flag.
            /// </summary>
            [ProtoMember(1, IsRequired = false, Name = @"overhead_cable_enabled")]
            public bool OverheadCableEnabled { get; set; }

            [ProtoMember(2, IsRequired = false, Name = @"overhead_cable_active")]
            public bool OverheadCableActive { get; set; }

            [ProtoMember(3, IsRequired = false, Name = @"swing_enabled")]
            public bool SwingEnabled { get; set; }

            [ProtoMember(4, IsRequired = false, Name = @"swing_active")]
            public bool SwingActive { get; set; }

            [ProtoMember(5, IsRequired = false, Name = @"shallow_enabled")]
            public bool ShallowEnabled { get; set; }

            [ProtoMember(6, IsRequired = false, Name = @"shallow_active")]
            public bool ShallowActive { get; set; }

            [ProtoMember(7, IsRequired = false, Name = @"overload_enabled")]
            public bool OverloadEnabled { get; set; }

            [ProtoMember(8, IsRequired = false, Name = @"overload_active")]
            public bool OverloadActive { get; set; }

        }

        /// <summary>
        /// Feature tag data; unlike its siblings it uses backing fields so strings start as ""
        /// rather than null.
        /// </summary>
        [ProtoContract]
        public class Feature : IExtensible
        {
            private IExtension __pbn__extensionData;
            IExtension IExtensible.GetExtensionObject(bool createIfMissing)
            {
                return Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
            }

            /// <summary>
            /// Readonly and initialized here, so Attributes is never null; protobuf-net fills it
            /// through the getter, appending decoded items, so deserializing into an existing
            /// instance adds to whatever it already holds.
            /// </summary>
            private readonly List<Attr> _attributes = new List<Attr>();
            private string _code = "";
            private string _name = "";

            /// <summary>
            /// DefaultValue("") tells protobuf-net to skip writing the member when it equals "", so
            /// an empty code reads back as "" from the field initializer.
            /// </summary>
            [global::System.ComponentModel.DefaultValue("")]
            [ProtoMember(1, IsRequired = false, Name = @"code", DataFormat = DataFormat.Default)]
            public string Code
            {
                get { return _code; }
                set { _code = value; }
            }

            [global::System.ComponentModel.DefaultValue("")]
            [ProtoMember(2, IsRequired = false, Name = @"name", DataFormat = DataFormat.Default)]
            public string Name
            {
                get { return _name; }
                set { _name = value; }
            }

            /// <summary>
            /// Getter only: protobuf-net adds to the returned list on read, and each element is
            /// written as its own length-prefixed entry under tag 3.
            /// </summary>
            [ProtoMember(3, Name = @"attributes", DataFormat = DataFormat.Default)]
            public List<Attr> Attributes
            {
                get { return _attributes; }
            }

            /// <summary>
            /// Name/value pair inside a feature; both strings default to "" and are omitted on
            /// write when empty.
            /// </summary>
            [ProtoContract]
            public class Attr : IExtensible
            {
                private IExtension __pbn__extensionData;
                IExtension IExtensible.GetExtensionObject(bool createIfMissing)
                {
                    return Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
                }

                private string _name = "";
                private string _value = "";

                [global::System.ComponentModel.DefaultValue("")]
                [ProtoMember(1, IsRequired = false, Name = @"name", DataFormat = DataFormat.Default)]
                public string Name
                {
                    get { return _name; }
                    set { _name = value; }
                }

                /// <summary>
                /// Uses tag 3, leaving tag 2 unmapped in this class; a tag 2 field arriving on the
                /// wire goes to the extension buffer instead of being dropped.
                /// </summary>
                [global::System.ComponentModel.DefaultValue("")]
                [ProtoMember(3, IsRequired = false, Name = @"value", DataFormat = DataFormat.Default)]
                public string Value
                {
                    get { return _value; }
                    set { _value = value; }
                }

            }

        }

    }

    /// <summary>
    /// Marker-locator log record: same header tags 1–4 as PbLog2, its own payload at tag 5, then
    /// PbLog2's Gps, Warnings and Feature at tags 6–8.
    /// </summary>
    [ProtoContract]
    public class PbML : IExtensible
    {
        private IExtension __pbn__extensionData;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
        }

        [ProtoMember(1, IsRequired = false, Name = @"survey_id")]
        public ulong SurveyId { get; set; }

        [ProtoMember(2, IsRequired = false, Name = @"created")]
        public ulong Created { get; set; }

        [ProtoMember(3, IsRequired = false, Name = @"log_number")]
        public uint LogNumber { get; set; }

        [ProtoMember(4, IsRequired = false, Name = @"log_type")]
        public PbHeader.LogType LogType { get; set; }

        [ProtoMember(5, IsRequired = false, Name = @"ml")]
        public Ml ml { get; set; }

        /// <summary>
        /// Same tags 6–8 as PbLog2 with the same types, so GPS, warnings and feature bytes decode
        /// identically in both records.
        /// </summary>
        [ProtoMember(6, IsRequired = false, Name = @"gps", DataFormat = DataFormat.Default)]
        public PbLog2.Gps Gps { get; set; }

        [ProtoMember(7, IsRequired = false, Name = @"warnings", DataFormat = DataFormat.Default)]
        public PbLog2.Warnings Warnings { get; set; }

        [ProtoMember(8, IsRequired = false, Name = @"feature", DataFormat = DataFormat.Default)]
        public PbLog2.Feature Feature { get; set; }

        /// <summary>
        /// The Name in ProtoContract changes only the message name used in generated schema; the
        /// wire bytes carry tag numbers, not names.
        /// </summary>
        [ProtoContract(Name = @"ML")]
        public class Ml : IExtensible
        {
            private IExtension __pbn__extensionData;
            IExtension IExtensible.GetExtensionObject(bool createIfMissing)
            {
                return Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
            }

            [ProtoMember(1, IsRequired = false, Name = @"view")]
            public PbLog.LocateView View { get; set; }

            /// <summary>
            /// Uses the MarkerMode enum nested below; as elsewhere, MarkerModeUnknown (0) is what
            /// an absent field decodes to.
            /// </summary>
            [ProtoMember(2, IsRequired = false, Name = @"marker_mode")]
            public MarkerMode marker_mode { get; set; }

            [ProtoMember(3, IsRequired = false, Name = @"marker")]
            public MarkerType Marker { get; set; }

            [ProtoMember(4, IsRequired = false, Name = @"depth_metres")]
            public float DepthMetres { get; set; }

            [ProtoMember(5, IsRequired = false, Name = @"pitch_radians")]
            public float PitchRadians { get; set; }

            [ProtoMember(6, IsRequired = false, Name = @"roll_radians")]
            public float RollRadians { get; set; }

            [ProtoMember(7, IsRequired = false, Name = @"gain_decibel")]
            public int GainDecibel { get; set; }

            [ProtoMember(8, IsRequired = false, Name = @"bargraph_percent")]
            public float BargraphPercent { get; set; }

            [ProtoMember(9, IsRequired = false, Name = @"battery_percent")]
            public uint BatteryPercent { get; set; }

            /// <summary>
            /// Zero-valued members are not written, so MarkerModeUnknown doubles as the missing
            /// value.
            /// </summary>
            [ProtoContract]
            public enum MarkerMode
            {
                [ProtoEnum(Name = @"MARKER_MODE_UNKNOWN")]
                MarkerModeUnknown = 0,
                [ProtoEnum(Name = @"MARKER_MODE_OFF")]
                MarkerModeOff = 1,
                [ProtoEnum(Name = @"MARKER_MODE_DUAL")]
                MarkerModeDual = 2,
                [ProtoEnum(Name = @"MARKER_MODE_DEDICATED")]
                MarkerModeDedicated = 3,
            }
            /// <summary>
            /// Values 1–8 are the stored wire numbers; appending a new type needs a new number
            /// rather than reuse of an existing one.
            /// </summary>
            [ProtoContract]
            public enum MarkerType
            {
                [ProtoEnum(Name = @"MARKER_TYPE_UNKNOWN")]
                MarkerTypeUnknown = 0,
                [ProtoEnum(Name = @"MARKER_TYPE_POWER")]
                MarkerTypePower = 1,
                [ProtoEnum(Name = @"MARKER_TYPE_WATER")]
                MarkerTypeWater = 2,
                [ProtoEnum(Name = @"MARKER_TYPE_SEWAGE")]
                MarkerTypeSewage = 3,
                [ProtoEnum(Name = @"MARKER_TYPE_TELECOMS")]
                MarkerTypeTelecoms = 4,
                [ProtoEnum(Name = @"MARKER_TYPE_GAS")]
                MarkerTypeGas = 5,
                [ProtoEnum(Name = @"MARKER_TYPE_CATV")]
                MarkerTypeCatv = 6,
                [ProtoEnum(Name = @"MARKER_TYPE_NON_POTABLE")]
                MarkerTypeNonPotable = 7,
                [ProtoEnum(Name = @"MARKER_TYPE_POWER_EUROPE")]
                MarkerTypePowerEurope = 8,
            }
        }

    }

    /// <summary>
    /// Walk-back log record: the shared header tags 1–4, a small payload at tag 5 and a GPS fix at
    /// tag 6 using PbLog2's Gps layout; it carries no warnings or feature.
    /// </summary>
    [ProtoContract]
    public class PbWalkBack : IExtensible
    {
        private IExtension __pbn__extensionData;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
        }

        [ProtoMember(1, IsRequired = false, Name = @"survey_id")]
        public ulong SurveyId { get; set; }

        [ProtoMember(2, IsRequired = false, Name = @"created")]
        public ulong Created { get; set; }

        [ProtoMember(3, IsRequired = false, Name = @"log_number")]
        public uint LogNumber { get; set; }

        [ProtoMember(4, IsRequired = false, Name = @"log_type")]
        public PbHeader.LogType LogType { get; set; }

        /// <summary>
        /// Length-prefixed nested message; null when the field was absent.
        /// </summary>
        [ProtoMember(5, IsRequired = false, Name = @"walk_back")]
        public WalkBack walk_back { get; set; }

        /// <summary>
        /// Shares PbLog2.Gps, so the GPS bytes here match those in PbLog2 and PbML at the same tag.
        /// </summary>
        [ProtoMember(6, IsRequired = false, Name = @"gps", DataFormat = DataFormat.Default)]
        public PbLog2.Gps Gps { get; set; }

        /// <summary>
        /// Payload holding an identifier and two attitude angles; an all-zero instance writes an
        /// empty body because zero values are skipped.
        /// </summary>
        [ProtoContract]
        public class WalkBack : IExtensible
        {
            private IExtension __pbn__extensionData;
            IExtension IExtensible.GetExtensionObject(bool createIfMissing)
            {
                return Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
            }

            /// <summary>
            /// Unsigned varint; 0 is not written and reads back as 0.
            /// </summary>
            [ProtoMember(1, IsRequired = false, Name = @"id")]
            public ulong Id { get; set; }

            [ProtoMember(2, IsRequired = false, Name = @"pitch_radians")]
            public float PitchRadians { get; set; }

            [ProtoMember(3, IsRequired = false, Name = @"roll_radians")]
            public float RollRadians { get; set; }

        }

    }
}
