/*
 * Decodes one DFT datalog record from a byte buffer and turns it into a protobuf message, CSV
 * fields or spreadsheet cells. The record is a block of survey fields followed by a variable count
 * of frequency/gain pairs. FromByteArray is the parser; the Peek methods read single fields at the
 * same offsets without building a record, while PeekLogDetails reuses the full parse. MakePBLog
 * starts a message from one record, and JoinPBLog appends later records' pairs to it when their
 * timestamps match. The header methods always emit eleven columns plus 45 Frequency/Gain pairs,
 * while the row writers emit only the reported pairs, in the same column order.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.InteropServices;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Spreadsheet;
using CsvHelper;
using MyLocator3;


namespace dorriFen
{
    /// <summary>
    /// Sequential layout with Pack=1 fixes the marshalled layout without padding; FromByteArray
    /// does not use it and sets every offset by hand instead.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
    public struct DatalogDftRecordV1
    {
        /// <summary>
        /// After FromByteArray this holds the stored zero-based value plus one, so it runs from 1
        /// up to the number of logs; the constructor's default of 1 fits that one-based form.
        /// </summary>
        private uint userLogEventCount;             // 4 low-high 0-(number_logs_this_trip-1)
        private logFiles_event_e logEvent;          // 4
        private uint survey;                        // 4
        private logFiles_utility_e utility;         // 4
        private uint surveyTimeDate;                // 4 number of seconds since 1/2/2020 00:00:00
        private Int64 surveyTicks;                  // 8 number of 100ns (DateTime ticks)
        private ushort milliseconds;                // 4
        private uint numberLogs;
        public uint thisLogNumber;
        private uint frequenciesTested;
        private uint thisLogFrequenciesReported;

        /// <summary>
        /// The marshaller treats this as a fixed array of 45 DftData values; after parsing, only
        /// the first thisLogFrequenciesReported entries carry data and the rest stay zeroed.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = max_results_per_dft_log)]
        private DftData[] dftData;

        /// <summary>
        /// Sets both the capacity of dftData and the number of Frequency/Gain column pairs that
        /// both header methods always emit.
        /// </summary>
        private const int max_results_per_dft_log = 45;

        /// <summary>
        /// Allocates dftData with the given length, 45 by default; default(DatalogDftRecordV1)
        /// instead leaves the array null and every count zero.
        /// </summary>
        public DatalogDftRecordV1(int size = max_results_per_dft_log)
        {
            userLogEventCount = 1;
            logEvent = logFiles_event_e.User_Log;
            survey = 0;
            utility = logFiles_utility_e.Unknown;
            surveyTimeDate = 0;
            surveyTicks = 0;
            milliseconds = 0;
            numberLogs = 0;
            thisLogNumber = 0;
            frequenciesTested = 0;
            thisLogFrequenciesReported = 0;
      
            dftData = new DftData[size];
        }

        /// <summary>
        /// Created is the header's seconds times 1000 plus the record's millisecond part, e.g.
        /// timeDate 100 and milliseconds 250 give 100250.
        /// </summary>
        public static PbDft MakePBLog(DatalogDftRecordV1 v1, DatalogHeader header)
        {
            PbDft pbDft = new PbDft();

            // The cast comes before the multiply, so the product is computed in 64 bits.
            pbDft.Created = (ulong)header.timeDate * 1000 + v1.milliseconds;
            // LogNumber gets the one-based count that FromByteArray produced, not the stored
            // zero-based value.
            pbDft.LogNumber = v1.userLogEventCount;
            pbDft.LogType = PbHeader.LogType.LogVloc3Dft;

            // Only reported entries are copied, so the message holds between zero and 45 pairs.
            for (int i = 0; i < v1.thisLogFrequenciesReported; i++)
            {
                PbDft.Dft dft = new PbDft.Dft();

                dft.FrequencyHz = v1.dftData[i].frequencyHz;
                dft.GainDecibel = v1.dftData[i].gainDecibel;

                pbDft.Dfts.Add(dft);
            }
            return pbDft;
        }

        /// <summary>
        /// Appends a record's pairs to a message started by MakePBLog, so records sharing a
        /// timestamp are gathered into one message. The match key is the same
        /// seconds×1000+milliseconds value that MakePBLog stored in Created.
        /// </summary>
        public static void JoinPBLog(DatalogDftRecordV1 v1, DatalogHeader header, ref PbDft pbDft)
        {
            // A record whose timestamp differs is skipped without any signal; to keep its data the
            // caller has to start a new message with MakePBLog.
            if ((ulong)header.timeDate * 1000 + v1.milliseconds == pbDft.Created)
            {
                for (int i = 0; i < v1.thisLogFrequenciesReported; i++)
                {
                    PbDft.Dft dft = new PbDft.Dft();

                    dft.FrequencyHz = v1.dftData[i].frequencyHz;
                    dft.GainDecibel = v1.dftData[i].gainDecibel;

                    pbDft.Dfts.Add(dft);
                }
            }
        }

        /// <summary>
        /// Reads the stored event count at the same offset FromByteArray uses and adds one, so both
        /// give the one-based count without parsing the rest.
        /// </summary>
        public static UInt32 PeekEventCount(byte[] ba, int index = 0)
        {
            int i = DatalogHeaderSize.Size + index;
            return BitConverter.ToUInt32(ba, i) + 1;
        }

        /// <summary>
        /// Reads the event type from the second four-byte field after the header, the same offset
        /// FromByteArray reads logEvent from.
        /// </summary>
        public static logFiles_event_e PeekEventType(byte[] ba, int index = 0)
        {
            int i = DatalogHeaderSize.Size + index + 4;        // + 4 to account for user event count
            return (logFiles_event_e)BitConverter.ToUInt32(ba, i);
        }

        /// <summary>
        /// Parses the whole record through FromByteArray and copies only four survey fields, so the
        /// buffer must hold the full record, pairs included, not just the fields read.
        /// </summary>
        public static LogDetails PeekLogDetails(byte[] ba, int index = 0)
        {
            LogDetails ld = new LogDetails();
            DatalogDftRecordV1 log = DatalogDftRecordV1.FromByteArray(ba, index);

            ld.surveyTimeDate = log.surveyTimeDate;
            ld.survey = log.survey;
            ld.surveyTicks = log.surveyTicks;
            ld.utility = log.utility;

            return ld;
        }

        /// <summary>
        /// Reads fields in machine byte order at fixed offsets past DatalogHeaderSize.Size + index:
        /// count +0, event +4, survey +8, utility +12, survey time +16, ticks +20, milliseconds
        /// +28, total logs +32, this log +36, tested +40, reported +44. Pairs start at +48, eight
        /// bytes each, so pair j starts at +48 + 8j (pair 2 at +64).
        /// </summary>
        public static DatalogDftRecordV1 FromByteArray(byte[] ba, int index = 0)
        {
            DatalogDftRecordV1 result = new DatalogDftRecordV1(max_results_per_dft_log);

            //the log header is now in it's own record type
            int i = DatalogHeaderSize.Size + index;
            result.userLogEventCount = BitConverter.ToUInt32(ba, i) + 1;            // show counts up to num_logs_in_file, not num_in_file - 1 [which is what is recorded]
            i += 4;

            result.logEvent = (logFiles_event_e)BitConverter.ToUInt32(ba, i);
            i += 4;

            result.survey = BitConverter.ToUInt32(ba, i);
            i += 4;

            result.utility = (logFiles_utility_e)BitConverter.ToUInt32(ba, i);
            i += 4;

            result.surveyTimeDate = BitConverter.ToUInt32(ba, i);
            i += 4;

            result.surveyTicks = BitConverter.ToInt64(ba, i);
            i += 8;

            // The value is read as 16 bits but the step advances 4, so the record reserves four
            // bytes for it and the upper two are not read.
            result.milliseconds = BitConverter.ToUInt16(ba, i);
            i += 4;

            result.numberLogs = BitConverter.ToUInt32(ba, i);
            i += 4;

            result.thisLogNumber = BitConverter.ToUInt32(ba, i);
            i += 4;

            result.frequenciesTested = BitConverter.ToUInt32(ba, i);
            i += 4;

            result.thisLogFrequenciesReported = BitConverter.ToUInt32(ba, i);
            i += 4;

            // The reported count drives both how many pairs are read and how far i advances;
            // dftData has 45 slots, so the count has to be at most 45.
            for (int j = 0; j < result.thisLogFrequenciesReported; j++)
            {
                result.dftData[j].frequencyHz = BitConverter.ToUInt32(ba, i);
                i += 4;
                result.dftData[j].gainDecibel = BitConverter.ToInt32(ba, i);
                i += 4;
            }
            return result;
        }

        /// <summary>
        /// Writes one CSV row in the column order of GetHeaderText: eleven fixed fields, then a
        /// frequency and gain per reported entry. A row with fewer than 45 results therefore has
        /// fewer fields than the header. No record end is written here.
        /// </summary>
        public void WriteLogData(CsvWriter csv)
        {
            // Numbers are formatted with the en-US culture rather than the thread's current
            // culture.
            CultureInfo cultureEnUs = new CultureInfo("en-us", true);

            csv.WriteField(userLogEventCount.ToString(cultureEnUs));
            // The event column uses EnumDescription's text for the value, while utility below uses
            // the enum member name.
            csv.WriteField(EnumDescription.GetDescription(logEvent));

            csv.WriteField(survey.ToString(cultureEnUs));
            csv.WriteField(utility.ToString());
            csv.WriteField(surveyTimeDate.ToString(cultureEnUs));
            csv.WriteField(surveyTicks.ToString(cultureEnUs));
            csv.WriteField(milliseconds.ToString(cultureEnUs));

            csv.WriteField(numberLogs.ToString(cultureEnUs));
            csv.WriteField(thisLogNumber.ToString(cultureEnUs));
            csv.WriteField(frequenciesTested.ToString(cultureEnUs));
            csv.WriteField(thisLogFrequenciesReported.ToString(cultureEnUs));

            for (UInt32 i = 0; i < thisLogFrequenciesReported; i++)
            {
                csv.WriteField(dftData[i].frequencyHz.ToString(cultureEnUs));
                csv.WriteField(dftData[i].gainDecibel.ToString(cultureEnUs));
            }
        }

        /// <summary>
        /// Builds the spreadsheet row in the same column order as WriteLogData, typing every column
        /// as Number except event and utility, which are String.
        /// </summary>
        public IList<Cell> WriteLogDataXls()
        {
            IList<Cell> cells = new List<Cell>();

            CultureInfo cultureEnUs = new CultureInfo("en-us", true);

            cells.Add(new Cell() { CellValue = new CellValue(userLogEventCount.ToString(cultureEnUs)), DataType = new EnumValue<CellValues>(CellValues.Number) });
            cells.Add(new Cell() { CellValue = new CellValue(EnumDescription.GetDescription(logEvent)), DataType = new EnumValue<CellValues>(CellValues.String) });

            cells.Add(new Cell() { CellValue = new CellValue(survey.ToString(cultureEnUs)), DataType = new EnumValue<CellValues>(CellValues.Number) });
            cells.Add(new Cell() { CellValue = new CellValue(utility.ToString()), DataType = new EnumValue<CellValues>(CellValues.String) });
            cells.Add(new Cell() { CellValue = new CellValue(surveyTimeDate.ToString(cultureEnUs)), DataType = new EnumValue<CellValues>(CellValues.Number) });
            cells.Add(new Cell() { CellValue = new CellValue(surveyTicks.ToString(cultureEnUs)), DataType = new EnumValue<CellValues>(CellValues.Number) });
            cells.Add(new Cell() { CellValue = new CellValue(milliseconds.ToString(cultureEnUs)), DataType = new EnumValue<CellValues>(CellValues.Number) });

            cells.Add(new Cell() { CellValue = new CellValue(numberLogs.ToString(cultureEnUs)), DataType = new EnumValue<CellValues>(CellValues.Number) });
            cells.Add(new Cell() { CellValue = new CellValue(thisLogNumber.ToString(cultureEnUs)), DataType = new EnumValue<CellValues>(CellValues.Number) });
            cells.Add(new Cell() { CellValue = new CellValue(frequenciesTested.ToString(cultureEnUs)), DataType = new EnumValue<CellValues>(CellValues.Number) });
            cells.Add(new Cell() { CellValue = new CellValue(thisLogFrequenciesReported.ToString(cultureEnUs)), DataType = new EnumValue<CellValues>(CellValues.Number) });

            // As in the CSV row, only the reported pairs get cells, so the trailing header columns
            // stay empty when fewer than 45 results are reported.
            for (UInt32 i = 0; i < thisLogFrequenciesReported; i++)
            {
                cells.Add(new Cell() { CellValue = new CellValue(dftData[i].frequencyHz.ToString(cultureEnUs)), DataType = new EnumValue<CellValues>(CellValues.Number) });
                cells.Add(new Cell() { CellValue = new CellValue(dftData[i].gainDecibel.ToString(cultureEnUs)), DataType = new EnumValue<CellValues>(CellValues.Number) });
            }

            return cells;
        }

        /// <summary>
        /// Returns the CSV header line: eleven fixed names, then 45 Frequency,Gain(dB) pairs, 101
        /// columns in all, regardless of how many results this record reports.
        /// </summary>
        public string GetHeaderText()
        {
            string txt = "Event Count,Event,";

            txt += "Survey Number,Utility,Survey Time Date,Survey Ticks,Millisecs,";

            txt += "Total Logs,This Log,Freqs Tested,No.Results";

            for (int i = 0; i < max_results_per_dft_log; i++)
            {
                txt += ",Frequency,Gain(dB)";
            }
            return txt;
        }

        /// <summary>
        /// Spreadsheet counterpart of GetHeaderText, giving the same 101 names as String cells.
        /// </summary>
        public IList<Cell> GetHeaderXls()
        {
            IList<Cell> cells = new List<Cell>();

            cells.Add(new Cell() { CellValue = new CellValue("Event Count"), DataType = new EnumValue<CellValues>(CellValues.String) });
            cells.Add(new Cell() { CellValue = new CellValue("Event"), DataType = new EnumValue<CellValues>(CellValues.String) });

            cells.Add(new Cell() { CellValue = new CellValue("Survey Number"), DataType = new EnumValue<CellValues>(CellValues.String) });
            cells.Add(new Cell() { CellValue = new CellValue("Utility"), DataType = new EnumValue<CellValues>(CellValues.String) });
            cells.Add(new Cell() { CellValue = new CellValue("Survey Time Date"), DataType = new EnumValue<CellValues>(CellValues.String) });
            cells.Add(new Cell() { CellValue = new CellValue("Survey Ticks"), DataType = new EnumValue<CellValues>(CellValues.String) });
            cells.Add(new Cell() { CellValue = new CellValue("Millisecs"), DataType = new EnumValue<CellValues>(CellValues.String) });

            cells.Add(new Cell() { CellValue = new CellValue("Total Logs"), DataType = new EnumValue<CellValues>(CellValues.String) });
            cells.Add(new Cell() { CellValue = new CellValue("This Log"), DataType = new EnumValue<CellValues>(CellValues.String) });
            cells.Add(new Cell() { CellValue = new CellValue("Freqs Tested"), DataType = new EnumValue<CellValues>(CellValues.String) });
            cells.Add(new Cell() { CellValue = new CellValue("No.Results"), DataType = new EnumValue<CellValues>(CellValues.String) });

            for (int i = 0; i < max_results_per_dft_log; i++)
            {
                cells.Add(new Cell() { CellValue = new CellValue("Frequency"), DataType = new EnumValue<CellValues>(CellValues.String) });
                cells.Add(new Cell() { CellValue = new CellValue("Gain(dB)"), DataType = new EnumValue<CellValues>(CellValues.String) });
            }

            return cells;
        }
    };
}
