/*
 * Reads one walk-back log record from a raw byte buffer at fixed offsets after the datalog header.
 * It then turns the record into CSV fields, spreadsheet cells or a walk-back message.
 * FromByteArray is the one full parser, and PeekLogDetails reuses it. PeekEventCount and
 * PeekEventType read only the first two words, so a caller can identify a record without parsing
 * all of it. The column titles from GetHeaderText and GetHeaderXls must keep the same
 * thirteen-column order as the values from WriteLogData and WriteLogDataXls. MakePBLog also needs
 * the datalog header, because the record holds only the millisecond part of the creation time.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Runtime.InteropServices;
using CsvHelper;
using System.Globalization;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Spreadsheet;
using MyLocator3;

namespace dorriFen
{
    /// <summary>
    /// Pack = 1 removes alignment padding from the managed layout; FromByteArray does not use this
    /// layout and reads each field at its own explicit offset instead.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct DatalogWalkBackRecordV2
    {
        // Record data
        const int logfiles_num_chars_walk_back_descrptn = 32;
        /// <summary>
        /// Holds the raw count from the buffer plus one, so a stored zero reads back as 1.
        /// </summary>
        uint userLogEventCount;
        logFiles_event_e logEvent;
        uint survey;
        logFiles_utility_e utility;
        uint surveyTimeDate;            // as written to the datalog. surveyTime/1000 for seconds or /1000000 to get YYYYMMDD
        Int64 surveyTicks;
        UInt16 milliseconds;
        UInt64 id;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = logfiles_num_chars_walk_back_descrptn)]
        char[] description;
        double latitude, longitude;
        float pitchRadians, rollRadians;

        /// <summary>
        /// Sets the count to 1 and the event to User_Log, and zeroes every other number. The
        /// description is a zero-filled array of size characters (32 by default), so
        /// DescriptionText on a fresh record returns an empty string.
        /// </summary>
        public DatalogWalkBackRecordV2(int size = logfiles_num_chars_walk_back_descrptn)
        {
            userLogEventCount = 1;
            logEvent = logFiles_event_e.User_Log;
            survey = 0;
            utility = logFiles_utility_e.Unknown;
            surveyTimeDate = 0;
            surveyTicks = 0;
            milliseconds = 0;
            id = 0;
            latitude = longitude = 0.0;
            pitchRadians = rollRadians = 0;
            description = new char[size];
        }


        public static PbWalkBack MakePBLog(DatalogWalkBackRecordV2 v2, DatalogHeader header)
        {
            PbWalkBack pb = new PbWalkBack();
            // Joins the header time with the record's milliseconds: a header timeDate of 1000 and
            // milliseconds of 250 give 1000250.
            pb.Created = header.timeDate * 1000 + v2.milliseconds;
            pb.LogNumber = v2.userLogEventCount;
            pb.LogType = PbHeader.LogType.LogVloc3WalkBack;
            // Only id, pitch and roll go into walk_back; latitude, longitude, description and the
            // survey fields are not copied.
            pb.walk_back = new PbWalkBack.WalkBack();
            pb.walk_back.Id = v2.id;
            pb.walk_back.PitchRadians = v2.pitchRadians;
            pb.walk_back.RollRadians = v2.rollRadians;

            return pb;
        }


        public static uint PeekEventCount(byte[] ba, int index = 0)
        {
            // Uses the same start offset and the same plus-one as FromByteArray, so a peeked count
            // matches the parsed one.
            int i = DatalogHeaderSize.Size + index;

            return BitConverter.ToUInt32(ba, i) + 1;
        }
        public static logFiles_event_e PeekEventType(byte[] ba, int index = 0)
        {
            // The event type is the second four-byte word, four bytes after the count.
            int i = DatalogHeaderSize.Size + index + 4;

            return (logFiles_event_e)BitConverter.ToUInt32(ba, i);
        }

        public static LogDetails PeekLogDetails(byte[] ba, int index = 0)
        {
            LogDetails ld = new LogDetails();
            // Parses the whole record only to copy four survey fields, so ba must hold the full 96
            // record bytes past the header, not just the words being read.
            DatalogWalkBackRecordV2 dwr = DatalogWalkBackRecordV2.FromByteArray(ba, index);
            ld.surveyTimeDate = dwr.surveyTimeDate;
            ld.survey = dwr.survey;
            ld.surveyTicks = dwr.surveyTicks;
            ld.utility = dwr.utility;
            return ld;
        }


        public static DatalogWalkBackRecordV2 FromByteArray(byte[] ba, int index = 0)
        {
            DatalogWalkBackRecordV2 d = new DatalogWalkBackRecordV2(logfiles_num_chars_walk_back_descrptn);
            // Offsets count from the header size plus index; a buffer shorter than that start plus
            // 96 bytes makes BitConverter throw. Values are read in the machine's byte order.
            int i = DatalogHeaderSize.Size + index;
            d.userLogEventCount = BitConverter.ToUInt32(ba, i) + 1;
            i += 4;
            d.logEvent = (logFiles_event_e)BitConverter.ToUInt32(ba, i);
            i += 4;
            d.survey = BitConverter.ToUInt32(ba, i);
            i += 4;
            d.utility = (logFiles_utility_e)BitConverter.ToUInt32(ba, i);
            i += 4;
            d.surveyTimeDate = BitConverter.ToUInt32(ba, i);
            i += 4;
            d.surveyTicks = BitConverter.ToInt64(ba, i);
            i += 8;
            d.milliseconds = BitConverter.ToUInt16(ba, i);
            // Milliseconds is two bytes wide but the cursor moves four, so id starts 32 bytes into
            // the record.
            i += 4;
            d.id = BitConverter.ToUInt64(ba, i);
            i += 8;
            // Each of the 32 bytes becomes one char, and any byte above 127 becomes '?'; trailing
            // NULs are kept here and cut off later by DescriptionText.
            d.description = Encoding.ASCII.GetString(ba, i, logfiles_num_chars_walk_back_descrptn).ToCharArray();  // description created in memory with padding
            i += logfiles_num_chars_walk_back_descrptn;
            d.latitude = BitConverter.ToDouble(ba, i);
            i += 8;
            d.longitude = BitConverter.ToDouble(ba, i);
            i += 8;
            d.pitchRadians = BitConverter.ToSingle(ba, i);
            i += 4;
            d.rollRadians = BitConverter.ToSingle(ba, i);
            i += 4;

            // The cursor ends 96 bytes past the start but is not returned, so a caller walking a
            // buffer must step by the record length itself.
            return d;
        }

        private string DescriptionText()
        {
            // Cuts at the first NUL; with no NUL all 32 characters are used, so "AB" followed by
            // NULs gives "AB".
            int len = Array.IndexOf(description, '\0');
            return new string(description, 0, len < 0 ? description.Length : len);
        }

        public void WriteLogData(CsvWriter csv)
        {
            // A fixed en-US culture keeps a dot as the decimal separator whatever the machine's
            // locale, so decimals never add extra commas to the CSV line.
            System.Globalization.CultureInfo cultNo = new System.Globalization.CultureInfo("en-us", true);

            csv.WriteField(userLogEventCount.ToString(cultNo));
            csv.WriteField(EnumDescription.GetDescription(logEvent));
            csv.WriteField(survey.ToString(cultNo));
            csv.WriteField(utility.ToString());
            csv.WriteField(surveyTimeDate.ToString(cultNo));
            csv.WriteField(surveyTicks.ToString(cultNo));
            csv.WriteField(milliseconds.ToString(cultNo));
            csv.WriteField(id.ToString(cultNo));
            csv.WriteField(DescriptionText());
            // F7 always prints seven decimals, so 51.5 becomes "51.5000000".
            csv.WriteField(latitude.ToString("F7", cultNo));
            csv.WriteField(longitude.ToString("F7", cultNo));

            csv.WriteField(pitchRadians.ToString(cultNo));
            csv.WriteField(rollRadians.ToString(cultNo));
        }

        public IList<Cell> WriteLogDataXls()
        {
            List<Cell> cl = new List<Cell>();
            System.Globalization.CultureInfo cultNo = new System.Globalization.CultureInfo("en-us", true);

            // Numeric fields are typed Number so the spreadsheet can do arithmetic on them; event,
            // utility and description are String. The cells come in the same order as
            // WriteLogData.
            cl.Add(new Cell() { CellValue = new CellValue(userLogEventCount.ToString(cultNo)), DataType = new EnumValue<CellValues>(CellValues.Number) });
            cl.Add(new Cell() { CellValue = new CellValue(EnumDescription.GetDescription(logEvent)), DataType = new EnumValue<CellValues>(CellValues.String) });
            cl.Add(new Cell() { CellValue = new CellValue(survey.ToString(cultNo)), DataType = new EnumValue<CellValues>(CellValues.Number) });
            cl.Add(new Cell() { CellValue = new CellValue(utility.ToString()), DataType = new EnumValue<CellValues>(CellValues.String) });
            cl.Add(new Cell() { CellValue = new CellValue(surveyTimeDate.ToString(cultNo)), DataType = new EnumValue<CellValues>(CellValues.Number) });
            cl.Add(new Cell() { CellValue = new CellValue(surveyTicks.ToString(cultNo)), DataType = new EnumValue<CellValues>(CellValues.Number) });
            cl.Add(new Cell() { CellValue = new CellValue(milliseconds.ToString(cultNo)), DataType = new EnumValue<CellValues>(CellValues.Number) });
            cl.Add(new Cell() { CellValue = new CellValue(id.ToString(cultNo)), DataType = new EnumValue<CellValues>(CellValues.Number) });
            cl.Add(new Cell() { CellValue = new CellValue(DescriptionText()), DataType = new EnumValue<CellValues>(CellValues.String) });
            cl.Add(new Cell() { CellValue = new CellValue(latitude.ToString("F7", cultNo)), DataType = new EnumValue<CellValues>(CellValues.Number) });
            cl.Add(new Cell() { CellValue = new CellValue(longitude.ToString("F7", cultNo)), DataType = new EnumValue<CellValues>(CellValues.Number) });

            cl.Add(new Cell() { CellValue = new CellValue(pitchRadians.ToString(cultNo)), DataType = new EnumValue<CellValues>(CellValues.Number) });
            cl.Add(new Cell() { CellValue = new CellValue(rollRadians.ToString(cultNo)), DataType = new EnumValue<CellValues>(CellValues.Number) });
            return cl;
        }

        public string GetHeaderText()
        {
            // Gives thirteen titles whose order must match WriteLogData field for field; adding a
            // value there needs a title here.
            return "Event Count,Event," +
                   "Survey Number,Utility,Survey Time Date,Survey Ticks,Millisecs," +
                   "ID,Description,Latitude,Longitude,Pitch(rads),Roll(rads)";
        }

        public IList<Cell> GetHeaderXls()
        {
            List<Cell> cl = new List<Cell>();

            // Gives the same titles as GetHeaderText, as String cells, one for each cell that
            // WriteLogDataXls returns.
            cl.Add(new Cell() { CellValue = new CellValue("Event Count"), DataType = new EnumValue<CellValues>(CellValues.String) });
            cl.Add(new Cell() { CellValue = new CellValue("Event"), DataType = new EnumValue<CellValues>(CellValues.String) });
            cl.Add(new Cell() { CellValue = new CellValue("Survey Number"), DataType = new EnumValue<CellValues>(CellValues.String) });
            cl.Add(new Cell() { CellValue = new CellValue("Utility"), DataType = new EnumValue<CellValues>(CellValues.String) });
            cl.Add(new Cell() { CellValue = new CellValue("Survey Time Date"), DataType = new EnumValue<CellValues>(CellValues.String) });
            cl.Add(new Cell() { CellValue = new CellValue("Survey Ticks"), DataType = new EnumValue<CellValues>(CellValues.String) });
            cl.Add(new Cell() { CellValue = new CellValue("Millisecs"), DataType = new EnumValue<CellValues>(CellValues.String) });
            cl.Add(new Cell() { CellValue = new CellValue("ID"), DataType = new EnumValue<CellValues>(CellValues.String) });
            cl.Add(new Cell() { CellValue = new CellValue("Description"), DataType = new EnumValue<CellValues>(CellValues.String) });
            cl.Add(new Cell() { CellValue = new CellValue("Latitude"), DataType = new EnumValue<CellValues>(CellValues.String) });
            cl.Add(new Cell() { CellValue = new CellValue("Longitude"), DataType = new EnumValue<CellValues>(CellValues.String) });

            cl.Add(new Cell() { CellValue = new CellValue("Pitch(rads)"), DataType = new EnumValue<CellValues>(CellValues.String) });
            cl.Add(new Cell() { CellValue = new CellValue("Roll(rads)"), DataType = new EnumValue<CellValues>(CellValues.String) });

            return cl;
        }
    }
}
