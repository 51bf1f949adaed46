using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Spreadsheet;
using CsvHelper;
using MyLocator3;

namespace dorriFen
{
  /// <summary>
  /// The first warnings record: one enabled byte for all warnings, then 4 active bytes, 5 bytes in
  /// all after the header, with no event count or event type. FromByteArray decodes it field by
  /// field.
  /// </summary>
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct DatalogWarningsRecordV1
  {
    public bool enabled;
    /// <summary>
    /// Indexed by warning_e, as in V3.
    /// </summary>
    public bool[] active;

    public DatalogWarningsRecordV1(int size = 4)
    {
      enabled = false;
      active = new bool[size];
    }

    /// <summary>
    /// The flags map as V4's do, so the record goes through V4.
    /// </summary>
    public static PbLog2.Warnings MakePBLog(DatalogWarningsRecordV1 v1, DatalogHeader header)
    {
      return DatalogWarningsRecordV4.MakePBLog(DatalogWarningsRecordV4.FromV1(v1), header);
    }

    public static DatalogWarningsRecordV1 FromByteArray(byte[] ba, int index = 0)
    {
      DatalogWarningsRecordV1 retVal = new DatalogWarningsRecordV1(4);

      int thisIndex = DatalogHeaderSize.Size + index;

      // BitConverter.ToBoolean treats any nonzero byte as true.
      retVal.enabled = BitConverter.ToBoolean(ba, thisIndex);
      for (int i = 0; i < 4; i++)
      {
        retVal.active[i] = BitConverter.ToBoolean(ba, thisIndex + 1 + i);
      }

      return retVal;
    }

    /// <summary>
    /// The shared flag, then the four active flags, in the column order of GetHeaderText.
    /// </summary>
    private IEnumerable<string> Fields()
    {
      return new[] { enabled }.Concat(active).Select(flag => flag.ToString());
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
      return StringCells(Fields());
    }

    public string GetHeaderText()
    {
      return "Enabled," + string.Join(",", WarningTitles(false));
    }

    public IList<Cell> GetHeaderXls()
    {
      return StringCells(GetHeaderText().Split(','));
    }

    /// <summary>
    /// "OVERHEAD_CABLE Active" and the like for the four warnings, each after its "... Enabled"
    /// title when withEnabled is set.
    /// </summary>
    internal static IEnumerable<string> WarningTitles(bool withEnabled)
    {
      for (warning_e w = warning_e.OVERHEAD_CABLE; w < warning_e.WARNING_LAST; w++)
      {
        if (withEnabled)
        {
          yield return w.ToString() + " Enabled";
        }
        yield return w.ToString() + " Active";
      }
    }

    internal static IList<Cell> StringCells(IEnumerable<string> texts)
    {
      return texts.Select(text => new Cell() { CellValue = new CellValue(text), DataType = new EnumValue<CellValues>(CellValues.String) }).ToList();
    }
  }
}
