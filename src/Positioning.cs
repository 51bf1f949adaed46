/*
 * Protocol Buffers message contracts for protobuf-net, covering a measurement record (AttData)
 * with a mode, frequency, depth, current and coordinates, a single-flag ObpRequest, a two-flag
 * PositionRequest, and a Position with a fix and coordinates. Each class holds an extension
 * object, so fields it does not declare are kept when a message is read and written out again. On
 * the wire a field is known only by its ProtoMember number, not by its property name or the order
 * of declaration.
 */
using System;
using ProtoBuf;

[ProtoContract()]
public class AttData : IExtensible
{
    /// <summary>
    /// Store for fields this contract does not declare; protobuf-net creates it only when it asks
    /// with createIfMissing set to true.
    /// </summary>
    private IExtension __pbn__extensionData;

    IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

    [ProtoContract()]
    public enum Mode
    {
        /// <summary>
        /// Unknown is 0, so it is the value a reader gets when the mode field is absent.
        /// </summary>
        [ProtoEnum(Name = "UNKNOWN")]
        Unknown = 0,
        [ProtoEnum(Name = "PEAK")]
        Peak = 1,
        [ProtoEnum(Name = "PEAK_ARROWS")]
        PeakArrows = 2,
        [ProtoEnum(Name = "NULL")]
        Null = 3,
        [ProtoEnum(Name = "PEAK_WIDE")]
        PeakWide = 4,
        [ProtoEnum(Name = "DELTA_NULL")]
        DeltaNull = 5,
        [ProtoEnum(Name = "OMNI_PEAK")]
        OmniPeak = 6,
        [ProtoEnum(Name = "OMNI_PEAK_WIDE")]
        OmniPeakWide = 7,
        [ProtoEnum(Name = "NONE")]
        None = 8,
        [ProtoEnum(Name = "PEAK_WIDE_ARROWS")]
        PeakWideArrows = 9
    }

    [ProtoMember(1, Name = "created")]
    public ulong Created { get; set; }

    /// <summary>
    /// Tag 9 is declared out of number order, which is harmless because only the number matters on
    /// the wire; with no Name set, the schema name is taken from the property, "mode".
    /// </summary>
    [ProtoMember(9)]
    public Mode mode { get; set; }

    [ProtoMember(2, Name = "vector_bar")]
    public bool VectorBar { get; set; }

    [ProtoMember(3, Name = "frequency_hz")]
    public uint FrequencyHz { get; set; }

    [ProtoMember(4, Name = "depth_metres")]
    public float DepthMetres { get; set; }

    [ProtoMember(5, Name = "current_amperes")]
    public float CurrentAmperes { get; set; }

    [ProtoMember(6, Name = "latitude")]
    public double Latitude { get; set; }

    [ProtoMember(7, Name = "longitude")]
    public double Longitude { get; set; }

    [ProtoMember(8, Name = "twodrms_metres")]
    public float TwodrmsMetres { get; set; }
}

[ProtoContract()]
public class ObpRequest: IExtensible
{
    private IExtension __pbn__extensionData;

    IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

    [ProtoMember(1, Name = "obp")]
    public bool Obp { get; set; }
}

[ProtoContract()]
public class PositionRequest : IExtensible
{
    private IExtension __pbn__extensionData;

    IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

    /// <summary>
    /// Both selectors are plain booleans, so each is false unless the sender sets it to true.
    /// </summary>
    [ProtoMember(1, Name = "nmea0183")]
    public Boolean Nmea0183 { get; set; }

    [ProtoMember(2, Name = "position")]
    public Boolean Position { get; set; }
}

[ProtoContract()]
public class Position : IExtensible
{
    private IExtension __pbn__extensionData;

    IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

    [ProtoMember(1, Name = "fix")]
    public GpsFix Fix { get; set; }

    [ProtoMember(2, Name = "latitude")]
    public double Latitude { get; set; }

    [ProtoMember(3, Name = "longitude")]
    public double Longitude { get; set; }

    [ProtoMember(4, Name = "wkid")]
    public uint Wkid { get; set; }
}
