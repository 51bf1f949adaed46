/*
 * Decodes one new-survey event from a raw datalog byte buffer and writes it out as a CSV row or as
 * spreadsheet cells. The fields start DatalogHeaderSize.Size bytes past index and are read in
 * declaration order as five 32-bit values and one 64-bit value, 28 bytes in all. PeekEventCount
 * and PeekEventType read only the first two fields, so a record can be inspected without decoding
 * the rest. WriteLogData, WriteLogDataXls and the two header methods emit the same six columns in
 * the same order, so a change to one must be mirrored in the others.
 */
using System;
using System.Runtime.InteropServices;
using System.Globalization;
using System.Collections.Generic;
using CsvHelper;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Spreadsheet;

namespace dorriFen
{
    /// <summary>
    /// V1 LogEvent_NewSurvey - This gets recorded when the new survey/save survey button is used.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct DatalogNewSurveyRecordV1
    {
        public UInt32 userLogEventCount;
        /// <summary>
        /// Private, so within this struct the event type is set only by FromByteArray and is read
        /// out only through GetDescription.
        /// </summary>
        private logFiles_event_e logEvent;
        public UInt32 survey;
        public logFiles_utility_e utility;
        public UInt32 surveyTimeDate;
        public Int64 surveyTicks;

        /// <summary>
        /// A stored count of 0 returns 1; a stored UInt32.MaxValue wraps to 0 in the default
        /// unchecked context.
        /// </summary>
        public static UInt32 PeekEventCount(byte[] ba, int index = 0)
        {
            int offset = DatalogHeaderSize.Size + index;

            // This field is indexed +1, as the first event has a field of 0 and we need to reflect that as event #1
            return BitConverter.ToUInt32(ba, offset) + 1;
        }

        public static logFiles_event_e PeekEventType(byte[] ba, int index = 0)
        {
            // Skips the four-byte count to land on the event field, the same offset FromByteArray
            // uses for logEvent.
            int offset = DatalogHeaderSize.Size + index + sizeof(UInt32);
            return (logFiles_event_e)BitConverter.ToUInt32(ba, offset);
        }

        /// <summary>
        /// BitConverter reads in the host's byte order, and the buffer must hold at least the
        /// header size plus index plus 28 bytes, or the ToUInt32 or ToInt64 calls throw.
        /// </summary>
        public static DatalogNewSurveyRecordV1 FromByteArray(byte[] ba, int index = 0)
        {
            DatalogNewSurveyRecordV1 recordRead = new DatalogNewSurveyRecordV1();
            int offset = DatalogHeaderSize.Size + index;

            // This field is indexed +1, as the first event has a field of 0 and we need to reflect that as event #1
            recordRead.userLogEventCount = BitConverter.ToUInt32(ba, offset) + 1;
            offset += sizeof(UInt32);

            recordRead.logEvent = (logFiles_event_e)BitConverter.ToUInt32(ba, offset);
            offset += sizeof(UInt32);

            // Counting from the end of the header, survey is read from byte 8, utility from 12,
            // the time-date from 16 and the ticks from bytes 20 to 27.
            recordRead.survey = BitConverter.ToUInt32(ba, offset);
            offset += sizeof(UInt32);

            recordRead.utility = (logFiles_utility_e)BitConverter.ToUInt32(ba, offset);
            offset += sizeof(UInt32);

            recordRead.surveyTimeDate = BitConverter.ToUInt32(ba, offset);
            offset += sizeof(UInt32);

            recordRead.surveyTicks = BitConverter.ToInt64(ba, offset);
            offset += sizeof(Int64);

            return recordRead;
        }

        public void WriteLogData(CsvWriter csv)
        {
            // Numbers are formatted with an en-US culture object rather than the thread's current
            // culture; utility is written as its enum name, or as its number when the value has no
            // name.
            CultureInfo culture = new CultureInfo("en-us", true);

            csv.WriteField(userLogEventCount.ToString(culture));
            csv.WriteField(logEvent.GetDescription());
            csv.WriteField(survey.ToString(culture));
            csv.WriteField(utility.ToString());
            csv.WriteField(surveyTimeDate.ToString(culture));
            csv.WriteField(surveyTicks.ToString(culture));
        }

        public IList<Cell> WriteLogDataXls()
        {
            List<Cell> row = new List<Cell>();

            CultureInfo culture = new CultureInfo("en-us", true);

            // Count, survey number, time-date and ticks are typed CellValues.Number and the two
            // text fields CellValues.String, so spreadsheet tools treat the numeric columns as
            // numbers.
            row.Add(new Cell() { CellValue = new CellValue(userLogEventCount.ToString(culture)), DataType = new EnumValue<CellValues>(CellValues.Number) });
            row.Add(new Cell() { CellValue = new CellValue(logEvent.GetDescription()), DataType = new EnumValue<CellValues>(CellValues.String) });
            row.Add(new Cell() { CellValue = new CellValue(survey.ToString(culture)), DataType = new EnumValue<CellValues>(CellValues.Number) });
            row.Add(new Cell() { CellValue = new CellValue(utility.ToString()), DataType = new EnumValue<CellValues>(CellValues.String) });
            row.Add(new Cell() { CellValue = new CellValue(surveyTimeDate.ToString(culture)), DataType = new EnumValue<CellValues>(CellValues.Number) });
            row.Add(new Cell() { CellValue = new CellValue(surveyTicks.ToString(culture)), DataType = new EnumValue<CellValues>(CellValues.Number) });
            return row;
        }

        public string GetHeaderText()
        {
            string header =     "Event Count,Event,"
                        + "Survey Number,Utility,Survey Time Date,Survey Ticks";
            return header;
        }

        public IList<Cell> GetHeaderXls()
        {
            List<Cell> row = new List<Cell>();

            row.Add(new Cell() { CellValue = new CellValue("Event Count"), DataType = new EnumValue<CellValues>(CellValues.String) });
            row.Add(new Cell() { CellValue = new CellValue("Event"), DataType = new EnumValue<CellValues>(CellValues.String) });
            row.Add(new Cell() { CellValue = new CellValue("Survey Number"), DataType = new EnumValue<CellValues>(CellValues.String) });
            row.Add(new Cell() { CellValue = new CellValue("Utility"), DataType = new EnumValue<CellValues>(CellValues.String) });
            row.Add(new Cell() { CellValue = new CellValue("Survey Time Date"), DataType = new EnumValue<CellValues>(CellValues.String) });
            row.Add(new Cell() { CellValue = new CellValue("Survey Ticks"), DataType = new EnumValue<CellValues>(CellValues.String) });

            return row;
        }
    }
}
