/*
 * Holds one self-test log record: event and survey values at the top, then six channels, each with
 * a lower limit, an upper limit, a reading and a pass flag. Records are built in three ways.
 * FromV1 and FromV2 copy older record structs into a new one, and FromByteArray parses raw log
 * bytes that follow a DatalogHeaderSize.Size prefix. The Peek methods pull the event count, event
 * type or survey details out of the same bytes. Output goes to a PbST message through MakePBLog,
 * or to a spreadsheet row through WriteLogData for CSV and WriteLogDataXls for Open XML cells. The
 * column order of both writers must match GetHeaderText and GetHeaderXls.
 */
using CsvHelper;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Spreadsheet;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.InteropServices;
using MyLocator3;

namespace dorriFen
{
    /// <summary>
    /// Sequential layout with Pack = 1 keeps the fields in their declared order with no padding
    /// when the struct is marshaled. That order is also the order in which FromByteArray reads the
    /// bytes, so moving a field means changing both. The arrays are null in
    /// default(DatalogSelftestRecordV3), so build a record with the constructor or a From method
    /// before touching any channel data.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct DatalogSelftestRecordV3
    {
        /// <summary>
        /// Event counter. FromByteArray adds one to the stored value, so a stored 0 becomes 1 here.
        /// </summary>
        uint userLogEventCount;
        /// <summary>
        /// Read from the bytes as a 32-bit value and cast. A value that matches no named member is
        /// kept as it is, not rejected.
        /// </summary>
        logFiles_event_e logEvent;
        uint survey;
        logFiles_utility_e utility;
        uint surveyTimeDate;
        /// <summary>
        /// The only 64-bit value in the record; it takes eight bytes in the layout that
        /// FromByteArray reads.
        /// </summary>
        long surveyTicks;
        /// <summary>
        /// Sets the length of every array and the bound of every loop in this struct. MakePBLog and
        /// both header methods also name six positions or six column groups, so changing this
        /// number alone would put them out of step.
        /// </summary>
        const int channels = 6;
        uint frequencyHz;
        /// <summary>
        /// In the byte layout this flag takes a four-byte slot. Both writers print it as HIGH or
        /// LOW rather than as a boolean.
        /// </summary>
        bool hardwareGainEnabled;

        /// <summary>
        /// Per-channel values indexed 0 to 5. The index means the same channel in lowerLimits,
        /// upperLimits, readings and passes. MarshalAs fixes the marshaled length at channels
        /// elements.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = channels)]
        SelftestData[] lowerLimits;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = channels)]
        SelftestData[] upperLimits;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = channels)]
        SelftestData[] readings;

        /// <summary>
        /// One pass flag per channel; each takes a single byte in the layout read by FromByteArray.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = channels)]
        bool[] passes;

        /// <summary>
        /// Sets fixed defaults (count 1, User_Log, Unknown utility, zero survey values, zero
        /// frequency, gain off) and gives each array size elements. Every caller here passes
        /// channels. A smaller size would make the From methods and the writers throw, because they
        /// loop to channels whatever the array length.
        /// </summary>
        public DatalogSelftestRecordV3(int size = channels)
        {
            userLogEventCount = 1;
            logEvent = logFiles_event_e.User_Log;
            survey = 0;
            utility = logFiles_utility_e.Unknown;
            surveyTimeDate = 0;
            surveyTicks = 0;
            frequencyHz = 0;
            hardwareGainEnabled = false;

            // Each new record gets its own arrays. A copy of the struct still shares them, because
            // copying a struct copies the array references.
            lowerLimits = new SelftestData[size];
            upperLimits = new SelftestData[size];
            readings = new SelftestData[size];
            passes = new bool[size];
        }

        /// <summary>
        /// Converts a V1 record by copying its frequency, gain and all channel values into freshly
        /// allocated arrays. Header values that are not taken from v1 get fixed defaults. The
        /// result shares no array with v1.
        /// </summary>
        public static DatalogSelftestRecordV3 FromV1(DatalogSelftestRecordV1 v1)
        {

            DatalogSelftestRecordV3 sT = new DatalogSelftestRecordV3((int)DatalogSelftestRecordV3.channels);

            // None of these comes from v1, and they repeat the constructor's defaults. So every
            // converted V1 record reports count 1, event User_Log and zero survey values.
            sT.userLogEventCount = 1;
            sT.logEvent = logFiles_event_e.User_Log;
            sT.survey = 0;
            sT.utility = logFiles_utility_e.Unknown;
            sT.surveyTimeDate = 0;
            sT.surveyTicks = 0;

            sT.frequencyHz = v1.frequencyHz;
            sT.hardwareGainEnabled = v1.hardwareGainEnabled;

            // Copies field by field into this record's own arrays. v1's arrays must hold at least
            // channels elements or the indexer throws; the same holds for the three loops below.
            for (int i = 0; i < DatalogSelftestRecordV3.channels; i++)
            {
                sT.lowerLimits[i].magnitude = v1.lowerLimits[i].magnitude;
                sT.lowerLimits[i].magnitudeSD = v1.lowerLimits[i].magnitudeSD;
                sT.lowerLimits[i].phase = v1.lowerLimits[i].phase;
                sT.lowerLimits[i].phaseSD = v1.lowerLimits[i].phaseSD;
            }

            for (int i = 0; i < DatalogSelftestRecordV3.channels; i++)
            {
                sT.upperLimits[i].magnitude = v1.upperLimits[i].magnitude;
                sT.upperLimits[i].magnitudeSD = v1.upperLimits[i].magnitudeSD;
                sT.upperLimits[i].phase = v1.upperLimits[i].phase;
                sT.upperLimits[i].phaseSD = v1.upperLimits[i].phaseSD;
            }
            for (int i = 0; i < DatalogSelftestRecordV3.channels; i++)
            {
                sT.readings[i].magnitude = v1.readings[i].magnitude;
                sT.readings[i].magnitudeSD = v1.readings[i].magnitudeSD;
                sT.readings[i].phase = v1.readings[i].phase;
                sT.readings[i].phaseSD = v1.readings[i].phaseSD;
            }
            for (int i = 0; i < DatalogSelftestRecordV3.channels; i++)
            {
                sT.passes[i] = v1.passes[i];
            }

            return sT;
        }

        /// <summary>
        /// Converts a V2 record the same way FromV1 does, except that the event count and event
        /// kind are carried over from v2.
        /// </summary>
        public static DatalogSelftestRecordV3 FromV2(DatalogSelftestRecordV2 v2)
        {

            DatalogSelftestRecordV3 sT = new DatalogSelftestRecordV3((int)DatalogSelftestRecordV3.channels);

            // Count and event come from v2, while the survey, utility and time values still get
            // defaults. A V2 record with count 7 therefore keeps 7, where FromV1 would give 1.
            sT.userLogEventCount = v2.userLogEventCount;
            sT.logEvent = v2.logEvent;
            sT.survey = 0;
            sT.utility = logFiles_utility_e.Unknown;
            sT.surveyTimeDate = 0;
            sT.surveyTicks = 0;

            sT.frequencyHz = v2.frequencyHz;
            sT.hardwareGainEnabled = v2.hardwareGainEnabled;
            // Same per-channel copy as in FromV1; v2's arrays must hold at least channels
            // elements.
            for (int i = 0; i < DatalogSelftestRecordV3.channels; i++)
            {
                sT.lowerLimits[i].magnitude = v2.lowerLimits[i].magnitude;
                sT.lowerLimits[i].magnitudeSD = v2.lowerLimits[i].magnitudeSD;
                sT.lowerLimits[i].phase = v2.lowerLimits[i].phase;
                sT.lowerLimits[i].phaseSD = v2.lowerLimits[i].phaseSD;
            }
            for (int i = 0; i < DatalogSelftestRecordV3.channels; i++)
            {
                sT.upperLimits[i].magnitude = v2.upperLimits[i].magnitude;
                sT.upperLimits[i].magnitudeSD = v2.upperLimits[i].magnitudeSD;
                sT.upperLimits[i].phase = v2.upperLimits[i].phase;
                sT.upperLimits[i].phaseSD = v2.upperLimits[i].phaseSD;
            }
            for (int i = 0; i < DatalogSelftestRecordV3.channels; i++)
            {
                sT.readings[i].magnitude = v2.readings[i].magnitude;
                sT.readings[i].magnitudeSD = v2.readings[i].magnitudeSD;
                sT.readings[i].phase = v2.readings[i].phase;
                sT.readings[i].phaseSD = v2.readings[i].phaseSD;
            }
            for (int i = 0; i < DatalogSelftestRecordV3.channels; i++)
            {
                sT.passes[i] = v2.passes[i];
            }

            return sT;
        }

        /// <summary>
        /// Builds a PbST message from the record. Header values are set in the initializer, and
        /// then each channel's limits, reading and pass flag are assigned to named positions. The
        /// header argument supplies only the creation time.
        /// </summary>
        public static PbST MakePBLog(DatalogSelftestRecordV3 v3, DatalogHeader header)
        {

            // The ul suffix makes the product an unsigned 64-bit value, so a timeDate of
            // 4,000,000,000 gives 4,000,000,000,000 with no 32-bit wrap. LogNumber takes the count
            // as already adjusted by FromByteArray.
            PbST selftest = new PbST()
            {
                Created = header.timeDate * 1000ul,
                LogType = PbHeader.LogType.LogVloc3SelfTest,
                LogNumber = v3.userLogEventCount,
                SelfTest =
                {
                    FrequencyHz = v3.frequencyHz,
                    HardwareGainEnabled = v3.hardwareGainEnabled,
                }

            };

            // data is pointed at each nested position in turn. The channel index maps as 0
            // TopHorizontal, 1 TopVertical, 2 Top90, 3 BottomHorizontal, 4 BottomVertical, 5
            // Bottom90, and the same map is used in every block below.
            PbST.St.Data data;

            data = selftest.SelfTest.LowerLimits.TopHorizontal;
            // magnitude goes to magnitudenT and phase to PhaseRadians, while each SD value goes to
            // its matching Sd field.
            data.magnitudenT = v3.lowerLimits[0].magnitude;
            data.MagnitudeSd = v3.lowerLimits[0].magnitudeSD;
            data.PhaseRadians = v3.lowerLimits[0].phase;
            data.PhaseSd = v3.lowerLimits[0].phaseSD;

            data = selftest.SelfTest.LowerLimits.TopVertical;
            data.magnitudenT = v3.lowerLimits[1].magnitude;
            data.MagnitudeSd = v3.lowerLimits[1].magnitudeSD;
            data.PhaseRadians = v3.lowerLimits[1].phase;
            data.PhaseSd = v3.lowerLimits[1].phaseSD;

            data = selftest.SelfTest.LowerLimits.Top90;
            data.magnitudenT = v3.lowerLimits[2].magnitude;
            data.MagnitudeSd = v3.lowerLimits[2].magnitudeSD;
            data.PhaseRadians = v3.lowerLimits[2].phase;
            data.PhaseSd = v3.lowerLimits[2].phaseSD;

            data = selftest.SelfTest.LowerLimits.BottomHorizontal;
            data.magnitudenT = v3.lowerLimits[3].magnitude;
            data.MagnitudeSd = v3.lowerLimits[3].magnitudeSD;
            data.PhaseRadians = v3.lowerLimits[3].phase;
            data.PhaseSd = v3.lowerLimits[3].phaseSD;

            data = selftest.SelfTest.LowerLimits.BottomVertical;
            data.magnitudenT = v3.lowerLimits[4].magnitude;
            data.MagnitudeSd = v3.lowerLimits[4].magnitudeSD;
            data.PhaseRadians = v3.lowerLimits[4].phase;
            data.PhaseSd = v3.lowerLimits[4].phaseSD;

            data = selftest.SelfTest.LowerLimits.Bottom90;
            data.magnitudenT = v3.lowerLimits[5].magnitude;
            data.MagnitudeSd = v3.lowerLimits[5].magnitudeSD;
            data.PhaseRadians = v3.lowerLimits[5].phase;
            data.PhaseSd = v3.lowerLimits[5].phaseSD;

            // Upper limits use the same index-to-position map as the lower limits above. Changing
            // one block alone would mix up channels.
            data = selftest.SelfTest.UpperLimits.TopHorizontal;
            data.magnitudenT = v3.upperLimits[0].magnitude;
            data.MagnitudeSd = v3.upperLimits[0].magnitudeSD;
            data.PhaseRadians = v3.upperLimits[0].phase;
            data.PhaseSd = v3.upperLimits[0].phaseSD;

            data = selftest.SelfTest.UpperLimits.TopVertical;
            data.magnitudenT = v3.upperLimits[1].magnitude;
            data.MagnitudeSd = v3.upperLimits[1].magnitudeSD;
            data.PhaseRadians = v3.upperLimits[1].phase;
            data.PhaseSd = v3.upperLimits[1].phaseSD;

            data = selftest.SelfTest.UpperLimits.Top90;
            data.magnitudenT = v3.upperLimits[2].magnitude;
            data.MagnitudeSd = v3.upperLimits[2].magnitudeSD;
            data.PhaseRadians = v3.upperLimits[2].phase;
            data.PhaseSd = v3.upperLimits[2].phaseSD;

            data = selftest.SelfTest.UpperLimits.BottomHorizontal;
            data.magnitudenT = v3.upperLimits[3].magnitude;
            data.MagnitudeSd = v3.upperLimits[3].magnitudeSD;
            data.PhaseRadians = v3.upperLimits[3].phase;
            data.PhaseSd = v3.upperLimits[3].phaseSD;

            data = selftest.SelfTest.UpperLimits.BottomVertical;
            data.magnitudenT = v3.upperLimits[4].magnitude;
            data.MagnitudeSd = v3.upperLimits[4].magnitudeSD;
            data.PhaseRadians = v3.upperLimits[4].phase;
            data.PhaseSd = v3.upperLimits[4].phaseSD;

            data = selftest.SelfTest.UpperLimits.Bottom90;
            data.magnitudenT = v3.upperLimits[5].magnitude;
            data.MagnitudeSd = v3.upperLimits[5].magnitudeSD;
            data.PhaseRadians = v3.upperLimits[5].phase;
            data.PhaseSd = v3.upperLimits[5].phaseSD;

            // Readings follow the same index-to-position map.
            data = selftest.SelfTest.Readings.TopHorizontal;
            data.magnitudenT = v3.readings[0].magnitude;
            data.MagnitudeSd = v3.readings[0].magnitudeSD;
            data.PhaseRadians = v3.readings[0].phase;
            data.PhaseSd = v3.readings[0].phaseSD;

            data = selftest.SelfTest.Readings.TopVertical;
            data.magnitudenT = v3.readings[1].magnitude;
            data.MagnitudeSd = v3.readings[1].magnitudeSD;
            data.PhaseRadians = v3.readings[1].phase;
            data.PhaseSd = v3.readings[1].phaseSD;

            data = selftest.SelfTest.Readings.Top90;
            data.magnitudenT = v3.readings[2].magnitude;
            data.MagnitudeSd = v3.readings[2].magnitudeSD;
            data.PhaseRadians = v3.readings[2].phase;
            data.PhaseSd = v3.readings[2].phaseSD;

            data = selftest.SelfTest.Readings.BottomHorizontal;
            data.magnitudenT = v3.readings[3].magnitude;
            data.MagnitudeSd = v3.readings[3].magnitudeSD;
            data.PhaseRadians = v3.readings[3].phase;
            data.PhaseSd = v3.readings[3].phaseSD;

            data = selftest.SelfTest.Readings.BottomVertical;
            data.magnitudenT = v3.readings[4].magnitude;
            data.MagnitudeSd = v3.readings[4].magnitudeSD;
            data.PhaseRadians = v3.readings[4].phase;
            data.PhaseSd = v3.readings[4].phaseSD;

            data = selftest.SelfTest.Readings.Bottom90;
            data.magnitudenT = v3.readings[5].magnitude;
            data.MagnitudeSd = v3.readings[5].magnitudeSD;
            data.PhaseRadians = v3.readings[5].phase;
            data.PhaseSd = v3.readings[5].phaseSD;


            // Pass flags are plain booleans, so they are set directly on Passes with the same
            // index map.
            selftest.SelfTest.Passes.TopHorizontal = v3.passes[0];
            selftest.SelfTest.Passes.TopVertical = v3.passes[1];
            selftest.SelfTest.Passes.Top90 = v3.passes[2];
            selftest.SelfTest.Passes.BottomHorizontal = v3.passes[3];
            selftest.SelfTest.Passes.BottomVertical = v3.passes[4];
            selftest.SelfTest.Passes.Bottom90 = v3.passes[5];


            return selftest;
        }

        /// <summary>
        /// Reads only the event count of the record whose bytes start index bytes after a
        /// DatalogHeaderSize.Size prefix. It gives the same result as FromByteArray without parsing
        /// the rest of the record.
        /// </summary>
        public static UInt32 PeekEventCount(byte[] ba, Int32 index = 0)
        {

            int userCountOffset =

                DatalogHeaderSize.Size +
                index;

            // Adds one to the stored value, as FromByteArray does. In an unchecked context a
            // stored 4294967295 wraps to 0. The four bytes must lie within ba or BitConverter
            // throws.
            return (BitConverter.ToUInt32(ba, userCountOffset) + 1);
        }
        /// <summary>
        /// Reads only the event kind, which sits right after the four-byte count.
        /// </summary>
        public static logFiles_event_e PeekEventType(byte[] ba, Int32 index = 0)
        {

            int offset =

                DatalogHeaderSize.Size +
                index;

            // Skips the four-byte event count.
            offset += 4;

            return (logFiles_event_e)BitConverter.ToUInt32(ba, offset);
        }

        /// <summary>
        /// Returns the survey number, utility, survey time and survey ticks of the record at index.
        /// </summary>
        public static LogDetails PeekLogDetails(byte[] ba, Int32 index = 0)
        {
            LogDetails logDetails = new LogDetails();

            // Parses the whole record to get four values. ba must therefore hold the full record,
            // not just the survey fields, or this throws.
            DatalogSelftestRecordV3 selftest = DatalogSelftestRecordV3.FromByteArray(ba, index);

            logDetails.surveyTimeDate = selftest.surveyTimeDate;
            logDetails.survey = selftest.survey;
            logDetails.surveyTicks = selftest.surveyTicks;
            logDetails.utility = selftest.utility;

            return logDetails;

        }


        /// <summary>
        /// Parses one record with BitConverter, which reads in the machine's byte order. After the
        /// prefix the relative offsets are: count 0, event 4, survey 8, utility 12, time 16, ticks
        /// 20, frequency 28, gain 32, lower limits 36, upper limits 132, readings 228, passes 324.
        /// ba needs at least DatalogHeaderSize.Size + index + 330 bytes or BitConverter throws.
        /// </summary>
        public static DatalogSelftestRecordV3 FromByteArray(byte[] ba, Int32 index = 0)
        {
            // index is added after the fixed prefix, so index 0 reads the record that directly
            // follows the header.
            int offset = DatalogHeaderSize.Size + index;

            DatalogSelftestRecordV3 sT = new DatalogSelftestRecordV3((int)DatalogSelftestRecordV3.channels);

            // Stored counts are raised by one, so a stored 0 becomes 1. PeekEventCount applies the
            // same rule.
            sT.userLogEventCount = BitConverter.ToUInt32(ba, offset) + 1;
            offset += 4;
            sT.logEvent = (logFiles_event_e)BitConverter.ToUInt32(ba, offset);
            offset += 4;
            sT.survey = BitConverter.ToUInt32(ba, offset);
            offset += 4;

            sT.utility = (logFiles_utility_e)BitConverter.ToUInt32(ba, offset);
            offset += 4;

            sT.surveyTimeDate = BitConverter.ToUInt32(ba, offset);
            offset += 4;

            // The eight-byte ticks value starts at relative offset 20 and moves the offset to 28.
            sT.surveyTicks = BitConverter.ToInt64(ba, offset);
            offset += 8;

            sT.frequencyHz = BitConverter.ToUInt32(ba, offset);
            offset += 4;

            // ToBoolean tests only the first byte, but the offset moves four bytes because the
            // flag takes a four-byte slot. Moving only one byte would shift every value after it.
            sT.hardwareGainEnabled = BitConverter.ToBoolean(ba, offset);
            offset += 4;

            // Each channel takes four floats (16 bytes), so a limit block is 6 × 16 = 96 bytes:
            // lower limits span offsets 36 to 131, upper limits 132 to 227 and readings 228 to
            // 323.
            for (int i = 0; i < DatalogSelftestRecordV3.channels; i++)
            {
                sT.lowerLimits[i].magnitude = BitConverter.ToSingle(ba, offset);
                offset += 4;
                sT.lowerLimits[i].magnitudeSD = BitConverter.ToSingle(ba, offset);
                offset += 4;
                sT.lowerLimits[i].phase = BitConverter.ToSingle(ba, offset);
                offset += 4;
                sT.lowerLimits[i].phaseSD = BitConverter.ToSingle(ba, offset);
                offset += 4;
            }

            for (int i = 0; i < DatalogSelftestRecordV3.channels; i++)
            {
                sT.upperLimits[i].magnitude = BitConverter.ToSingle(ba, offset);
                offset += 4;
                sT.upperLimits[i].magnitudeSD = BitConverter.ToSingle(ba, offset);
                offset += 4;
                sT.upperLimits[i].phase = BitConverter.ToSingle(ba, offset);
                offset += 4;
                sT.upperLimits[i].phaseSD = BitConverter.ToSingle(ba, offset);
                offset += 4;
            }
            for (int i = 0; i < DatalogSelftestRecordV3.channels; i++)
            {
                sT.readings[i].magnitude = BitConverter.ToSingle(ba, offset);
                offset += 4;
                sT.readings[i].magnitudeSD = BitConverter.ToSingle(ba, offset);
                offset += 4;
                sT.readings[i].phase = BitConverter.ToSingle(ba, offset);
                offset += 4;
                sT.readings[i].phaseSD = BitConverter.ToSingle(ba, offset);
                offset += 4;
            }
            // Pass flags take one byte each, unlike the four-byte gain slot, so the six flags fill
            // offsets 324 to 329.
            for (int i = 0; i < DatalogSelftestRecordV3.channels; i++)
            {
                sT.passes[i] = BitConverter.ToBoolean(ba, offset);
                offset += 1;
            }

            return sT;
        }

        // Write CSV
        public void WriteLogData(CsvWriter csv)
        {
            // A fixed en-US culture keeps the decimal point as '.' whatever the thread culture is.
            // Passing true lets the user's own overrides apply when the system culture is en-US.
            // Only fields are written; ending the record is left to the caller.
            IFormatProvider ifp = new CultureInfo("en-us", true);

            csv.WriteField(userLogEventCount.ToString(ifp));
            // The event is written through EnumDescription.GetDescription, not as the enum name.
            csv.WriteField(EnumDescription.GetDescription(logEvent));
            csv.WriteField(survey.ToString(ifp));
            // utility is written as its enum name, without the format provider.
            csv.WriteField(utility.ToString());
            csv.WriteField(surveyTimeDate.ToString(ifp));
            csv.WriteField(surveyTicks.ToString(ifp));
            csv.WriteField(frequencyHz.ToString(ifp));
            csv.WriteField(hardwareGainEnabled ? "HIGH" : "LOW");
            // Each channel writes 13 fields: the pass flag, then lower, upper and reading for
            // magnitude, magnitude SD, phase and phase SD. With the 8 leading fields a row has 8 +
            // 6 × 13 = 86 fields, matching the 86 columns of GetHeaderText.
            for (int i = 0; i < DatalogSelftestRecordV3.channels; i++)
            {
                csv.WriteField(passes[i] ? "PASS" : "FAIL");
                csv.WriteField(lowerLimits[i].magnitude.ToString(ifp));
                csv.WriteField(upperLimits[i].magnitude.ToString(ifp));
                csv.WriteField(readings[i].magnitude.ToString(ifp));
                csv.WriteField(lowerLimits[i].magnitudeSD.ToString(ifp));
                csv.WriteField(upperLimits[i].magnitudeSD.ToString(ifp));
                csv.WriteField(readings[i].magnitudeSD.ToString(ifp));
                csv.WriteField(lowerLimits[i].phase.ToString(ifp));
                csv.WriteField(upperLimits[i].phase.ToString(ifp));
                csv.WriteField(readings[i].phase.ToString(ifp));
                csv.WriteField(lowerLimits[i].phaseSD.ToString(ifp));
                csv.WriteField(upperLimits[i].phaseSD.ToString(ifp));
                csv.WriteField(readings[i].phaseSD.ToString(ifp));
            }
        }
        /// <summary>
        /// Builds the same 86 values as WriteLogData, in the same order, as Open XML cells. Numeric
        /// values are typed Number and text values String. Cells carry no cell reference, so their
        /// column depends only on their position in the list.
        /// </summary>
        public IList<DocumentFormat.OpenXml.Spreadsheet.Cell> WriteLogDataXls()
        {
            IList<DocumentFormat.OpenXml.Spreadsheet.Cell> list = new List<DocumentFormat.OpenXml.Spreadsheet.Cell>();
            // The en-US culture keeps numeric text with a '.' decimal point, which the Number
            // cells hold as text.
            IFormatProvider ifp = new CultureInfo("en-us", true);

            list.Add(new DocumentFormat.OpenXml.Spreadsheet.Cell()
            {
                CellValue = new CellValue(userLogEventCount.ToString(ifp)),
                DataType = new EnumValue<CellValues>(CellValues.Number)
            });
            // As in the CSV writer, the event uses its description, typed as a String cell.
            list.Add(new DocumentFormat.OpenXml.Spreadsheet.Cell()
            {
                CellValue = new CellValue(EnumDescription.GetDescription(logEvent)),
                DataType = new EnumValue<CellValues>(CellValues.String)
            });
            list.Add(new DocumentFormat.OpenXml.Spreadsheet.Cell()
            {
                CellValue = new CellValue(survey.ToString(ifp)),
                DataType = new EnumValue<CellValues>(CellValues.Number)
            });
            list.Add(new DocumentFormat.OpenXml.Spreadsheet.Cell()
            {
                CellValue = new CellValue(utility.ToString()),
                DataType = new EnumValue<CellValues>(CellValues.String)
            });
            list.Add(new DocumentFormat.OpenXml.Spreadsheet.Cell()
            {
                CellValue = new CellValue(surveyTimeDate.ToString(ifp)),
                DataType = new EnumValue<CellValues>(CellValues.Number)
            });
            list.Add(new DocumentFormat.OpenXml.Spreadsheet.Cell()
            {
                CellValue = new CellValue(surveyTicks.ToString(ifp)),
                DataType = new EnumValue<CellValues>(CellValues.Number)
            });
            list.Add(new DocumentFormat.OpenXml.Spreadsheet.Cell()
            {
                CellValue = new CellValue(frequencyHz.ToString(ifp)),
                DataType = new EnumValue<CellValues>(CellValues.Number)
            });
            // Gain becomes the text HIGH or LOW, so its cell is typed String rather than Number.
            list.Add(new DocumentFormat.OpenXml.Spreadsheet.Cell()
            {
                CellValue = new CellValue(hardwareGainEnabled ? "HIGH" : "LOW"),
                DataType = new EnumValue<CellValues>(CellValues.String)
            });
            // Per channel: one String pass cell followed by twelve Number cells, in the same order
            // as the CSV fields and the GetHeaderXls labels.
            for (int i = 0; i < DatalogSelftestRecordV3.channels; i++)
            {
                list.Add(new DocumentFormat.OpenXml.Spreadsheet.Cell()
                {
                    CellValue = new CellValue(passes[i] ? "PASS" : "FAIL"),
                    DataType = new EnumValue<CellValues>(CellValues.String)
                });

                list.Add(new DocumentFormat.OpenXml.Spreadsheet.Cell()
                {
                    CellValue = new CellValue(lowerLimits[i].magnitude.ToString(ifp)),
                    DataType = new EnumValue<CellValues>(CellValues.Number)
                });
                list.Add(new DocumentFormat.OpenXml.Spreadsheet.Cell()
                {
                    CellValue = new CellValue(upperLimits[i].magnitude.ToString(ifp)),
                    DataType = new EnumValue<CellValues>(CellValues.Number)
                });
                list.Add(new DocumentFormat.OpenXml.Spreadsheet.Cell()
                {
                    CellValue = new CellValue(readings[i].magnitude.ToString(ifp)),
                    DataType = new EnumValue<CellValues>(CellValues.Number)
                });
                list.Add(new DocumentFormat.OpenXml.Spreadsheet.Cell()
                {
                    CellValue = new CellValue(lowerLimits[i].magnitudeSD.ToString(ifp)),
                    DataType = new EnumValue<CellValues>(CellValues.Number)
                });
                list.Add(new DocumentFormat.OpenXml.Spreadsheet.Cell()
                {
                    CellValue = new CellValue(upperLimits[i].magnitudeSD.ToString(ifp)),
                    DataType = new EnumValue<CellValues>(CellValues.Number)
                });
                list.Add(new DocumentFormat.OpenXml.Spreadsheet.Cell()
                {
                    CellValue = new CellValue(readings[i].magnitudeSD.ToString(ifp)),
                    DataType = new EnumValue<CellValues>(CellValues.Number)
                });
                list.Add(new DocumentFormat.OpenXml.Spreadsheet.Cell()
                {
                    CellValue = new CellValue(lowerLimits[i].phase.ToString(ifp)),
                    DataType = new EnumValue<CellValues>(CellValues.Number)
                });
                list.Add(new DocumentFormat.OpenXml.Spreadsheet.Cell()
                {
                    CellValue = new CellValue(upperLimits[i].phase.ToString(ifp)),
                    DataType = new EnumValue<CellValues>(CellValues.Number)
                });
                list.Add(new DocumentFormat.OpenXml.Spreadsheet.Cell()
                {
                    CellValue = new CellValue(readings[i].phase.ToString(ifp)),
                    DataType = new EnumValue<CellValues>(CellValues.Number)
                });
                list.Add(new DocumentFormat.OpenXml.Spreadsheet.Cell()
                {
                    CellValue = new CellValue(lowerLimits[i].phaseSD.ToString(ifp)),
                    DataType = new EnumValue<CellValues>(CellValues.Number)
                });
                list.Add(new DocumentFormat.OpenXml.Spreadsheet.Cell()
                {
                    CellValue = new CellValue(upperLimits[i].phaseSD.ToString(ifp)),
                    DataType = new EnumValue<CellValues>(CellValues.Number)
                });
                list.Add(new DocumentFormat.OpenXml.Spreadsheet.Cell()
                {
                    CellValue = new CellValue(readings[i].phaseSD.ToString(ifp)),
                    DataType = new EnumValue<CellValues>(CellValues.Number)
                });

            }

            return list;
        }



        // Write Header CSV
        public string GetHeaderText()
        {
            // The first eight column names carry no trailing comma, because every channel label
            // below starts with its own comma. The labels match the order of the fields in
            // WriteLogData.
            string text = "Event Count,Event,";
            text += "Survey Number,Utility,Survey Time Date,Survey Ticks,";
            text += "Freq,Hardware Gain";
            for (int i = 0; i < DatalogSelftestRecordV3.channels; i++) // 6 Channels.
            {
                // Channels are numbered from zero, so the labels run Ch0 to Ch5. Each channel adds
                // 13 columns: one result column and twelve value columns.
                string t = String.Format(",Test Result (Ch{0})", i);
                text += t;
                // nT labels the magnitude values and Rads the phase values. Each group lists low
                // limit, high limit and reading, as the writers do.
                text += ",Low Limit(nT),High Limit(nT),Test Reading(nT)";
                text += ",Low Limit(mag SD),High Limit(mag SD),Test Reading(mag SD)";
                text += ",Low Limit(Rads),High Limit(Rads),Test Reading(Rads)";
                text += ",Low Limit(phase SD),High Limit(phase SD),Test Reading(phase SD)";
            }
            return text;
        }

        /// <summary>
        /// Gives the same 86 column names as GetHeaderText, as String cells without separators. The
        /// order must match WriteLogDataXls cell for cell.
        /// </summary>
        public IList<DocumentFormat.OpenXml.Spreadsheet.Cell> GetHeaderXls()
        {
            IList<DocumentFormat.OpenXml.Spreadsheet.Cell> list = new List<DocumentFormat.OpenXml.Spreadsheet.Cell>();
            list.Add(new DocumentFormat.OpenXml.Spreadsheet.Cell()
            {
                CellValue = new CellValue("Event Count"),
                DataType = new EnumValue<CellValues>(CellValues.String)
            });
            list.Add(new DocumentFormat.OpenXml.Spreadsheet.Cell()
            {
                CellValue = new CellValue("Event"),
                DataType = new EnumValue<CellValues>(CellValues.String)
            });
            list.Add(new DocumentFormat.OpenXml.Spreadsheet.Cell()
            {
                CellValue = new CellValue("Survey Number"),
                DataType = new EnumValue<CellValues>(CellValues.String)
            });
            list.Add(new DocumentFormat.OpenXml.Spreadsheet.Cell()
            {
                CellValue = new CellValue("Utility"),
                DataType = new EnumValue<CellValues>(CellValues.String)
            });
            list.Add(new DocumentFormat.OpenXml.Spreadsheet.Cell()
            {
                CellValue = new CellValue("Survey Time Date"),
                DataType = new EnumValue<CellValues>(CellValues.String)
            });
            list.Add(new DocumentFormat.OpenXml.Spreadsheet.Cell()
            {
                CellValue = new CellValue("Survey Ticks"),
                DataType = new EnumValue<CellValues>(CellValues.String)
            });
            list.Add(new DocumentFormat.OpenXml.Spreadsheet.Cell()
            {
                CellValue = new CellValue("Freq"),
                DataType = new EnumValue<CellValues>(CellValues.String)
            });
            list.Add(new DocumentFormat.OpenXml.Spreadsheet.Cell()
            {
                CellValue = new CellValue("Hardware Gain"),
                DataType = new EnumValue<CellValues>(CellValues.String)
            });
            for (int i = 0; i < DatalogSelftestRecordV3.channels; i++) // 6 Channels.
            {
                // Zero-based channel numbers, the same as in GetHeaderText, so the labels run from
                // Ch0 to Ch5.
                string test_result_ch = String.Format("Test Result (Ch{0})", i);
                list.Add(new DocumentFormat.OpenXml.Spreadsheet.Cell()
                {
                    CellValue = new CellValue(test_result_ch),
                    DataType = new EnumValue<CellValues>(CellValues.String)
                });

                list.Add(new DocumentFormat.OpenXml.Spreadsheet.Cell()
                {
                    CellValue = new CellValue("Low Limit(nT)"),
                    DataType = new EnumValue<CellValues>(CellValues.String)
                });
                list.Add(new DocumentFormat.OpenXml.Spreadsheet.Cell()
                {
                    CellValue = new CellValue("High Limit(nT)"),
                    DataType = new EnumValue<CellValues>(CellValues.String)
                });
                list.Add(new DocumentFormat.OpenXml.Spreadsheet.Cell()
                {
                    CellValue = new CellValue("Test Reading(nT)"),
                    DataType = new EnumValue<CellValues>(CellValues.String)
                });
                list.Add(new DocumentFormat.OpenXml.Spreadsheet.Cell()
                {
                    CellValue = new CellValue("Low Limit(mag SD)"),
                    DataType = new EnumValue<CellValues>(CellValues.String)
                });
                list.Add(new DocumentFormat.OpenXml.Spreadsheet.Cell()
                {
                    CellValue = new CellValue("High Limit(mag SD)"),
                    DataType = new EnumValue<CellValues>(CellValues.String)
                });
                list.Add(new DocumentFormat.OpenXml.Spreadsheet.Cell()
                {
                    CellValue = new CellValue("Test Reading(mag SD)"),
                    DataType = new EnumValue<CellValues>(CellValues.String)
                });
                list.Add(new DocumentFormat.OpenXml.Spreadsheet.Cell()
                {
                    CellValue = new CellValue("Low Limit(Rads)"),
                    DataType = new EnumValue<CellValues>(CellValues.String)
                });
                list.Add(new DocumentFormat.OpenXml.Spreadsheet.Cell()
                {
                    CellValue = new CellValue("High Limit(Rads)"),
                    DataType = new EnumValue<CellValues>(CellValues.String)
                });
                list.Add(new DocumentFormat.OpenXml.Spreadsheet.Cell()
                {
                    CellValue = new CellValue("Test Reading(Rads)"),
                    DataType = new EnumValue<CellValues>(CellValues.String)
                });
                list.Add(new DocumentFormat.OpenXml.Spreadsheet.Cell()
                {
                    CellValue = new CellValue("Low Limit(phase SD)"),
                    DataType = new EnumValue<CellValues>(CellValues.String)
                });
                list.Add(new DocumentFormat.OpenXml.Spreadsheet.Cell()
                {
                    CellValue = new CellValue("High Limit(phase SD)"),
                    DataType = new EnumValue<CellValues>(CellValues.String)
                });
                list.Add(new DocumentFormat.OpenXml.Spreadsheet.Cell()
                {
                    CellValue = new CellValue("Test Reading(phase SD)"),
                    DataType = new EnumValue<CellValues>(CellValues.String)
                });
            }
            return list;
        }
    }
}
