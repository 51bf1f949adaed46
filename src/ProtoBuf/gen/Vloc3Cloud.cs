/*
 * Holds cloud connection settings: a despatch server URL, one cellular setup, a GPS warning rule,
 * any number of NTRIP casters and datums, and a default datum number.
 */
using System.Collections.Generic;
using System.ComponentModel;
using ProtoBuf;

namespace ProtoBuf.gen
{
  [global::ProtoBuf.ProtoContract()]
  public class Vloc3Cloud : global::ProtoBuf.IExtensible
  {
    
    [global::ProtoBuf.ProtoMember(1, Name = @"cloud_despatch_server_url")]
    [global::System.ComponentModel.DefaultValue("")]
    public string CloudDespatchServerUrl { get; set; } = "";

    [global::ProtoBuf.ProtoMember(2, Name = @"cellular")]
    public CellSettings Cellular { get; set; }

    [global::ProtoBuf.ProtoMember(3, Name = @"gps_warning")]
    public GpsWarning GpsWarning { get; set; }

    /// <summary>
    /// Each caster is its own tag-4 entry. Reading appends the entries in wire order, and the list
    /// is never null.
    /// </summary>
    [global::ProtoBuf.ProtoMember(4, Name = @"ntrip_casters")]
    public List<NtripCaster> NtripCasters { get; } = new List<NtripCaster>();

    [global::ProtoBuf.ProtoMember(5, Name = @"datums")]
    public List<DatumInfo> Datums { get; } = new List<DatumInfo>();

    /// <summary>
    /// A plain uint. Nothing in this class checks that it matches the Wkid of an entry in Datums,
    /// and a value of 0 is omitted on write.
    /// </summary>
    [global::ProtoBuf.ProtoMember(6, Name = @"default_datum")]
    public uint DefaultDatum { get; set; }

    private global::ProtoBuf.IExtension __pbn__extensionData;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
  }
}
