/*
 * Defines a protobuf-net message with two fields, a hardware configuration as field 1 and a
 * ConfigLockout as field 2. Any wire fields it does not declare are kept in a lazily created
 * extension object.
 */
using ProtoBuf;
using dorriFen.protobuf;
#pragma warning disable CA2225

namespace MyLocator3;

[ProtoContract]
public class Mloc3Hardware : IExtensible
{
    private IExtension? __pbn__extensionData;

    IExtension IExtensible.GetExtensionObject(bool createIfMissing) => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

    /// <summary>
    /// Flattened hardware config.
    /// </summary>
    [ProtoMember(1, IsRequired = false, Name = @"hardware_config")]
    public Vloc3HardwareCfg HardwareConfig { get; set; }

    [ProtoMember(2, IsRequired = false, Name = @"lockout")]
    public ConfigLockout Lockout { get; set; }
}
