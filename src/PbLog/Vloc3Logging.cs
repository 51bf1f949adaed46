/*
 * Protobuf-net data contracts for a locator's configuration: feature-logging tables, per-frequency
 * user profiles, a frequency table, hardware identity and menu options. Nested classes build each
 * message, and each *Cfg class pairs a ConfigIdent with one payload message. Feature and Attribute
 * hold only enums, flags and uint counts or indexes, so they are read together with the lists and
 * Strings bytes of the enclosing Vloc3FeatureLogging. Every class implements IExtensible, so
 * fields read from the wire that match no ProtoMember are kept and written back out.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

using ProtoBuf;
using MyLocator3;

namespace dorriFen.protobuf
{
	#region FEATURE LOGGING ...

	/// <summary>
	/// One entry in the Attributes list of Vloc3FeatureLogging; its uint fields refer to data held
	/// elsewhere in that message rather than carrying text or nested messages.
	/// </summary>
	[ProtoContract]
	public class Attribute : IExtensible
	{
		/// <summary>
		/// Store for unrecognised wire fields; it stays null until protobuf-net asks for it with
		/// createIfMissing set to true.
		/// </summary>
		private IExtension extensionData;

		/// <summary>
		/// Protobuf-net calls this while reading and writing; Extensible.GetExtensionObject
		/// allocates the store only when createIfMissing is true, so on a read-only pass it can
		/// return null.
		/// </summary>
		IExtension IExtensible.GetExtensionObject( bool createIfMissing )
			=> Extensible.GetExtensionObject( ref extensionData, createIfMissing );

		/// <summary>
		/// Tag numbers, not property names, identify fields on the wire, so changing a number
		/// breaks reading data already written. Name only sets the field name used in generated
		/// .proto schemas.
		/// </summary>
		[ProtoMember( 1, Name = @"type" )]
		public AttributeType Type { get; set; }

		[ProtoMember( 2, Name = @"name_char_index" )]
		public uint NameCharIndex { get; set; }

		[ProtoMember( 3, Name = @"description_char_index" )]
		public uint DescriptionCharIndex { get; set; }

		[ProtoMember( 4, Name = @"mandatory" )]
		public bool Mandatory { get; set; }

		[ProtoMember( 5, Name = @"number_list_items" )]
		public uint NumberListItems { get; set; }

		[ProtoMember( 6, Name = @"first_item_char_index" )]
		public uint FirstItemCharIndex { get; set; }
	}

	/// <summary>
	/// Carries only uint fields; zero values are the implicit defaults, so they are not written and
	/// an absent field reads back as 0.
	/// </summary>
	[ProtoContract]
	public class Feature : IExtensible
	{
		private IExtension extensionData;

		IExtension IExtensible.GetExtensionObject( bool createIfMissing )
			=> Extensible.GetExtensionObject( ref extensionData, createIfMissing );

		[ProtoMember( 1, Name = @"name_char_index" )]
		public uint NameCharIndex { get; set; }

		[ProtoMember( 2, Name = @"code_char_index" )]
		public uint CodeCharIndex { get; set; }

		[ProtoMember( 3, Name = @"number_attributes" )]
		public uint NumberAttributes { get; set; }

		[ProtoMember( 4, Name = @"first_attribute_index" )]
		public uint FirstAttributeIndex { get; set; }
	}

	[ProtoContract]
	public class Vloc3FeatureLogging : IExtensible
	{
		private IExtension extensionData;

		IExtension IExtensible.GetExtensionObject( bool createIfMissing )
			=> Extensible.GetExtensionObject( ref extensionData, createIfMissing );

		/// <summary>
		/// The property is get-only and initialised, so the list is never null. Protobuf-net adds
		/// decoded items to this existing instance, which means deserialising into an object that
		/// already has items appends to them.
		/// </summary>
		[ProtoMember( 1, Name = @"features" )]
		public List<Feature> Features { get; } = new List<Feature>();

		[ProtoMember( 2, Name = @"attributes" )]
		public List<Attribute> Attributes { get; } = new List<Attribute>();

		/// <summary>
		/// Strings has no initialiser, so it stays null when the field is absent from the input.
		/// </summary>
		[ProtoMember( 3, Name = @"strings" )]
		public byte[] Strings { get; set; }
	}

	[ProtoContract]
	public class Vloc3FeatureLoggingCfg : IExtensible
	{
		private IExtension extensionData;

		IExtension IExtensible.GetExtensionObject( bool createIfMissing )
			=> Extensible.GetExtensionObject( ref extensionData, createIfMissing );

		/// <summary>
		/// Either member may be null after reading if its field was missing.
		/// </summary>
		[ProtoMember( 1, Name = @"identifier" )]
		public ConfigIdent Identifier { get; set; }

		[ProtoMember( 2, Name = @"feature_logging" )]
		public Vloc3FeatureLogging FeatureLogging { get; set; }
	}


	[ProtoContract]
	public class UserFreqProfile : IExtensible
	{
		private IExtension extensionData;

		IExtension IExtensible.GetExtensionObject( bool createIfMissing )
			=> Extensible.GetExtensionObject( ref extensionData, createIfMissing );

		[ProtoMember( 1, Name = @"on_menu" )]
		public bool OnMenu { get; set; }

		[ProtoMember( 2, Name = @"on_f_key" )]
		public bool OnFKey { get; set; }
	}

	/// <summary>
	/// Frequencies is a repeated field, so its order on the wire is the order of the list.
	/// </summary>
	[ProtoContract]
	public class Vloc3UserFreqProfile : IExtensible
	{
		private IExtension extensionData;

		IExtension IExtensible.GetExtensionObject( bool createIfMissing )
			=> Extensible.GetExtensionObject( ref extensionData, createIfMissing );

		[ProtoMember( 1, Name = @"frequencies" )]
		public List<UserFreqProfile> Frequencies { get; } = new List<UserFreqProfile>();
	}

	[ProtoContract]
	public class Vloc3FrequenciesCfg : IExtensible
	{
		private IExtension extensionData;

		IExtension IExtensible.GetExtensionObject( bool createIfMissing )
			=> Extensible.GetExtensionObject( ref extensionData, createIfMissing );

		[ProtoMember( 1, Name = @"identifier" )]
		public ConfigIdent Identifier { get; set; }

		[ProtoMember( 2, Name = @"user_freq_profile" )]
		public Vloc3UserFreqProfile UserFreqProfile { get; set; }
	}

	#endregion

	#region FREQUENCY TABLE ...

	[ProtoContract]
	public class Vloc3Frequency : IExtensible
	{
		private IExtension extensionData;

		IExtension IExtensible.GetExtensionObject( bool createIfMissing )
			=> Extensible.GetExtensionObject( ref extensionData, createIfMissing );

		/// <summary>
		/// An absent enum field leaves the property at the enum's zero value.
		/// </summary>
		[ProtoMember( 1, Name = @"detector_mode" )]
		public PbLog.DetectorMode DetectorMode { get; set; }

		[ProtoMember( 2, Name = @"frequency_hz" )]
		public uint FrequencyHz { get; set; }

		[ProtoMember( 3, Name = @"on_menu" )]
		public bool OnMenu { get; set; }

		[ProtoMember( 4, Name = @"on_f_key" )]
		public bool OnFKey { get; set; }

		[ProtoMember( 5, Name = @"direction_method" )]
		public PbLog.DirectionMethod DirectionMethod { get; set; }

		[ProtoMember( 6, Name = @"fault_find" )]
		public bool FaultFind { get; set; }

		[ProtoMember( 7, Name = @"local_osc_tracking" )]
		public bool LocalOscTracking { get; set; }

		[ProtoMember( 8, Name = @"filter_bandwidth" )]
		public PbLog.FilterBandwidth FilterBandwidth { get; set; }

		[ProtoMember( 9, Name = @"sonde_only" )]
		public bool SondeOnly { get; set; }

		[ProtoMember( 10, Name = @"tx_link_passive" )]
		public bool TxLinkPassive { get; set; }

		/// <summary>
		/// With DefaultValue(""), protobuf-net does not write an empty Label. The "" initialiser
		/// makes an absent field read back as "" rather than null, so removing either one changes
		/// what round-trips.
		/// </summary>
		[ProtoMember( 11, Name = @"label" ), DefaultValue( "" )]
		public string Label { get; set; } = "";
	}

	[ProtoContract]
	public class Vloc3FreqTable : IExtensible
	{
		private IExtension extensionData;

		IExtension IExtensible.GetExtensionObject( bool createIfMissing )
			=> Extensible.GetExtensionObject( ref extensionData, createIfMissing );

		[ProtoMember( 1, Name = @"frequencies" )]
		public List<Vloc3Frequency> Frequencies { get; } = new List<Vloc3Frequency>();
	}

	[ProtoContract]
	public class Vloc3FreqTableCfg : IExtensible
	{
		private IExtension extensionData;

		IExtension IExtensible.GetExtensionObject( bool createIfMissing )
			=> Extensible.GetExtensionObject( ref extensionData, createIfMissing );

		[ProtoMember( 1, Name = @"identifier" )]
		public ConfigIdent Identifier { get; set; }

		[ProtoMember( 2, Name = @"freq_table" )]
		public Vloc3FreqTable FreqTable { get; set; }
	}

	#endregion

	#region HARDWARE ...

	[ProtoContract]
	public class Vloc3HardwareCfg : IExtensible
	{
		private IExtension extensionData;

		IExtension IExtensible.GetExtensionObject( bool createIfMissing )
			=> Extensible.GetExtensionObject( ref extensionData, createIfMissing );

		[ProtoMember( 1, Name = @"variant" )]
		public Variant Variant { get; set; }

		[ProtoMember( 2, Name = @"antenna_type" )]
		public Antenna AntennaType { get; set; }

		/// <summary>
		/// Antenna9800Type is a separate field with its own enum from AntennaType, so both are
		/// stored and read independently.
		/// </summary>
		[ProtoMember( 3, Name = @"antenna_9800_type" )]
		public Antenna9800 Antenna9800Type { get; set; }

		[ProtoMember( 4, Name = @"modules" )]
		public Modules Modules { get; set; }

		/// <summary>
		/// SerialNumber uses the same pairing as Label: an empty serial number is not written, and
		/// a missing one reads back as "".
		/// </summary>
		[ProtoMember( 5, Name = @"serial_number" ), DefaultValue( "" )]
		public string SerialNumber { get; set; } = "";
	}

	#endregion

	#region MENU OPTIONS ...

	[ProtoContract]
	public class WarningMenu : IExtensible
	{
		private IExtension extensionData;

		IExtension IExtensible.GetExtensionObject( bool createIfMissing )
			=> Extensible.GetExtensionObject( ref extensionData, createIfMissing );

		[ProtoMember( 1, Name = @"on_menu" )]
		public bool OnMenu { get; set; }

		/// <summary>
		/// IsPacked writes all enum values as one length-delimited block instead of one tag per
		/// value. Protobuf readers that follow the standard accept both forms for repeated scalars,
		/// so older packed or unpacked data still loads.
		/// </summary>
		[ProtoMember( 2, Name = @"options", IsPacked = true )]
		public List<Warning> Options { get; } = new List<Warning>();

		/// <summary>
		/// This is a separate list from Options. Nothing in this class requires its values to
		/// appear in Options, and duplicates are kept as written.
		/// </summary>
		[ProtoMember( 3, Name = @"default_enabled", IsPacked = true )]
		public List<Warning> DefaultEnableds { get; } = new List<Warning>();
	}

	[ProtoContract]
	public class SoundsMenu : IExtensible
	{
		private IExtension extensionData;

		IExtension IExtensible.GetExtensionObject( bool createIfMissing )
			=> Extensible.GetExtensionObject( ref extensionData, createIfMissing );

		[ProtoMember( 1, Name = @"on_menu" )]
		public bool OnMenu { get; set; }

		/// <summary>
		/// PowerSound and RadioSound share the PassiveSoundMenu type, while ActiveSound uses its
		/// own type. Any of the three is null when its field is absent.
		/// </summary>
		[ProtoMember( 2, Name = @"power_sound" )]
		public PassiveSoundMenu PowerSound { get; set; }

		[ProtoMember( 3, Name = @"radio_sound" )]
		public PassiveSoundMenu RadioSound { get; set; }

		[ProtoMember( 4, Name = @"active_sound" )]
		public ActiveSoundMenu ActiveSound { get; set; }
	}

	[ProtoContract]
	public class LocateViewMenu : IExtensible
	{
		private IExtension extensionData;

		IExtension IExtensible.GetExtensionObject( bool createIfMissing )
			=> Extensible.GetExtensionObject( ref extensionData, createIfMissing );

		[ProtoMember( 1, Name = @"on_menu" )]
		public bool OnMenu { get; set; }

		/// <summary>
		/// DefaultSetting is a single value next to the two lists; if the field is absent it reads
		/// back as the enum's zero value.
		/// </summary>
		[ProtoMember( 2, Name = @"default_setting" )]
		public LocateView DefaultSetting { get; set; }

		[ProtoMember( 3, Name = @"options", IsPacked = true )]
		public List<LocateView> Options { get; } = new List<LocateView>();

		[ProtoMember( 4, Name = @"default_enabled", IsPacked = true )]
		public List<LocateView> DefaultEnableds { get; } = new List<LocateView>();
	}

	[ProtoContract]
	public class ClassicMenu : IExtensible
	{
		private IExtension extensionData;

		IExtension IExtensible.GetExtensionObject( bool createIfMissing )
			=> Extensible.GetExtensionObject( ref extensionData, createIfMissing );

		[ProtoMember( 1, Name = @"on_menu" )]
		public bool OnMenu { get; set; }

		/// <summary>
		/// ClassicMenu has the same layout as LocateViewMenu, with ClassicMode values in place of
		/// LocateView.
		/// </summary>
		[ProtoMember( 2, Name = @"default_setting" )]
		public ClassicMode DefaultSetting { get; set; }

		[ProtoMember( 3, Name = @"options", IsPacked = true )]
		public List<ClassicMode> Options { get; } = new List<ClassicMode>();

		[ProtoMember( 4, Name = @"default_enabled", IsPacked = true )]
		public List<ClassicMode> DefaultEnableds { get; } = new List<ClassicMode>();
	}

	#endregion
}
