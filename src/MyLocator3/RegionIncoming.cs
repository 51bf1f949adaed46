/*
 * Defines the protobuf-net request and response for a region lookup. RegionRequest sends only a
 * serial number, and RegionResponse returns an error code plus an authenticate URL and an
 * authenticate path.
 */
using System.ComponentModel;
using ProtoBuf;
#pragma warning disable CA2225

namespace MyLocator3;

[ProtoContract]
public class RegionRequest : IExtensible
{
    private IExtension? __pbn__extensionData;

    IExtension IExtensible.GetExtensionObject(bool createIfMissing) => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

    [ProtoMember(1, IsRequired = false, Name = @"serial_number")]
    [DefaultValue("")]
    public string SerialNumber { get; set; } = "";
}

[ProtoContract]
public class RegionResponse : IExtensible
{
    private IExtension? __pbn__extensionData;

    IExtension IExtensible.GetExtensionObject(bool createIfMissing) => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

    [ProtoMember(1, IsRequired = false, Name = @"error")]
    public ErrorCode Error { get; set; }

    /// <summary>
    /// URL and path travel as separate fields. Both default to "" and are omitted when empty, so a
    /// blank value means the sender left that field empty or absent.
    /// </summary>
    [ProtoMember(2, IsRequired = false, Name = @"authenticate_url")]
    [DefaultValue("")]
    public string AuthenticateUrl { get; set; } = "";

    [ProtoMember(3, IsRequired = false, Name = @"authenticate_path")]
    [DefaultValue("")]
    public string AuthenticatePath { get; set; } = "";
}
