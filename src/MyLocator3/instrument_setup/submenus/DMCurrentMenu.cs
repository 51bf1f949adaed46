/*
 * Protobuf-net message with fields 1 to 3: an on_menu flag, a default DMCurrent value and the
 * DMCurrent options.
 */
using ProtoBuf;
using System.Collections.Generic;

namespace MyLocator3.instrument_setup.submenus
{
    [ProtoContract]
    public class DMCurrentMenu : IExtensible
    {
        /// <summary>
        /// Keeps field numbers this class does not declare, so a read-then-write round trip does
        /// not drop them.
        /// </summary>
        private IExtension __pbn__extensionData;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
            => Extensible.GetExtensionObject(ref this.__pbn__extensionData, createIfMissing);

        [ProtoMember(1, Name = @"on_menu")]
        public bool OnMenu { get; set; }

        [ProtoMember(2, Name = @"default_setting")]
        public DMCurrent DefaultSetting { get; set; }

        /// <summary>
        /// Getter-only list that starts empty; protobuf-net fills it in place from one packed
        /// block.
        /// </summary>
        [ProtoMember(3, Name = @"options", IsPacked = true)]
        public List<DMCurrent> Options { get; } = new List<DMCurrent>();
    }
}
