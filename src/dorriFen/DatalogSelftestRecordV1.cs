/*
 * Converts one self-test record between a raw datalog byte buffer and three outputs. The record
 * holds four values for each of six channels under lower limits, upper limits and readings, plus a
 * pass flag per channel. FromByteArray decodes the record that follows a datalog header in a
 * buffer, and MakePBLog copies the decoded values into a PbST message. WriteLogData and
 * WriteLogDataXls emit one export row, and GetHeaderText and GetHeaderXls build the matching
 * header row, so column order in the writers and the header builders must change together. Every
 * array loop relies on the fixed channel count of six.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.InteropServices;
using CsvHelper;
using DocumentFormat.OpenXml.Spreadsheet;
using MyLocator3;

namespace dorriFen
{
  /// <summary>
  /// Sequential layout with one-byte packing keeps the fields in declaration order and inserts no
  /// padding between them when the struct is marshaled.
  /// </summary>
  [StructLayout (LayoutKind.Sequential, Pack = 1)]
  public struct DatalogSelftestRecordV1
  {
    public uint frequencyHz;
    /// <summary>
    /// In the byte buffer read by FromByteArray this flag occupies a four-byte slot, which is also
    /// the width the marshaler gives a bool field by default.
    /// </summary>
    public bool hardwareGainEnabled;

    /// <summary>
    /// Each ByValArray is marshaled inline as exactly channels elements. The managed arrays must
    /// hold at least six entries for the loops and the fixed indexes in MakePBLog to stay in range.
    /// </summary>
    [MarshalAs (UnmanagedType.ByValArray, SizeConst = channels)]
    public SelftestData[] lowerLimits;

    [MarshalAs (UnmanagedType.ByValArray, SizeConst = channels)]
    public SelftestData[] upperLimits;

    [MarshalAs (UnmanagedType.ByValArray, SizeConst = channels)]
    public SelftestData[] readings;

    [MarshalAs (UnmanagedType.ByValArray, SizeConst = channels)]
    public bool[] passes;

    /// <summary>
    /// Channel count shared by the marshaling sizes, the constructor default and every loop.
    /// Changing it alters the byte layout read by FromByteArray and the number of export columns,
    /// which is 2 + 13 per channel, or 80 at six.
    /// </summary>
    private const int channels = 6;

    /// <summary>
    /// Allocates all four arrays with size elements. For a struct, new DatalogSelftestRecordV1()
    /// with no argument does not run this constructor; it yields the zero-initialized value with
    /// null arrays. Pass a size explicitly, as FromByteArray does, before using the writers. A size
    /// below six makes the loops and MakePBLog throw IndexOutOfRangeException.
    /// </summary>
    public DatalogSelftestRecordV1 (int size = channels)
    {
      frequencyHz = 0;
      hardwareGainEnabled = false;
      lowerLimits = new SelftestData[size];
      upperLimits = new SelftestData[size];
      readings = new SelftestData[size];
      passes = new bool[size];
    }

    /// <summary>
    /// Copies every value of v1 into a new PbST message of type LogVloc3SelfTest. Array index maps
    /// to channel name in one order for limits, readings and passes: 0 TopHorizontal, 1
    /// TopVertical, 2 Top90, 3 BottomHorizontal, 4 BottomVertical, 5 Bottom90. The timestamp comes
    /// from header, not from the record.
    /// </summary>
    public static PbST MakePBLog (DatalogSelftestRecordV1 v1, DatalogHeader header)
    {
      // Created is header.timeDate multiplied by 1000, so a timeDate of 1500 becomes 1500000.
      // SelfTest = { ... } is a nested initializer without new: it sets properties on the SelfTest
      // object the PbST constructor already created instead of replacing it.
      PbST newLog = new PbST ()
      {
        Created = header.timeDate * 1000,
        LogType = PbHeader.LogType.LogVloc3SelfTest,
        SelfTest =
        {
          FrequencyHz = v1.frequencyHz,
          HardwareGainEnabled = v1.hardwareGainEnabled
        }
      };

      // Each channel copies magnitude, magnitudeSD, phase and phaseSD into magnitudenT,
      // MagnitudeSd, PhaseRadians and PhaseSd. The LowerLimits and channel objects must already
      // exist, because nothing here creates them.
      newLog.SelfTest.LowerLimits.TopHorizontal.magnitudenT = v1.lowerLimits[0].magnitude;
      newLog.SelfTest.LowerLimits.TopHorizontal.MagnitudeSd = v1.lowerLimits[0].magnitudeSD;
      newLog.SelfTest.LowerLimits.TopHorizontal.PhaseRadians = v1.lowerLimits[0].phase;
      newLog.SelfTest.LowerLimits.TopHorizontal.PhaseSd = v1.lowerLimits[0].phaseSD;
      newLog.SelfTest.LowerLimits.TopVertical.magnitudenT = v1.lowerLimits[1].magnitude;
      newLog.SelfTest.LowerLimits.TopVertical.MagnitudeSd = v1.lowerLimits[1].magnitudeSD;
      newLog.SelfTest.LowerLimits.TopVertical.PhaseRadians = v1.lowerLimits[1].phase;
      newLog.SelfTest.LowerLimits.TopVertical.PhaseSd = v1.lowerLimits[1].phaseSD;
      newLog.SelfTest.LowerLimits.Top90.magnitudenT = v1.lowerLimits[2].magnitude;
      newLog.SelfTest.LowerLimits.Top90.MagnitudeSd = v1.lowerLimits[2].magnitudeSD;
      newLog.SelfTest.LowerLimits.Top90.PhaseRadians = v1.lowerLimits[2].phase;
      newLog.SelfTest.LowerLimits.Top90.PhaseSd = v1.lowerLimits[2].phaseSD;
      newLog.SelfTest.LowerLimits.BottomHorizontal.magnitudenT = v1.lowerLimits[3].magnitude;
      newLog.SelfTest.LowerLimits.BottomHorizontal.MagnitudeSd = v1.lowerLimits[3].magnitudeSD;
      newLog.SelfTest.LowerLimits.BottomHorizontal.PhaseRadians = v1.lowerLimits[3].phase;
      newLog.SelfTest.LowerLimits.BottomHorizontal.PhaseSd = v1.lowerLimits[3].phaseSD;
      newLog.SelfTest.LowerLimits.BottomVertical.magnitudenT = v1.lowerLimits[4].magnitude;
      newLog.SelfTest.LowerLimits.BottomVertical.MagnitudeSd = v1.lowerLimits[4].magnitudeSD;
      newLog.SelfTest.LowerLimits.BottomVertical.PhaseRadians = v1.lowerLimits[4].phase;
      newLog.SelfTest.LowerLimits.BottomVertical.PhaseSd = v1.lowerLimits[4].phaseSD;
      newLog.SelfTest.LowerLimits.Bottom90.magnitudenT = v1.lowerLimits[5].magnitude;
      newLog.SelfTest.LowerLimits.Bottom90.MagnitudeSd = v1.lowerLimits[5].magnitudeSD;
      newLog.SelfTest.LowerLimits.Bottom90.PhaseRadians = v1.lowerLimits[5].phase;
      newLog.SelfTest.LowerLimits.Bottom90.PhaseSd = v1.lowerLimits[5].phaseSD;

      // Same index-to-channel mapping and field order as the lower limits, applied to the upper
      // limits.
      newLog.SelfTest.UpperLimits.TopHorizontal.magnitudenT = v1.upperLimits[0].magnitude;
      newLog.SelfTest.UpperLimits.TopHorizontal.MagnitudeSd = v1.upperLimits[0].magnitudeSD;
      newLog.SelfTest.UpperLimits.TopHorizontal.PhaseRadians = v1.upperLimits[0].phase;
      newLog.SelfTest.UpperLimits.TopHorizontal.PhaseSd = v1.upperLimits[0].phaseSD;
      newLog.SelfTest.UpperLimits.TopVertical.magnitudenT = v1.upperLimits[1].magnitude;
      newLog.SelfTest.UpperLimits.TopVertical.MagnitudeSd = v1.upperLimits[1].magnitudeSD;
      newLog.SelfTest.UpperLimits.TopVertical.PhaseRadians = v1.upperLimits[1].phase;
      newLog.SelfTest.UpperLimits.TopVertical.PhaseSd = v1.upperLimits[1].phaseSD;
      newLog.SelfTest.UpperLimits.Top90.magnitudenT = v1.upperLimits[2].magnitude;
      newLog.SelfTest.UpperLimits.Top90.MagnitudeSd = v1.upperLimits[2].magnitudeSD;
      newLog.SelfTest.UpperLimits.Top90.PhaseRadians = v1.upperLimits[2].phase;
      newLog.SelfTest.UpperLimits.Top90.PhaseSd = v1.upperLimits[2].phaseSD;
      newLog.SelfTest.UpperLimits.BottomHorizontal.magnitudenT = v1.upperLimits[3].magnitude;
      newLog.SelfTest.UpperLimits.BottomHorizontal.MagnitudeSd = v1.upperLimits[3].magnitudeSD;
      newLog.SelfTest.UpperLimits.BottomHorizontal.PhaseRadians = v1.upperLimits[3].phase;
      newLog.SelfTest.UpperLimits.BottomHorizontal.PhaseSd = v1.upperLimits[3].phaseSD;
      newLog.SelfTest.UpperLimits.BottomVertical.magnitudenT = v1.upperLimits[4].magnitude;
      newLog.SelfTest.UpperLimits.BottomVertical.MagnitudeSd = v1.upperLimits[4].magnitudeSD;
      newLog.SelfTest.UpperLimits.BottomVertical.PhaseRadians = v1.upperLimits[4].phase;
      newLog.SelfTest.UpperLimits.BottomVertical.PhaseSd = v1.upperLimits[4].phaseSD;
      newLog.SelfTest.UpperLimits.Bottom90.magnitudenT = v1.upperLimits[5].magnitude;
      newLog.SelfTest.UpperLimits.Bottom90.MagnitudeSd = v1.upperLimits[5].magnitudeSD;
      newLog.SelfTest.UpperLimits.Bottom90.PhaseRadians = v1.upperLimits[5].phase;
      newLog.SelfTest.UpperLimits.Bottom90.PhaseSd = v1.upperLimits[5].phaseSD;

      // Measured values use the same mapping, so Readings.Top90 lines up with LowerLimits.Top90
      // and UpperLimits.Top90.
      newLog.SelfTest.Readings.TopHorizontal.magnitudenT = v1.readings[0].magnitude;
      newLog.SelfTest.Readings.TopHorizontal.MagnitudeSd = v1.readings[0].magnitudeSD;
      newLog.SelfTest.Readings.TopHorizontal.PhaseRadians = v1.readings[0].phase;
      newLog.SelfTest.Readings.TopHorizontal.PhaseSd = v1.readings[0].phaseSD;
      newLog.SelfTest.Readings.TopVertical.magnitudenT = v1.readings[1].magnitude;
      newLog.SelfTest.Readings.TopVertical.MagnitudeSd = v1.readings[1].magnitudeSD;
      newLog.SelfTest.Readings.TopVertical.PhaseRadians = v1.readings[1].phase;
      newLog.SelfTest.Readings.TopVertical.PhaseSd = v1.readings[1].phaseSD;
      newLog.SelfTest.Readings.Top90.magnitudenT = v1.readings[2].magnitude;
      newLog.SelfTest.Readings.Top90.MagnitudeSd = v1.readings[2].magnitudeSD;
      newLog.SelfTest.Readings.Top90.PhaseRadians = v1.readings[2].phase;
      newLog.SelfTest.Readings.Top90.PhaseSd = v1.readings[2].phaseSD;
      newLog.SelfTest.Readings.BottomHorizontal.magnitudenT = v1.readings[3].magnitude;
      newLog.SelfTest.Readings.BottomHorizontal.MagnitudeSd = v1.readings[3].magnitudeSD;
      newLog.SelfTest.Readings.BottomHorizontal.PhaseRadians = v1.readings[3].phase;
      newLog.SelfTest.Readings.BottomHorizontal.PhaseSd = v1.readings[3].phaseSD;
      newLog.SelfTest.Readings.BottomVertical.magnitudenT = v1.readings[4].magnitude;
      newLog.SelfTest.Readings.BottomVertical.MagnitudeSd = v1.readings[4].magnitudeSD;
      newLog.SelfTest.Readings.BottomVertical.PhaseRadians = v1.readings[4].phase;
      newLog.SelfTest.Readings.BottomVertical.PhaseSd = v1.readings[4].phaseSD;
      newLog.SelfTest.Readings.Bottom90.magnitudenT = v1.readings[5].magnitude;
      newLog.SelfTest.Readings.Bottom90.MagnitudeSd = v1.readings[5].magnitudeSD;
      newLog.SelfTest.Readings.Bottom90.PhaseRadians = v1.readings[5].phase;
      newLog.SelfTest.Readings.Bottom90.PhaseSd = v1.readings[5].phaseSD;

      // Pass flags follow the same index order as the value groups above.
      newLog.SelfTest.Passes.TopHorizontal = v1.passes[0];
      newLog.SelfTest.Passes.TopVertical = v1.passes[1];
      newLog.SelfTest.Passes.Top90 = v1.passes[2];
      newLog.SelfTest.Passes.BottomHorizontal = v1.passes[3];
      newLog.SelfTest.Passes.BottomVertical = v1.passes[4];
      newLog.SelfTest.Passes.Bottom90 = v1.passes[5];

      return newLog;
    }

    /// <summary>
    /// Decodes a record whose bytes start DatalogHeaderSize.Size bytes after index, so index points
    /// at the start of the header, not the record. BitConverter reads in the host's byte order. The
    /// buffer needs at least index + DatalogHeaderSize.Size + 302 bytes, or BitConverter throws
    /// partway through.
    /// </summary>
    public static DatalogSelftestRecordV1 FromByteArray (byte[] ba, int index = 0)
    {
      DatalogSelftestRecordV1 log = new DatalogSelftestRecordV1 (channels);
      // Offsets after the header: frequency at 0, gain flag at 4, lower limits at 8, upper limits
      // at 104, readings at 200, pass flags at 296, end at 302.
      int startIndex = DatalogHeaderSize.Size + index;

      log.frequencyHz = BitConverter.ToUInt32 (ba, startIndex);
      startIndex += sizeof (uint);
      // ToBoolean reads a single byte and returns true for any nonzero value. The cursor then
      // skips four bytes, so the other three bytes of the slot are never read.
      log.hardwareGainEnabled = BitConverter.ToBoolean (ba, startIndex);
      startIndex += sizeof (uint);

      //Get the Low Limits
      for (int i = 0; i < channels; i++)
      {
        // Each channel takes 16 bytes in the order magnitude, magnitudeSD, phase, phaseSD, so six
        // channels fill 96 bytes. For example, lower-limit channel 2 starts at header offset 8 + 2
        // × 16 = 40.
        log.lowerLimits[i].magnitude = BitConverter.ToSingle (ba, startIndex);
        startIndex += sizeof (float);
        log.lowerLimits[i].magnitudeSD = BitConverter.ToSingle (ba, startIndex);
        startIndex += sizeof (float);
        log.lowerLimits[i].phase = BitConverter.ToSingle (ba, startIndex);
        startIndex += sizeof (float);
        log.lowerLimits[i].phaseSD = BitConverter.ToSingle (ba, startIndex);
        startIndex += sizeof (float);
      }

      //Get the High Limits
      for (int i = 0; i < channels; i++)
      {
        // Upper limits repeat the 16-byte per-channel pattern starting at offset 104.
        log.upperLimits[i].magnitude = BitConverter.ToSingle (ba, startIndex);
        startIndex += sizeof (float);
        log.upperLimits[i].magnitudeSD = BitConverter.ToSingle (ba, startIndex);
        startIndex += sizeof (float);
        log.upperLimits[i].phase = BitConverter.ToSingle (ba, startIndex);
        startIndex += sizeof (float);
        log.upperLimits[i].phaseSD = BitConverter.ToSingle (ba, startIndex);
        startIndex += sizeof (float);
      }

      //Get the Test Readings
      for (int i = 0; i < channels; i++)
      {
        // Readings use the same pattern starting at offset 200.
        log.readings[i].magnitude = BitConverter.ToSingle (ba, startIndex);
        startIndex += sizeof (float);
        log.readings[i].magnitudeSD = BitConverter.ToSingle (ba, startIndex);
        startIndex += sizeof (float);
        log.readings[i].phase = BitConverter.ToSingle (ba, startIndex);
        startIndex += sizeof (float);
        log.readings[i].phaseSD = BitConverter.ToSingle (ba, startIndex);
        startIndex += sizeof (float);
      }

      //Get the Pass/Fail Results
      for (int i = 0; i < channels; i++)
      {
        // Unlike the gain flag, each pass flag takes one byte, six bytes from offset 296.
        log.passes[i] = BitConverter.ToBoolean (ba, startIndex);
        startIndex += sizeof (byte);
      }

      return log;
    }

    /// <summary>
    /// Writes 80 fields to the current CSV record: frequency, gain as HIGH or LOW, then thirteen
    /// per channel. It does not end the record, so the caller must call NextRecord afterwards.
    /// Field order must match GetHeaderText column for column. Null arrays from a zero-initialized
    /// record cause NullReferenceException.
    /// </summary>
    public void WriteLogData (CsvWriter csv)
    {
      // en-US formatting gives a period as decimal separator whatever the thread culture. With
      // useUserOverride true, the user's own changes to en-US settings still apply when en-US is
      // the current user culture.
      CultureInfo culture = new CultureInfo ("en-us", true);
      csv.WriteField (frequencyHz.ToString (culture));
      csv.WriteField (this.hardwareGainEnabled ? "HIGH" : "LOW");

      for (int i = 0; i < channels; i++)
      {
        // Per channel the verdict comes first, then lower, upper and reading grouped by quantity
        // (magnitude, magnitude SD, phase, phase SD) rather than by limit set.
        csv.WriteField (this.passes[i] ? "PASS" : "FAIL");
        csv.WriteField (this.lowerLimits[i].magnitude.ToString (culture));
        csv.WriteField (this.upperLimits[i].magnitude.ToString (culture));
        csv.WriteField (this.readings[i].magnitude.ToString (culture));

        csv.WriteField (this.lowerLimits[i].magnitudeSD.ToString (culture));
        csv.WriteField (this.upperLimits[i].magnitudeSD.ToString (culture));
        csv.WriteField (this.readings[i].magnitudeSD.ToString (culture));

        csv.WriteField (this.lowerLimits[i].phase.ToString (culture));
        csv.WriteField (this.upperLimits[i].phase.ToString (culture));
        csv.WriteField (this.readings[i].phase.ToString (culture));

        csv.WriteField (this.lowerLimits[i].phaseSD.ToString (culture));
        csv.WriteField (this.upperLimits[i].phaseSD.ToString (culture));
        csv.WriteField (this.readings[i].phaseSD.ToString (culture));

      }
    }

    /// <summary>
    /// Builds the same 80 values as WriteLogData, in the same order, as OpenXML cells for one
    /// spreadsheet row, so it must stay aligned with GetHeaderXls.
    /// </summary>
    public IList<Cell> WriteLogDataXls ()
    {
      IList<Cell> cellCollection = new List<Cell> ();
      CultureInfo culture = new CultureInfo ("en-us", true);
      // Number cells hold the en-US text of each value, so decimals use a period; the gain and
      // verdict cells are typed as strings.
      cellCollection.Add (new Cell () { CellValue = new CellValue (frequencyHz.ToString (culture)), DataType = CellValues.Number });
      cellCollection.Add (new Cell () { CellValue = new CellValue (this.hardwareGainEnabled ? "HIGH" : "LOW"), DataType = CellValues.String });

      for (int i = 0; i < channels; i++)
      {
        cellCollection.Add (new Cell () { CellValue = new CellValue (this.passes[i] ? "PASS" : "FAIL"), DataType = CellValues.String });
        cellCollection.Add (new Cell () { CellValue = new CellValue (this.lowerLimits[i].magnitude.ToString (culture)), DataType = CellValues.Number });
        cellCollection.Add (new Cell () { CellValue = new CellValue (this.upperLimits[i].magnitude.ToString (culture)), DataType = CellValues.Number });
        cellCollection.Add (new Cell () { CellValue = new CellValue (this.readings[i].magnitude.ToString (culture)), DataType = CellValues.Number });

        cellCollection.Add (new Cell () { CellValue = new CellValue (this.lowerLimits[i].magnitudeSD.ToString (culture)), DataType = CellValues.Number });
        cellCollection.Add (new Cell () { CellValue = new CellValue (this.upperLimits[i].magnitudeSD.ToString (culture)), DataType = CellValues.Number });
        cellCollection.Add (new Cell () { CellValue = new CellValue (this.readings[i].magnitudeSD.ToString (culture)), DataType = CellValues.Number });

        cellCollection.Add (new Cell () { CellValue = new CellValue (this.lowerLimits[i].phase.ToString (culture)), DataType = CellValues.Number });
        cellCollection.Add (new Cell () { CellValue = new CellValue (this.upperLimits[i].phase.ToString (culture)), DataType = CellValues.Number });
        cellCollection.Add (new Cell () { CellValue = new CellValue (this.readings[i].phase.ToString (culture)), DataType = CellValues.Number });

        cellCollection.Add (new Cell () { CellValue = new CellValue (this.lowerLimits[i].phaseSD.ToString (culture)), DataType = CellValues.Number });
        cellCollection.Add (new Cell () { CellValue = new CellValue (this.upperLimits[i].phaseSD.ToString (culture)), DataType = CellValues.Number });
        cellCollection.Add (new Cell () { CellValue = new CellValue (this.readings[i].phaseSD.ToString (culture)), DataType = CellValues.Number });

      }
      return cellCollection;
    }

    /// <summary>
    /// Returns the CSV header line matching WriteLogData: Freq and Hardware Gain, then thirteen
    /// labels per channel numbered Ch0 to Ch5. "nT" columns label magnitudes and "Rads" columns
    /// label phases. It reads only the channel constant, so it also works on a zero-initialized
    /// record.
    /// </summary>
    public string GetHeaderText ()
    {
      string header = "Freq,Hardware Gain";

      for (int i = 0; i < channels; i++)
      {
        // Each channel group begins with its own comma, so the line has no leading or trailing
        // separator. Labels are not quoted, so a label containing a comma would split into two
        // columns.
        string testStr = String.Format (",Test Result (Ch{0})", i);
        header += testStr;
        header += ",Low Limit(nT),High Limit(nT),Test Reading(nT)";
        header += ",Low Limit(mag SD),High Limit(mag SD),Test Reading(mag SD)";
        header += ",Low Limit(Rads),High Limit(Rads),Test Reading(Rads)";
        header += ",Low Limit(phase SD),High Limit(phase SD),Test Reading(phase SD)";
      }

      return header;
    }

    /// <summary>
    /// Spreadsheet counterpart of GetHeaderText, yielding the same 80 labels as string cells in the
    /// order WriteLogDataXls writes values.
    /// </summary>
    public IList<Cell> GetHeaderXls ()
    {
      IList<Cell> headerCollection = new List<Cell> ();


      headerCollection.Add (new Cell () { CellValue = new CellValue ("Freq"), DataType = CellValues.String });
      headerCollection.Add (new Cell () { CellValue = new CellValue ("Hardware Gain"), DataType = CellValues.String });

      for (int i = 0; i < channels; i++)
      {
        // Channels are numbered from zero, Ch0 to Ch5, matching the index used in the data arrays.
        string testStr = String.Format ("Test Result (Ch{0})", i);
        headerCollection.Add (new Cell () { CellValue = new CellValue (testStr), DataType = CellValues.String });

        headerCollection.Add (new Cell () { CellValue = new CellValue ("Low Limit(nT)"), DataType = CellValues.String });
        headerCollection.Add (new Cell () { CellValue = new CellValue ("High Limit(nT)"), DataType = CellValues.String });
        headerCollection.Add (new Cell () { CellValue = new CellValue ("Test Reading(nT)"), DataType = CellValues.String });

        headerCollection.Add (new Cell () { CellValue = new CellValue ("Low Limit(mag SD)"), DataType = CellValues.String });
        headerCollection.Add (new Cell () { CellValue = new CellValue ("High Limit(mag SD)"), DataType = CellValues.String });
        headerCollection.Add (new Cell () { CellValue = new CellValue ("Test Reading(mag SD)"), DataType = CellValues.String });

        headerCollection.Add (new Cell () { CellValue = new CellValue ("Low Limit(Rads)"), DataType = CellValues.String });
        headerCollection.Add (new Cell () { CellValue = new CellValue ("High Limit(Rads)"), DataType = CellValues.String });
        headerCollection.Add (new Cell () { CellValue = new CellValue ("Test Reading(Rads)"), DataType = CellValues.String });

        headerCollection.Add (new Cell () { CellValue = new CellValue ("Low Limit(phase SD)"), DataType = CellValues.String });
        headerCollection.Add (new Cell () { CellValue = new CellValue ("High Limit(phase SD)"), DataType = CellValues.String });
        headerCollection.Add (new Cell () { CellValue = new CellValue ("Test Reading(phase SD)"), DataType = CellValues.String });
      }

      return headerCollection;
    }
  }

}
