/*
 * Decodes one A-frame datalog record from a raw byte buffer and exports it as a protobuf message,
 * a CSV row or a row of spreadsheet cells. FromByteArray reads every field at a fixed offset after
 * a DatalogHeaderSize.Size header. The Peek methods read only the leading words, or reuse
 * FromByteArray, so a caller can inspect a record before fully handling it. WriteLogData and
 * WriteLogDataXls emit the same 19 columns in the same order as GetHeaderText and GetHeaderXls, so
 * any column change has to be made in all four together.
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
    /// Pack = 1 lays the fields out in order with no padding, but FromByteArray does not depend on
    /// it, because it reads each field by explicit byte offset.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct DatalogAFrameRecordV2
    {
        /// <summary>
        /// Holds the stored counter plus one, as set in FromByteArray, so a raw 0 in the buffer
        /// appears here as 1.
        /// </summary>
        public UInt32 userLogEventCount;
        logFiles_event_e logEvent;
        UInt32 survey;
        logFiles_utility_e utility;
        UInt32 surveyTimeDate;
        Int64 surveyTicks;

        locateView_e locateView;
        public UInt32 frequencyHz;
        detectorMode_e detectorMode;
        filterBandwidth_e bandwidth;
        directionMethod_e directionMethod;
        /// <summary>
        /// Raw bit field kept next to the five flags below, which FromByteArray derives from it; it
        /// is not itself exported by any writer here.
        /// </summary>
        UInt32 frequencyStatus;
        bool loTrack, faultFind, narrowbandOverride, sisReject, autoGainSwitch;

        public float dBuV;
        public direction_e direction;
        UInt32 batteryPercent;
        

        /// <summary>
        /// Copies a subset of the record into a new PbAFrame. The survey fields, logEvent,
        /// narrowbandOverride and sisReject are not carried over, and the creation time comes from
        /// the header rather than from surveyTimeDate.
        /// </summary>
        public static PbAFrame MakePBLog(DatalogAFrameRecordV2 v2, DatalogHeader header)
        {
            PbAFrame pbLog = new PbAFrame
            {
                a_frame = new PbAFrame.AFrame()
            };
            // The cast applies before the multiplication, so the product is computed in 64 bits;
            // for example, 5,000,000 × 1000 = 5,000,000,000 fits here but would not fit in a
            // UInt32.
            pbLog.Created = (UInt64)header.timeDate * 1000;
            pbLog.LogNumber = v2.userLogEventCount;
            pbLog.LogType = PbHeader.LogType.LogVloc3AFrame;
            pbLog.a_frame.View = ConvertPb.locateViewToPb(v2.locateView);
            pbLog.a_frame.FrequencyHz = v2.frequencyHz;
            pbLog.a_frame.DetectorMode = ConvertPb.detectorModeToPb(v2.detectorMode);
            pbLog.a_frame.FilterBandwidth = ConvertPb.filterBandwidthToPb(v2.bandwidth);
            pbLog.a_frame.DirectionMethod = ConvertPb.directionMethodToPb(v2.directionMethod);
            pbLog.a_frame.freqLOtracking = v2.loTrack;
            pbLog.a_frame.FreqFaultFind = v2.faultFind;
            pbLog.a_frame.FreqAutoHardwareGain = v2.autoGainSwitch;
            pbLog.a_frame.dBuV = v2.dBuV;
            pbLog.a_frame.Direction = ConvertPb.directionToPb(v2.direction);
            pbLog.a_frame.BatteryPercent = v2.batteryPercent;
            return pbLog;
        }

        /// <summary>
        /// Reads only the first word after the header and adds one, giving the same value
        /// FromByteArray puts in userLogEventCount; index is the record's start within ba.
        /// </summary>
        public static UInt32 PeekEventCount(byte[] ba, int index = 0)
        {
            int i = DatalogHeaderSize.Size + index;
            return BitConverter.ToUInt32(ba, i) + 1;
        }

        public static logFiles_event_e PeekEventType(byte[] ba, int index = 0)
        {
            // The extra 4 skips the event-count word, landing on the event type at relative offset
            // 4.
            int i = DatalogHeaderSize.Size + index + 4;
            return (logFiles_event_e)BitConverter.ToUInt32(ba, i);
        }

        /// <summary>
        /// Decodes the whole record just to copy four survey fields, so ba must hold the full
        /// record, not only the leading words.
        /// </summary>
        public static LogDetails PeekLogDetails(byte[] ba, int index = 0)
        {
            LogDetails details = new LogDetails();
            DatalogAFrameRecordV2 d = FromByteArray(ba, index);
            details.surveyTimeDate = d.surveyTimeDate;
            details.survey = d.survey;
            details.surveyTicks = d.surveyTicks;
            details.utility = d.utility;
            return details;
        }

        /// <summary>
        /// Relative to the end of the header, the layout is count 0, event 4, survey 8, utility 12,
        /// surveyTimeDate 16, surveyTicks 20 (8 bytes), view 28, frequency 32, detector 36,
        /// bandwidth 40, direction method 44, status 48, dBuV 52, direction 56 and battery 60, for
        /// 64 bytes in all. BitConverter uses the machine's byte order and throws if ba is too
        /// short for any read.
        /// </summary>
        public static DatalogAFrameRecordV2 FromByteArray(byte[] ba, int index = 0)
        {
            DatalogAFrameRecordV2 d;
            d = new DatalogAFrameRecordV2();

            int i = DatalogHeaderSize.Size + index;
            // The + 1 makes the count one-based.
            d.userLogEventCount = BitConverter.ToUInt32(ba, i) + 1; i += 4;
            d.logEvent = (logFiles_event_e)BitConverter.ToUInt32(ba, i); i += 4;
            d.survey = BitConverter.ToUInt32(ba, i); i += 4;
            d.utility = (logFiles_utility_e)BitConverter.ToUInt32(ba, i); i += 4;
            d.surveyTimeDate = BitConverter.ToUInt32(ba, i); i += 4;
            d.surveyTicks = BitConverter.ToInt64(ba, i); i += 8;

            d.locateView = (locateView_e)BitConverter.ToUInt32(ba, i); i += 4;
            d.frequencyHz = BitConverter.ToUInt32(ba, i); i += 4;
            d.detectorMode = (detectorMode_e)BitConverter.ToUInt32(ba, i); i += 4;
            d.bandwidth = (filterBandwidth_e)BitConverter.ToUInt32(ba, i); i += 4;
            d.directionMethod = (directionMethod_e)BitConverter.ToUInt32(ba, i); i += 4;

            d.frequencyStatus = BitConverter.ToUInt32(ba, i); i += 4;

            // Bits 0 to 4 map to loTrack, faultFind, narrowbandOverride, sisReject and
            // autoGainSwitch; for example, a status of 0x13 sets loTrack, faultFind and
            // autoGainSwitch and clears the other two.
            d.loTrack = ((d.frequencyStatus & 0x01) == 0x01);
            d.faultFind = ((d.frequencyStatus & 0x02) == 0x02);
            d.narrowbandOverride = ((d.frequencyStatus & 0x04) == 0x04);
            d.sisReject = ((d.frequencyStatus & 0x08) == 0x08);
            d.autoGainSwitch = ((d.frequencyStatus & 0x10) == 0x10);

            // The four bytes are read as an IEEE single-precision float, not as an integer.
            d.dBuV = BitConverter.ToSingle(ba, i); i += 4;
            d.direction = (direction_e)BitConverter.ToUInt32(ba, i); i += 4;
            d.batteryPercent = BitConverter.ToUInt32(ba, i); i += 4;

            return d;
        }

        /// <summary>
        /// Writes the 19 fields in GetHeaderText order but does not end the CSV record; the caller
        /// has to do that. Enums are written by name, except logEvent, which goes through
        /// EnumDescription.GetDescription.
        /// </summary>
        public void WriteLogData(CsvWriter csv)
        {
            // Numbers are formatted with the en-us culture, so dBuV always uses a dot as the
            // decimal separator, whatever the machine's culture.
            CultureInfo us = new CultureInfo("en-us", true);
            csv.WriteField(userLogEventCount.ToString(us));
            csv.WriteField(EnumDescription.GetDescription(logEvent));
            csv.WriteField(survey.ToString(us));
            csv.WriteField(utility.ToString());
            csv.WriteField(surveyTimeDate.ToString(us));
            csv.WriteField(surveyTicks.ToString(us));
            csv.WriteField(locateView.ToString());
            csv.WriteField(frequencyHz.ToString(us));
            csv.WriteField(detectorMode.ToString());
            csv.WriteField(bandwidth.ToString());
            csv.WriteField(directionMethod.ToString());
            csv.WriteField(loTrack.ToString());
            csv.WriteField(faultFind.ToString());
            csv.WriteField(narrowbandOverride.ToString());
            csv.WriteField(sisReject.ToString());
            csv.WriteField(autoGainSwitch.ToString());
            csv.WriteField(dBuV.ToString(us));
            csv.WriteField(direction.ToString());
            csv.WriteField(batteryPercent.ToString(us));
        }

        /// <summary>
        /// Builds the same columns as WriteLogData. Counts, survey values, frequency, dBuV and
        /// battery are typed as Number, while enum names and the "True"/"False" flag text are typed
        /// as String.
        /// </summary>
        public IList<Cell> WriteLogDataXls(DatalogDistanceUnits units)
        {
            List<Cell> cellList = new List<Cell>();
            CultureInfo us = new CultureInfo("en-us", true);
            cellList.Add(new Cell() { CellValue = new CellValue(userLogEventCount.ToString(us)), DataType = new EnumValue<CellValues>(CellValues.Number) });
            cellList.Add(new Cell() { CellValue = new CellValue(EnumDescription.GetDescription(logEvent)), DataType = new EnumValue<CellValues>(CellValues.String) });
            cellList.Add(new Cell() { CellValue = new CellValue(survey.ToString(us)), DataType = new EnumValue<CellValues>(CellValues.Number) });
            cellList.Add(new Cell() { CellValue = new CellValue(utility.ToString()), DataType = new EnumValue<CellValues>(CellValues.String) });
            cellList.Add(new Cell() { CellValue = new CellValue(surveyTimeDate.ToString(us)), DataType = new EnumValue<CellValues>(CellValues.Number) });
            cellList.Add(new Cell() { CellValue = new CellValue(surveyTicks.ToString(us)), DataType = new EnumValue<CellValues>(CellValues.Number) });
            cellList.Add(new Cell() { CellValue = new CellValue(locateView.ToString()), DataType = new EnumValue<CellValues>(CellValues.String) });
            cellList.Add(new Cell() { CellValue = new CellValue(frequencyHz.ToString(us)), DataType = new EnumValue<CellValues>(CellValues.Number) });
            cellList.Add(new Cell() { CellValue = new CellValue(detectorMode.ToString()), DataType = new EnumValue<CellValues>(CellValues.String) });
            cellList.Add(new Cell() { CellValue = new CellValue(bandwidth.ToString()), DataType = new EnumValue<CellValues>(CellValues.String) });
            cellList.Add(new Cell() { CellValue = new CellValue(directionMethod.ToString()), DataType = new EnumValue<CellValues>(CellValues.String) });
            cellList.Add(new Cell() { CellValue = new CellValue(loTrack.ToString()), DataType = new EnumValue<CellValues>(CellValues.String) });
            cellList.Add(new Cell() { CellValue = new CellValue(faultFind.ToString()), DataType = new EnumValue<CellValues>(CellValues.String) });
            cellList.Add(new Cell() { CellValue = new CellValue(narrowbandOverride.ToString()), DataType = new EnumValue<CellValues>(CellValues.String) });
            cellList.Add(new Cell() { CellValue = new CellValue(sisReject.ToString()), DataType = new EnumValue<CellValues>(CellValues.String) });
            cellList.Add(new Cell() { CellValue = new CellValue(autoGainSwitch.ToString()), DataType = new EnumValue<CellValues>(CellValues.String) });
            // The en-us formatting keeps a value such as 12.5 readable as a number by the
            // spreadsheet; a comma separator would not parse as one.
            cellList.Add(new Cell() { CellValue = new CellValue(dBuV.ToString(us)), DataType = new EnumValue<CellValues>(CellValues.Number) });
            cellList.Add(new Cell() { CellValue = new CellValue(direction.ToString()), DataType = new EnumValue<CellValues>(CellValues.String) });
            cellList.Add(new Cell() { CellValue = new CellValue(batteryPercent.ToString(us)), DataType = new EnumValue<CellValues>(CellValues.Number) });
            return cellList;
        }

        /// <summary>
        /// Returns one comma-separated line of 19 labels in the same order WriteLogData writes its
        /// fields.
        /// </summary>
        public string GetHeaderText()
        {
            string s;
            s = "Event Count,Event,";
            s += "Survey Number,Utility,Survey Time Date,Survey Ticks,";
            s += "Locate View,Freq,Detector Mode,Bandwidth,Direction Method,";
            s += "LO Track,Fault Find,NarrowBand Override,SiS Reject,Auto Gain Switch,";
            s += "Signal(dBuV),Direction,Battery(%)";
            return s;
        }

        /// <summary>
        /// Same 19 labels as GetHeaderText, each as a String cell, in the column order used by
        /// WriteLogDataXls.
        /// </summary>
        public IList<Cell> GetHeaderXls(string units)
        {
            List<Cell> cellList = new List<Cell>();
            cellList.Add(new Cell() { CellValue = new CellValue("Event Count"), DataType = new EnumValue<CellValues>(CellValues.String) });
            cellList.Add(new Cell() { CellValue = new CellValue("Event"), DataType = new EnumValue<CellValues>(CellValues.String) });
            cellList.Add(new Cell() { CellValue = new CellValue("Survey Number"), DataType = new EnumValue<CellValues>(CellValues.String) });
            cellList.Add(new Cell() { CellValue = new CellValue("Utility"), DataType = new EnumValue<CellValues>(CellValues.String) });
            cellList.Add(new Cell() { CellValue = new CellValue("Survey Time Date"), DataType = new EnumValue<CellValues>(CellValues.String) });
            cellList.Add(new Cell() { CellValue = new CellValue("Survey Ticks"), DataType = new EnumValue<CellValues>(CellValues.String) });
            cellList.Add(new Cell() { CellValue = new CellValue("Locate View"), DataType = new EnumValue<CellValues>(CellValues.String) });
            cellList.Add(new Cell() { CellValue = new CellValue("Freq"), DataType = new EnumValue<CellValues>(CellValues.String) });
            cellList.Add(new Cell() { CellValue = new CellValue("Detector Mode"), DataType = new EnumValue<CellValues>(CellValues.String) });
            cellList.Add(new Cell() { CellValue = new CellValue("Bandwidth"), DataType = new EnumValue<CellValues>(CellValues.String) });
            cellList.Add(new Cell() { CellValue = new CellValue("Direction Method"), DataType = new EnumValue<CellValues>(CellValues.String) });
            cellList.Add(new Cell() { CellValue = new CellValue("LO Track"), DataType = new EnumValue<CellValues>(CellValues.String) });
            cellList.Add(new Cell() { CellValue = new CellValue("Fault Find"), DataType = new EnumValue<CellValues>(CellValues.String) });
            cellList.Add(new Cell() { CellValue = new CellValue("NarrowBand Override"), DataType = new EnumValue<CellValues>(CellValues.String) });
            cellList.Add(new Cell() { CellValue = new CellValue("SiS Reject"), DataType = new EnumValue<CellValues>(CellValues.String) });
            cellList.Add(new Cell() { CellValue = new CellValue("Auto Gain Switch"), DataType = new EnumValue<CellValues>(CellValues.String) });
            cellList.Add(new Cell() { CellValue = new CellValue("Signal(dBuV)"), DataType = new EnumValue<CellValues>(CellValues.String) });
            cellList.Add(new Cell() { CellValue = new CellValue("Direction"), DataType = new EnumValue<CellValues>(CellValues.String) });
            cellList.Add(new Cell() { CellValue = new CellValue("Battery(%)"), DataType = new EnumValue<CellValues>(CellValues.String) });
            return cellList;
        }
    }
}
