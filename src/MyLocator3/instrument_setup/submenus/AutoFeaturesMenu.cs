/*
 * Protobuf-net message with fields 1 to 3: an on_menu flag, a default AutoFeatures value and the
 * AutoFeatures options.
 */
using ProtoBuf;
using System.Collections.Generic;

namespace MyLocator3.instrument_setup.submenus
{
    [ProtoContract]
    public class AutoFeaturesMenu : IExtensible
    {
        /// <summary>
        /// Holds wire fields this class has no member for, so they are written back out on
        /// reserialization.
        /// </summary>
        private IExtension __pbn__extensionData;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
            => Extensible.GetExtensionObject(ref this.__pbn__extensionData, createIfMissing);

        [ProtoMember(1, Name = @"on_menu")]
        public bool OnMenu { get; set; }

        [ProtoMember(2, Name = @"default_setting")]
        public AutoFeatures DefaultSetting { get; set; }

        /// <summary>
        /// Never null since it is created here; deserializing appends the packed entries.
        /// </summary>
        [ProtoMember(3, Name = @"options", IsPacked = true)]
        public List<AutoFeatures> Options { get; } = new List<AutoFeatures>();
    }
}
