/*
 * Describes one NTRIP caster to connect to: host address, port, login name, password and
 * mountpoint. Vloc3Cloud keeps a list of these under tag 4.
 */
using System.ComponentModel;
using ProtoBuf;

namespace ProtoBuf.gen
{
  [global::ProtoBuf.ProtoContract()]
  public class NtripCaster : global::ProtoBuf.IExtensible
  {
    
    /// <summary>
    /// Like the other strings here, it starts as empty rather than null, and an empty value is not
    /// written.
    /// </summary>
    [global::ProtoBuf.ProtoMember(1, Name = @"address")]
    [global::System.ComponentModel.DefaultValue("")]
    public string Address { get; set; } = "";
    
    /// <summary>
    /// Sent as a varint after key byte 16, from (2&lt;&lt;3)|0. A port of 300 takes two bytes, 0xAC
    /// 0x02, and a port of 0 is left out entirely.
    /// </summary>
    [global::ProtoBuf.ProtoMember(2, Name = @"port")]
    public uint Port { get; set; }
    
    [global::ProtoBuf.ProtoMember(3, Name = @"username")]
    [global::System.ComponentModel.DefaultValue("")]
    public string Username { get; set; } = "";
    
    [global::ProtoBuf.ProtoMember(4, Name = @"password")]
    [global::System.ComponentModel.DefaultValue("")]
    public string Password { get; set; } = "";
    
    [global::ProtoBuf.ProtoMember(5, Name = @"mountpoint")]
    [global::System.ComponentModel.DefaultValue("")]
    public string Mountpoint { get; set; } = "";

    private global::ProtoBuf.IExtension __pbn__extensionData;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
  }
}
