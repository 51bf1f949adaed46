/*
 * Pairs a uint Threshold with its Units and a PreventLogging flag. Vloc3Cloud holds one of these
 * under tag 3.
 */
using ProtoBuf;

namespace ProtoBuf.gen
{
  [global::ProtoBuf.ProtoContract()]
  public class GpsWarning : global::ProtoBuf.IExtensible
  {
    [global::ProtoBuf.ProtoMember(1, Name = @"threshold")]
    public uint Threshold { get; set; }

    [global::ProtoBuf.ProtoMember(2, Name = @"units")]
    public Units Units { get; set; }

    /// <summary>
    /// False is the protobuf default and is not written, so the tag appears on the wire only when
    /// the flag is true.
    /// </summary>
    [global::ProtoBuf.ProtoMember(3, Name = @"prevent_logging")]
    public bool PreventLogging { get; set; }

    private global::ProtoBuf.IExtension __pbn__extensionData;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
  }
}
