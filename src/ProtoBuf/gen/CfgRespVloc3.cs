/*
 * Carries a configuration reply: a header under tag 1, any number of update entries under tag 2
 * and a full Vloc3Cfg tree under tag 3. protobuf-net reads and writes it.
 */
using System.Collections.Generic;
using ProtoBuf;
using MyLocator3;

namespace ProtoBuf.gen {
    [global::ProtoBuf.ProtoContract()]
    public class CfgRespVloc3 : global::ProtoBuf.IExtensible {
        [global::ProtoBuf.ProtoMember(1, Name = @"config_response")]
        public ConfigRespHdr ConfigResponse { get; set; }

        /// <summary>
        /// Getter-only and created empty, so it is never null; each tag-2 entry read is added in
        /// wire order, and merging into an existing instance appends to it.
        /// </summary>
        [global::ProtoBuf.ProtoMember(2, Name = @"updates")]
        public List<ConfigUpdate> Updates { get; } = new List<ConfigUpdate>();

        [global::ProtoBuf.ProtoMember(3, Name = @"config")]
        public Vloc3Cfg Config { get; set; }

        private global::ProtoBuf.IExtension __pbn__extensionData;

        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(
            bool createIfMissing) => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
    }
}
