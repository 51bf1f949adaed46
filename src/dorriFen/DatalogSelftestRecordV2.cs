/*
 * Decodes a six-channel self-test log record from a raw byte buffer and re-emits it as a
 * protobuf-style PbST message, a CSV row or a list of spreadsheet cells. FromByteArray walks a
 * fixed layout after the shared datalog header: four 4-byte scalars, three blocks of six
 * four-float SelftestData entries, then six one-byte pass flags. PeekEventCount and PeekEventType
 * read the first two scalars from the same offsets without building a record, so a caller can
 * inspect a record before decoding it in full. The CSV and spreadsheet writers emit 82 columns, 4
 * fixed plus 13 per channel, in the order the two header methods produce, so the writers and
 * header methods must change together.
 */
using DocumentFormat.OpenXml.Spreadsheet;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.InteropServices;
using MyLocator3;

namespace dorriFen
{
    /// <summary>
    /// Sequential layout with byte packing so marshalled field offsets follow declaration order
    /// with no padding; each array marshals inline as exactly channels elements.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct DatalogSelftestRecordV2
    {
        /// <summary>
        /// Holds the stored counter plus one, as FromByteArray adds one on read; the constructor
        /// starts it at 1.
        /// </summary>
        public UInt32 userLogEventCount;
        /// <summary>
        /// Decoded from the second 32-bit word by a plain cast, so a value with no named enum
        /// member is kept as a bare number.
        /// </summary>
        public logFiles_event_e logEvent;
        public UInt32 frequencyHz;
        /// <summary>
        /// Reported as HIGH when true and LOW when false in both CSV and spreadsheet output.
        /// </summary>
        public bool hardwareGainEnabled;
        /// <summary>
        /// Per-channel lower bounds; the index order 0 to 5 matches TopHorizontal, TopVertical,
        /// Top90, BottomHorizontal, BottomVertical and Bottom90 in MakePBLog.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = channels)]
        public SelftestData[] lowerLimits;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = channels)]
        public SelftestData[] upperLimits;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = channels)]
        public SelftestData[] readings;
        /// <summary>
        /// One flag per channel, decoded from a single byte each, unlike hardwareGainEnabled which
        /// takes up four bytes in the buffer.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = channels)]
        public bool[] passes;

        /// <summary>
        /// Sets the marshalled array lengths, every loop bound and the column count; MakePBLog and
        /// the Passes assignments still name indices 0 to 5 directly, so they must be edited by
        /// hand if this changes.
        /// </summary>
        const int channels = 6;

        /// <summary>
        /// Sizes all four arrays to size, six unless told otherwise; a struct created with a
        /// parameterless new or as default skips this constructor and leaves every array null.
        /// </summary>
        public DatalogSelftestRecordV2(int size = channels)
        {
            userLogEventCount = 1;
            logEvent = logFiles_event_e.User_Log;
            frequencyHz = 0;
            hardwareGainEnabled = false;
           lowerLimits = new SelftestData[size];
           upperLimits = new SelftestData[size];
            readings = new SelftestData[size];
            passes = new bool[size];
        }

        /// <summary>
        /// Copies one record into a PbST message: the header time is multiplied by 1000, so a
        /// timeDate of 5 becomes 5000, and each SelftestData field lands on the matching
        /// sub-message field. Every array must hold at least six entries, or indexing throws
        /// IndexOutOfRangeException.
        /// </summary>
        public static PbST MakePBLog(DatalogSelftestRecordV2 v2, DatalogHeader header)
        {
            PbST selftest = new PbST()
            {
                Created = header.timeDate * 1000,
                LogNumber = v2.userLogEventCount,
                LogType = PbHeader.LogType.LogVloc3SelfTest,
                SelfTest = {
                    FrequencyHz = v2.frequencyHz,
                    HardwareGainEnabled = v2.hardwareGainEnabled
                }
            };
            // Lower Limits
            selftest.SelfTest.LowerLimits.TopHorizontal.magnitudenT = v2.lowerLimits[0].magnitude;
            // Only the magnitude field maps onto a differently named target; the standard
            // deviations and phase copy across one for one.
            selftest.SelfTest.LowerLimits.TopHorizontal.MagnitudeSd = v2.lowerLimits[0].magnitudeSD;
            selftest.SelfTest.LowerLimits.TopHorizontal.PhaseRadians = v2.lowerLimits[0].phase;
            selftest.SelfTest.LowerLimits.TopHorizontal.PhaseSd = v2.lowerLimits[0].phaseSD;

            // Channel 1 goes to the TopVertical slot; the same index-to-slot order repeats for
            // upper limits and readings below.
            selftest.SelfTest.LowerLimits.TopVertical.magnitudenT = v2.lowerLimits[1].magnitude;
            selftest.SelfTest.LowerLimits.TopVertical.MagnitudeSd = v2.lowerLimits[1].magnitudeSD;
            selftest.SelfTest.LowerLimits.TopVertical.PhaseRadians = v2.lowerLimits[1].phase;
            selftest.SelfTest.LowerLimits.TopVertical.PhaseSd = v2.lowerLimits[1].phaseSD;

            selftest.SelfTest.LowerLimits.Top90.magnitudenT = v2.lowerLimits[2].magnitude;
            selftest.SelfTest.LowerLimits.Top90.MagnitudeSd = v2.lowerLimits[2].magnitudeSD;
            selftest.SelfTest.LowerLimits.Top90.PhaseRadians = v2.lowerLimits[2].phase;
            selftest.SelfTest.LowerLimits.Top90.PhaseSd = v2.lowerLimits[2].phaseSD;

            selftest.SelfTest.LowerLimits.BottomHorizontal.magnitudenT = v2.lowerLimits[3].magnitude;
            selftest.SelfTest.LowerLimits.BottomHorizontal.MagnitudeSd = v2.lowerLimits[3].magnitudeSD;
            selftest.SelfTest.LowerLimits.BottomHorizontal.PhaseRadians = v2.lowerLimits[3].phase;
            selftest.SelfTest.LowerLimits.BottomHorizontal.PhaseSd = v2.lowerLimits[3].phaseSD;

            selftest.SelfTest.LowerLimits.BottomVertical.magnitudenT = v2.lowerLimits[4].magnitude;
            selftest.SelfTest.LowerLimits.BottomVertical.MagnitudeSd = v2.lowerLimits[4].magnitudeSD;
            selftest.SelfTest.LowerLimits.BottomVertical.PhaseRadians = v2.lowerLimits[4].phase;
            selftest.SelfTest.LowerLimits.BottomVertical.PhaseSd = v2.lowerLimits[4].phaseSD;

            selftest.SelfTest.LowerLimits.Bottom90.magnitudenT = v2.lowerLimits[5].magnitude;
            selftest.SelfTest.LowerLimits.Bottom90.MagnitudeSd = v2.lowerLimits[5].magnitudeSD;
            selftest.SelfTest.LowerLimits.Bottom90.PhaseRadians = v2.lowerLimits[5].phase;
            selftest.SelfTest.LowerLimits.Bottom90.PhaseSd = v2.lowerLimits[5].phaseSD;

            // Upper Limits
            selftest.SelfTest.UpperLimits.TopHorizontal.magnitudenT = v2.upperLimits[0].magnitude;
            // Upper limits use the same six-slot mapping as the lower limits above.
            selftest.SelfTest.UpperLimits.TopHorizontal.MagnitudeSd = v2.upperLimits[0].magnitudeSD;
            selftest.SelfTest.UpperLimits.TopHorizontal.PhaseRadians = v2.upperLimits[0].phase;
            selftest.SelfTest.UpperLimits.TopHorizontal.PhaseSd = v2.upperLimits[0].phaseSD;

            selftest.SelfTest.UpperLimits.TopVertical.magnitudenT = v2.upperLimits[1].magnitude;
            selftest.SelfTest.UpperLimits.TopVertical.MagnitudeSd = v2.upperLimits[1].magnitudeSD;
            selftest.SelfTest.UpperLimits.TopVertical.PhaseRadians = v2.upperLimits[1].phase;
            selftest.SelfTest.UpperLimits.TopVertical.PhaseSd = v2.upperLimits[1].phaseSD;

            selftest.SelfTest.UpperLimits.Top90.magnitudenT = v2.upperLimits[2].magnitude;
            selftest.SelfTest.UpperLimits.Top90.MagnitudeSd = v2.upperLimits[2].magnitudeSD;
            selftest.SelfTest.UpperLimits.Top90.PhaseRadians = v2.upperLimits[2].phase;
            selftest.SelfTest.UpperLimits.Top90.PhaseSd = v2.upperLimits[2].phaseSD;

            selftest.SelfTest.UpperLimits.BottomHorizontal.magnitudenT = v2.upperLimits[3].magnitude;
            selftest.SelfTest.UpperLimits.BottomHorizontal.MagnitudeSd = v2.upperLimits[3].magnitudeSD;
            selftest.SelfTest.UpperLimits.BottomHorizontal.PhaseRadians = v2.upperLimits[3].phase;
            selftest.SelfTest.UpperLimits.BottomHorizontal.PhaseSd = v2.upperLimits[3].phaseSD;

            selftest.SelfTest.UpperLimits.BottomVertical.magnitudenT = v2.upperLimits[4].magnitude;
            selftest.SelfTest.UpperLimits.BottomVertical.MagnitudeSd = v2.upperLimits[4].magnitudeSD;
            selftest.SelfTest.UpperLimits.BottomVertical.PhaseRadians = v2.upperLimits[4].phase;
            selftest.SelfTest.UpperLimits.BottomVertical.PhaseSd = v2.upperLimits[4].phaseSD;

            selftest.SelfTest.UpperLimits.Bottom90.magnitudenT = v2.upperLimits[5].magnitude;
            selftest.SelfTest.UpperLimits.Bottom90.MagnitudeSd = v2.upperLimits[5].magnitudeSD;
            selftest.SelfTest.UpperLimits.Bottom90.PhaseRadians = v2.upperLimits[5].phase;
            selftest.SelfTest.UpperLimits.Bottom90.PhaseSd = v2.upperLimits[5].phaseSD;

            // Readings
            selftest.SelfTest.Readings.TopHorizontal.magnitudenT = v2.readings[0].magnitude;
            // Readings use the same six-slot mapping, so a reading, its lower limit and its upper
            // limit share one named slot.
            selftest.SelfTest.Readings.TopHorizontal.MagnitudeSd = v2.readings[0].magnitudeSD;
            selftest.SelfTest.Readings.TopHorizontal.PhaseRadians = v2.readings[0].phase;
            selftest.SelfTest.Readings.TopHorizontal.PhaseSd = v2.readings[0].phaseSD;

            selftest.SelfTest.Readings.TopVertical.magnitudenT = v2.readings[1].magnitude;
            selftest.SelfTest.Readings.TopVertical.MagnitudeSd = v2.readings[1].magnitudeSD;
            selftest.SelfTest.Readings.TopVertical.PhaseRadians = v2.readings[1].phase;
            selftest.SelfTest.Readings.TopVertical.PhaseSd = v2.readings[1].phaseSD;

            selftest.SelfTest.Readings.Top90.magnitudenT = v2.readings[2].magnitude;
            selftest.SelfTest.Readings.Top90.MagnitudeSd = v2.readings[2].magnitudeSD;
            selftest.SelfTest.Readings.Top90.PhaseRadians = v2.readings[2].phase;
            selftest.SelfTest.Readings.Top90.PhaseSd = v2.readings[2].phaseSD;

            selftest.SelfTest.Readings.BottomHorizontal.magnitudenT = v2.readings[3].magnitude;
            selftest.SelfTest.Readings.BottomHorizontal.MagnitudeSd = v2.readings[3].magnitudeSD;
            selftest.SelfTest.Readings.BottomHorizontal.PhaseRadians = v2.readings[3].phase;
            selftest.SelfTest.Readings.BottomHorizontal.PhaseSd = v2.readings[3].phaseSD;

            selftest.SelfTest.Readings.BottomVertical.magnitudenT = v2.readings[4].magnitude;
            selftest.SelfTest.Readings.BottomVertical.MagnitudeSd = v2.readings[4].magnitudeSD;
            selftest.SelfTest.Readings.BottomVertical.PhaseRadians = v2.readings[4].phase;
            selftest.SelfTest.Readings.BottomVertical.PhaseSd = v2.readings[4].phaseSD;

            selftest.SelfTest.Readings.Bottom90.magnitudenT = v2.readings[5].magnitude;
            selftest.SelfTest.Readings.Bottom90.MagnitudeSd = v2.readings[5].magnitudeSD;
            selftest.SelfTest.Readings.Bottom90.PhaseRadians = v2.readings[5].phase;
            selftest.SelfTest.Readings.Bottom90.PhaseSd = v2.readings[5].phaseSD;

            // Passes
            selftest.SelfTest.Passes.TopHorizontal = v2.passes[0];
            // Pass flags are plain booleans, one per named slot, in the same index order as the
            // limit blocks.
            selftest.SelfTest.Passes.TopVertical = v2.passes[1];
            selftest.SelfTest.Passes.Top90 = v2.passes[2];
            selftest.SelfTest.Passes.BottomHorizontal = v2.passes[3];
            selftest.SelfTest.Passes.BottomVertical = v2.passes[4];
            selftest.SelfTest.Passes.Bottom90 = v2.passes[5];

            return selftest;
        }

        /// <summary>
        /// Reads the event counter at the header size plus index and adds one, matching what
        /// FromByteArray stores; a stored 0 reads as 1, and in an unchecked context a stored
        /// UInt32.MaxValue wraps to 0.
        /// </summary>
        public static UInt32 PeekEventCount(byte[] ba, int index = 0)
        {
            int current = DatalogHeaderSize.Size + index;
            return BitConverter.ToUInt32(ba, current) + 1;
        }

        /// <summary>
        /// Reads the 32-bit word just after the event counter, four bytes past the record start,
        /// and casts it to the event enum without checking it.
        /// </summary>
        public static logFiles_event_e PeekEventType(byte[] ba, int index = 0)
        {
            int current = DatalogHeaderSize.Size + index + 4;
            return (logFiles_event_e)BitConverter.ToUInt32(ba, current);
        }

        /// <summary>
        /// Decodes a full record starting at the header size plus index; the record body is 310
        /// bytes, 16 scalar bytes, 288 float bytes and 6 flag bytes, and a shorter buffer makes
        /// BitConverter throw. BitConverter uses the machine byte order, so the buffer must match
        /// it.
        /// </summary>
        public static DatalogSelftestRecordV2 FromByteArray(byte[] ba, int index = 0)
        {
            DatalogSelftestRecordV2 rc = new DatalogSelftestRecordV2(channels);

            int current = DatalogHeaderSize.Size + index;
            // Stored as the raw counter plus one, giving the same value PeekEventCount returns.
            rc.userLogEventCount = BitConverter.ToUInt32(ba, current) + 1;
            current += 4;
            rc.logEvent = (logFiles_event_e)BitConverter.ToUInt32(ba, current);
            current += 4;
            rc.frequencyHz = BitConverter.ToUInt32(ba, current);
            current += 4;
            // ToBoolean checks only the first byte, true when it is non-zero, yet the cursor moves
            // four bytes because the flag takes up a full word in the layout.
            rc.hardwareGainEnabled = BitConverter.ToBoolean(ba, current);
            current += 4;

            // Lower limits start 16 bytes into the record body; each channel takes 16 bytes, four
            // floats in magnitude, magnitudeSD, phase, phaseSD order, so channel 2 begins at body
            // offset 48.
            for (int i = 0; i < channels; i++)
            {
                rc.lowerLimits[i].magnitude = BitConverter.ToSingle(ba, current);
                current += 4;
                rc.lowerLimits[i].magnitudeSD = BitConverter.ToSingle(ba, current);
                current += 4;
                rc.lowerLimits[i].phase = BitConverter.ToSingle(ba, current);
                current += 4;
                rc.lowerLimits[i].phaseSD = BitConverter.ToSingle(ba, current);
                current += 4;
            }

            // Upper limits follow at body offset 112, just after the 96 bytes of lower limits,
            // with the same four-float order per channel.
            for (int i = 0; i < channels; i++)
            {
                rc.upperLimits[i].magnitude = BitConverter.ToSingle(ba, current);
                current += 4;
                rc.upperLimits[i].magnitudeSD = BitConverter.ToSingle(ba, current);
                current += 4;
                rc.upperLimits[i].phase = BitConverter.ToSingle(ba, current);
                current += 4;
                rc.upperLimits[i].phaseSD = BitConverter.ToSingle(ba, current);
                current += 4;
            }

            // Readings follow at body offset 208, again 16 bytes per channel.
            for (int i = 0; i < channels; i++)
            {
                rc.readings[i].magnitude = BitConverter.ToSingle(ba, current);
                current += 4;
                rc.readings[i].magnitudeSD = BitConverter.ToSingle(ba, current);
                current += 4;
                rc.readings[i].phase = BitConverter.ToSingle(ba, current);
                current += 4;
                rc.readings[i].phaseSD = BitConverter.ToSingle(ba, current);
                current += 4;
            }

            // Pass flags take body offsets 304 to 309, one byte each, true for any non-zero byte.
            for (int i = 0; i < channels; i++)
            {
                rc.passes[i] = BitConverter.ToBoolean(ba, current);
                ++current;  // Don't increment by 4 for structure packing!
            }

            return rc;
        }

        /// <summary>
        /// Writes one CSV row without ending it; the caller must call NextRecord on the writer
        /// afterwards. Numbers are formatted with an en-us culture object rather than the thread
        /// culture, so the decimal mark stays the same between machines.
        /// </summary>
        public void WriteLogData(CsvHelper.CsvWriter csv)
        {
            CultureInfo culture = new CultureInfo("en-us", true);

            csv.WriteField(userLogEventCount.ToString(culture));
            // The event column shows the enum description text, not its number.
            csv.WriteField(EnumDescription.GetDescription(logEvent));
            csv.WriteField(frequencyHz.ToString(culture));
            csv.WriteField(hardwareGainEnabled ? "HIGH" : "LOW");

            // Each channel writes a PASS or FAIL flag followed by twelve numbers grouped by
            // quantity: lower, upper and reading for magnitude, then for magnitude SD, phase and
            // phase SD.
            for (int i = 0; i < channels; i++)
            {
                csv.WriteField(passes[i] ? "PASS" : "FAIL");
                csv.WriteField(lowerLimits[i].magnitude.ToString(culture));
                csv.WriteField(upperLimits[i].magnitude.ToString(culture));
                csv.WriteField(readings[i].magnitude.ToString(culture));
                csv.WriteField(lowerLimits[i].magnitudeSD.ToString(culture));
                csv.WriteField(upperLimits[i].magnitudeSD.ToString(culture));
                csv.WriteField(readings[i].magnitudeSD.ToString(culture));
                csv.WriteField(lowerLimits[i].phase.ToString(culture));
                csv.WriteField(upperLimits[i].phase.ToString(culture));
                csv.WriteField(readings[i].phase.ToString(culture));
                csv.WriteField(lowerLimits[i].phaseSD.ToString(culture));
                csv.WriteField(upperLimits[i].phaseSD.ToString(culture));
                csv.WriteField(readings[i].phaseSD.ToString(culture));
            }
        }

        /// <summary>
        /// Builds the same 82 values as WriteLogData, in the same order, as spreadsheet cells;
        /// numeric values are typed Number and text values String, so a spreadsheet can treat the
        /// numbers as numbers.
        /// </summary>
        public IList<Cell> WriteLogDataXls()
        {
            IList<Cell> cells = new List<Cell>();
            // Same en-us formatting as the CSV path, so numeric cell text uses a dot decimal mark.
            CultureInfo culture = new CultureInfo("en-us", true);

            cells.Add(new Cell() { CellValue = new CellValue(userLogEventCount.ToString(culture)), DataType = CellValues.Number });
            cells.Add(new Cell() { CellValue = new CellValue(EnumDescription.GetDescription(logEvent)), DataType = CellValues.String });
            cells.Add(new Cell() { CellValue = new CellValue(frequencyHz.ToString(culture)), DataType = CellValues.Number });
            cells.Add(new Cell() { CellValue = new CellValue(hardwareGainEnabled ? "HIGH" : "LOW"), DataType = CellValues.String });


            // Per-channel cell order must stay aligned with GetHeaderXls, which names these
            // thirteen columns.
            for (int i = 0; i < channels; i++)
            {
                cells.Add(new Cell() { CellValue = new CellValue(passes[i] ? "PASS" : "FAIL"), DataType = CellValues.String });
                cells.Add(new Cell() { CellValue = new CellValue(lowerLimits[i].magnitude.ToString(culture)), DataType = CellValues.Number });
                cells.Add(new Cell() { CellValue = new CellValue(upperLimits[i].magnitude.ToString(culture)), DataType = CellValues.Number });
                cells.Add(new Cell() { CellValue = new CellValue(readings[i].magnitude.ToString(culture)), DataType = CellValues.Number });
                cells.Add(new Cell() { CellValue = new CellValue(lowerLimits[i].magnitudeSD.ToString(culture)), DataType = CellValues.Number });
                cells.Add(new Cell() { CellValue = new CellValue(upperLimits[i].magnitudeSD.ToString(culture)), DataType = CellValues.Number });
                cells.Add(new Cell() { CellValue = new CellValue(readings[i].magnitudeSD.ToString(culture)), DataType = CellValues.Number });
                cells.Add(new Cell() { CellValue = new CellValue(lowerLimits[i].phase.ToString(culture)), DataType = CellValues.Number });
                cells.Add(new Cell() { CellValue = new CellValue(upperLimits[i].phase.ToString(culture)), DataType = CellValues.Number });
                cells.Add(new Cell() { CellValue = new CellValue(readings[i].phase.ToString(culture)), DataType = CellValues.Number });
                cells.Add(new Cell() { CellValue = new CellValue(lowerLimits[i].phaseSD.ToString(culture)), DataType = CellValues.Number });
                cells.Add(new Cell() { CellValue = new CellValue(upperLimits[i].phaseSD.ToString(culture)), DataType = CellValues.Number });
                cells.Add(new Cell() { CellValue = new CellValue(readings[i].phaseSD.ToString(culture)), DataType = CellValues.Number });
            }

            return cells;
        }

        /// <summary>
        /// Returns the CSV header line as one string, with no trailing newline, that matches the
        /// columns from WriteLogData; channel labels count from Ch0 to Ch5.
        /// </summary>
        public string GetHeaderText()
        {
            String text = "Event Count,Event,Freq,Hardware Gain";

            for (int i = 0; i < channels; i++)
            {
                // The base text has no trailing comma, so each appended group opens with its own
                // comma to keep the columns separated.
                string ss = string.Format(",Test Result (Ch{0})", i);
                text += ss;
                // The label groups run magnitude, magnitude SD, phase, then phase SD, each as low
                // limit, high limit, reading, which is the order the writers emit values in.
                text += ",Low Limit(nT),High Limit(nT),Test Reading(nT)";
                text += ",Low Limit(mag SD),High Limit(mag SD),Test Reading(mag SD)";
                text += ",Low Limit(Rads),High Limit(Rads),Test Reading(Rads)";
                text += ",Low Limit(phase SD),High Limit(phase SD),Test Reading(phase SD)";
            }
            return text;
        }

        /// <summary>
        /// Spreadsheet version of GetHeaderText: the same 82 labels as separate string cells, so a
        /// header row lines up with rows from WriteLogDataXls.
        /// </summary>
        public IList<Cell> GetHeaderXls()
        {
            IList<Cell> cells = new List<Cell>();

            cells.Add(new Cell() { CellValue = new CellValue("Event Count"), DataType = CellValues.String });
            cells.Add(new Cell() { CellValue = new CellValue("Event"), DataType = CellValues.String });
            cells.Add(new Cell() { CellValue = new CellValue("Freq"), DataType = CellValues.String });
            cells.Add(new Cell() { CellValue = new CellValue("Hardware Gain"), DataType = CellValues.String });

            for (int i = 0; i < channels; i++)
            {
                // The channel number is zero-based, matching the array index and the CSV header
                // text.
                string ss = string.Format("Test Result (Ch{0})", i);
                cells.Add(new Cell() { CellValue = new CellValue(ss), DataType = CellValues.String });
                cells.Add(new Cell() { CellValue = new CellValue("Low Limit(nT)"), DataType = CellValues.String });
                cells.Add(new Cell() { CellValue = new CellValue("High Limit(nT)"), DataType = CellValues.String });
                cells.Add(new Cell() { CellValue = new CellValue("Test Reading(nT)"), DataType = CellValues.String });
                cells.Add(new Cell() { CellValue = new CellValue("Low Limit(mag SD)"), DataType = CellValues.String });
                cells.Add(new Cell() { CellValue = new CellValue("High Limit(mag SD)"), DataType = CellValues.String });
                cells.Add(new Cell() { CellValue = new CellValue("Test Reading(mag SD)"), DataType = CellValues.String });
                cells.Add(new Cell() { CellValue = new CellValue("Low Limit(Rads)"), DataType = CellValues.String });
                cells.Add(new Cell() { CellValue = new CellValue("High Limit(Rads)"), DataType = CellValues.String });
                cells.Add(new Cell() { CellValue = new CellValue("Test Reading(Rads)"), DataType = CellValues.String });
                cells.Add(new Cell() { CellValue = new CellValue("Low Limit(phase SD)"), DataType = CellValues.String });
                cells.Add(new Cell() { CellValue = new CellValue("High Limit(phase SD)"), DataType = CellValues.String });
                cells.Add(new Cell() { CellValue = new CellValue("Test Reading(phase SD)"), DataType = CellValues.String });
            }

            return cells;
        }

    }
}
