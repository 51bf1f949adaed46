/*
 * Defines protobuf-net messages for two firmware update exchanges. FotaRequest sends a serial
 * number, a cell model and version, and the locator version. FotaResponse answers with an error
 * code, an update flag, an FTP location and credentials, a filename and an MD5 checksum string.
 * OtaRequest sends a serial number, version, variant, build and whether zlib images are supported.
 * OtaResponse adds a numeric CRC, version and build fields, and a zlib flag in place of the MD5
 * string.
 */
using System.ComponentModel;
using ProtoBuf;
#pragma warning disable CA2225

namespace MyLocator3;

/// <summary>
/// FOTA request.
/// </summary>
[ProtoContract]
public class FotaRequest : global::ProtoBuf.IExtensible
{
    private global::ProtoBuf.IExtension? __pbn__extensionData;

    /// <summary>
    /// An explicit interface implementation, so protobuf-net reaches it through IExtensible and it
    /// does not appear on the class's public surface.
    /// </summary>
    global::ProtoBuf.IExtension IExtensible.GetExtensionObject(
        bool createIfMissing) =>
        global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

    [ProtoMember(1, IsRequired = false, Name = @"serial_number")]
    [DefaultValue("")]
    public string SerialNumber { get; set; } = "";

    [ProtoMember(2, IsRequired = false, Name = @"cell_model")]
    [DefaultValue("")]
    public string CellModel { get; set; } = "";

    [ProtoMember(3, IsRequired = false, Name = @"cell_version")]
    [DefaultValue("")]
    public string CellVersion { get; set; } = "";

    [ProtoMember(4, IsRequired = false, Name = @"locator_major_version")]
    public uint LocatorMajorVersion { get; set; }

    [ProtoMember(5, IsRequired = false, Name = @"locator_minor_version")]
    public uint LocatorMinorVersion { get; set; }
}

[ProtoContract]
public class FotaResponse : global::ProtoBuf.IExtensible
{
    private global::ProtoBuf.IExtension? __pbn__extensionData;

    global::ProtoBuf.IExtension IExtensible.GetExtensionObject(
        bool createIfMissing) => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

    [ProtoMember(1, IsRequired = false, Name = @"error")]
    public ErrorCode Error { get; set; }

    /// <summary>
    /// False is the implicit default of a bool and is not written, so a response with no field 2
    /// reads as no update.
    /// </summary>
    [ProtoMember(2, IsRequired = false, Name = @"update")]
    public bool Update { get; set; }

    [ProtoMember(3, IsRequired = false, Name = @"ftp_url")]
    [DefaultValue("")]
    public string FtpUrl { get; set; } = "";

    [ProtoMember(4, IsRequired = false, Name = @"ftp_username")]
    [DefaultValue("")]
    public string FtpUsername { get; set; } = "";

    [ProtoMember(5, IsRequired = false, Name = @"ftp_password")]
    [DefaultValue("")]
    public string FtpPassword { get; set; } = "";

    [ProtoMember(6, IsRequired = false, Name = @"filename")]
    [DefaultValue("")]
    public string Filename { get; set; } = "";

    /// <summary>
    /// The checksum is text here, while OtaResponse carries a uint CRC, so the two responses
    /// identify the file differently.
    /// </summary>
    [ProtoMember(7, IsRequired = false, Name = @"md5sum")]
    [DefaultValue("")]
    public string Md5sum { get; set; } = "";
}

[ProtoContract]
public class OtaRequest : IExtensible
{
    private IExtension? __pbn__extensionData;

    IExtension IExtensible.GetExtensionObject(bool createIfMissing) => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

    /// <summary>
    /// Search key.
    /// </summary>
    [ProtoMember(1, IsRequired = false, Name = @"serial_number")]
    [DefaultValue("")]
    public string SerialNumber { get; set; } = "";

    [ProtoMember(2, IsRequired = false, Name = @"locator_major_version")]
    public uint LocatorMajorVersion { get; set; }

    [ProtoMember(3, IsRequired = false, Name = @"locator_minor_version")]
    public uint LocatorMinorVersion { get; set; }

    [ProtoMember(4, IsRequired = false, Name = @"variant")]
    public Variant Variant { get; set; }

    /// <summary>
    /// Whether client supports ZLIB-compressed OTA image.
    /// </summary>
    [ProtoMember(5, IsRequired = false, Name = @"supports_zlib")]
    public bool SupportsZlib { get; set; }

    /// <summary>
    /// Fields 6 to 11 are not declared in this request, and numbering resumes at 12. Any such
    /// fields a peer sends are held in the extension object.
    /// </summary>
    [ProtoMember(12, IsRequired = false, Name = @"build_number")]
    public uint BuildNumber { get; set; }

    /// <summary>
    /// BuildType here is a string, whereas AuthRequest.LocatorBuildType is a BuildType value, so
    /// the two messages encode the build type differently.
    /// </summary>
    [ProtoMember(13, IsRequired = false, Name = @"build_type")]
    [DefaultValue("")]
    public string BuildType { get; set; } = "";
}

[ProtoContract]
public class OtaResponse : IExtensible
{
    private IExtension? __pbn__extensionData;

    IExtension IExtensible.GetExtensionObject(bool createIfMissing) => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

    [ProtoMember(1, IsRequired = false, Name = @"error")]
    public ErrorCode Error { get; set; }

    [ProtoMember(2, IsRequired = false, Name = @"update")]
    public bool Update { get; set; }

    /// <summary>
    /// The FTP URL, username, password and filename are separate strings, each omitted when empty.
    /// </summary>
    [ProtoMember(3, IsRequired = false, Name = @"ftp_url")]
    [DefaultValue("")]
    public string FtpUrl { get; set; } = "";

    [ProtoMember(4, IsRequired = false, Name = @"ftp_username")]
    [DefaultValue("")]
    public string FtpUsername { get; set; } = "";

    [ProtoMember(5, IsRequired = false, Name = @"ftp_password")]
    [DefaultValue("")]
    public string FtpPassword { get; set; } = "";

    [ProtoMember(6, IsRequired = false, Name = @"filename")]
    [DefaultValue("")]
    public string Filename { get; set; } = "";

    /// <summary>
    /// An unsigned 32-bit value written as a varint. A CRC of 0 cannot be told apart from an absent
    /// field.
    /// </summary>
    [ProtoMember(7, IsRequired = false, Name = @"crc")]
    public uint Crc { get; set; }

    /// <summary>
    /// The version fields here use different numbers (8 to 10) than the request's 2, 3 and 12, and
    /// Build is a string, not a number.
    /// </summary>
    [ProtoMember(8, IsRequired = false, Name = @"major_version")]
    public uint MajorVersion { get; set; }

    [ProtoMember(9, IsRequired = false, Name = @"minor_version")]
    public uint MinorVersion { get; set; }

    [ProtoMember(10, IsRequired = false, Name = @"build")]
    [DefaultValue("")]
    public string Build { get; set; } = "";

    /// <summary>
    /// Whether client should use deflated ZLIB image and inflate it before loading.
    /// </summary>
    [ProtoMember(11, IsRequired = false, Name = @"zlib_deflated")]
    public bool ZlibDeflated { get; set; }
}
