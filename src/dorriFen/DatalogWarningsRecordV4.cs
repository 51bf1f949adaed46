/*
 * Decodes a versioned warnings log record from a byte buffer, upgrades older record versions to
 * this layout, and writes it out as protobuf warnings, CSV fields or spreadsheet cells.
 * FromByteArray and the Peek methods read fields at fixed offsets after a DatalogHeaderSize.Size
 * header. The FromV1, FromV2 and FromV3 converters fill the fields an older version lacks with
 * defaults. Four warnings share index positions across the enabled and active arrays: 0 overhead
 * cable, 1 swing, 2 shallow depth, 3 overload. The header text, header cells and data writers emit
 * the same fourteen columns in the same order, so they must change together.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using CsvHelper;
using System.Globalization;
using DocumentFormat.OpenXml.Spreadsheet;
using DocumentFormat.OpenXml;
using MyLocator3;

namespace dorriFen
{
    /// <summary>
    /// Fields are private, so records get their values only through the constructor or the static
    /// From methods; every member indexes the arrays from 0 to 3, so they need at least four
    /// elements.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct DatalogWarningsRecordV4
    {
        /// <summary>
        /// Holds the count already raised by one from the stored value, because FromByteArray adds
        /// 1 on read.
        /// </summary>
        uint userLogEventCount; // added v2
        logFiles_event_e logEvent; // added v2
        uint survey; // added v2
        logFiles_utility_e utility; // v3 changed from logFiles_utility_t

        uint surveyTimeDate;
        Int64 surveyTicks;
        /// <summary>
        /// Indexed by warning position 0 to 3; enabled and active use the same index for the same
        /// warning.
        /// </summary>
        bool[] enabled;
        bool[] active;

        /// <summary>
        /// A default(DatalogWarningsRecordV4) skips this constructor and leaves both arrays null,
        /// so records used with the other members need to come from here or a From method; a size
        /// below 4 makes those members throw IndexOutOfRangeException.
        /// </summary>
        public DatalogWarningsRecordV4(int size = 4)
        {
            userLogEventCount = 1;
            logEvent = logFiles_event_e.User_Log;
            survey = 0;
            utility = logFiles_utility_e.Unknown;

            surveyTimeDate = 0;
            surveyTicks = 0;

            enabled = new bool[size];
            active = new bool[size];
        }

        /// <summary>
        /// V1 carries a single enabled flag, copied into all four enabled slots, while active is
        /// copied per index; the event fields become User_Log with a count of 1, and the survey
        /// fields are zeroed.
        /// </summary>
        public static DatalogWarningsRecordV4 FromV1(DatalogWarningsRecordV1 v1) // v4
        {
            DatalogWarningsRecordV4 v4 = new DatalogWarningsRecordV4(4);
            v4.userLogEventCount = 1;
            v4.logEvent = logFiles_event_e.User_Log;
            v4.survey = 0;
            v4.utility = logFiles_utility_e.Unknown;

            v4.surveyTimeDate = 0;
            v4.surveyTicks = 0;

            for (int i = 0; i < 4; i++)
            {
                v4.enabled[i] = v1.enabled;
            }
            for (int i = 0; i < 4; i++)
            {
                v4.active[i] = v1.active[i];
            }
            return v4;
        }

        /// <summary>
        /// V2 supplies per-warning enabled and active arrays, which need at least four elements;
        /// every other field gets the same defaults as FromV1 gives.
        /// </summary>
        public static DatalogWarningsRecordV4 FromV2(DatalogWarningsRecordV2 v2) // v4
        {
            DatalogWarningsRecordV4 v4 = new DatalogWarningsRecordV4(4);
            v4.userLogEventCount = 1;
            v4.logEvent = logFiles_event_e.User_Log;
            v4.survey = 0;
            v4.utility = logFiles_utility_e.Unknown;

            v4.surveyTimeDate = 0;
            v4.surveyTicks = 0;

            for (int i = 0; i < 4; i++)
            {
                v4.enabled[i] = v2.enabled[i];
            }
            for (int i = 0; i < 4; i++)
            {
                v4.active[i] = v2.active[i];
            }
            return v4;
        }
        /// <summary>
        /// The event count and type are carried over from V3, while survey, utility, time and ticks
        /// are still reset to zero and Unknown.
        /// </summary>
        public static DatalogWarningsRecordV4 FromV3(DatalogWarningsRecordV3 v3) // v4
        {
            DatalogWarningsRecordV4 v4 = new DatalogWarningsRecordV4(4);
            v4.userLogEventCount = v3.userLogEventCount;
            v4.logEvent = v3.logEvent;
            v4.survey = 0;
            v4.utility = logFiles_utility_e.Unknown;

            v4.surveyTimeDate = 0;
            v4.surveyTicks = 0;

            for (int i = 0; i < 4; i++)
            {
                v4.enabled[i] = v3.enabled[i];
            }
            for (int i = 0; i < 4; i++)
            {
                v4.active[i] = v3.active[i];
            }
            return v4;
        }
        /// <summary>
        /// Maps each index to its named protobuf pair, e.g. enabled[1] and active[1] become
        /// SwingEnabled and SwingActive.
        /// </summary>
        public static PbLog2.Warnings MakePBLog(DatalogWarningsRecordV4 v4, DatalogHeader header) //v4
        {
            PbLog2.Warnings warnings = new PbLog2.Warnings();

            warnings.OverheadCableEnabled = v4.enabled[0];
            warnings.OverheadCableActive = v4.active[0];
            warnings.SwingEnabled = v4.enabled[1];
            warnings.SwingActive = v4.active[1];
            warnings.ShallowEnabled = v4.enabled[2];
            warnings.ShallowActive = v4.active[2];
            warnings.OverloadEnabled = v4.enabled[3];
            warnings.OverloadActive = v4.active[3];
            return warnings;
        }

        //new in v2
        public static uint PeekEventCount(byte[] ba, int index = 0)
        {
            // The count is the first uint after the header and is stored one less than the value
            // reported: a stored 0 returns 1, and a stored uint.MaxValue wraps to 0 in the default
            // unchecked context.
            int j = DatalogHeaderSize.Size + index;
            return BitConverter.ToUInt32(ba, j) + 1;
        }


        //new in v2
        public static logFiles_event_e PeekEventType(byte[] ba, int index = 0)
        {
            int j = DatalogHeaderSize.Size + index + 4; //+4 to skip past the log count
            // The raw uint is cast without a range check, so a value outside the enum's defined
            // members comes back as an unnamed enum value.
            return (logFiles_event_e)BitConverter.ToUInt32(ba, j);
        }

        //new in v3
        public static LogDetails PeekLogDetails(byte[] ba, int index = 0)
        {
            LogDetails d = new LogDetails();
            // Decodes the whole record, so the buffer must hold all 36 bytes after the header even
            // though only the survey fields are returned.
            DatalogWarningsRecordV4 v4 = FromByteArray(ba, index);
            d.surveyTimeDate = v4.surveyTimeDate;
            d.survey = v4.survey;
            d.surveyTicks = v4.surveyTicks;
            d.utility = v4.utility;
            return d;
        }

        /// <summary>
        /// Layout after the header, counted from index: count at 0, event at 4, survey at 8,
        /// utility at 12, time date at 16, ticks at 20 (8 bytes), enabled at 28 to 31, active at 32
        /// to 35, 36 bytes in all. BitConverter reads in the machine's byte order and throws if the
        /// buffer ends before a field.
        /// </summary>
        public static DatalogWarningsRecordV4 FromByteArray(byte[] ba, int index = 0)
        {
            DatalogWarningsRecordV4 v4 = new DatalogWarningsRecordV4(4);
            int j = DatalogHeaderSize.Size + index;
            // Adds 1 as PeekEventCount does, so both report the same count for the same buffer.
            v4.userLogEventCount = BitConverter.ToUInt32(ba, j) + 1;
            j += 4;
            v4.logEvent = (logFiles_event_e)BitConverter.ToUInt32(ba, j);
            j += 4;
            v4.survey = BitConverter.ToUInt32(ba, j);
            j += 4;
            v4.utility = (logFiles_utility_e)BitConverter.ToUInt32(ba, j);
            j += 4;
            v4.surveyTimeDate = BitConverter.ToUInt32(ba, j);
            j += 4;
            v4.surveyTicks = BitConverter.ToInt64(ba, j);
            j += 8;
            for (int i = 0; i < 4; i++)
            {
                // ToBoolean treats any nonzero byte as true.
                v4.enabled[i] = BitConverter.ToBoolean(ba, j);
                j += 1; // need to add one byte for each, not four
            }
            for (int i = 0; i < 4; i++)
            {
                v4.active[i] = BitConverter.ToBoolean(ba, j);
                j += 1; // need to add one byte for each, not four
            }
            return v4;
        }


        public void WriteLogData(CsvWriter csv)
        {
            // A fixed en-us culture keeps numeric text the same whatever the machine's regional
            // settings are.
            CultureInfo culture = new CultureInfo("en-us", true);

            csv.WriteField(userLogEventCount.ToString(culture));

            // The event column uses the enum's description text, while the utility column uses the
            // plain enum name.
            csv.WriteField(EnumDescription.GetDescription(logEvent));
            csv.WriteField(survey.ToString(culture));
            csv.WriteField(utility.ToString());

            csv.WriteField(surveyTimeDate.ToString(culture));

            csv.WriteField(surveyTicks.ToString(culture));

            // Enabled and active are interleaved per warning to match GetHeaderText; bools print
            // as True or False.
            for (int i = 0; i < 4; i++)
            {
                csv.WriteField(enabled[i].ToString());
                csv.WriteField(active[i].ToString());
            }
        }

        /// <summary>
        /// Produces the same fourteen values in the same order as WriteLogData, as cells for one
        /// spreadsheet row.
        /// </summary>
        public IList<Cell> WriteLogDataXls()
        {
            IList<Cell> dataRow = new List<Cell>();

            CultureInfo culture = new CultureInfo("en-us", true);

            // Numeric fields are typed Number so spreadsheet tools treat them as numbers; event
            // and utility text are String.
            dataRow.Add(new Cell()
            {
                CellValue = new CellValue(userLogEventCount.ToString(culture)),
                DataType = new EnumValue<CellValues>(CellValues.Number)
            });

            dataRow.Add(new Cell()
            {
                CellValue = new CellValue(EnumDescription.GetDescription(logEvent)),
                DataType = new EnumValue<CellValues>(CellValues.String)
            });
            dataRow.Add(new Cell()
            {
                CellValue = new CellValue(survey.ToString(culture)),
                DataType = new EnumValue<CellValues>(CellValues.Number)
            });
            dataRow.Add(new Cell()
            {
                CellValue = new CellValue(utility.ToString()),
                DataType = new EnumValue<CellValues>(CellValues.String)
            });

            dataRow.Add(new Cell()
            {
                CellValue = new CellValue(surveyTimeDate.ToString(culture)),
                DataType = new EnumValue<CellValues>(CellValues.Number)
            });

            dataRow.Add(new Cell()
            {
                CellValue = new CellValue(surveyTicks.ToString(culture)),
                DataType = new EnumValue<CellValues>(CellValues.Number)
            });

            for (int i = 0; i < 4; i++)
            {
                // Flags stay String cells holding True or False rather than spreadsheet booleans.
                dataRow.Add(new Cell()
                {
                    CellValue = new CellValue(enabled[i].ToString()),
                    DataType = new EnumValue<CellValues>(CellValues.String)
                });
                dataRow.Add(new Cell()
                {
                    CellValue = new CellValue(active[i].ToString()),
                    DataType = new EnumValue<CellValues>(CellValues.String)
                });
            }

            return dataRow;
        }

        /// <summary>
        /// Builds one comma-separated header line with no trailing comma after the last column;
        /// warning labels come from warning_e member names, e.g. OVERHEAD_CABLE Enabled.
        /// </summary>
        public string GetHeaderText()
        {
            string v = "Event Count" + ",";
            v = v + "Event" + ",";
            v = v + "Survey Number" + ",";
            v = v + "Utility" + ",";
            v = v + "Survey Time Date" + ",";
            v = v + "Survey Ticks" + ",";
            v = v + warning_e.OVERHEAD_CABLE.ToString() + " " + "Enabled" + ",";
            v = v + warning_e.OVERHEAD_CABLE.ToString() + " " + "Active" + ",";
            v = v + warning_e.SWING.ToString() + " " + "Enabled" + ",";
            v = v + warning_e.SWING.ToString() + " " + "Active" + ",";
            v = v + warning_e.SHALLOW_DEPTH.ToString() + " " + "Enabled" + ",";
            v = v + warning_e.SHALLOW_DEPTH.ToString() + " " + "Active" + ",";
            v = v + warning_e.OVERLOAD.ToString() + " " + "Enabled" + ",";
            v = v + warning_e.OVERLOAD.ToString() + " " + "Active" + "";
            return v;
        }

        /// <summary>
        /// Uses the same fourteen labels as GetHeaderText, one String cell each, so a header row
        /// lines up with WriteLogDataXls rows.
        /// </summary>
        public IList<Cell> GetHeaderXls()
        {
            List<Cell> cells = new List<Cell>();

            cells.Add(new Cell()
            {
                CellValue = new CellValue("Event Count"),
                DataType = new EnumValue<CellValues>(CellValues.String)
            });
            cells.Add(new Cell()
            {
                CellValue = new CellValue("Event"),
                DataType = new EnumValue<CellValues>(CellValues.String)
            });
            cells.Add(new Cell()
            {
                CellValue = new CellValue("Survey Number"),
                DataType = new EnumValue<CellValues>(CellValues.String)
            });
            cells.Add(new Cell()
            {
                CellValue = new CellValue("Utility"),
                DataType = new EnumValue<CellValues>(CellValues.String)
            });
            cells.Add(new Cell()
            {
                CellValue = new CellValue("Survey Time Date"),
                DataType = new EnumValue<CellValues>(CellValues.String)
            });
            cells.Add(new Cell()
            {
                CellValue = new CellValue("Survey Ticks"),
                DataType = new EnumValue<CellValues>(CellValues.String)
            });
            cells.Add(new Cell()
            {
                CellValue = new CellValue(warning_e.OVERHEAD_CABLE.ToString() + " " + "Enabled"),
                DataType = new EnumValue<CellValues>(CellValues.String)
            });
            cells.Add(new Cell()
            {
                CellValue = new CellValue(warning_e.OVERHEAD_CABLE.ToString() + " " + "Active"),
                DataType = new EnumValue<CellValues>(CellValues.String)
            });
            cells.Add(new Cell()
            {
                CellValue = new CellValue(warning_e.SWING.ToString() + " " + "Enabled"),
                DataType = new EnumValue<CellValues>(CellValues.String)
            });
            cells.Add(new Cell()
            {
                CellValue = new CellValue(warning_e.SWING.ToString() + " " + "Active"),
                DataType = new EnumValue<CellValues>(CellValues.String)
            });
            cells.Add(new Cell()
            {
                CellValue = new CellValue(warning_e.SHALLOW_DEPTH.ToString() + " " + "Enabled"),
                DataType = new EnumValue<CellValues>(CellValues.String)
            });
            cells.Add(new Cell()
            {
                CellValue = new CellValue(warning_e.SHALLOW_DEPTH.ToString() + " " + "Active"),
                DataType = new EnumValue<CellValues>(CellValues.String)
            });
            cells.Add(new Cell()
            {
                CellValue = new CellValue(warning_e.OVERLOAD.ToString() + " " + "Enabled"),
                DataType = new EnumValue<CellValues>(CellValues.String)
            });
            cells.Add(new Cell()
            {
                CellValue = new CellValue(warning_e.OVERLOAD.ToString() + " " + "Active"),
                DataType = new EnumValue<CellValues>(CellValues.String)
            });

            return cells;
        }
    }
}
