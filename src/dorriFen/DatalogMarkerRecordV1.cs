/*
 * Reads one fixed-layout marker record out of a raw datalog byte buffer and exports it as a
 * protobuf log message, a CSV row or a row of spreadsheet cells. FromByteArray fills the struct by
 * reading eleven consecutive 4-byte values that start right after a header of
 * DatalogHeaderSize.Size bytes, and the two Peek methods read the first two of those values
 * without decoding the rest. The CSV and spreadsheet writers emit eleven columns in the same order
 * as GetHeaderText and GetHeaderXls, so any added or reordered field has to change all four
 * methods together.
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
    /// Sequential layout with Pack = 1 keeps the fields in their declared order with no padding,
    /// the same order FromByteArray reads them from the buffer.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct DatalogMarkerRecordV1
    {
        /// <summary>
        /// Holds the stored counter plus one, so a stored 0 shows as 1.
        /// </summary>
        public UInt32 userLogEventCount;
        private logFiles_event_e logEvent;
        private locateView_e locateView;
        public markerMode_e markerMode;
        public markerType_e markerType;
        public float depthMetres;
        private float pitchRadians;
        private float rollRadians;
        private int gainDecibel;
        private float barGraphPercent;
        private UInt32 batteryPercent;
        /// <summary>
        /// Copies every decoded field into a new PbML message. The ConvertPb helpers map the three
        /// enums to their protobuf equivalents, and the creation time comes from the header rather
        /// than from the record.
        /// </summary>
        public static PbML MakePBLog(DatalogMarkerRecordV1 v1, DatalogHeader header)
        {
            PbML t = new PbML();
            t.ml = new PbML.Ml();

            // The header's timeDate is multiplied by 1000 before it is stored. For example, 1700
            // becomes 1700000.
            t.Created = header.timeDate * 1000;
            t.LogNumber = v1.userLogEventCount;
            t.LogType = PbHeader.LogType.LogVloc3Ml;
            t.ml.View = ConvertPb.locateViewToPb(v1.locateView);
            t.ml.marker_mode = ConvertPb.markerModeToPb(v1.markerMode);
            t.ml.Marker = ConvertPb.markerTypeToPb(v1.markerType);
            t.ml.DepthMetres = v1.depthMetres;
            t.ml.PitchRadians = v1.pitchRadians;
            t.ml.RollRadians = v1.rollRadians;
            t.ml.GainDecibel = v1.gainDecibel;
            t.ml.BargraphPercent = v1.barGraphPercent;
            t.ml.BatteryPercent = v1.batteryPercent;
            return t;
        }

        /// <summary>
        /// Applies the same plus-one adjustment as FromByteArray, so a peeked count always equals
        /// the decoded userLogEventCount.
        /// </summary>
        public static UInt32 PeekEventCount(byte[] ba, int index = 0)
        {
            int i = DatalogHeaderSize.Size + index;
            return BitConverter.ToUInt32(ba, i) + 1;
        }
        public static logFiles_event_e PeekEventType(byte[] ba, int index = 0)
        {
            // The event type sits 4 bytes after the count, at record offset 4.
            int i = DatalogHeaderSize.Size + index + 4;
            return (logFiles_event_e)BitConverter.ToUInt32(ba, i);
        }

        /// <summary>
        /// Reads 44 bytes at offsets 0, 4, 8 and so on up to 40 from DatalogHeaderSize.Size +
        /// index, so the buffer must hold at least that many bytes past the start or BitConverter
        /// throws. Values are read in the machine's byte order, and enum casts accept undefined
        /// numbers without checking.
        /// </summary>
        public static DatalogMarkerRecordV1 FromByteArray(byte[] ba, int index = 0)
        {
            DatalogMarkerRecordV1 v1 = new DatalogMarkerRecordV1();
            int i = DatalogHeaderSize.Size + index;
            // In the default unchecked context, a stored UInt32.MaxValue wraps to 0 after the plus
            // one.
            v1.userLogEventCount = BitConverter.ToUInt32(ba, i) + 1;
            i += 4;
            v1.logEvent = (logFiles_event_e)BitConverter.ToUInt32(ba, i);
            i += 4;
            v1.locateView = (locateView_e)BitConverter.ToUInt32(ba, i);
            i += 4;
            v1.markerMode = (markerMode_e)BitConverter.ToUInt32(ba, i);
            i += 4;
            v1.markerType = (markerType_e)BitConverter.ToUInt32(ba, i);
            i += 4;
            v1.depthMetres = BitConverter.ToSingle(ba, i);
            i += 4;
            v1.pitchRadians = BitConverter.ToSingle(ba, i);
            i += 4;
            v1.rollRadians = BitConverter.ToSingle(ba, i);
            i += 4;
            v1.gainDecibel = BitConverter.ToInt32(ba, i);
            i += 4;
            // The bargraph value is passed through Maths.Clamp with bounds 0 and 100 before
            // storage, and no other field is range-limited.
            v1.barGraphPercent = Maths.Clamp(BitConverter.ToSingle(ba, i), 0F, 100F);
            i += 4;
            v1.batteryPercent = BitConverter.ToUInt32(ba, i);
            i += 4;
            return v1;
        }
        /// <summary>
        /// Writes one field per member in the column order of GetHeaderText. The caller is
        /// responsible for ending the record on the CsvWriter.
        /// </summary>
        public void WriteLogData(CsvWriter csv, DatalogDistanceUnits units)
        {
            // An explicit en-US culture fixes the number format regardless of the thread culture,
            // so 1.5 is written with a point. The true flag still lets a user's own en-US
            // overrides apply.
            var customCulture = new CultureInfo("en-us", true);
            csv.WriteField(userLogEventCount.ToString(customCulture));
            csv.WriteField(logEvent.GetDescription());
            // Enum ToString yields the member name, or the bare number when the value read from
            // the buffer matches no member.
            csv.WriteField(locateView.ToString());
            csv.WriteField(markerMode.ToString());
            csv.WriteField(markerType.ToString());
            // Depth is stored in metres and converted to the requested units here. The header's
            // unit label is passed separately, so callers must keep the two consistent.
            csv.WriteField(Displacement.convertLength(depthMetres, units).ToString(customCulture));
            csv.WriteField(pitchRadians.ToString(customCulture));
            csv.WriteField(rollRadians.ToString(customCulture));
            csv.WriteField(gainDecibel.ToString(customCulture));
            csv.WriteField(barGraphPercent.ToString(customCulture));
            csv.WriteField(batteryPercent.ToString(customCulture));
        }
        /// <summary>
        /// Builds the same eleven values as WriteLogData, in the same order. Numeric columns are
        /// typed Number and text columns are typed String, with no cell references set, so the
        /// caller places the cells into a row.
        /// </summary>
        public IList<Cell> WriteLogDataXls(DatalogDistanceUnits units)
        {
            List<Cell> w = new List<Cell>();
            var customCulture = new CultureInfo("en-us", true);
            w.Add(new Cell() { CellValue = new CellValue(userLogEventCount.ToString(customCulture)), DataType = new EnumValue<CellValues>(CellValues.Number) });
            w.Add(new Cell() { CellValue = new CellValue(logEvent.GetDescription()), DataType = new EnumValue<CellValues>(CellValues.String) });
            w.Add(new Cell() { CellValue = new CellValue(locateView.ToString()), DataType = new EnumValue<CellValues>(CellValues.String) });
            w.Add(new Cell() { CellValue = new CellValue(markerMode.ToString()), DataType = new EnumValue<CellValues>(CellValues.String) });
            w.Add(new Cell() { CellValue = new CellValue(markerType.ToString()), DataType = new EnumValue<CellValues>(CellValues.String) });
            w.Add(new Cell() { CellValue = new CellValue(Displacement.convertLength(depthMetres, units).ToString(customCulture)), DataType = new EnumValue<CellValues>(CellValues.Number) });
            w.Add(new Cell() { CellValue = new CellValue(pitchRadians.ToString(customCulture)), DataType = new EnumValue<CellValues>(CellValues.Number) });
            w.Add(new Cell() { CellValue = new CellValue(rollRadians.ToString(customCulture)), DataType = new EnumValue<CellValues>(CellValues.Number) });
            w.Add(new Cell() { CellValue = new CellValue(gainDecibel.ToString(customCulture)), DataType = new EnumValue<CellValues>(CellValues.Number) });
            w.Add(new Cell() { CellValue = new CellValue(barGraphPercent.ToString(customCulture)), DataType = new EnumValue<CellValues>(CellValues.Number) });
            w.Add(new Cell() { CellValue = new CellValue(batteryPercent.ToString(customCulture)), DataType = new EnumValue<CellValues>(CellValues.Number) });
            return w;
        }

        /// <summary>
        /// The comma-separated labels must stay in step, column for column, with WriteLogData.
        /// </summary>
        public string GetHeaderText(string units)
        {
            return ("Event Count,Event,") +
                ("Locate View,Marker Mode,Marker Type,") +
                ($"Depth({units}),") +
                ("Pitch(Rads),Roll(Rads),") +
                ("Gain(dB),Bargraph(%),Battery(%)");
        }

        /// <summary>
        /// Returns eleven String cells whose labels and order match GetHeaderText and
        /// WriteLogDataXls.
        /// </summary>
        public IList<Cell> GetHeaderXls(string units)
        {
            var ret = new List<Cell>();
            ret.Add(new Cell() { CellValue = new CellValue("Event Count"), DataType = new EnumValue<CellValues>(CellValues.String) });
            ret.Add(new Cell() { CellValue = new CellValue("Event"), DataType = new EnumValue<CellValues>(CellValues.String) });
            ret.Add(new Cell() { CellValue = new CellValue("Locate View"), DataType = new EnumValue<CellValues>(CellValues.String) });
            ret.Add(new Cell() { CellValue = new CellValue("Marker Mode"), DataType = new EnumValue<CellValues>(CellValues.String) });
            ret.Add(new Cell() { CellValue = new CellValue("Marker Type"), DataType = new EnumValue<CellValues>(CellValues.String) });
            ret.Add(new Cell() { CellValue = new CellValue($"Depth({units})"), DataType = new EnumValue<CellValues>(CellValues.String) });
            ret.Add(new Cell() { CellValue = new CellValue("Pitch(Rads)"), DataType = new EnumValue<CellValues>(CellValues.String) });
            ret.Add(new Cell() { CellValue = new CellValue("Roll(Rads)"), DataType = new EnumValue<CellValues>(CellValues.String) });
            ret.Add(new Cell() { CellValue = new CellValue("Gain(dB)"), DataType = new EnumValue<CellValues>(CellValues.String) });
            ret.Add(new Cell() { CellValue = new CellValue("Bargraph(%)"), DataType = new EnumValue<CellValues>(CellValues.String) });
            ret.Add(new Cell() { CellValue = new CellValue("Battery(%)"), DataType = new EnumValue<CellValues>(CellValues.String) });
            return ret;
        }

    }

}
