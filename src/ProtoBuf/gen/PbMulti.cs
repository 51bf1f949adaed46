/*
 * Bundles many log entries of one survey into a single message. It has the same four header fields
 * as PbChange, then one repeated list per record kind (tags 5–14) and an optional SurveyStats
 * under tag 15. Each list is getter-only and starts empty, so callers add to it rather than assign
 * it, and protobuf-net appends every element it reads for that tag. Order within a list follows
 * wire order. The order between different kinds is not kept, because each kind lives under its own
 * tag.
 */
using System.Collections.Generic;
using ProtoBuf;
using MyLocator3;

namespace ProtoBuf.gen
{
  [global::ProtoBuf.ProtoContract()]
  public class PbMulti : global::ProtoBuf.IExtensible
  {
    [global::ProtoBuf.ProtoMember(1, Name = @"survey_id")]
    public ulong SurveyId { get; set; }

    [global::ProtoBuf.ProtoMember(2, Name = @"created")]
    public ulong Created { get; set; }

    [global::ProtoBuf.ProtoMember(3, Name = @"log_number")]
    public uint LogNumber { get; set; }

    [global::ProtoBuf.ProtoMember(4, Name = @"log_type")]
    public PbHeader.LogType LogType { get; set; }

    /// <summary>
    /// An empty list writes nothing, and reading a message without tag 5 leaves the list empty
    /// rather than null.
    /// </summary>
    [global::ProtoBuf.ProtoMember(5, Name = @"log2s")]
    public List<PbLog2> Log2s { get; } = new List<PbLog2>();

    [global::ProtoBuf.ProtoMember(6, Name = @"a_frames")]
    public List<PbAFrame> AFrames { get; } = new List<PbAFrame>();

    [global::ProtoBuf.ProtoMember(7, Name = @"mls")]
    public List<PbML> Mls { get; } = new List<PbML>();

    [global::ProtoBuf.ProtoMember(8, Name = @"self_tests")]
    public List<PbST> SelfTests { get; } = new List<PbST>();

    [global::ProtoBuf.ProtoMember(9, Name = @"dms")]
    public List<PbDM> Dms { get; } = new List<PbDM>();

    [global::ProtoBuf.ProtoMember(10, Name = @"deletes")]
    public List<PbDelete> Deletes { get; } = new List<PbDelete>();

    [global::ProtoBuf.ProtoMember(11, Name = @"dfts")]
    public List<PbDft> Dfts { get; } = new List<PbDft>();

    [global::ProtoBuf.ProtoMember(12, Name = @"walk_backs")]
    public List<PbWalkBack> WalkBacks { get; } = new List<PbWalkBack>();

    [global::ProtoBuf.ProtoMember(13, Name = @"features")]
    public List<PbFeature> Features { get; } = new List<PbFeature>();

    /// <summary>
    /// Holds PbChange records, whose own tags 1–4 repeat this header per entry.
    /// </summary>
    [global::ProtoBuf.ProtoMember(14, Name = @"changes")]
    public List<PbChange> Changes { get; } = new List<PbChange>();

    [global::ProtoBuf.ProtoMember(15, Name = @"survey_stats")]
    public SurveyStats SurveyStats { get; set; }

    private global::ProtoBuf.IExtension __pbn__extensionData;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
  }
}
