/*
 * Decodes a fixed block of warning flags that follows a datalog header in a byte buffer, and turns
 * it into a PbLog2.Warnings message, a CSV row or a row of spreadsheet cells. FromByteArray fills
 * the struct first. WriteLogData and WriteLogDataXls then emit columns in the same order as
 * GetHeaderText and GetHeaderXls, so the row methods and header methods must be changed together.
 * The Peek methods read the count and event type from the same offsets without building a record.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Spreadsheet;
using System.Windows;
using System.Globalization;
using CsvHelper;
using MyLocator3;

namespace dorriFen
{
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct DatalogWarningsRecordV3
  {
    /// <summary>
    /// Holds the stored value plus one; see PeekEventCount.
    /// </summary>
    public UInt32 userLogEventCount;
    public logFiles_event_e logEvent;

    /// <summary>
    /// WriteLogData and WriteLogDataXls read indices 0 to 3, so arrays built with a size below 4
    /// make them throw IndexOutOfRangeException.
    /// </summary>
    public bool[] enabled;
    public bool[] active;

    // Constructor
    public DatalogWarningsRecordV3(int size = 4)
    {
      // A count of 1 matches what FromByteArray yields for a stored 0.
      userLogEventCount = 1;
      logEvent = logFiles_event_e.User_Log;
      enabled = new bool[size];
      active = new bool[size];
    }

    /// <summary>
    /// Each flag pair is fetched by casting a warning_e value to an array index, so each of those
    /// values must lie within the arrays' bounds.
    /// </summary>
    public static PbLog2.Warnings MakePBLog(DatalogWarningsRecordV3 v3, DatalogHeader header)
    {
      PbLog2.Warnings retVal = new PbLog2.Warnings();

      retVal.OverheadCableEnabled = v3.enabled[(int)warning_e.OVERHEAD_CABLE];
      retVal.OverheadCableActive = v3.active[(int)warning_e.OVERHEAD_CABLE];

      retVal.SwingEnabled = v3.enabled[(int)warning_e.SWING];
      retVal.SwingActive = v3.active[(int)warning_e.SWING];

      retVal.ShallowEnabled = v3.enabled[(int)warning_e.SHALLOW_DEPTH];
      retVal.ShallowActive = v3.active[(int)warning_e.SHALLOW_DEPTH];

      retVal.OverloadEnabled = v3.enabled[(int)warning_e.OVERLOAD];
      retVal.OverloadActive = v3.active[(int)warning_e.OVERLOAD];

      return retVal;
    }

    public static UInt32 PeekEventCount(byte[] ba, int index = 0)
    {
      // The record starts right after the header, so every offset here is index plus the header
      // size.
      int thisIndex = DatalogHeaderSize.Size + index;

      // The stored count is zero-based. For example, bytes 04 00 00 00 give 5 on a little-endian
      // machine, because BitConverter follows the machine's byte order. A stored 0xFFFFFFFF wraps
      // to 0 in the default unchecked context.
      UInt32 num = BitConverter.ToUInt32(ba, thisIndex) + 1;

      return num;
    }

    public static logFiles_event_e PeekEventType(byte[] ba, int index = 0)
    {
      // Skips the 4-byte count to reach the event type, which is cast to the enum without checking
      // that it is a defined member.
      int thisIndex = DatalogHeaderSize.Size + index + 4;

      UInt32 num = BitConverter.ToUInt32(ba, thisIndex);

      return (logFiles_event_e)num;
    }

    public static DatalogWarningsRecordV3 FromByteArray(byte[] ba, int index = 0)
    {
      DatalogWarningsRecordV3 retVal = new DatalogWarningsRecordV3(4);

      // The layout is a 4-byte count, a 4-byte event, 4 enabled bytes and 4 active bytes, 16 bytes
      // in all. The buffer needs that many bytes past this offset, or BitConverter throws.
      int thisIndex = DatalogHeaderSize.Size + index;

      retVal.userLogEventCount = BitConverter.ToUInt32(ba, thisIndex) + 1;
      thisIndex += 4;

      retVal.logEvent = (logFiles_event_e)BitConverter.ToUInt32(ba, thisIndex);
      thisIndex += 4;

      for (int i = 0; i < 4; i++)
      {
        // ToBoolean treats any nonzero byte as true.
        retVal.enabled[i] = BitConverter.ToBoolean(ba, thisIndex);
        thisIndex += 1;
      }

      for (int i = 0; i < 4; i++)
      {
        retVal.active[i] = BitConverter.ToBoolean(ba, thisIndex);
        thisIndex += 1;
      }

      return retVal;
    }

    public void WriteLogData(CsvWriter csv)
    {
      // A fixed culture keeps the count's text independent of the machine's regional settings.
      CultureInfo cultureInfo = new CultureInfo("en-us", true);
      csv.WriteField(this.userLogEventCount.ToString(cultureInfo));
      csv.WriteField(dorriFen.EnumDescription.GetDescription(this.logEvent));

      for (int i = 0; i < 4; i++)
      {
        // Flags are written as True/False text, one enabled/active pair per index, which matches
        // the paired columns of GetHeaderText.
        csv.WriteField(this.enabled[i].ToString());
        csv.WriteField(this.active[i].ToString());
      }
    }

    public IList<Cell> WriteLogDataXls()
    {
      IList<Cell> retVal = new List<Cell>();
      CultureInfo cultureInfo = new CultureInfo("en-us", true);

      // Only the count cell is typed Number, so spreadsheets treat it as numeric. The event and
      // flags stay as strings.
      retVal.Add(new Cell() { CellValue = new CellValue(this.userLogEventCount.ToString(cultureInfo)), DataType = new EnumValue<CellValues>(CellValues.Number) });
      retVal.Add(new Cell() { CellValue = new CellValue(EnumDescription.GetDescription(this.logEvent)), DataType = new EnumValue<CellValues>(CellValues.String) });

      for (int i = 0; i < 4; i++)
      {
        retVal.Add(new Cell() { CellValue = new CellValue(this.enabled[i].ToString()), DataType = new EnumValue<CellValues>(CellValues.String) });
        retVal.Add(new Cell() { CellValue = new CellValue(this.active[i].ToString()), DataType = new EnumValue<CellValues>(CellValues.String) });
      }

      return retVal;
    }

    public string GetHeaderText()
    {
      // Column names come from warning_e member names, so renaming those members changes the
      // header text.
      return "Event Count," +
        "Event," +
        warning_e.OVERHEAD_CABLE.ToString() + " Enabled," +
        warning_e.OVERHEAD_CABLE.ToString() + " Active," +
        warning_e.SWING.ToString() + " Enabled," +
        warning_e.SWING.ToString() + " Active," +
        warning_e.SHALLOW_DEPTH.ToString() + " Enabled," +
        warning_e.SHALLOW_DEPTH.ToString() + " Active," +
        warning_e.OVERLOAD.ToString() + " Enabled," +
        warning_e.OVERLOAD.ToString() + " Active";
    }

    public IList<Cell> GetHeaderXls()
    {
      List<Cell> retVal = new List<Cell>();
      // Gives the same ten columns, in the same order, as GetHeaderText, with one string cell per
      // column.
      retVal.Add(new Cell() { CellValue = new CellValue("Event Count"), DataType = new EnumValue<CellValues>(CellValues.String) });

      retVal.Add(new Cell() { CellValue = new CellValue("Event"), DataType = new EnumValue<CellValues>(CellValues.String) });

      retVal.Add(new Cell() { CellValue = new CellValue(warning_e.OVERHEAD_CABLE.ToString() + " Enabled"), DataType = new EnumValue<CellValues>(CellValues.String) });
      retVal.Add(new Cell() { CellValue = new CellValue(warning_e.OVERHEAD_CABLE.ToString() + " Active"), DataType = new EnumValue<CellValues>(CellValues.String) });

      retVal.Add(new Cell() { CellValue = new CellValue(warning_e.SWING.ToString() + " Enabled"), DataType = new EnumValue<CellValues>(CellValues.String) });
      retVal.Add(new Cell() { CellValue = new CellValue(warning_e.SWING.ToString() + " Active"), DataType = new EnumValue<CellValues>(CellValues.String) });

      retVal.Add(new Cell() { CellValue = new CellValue(warning_e.SHALLOW_DEPTH.ToString() + " Enabled"), DataType = new EnumValue<CellValues>(CellValues.String) });
      retVal.Add(new Cell() { CellValue = new CellValue(warning_e.SHALLOW_DEPTH.ToString() + " Active"), DataType = new EnumValue<CellValues>(CellValues.String) });

      retVal.Add(new Cell() { CellValue = new CellValue(warning_e.OVERLOAD.ToString() + " Enabled"), DataType = new EnumValue<CellValues>(CellValues.String) });
      retVal.Add(new Cell() { CellValue = new CellValue(warning_e.OVERLOAD.ToString() + " Active"), DataType = new EnumValue<CellValues>(CellValues.String) });

      return retVal;
    }
  }
}
