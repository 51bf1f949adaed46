/*
 * Bundles GNSS assistance input: the device, where the clock time came from, a uint for when it
 * was last set, and a block of raw message bytes with a count beside it.
 */
using ProtoBuf;

namespace ProtoBuf.gen
{
  [global::ProtoBuf.ProtoContract()]
  public class GnssAssist : global::ProtoBuf.IExtensible
  {
    [global::ProtoBuf.ProtoMember(1, Name = @"device")]
    public GnssDevice Device { get; set; }

    [global::ProtoBuf.ProtoMember(2, Name = @"rtc_source")]
    public TimeSource RtcSource { get; set; }

    [global::ProtoBuf.ProtoMember(3, Name = @"rtc_last_time_set")]
    public uint RtcLastTimeSet { get; set; }

    /// <summary>
    /// Null leaves the field off the wire. NumDataMessages travels separately as tag 5, and nothing
    /// in this class checks it against the byte length.
    /// </summary>
    [global::ProtoBuf.ProtoMember(4, Name = @"data_messages")]
    public byte[] DataMessages { get; set; }

    [global::ProtoBuf.ProtoMember(5, Name = @"num_data_messages")]
    public uint NumDataMessages { get; set; }

    private global::ProtoBuf.IExtension __pbn__extensionData;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
  }
}
