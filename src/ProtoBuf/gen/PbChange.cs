/*
 * Records a single change event in a survey log. Tags 1–4 repeat the survey header fields also
 * found on PbMulti. Tag 5 says which record changed and why, tag 6 captures the instrument
 * settings in use, and tags 7–8 attach GPS and warning data of types from PbLog2. The nested
 * Change and Use classes are messages in their own right, each with its own extension store, so
 * unknown tags inside them are kept at that level and not on the outer PbChange.
 */
using ProtoBuf;
using MyLocator3;

namespace ProtoBuf.gen
{
  [global::ProtoBuf.ProtoContract()]
  public class PbChange : global::ProtoBuf.IExtensible
  {
    /// <summary>
    /// A ulong varint; 0 is omitted, so a message read without tag 1 cannot be told apart from one
    /// that held 0. Created behaves the same way.
    /// </summary>
    [global::ProtoBuf.ProtoMember(1, Name = @"survey_id")]
    public ulong SurveyId { get; set; }

    [global::ProtoBuf.ProtoMember(2, Name = @"created")]
    public ulong Created { get; set; }

    [global::ProtoBuf.ProtoMember(3, Name = @"log_number")]
    public uint LogNumber { get; set; }

    [global::ProtoBuf.ProtoMember(4, Name = @"log_type")]
    public PbHeader.LogType LogType { get; set; }

    /// <summary>
    /// Declared without a Name, so protobuf-net uses the member name "change" wherever a name is
    /// needed; the binary wire only carries tag 5. Null means no change details were sent.
    /// </summary>
    [global::ProtoBuf.ProtoMember(5)]
    public PbChange.Change change { get; set; }

    /// <summary>
    /// Also unnamed, so the member name "use" stands in as its name; null when tag 6 is absent.
    /// </summary>
    [global::ProtoBuf.ProtoMember(6)]
    public PbChange.Use use { get; set; }

    [global::ProtoBuf.ProtoMember(7, Name = @"gps")]
    public PbLog2.Gps Gps { get; set; }

    [global::ProtoBuf.ProtoMember(8, Name = @"warnings")]
    public PbLog2.Warnings Warnings { get; set; }

    private global::ProtoBuf.IExtension __pbn__extensionData;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

    /// <summary>
    /// Identifies the affected record by number and gives the Cause for the change.
    /// </summary>
    [global::ProtoBuf.ProtoContract()]
    public class Change : global::ProtoBuf.IExtensible
    {
      [global::ProtoBuf.ProtoMember(1, Name = @"record_number")]
      public uint RecordNumber { get; set; }

      [global::ProtoBuf.ProtoMember(2)]
      public PbChange.Change.Cause cause { get; set; }

      private global::ProtoBuf.IExtension __pbn__extensionData;
      global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

      /// <summary>
      /// Wire values run 0–6. CauseUnknown is 0, so a Change without tag 2, or with the cause set
      /// to 0, reads as CauseUnknown and writes no cause tag at all.
      /// </summary>
      [global::ProtoBuf.ProtoContract()]
      public enum Cause
      {
        
        [global::ProtoBuf.ProtoEnum(Name = @"CAUSE_UNKNOWN")]
        CauseUnknown = 0,
        
        [global::ProtoBuf.ProtoEnum(Name = @"CAUSE_POWER_ON")]
        CausePowerOn = 1,
        
        [global::ProtoBuf.ProtoEnum(Name = @"CAUSE_USE_CHANGE")]
        CauseUseChange = 2,
        
        [global::ProtoBuf.ProtoEnum(Name = @"CAUSE_POWER_OFF")]
        CausePowerOff = 3,
        
        [global::ProtoBuf.ProtoEnum(Name = @"CAUSE_GPS")]
        CauseGps = 4,
        
        [global::ProtoBuf.ProtoEnum(Name = @"CAUSE_WARNING")]
        CauseWarning = 5,
        
        [global::ProtoBuf.ProtoEnum(Name = @"CAUSE_NEW_SURVEY")]
        CauseNewSurvey = 6
      }
  
    }

    /// <summary>
    /// Snapshot of the instrument settings at the time of the change: view, bargraph mode and
    /// target, frequency in Hz, detector and filter choices, gain, tilt, pipe diameter, variant,
    /// accessory, marker settings and DM frequency. These draw on types nested in PbLog, PbLog2,
    /// PbML and PbDM.
    /// </summary>
    [global::ProtoBuf.ProtoContract()]
    public class Use : global::ProtoBuf.IExtensible
    {
      [global::ProtoBuf.ProtoMember(1, Name = @"view")]
      public PbLog.LocateView View { get; set; }

      [global::ProtoBuf.ProtoMember(2, Name = @"bargraph_mode")]
      public PbLog.BargraphMode BargraphMode { get; set; }

      [global::ProtoBuf.ProtoMember(3, Name = @"target")]
      public PbLog.LocateTarget Target { get; set; }

      [global::ProtoBuf.ProtoMember(4, Name = @"frequency_hz")]
      public uint FrequencyHz { get; set; }

      [global::ProtoBuf.ProtoMember(5, Name = @"detector_mode")]
      public PbLog.DetectorMode DetectorMode { get; set; }

      [global::ProtoBuf.ProtoMember(6, Name = @"filter_bandwidth")]
      public PbLog.FilterBandwidth FilterBandwidth { get; set; }

      [global::ProtoBuf.ProtoMember(7, Name = @"direction_method")]
      public PbLog.DirectionMethod DirectionMethod { get; set; }

      /// <summary>
      /// The schema name keeps its capital LO, while the C# property is freqLOtracking. Only tag 8
      /// reaches the binary wire, so renaming either side leaves encoded data readable.
      /// </summary>
      [global::ProtoBuf.ProtoMember(8, Name = @"freq_LO_tracking")]
      public bool freqLOtracking { get; set; }

      [global::ProtoBuf.ProtoMember(9, Name = @"freq_fault_find")]
      public bool FreqFaultFind { get; set; }

      [global::ProtoBuf.ProtoMember(10, Name = @"freq_auto_hardware_gain")]
      public bool FreqAutoHardwareGain { get; set; }

      /// <summary>
      /// An int written as a plain varint. A positive gain such as 12 costs one byte, but a
      /// negative one such as -3 is sign-extended to 64 bits and takes ten bytes.
      /// </summary>
      [global::ProtoBuf.ProtoMember(11, Name = @"gain_decibel")]
      public int GainDecibel { get; set; }

      [global::ProtoBuf.ProtoMember(12, Name = @"tilt_log")]
      public PbLog2.Locate.TiltLog TiltLog { get; set; }

      /// <summary>
      /// A float goes out as four fixed bytes whenever it is nonzero; 0.0 is omitted and reads back
      /// as 0.
      /// </summary>
      [global::ProtoBuf.ProtoMember(13, Name = @"pipe_diameter_metres")]
      public float PipeDiameterMetres { get; set; }

      [global::ProtoBuf.ProtoMember(14, Name = @"variant")]
      public Variant Variant { get; set; }

      [global::ProtoBuf.ProtoMember(15, Name = @"accessory")]
      public PbLog2.Locate.Accessory Accessory { get; set; }

      [global::ProtoBuf.ProtoMember(16, Name = @"dm_foot_attached")]
      public bool DmFootAttached { get; set; }

      [global::ProtoBuf.ProtoMember(17, Name = @"tall_adapter")]
      public PbLog2.Locate.TallAdapter TallAdapter { get; set; }

      [global::ProtoBuf.ProtoMember(18, Name = @"marker_mode")]
      public PbML.Ml.MarkerMode MarkerMode { get; set; }

      [global::ProtoBuf.ProtoMember(19, Name = @"marker")]
      public PbML.Ml.MarkerType Marker { get; set; }

      [global::ProtoBuf.ProtoMember(20, Name = @"dm_frequency")]
      public PbDM.Dm.Frequency DmFrequency { get; set; }

      /// <summary>
      /// Holds any undeclared tag, such as one numbered 21 or above, found inside a Use, so it
      /// survives a read and write cycle.
      /// </summary>
      private global::ProtoBuf.IExtension __pbn__extensionData;
      global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
    }

  }
}
