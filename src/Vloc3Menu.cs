/*
 * Protobuf-net contracts for device menu and option configuration. Vloc3Menu holds one submenu
 * message or boolean flag for each menu entry, and MarkerMenu is one of those submenus, with a
 * default marker and two marker lists. Vloc3MenuCfg, Vloc3OptionsCfg and Vloc3SplashScreenCfg each
 * pair a ConfigIdent with a payload. CfgRespVloc3SplashScreen wraps a splash-screen config
 * together with a response header and an update record. Every class keeps an extension object, so
 * fields it does not declare are kept when a message is read and written out again.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;
using MyLocator3;
using dorriFen.protobuf;
using MyLocator3.instrument_setup.submenus;

[ProtoContract()]
public class MarkerMenu : IExtensible
{
    private IExtension __pbn__extensionData;

    IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

    /// <summary>
    /// A bool property starts as false, so OnMenu stays false unless the message sets it to true.
    /// </summary>
    [ProtoMember(1, Name = "on_menu")]
    public bool OnMenu { get; set; }

    [ProtoMember(2, Name = "default_setting")]
    public Marker DefaultSetting { get; set; }

    /// <summary>
    /// IsPacked writes the repeated values as one length-delimited block, which protobuf-net
    /// applies to scalar and enum element types. Readers of the protobuf format accept both the
    /// packed and the unpacked form.
    /// </summary>
    [ProtoMember(3, Name = "options", IsPacked = true)]

    public List<Marker> Options { get; } = new List<Marker>();

    /// <summary>
    /// Like Options, this list is get-only and created up front, so it is never null; both
    /// deserialization and callers add to it rather than assigning a new list.
    /// </summary>
    [ProtoMember(4, Name = "default_enabled", IsPacked = true)]

    public List<Marker> DefaultEnableds { get; } = new List<Marker>();
}

[ProtoContract()]
public class Vloc3Menu : IExtensible
{
    private IExtension __pbn__extensionData;

    IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

    /// <summary>
    /// Each submenu property stays null when its field is absent from the message, so code that
    /// reads a deserialized menu must check for null before using it.
    /// </summary>
    [ProtoMember(1, Name = "volume")]
    public VolumeMenu Volume { get; set; }

    [ProtoMember(2, Name = "backlight")]
    public BacklightMenu Backlight { get; set; }

    [ProtoMember(3, Name = "distance_unit")]
    public DistanceUnitMenu DistanceUnit { get; set; }

    [ProtoMember(4, Name = "continuous_info")]
    public ContInfoMenu ContinuousInfo { get; set; }

    [ProtoMember(5, Name = "warnings")]
    public WarningMenu Warnings { get; set; }

    [ProtoMember(6, Name = "sounds")]
    public SoundsMenu Sounds { get; set; }

    [ProtoMember(7, Name = "locate_view")]
    public LocateViewMenu LocateView { get; set; }

    [ProtoMember(8, Name = "classic")]
    public ClassicMenu Classic { get; set; }

    [ProtoMember(9, Name = "mag_5000")]
    public Mag5000Menu Mag5000 { get; set; }

    [ProtoMember(10, Name = "sollevo_style")]
    public SollevoStyleMenu SollevoStyle { get; set; }

    [ProtoMember(11, Name = "power_off")]
    public PowerOffMenu PowerOff { get; set; }

    [ProtoMember(12, Name = "coord_format")]
    public CoordFormatMenu CoordFormat { get; set; }

    [ProtoMember(13, Name = "pos_accy_units")]
    public PosAccyUnitsMenu PosAccyUnits { get; set; }

    [ProtoMember(14, Name = "cloud_data")]
    public CloudDataMenu CloudData { get; set; }

    [ProtoMember(15, Name = "gps_src")]
    public GpsSrcMenu GpsSrc { get; set; }

    [ProtoMember(16, Name = "language")]
    public LanguageMenu Language { get; set; }

    [ProtoMember(17, Name = "survey")]
    public SurveyMenu Survey { get; set; }

    [ProtoMember(18, Name = "tall_adapter")]
    public TallAdapterMenu TallAdapter { get; set; }

    [ProtoMember(19, Name = "marker")]
    public MarkerMenu Marker { get; set; }

    [ProtoMember(20, Name = "tilt")]
    public TiltMenu Tilt { get; set; }

    [ProtoMember(21, Name = "auto_features")]
    public AutoFeaturesMenu AutoFeatures { get; set; }

    /// <summary>
    /// LogFeature and Walkback are plain booleans rather than submenu messages, so when their
    /// fields are absent they read as false, not null.
    /// </summary>
    [ProtoMember(22, Name = "log_feature")]
    public bool LogFeature { get; set; }

    [ProtoMember(23, Name = "walkback")]
    public bool Walkback { get; set; }

    /// <summary>
    /// The DM entries are submenu messages again and, like the others, are null when they were not
    /// sent.
    /// </summary>
    [ProtoMember(24, Name = "dm_frequency")]
    public DMFrequencyMenu DmFrequency { get; set; }

    [ProtoMember(25, Name = "dm_current")]
    public DMCurrentMenu DmCurrent { get; set; }

    [ProtoMember(26, Name = "dm_simultaneous")]
    public DMSimultaneousMenu DmSimultaneous { get; set; }

    [ProtoMember(27, Name = "dm_warning")]
    public DMWarningMenu DmWarning { get; set; }

    /// <summary>
    /// From tag 29 onward every member is a bool, and each one reads as false when its field is
    /// absent.
    /// </summary>
    [ProtoMember(29, Name = "pipe_diameter")]
    public bool PipeDiameter { get; set; }

    [ProtoMember(30, Name = "frequency")]
    public bool Frequency { get; set; }

    [ProtoMember(31, Name = "satellite_info")]
    public bool SatelliteInfo { get; set; }

    [ProtoMember(32, Name = "bluetooth_pairing")]
    public bool BluetoothPairing { get; set; }

    [ProtoMember(33, Name = "tx_link")]
    public bool TxLink { get; set; }

    [ProtoMember(34, Name = "tx_control")]
    public bool TxControl { get; set; }

    [ProtoMember(35, Name = "diagnostics")]
    public bool Diagnostics { get; set; }

    [ProtoMember(36, Name = "ml_diagnostics")]
    public bool MlDiagnostics { get; set; }

    [ProtoMember(37, Name = "dft")]
    public bool Dft { get; set; }

    [ProtoMember(38, Name = "pitch_roll")]
    public bool PitchRoll { get; set; }

    [ProtoMember(39, Name = "gps_deviation")]
    public bool GpsDeviation { get; set; }

    [ProtoMember(40, Name = "survey_view")]
    public bool SurveyView { get; set; }
}

[ProtoContract()]
public class Vloc3MenuCfg : IExtensible
{
    private IExtension __pbn__extensionData;

    IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

    /// <summary>
    /// The identifier and the menu travel together; Menu is null if the message carried only an
    /// identifier.
    /// </summary>
    [ProtoMember(1, Name = "identifier")]
    public ConfigIdent Identifier { get; set; }

    [ProtoMember(2, Name = "menu")]
    public Vloc3Menu Menu { get; set; }
}

[ProtoContract()]
public class Vloc3Options : IExtensible
{
    private IExtension __pbn__extensionData;

    IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

    /// <summary>
    /// RadioBand is an enum from an imported namespace; when the field is absent it reads as
    /// numeric zero.
    /// </summary>
    [ProtoMember(1, Name = "radio_band")]
    public RadioBand RadioBand { get; set; }

    [ProtoMember(2, Name = "new_survey_prompt")]
    public bool NewSurveyPrompt { get; set; }

    [ProtoMember(3, Name = "locate_screen_select")]
    public bool LocateScreenSelect { get; set; }

    [ProtoMember(4, Name = "nmea0183_gnss_bt")]
    public bool Nmea0183GnssBt { get; set; }

    [ProtoMember(5, Name = "obp_guidance")]
    public bool ObpGuidance { get; set; }

    [ProtoMember(6, Name = "cam_32p8k_agilios")]
    public bool Cam32p8kAgilios { get; set; }
}

[ProtoContract()]
public class Vloc3OptionsCfg : IExtensible
{
    private IExtension __pbn__extensionData;

    IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

    /// <summary>
    /// This has the same identifier-plus-payload shape as Vloc3MenuCfg, but here the payload is the
    /// option flags.
    /// </summary>
    [ProtoMember(1, Name = "identifier")]
    public ConfigIdent Identifier { get; set; }

    [ProtoMember(2, Name = "options")]
    public Vloc3Options Options { get; set; }
}

[ProtoContract()]
public class Vloc3SplashScreenCfg : IExtensible
{
    private IExtension __pbn__extensionData;

    IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

    [ProtoMember(1, Name = "identifier")]
    public ConfigIdent Identifier { get; set; }

    /// <summary>
    /// Bitmap is written as a protobuf bytes field and stays null unless that field is present in
    /// the message.
    /// </summary>
    [ProtoMember(2, Name = "bitmap")]
    public Byte[] Bitmap { get; set; }
}

[ProtoContract()]
public class CfgRespVloc3SplashScreen : IExtensible
{
    private IExtension __pbn__extensionData;

    IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

    /// <summary>
    /// The response header, the update record and the splash-screen config use tags 1 to 3, and
    /// after a read any of them may be null if its field was not sent.
    /// </summary>
    [ProtoMember(1, Name = "config_response")]
    public ConfigRespHdr ConfigResponse { get; set; }

    [ProtoMember(2, Name = "update")]
    public ConfigUpdate Update { get; set; }

    [ProtoMember(3, Name = "config")]
    public Vloc3SplashScreenCfg Config { get; set; }
}
