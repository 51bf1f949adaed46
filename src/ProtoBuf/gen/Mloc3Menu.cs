/*
 * Wraps the menu section of Mloc3Cfg (tag 6): a Vloc3MenuCfg under tag 1 and a ConfigLockout under
 * tag 2.
 */
using ProtoBuf;

namespace ProtoBuf.gen
{
  [global::ProtoBuf.ProtoContract()]
  public class Mloc3Menu : global::ProtoBuf.IExtensible
  {
    [global::ProtoBuf.ProtoMember(1, Name = @"menu_config")]
    public Vloc3MenuCfg MenuConfig { get; set; }

    [global::ProtoBuf.ProtoMember(2, Name = @"lockout")]
    public ConfigLockout Lockout { get; set; }

    private global::ProtoBuf.IExtension __pbn__extensionData;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
  }
}
