/*
 * Pairs a ConfigIdent with a Vloc3Cloud body, forming the cloud payload that both Vloc3Cfg (tag 3)
 * and the Mloc3Cloud wrapper (tag 1) carry.
 */
using ProtoBuf;
using MyLocator3;

namespace ProtoBuf.gen
{
    [global::ProtoBuf.ProtoContract()]
    public class Vloc3CloudCfg : global::ProtoBuf.IExtensible
    {
        [global::ProtoBuf.ProtoMember(1, Name = @"identifier")]
        public ConfigIdent Identifier { get; set; }

        [global::ProtoBuf.ProtoMember(2, Name = @"cloud")]
        public Vloc3Cloud Cloud { get; set; }

        private global::ProtoBuf.IExtension __pbn__extensionData;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
          => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
    }
}
