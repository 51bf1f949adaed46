/*
 * Describes one datum by a numeric Wkid and a title; Vloc3Cloud keeps a list of these under its
 * tag 5.
 */
using System.ComponentModel;
using ProtoBuf;

namespace ProtoBuf.gen
{
  [global::ProtoBuf.ProtoContract()]
  public class DatumInfo : global::ProtoBuf.IExtensible
  {
    /// <summary>
    /// A Wkid of 0 is not written, and a message without tag 1 reads back as 0.
    /// </summary>
    [global::ProtoBuf.ProtoMember(1, Name = @"wkid")]
    public uint Wkid { get; set; }
    
    [global::ProtoBuf.ProtoMember(2, Name = @"title")]
    [global::System.ComponentModel.DefaultValue("")]
    public string Title { get; set; } = "";

    private global::ProtoBuf.IExtension __pbn__extensionData;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
  }
}
