/*
 * Protobuf-net message summarising one survey log. It holds the survey and log identifiers, the
 * log type and mode, the elapsed seconds and distances in metres, with undeclared fields kept in
 * an extension object.
 */
using ProtoBuf;
using MyLocator3;

[ProtoContract()]
public class SurveyStats : IExtensible
{
    private IExtension __pbn__extensionData;

    IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

    [ProtoMember(1, Name = "survey_id")]
    public ulong SurveyId { get; set; }

    [ProtoMember(2, Name = "created")]
    public ulong Created { get; set; }

    [ProtoMember(3, Name = "log_number")]
    public uint LogNumber { get; set; }

    /// <summary>
    /// LogType is the enum nested in PbHeader from MyLocator3, and it travels as that enum's
    /// numeric value.
    /// </summary>
    [ProtoMember(4, Name = "log_type")]
    public PbHeader.LogType LogType { get; set; }

    [ProtoMember(5, Name = "time_seconds")]
    public uint TimeSeconds { get; set; }

    [ProtoMember(6, Name = "log_metres")]
    public float LogMetres { get; set; }

    [ProtoMember(7, Name = "log_events_metres")]
    public float LogEventsMetres { get; set; }

    [ProtoMember(8, Name = "total_metres")]
    public float TotalMetres { get; set; }

    [ProtoMember(9, Name = "log_mode")]
    public LogMode LogMode { get; set; }
}
