/*
 * Decodes one new-survey user-log record from a raw datalog byte buffer into a fixed-layout
 * struct, then writes it out as a CSV row or as a list of spreadsheet cells. FromByteArray and the
 * two Peek helpers skip DatalogHeaderSize.Size bytes plus a caller-supplied index, then read
 * little-endian fields in a fixed order with fixed widths. WriteLogData and WriteLogDataXls emit
 * the same thirteen columns in the order that GetHeaderText and GetHeaderXls label, so a header
 * call followed by one row call per record gives aligned columns. Text fields are cut at their
 * first NUL char before output.
 */
using CsvHelper;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Spreadsheet;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Text;

namespace dorriFen
{
    // This is a custom survey record that is only exported and export (not saved to a SQLite DB)
    // This record contains both the header information from the UserLogEventRecord_t and the NewSurveyRecord_t byte arrays

    // matches the logFiles_newsurvey_v2_t structure in logFiles.h of the V900 Handheld source code
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct DatalogNewSurveyRecordV2
    {
        /// <summary>
        /// Each width is used twice: as the marshalled array size, and as the exact number of bytes
        /// FromByteArray decodes and skips for that text field.
        /// </summary>
        public const int LOGFILES_NUM_CHARS_TICKET_NUM = 31;
        public const int LOGFILES_NUM_CHARS_EMPLOYEE_ID = 11;
        public const int LOGFILES_NUM_CHARS_LOCATE_NAME = 61;        // changed to 61 to support longer client names in new survey event. 
        public const int LOGFILES_NUM_CHARS_CUSTOMER_CODE = 51;

        /// <summary>
        /// Holds the stored count plus one after FromByteArray, so a stored 0 reads back as 1.
        /// </summary>
        public uint userLogEventCount;

        /// <summary>
        /// Private, so it is set only by the constructor and FromByteArray; output uses its
        /// EnumDescription text, not its enum name.
        /// </summary>
        logFiles_event_e logEvent; // this is read back as the enum type

        public uint survey;

        /// <summary>
        /// Read as a 4-byte word and cast, so values outside the enum's defined members are kept
        /// and print as numbers through ToString.
        /// </summary>
        public logFiles_utility_e utility;
        public uint surveyTimeDate;
        /// <summary>
        /// The only 8-byte field before ticketType, which is why the read offset jumps by 8 here.
        /// </summary>
        public Int64 surveyTicks;

        /// <summary>
        /// Decoded from 4 bytes in FromByteArray, the same width as the other enum fields.
        /// </summary>
        public TicketType ticketType;  // NOTE: this is 32 bits (same as an enum) to match the data structure from the V900

        public Int64 ticketId;


        /// <summary>
        /// After FromByteArray the array length is the decoded char count, not always 31:
        /// multi-byte UTF-8 sequences yield fewer chars, so the writers use the array's own Length.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = LOGFILES_NUM_CHARS_TICKET_NUM)]
        public char[] ticketNumber;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = LOGFILES_NUM_CHARS_EMPLOYEE_ID)]
        public char[] employeeId;

        // was 2 byte padding, changed to use for 
        // Locate ID value added from V9.2.1+ versions for additional identification of survey jobs in MQ
        // added for v9.2.1.4
        public Int64 locateId;



        /// <summary>
        /// Holds 61 decoded bytes, the widest text field in the record.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = LOGFILES_NUM_CHARS_LOCATE_NAME)]
        public char[] locateName;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = LOGFILES_NUM_CHARS_CUSTOMER_CODE)]
        public char[] customerCode;

        /// <summary>
        /// Sets fixed-size, NUL-filled text arrays so the writers can trim at the first NUL even on
        /// a record that was never decoded.
        /// </summary>
        public DatalogNewSurveyRecordV2(TicketType type = TicketType.TicketTypeUnspecified)
        {
            // Defaults to 1, which matches the plus-one count that FromByteArray produces for a
            // stored 0.
            userLogEventCount = 1;
            logEvent = logFiles_event_e.User_Log;  // log file event
            survey = 0;
            utility = logFiles_utility_e.Unknown;
            surveyTimeDate = 0;
            surveyTicks = 0;
            ticketType = type;
            ticketId = 0;
            ticketNumber = new char[LOGFILES_NUM_CHARS_TICKET_NUM];
            employeeId = new char[LOGFILES_NUM_CHARS_EMPLOYEE_ID];

            locateId = 0;
            locateName = new char[LOGFILES_NUM_CHARS_LOCATE_NAME];
            customerCode = new char[LOGFILES_NUM_CHARS_CUSTOMER_CODE];
        }

        // add 1 to return the actual user log event count in the datalog
        public static uint PeekEventCount(byte[] ba, int index = 0)
        {
            // Reads the same word that FromByteArray reads first, without building the struct. For
            // example, a stored 4 returns 5.
            var bi = DatalogHeaderSize.Size + index;
            return BitConverter.ToUInt32(ba, bi) + 1;
        }

        public static logFiles_event_e PeekEventType(byte[] ba, int index = 0)
        {
            // The +4 skips the count word so this reads the event word, the second field
            // FromByteArray reads.
            var bi = DatalogHeaderSize.Size + index + 4; // after count, event
            return (logFiles_event_e)(BitConverter.ToUInt32(ba, bi));
        }

        // convert from byte array to struct
        public static DatalogNewSurveyRecordV2 FromByteArray(byte[] ba, int index = 0)
        {
            var ns = new DatalogNewSurveyRecordV2();

            // Body offsets from bi for index 0: count 0, event 4, survey 8, utility 12, timeDate
            // 16, ticks 20, ticketType 28, ticketId 32, ticketNumber 40, employeeId 71, pad 82,
            // locateId 84, locateName 92, customerCode 153, end 204. The buffer must hold Size +
            // index + 204 bytes, or the reads throw.
            var bi = DatalogHeaderSize.Size + index; // prepended with header

            // The +1 matches PeekEventCount, so both report the same count for a given buffer.
            ns.userLogEventCount = (BitConverter.ToUInt32(ba, bi)) + 1;
            bi += 4;
            ns.logEvent = (logFiles_event_e)(BitConverter.ToUInt32(ba, bi));
            bi += 4;
            ns.survey = BitConverter.ToUInt32(ba, bi);
            bi += 4;
            ns.utility = (logFiles_utility_e)(BitConverter.ToUInt32(ba, bi));
            bi += 4;
            ns.surveyTimeDate = BitConverter.ToUInt32(ba, bi);
            bi += 4;
            ns.surveyTicks = BitConverter.ToInt64(ba, bi);
            bi += 8;
            ns.ticketType = (TicketType)(BitConverter.ToUInt32(ba, bi));
            bi += 4;
            ns.ticketId = BitConverter.ToInt64(ba, bi);
            bi += 8;
            // Embedded NUL bytes decode to '\0' chars and stay in the array; they are stripped
            // only when the record is written.
            ns.ticketNumber = Encoding.UTF8.GetString(ba, bi, LOGFILES_NUM_CHARS_TICKET_NUM).ToCharArray();
            bi += LOGFILES_NUM_CHARS_TICKET_NUM;
            ns.employeeId = Encoding.UTF8.GetString(ba, bi, LOGFILES_NUM_CHARS_EMPLOYEE_ID).ToCharArray();
            bi += LOGFILES_NUM_CHARS_EMPLOYEE_ID;

            // These two bytes carry no data; skipping them puts locateId at body offset 84, and
            // leaving them out would shift every later field.
            bi += 2; // pad

            // added for v9.2.1.4
            ns.locateId = BitConverter.ToInt64(ba, bi);
            bi += 8;

            // Read after locateId, so any change to the pad or the locateId width moves this field
            // and customerCode too.
            ns.locateName = Encoding.UTF8.GetString(ba, bi, LOGFILES_NUM_CHARS_LOCATE_NAME).ToCharArray();
            bi += LOGFILES_NUM_CHARS_LOCATE_NAME;
            ns.customerCode = Encoding.UTF8.GetString(ba, bi, LOGFILES_NUM_CHARS_CUSTOMER_CODE).ToCharArray();
            bi += LOGFILES_NUM_CHARS_CUSTOMER_CODE;

            return ns;
        }

        public void WriteLogData(CsvWriter csv)
        {
            // Formats numbers through en-US rather than the thread's current culture, so the CSV
            // text does not depend on the machine's regional settings.
            var us = new CultureInfo("en-us", true);   // to fix "." as a group separator swiss math, culture issue

            csv.WriteField(userLogEventCount.ToString(us));
            // Uses the description text while utility and ticketType below use enum names, so the
            // three enum columns format differently.
            csv.WriteField(EnumDescription.GetDescription(logEvent));
            csv.WriteField(survey.ToString(us));
            csv.WriteField(utility.ToString());
            csv.WriteField(surveyTimeDate.ToString(us));
            csv.WriteField(surveyTicks.ToString(us));
            csv.WriteField(ticketType.ToString());
            csv.WriteField(ticketId.ToString(us));


            // IndexOf returns -1 when no NUL exists, and the whole array is then used. For
            // example, 'A','B','\0',... gives len 2 and writes "AB".
            var len = Array.IndexOf(ticketNumber, (char)0);
            if (len < 0)
                len = ticketNumber.Length;
            csv.WriteField(new string(ticketNumber, 0, len));

            // Same NUL trim as above, reusing len; each text field is measured on its own array.
            len = Array.IndexOf(employeeId, (char)0);
            if (len < 0)
                len = employeeId.Length;
            csv.WriteField(new string(employeeId, 0, len));

            // Written between employeeId and locateName to match the label order in GetHeaderText.
            csv.WriteField(locateId.ToString(us));

            len = Array.IndexOf(locateName, (char)0);
            if (len < 0)
                len = locateName.Length;
            csv.WriteField(new string(locateName, 0, len));

            len = Array.IndexOf(customerCode, (char)0);
            if (len < 0)
                len = customerCode.Length;
            csv.WriteField(new string(customerCode, 0, len));
        }

        /// <summary>
        /// Builds the same thirteen columns as WriteLogData: numeric fields become Number cells and
        /// text or enum fields become String cells. The cells carry no cell reference, so their
        /// place on the sheet comes from list order alone.
        /// </summary>
        public IList<Cell> WriteLogDataXls()
        {
            var cells = new List<Cell>();

            var us = new CultureInfo("en-us", true);   // to fix "." as a group separator swiss math, culture issue

            // Number cells hold the en-US digit string, which a spreadsheet then reads as a
            // number.
            cells.Add(new Cell()
            {
                CellValue = new CellValue(userLogEventCount.ToString(us)),
                DataType = new EnumValue<CellValues>(CellValues.Number)
            });

            cells.Add(new Cell()
            {
                CellValue = new CellValue(EnumDescription.GetDescription(logEvent)),
                DataType = new EnumValue<CellValues>(CellValues.String)
            });

            cells.Add(new Cell()
            {
                CellValue = new CellValue(survey.ToString(us)),
                DataType = new EnumValue<CellValues>(CellValues.Number)
            });

            cells.Add(new Cell()
            {
                CellValue = new CellValue(utility.ToString()),
                DataType = new EnumValue<CellValues>(CellValues.String)
            });


            cells.Add(new Cell()
            {
                CellValue = new CellValue(surveyTimeDate.ToString(us)),
                DataType = new EnumValue<CellValues>(CellValues.Number)
            });

            cells.Add(new Cell()
            {
                CellValue = new CellValue(surveyTicks.ToString(us)),
                DataType = new EnumValue<CellValues>(CellValues.Number)
            });

            cells.Add(new Cell()
            {
                CellValue = new CellValue(ticketType.ToString()),
                DataType = new EnumValue<CellValues>(CellValues.String)
            });

            cells.Add(new Cell()
            {
                CellValue = new CellValue(ticketId.ToString(us)),
                DataType = new EnumValue<CellValues>(CellValues.Number)
            });

            // The same NUL trim as the CSV path, so both outputs show identical text for each
            // record.
            var len = Array.IndexOf(ticketNumber, (char)0);
            if (len < 0)
                len = ticketNumber.Length;
            cells.Add(new Cell()
            {
                CellValue = new CellValue(new string(ticketNumber, 0, len)),
                DataType = new EnumValue<CellValues>(CellValues.String)
            });

            len = Array.IndexOf(employeeId, (char)0);
            if (len < 0)
                len = employeeId.Length;
            cells.Add(new Cell()
            {
                CellValue = new CellValue(new string(employeeId, 0, len)),
                DataType = new EnumValue<CellValues>(CellValues.String)
            });


            cells.Add(new Cell()
            {
                CellValue = new CellValue(locateId.ToString(us)),
                DataType = new EnumValue<CellValues>(CellValues.Number)
            });


            // Trimming here also drops any padding chars after the name's terminating NUL.
            len = Array.IndexOf(locateName, (char)0);
            if (len < 0)
                len = locateName.Length;
            cells.Add(new Cell()
            {
                CellValue = new CellValue(new string(locateName, 0, len)),
                DataType = new EnumValue<CellValues>(CellValues.String)
            });

            // Last column, matching the final "Customer Code" label in both header methods.
            len = Array.IndexOf(customerCode, (char)0);
            if (len < 0)
                len = customerCode.Length;
            cells.Add(new Cell()
            {
                CellValue = new CellValue(new string(customerCode, 0, len)),
                DataType = new EnumValue<CellValues>(CellValues.String)
            });

            return cells;
        }

        /// <summary>
        /// One comma-joined line with no trailing newline. Its thirteen labels follow the column
        /// order of WriteLogData, and adding a field means updating this method and both writers
        /// together.
        /// </summary>
        public string GetHeaderText()
        {
            string buf;
            buf = "Event Count,Event,";
            buf += "Survey Number,Utility,Survey Time Date,Survey Ticks,";
            buf += "Ticket Type,Ticket ID,Ticket No.,Employee No.,Locate ID,";
            buf += "Locate Name,Customer Code";

            return buf;
        }

        /// <summary>
        /// Header cells are all String type, in the same order as the cells from WriteLogDataXls,
        /// so label index n names data cell n.
        /// </summary>
        public IList<Cell> GetHeaderXls()
        {
            var cells = new List<Cell>();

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
                CellValue = new CellValue("Ticket Type"),
                DataType = new EnumValue<CellValues>(CellValues.String)
            });

            cells.Add(new Cell()
            {
                CellValue = new CellValue("Ticket ID"),
                DataType = new EnumValue<CellValues>(CellValues.String)
            });

            cells.Add(new Cell()
            {
                CellValue = new CellValue("Ticket No."),
                DataType = new EnumValue<CellValues>(CellValues.String)
            });

            cells.Add(new Cell()
            {
                CellValue = new CellValue("Employee ID"),
                DataType = new EnumValue<CellValues>(CellValues.String)
            });

            cells.Add(new Cell()
            {
                CellValue = new CellValue("Locate ID"),
                DataType = new EnumValue<CellValues>(CellValues.String)
            });

            cells.Add(new Cell()
            {
                CellValue = new CellValue("Locate Name"),
                DataType = new EnumValue<CellValues>(CellValues.String)
            });

            cells.Add(new Cell()
            {
                CellValue = new CellValue("Customer Code"),
                DataType = new EnumValue<CellValues>(CellValues.String)
            });

            return cells;
        }
    }

}
