/*
 * Defines sixteen protobuf-net message contracts for device menu settings, all with the same
 * shape. Each menu except SurveyMenu has a flag at field 1, one chosen value at field 2 and a list
 * of allowed values at field 3. SurveyMenu has only the flag and a list, with the list at field 2.
 * protobuf-net reads and writes these members by field number, so the numbers, not the property
 * names, define the wire format. Each instance also keeps any fields it does not recognise, so
 * data written with a newer schema survives a read followed by a write.
 */
using System.Collections.Generic;
using ProtoBuf;

// ReSharper disable InconsistentNaming
// ReSharper disable UnassignedField.Global
// ReSharper disable CheckNamespace

[ProtoContract]
public class VolumeMenu : IExtensible
{
    /// <summary>
    /// Field number 1 is the wire key. Name only sets the field name in a generated schema, so
    /// renaming the property keeps existing data readable, but renumbering the field does not.
    /// </summary>
    [ProtoMember(1, Name = "on_menu")]
    public bool OnMenu { get; set; }

    /// <summary>
    /// The chosen value has the same type as the entries in Options at field 3.
    /// </summary>
    [ProtoMember(2, Name = "default_setting")]
    public Volume DefaultSetting { get; set; }

    /// <summary>
    /// Packed encoding writes all entries as one length-delimited field rather than one tagged
    /// field per entry. protobuf-net accepts either form when reading.
    /// </summary>
    [ProtoMember(3, Name = "options", IsPacked = true)]
    public List<Volume> Options { get; } = new List<Volume>();
    /// <summary>
    /// Holds unknown fields met while reading. It stays null until something asks for it with
    /// createIfMissing set to true.
    /// </summary>
    private IExtension __pbn__extensionData;
    /// <summary>
    /// The field is passed by ref so the helper can create the extension object on first need and
    /// store it back in this instance.
    /// </summary>
    IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
}


/// <summary>
/// Field numbers are scoped to each message, so reusing 1, 2 and 3 in every class causes no clash
/// between them.
/// </summary>
[ProtoContract]
public class BacklightMenu : IExtensible
{
    [ProtoMember(1, Name = "on_menu")]
    public bool OnMenu { get; set; }

    [ProtoMember(2, Name = "default_setting")]
    public Backlight DefaultSetting { get; set; }

    /// <summary>
    /// The list has no setter, so deserialising adds entries into this instance. A new object
    /// starts with an empty list, and a message without field 3 leaves it empty.
    /// </summary>
    [ProtoMember(3, Name = "options", IsPacked = true)]
    public List<Backlight> Options { get; } = new List<Backlight>();
    /// <summary>
    /// Each instance has its own extension store, so unknown fields read into one menu are never
    /// shared with another.
    /// </summary>
    private IExtension __pbn__extensionData;
    IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
}

[ProtoContract]
public class DistanceUnitMenu : IExtensible
{
    [ProtoMember(1, Name = "on_menu")]
    public bool OnMenu { get; set; }

    [ProtoMember(2, Name = "default_setting")]
    public DistanceUnit DefaultSetting { get; set; }

    /// <summary>
    /// For a packed list, an empty Options writes nothing for field 3, so an empty list and a
    /// missing one look the same on the wire.
    /// </summary>
    [ProtoMember(3, Name = "options", IsPacked = true)]
    public List<DistanceUnit> Options { get; } = new List<DistanceUnit>();
    private IExtension __pbn__extensionData;
    IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
}

[ProtoContract]
public class ContInfoMenu : IExtensible
{
    [ProtoMember(1, Name = "on_menu")]
    public bool OnMenu { get; set; }

    [ProtoMember(2, Name = "default_setting")]
    public ContInfo DefaultSetting { get; set; }

    [ProtoMember(3, Name = "options", IsPacked = true)]
    public List<ContInfo> Options { get; } = new List<ContInfo>();
    private IExtension __pbn__extensionData;
    /// <summary>
    /// This is an explicit interface implementation, so it is reachable only through an IExtensible
    /// reference, which is how protobuf-net calls it.
    /// </summary>
    IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
}

[ProtoContract]
public class PassiveSoundMenu : IExtensible
{
    [ProtoMember(1, Name = "on_menu")]
    public bool OnMenu { get; set; }

    [ProtoMember(2, Name = "default_setting")]
    public PassiveSound DefaultSetting { get; set; }

    [ProtoMember(3, Name = "options", IsPacked = true)]
    public List<PassiveSound> Options { get; } = new List<PassiveSound>();
    private IExtension __pbn__extensionData;
    IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
}

[ProtoContract]
public class ActiveSoundMenu : IExtensible
{
    [ProtoMember(1, Name = "on_menu")]
    public bool OnMenu { get; set; }

    [ProtoMember(2, Name = "default_setting")]
    public ActiveSound DefaultSetting { get; set; }

    /// <summary>
    /// Reading a message that repeats field 3 appends every occurrence to this list rather than
    /// replacing it.
    /// </summary>
    [ProtoMember(3, Name = "options", IsPacked = true)]
    public List<ActiveSound> Options { get; } = new List<ActiveSound>();
    private IExtension __pbn__extensionData;
    IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
}

[ProtoContract]
public class Mag5000Menu : IExtensible
{
    [ProtoMember(1, Name = "on_menu")]
    public bool OnMenu { get; set; }

    [ProtoMember(2, Name = "default_setting")]
    public Mag5000 DefaultSetting { get; set; }

    [ProtoMember(3, Name = "options", IsPacked = true)]
    public List<Mag5000> Options { get; } = new List<Mag5000>();
    private IExtension __pbn__extensionData;
    /// <summary>
    /// With createIfMissing false, the helper hands back the current store without allocating one,
    /// which may be null.
    /// </summary>
    IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
}

[ProtoContract]
public class SollevoStyleMenu : IExtensible
{
    [ProtoMember(1, Name = "on_menu")]
    public bool OnMenu { get; set; }

    [ProtoMember(2, Name = "default_setting")]
    public SollevoStyle DefaultSetting { get; set; }

    /// <summary>
    /// Follows the same packed options layout as the other menus, with its own element type.
    /// </summary>
    [ProtoMember(3, Name = "options", IsPacked = true)]
    public List<SollevoStyle> Options { get; } = new List<SollevoStyle>();
    private IExtension __pbn__extensionData;
    IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
}

[ProtoContract]
public class PowerOffMenu : IExtensible
{
    [ProtoMember(1, Name = "on_menu")]
    public bool OnMenu { get; set; }

    [ProtoMember(2, Name = "default_setting")]
    public PowerOff DefaultSetting { get; set; }

    [ProtoMember(3, Name = "options", IsPacked = true)]
    public List<PowerOff> Options { get; } = new List<PowerOff>();
    private IExtension __pbn__extensionData;
    IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
}

/// <summary>
/// Uses the same three-field layout as VolumeMenu. Only the element type of the default value and
/// the options list differs.
/// </summary>
[ProtoContract]
public class CoordFormatMenu : IExtensible
{
    [ProtoMember(1, Name = "on_menu")]
    public bool OnMenu { get; set; }

    [ProtoMember(2, Name = "default_setting")]
    public CoordFormat DefaultSetting { get; set; }

    [ProtoMember(3, Name = "options", IsPacked = true)]
    public List<CoordFormat> Options { get; } = new List<CoordFormat>();
    private IExtension __pbn__extensionData;
    IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
}

[ProtoContract]
public class PosAccyUnitsMenu : IExtensible
{
    [ProtoMember(1, Name = "on_menu")]
    public bool OnMenu { get; set; }

    [ProtoMember(2, Name = "default_setting")]
    public PosAccyUnits DefaultSetting { get; set; }

    [ProtoMember(3, Name = "options", IsPacked = true)]
    public List<PosAccyUnits> Options { get; } = new List<PosAccyUnits>();
    private IExtension __pbn__extensionData;
    /// <summary>
    /// Unknown fields stored here are written back out when this object is serialised again.
    /// </summary>
    IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
}

[ProtoContract]
public class CloudDataMenu : IExtensible
{
    [ProtoMember(1, Name = "on_menu")]
    public bool OnMenu { get; set; }

    [ProtoMember(2, Name = "default_setting")]
    public CloudData DefaultSetting { get; set; }

    [ProtoMember(3, Name = "options", IsPacked = true)]
    public List<CloudData> Options { get; } = new List<CloudData>();
    private IExtension __pbn__extensionData;
    IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
}

[ProtoContract]
public class GpsSrcMenu : IExtensible
{
    [ProtoMember(1, Name = "on_menu")]
    public bool OnMenu { get; set; }

    /// <summary>
    /// The default value and the Options entries share one type, so a value read here can be
    /// compared directly with the list.
    /// </summary>
    [ProtoMember(2, Name = "default_setting")]
    public GpsSrc DefaultSetting { get; set; }

    [ProtoMember(3, Name = "options", IsPacked = true)]
    public List<GpsSrc> Options { get; } = new List<GpsSrc>();
    private IExtension __pbn__extensionData;
    IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
}

[ProtoContract]
public class LanguageMenu : IExtensible
{
    [ProtoMember(1, Name = "on_menu")]
    public bool OnMenu { get; set; }

    [ProtoMember(2, Name = "default_setting")]
    public Language DefaultSetting { get; set; }

    [ProtoMember(3, Name = "options", IsPacked = true)]
    public List<Language> Options { get; } = new List<Language>();
    private IExtension __pbn__extensionData;
    IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
}

/// <summary>
/// This is the only menu without a default setting. Its list takes field 2, the number the other
/// menus use for the default.
/// </summary>
[ProtoContract]
public class SurveyMenu : IExtensible
{
    [ProtoMember(1, Name = "on_menu")]
    public bool OnMenu { get; set; }

    /// <summary>
    /// Because of that layout, bytes written as SurveyMenu and read as another menu type would
    /// decode this list at field 2 as the default setting.
    /// </summary>
    [ProtoMember(2, Name = "options", IsPacked = true)]
    public List<UtilType> Options { get; } = new List<UtilType>();
    private IExtension __pbn__extensionData;
    IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
}

[ProtoContract]
public class TallAdapterMenu : IExtensible
{
    /// <summary>
    /// The flag returns to the usual layout, with field 1 for the flag and fields 2 and 3 for the
    /// default and options.
    /// </summary>
    [ProtoMember(1, Name = "on_menu")]
    public bool OnMenu { get; set; }

    [ProtoMember(2, Name = "default_setting")]
    public TallAdapter DefaultSetting { get; set; }

    [ProtoMember(3, Name = "options", IsPacked = true)]
    public List<TallAdapter> Options { get; } = new List<TallAdapter>();
    private IExtension __pbn__extensionData;
    /// <summary>
    /// The same lazy extension-store pattern is used in every class, each with its own private
    /// field.
    /// </summary>
    IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
}
