/*
 * Decodes a fixed-layout record of a deleted log from a byte buffer and re-emits it as a protobuf
 * delete message, CSV fields or spreadsheet cells. FromByteArray reads every field in sequence,
 * starting just past the datalog header. PeekEventCount and PeekEventType read the first two words
 * at those same offsets without building the struct. PeekLogDetails decodes the whole record and
 * keeps only the survey fields. The CSV and XLS writers emit nine columns in the order
 * GetHeaderText and GetHeaderXls name them, so a column change must be made in all four methods.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Globalization;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Spreadsheet;
using CsvHelper;
using MyLocator3;

namespace dorriFen {
    /// <summary>
    /// The field order matches the order FromByteArray reads them, and packing is 1 so no padding
    /// falls between the 4-byte and 8-byte fields.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct DatalogLogDeletedRecord {

        /// <summary>
        /// Holds the raw buffer value plus one, so a stored 0 reads back as 1.
        /// </summary>
        public uint userLogEventCount;

        logFiles_event_e logEvent;

        uint survey;
        logFiles_utility_e utility;
        uint surveyTimeDate;
        Int64 surveyTicks;
        public logFiles_record_e deletedType;
        public uint deletedTimeDate;
        public uint deletedLogNumber;

        /// <summary>
        /// The header's time becomes the outer Created and the record's own deleted time becomes
        /// the inner one. The ul suffix widens each uint to ulong before multiplying by 1000, so a
        /// value such as 4,294,967 seconds gives 4,294,967,000 without wrapping at 32 bits.
        /// </summary>
        public static PbDelete MakePBLog(DatalogLogDeletedRecord v1, DatalogHeader header) {
            var p = new PbDelete();
            p.delete = new PbDelete.Delete();
            p.Created = header.timeDate * 1000ul;
            p.LogNumber = v1.userLogEventCount;
            p.LogType = PbHeader.LogType.LogVloc3Delete;

            p.delete.LogType = ConvertPb.logTypeToPb(v1.deletedType);
            p.delete.Created = v1.deletedTimeDate * 1000ul;
            p.delete.LogNumber = v1.deletedLogNumber;
            return p;
        }

        /// <summary>
        /// Reads the same word as FromByteArray and adds the same one, so a caller can check the
        /// count without decoding the rest of the record.
        /// </summary>
        public static uint PeekEventCount(byte[] ba, int index = 0) {
            int i = DatalogHeaderSize.Size + index;
            uint n = BitConverter.ToUInt32(ba, i) + 1;
            return n;
        }
        public static logFiles_event_e PeekEventType(byte[] ba, int index = 0) {
            // The + 4 skips the count word, which puts the event type second.
            int i = DatalogHeaderSize.Size + index + 4;
            logFiles_event_e n = (logFiles_event_e)BitConverter.ToUInt32(ba, i);
            return n;
        }

        public static LogDetails PeekLogDetails(byte[] ba, int index = 0) {
            var d = new LogDetails();
            // Decodes all 40 bytes even though only four survey fields are kept, so the buffer
            // must be as long as FromByteArray needs.
            var r = FromByteArray(ba, index);
            d.surveyTimeDate = r.surveyTimeDate;
            d.survey = r.survey;
            d.surveyTicks = r.surveyTicks;
            d.utility = r.utility;

            return d;
        }

        /// <summary>
        /// The byte offsets after the header are count 0, event 4, survey 8, utility 12, survey
        /// time 16, ticks 20 (8 bytes), deleted type 28, deleted time 32 and deleted number 36. The
        /// buffer therefore needs DatalogHeaderSize.Size + index + 40 bytes, or BitConverter
        /// throws. Values are read in the machine's byte order.
        /// </summary>
        public static DatalogLogDeletedRecord FromByteArray(byte[] ba, int index = 0) {
            var v = new DatalogLogDeletedRecord();


            int i = DatalogHeaderSize.Size + index;
            v.userLogEventCount = BitConverter.ToUInt32(ba, i) + 1; i += 4;
            v.logEvent = (logFiles_event_e)BitConverter.ToUInt32(ba, i); i += 4;
            v.survey = BitConverter.ToUInt32(ba, i); i += 4;
            v.utility = (logFiles_utility_e)BitConverter.ToUInt32(ba, i); i += 4;
            v.surveyTimeDate = BitConverter.ToUInt32(ba, i); i += 4;
            v.surveyTicks = BitConverter.ToInt64(ba, i); i += 8;
            v.deletedType = (logFiles_record_e)BitConverter.ToUInt32(ba, i); i += 4;
            v.deletedTimeDate = BitConverter.ToUInt32(ba, i); i += 4;
            v.deletedLogNumber = BitConverter.ToUInt32(ba, i); i += 4;

            return v;
        }

        public void WriteLogData(CsvWriter csv) {
            // Numbers are formatted with the en-US culture and enums by name. The event uses its
            // description text, not its name.
            CultureInfo ci = new CultureInfo("en-us", true);
            csv.WriteField(userLogEventCount.ToString(ci));
            csv.WriteField(EnumDescription.GetDescription(logEvent));
            csv.WriteField(survey.ToString(ci));
            csv.WriteField(utility.ToString());
            csv.WriteField(surveyTimeDate.ToString(ci));
            csv.WriteField(surveyTicks.ToString(ci));
            csv.WriteField(deletedType.ToString());
            csv.WriteField(deletedTimeDate.ToString(ci));
            csv.WriteField(deletedLogNumber.ToString(ci));
        }

        /// <summary>
        /// Gives the same nine values as WriteLogData, in the same order. Numeric fields are typed
        /// Number so the sheet keeps them as numbers, and enum names are typed String.
        /// </summary>
        public IList<Cell> WriteLogDataXls() {
            List<Cell> cells = new List<Cell>();
            CultureInfo ci = new CultureInfo("en-us", true);

            cells.Add(new Cell() { CellValue = new CellValue(userLogEventCount.ToString(ci)), DataType = new EnumValue<CellValues>(CellValues.Number) });
            cells.Add(new Cell() { CellValue = new CellValue(EnumDescription.GetDescription(logEvent)), DataType = new EnumValue<CellValues>(CellValues.String) });
            cells.Add(new Cell() { CellValue = new CellValue(survey.ToString(ci)), DataType = new EnumValue<CellValues>(CellValues.Number) });
            cells.Add(new Cell() { CellValue = new CellValue(utility.ToString()), DataType = new EnumValue<CellValues>(CellValues.String) });
            cells.Add(new Cell() { CellValue = new CellValue(surveyTimeDate.ToString(ci)), DataType = new EnumValue<CellValues>(CellValues.Number) });
            cells.Add(new Cell() { CellValue = new CellValue(surveyTicks.ToString(ci)), DataType = new EnumValue<CellValues>(CellValues.Number) });
            cells.Add(new Cell() { CellValue = new CellValue(deletedType.ToString()), DataType = new EnumValue<CellValues>(CellValues.String) });
            cells.Add(new Cell() { CellValue = new CellValue(deletedTimeDate.ToString(ci)), DataType = new EnumValue<CellValues>(CellValues.Number) });
            cells.Add(new Cell() { CellValue = new CellValue(deletedLogNumber.ToString(ci)), DataType = new EnumValue<CellValues>(CellValues.Number) });
            return cells;
        }


        /// <summary>
        /// Column order must match WriteLogData, and the commas here must stay in step with the
        /// nine fields it writes.
        /// </summary>
        public string GetHeaderText() {
            string s = "Event Count,Event," +
                "Survey Number,Utility,Survey Time Date,Survey Ticks," +
                "Deleted Type,Deleted Time Date,Deleted Log Number";
            return s;
        }

        /// <summary>
        /// Gives the same nine titles as GetHeaderText, all typed String, aligned with the columns
        /// of WriteLogDataXls.
        /// </summary>
        public IList<Cell> GetHeaderXls() {
            List<Cell> cells = new List<Cell>();

            cells.Add(new Cell() { CellValue = new CellValue("Event Count"), DataType = new EnumValue<CellValues>(CellValues.String) });
            cells.Add(new Cell() { CellValue = new CellValue("Event"), DataType = new EnumValue<CellValues>(CellValues.String) });
            cells.Add(new Cell() { CellValue = new CellValue("Survey Number"), DataType = new EnumValue<CellValues>(CellValues.String) });
            cells.Add(new Cell() { CellValue = new CellValue("Utility"), DataType = new EnumValue<CellValues>(CellValues.String) });
            cells.Add(new Cell() { CellValue = new CellValue("Survey Time Date"), DataType = new EnumValue<CellValues>(CellValues.String) });
            cells.Add(new Cell() { CellValue = new CellValue("Survey Ticks"), DataType = new EnumValue<CellValues>(CellValues.String) });
            cells.Add(new Cell() { CellValue = new CellValue("Deleted Type"), DataType = new EnumValue<CellValues>(CellValues.String) });
            cells.Add(new Cell() { CellValue = new CellValue("Deleted Time Date"), DataType = new EnumValue<CellValues>(CellValues.String) });
            cells.Add(new Cell() { CellValue = new CellValue("Deleted Log Number"), DataType = new EnumValue<CellValues>(CellValues.String) });
            return cells;
        }

    }
}
