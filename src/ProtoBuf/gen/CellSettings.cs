/*
 * Holds one cellular data connection setup as a protobuf-net message: three text fields (tags 1–3)
 * followed by typed settings for authentication, the IP protocol used at home and when roaming,
 * and the radio set (tags 4–7). Vloc3Cloud carries one of these under its tag 2.
 */
using System.ComponentModel;
using ProtoBuf;

namespace ProtoBuf.gen
{
  [global::ProtoBuf.ProtoContract()]
  public class CellSettings : global::ProtoBuf.IExtensible
  {
    
    /// <summary>
    /// The empty-string DefaultValue matches the initializer, so these strings are never null after
    /// construction, an empty value is left off the wire, and a message without the tag reads back
    /// as empty.
    /// </summary>
    [global::ProtoBuf.ProtoMember(1, Name = @"access_point_name")]
    [global::System.ComponentModel.DefaultValue("")]
    public string AccessPointName { get; set; } = "";
    
    [global::ProtoBuf.ProtoMember(2, Name = @"username")]
    [global::System.ComponentModel.DefaultValue("")]
    public string Username { get; set; } = "";
    
    [global::ProtoBuf.ProtoMember(3, Name = @"password")]
    [global::System.ComponentModel.DefaultValue("")]
    public string Password { get; set; } = "";

    [global::ProtoBuf.ProtoMember(4, Name = @"authentication")]
    public CellAuth Authentication { get; set; }

    [global::ProtoBuf.ProtoMember(5, Name = @"home_protocol")]
    public CellIp HomeProtocol { get; set; }

    [global::ProtoBuf.ProtoMember(6, Name = @"roaming_protocol")]
    public CellIp RoamingProtocol { get; set; }

    [global::ProtoBuf.ProtoMember(7, Name = @"rats")]
    public CellRats Rats { get; set; }

    private global::ProtoBuf.IExtension __pbn__extensionData;
    /// <summary>
    /// protobuf-net calls this to reach the store of tags the class does not declare; with
    /// createIfMissing false it hands back whatever is there, possibly null, and with true it
    /// creates the store on first use.
    /// </summary>
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
  }
}
