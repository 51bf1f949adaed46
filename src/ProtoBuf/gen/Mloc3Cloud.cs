/*
 * Wraps the cloud section of Mloc3Cfg: a Vloc3CloudCfg under tag 1 and its ConfigLockout under tag
 * 2, either one null when absent.
 */
using ProtoBuf;

namespace ProtoBuf.gen
{
    [global::ProtoBuf.ProtoContract()]
    public class Mloc3Cloud : global::ProtoBuf.IExtensible
    {
        [global::ProtoBuf.ProtoMember(1, Name = @"cloud_config")]
        public Vloc3CloudCfg CloudConfig { get; set; }

        [global::ProtoBuf.ProtoMember(2, Name = @"lockout")]
        public ConfigLockout Lockout { get; set; }

        private global::ProtoBuf.IExtension __pbn__extensionData;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
          => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
    }
}
