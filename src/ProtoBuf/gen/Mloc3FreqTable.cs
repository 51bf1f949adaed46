/*
 * Wraps the frequency-table section of Mloc3Cfg (tag 4), pairing a Vloc3FreqTableCfg under tag 1
 * with a ConfigLockout under tag 2.
 */
using ProtoBuf;
using dorriFen.protobuf;

namespace ProtoBuf.gen
{
  [global::ProtoBuf.ProtoContract()]
  public class Mloc3FreqTable : global::ProtoBuf.IExtensible
  {
    [global::ProtoBuf.ProtoMember(1, Name = @"frequency_table_config")]
    public Vloc3FreqTableCfg FrequencyTableConfig { get; set; }

    [global::ProtoBuf.ProtoMember(2, Name = @"lockout")]
    public ConfigLockout Lockout { get; set; }

    private global::ProtoBuf.IExtension __pbn__extensionData;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
  }
}
