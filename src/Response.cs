/*
 * Protobuf-net message that carries only a ResponseCode, with an extension object that keeps any
 * fields it does not declare.
 */
using ProtoBuf;

[ProtoContract()]
public class Response : IExtensible
{
    private IExtension __pbn__extensionData;

    IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

    [ProtoMember(1, Name = "response_code")]
    public ResponseCode ResponseCode { get; set; }
}
