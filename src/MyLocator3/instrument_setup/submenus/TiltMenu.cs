/*
 * Protobuf-net message with fields 1 to 3: an on_menu flag, a default Tilt value and the Tilt
 * options.
 */
using ProtoBuf;
using System.Collections.Generic;

namespace MyLocator3.instrument_setup.submenus
{
    [ProtoContract]
    public class TiltMenu : IExtensible
    {
        /// <summary>
        /// Stores fields read from the wire that have no member here, so they are written back out.
        /// </summary>
        private IExtension __pbn__extensionData;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
            => Extensible.GetExtensionObject(ref this.__pbn__extensionData, createIfMissing);

        [ProtoMember(1, Name = @"on_menu")]
        public bool OnMenu { get; set; }

        [ProtoMember(2, Name = @"default_setting")]
        public Tilt DefaultSetting { get; set; }

        /// <summary>
        /// Created empty and never replaced; all options travel packed together in field 3.
        /// </summary>
        [ProtoMember(3, Name = @"options", IsPacked = true)]
        public List<Tilt> Options { get; } = new List<Tilt>();
    }
}
