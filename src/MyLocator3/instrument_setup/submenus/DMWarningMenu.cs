/*
 * Protobuf-net message with fields 1 to 3: an on_menu flag, a default DMWarning value and the
 * DMWarning options.
 */
using ProtoBuf;
using System.Collections.Generic;

namespace MyLocator3.instrument_setup.submenus
{
    [ProtoContract]
    public class DMWarningMenu : IExtensible
    {
        /// <summary>
        /// Keeps any wire fields this class does not map, so reserializing the message preserves
        /// them.
        /// </summary>
        private IExtension __pbn__extensionData;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
            => Extensible.GetExtensionObject(ref this.__pbn__extensionData, createIfMissing);

        [ProtoMember(1, Name = @"on_menu")]
        public bool OnMenu { get; set; }

        [ProtoMember(2, Name = @"default_setting")]
        public DMWarning DefaultSetting { get; set; }

        /// <summary>
        /// Has no setter, so protobuf-net adds the decoded packed entries to this starting list.
        /// </summary>
        [ProtoMember(3, Name = @"options", IsPacked = true)]
        public List<DMWarning> Options { get; } = new List<DMWarning>();
    }
}
