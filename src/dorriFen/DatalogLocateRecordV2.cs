/*
 * Decodes one fixed-layout binary locate record that follows a datalog header inside a byte array,
 * then hands the decoded values out in four shapes: a LocateLog filled in place, a PbLog2 message,
 * a CSV row and a list of spreadsheet cells. FromByteArray is the only code that sets the private
 * fields, so records built with new() and not decoded export zeros and first enum values.
 * PeekEventCount and PeekEventType read the first two words without decoding the rest. Each header
 * method lists 29 column titles in the same order as the matching row writer, so a column added to
 * a writer needs the same change in its header method.
 */
using CsvHelper;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.InteropServices;
using DocumentFormat.OpenXml.Spreadsheet;
using MyLocator3;

namespace dorriFen
{
    // M3 Datalog locate record structure (v2)
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct DatalogLocateRecordV2
    {
        /// <summary>
        /// Fields are declared in the order FromByteArray reads them from the stream, with each
        /// derived flag placed after the status word it comes from.
        /// </summary>
        public UInt32 userLogEventCount;
        logFiles_event_e logEvent;
        public locateView_e locateView;
        public barGraphMode_e barGraphMode;
        locateTarget_e locateTarget;
        public UInt32 frequencyHz;
        detectorMode_e detectorMode;
        filterBandwidth_e bandwidth;
        directionMethod_e directionMethod;
        locateAngleCompType_e angleCompensation;
        /// <summary>
        /// Raw frequency status word; bits 0x01 to 0x10 are split into the five flags below it and
        /// the word itself is not exported.
        /// </summary>
        UInt32 frequencyStatus;
        bool loTrack;
        bool faultFind;
        bool narrowbandOverride;
        bool sisReject;
        bool autoGainSwitch;
        /// <summary>
        /// Raw depth status word; bits 0x01, 0x02 and 0x04 become the three depth flags that
        /// follow.
        /// </summary>
        UInt32 depthStatus;
        bool depthNoisy;
        bool depthOverRange;
        bool centrelineError;
        /// <summary>
        /// Distances are held in metres and converted only when written to CSV or spreadsheet
        /// cells.
        /// </summary>
        public float depthMetres;
        float offsetMetres;
        public float currentAmperes;
        float pitchRadians;
        float rollRadians;
        float compassRadians;
        public direction_e direction;
        Int32 gainDecibel;
        float barGraphPercent;
        UInt32 batteryPercent;
        float vectorSeparationMetres;

        /// <summary>
        /// Copies decoded values into the caller's LocateLog in place, taking the log reference
        /// number and the timestamp from the header, not from the record. timeIsUTC is passed
        /// through to GetHeaderDateTime to choose how the header time is read.
        /// </summary>
        public static void MakeOutputLog(ref LocateLog log, DatalogLocateRecordV2 v2, DatalogHeader header, bool timeIsUTC)
        {
            log.logRefNumber = header.logNumber;
            // Already one-based, because FromByteArray adds 1 to the stored count.
            log.logCount = v2.userLogEventCount;
            log.logEvent = v2.logEvent;
            log.locateView = v2.locateView;
            log.bargraphMode = v2.barGraphMode;
            log.depthMetres = v2.depthMetres;
            log.currentAmperes = v2.currentAmperes;
            log.direction = v2.direction;
            log.frequencyHz = v2.frequencyHz;
            log.locatorDateTime = header.GetHeaderDateTime(timeIsUTC);
            log.batteryPercent = v2.batteryPercent;
            log.compassRadians = v2.compassRadians;
            log.vectorSeparationMetres = v2.vectorSeparationMetres;
            log.offsetMetres = v2.offsetMetres;
            log.pitchRadians = v2.pitchRadians;
            log.rollRadians = v2.rollRadians;
            // Not present in DL v2 format
            log.utility = logFiles_utility_e.Unknown;
            // Survey is fixed at 0 because this record layout has no survey field.
            log.survey = 0;     // not supported
            log.barGraphPercent = v2.barGraphPercent;
            log.gainDecibel = v2.gainDecibel;
        }

        /// <summary>
        /// Builds a new protobuf log from a decoded record and its header. The nested locate
        /// message is created first so that the field assignments below have a target.
        /// </summary>
        public static PbLog2 MakePBLog(DatalogLocateRecordV2 v2, DatalogHeader header)
        {
            var pbLog = new PbLog2();

            pbLog.locate = new PbLog2.Locate();

            // Header time is multiplied by 1000, so a header value of 1,000 becomes 1,000,000.
            pbLog.Created = header.timeDate * 1000;
            pbLog.LogNumber = v2.userLogEventCount;

            // An auto tilt RTK event gives the RTK log type
            if (v2.logEvent == logFiles_event_e.Auto_Tilt_RTK)
            {
                pbLog.LogType = PbHeader.LogType.LogVloc3LocateMk2Rtk;
            } else {
                pbLog.LogType = PbHeader.LogType.LogVloc3LocateMk2;
            }

            // Enum fields go through the ConvertPb mappers because the protobuf enums are separate
            // types from the device enums.
            pbLog.locate.View = ConvertPb.locateViewToPb(v2.locateView);
            pbLog.locate.BargraphMode = ConvertPb.barGraphModeToPb(v2.barGraphMode);
            pbLog.locate.Target = ConvertPb.locateTargetToPb(v2.locateTarget);
            pbLog.locate.FrequencyHz = v2.frequencyHz;
            pbLog.locate.DetectorMode = ConvertPb.detectorModeToPb(v2.detectorMode);
            pbLog.locate.FilterBandwidth = ConvertPb.filterBandwidthToPb(v2.bandwidth);
            pbLog.locate.DirectionMethod = ConvertPb.directionMethodToPb(v2.directionMethod);
            pbLog.locate.AngleCompensation = ConvertPb.angleCompensationToPb(v2.angleCompensation);

            // The booleans come from the frequency and depth status words that FromByteArray
            // already split into flags.
            pbLog.locate.freqLOtracking = v2.loTrack;
            pbLog.locate.FreqFaultFind = v2.faultFind;
            pbLog.locate.FreqAutoHardwareGain = v2.autoGainSwitch;

            pbLog.locate.DepthNoisy = v2.depthNoisy;
            pbLog.locate.DepthOverRange = v2.depthOverRange;
            pbLog.locate.DepthCentrelineError = v2.centrelineError;
            pbLog.locate.DepthMetres = v2.depthMetres;
            pbLog.locate.OffsetMetres = v2.offsetMetres;

            pbLog.locate.CurrentAmperes = v2.currentAmperes;

            pbLog.locate.PitchRadians = v2.pitchRadians;
            pbLog.locate.RollRadians = v2.rollRadians;

            pbLog.locate.CompassRadians = v2.compassRadians;
            pbLog.locate.Direction = ConvertPb.directionToPb(v2.direction);
            pbLog.locate.GainDecibel = v2.gainDecibel;
            pbLog.locate.BargraphPercent = v2.barGraphPercent;
            pbLog.locate.BatteryPercent = v2.batteryPercent;
            pbLog.locate.VectorSeparationMetres = v2.vectorSeparationMetres;
            return pbLog;
        }

        /// <summary>
        /// Reads only the event count of the record whose header begins at index, without decoding
        /// anything else. It adds 1 like FromByteArray, so a stored 0 returns 1. In the default
        /// unchecked context a stored 0xFFFFFFFF wraps to 0.
        /// </summary>
        public static UInt32 PeekEventCount(byte[] ba, int index=0)
        {
            // index is the offset of the header, so the record body starts DatalogHeaderSize.Size
            // bytes later.
            int i = DatalogHeaderSize.Size + index;     // start of record
            // userLogEventCount is first parameter
            UInt32 j = BitConverter.ToUInt32(ba, i);
            return (++j);
        }

        /// <summary>
        /// Reads the event type, the second 32-bit word of the record, without decoding the rest.
        /// The cast does not check the value, so an undefined code comes back as an unnamed enum
        /// value.
        /// </summary>
        public static logFiles_event_e PeekEventType(byte[] ba, int index=0)
        {
            // Skips the 4-byte event count to reach the event word.
            int i = DatalogHeaderSize.Size + index + 4;     // U32 userLogEventCount
            // logEvent is second parameter
            return (logFiles_event_e)(BitConverter.ToUInt32(ba, i));
        }

        /// <summary>
        /// Decodes the record body that follows the header at index as 23 consecutive 4-byte words
        /// (92 bytes), read in host byte order by BitConverter. The array must hold at least
        /// DatalogHeaderSize.Size + index + 92 bytes, or BitConverter throws on the first word that
        /// runs past the end.
        /// </summary>
        public static DatalogLocateRecordV2 FromByteArray(byte[] ba, int index=0)
        {
            DatalogLocateRecordV2 result = new DatalogLocateRecordV2();

            int i = DatalogHeaderSize.Size + index;     // start of record
            // Every field in this layout is 4 bytes wide, so one step size advances past each
            // word, whether it is an integer, an enum or a float.
            const int sze = sizeof(UInt32);
            // The stored count is zero-based, so stored 0 becomes 1 here, matching PeekEventCount.
            result.userLogEventCount = BitConverter.ToUInt32(ba, i) + 1;       // 0 indicates first entry
            i += sze;
            // Enum casts keep whatever number is stored. An out-of-range value later prints as its
            // number through ToString.
            result.logEvent = (logFiles_event_e)BitConverter.ToUInt32(ba, i);
            i += sze;
            result.locateView = (locateView_e)BitConverter.ToUInt32(ba, i);
            i += sze;
            result.barGraphMode = (barGraphMode_e)BitConverter.ToUInt32(ba, i);
            i += sze;
            result.locateTarget = (locateTarget_e)BitConverter.ToUInt32(ba, i);
            i += sze;
            result.frequencyHz = BitConverter.ToUInt32(ba, i);
            i += sze;
            result.detectorMode = (detectorMode_e)BitConverter.ToUInt32(ba, i);
            i += sze;
            result.bandwidth = (filterBandwidth_e)BitConverter.ToUInt32(ba, i);
            i += sze;
            result.directionMethod = (directionMethod_e)BitConverter.ToUInt32(ba, i);
            i += sze;
            result.angleCompensation = (locateAngleCompType_e)BitConverter.ToUInt32(ba, i);
            i += sze;
            result.frequencyStatus = BitConverter.ToUInt32(ba, i);
            i += sze;
            // Splits the five low bits of the status word; for example 0x13 sets loTrack,
            // faultFind and autoGainSwitch, and leaves narrowbandOverride and sisReject false.
            // Higher bits are ignored.
            result.loTrack = ((result.frequencyStatus & 0x01) == 0x01);
            result.faultFind = ((result.frequencyStatus & 0x02) == 0x02);
            result.narrowbandOverride = ((result.frequencyStatus & 0x04) == 0x04);
            result.sisReject = ((result.frequencyStatus & 0x08) == 0x08);
            result.autoGainSwitch = ((result.frequencyStatus & 0x10) == 0x10);
            // The depth status word comes straight after the frequency status word, so the offset
            // advances only once between the two flag blocks.
            result.depthStatus = BitConverter.ToUInt32(ba, i);
            i += sze;
            // For example 0x05 sets depthNoisy and centrelineError and leaves depthOverRange
            // false.
            result.depthNoisy = ((result.depthStatus & 0x01) == 0x01);
            result.depthOverRange = ((result.depthStatus & 0x02) == 0x02);
            result.centrelineError = ((result.depthStatus & 0x04) == 0x04);
            result.depthMetres = BitConverter.ToSingle(ba, i);
            i += sze;
            result.offsetMetres = BitConverter.ToSingle(ba, i);
            i += sze;
            result.currentAmperes = BitConverter.ToSingle(ba, i);
            i += sze;
            result.pitchRadians = BitConverter.ToSingle(ba, i);
            i += sze;
            result.rollRadians = BitConverter.ToSingle(ba, i);
            i += sze;
            result.compassRadians = BitConverter.ToSingle(ba, i);
            i += sze;
            result.direction = (direction_e)BitConverter.ToUInt32(ba, i);
            i += sze;
            // Gain is the only signed integer in the record and is read as Int32, so negative
            // decibel values are kept.
            result.gainDecibel = BitConverter.ToInt32(ba, i);
            i += sze;
            // The bar graph value passes through Maths.Clamp with bounds 0 and 100 before it is
            // stored, so every output that uses this field gets the bounded value.
            result.barGraphPercent = Maths.Clamp(BitConverter.ToSingle(ba, i), 0f, 100f);
            i += sze;
            result.batteryPercent = BitConverter.ToUInt32(ba, i);
            i += sze;
            result.vectorSeparationMetres = BitConverter.ToSingle(ba, i);
            i += sze;

            return result;
        }

        /// <summary>
        /// Writes one CSV row of 29 fields in the same order as GetHeaderText. The caller supplies
        /// the CsvWriter and ends the record.
        /// </summary>
        public void WriteLogData(CsvWriter csv, DatalogDistanceUnits units)
        {
            // A fixed en-US culture keeps the decimal point as '.' on any machine, so a comma
            // decimal cannot be mistaken for a field separator.
            CultureInfo ci = new CultureInfo("en-us", true);
            csv.WriteField(userLogEventCount.ToString(ci));
            // The event column uses EnumDescription text, while the other enum columns use the
            // plain member name from ToString.
            csv.WriteField(EnumDescription.GetDescription(logEvent));

            csv.WriteField(locateView.ToString());

            csv.WriteField(barGraphMode.ToString());
            csv.WriteField(locateTarget.ToString());

            csv.WriteField(frequencyHz.ToString(ci));

            csv.WriteField(detectorMode.ToString());
            csv.WriteField(bandwidth.ToString());
            csv.WriteField(directionMethod.ToString());
            csv.WriteField(angleCompensation.ToString());

            // Flags are written as the .NET boolean text "True" or "False".
            csv.WriteField(loTrack.ToString());        // Loclock
            csv.WriteField(faultFind.ToString());      // Faultfind


            csv.WriteField(narrowbandOverride.ToString()); // Narrowband Override
            csv.WriteField(sisReject.ToString());          // Sig Strength Reject
            csv.WriteField(autoGainSwitch.ToString());     // Auto Gain Switch
            csv.WriteField(depthNoisy.ToString());         // Depth Noisy
            csv.WriteField(depthOverRange.ToString());     // Depth Overange
            csv.WriteField(centrelineError.ToString());    // Centreline Error

            // Distances are stored in metres and need to be converted and scaled appropriately
            csv.WriteField(Displacement.convertLength(depthMetres, units).ToString(ci));
            csv.WriteField(Displacement.convertLength(offsetMetres, units).ToString(ci));

            // Current and the three angles are written as stored, with no unit conversion.
            csv.WriteField(currentAmperes.ToString(ci));

            csv.WriteField(pitchRadians.ToString(ci));
            csv.WriteField(rollRadians.ToString(ci));
            csv.WriteField(compassRadians.ToString(ci));

            csv.WriteField(direction.ToString());
            csv.WriteField(gainDecibel.ToString(ci));
            csv.WriteField(barGraphPercent.ToString(ci));
            csv.WriteField(batteryPercent.ToString(ci));
            // The vector separation goes through the same length conversion as depth and offset,
            // so all three columns share the unit named in the header.
            csv.WriteField(Displacement.convertLength(vectorSeparationMetres, units).ToString(ci));
        }


        /// <summary>
        /// Builds the same 29 values as WriteLogData as spreadsheet cells, in the order of
        /// GetHeaderXls. Numeric columns are typed Number and enum and flag columns String.
        /// </summary>
        public IList<Cell> WriteLogDataXls(DatalogDistanceUnits units)
        {
            var cells = new List<Cell>();

            // Number cells need '.' as the decimal separator for a spreadsheet to read them as
            // numbers, which the en-US culture gives.
            CultureInfo ci = new CultureInfo("en-us", true);
            cells.Add(new Cell() { CellValue = new CellValue(userLogEventCount.ToString(ci)), DataType = CellValues.String });
            cells.Add(new Cell() { CellValue = new CellValue(EnumDescription.GetDescription(logEvent)), DataType = CellValues.String });

            cells.Add(new Cell() { CellValue = new CellValue(locateView.ToString()), DataType = CellValues.String });

            cells.Add(new Cell() { CellValue = new CellValue(barGraphMode.ToString()), DataType = CellValues.String });
            cells.Add(new Cell() { CellValue = new CellValue(locateTarget.ToString()), DataType = CellValues.String });

            // Frequency is written as a Number cell, not text, so sheet formulas can use it
            // directly.
            cells.Add(new Cell() { CellValue = new CellValue(frequencyHz.ToString(ci)), DataType = CellValues.Number });

            cells.Add(new Cell() { CellValue = new CellValue(detectorMode.ToString()), DataType = CellValues.String });

            cells.Add(new Cell() { CellValue = new CellValue(bandwidth.ToString()), DataType = CellValues.String });
            cells.Add(new Cell() { CellValue = new CellValue(directionMethod.ToString()), DataType = CellValues.String });
            cells.Add(new Cell() { CellValue = new CellValue(angleCompensation.ToString()), DataType = CellValues.String });

            cells.Add(new Cell() { CellValue = new CellValue(loTrack.ToString()), DataType = CellValues.String });
            cells.Add(new Cell() { CellValue = new CellValue(faultFind.ToString()), DataType = CellValues.String });
            cells.Add(new Cell() { CellValue = new CellValue(narrowbandOverride.ToString()), DataType = CellValues.String });
            cells.Add(new Cell() { CellValue = new CellValue(sisReject.ToString()), DataType = CellValues.String });
            cells.Add(new Cell() { CellValue = new CellValue(autoGainSwitch.ToString()), DataType = CellValues.String });
            cells.Add(new Cell() { CellValue = new CellValue(depthNoisy.ToString()), DataType = CellValues.String });
            cells.Add(new Cell() { CellValue = new CellValue(depthOverRange.ToString()), DataType = CellValues.String });
            cells.Add(new Cell() { CellValue = new CellValue(centrelineError.ToString()), DataType = CellValues.String });


            // Distances are stored in metres and need to be converted and scaled appropriately
            cells.Add(new Cell() { CellValue = new CellValue(Displacement.convertLength(depthMetres, units).ToString(ci)), DataType = CellValues.Number });
            // Both converted distances use the units value passed in, so they match the unit
            // string given to GetHeaderXls.
            cells.Add(new Cell() { CellValue = new CellValue(Displacement.convertLength(offsetMetres, units).ToString(ci)), DataType = CellValues.Number });

            cells.Add(new Cell() { CellValue = new CellValue(currentAmperes.ToString(ci)), DataType = CellValues.Number });

            cells.Add(new Cell() { CellValue = new CellValue(pitchRadians.ToString(ci)), DataType = CellValues.Number });
            cells.Add(new Cell() { CellValue = new CellValue(rollRadians.ToString(ci)), DataType = CellValues.Number });
            cells.Add(new Cell() { CellValue = new CellValue(compassRadians.ToString(ci)), DataType = CellValues.Number });

            // Direction is an enum, so it stays a String cell even though it sits among the
            // numeric columns.
            cells.Add(new Cell() { CellValue = new CellValue(direction.ToString()), DataType = CellValues.String });

            cells.Add(new Cell() { CellValue = new CellValue(gainDecibel.ToString(ci)), DataType = CellValues.Number });
            cells.Add(new Cell() { CellValue = new CellValue(barGraphPercent.ToString(ci)), DataType = CellValues.Number });
            cells.Add(new Cell() { CellValue = new CellValue(batteryPercent.ToString(ci)), DataType = CellValues.Number });
            // The vector separation cell is the 29th and last, matching the last header cell.
            cells.Add(new Cell() { CellValue = new CellValue(Displacement.convertLength(vectorSeparationMetres, units).ToString(ci)), DataType = CellValues.Number });
            return cells;
        }

        /// <summary>
        /// Returns the CSV header line of 29 titles, with no trailing comma, in the column order of
        /// WriteLogData. The units text is inserted into three titles; for example "m" gives
        /// Depth(m), Offset(m) and Vector Separation(m).
        /// </summary>
        public string GetHeaderText(string units)
        {
            return "Event Count," + "Event," +
                "Locate View,Bargraph Mode,Locate Target,Freq,Detector Mode,Bandwidth,Direction Method,Angle Compensation," +
                "LO Track,Fault Find,NarrowBand Override,SiS Reject,Auto Gain Switch," + "Depth Noisy,Depth Over Range,Centreline Error," +
                string.Format("Depth({0}),Offset({0}),", units) + "Current(A)," +
                "Pitch(Rads),Roll(Rads),Compass(Rads)," + "Direction,Gain(dB),Bargraph(%),Battery(%)," + string.Format("Vector Separation({0})", units);
        }

        /// <summary>
        /// Builds the 29 header cells, all typed String, in the column order used by
        /// WriteLogDataXls. The units text goes into the Depth, Offset and Vector Separation
        /// titles.
        /// </summary>
        public IList<Cell> GetHeaderXls(string units)
        {
            var cells = new List<Cell>();

            cells.Add(new Cell() { CellValue = new CellValue("Event Count"), DataType = CellValues.String });
            cells.Add(new Cell() { CellValue = new CellValue("Event"), DataType = CellValues.String });

            cells.Add(new Cell() { CellValue = new CellValue("Locate View"), DataType = CellValues.String });
            cells.Add(new Cell() { CellValue = new CellValue("Bargraph Mode"), DataType = CellValues.String });
            cells.Add(new Cell() { CellValue = new CellValue("Locate Target"), DataType = CellValues.String });
            cells.Add(new Cell() { CellValue = new CellValue("Freq"), DataType = CellValues.String });
            cells.Add(new Cell() { CellValue = new CellValue("Detector Mode"), DataType = CellValues.String });
            cells.Add(new Cell() { CellValue = new CellValue("Bandwidth"), DataType = CellValues.String });
            cells.Add(new Cell() { CellValue = new CellValue("Direction Method"), DataType = CellValues.String });
            cells.Add(new Cell() { CellValue = new CellValue("Angle Compensation"), DataType = CellValues.String });

            cells.Add(new Cell() { CellValue = new CellValue("LO Track"), DataType = CellValues.String });
            cells.Add(new Cell() { CellValue = new CellValue("Fault Find"), DataType = CellValues.String });
            cells.Add(new Cell() { CellValue = new CellValue("NarrowBand Override"), DataType = CellValues.String });
            cells.Add(new Cell() { CellValue = new CellValue("SiS Reject"), DataType = CellValues.String });
            cells.Add(new Cell() { CellValue = new CellValue("Auto Gain Switch"), DataType = CellValues.String });
            cells.Add(new Cell() { CellValue = new CellValue("Depth Noisy"), DataType = CellValues.String });
            cells.Add(new Cell() { CellValue = new CellValue("Depth Over Range"), DataType = CellValues.String });
            cells.Add(new Cell() { CellValue = new CellValue("Centreline Error"), DataType = CellValues.String });

            // These titles take the same units string as the converted distance columns, so header
            // and data units stay the same.
            cells.Add(new Cell() { CellValue = new CellValue(String.Format("Depth({0})", units)), DataType = CellValues.String });
            cells.Add(new Cell() { CellValue = new CellValue(String.Format("Offset({0})", units)), DataType = CellValues.String });

            cells.Add(new Cell() { CellValue = new CellValue("Current(A)"), DataType = CellValues.String });

            cells.Add(new Cell() { CellValue = new CellValue("Pitch(Rads)"), DataType = CellValues.String });
            cells.Add(new Cell() { CellValue = new CellValue("Roll(Rads)"), DataType = CellValues.String });
            cells.Add(new Cell() { CellValue = new CellValue("Compass(Rads)"), DataType = CellValues.String });

            cells.Add(new Cell() { CellValue = new CellValue("Direction"), DataType = CellValues.String });
            cells.Add(new Cell() { CellValue = new CellValue("Gain(dB)"), DataType = CellValues.String });
            cells.Add(new Cell() { CellValue = new CellValue("Bargraph(%)"), DataType = CellValues.String });
            cells.Add(new Cell() { CellValue = new CellValue("Battery(%)"), DataType = CellValues.String });

            // Last of the 29 titles, lined up with the vector separation value cell.
            cells.Add(new Cell() { CellValue = new CellValue(String.Format("Vector Separation({0})", units)), DataType = CellValues.String });

            return cells;
        }
    }

}
