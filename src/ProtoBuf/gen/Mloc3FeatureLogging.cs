/*
 * Wraps the feature-logging section of Mloc3Cfg (tag 10) by pairing a Vloc3FeatureLoggingCfg
 * payload with a ConfigLockout; either is null when its tag is missing.
 */
using ProtoBuf;
using dorriFen.protobuf;

namespace ProtoBuf.gen
{
    [global::ProtoBuf.ProtoContract()]
    public class Mloc3FeatureLogging : global::ProtoBuf.IExtensible
    {
        [global::ProtoBuf.ProtoMember(1, Name = @"feature_logging_config")]
        public Vloc3FeatureLoggingCfg FeatureLoggingConfig { get; set; }

        [global::ProtoBuf.ProtoMember(2, Name = @"lockout")]
        public ConfigLockout Lockout { get; set; }

        private global::ProtoBuf.IExtension __pbn__extensionData;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
          => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
    }
}
