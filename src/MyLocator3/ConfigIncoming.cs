/*
 * Declares protobuf-net message contracts for exchanging configuration data and a log header.
 * ConfigRequest carries a serial number and a repeated list of ConfigInfo entries. Each entry
 * pairs a ConfigItem with an optional ConfigIdent, which adds a uuid and a generator. ConfigUpdate
 * pairs an item with an update flag and a lockout, ConfigRespHdr carries only an error code, and
 * PbHeader tags a log with a survey id, a creation value, a log number and a LogType. Every class
 * implements IExtensible, so wire fields this contract does not declare are kept and written back
 * when the object is serialized again.
 */
using System.Collections.Generic;
using System.ComponentModel;
using ProtoBuf;
#pragma warning disable CA2225

namespace MyLocator3;

[global::ProtoBuf.ProtoContract()]
public class ConfigIdent : global::ProtoBuf.IExtensible
{
    /// <summary>
    /// Holds wire fields this contract does not declare. It stays null until protobuf-net asks for
    /// it with createIfMissing true, so a message with no unknown fields allocates nothing here.
    /// </summary>
    private global::ProtoBuf.IExtension? __pbn__extensionData;

    IExtension IExtensible.GetExtensionObject(
        bool createIfMissing) => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

    /// <summary>
    /// The empty-string initializer matches the DefaultValue. A new instance therefore writes no
    /// uuid field, and a message that omits field 1 deserializes to "" rather than null.
    /// </summary>
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name = @"uuid")]
    [global::System.ComponentModel.DefaultValue("")]
    public string Uuid { get; set; } = "";

    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name = @"generator")]
    public ConfigGenerator Generator { get; set; }

}

[global::ProtoBuf.ProtoContract()]
public class ConfigInfo : global::ProtoBuf.IExtensible
{
    private global::ProtoBuf.IExtension? __pbn__extensionData;

    IExtension IExtensible.GetExtensionObject(
        bool createIfMissing) => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name = @"item")]
    public ConfigItem Item { get; set; }

    /// <summary>
    /// Nullable and without an initializer, so Ident stays null when field 2 is absent from the
    /// input, and a null Ident is not written.
    /// </summary>
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name = @"ident")]
    public ConfigIdent? Ident { get; set; }
}

[global::ProtoBuf.ProtoContract()]
public class ConfigRequest : global::ProtoBuf.IExtensible
{
    private global::ProtoBuf.IExtension? __pbn__extensionData;

    IExtension IExtensible.GetExtensionObject(
        bool createIfMissing) => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name = @"serial_number")]
    [global::System.ComponentModel.DefaultValue("")]
    public string SerialNumber { get; set; } = "";

    /// <summary>
    /// Get-only and created up front. protobuf-net appends each repeated field 2 entry to this
    /// existing list in wire order, so the list is never null, and an empty list writes nothing.
    /// </summary>
    [global::ProtoBuf.ProtoMember(2, Name = @"updates")]
    public List<ConfigInfo> Updates { get; } = new();
}
/// <summary>
/// The field numbers 1 to 3 are what identify these members on the wire, so renaming a property
/// keeps compatibility but renumbering it does not.
/// </summary>
[global::ProtoBuf.ProtoContract()]
public class ConfigUpdate : global::ProtoBuf.IExtensible
{
    private global::ProtoBuf.IExtension? __pbn__extensionData;

    IExtension IExtensible.GetExtensionObject(
        bool createIfMissing) => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name = @"item")]
    public ConfigItem Item { get; set; }

    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name = @"update")]
    public bool Update { get; set; }

    [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name = @"lockout")]
    public ConfigLockout Lockout { get; set; }
}

[ProtoContract]
public class ConfigRespHdr : IExtensible
{
    private IExtension? __pbn__extensionData;

    IExtension IExtensible.GetExtensionObject(
        bool createIfMissing) => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

    /// <summary>
    /// With IsRequired false, an Error equal to its default value is not written, so a receiver
    /// sees a missing field as that default.
    /// </summary>
    [ProtoMember(1, IsRequired = false, Name = @"error")]
    public ErrorCode Error { get; set; }
}

[global::ProtoBuf.ProtoContract()]
public class PbHeader : global::ProtoBuf.IExtensible
{
    private global::ProtoBuf.IExtension? __pbn__extensionData;

    IExtension IExtensible.GetExtensionObject(
        bool createIfMissing) => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

    /// <summary>
    /// Survey id, created and log number are unsigned varints. A zero value is not written, and an
    /// absent field reads back as 0.
    /// </summary>
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name = @"survey_id")]
    public ulong SurveyId { get; set; }

    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name = @"created")]
    public ulong Created { get; set; }

    [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name = @"log_number")]
    public uint LogNumber { get; set; }

    /// <summary>
    /// Declared without a Name, so the schema name is the property name log_type. The initializer
    /// LogUnknown is also value 0, so an absent field 4 reads as LogUnknown.
    /// </summary>
    [global::ProtoBuf.ProtoMember(4)]
    public LogType log_type { get; set; } = LogType.LogUnknown;

    /// <summary>
    /// Values run from 0 to 23 with no gaps. The ProtoEnum names are the schema names, while the
    /// numbers are what goes on the wire, so an existing number must keep its meaning.
    /// </summary>
    [global::ProtoBuf.ProtoContract()]
    public enum LogType
    {
        [global::ProtoBuf.ProtoEnum(Name = @"LOG_UNKNOWN")]
        LogUnknown = 0,
        [global::ProtoBuf.ProtoEnum(Name = @"LOG_VLOC3_LOCATE")]
        LogVloc3Locate = 1,
        [global::ProtoBuf.ProtoEnum(Name = @"LOG_VLOC3_LOCATE_MK2")]
        LogVloc3LocateMk2 = 2,
        [global::ProtoBuf.ProtoEnum(Name = @"LOG_VLOC3_A_FRAME")]
        LogVloc3AFrame = 3,
        [global::ProtoBuf.ProtoEnum(Name = @"LOG_VLOC3_ML")]
        LogVloc3Ml = 4,
        [global::ProtoBuf.ProtoEnum(Name = @"LOG_VLOC3_SELF_TEST")]
        LogVloc3SelfTest = 5,
        [global::ProtoBuf.ProtoEnum(Name = @"LOG_VLOC3_LOCATE_MK2_RTK")]
        LogVloc3LocateMk2Rtk = 6,
        [global::ProtoBuf.ProtoEnum(Name = @"LOG_VLOC3_DM")]
        LogVloc3Dm = 7,
        [global::ProtoBuf.ProtoEnum(Name = @"LOG_VLOC3_DELETE")]
        LogVloc3Delete = 8,
        [global::ProtoBuf.ProtoEnum(Name = @"LOG_VLOC3_DFT")]
        LogVloc3Dft = 9,
        [global::ProtoBuf.ProtoEnum(Name = @"LOG_VLOC3_WALK_BACK")]
        LogVloc3WalkBack = 10,
        [global::ProtoBuf.ProtoEnum(Name = @"LOG_VLOC3_FEATURE")]
        LogVloc3Feature = 11,
        [global::ProtoBuf.ProtoEnum(Name = @"LOG_VLOC3_LOCATE_MK2_MERGED")]
        LogVloc3LocateMk2Merged = 12,
        [global::ProtoBuf.ProtoEnum(Name = @"LOG_VLOC3_ML_MERGED")]
        LogVloc3MlMerged = 13,
        [global::ProtoBuf.ProtoEnum(Name = @"LOG_VLOC3_DM_MERGED")]
        LogVloc3DmMerged = 14,
        [global::ProtoBuf.ProtoEnum(Name = @"LOG_VLOC3_A_FRAME_MERGED")]
        LogVloc3AFrameMerged = 15,
        [global::ProtoBuf.ProtoEnum(Name = @"LOG_VLOC3_CHANGE")]
        LogVloc3Change = 16,
        [global::ProtoBuf.ProtoEnum(Name = @"LOG_VLOC3_MULTI")]
        LogVloc3Multi = 17,
        [global::ProtoBuf.ProtoEnum(Name = @"LOG_VSCAN_LOCATE")]
        LogVscanLocate = 18,
        [global::ProtoBuf.ProtoEnum(Name = @"LOG_VLOC3_SURVEY_STATS")]
        LogVloc3SurveyStats = 19,
        [global::ProtoBuf.ProtoEnum(Name = @"LOG_VSCAN_INFO_0")]
        LogVscanInfo0 = 20,
        [global::ProtoBuf.ProtoEnum(Name = @"LOG_VSCAN_INFO_1")]
        LogVscanInfo1 = 21,
        [global::ProtoBuf.ProtoEnum(Name = @"LOG_VSCAN_STATUS")]
        LogVscanStatus = 22,
        [global::ProtoBuf.ProtoEnum(Name = @"LOG_VSCAN_SELFTEST")]
        LogVscanSelftest = 23,
    }

}
