/*
 * Top of a configuration tree. Tag 1 holds an identifier, tag 2 a hardware section, and tags 3–10
 * hold eight section wrappers: Features, FreqTable, Options, Menu, Frequencies, SplashScreen,
 * Cloud and FeatureLogging. Each wrapper pairs a Vloc3…Cfg payload with its own ConfigLockout, so
 * each section carries a separate lockout value. A section left null is omitted from the wire, and
 * reading a message without it leaves the property null.
 */
using ProtoBuf;
using MyLocator3;

namespace ProtoBuf.gen
{
    [global::ProtoBuf.ProtoContract()]
    public class Mloc3Cfg : global::ProtoBuf.IExtensible
    {
        [global::ProtoBuf.ProtoMember(1, Name = @"identifier")]
        public ConfigIdent Identifier { get; set; }

        [global::ProtoBuf.ProtoMember(2, Name = @"hardware")]
        public Mloc3Hardware Hardware { get; set; }

        [global::ProtoBuf.ProtoMember(3, Name = @"features")]
        public Mloc3Features Features { get; set; }

        [global::ProtoBuf.ProtoMember(4, Name = @"freq_table")]
        public Mloc3FreqTable FreqTable { get; set; }

        [global::ProtoBuf.ProtoMember(5, Name = @"options")]
        public Mloc3Options Options { get; set; }

        [global::ProtoBuf.ProtoMember(6, Name = @"menu")]
        public Mloc3Menu Menu { get; set; }

        [global::ProtoBuf.ProtoMember(7, Name = @"frequencies")]
        public Mloc3Frequencies Frequencies { get; set; }

        [global::ProtoBuf.ProtoMember(8, Name = @"splash_screen")]
        public Mloc3SplashScreen SplashScreen { get; set; }

        [global::ProtoBuf.ProtoMember(9, Name = @"cloud")]
        public Mloc3Cloud Cloud { get; set; }

        [global::ProtoBuf.ProtoMember(10, Name = @"feature_logging")]
        public Mloc3FeatureLogging FeatureLogging { get; set; }

        /// <summary>
        /// Tags this class does not declare are kept here when read and written back out on save,
        /// so a read-then-write round trip preserves them.
        /// </summary>
        private global::ProtoBuf.IExtension __pbn__extensionData;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
          => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
    }
}
