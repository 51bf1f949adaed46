/*
 * Protobuf-net message with fields 1 to 3: an on_menu flag, a default DMFrequency value and the
 * DMFrequency options.
 */
using ProtoBuf;
using System.Collections.Generic;

namespace MyLocator3.instrument_setup.submenus
{

    [ProtoContract]
    public class DMFrequencyMenu : IExtensible
    {
        /// <summary>
        /// Stores unrecognized wire fields so that serializing this object again carries them
        /// along.
        /// </summary>
        private IExtension __pbn__extensionData;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
            => Extensible.GetExtensionObject(ref this.__pbn__extensionData, createIfMissing);

        [ProtoMember(1, Name = @"on_menu")]
        public bool OnMenu { get; set; }

        [ProtoMember(2, Name = @"default_setting")]
        public DMFrequency DefaultSetting { get; set; }

        /// <summary>
        /// Starts empty and has no setter, so protobuf-net appends the decoded packed values to it.
        /// </summary>
        [ProtoMember(3, Name = @"options", IsPacked = true)]
        public List<DMFrequency> Options { get; } = new List<DMFrequency>();
    }
}
