/*
 * Gathers seven configuration sections under tags 1–7 as bare Vloc3…Cfg payloads. Mloc3Cfg wraps
 * the same payload types with a ConfigLockout each, and CfgRespVloc3 carries one Vloc3Cfg as its
 * config. Each section is independent and null when absent.
 */
using ProtoBuf;
using dorriFen.protobuf;

namespace ProtoBuf.gen
{
  [global::ProtoBuf.ProtoContract()]
  public class Vloc3Cfg : global::ProtoBuf.IExtensible
  {
    /// <summary>
    /// The tag numbers differ from Mloc3Cfg. Features is tag 1 here but tag 3 there, so bytes of
    /// one message cannot be decoded as the other.
    /// </summary>
    [global::ProtoBuf.ProtoMember(1, Name = @"features_config")]
    public Vloc3FeaturesCfg FeaturesConfig { get; set; }

    [global::ProtoBuf.ProtoMember(2, Name = @"options_config")]
    public Vloc3OptionsCfg OptionsConfig { get; set; }

    [global::ProtoBuf.ProtoMember(3, Name = @"cloud_config")]
    public Vloc3CloudCfg CloudConfig { get; set; }

    [global::ProtoBuf.ProtoMember(4, Name = @"menu_config")]
    public Vloc3MenuCfg MenuConfig { get; set; }

    [global::ProtoBuf.ProtoMember(5, Name = @"feature_logging_config")]
    public Vloc3FeatureLoggingCfg FeatureLoggingConfig { get; set; }

    [global::ProtoBuf.ProtoMember(6, Name = @"frequency_table_config")]
    public Vloc3FreqTableCfg FrequencyTableConfig { get; set; }

    [global::ProtoBuf.ProtoMember(7, Name = @"frequencies_config")]
    public Vloc3FrequenciesCfg FrequenciesConfig { get; set; }

    private global::ProtoBuf.IExtension __pbn__extensionData;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
  }
}
