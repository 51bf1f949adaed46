/*
 * Wraps the frequencies section of Mloc3Cfg (tag 7), pairing a Vloc3FrequenciesCfg payload with a
 * ConfigLockout; each stays null if its tag is not read.
 */
using ProtoBuf;
using dorriFen.protobuf;

namespace ProtoBuf.gen
{
    [global::ProtoBuf.ProtoContract()]
    public class Mloc3Frequencies : global::ProtoBuf.IExtensible
    {
        [global::ProtoBuf.ProtoMember(1, Name = @"frequencies_config")]
        public Vloc3FrequenciesCfg FrequenciesConfig { get; set; }

        [global::ProtoBuf.ProtoMember(2, Name = @"lockout")]
        public ConfigLockout Lockout { get; set; }

        private global::ProtoBuf.IExtension __pbn__extensionData;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
          => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
    }
}
