/*
 * Lists display and logging feature switches: an OBP format, a set of bool flags, a CAM line
 * frequency choice and a config name. Every bool defaults to false and is written only when true,
 * so a message with every feature off encodes only its non-default fields. Vloc3FeaturesCfg
 * carries one of these under tag 2.
 */
using System.ComponentModel;
using ProtoBuf;

namespace ProtoBuf.gen
{
  [global::ProtoBuf.ProtoContract()]
  public class Vloc3Features : global::ProtoBuf.IExtensible
  {
    
    /// <summary>
    /// Declared first but given tag 11, the highest in the class. The tag, not source order, fixes
    /// its wire identity, so moving the property leaves the encoding unchanged, while renumbering
    /// it would change it.
    /// </summary>
    [global::ProtoBuf.ProtoMember(11, Name = @"config_name")]
    [global::System.ComponentModel.DefaultValue("")]
    public string ConfigName { get; set; } = "";

    [global::ProtoBuf.ProtoMember(1, Name = @"obp_format")]
    public ObpFormat ObpFormat { get; set; }

    [global::ProtoBuf.ProtoMember(2, Name = @"sis_phase_angle_5000")]
    public bool SisPhaseAngle5000 { get; set; }

    [global::ProtoBuf.ProtoMember(3, Name = @"lr_arrows_5000")]
    public bool LrArrows5000 { get; set; }

    [global::ProtoBuf.ProtoMember(4, Name = @"centre_line_5000")]
    public bool CentreLine5000 { get; set; }

    [global::ProtoBuf.ProtoMember(5, Name = @"compass_arrow_5000")]
    public bool CompassArrow5000 { get; set; }

    /// <summary>
    /// An enum-typed field; its zero value is treated as the default and is not written.
    /// </summary>
    [global::ProtoBuf.ProtoMember(6, Name = @"cam_line_frequency")]
    public CamLineF CamLineFrequency { get; set; }

    [global::ProtoBuf.ProtoMember(7, Name = @"dm_foot_off_mapping")]
    public bool DmFootOffMapping { get; set; }

    [global::ProtoBuf.ProtoMember(8, Name = @"background_logging")]
    public bool BackgroundLogging { get; set; }

    [global::ProtoBuf.ProtoMember(9, Name = @"enforce_ticket_use")]
    public bool EnforceTicketUse { get; set; }

    [global::ProtoBuf.ProtoMember(10, Name = @"start_pause_logging")]
    public bool StartPauseLogging { get; set; }

    private global::ProtoBuf.IExtension __pbn__extensionData;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
  }
}
