/*
 * Wraps the splash-screen section of Mloc3Cfg (tag 8): a Vloc3SplashScreenCfg under tag 1 paired
 * with a ConfigLockout under tag 2.
 */
using ProtoBuf;

namespace ProtoBuf.gen
{
    [global::ProtoBuf.ProtoContract()]
    public class Mloc3SplashScreen : global::ProtoBuf.IExtensible
    {
        [global::ProtoBuf.ProtoMember(1, Name = @"splash_config")]
        public Vloc3SplashScreenCfg SplashConfig { get; set; }

        [global::ProtoBuf.ProtoMember(2, Name = @"lockout")]
        public ConfigLockout Lockout { get; set; }

        private global::ProtoBuf.IExtension __pbn__extensionData;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
          => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
    }
}
