/*
 * Wraps the options section of Mloc3Cfg (tag 5), holding a Vloc3OptionsCfg under tag 1 and its
 * ConfigLockout under tag 2.
 */
using ProtoBuf;

namespace ProtoBuf.gen
{
  [global::ProtoBuf.ProtoContract()]
  public class Mloc3Options : global::ProtoBuf.IExtensible
  {
    [global::ProtoBuf.ProtoMember(1, Name = @"options_config")]
    public Vloc3OptionsCfg OptionsConfig { get; set; }

    [global::ProtoBuf.ProtoMember(2, Name = @"lockout")]
    public ConfigLockout Lockout { get; set; }

    private global::ProtoBuf.IExtension __pbn__extensionData;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
  }
}
