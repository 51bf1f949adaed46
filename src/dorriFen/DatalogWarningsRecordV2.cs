using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using DocumentFormat.OpenXml.Spreadsheet;
using CsvHelper;
using MyLocator3;

namespace dorriFen
{
  /// <summary>
  /// V3 without the event count and event type: after the header come 4 enabled bytes, then 4
  /// active bytes, 8 bytes in all. FromByteArray decodes it field by field.
  /// </summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct DatalogWarningsRecordV2
  {
    /// <summary>
    /// Indexed by warning_e, as in V3.
    /// </summary>
    public bool[] enabled;
    public bool[] active;

    public DatalogWarningsRecordV2(int size = 4)
    {
      enabled = new bool[size];
      active = new bool[size];
    }

    /// <summary>
    /// The flags map as V4's do, so the record goes through V4.
    /// </summary>
    public static PbLog2.Warnings MakePBLog(DatalogWarningsRecordV2 v2, DatalogHeader header)
    {
      return DatalogWarningsRecordV4.MakePBLog(DatalogWarningsRecordV4.FromV2(v2), header);
    }

    public static DatalogWarningsRecordV2 FromByteArray(byte[] ba, int index = 0)
    {
      DatalogWarningsRecordV2 retVal = new DatalogWarningsRecordV2(4);

      int thisIndex = DatalogHeaderSize.Size + index;

      for (int i = 0; i < 4; i++)
      {
        // BitConverter.ToBoolean treats any nonzero byte as true.
        retVal.enabled[i] = BitConverter.ToBoolean(ba, thisIndex + i);
        retVal.active[i] = BitConverter.ToBoolean(ba, thisIndex + 4 + i);
      }

      return retVal;
    }

    /// <summary>
    /// An Enabled/Active pair for each of the four warnings, in the column order of GetHeaderText.
    /// </summary>
    private IEnumerable<string> Fields()
    {
      for (int i = 0; i < 4; i++)
      {
        yield return enabled[i].ToString();
        yield return active[i].ToString();
      }
    }

    public void WriteLogData(CsvWriter csv)
    {
      foreach (string field in Fields())
      {
        csv.WriteField(field);
      }
    }

    public IList<Cell> WriteLogDataXls()
    {
      return DatalogWarningsRecordV1.StringCells(Fields());
    }

    public string GetHeaderText()
    {
      return string.Join(",", DatalogWarningsRecordV1.WarningTitles(true));
    }

    public IList<Cell> GetHeaderXls()
    {
      return DatalogWarningsRecordV1.StringCells(GetHeaderText().Split(','));
    }
  }
}
