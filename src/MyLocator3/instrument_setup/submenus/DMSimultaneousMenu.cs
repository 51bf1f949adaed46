/*
 * Protobuf-net message with fields 1 to 3: an on_menu flag, a default DMSimultaneous value and the
 * DMSimultaneous options.
 */
using ProtoBuf;
using System.Collections.Generic;

namespace MyLocator3.instrument_setup.submenus
{
    [ProtoContract]
    public class DMSimultaneousMenu : IExtensible
    {
        /// <summary>
        /// Holds wire fields with unknown numbers so they survive when this message is written
        /// again.
        /// </summary>
        private IExtension __pbn__extensionData;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
            => Extensible.GetExtensionObject(ref this.__pbn__extensionData, createIfMissing);

        [ProtoMember(1, Name = @"on_menu")]
        public bool OnMenu { get; set; }

        [ProtoMember(2, Name = @"default_setting")]
        public DMSimultaneous DefaultSetting { get; set; }

        /// <summary>
        /// Always starts as an empty list; packed encoding writes every entry inside one
        /// length-delimited field 3.
        /// </summary>
        [ProtoMember(3, Name = @"options", IsPacked = true)]
        public List<DMSimultaneous> Options { get; } = new List<DMSimultaneous>();
    }
}
