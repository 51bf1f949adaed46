/*
 * Holds one feature record for protobuf serialization. Tags 1 to 4 carry the survey and log
 * header, and tags 5 and 6 carry a feature message and a GPS message; either message stays null
 * when its tag is absent.
 */
using MyLocator3;

#pragma warning disable CS1591, CS0612, CS3021, IDE1006

[global::ProtoBuf.ProtoContract()]
public class PbFeature : global::ProtoBuf.IExtensible
{
    /// <summary>
    /// Keeps any fields with unknown tags that were read from the wire, so a record written back
    /// out still carries them.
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

    [global::ProtoBuf.ProtoMember(5, Name = @"feature")]
    public PbLog2.Feature Feature { get; set; }

    [global::ProtoBuf.ProtoMember(6, Name = @"gps")]
    public PbLog2.Gps Gps { get; set; }

}
#pragma warning restore CS1591, CS0612, CS3021, IDE1006
