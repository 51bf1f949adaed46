/*
 * Decodes one walk-back record from a raw datalog byte buffer and exports it as a CSV row,
 * spreadsheet cells or a PbWalkBack message. Every reader starts at index plus
 * DatalogHeaderSize.Size, so callers pass the record's start and the header bytes are skipped. The
 * Peek methods read the count or event type without a full parse, while PeekLogDetails and the
 * writers work from a record built by FromByteArray. The CSV and spreadsheet writers emit thirteen
 * values in the same order as the thirteen labels from GetHeaderText and GetHeaderXls.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Globalization;
using CsvHelper;
using DocumentFormat.OpenXml.Spreadsheet;
using MyLocator3;

namespace dorriFen
{
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct DatalogWalkBackRecordV1
    {
        /// <summary>
        /// Fixed width of the description field: both the number of bytes FromByteArray consumes
        /// and the array length the constructor allocates.
        /// </summary>
        private const int logfiles_num_chars_walk_back_descrptn = 32;

        /// <summary>
        /// Holds the stored counter plus one, since every reader adds one to the raw value.
        /// </summary>
        private uint userLogEventCount;
        private logFiles_event_e logEvent;              // log event
        private uint survey;                          // assettype/survey
        private logFiles_utility_e utility;             // utility for this survey
        private uint surveyTimeDate;                    // survey time as date
        private Int64 surveyTicks;                       // survey time in Ticks (100 nanosec) from DateTime(1, 1, 1)
        private UInt16 milliseconds;                      // milliseconds in this second
        private uint id;                              // the walk back ID
        /// <summary>
        /// Marshalled inline as a fixed-length array, so the field has a constant size rather than
        /// being a reference.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = logfiles_num_chars_walk_back_descrptn)]
        private char[] description;                   
        private double latitude;
        private double longitude;
        private float pitchRadians;
        private float rollRadians; 
        /// <summary>
        /// userLogEventCount starts at 1 and logEvent at User_Log, so a record that was never
        /// parsed still exports sensible values; description is sized by the argument, 32 by
        /// default.
        /// </summary>
        public DatalogWalkBackRecordV1(int size = logfiles_num_chars_walk_back_descrptn)
        {
            userLogEventCount = 1;
            logEvent = logFiles_event_e.User_Log;
            survey = 0;
            utility = logFiles_utility_e.Unknown;
            surveyTimeDate = 0;
            surveyTicks = 0;
            milliseconds = 0;
            id = 0;
            latitude = longitude = 0;
            pitchRadians = rollRadians = 0;
            description = new char[size];
        }
        public static PbWalkBack MakePBLog(DatalogWalkBackRecordV1 v1, DatalogHeader header)
        {
            PbWalkBack pbLog = new PbWalkBack();

            // The cast widens timeDate to 64 bits before multiplying, so seconds scaled to
            // milliseconds cannot wrap; for example timeDate 1000 and milliseconds 250 give
            // 1000250.
            pbLog.Created = (UInt64)header.timeDate * 1000 + v1.milliseconds;
            pbLog.LogNumber = v1.userLogEventCount;
            pbLog.LogType = PbHeader.LogType.LogVloc3WalkBack;

            // Only id, pitch and roll reach the nested message; latitude, longitude and
            // description are not copied.
            pbLog.walk_back = new PbWalkBack.WalkBack();
            pbLog.walk_back.Id = v1.id;
            pbLog.walk_back.PitchRadians = v1.pitchRadians;
            pbLog.walk_back.RollRadians = v1.rollRadians;

            return pbLog;
        }
        /// <summary>
        /// Matches the first read in FromByteArray, including the plus one: a stored 0 is returned
        /// as 1.
        /// </summary>
        public static UInt32 PeekEventCount(byte[] ba, int index = 0)
        {
            int i = DatalogHeaderSize.Size + index;
            return BitConverter.ToUInt32(ba, i) + 1;
        }
        public static logFiles_event_e PeekEventType(byte[] ba, int index = 0)
        {
            // The event type is the second 32-bit word, four bytes after the counter.
            int i = DatalogHeaderSize.Size + index + sizeof(UInt32);
            return (logFiles_event_e)BitConverter.ToUInt32(ba, i);
        }
        public static LogDetails PeekLogDetails(byte[] ba, int index = 0)
        {
            LogDetails log = new LogDetails();
            // Decodes the whole record even though only the four survey fields are returned, so
            // the buffer must hold the full record.
            DatalogWalkBackRecordV1 v1Log = FromByteArray(ba, index);
            log.surveyTimeDate = v1Log.surveyTimeDate;
            log.survey = v1Log.survey;
            log.surveyTicks = v1Log.surveyTicks;
            log.utility = v1Log.utility;

            return log;
        }
        public static DatalogWalkBackRecordV1 FromByteArray(byte[] ba, int index = 0)
        {
            DatalogWalkBackRecordV1 log = new DatalogWalkBackRecordV1(logfiles_num_chars_walk_back_descrptn);

            // Fields are read back to back with no padding, matching Pack = 1. BitConverter uses
            // the machine's byte order, and a buffer shorter than the record throws.
            int i = DatalogHeaderSize.Size + index;
            log.userLogEventCount = BitConverter.ToUInt32(ba, i) + 1;
            i += sizeof(UInt32);
            log.logEvent = (logFiles_event_e)BitConverter.ToUInt32(ba, i);
            i += sizeof(UInt32);
            log.survey = BitConverter.ToUInt32(ba, i);
            i += sizeof(UInt32);
            log.utility = (logFiles_utility_e)BitConverter.ToUInt32(ba, i);
            i += sizeof(UInt32);
            log.surveyTimeDate = BitConverter.ToUInt32(ba, i);
            i += sizeof(UInt32);
            log.surveyTicks = BitConverter.ToInt64(ba, i);
            i += sizeof(Int64);
            // Offsets from i's start: count 0, event 4, survey 8, utility 12, surveyTimeDate 16,
            // surveyTicks 20, milliseconds 28.
            log.milliseconds = BitConverter.ToUInt16(ba, i);
            // Advancing four bytes moves past milliseconds and the following two-byte slot,
            // putting id at offset 32.
            i += (sizeof(UInt16) * 2);      // skip read and write indexes
            log.id = BitConverter.ToUInt32(ba, i);
            i += sizeof(UInt32);
            // The description occupies offsets 36 to 67 and always yields 32 chars; ASCII decoding
            // turns bytes above 0x7F into '?'.
            log.description = Encoding.ASCII.GetString(ba, i, logfiles_num_chars_walk_back_descrptn).ToCharArray();
            i += logfiles_num_chars_walk_back_descrptn;
            // Latitude sits at 68, longitude at 76, pitch at 84 and roll at 88, so the record body
            // spans 92 bytes after the header.
            log.latitude = BitConverter.ToDouble(ba, i);
            i += sizeof(double);
            log.longitude = BitConverter.ToDouble(ba, i);
            i += sizeof(double);
            log.pitchRadians = BitConverter.ToSingle(ba, i);
            i += sizeof(float);
            log.rollRadians = BitConverter.ToSingle(ba, i);
            i += sizeof(float);

            return log;
        }
        public void WriteLogData(CsvWriter csv)
        {
            // A fixed en-US culture keeps the decimal separator a dot whatever the machine's
            // locale.
            CultureInfo culture = new CultureInfo("en-us", true);
            // The text is cut at the first NUL, so "AB\0..." exports as "AB"; with no NUL, all 32
            // chars are written.
            int descriptionLength = Array.IndexOf(description, '\0');
            if (descriptionLength < 0) descriptionLength = description.Length;
            csv.WriteField(userLogEventCount.ToString(culture));
            // The event is written through its description text, whereas utility uses the plain
            // enum name.
            csv.WriteField(EnumDescription.GetDescription(logEvent));
            csv.WriteField(survey.ToString(culture));
            csv.WriteField(utility.ToString());
            csv.WriteField(surveyTimeDate.ToString(culture));
            csv.WriteField(surveyTicks.ToString(culture));
            csv.WriteField(milliseconds.ToString(culture));
            csv.WriteField(id.ToString(culture));
            csv.WriteField(new string(description, 0, descriptionLength));
            // F7 keeps seven decimal places, so 51.5 is written as 51.5000000.
            csv.WriteField(latitude.ToString("F7", culture));
            csv.WriteField(longitude.ToString("F7", culture));
            csv.WriteField(pitchRadians.ToString(culture));
            csv.WriteField(rollRadians.ToString(culture));
        }
        /// <summary>
        /// Produces the same thirteen values as WriteLogData, tagging numeric columns as Number
        /// cells so spreadsheets treat them as numbers, not text.
        /// </summary>
        public IList<Cell> WriteLogDataXls()
        {
            List<Cell> cs = new List<Cell>();
            CultureInfo culture = new CultureInfo("en-us", true);
            int descriptionLength = Array.IndexOf(description, '\0');
            if (descriptionLength < 0) descriptionLength = description.Length;
            cs.Add(new Cell() { CellValue = new CellValue(userLogEventCount.ToString(culture)), DataType = CellValues.Number });
            cs.Add(new Cell() { CellValue = new CellValue(EnumDescription.GetDescription(logEvent)), DataType = CellValues.String });
            cs.Add(new Cell() { CellValue = new CellValue(survey.ToString(culture)), DataType = CellValues.Number });
            cs.Add(new Cell() { CellValue = new CellValue(utility.ToString()), DataType = CellValues.String });
            cs.Add(new Cell() { CellValue = new CellValue(surveyTimeDate.ToString(culture)), DataType = CellValues.Number });
            cs.Add(new Cell() { CellValue = new CellValue(surveyTicks.ToString(culture)), DataType = CellValues.Number });
            cs.Add(new Cell() { CellValue = new CellValue(milliseconds.ToString(culture)), DataType = CellValues.Number });
            cs.Add(new Cell() { CellValue = new CellValue(id.ToString(culture)), DataType = CellValues.Number });
            cs.Add(new Cell() { CellValue = new CellValue(new string(description, 0, descriptionLength)), DataType = CellValues.String });
            cs.Add(new Cell() { CellValue = new CellValue(latitude.ToString("F7", culture)), DataType = CellValues.Number });
            cs.Add(new Cell() { CellValue = new CellValue(longitude.ToString("F7", culture)), DataType = CellValues.Number });
            cs.Add(new Cell() { CellValue = new CellValue(pitchRadians.ToString(culture)), DataType = CellValues.Number });
            cs.Add(new Cell() { CellValue = new CellValue(rollRadians.ToString(culture)), DataType = CellValues.Number });
            return cs;
        }
        /// <summary>
        /// Column order must stay in step with WriteLogData; adding or reordering a field means
        /// changing both.
        /// </summary>
        public string GetHeaderText()
        {
            string text =
                "Event Count,Event,"
                + "Survey Number,Utility,Survey Time Date,Survey Ticks,Millisecs,"
                + "ID,Description,Latitude,Longitude,Pitch(rads),Roll(rads)";

            return text;
        }
        /// <summary>
        /// Labels match GetHeaderText one for one and must stay aligned with WriteLogDataXls.
        /// </summary>
        public IList<Cell> GetHeaderXls()
        {
            List<Cell> cs = new List<Cell>();
            cs.Add(new Cell() { CellValue = new CellValue("Event Count"), DataType = CellValues.String });
            cs.Add(new Cell() { CellValue = new CellValue("Event"), DataType = CellValues.String });
            cs.Add(new Cell() { CellValue = new CellValue("Survey Number"), DataType = CellValues.String });
            cs.Add(new Cell() { CellValue = new CellValue("Utility"), DataType = CellValues.String });
            cs.Add(new Cell() { CellValue = new CellValue("Survey Time Date"), DataType = CellValues.String });
            cs.Add(new Cell() { CellValue = new CellValue("Survey Ticks"), DataType = CellValues.String });
            cs.Add(new Cell() { CellValue = new CellValue("Millisecs"), DataType = CellValues.String });
            cs.Add(new Cell() { CellValue = new CellValue("ID"), DataType = CellValues.String });
            cs.Add(new Cell() { CellValue = new CellValue("Description"), DataType = CellValues.String });
            cs.Add(new Cell() { CellValue = new CellValue("Latitude"), DataType = CellValues.String });
            cs.Add(new Cell() { CellValue = new CellValue("Longitude"), DataType = CellValues.String });
            cs.Add(new Cell() { CellValue = new CellValue("Pitch(rads)"), DataType = CellValues.String });
            cs.Add(new Cell() { CellValue = new CellValue("Roll(rads)"), DataType = CellValues.String });
            return cs;
        }

    }
}
