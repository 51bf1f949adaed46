/*
 * Decodes one marker log record from a raw byte buffer and writes it out as a protobuf message, a
 * CSV row or a row of spreadsheet cells. FromByteArray reads every field at a fixed offset past a
 * DatalogHeaderSize.Size-byte header, starting from the caller's index. The Peek methods read
 * single fields at the same offsets without building a full record. The CSV and cell rows list 15
 * columns in the same order as GetHeaderText and GetHeaderXls, so a column added or moved in one
 * of these methods must be changed in all four.
 */
using System;
using System.Collections.Generic;
using MyLocator3;

namespace dorriFen
{
    using CsvHelper;
    using DocumentFormat.OpenXml;
    using DocumentFormat.OpenXml.Spreadsheet;
    using System.Globalization;

    /// <summary>
    /// Sequential layout with Pack = 1 keeps the fields in declared order with no padding, which is
    /// the same order FromByteArray reads them from the buffer.
    /// </summary>
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 1)]
    public struct DatalogMarkerRecordV2
    {
        /// <summary>
        /// Holds the raw stored count plus one, because FromByteArray adds 1 on decode; a stored 0
        /// becomes 1.
        /// </summary>
        public uint userLogEventCount;
        logFiles_event_e logEvent;
        uint survey;
        logFiles_utility_e utility;
        uint surveyTimeDate;
        /// <summary>
        /// The only 8-byte field in the record, so the decode offset advances by 8 after it.
        /// </summary>
        long surveyTicks;
        locateView_e locateView;
        public markerMode_e markerMode;
        public markerType_e markerType;
        public float depthMetres;
        float pitchRadians;
        float rollRadians;
        int gainDecibel;
        /// <summary>
        /// Always within 0 to 100 after FromByteArray, which clamps the raw value.
        /// </summary>
        float barGraphPercent;
        uint batteryPercent;

        public static PbML MakePBLog(DatalogMarkerRecordV2 v2, DatalogHeader header)
        {
            // Only Created comes from the header; logEvent, survey, utility, surveyTimeDate and
            // surveyTicks are not carried into the message.
            return new PbML
            {
                Created = header.timeDate * 1000UL, // convert to epochtime ...add in MS
                LogNumber = v2.userLogEventCount,
                LogType = PbHeader.LogType.LogVloc3Ml,
                // events
                ml = new PbML.Ml
                {
                    View = ConvertPb.locateViewToPb(v2.locateView),
                    marker_mode = ConvertPb.markerModeToPb(v2.markerMode),
                    Marker = ConvertPb.markerTypeToPb(v2.markerType),
                    DepthMetres = v2.depthMetres,
                    PitchRadians = v2.pitchRadians,
                    RollRadians = v2.rollRadians,
                    GainDecibel = v2.gainDecibel,
                    BargraphPercent = v2.barGraphPercent,
                    BatteryPercent = v2.batteryPercent
                }
            };
        }

        /// <summary>
        /// Reads the same first field as FromByteArray and applies the same +1, so the result
        /// equals the decoded userLogEventCount. A raw value of 0xFFFFFFFF wraps to 0 in an
        /// unchecked context. BitConverter throws if fewer than four bytes remain at the offset.
        /// </summary>
        public static uint PeekEventCount(byte[] ba, int index = 0)
        {
            int indexInc = DatalogHeaderSize.Size + index;

            return BitConverter.ToUInt32(ba, indexInc) + 1;
        }

        public static logFiles_event_e PeekEventType(byte[] ba, int index = 0)
        {
            // The extra 4 skips the event count field, matching where FromByteArray reads
            // logEvent.
            int indexInc = DatalogHeaderSize.Size + index + 4;
            return (logFiles_event_e)BitConverter.ToUInt32(ba, indexInc);  // since its a uint32, do the conversion within ToUint32
        }

        public static LogDetails PeekLogDetails(byte[] ba, int index = 0)
        {
            LogDetails ld = new LogDetails();
            // Decodes the whole record even though only four fields are kept, so the buffer must
            // hold a complete record at index.
            DatalogMarkerRecordV2 log = DatalogMarkerRecordV2.FromByteArray(ba, index);

            ld.surveyTimeDate = log.surveyTimeDate;
            ld.survey = log.survey;
            ld.surveyTicks = log.surveyTicks;
            ld.utility = log.utility;

            return ld;
        }

        //---------------
        // Byte array in
        // Record out
        //---------------
        public static DatalogMarkerRecordV2 FromByteArray(byte[] ba, int index = 0)
        {
            DatalogMarkerRecordV2 record;
            record = new DatalogMarkerRecordV2();
            // index marks the start of the header, not of the record body, so the first field sits
            // DatalogHeaderSize.Size bytes past index.
            int indexInc = DatalogHeaderSize.Size + index;

            // The +1 here must match PeekEventCount so that both report the same count for the
            // same bytes.
            record.userLogEventCount = BitConverter.ToUInt32(ba, indexInc) + 1;
            indexInc += 4;
            record.logEvent = (logFiles_event_e)BitConverter.ToUInt32(ba, indexInc);
            indexInc += 4;
            record.survey = BitConverter.ToUInt32(ba, indexInc);
            indexInc += 4;
            record.utility = (logFiles_utility_e)BitConverter.ToUInt32(ba, indexInc);
            indexInc += 4;
            record.surveyTimeDate = BitConverter.ToUInt32(ba, indexInc);
            indexInc += 4;
            // The body read from here on totals 64 bytes: five 4-byte fields, this 8-byte field,
            // then ten more 4-byte fields. The buffer therefore needs index +
            // DatalogHeaderSize.Size + 64 bytes.
            record.surveyTicks = BitConverter.ToInt64(ba, indexInc);
            indexInc += 8;
            record.locateView = (locateView_e)BitConverter.ToUInt32(ba, indexInc);
            indexInc += 4;
            record.markerMode = (markerMode_e)BitConverter.ToUInt32(ba, indexInc);
            indexInc += 4;
            record.markerType = (markerType_e)BitConverter.ToUInt32(ba, indexInc);
            indexInc += 4;
            record.depthMetres = BitConverter.ToSingle(ba, indexInc);
            indexInc += 4;
            record.pitchRadians = BitConverter.ToSingle(ba, indexInc);
            indexInc += 4;
            record.rollRadians = BitConverter.ToSingle(ba, indexInc);
            indexInc += 4;
            record.gainDecibel = BitConverter.ToInt32(ba, indexInc);
            indexInc += 4;
            // Out-of-range raw readings are pinned to the ends of the range, for example 150
            // becomes 100 and -5 becomes 0.
            record.barGraphPercent = Maths.Clamp(BitConverter.ToSingle(ba, indexInc), 0f, 100f);
            indexInc += 4;
            record.batteryPercent = BitConverter.ToUInt32(ba, indexInc);
            indexInc += 4;

            return record;
        }

        //---------------
        // CSV logging
        //---------------
        public void WriteLogData(CsvWriter csv, DatalogDistanceUnits units)
        {
            // A fixed en-us culture writes decimals with a point, so 1.5 is never written as
            // "1,5", which would split into two CSV fields. The culture is created again on each
            // call.
            CultureInfo ci = new CultureInfo("en-us");
            csv.WriteField(userLogEventCount.ToString(ci));
            // logEvent is written as its description text, while the other enums are written by
            // their member names through ToString.
            csv.WriteField(EnumDescription.GetDescription(logEvent));
            csv.WriteField(survey.ToString(ci));
            csv.WriteField(utility.ToString());
            csv.WriteField(surveyTimeDate.ToString(ci));
            csv.WriteField(surveyTicks.ToString(ci));
            csv.WriteField(locateView.ToString());
            csv.WriteField(markerMode.ToString());
            csv.WriteField(markerType.ToString());
            // Only depth is converted to the chosen units; pitch and roll stay in radians and the
            // header labels them that way.
            csv.WriteField(Displacement.convertLength(depthMetres, units).ToString(ci));
            csv.WriteField(pitchRadians.ToString(ci));
            csv.WriteField(rollRadians.ToString(ci));
            csv.WriteField(gainDecibel.ToString(ci));
            csv.WriteField(barGraphPercent.ToString(ci));
            csv.WriteField(batteryPercent.ToString(ci));
        }

        // Excel

        public IList<Cell> WriteLogDataXls(DatalogDistanceUnits units)
        {
            // Builds one cell per field in the same order as WriteLogData. Numeric fields are
            // typed Number and enum text is typed String.
            List<Cell> rowToWrite = new List<Cell>();

            CultureInfo ci = new CultureInfo("en-us");
            rowToWrite.Add(new Cell() { CellValue = new CellValue(userLogEventCount.ToString(ci)), DataType = new EnumValue<CellValues>(CellValues.Number) });
            // Uses the same description text as the CSV output, so both formats show the same
            // event wording.
            rowToWrite.Add(new Cell() { CellValue = new CellValue(EnumDescription.GetDescription(logEvent)), DataType = new EnumValue<CellValues>(CellValues.String) });
            rowToWrite.Add(new Cell() { CellValue = new CellValue(survey.ToString(ci)), DataType = new EnumValue<CellValues>(CellValues.Number) });
            rowToWrite.Add(new Cell() { CellValue = new CellValue(utility.ToString()), DataType = new EnumValue<CellValues>(CellValues.String) });
            rowToWrite.Add(new Cell() { CellValue = new CellValue(surveyTimeDate.ToString(ci)), DataType = new EnumValue<CellValues>(CellValues.Number) });
            rowToWrite.Add(new Cell() { CellValue = new CellValue(surveyTicks.ToString(ci)), DataType = new EnumValue<CellValues>(CellValues.Number) });
            rowToWrite.Add(new Cell() { CellValue = new CellValue(locateView.ToString()), DataType = new EnumValue<CellValues>(CellValues.String) });
            rowToWrite.Add(new Cell() { CellValue = new CellValue(markerMode.ToString()), DataType = new EnumValue<CellValues>(CellValues.String) });
            rowToWrite.Add(new Cell() { CellValue = new CellValue(markerType.ToString()), DataType = new EnumValue<CellValues>(CellValues.String) });
            // Depth goes through the same unit conversion as the CSV row, so both outputs agree
            // for the same units value.
            rowToWrite.Add(new Cell() { CellValue = new CellValue(Displacement.convertLength(depthMetres, units).ToString(ci)), DataType = new EnumValue<CellValues>(CellValues.Number) });
            rowToWrite.Add(new Cell() { CellValue = new CellValue(pitchRadians.ToString(ci)), DataType = new EnumValue<CellValues>(CellValues.Number) });
            rowToWrite.Add(new Cell() { CellValue = new CellValue(rollRadians.ToString(ci)), DataType = new EnumValue<CellValues>(CellValues.Number) });
            rowToWrite.Add(new Cell() { CellValue = new CellValue(gainDecibel.ToString(ci)), DataType = new EnumValue<CellValues>(CellValues.Number) });
            rowToWrite.Add(new Cell() { CellValue = new CellValue(barGraphPercent.ToString(ci)), DataType = new EnumValue<CellValues>(CellValues.Number) });
            rowToWrite.Add(new Cell() { CellValue = new CellValue(batteryPercent.ToString(ci)), DataType = new EnumValue<CellValues>(CellValues.Number) });

            return rowToWrite;
        }
        /// <summary>
        /// Returns the comma-separated CSV header, with 15 columns in the order WriteLogData writes
        /// them. units is inserted only into the depth label, for example "m" gives "Depth(m),".
        /// </summary>
        public string GetHeaderText(string units)
        {
            string header;
            header = "Event Count,Event,";
            header += "Survey Number,Utility,Survey Time Date,Survey Ticks,";
            header += "Locate View,Marker Mode,Marker Type,";
            // The trailing comma inside the format string separates depth from the pitch column
            // that is appended next.
            header += String.Format("Depth({0}),", units);
            header += "Pitch(Rads),Roll(Rads),";
            header += "Gain(dB),Bargraph(%),Battery(%)";
            return header;
        }

        /// <summary>
        /// Returns the same 15 labels as GetHeaderText, one String cell each, so the header lines
        /// up with the rows from WriteLogDataXls.
        /// </summary>
        public IList<Cell> GetHeaderXls(string units)
        {
            List<Cell> row = new List<Cell>();
            row.Add(new Cell() { CellValue = new CellValue("Event Count"), DataType = new EnumValue<CellValues>(CellValues.String) });
            row.Add(new Cell() { CellValue = new CellValue("Event"), DataType = new EnumValue<CellValues>(CellValues.String) });
            row.Add(new Cell() { CellValue = new CellValue("Survey Number"), DataType = new EnumValue<CellValues>(CellValues.String) });
            row.Add(new Cell() { CellValue = new CellValue("Utility"), DataType = new EnumValue<CellValues>(CellValues.String) });
            row.Add(new Cell() { CellValue = new CellValue("Survey Time Date"), DataType = new EnumValue<CellValues>(CellValues.String) });
            row.Add(new Cell() { CellValue = new CellValue("Survey Ticks"), DataType = new EnumValue<CellValues>(CellValues.String) });
            row.Add(new Cell() { CellValue = new CellValue("Locate View"), DataType = new EnumValue<CellValues>(CellValues.String) });
            row.Add(new Cell() { CellValue = new CellValue("Marker Mode"), DataType = new EnumValue<CellValues>(CellValues.String) });
            row.Add(new Cell() { CellValue = new CellValue("Marker Type"), DataType = new EnumValue<CellValues>(CellValues.String) });
            // Same depth label as the CSV header, but without a trailing comma, because each cell
            // holds one label.
            row.Add(new Cell() { CellValue = new CellValue(String.Format("Depth({0})", units)), DataType = new EnumValue<CellValues>(CellValues.String) });
            row.Add(new Cell() { CellValue = new CellValue("Pitch(Rads)"), DataType = new EnumValue<CellValues>(CellValues.String) });
            row.Add(new Cell() { CellValue = new CellValue("Roll(Rads)"), DataType = new EnumValue<CellValues>(CellValues.String) });
            row.Add(new Cell() { CellValue = new CellValue("Gain(dB)"), DataType = new EnumValue<CellValues>(CellValues.String) });
            row.Add(new Cell() { CellValue = new CellValue("Bargraph(%)"), DataType = new EnumValue<CellValues>(CellValues.String) });
            row.Add(new Cell() { CellValue = new CellValue("Battery(%)"), DataType = new EnumValue<CellValues>(CellValues.String) });
            return row;
        }
    }
}
