/*
 * Decodes one locate record from a raw byte buffer that follows a fixed-size header, then turns it
 * into a protobuf log, a desktop output log, a CSV row or spreadsheet cells. FromByteArray walks
 * the buffer field by field from the header size plus the caller's index. The Peek methods either
 * read single fields at the same offsets or reuse FromByteArray. During decoding, two raw status
 * words are split into boolean flags and the event count is shifted to one-based, so every output
 * sees the decoded values. The column-label methods list the same 33 columns, in the same order,
 * that the two row writers emit.
 */
using System;
using System.Windows;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using CsvHelper;
using DocumentFormat.OpenXml.Spreadsheet;
using MyLocator3;

namespace dorriFen
{
    /// <summary>
    /// Before sending to android we need to generate the structure complete with a date time and a user log
    /// Having the date in the structure provides a simple means of identifying where the
    /// structure starts and ends.
    /// </summary>
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 1)]
    public struct DatalogLocateRecordV3
    {
        /// <summary>
        /// FromByteArray adds one to the stored zero-based count, so a decoded record holds a
        /// one-based value: a stored 0 becomes 1.
        /// </summary>
        public uint userLogEventCount;       // [in] sequential event count in current log file (zero based)
        logFiles_event_e logEvent;        // [in] used to tell difference between a user log and auto log
        uint survey;             // [in]
        logFiles_utility_e utility;
        uint surveyTimeDate;     // [in] time that survey started
        long surveyTicks;        // [in]
        public locateView_e locateView;
        public barGraphMode_e barGraphMode;
        locateTarget_e locateTarget;
        public uint frequencyHz;         // [in] frequency that was being located
        detectorMode_e detectorMode;
        filterBandwidth_e bandwidth;
        directionMethod_e directionMethod;
        locateAngleCompType_e angleCompensation;    // In PB LogAnglecompensation
        /// <summary>
        /// Raw status word as read from the buffer. FromByteArray copies bits 0 to 4 into the five
        /// flags below and ignores any higher bits. For example, 0x13 (bits 0, 1 and 4) sets
        /// loTrack, faultFind and autoGainSwitch.
        /// </summary>
        uint frequencyStatus;
        bool loTrack;            // [in] flags encoded in following bits
        bool faultFind;//        = (1 << 1),
        bool narrowbandOverride;//    = (1 << 2),
        bool sisReject;//         = (1 << 3),
        bool autoGainSwitch;//    = (1 << 4),
        /// <summary>
        /// Raw depth status word. Bits 0 to 2 become depthNoisy, depthOverRange and
        /// centrelineError, and any higher bits are kept only in this word.
        /// </summary>
        uint depthStatus;
        bool depthNoisy;//        = (1 << 0),
        bool depthOverRange;//    = (1 << 1),
        bool centrelineError;//   = (1 << 2),
        public float depthMetres;//      // [in]
        float offsetMetres;//     // [in]
        public float currentAmperes;//   // [in]
        float pitchRadians;//     // [in]
        float rollRadians;//      // [in]
        float compassRadians;//   // [in]
        public direction_e direction;//      // [in]
        int gainDecibel;//       // [in] current gain in locate mode
        float barGraphPercent;//  // [in] % of full-scale displayed on locate screen (top half)
        uint batteryPercent;//    // [in] battery level (percent)
        float vectorSeparationMetres;   // [in] VHH/VHL bearing/line data


        /// <summary>
        /// Builds a protobuf log from a decoded record and its header. Enums pass through their
        /// ConvertPb mappers, while plain numbers and flags are copied as they are.
        /// narrowbandOverride, sisReject, the raw status words and the survey fields are not
        /// copied, so anything needing them must read the record itself.
        /// </summary>
        public static PbLog2 MakePBLog(DatalogLocateRecordV3 v3, DatalogHeader header)
        {
            var pb = new PbLog2();
            pb.locate = new PbLog2.Locate();
            // Seconds are multiplied into milliseconds, so a header time of 1,700 seconds becomes
            // 1,700,000.
            pb.Created = header.timeDate * 1000; //convert from seconds to ms for protobuf
            pb.LogNumber = v3.userLogEventCount;
            // Only the two automatic event types get their own log type. User logs, user DFT and
            // any other value fall to the plain locate type, including a raw number the enum does
            // not name.
            switch (v3.logEvent)
            {
                case logFiles_event_e.Auto_Tilt_RTK:
                    pb.LogType = PbHeader.LogType.LogVloc3LocateMk2Rtk;
                    break;
                case logFiles_event_e.Auto_Merged:
                    pb.LogType = PbHeader.LogType.LogVloc3LocateMk2Merged;
                    break;
                case logFiles_event_e.User_Log:
                case logFiles_event_e.User_DFT:
                default:
                    pb.LogType = PbHeader.LogType.LogVloc3LocateMk2;
                    break;
            }

            pb.locate.View = ConvertPb.locateViewToPb(v3.locateView);
            pb.locate.BargraphMode = ConvertPb.barGraphModeToPb(v3.barGraphMode);
            pb.locate.Target = ConvertPb.locateTargetToPb(v3.locateTarget);
            pb.locate.FrequencyHz = v3.frequencyHz;
            pb.locate.DetectorMode = ConvertPb.detectorModeToPb(v3.detectorMode);
            pb.locate.FilterBandwidth = ConvertPb.filterBandwidthToPb(v3.bandwidth);
            pb.locate.DirectionMethod = ConvertPb.directionMethodToPb(v3.directionMethod);
            pb.locate.AngleCompensation = ConvertPb.angleCompensationToPb(v3.angleCompensation);
            pb.locate.freqLOtracking = v3.loTrack;
            pb.locate.FreqFaultFind = v3.faultFind;
            pb.locate.FreqAutoHardwareGain = v3.autoGainSwitch;
            pb.locate.DepthNoisy = v3.depthNoisy;
            pb.locate.DepthOverRange = v3.depthOverRange;
            pb.locate.DepthCentrelineError = v3.centrelineError;
            pb.locate.DepthMetres = v3.depthMetres;
            pb.locate.OffsetMetres = v3.offsetMetres;
            pb.locate.CurrentAmperes = v3.currentAmperes;
            pb.locate.PitchRadians = v3.pitchRadians;
            pb.locate.RollRadians = v3.rollRadians;
            pb.locate.CompassRadians = v3.compassRadians;
            pb.locate.Direction = ConvertPb.directionToPb(v3.direction);
            pb.locate.GainDecibel = v3.gainDecibel;
            pb.locate.BargraphPercent = v3.barGraphPercent;
            pb.locate.BatteryPercent = v3.batteryPercent;
            pb.locate.VectorSeparationMetres = v3.vectorSeparationMetres;

            return pb;
        }

        // Move v3, combing with header to get an output log (desktop specific, for pdf/kml/csv outputs)
        public static void MakeOutputLog(ref LocateLog log, DatalogLocateRecordV3 v3, DatalogHeader header, bool timeIsUTC)
        {
            log.logRefNumber = header.logNumber;
            log.logCount = v3.userLogEventCount;
            log.logEvent = v3.logEvent;
            log.locateView = v3.locateView;
            log.bargraphMode = v3.barGraphMode;
            log.depthMetres = v3.depthMetres;
            log.currentAmperes = v3.currentAmperes;
            log.direction = v3.direction;
            log.frequencyHz = v3.frequencyHz;
            log.locatorDateTime = header.GetHeaderDateTime(timeIsUTC);
            log.batteryPercent = v3.batteryPercent;
            log.compassRadians = v3.compassRadians;
            log.vectorSeparationMetres = v3.vectorSeparationMetres;
            log.offsetMetres = v3.offsetMetres;
            log.pitchRadians = v3.pitchRadians;
            log.rollRadians = v3.rollRadians;
            log.utility = v3.utility;
            log.survey = v3.survey;
            log.barGraphPercent = v3.barGraphPercent;
            log.gainDecibel = v3.gainDecibel;
        }

        /// <summary>
        /// Reads only the first four-byte field of the record, at header size plus index, without
        /// decoding the rest. It adds one just as FromByteArray does, so both report the same
        /// one-based count. BitConverter throws if fewer than four bytes remain at that offset.
        /// </summary>
        public static uint PeekEventCount(Byte[] ba, int index = 0)
        {
            // Offset in struct
            var offset = DatalogHeaderSize.Size + index;
            var eventCount = BitConverter.ToUInt32(ba, offset);
            return ++eventCount;
        }

        /// <summary>
        /// Reads the second four-byte field, the same offset FromByteArray uses for logEvent. The
        /// number is cast without a range check, so a value the enum does not name passes through
        /// unchanged.
        /// </summary>
        public static logFiles_event_e PeekEventType(Byte[] ba, int index = 0)
        {
            // Offset in struct
            var offset = DatalogHeaderSize.Size + index + sizeof(UInt32);
            return (logFiles_event_e)BitConverter.ToUInt32(ba, offset);
        }

        /// <summary>
        /// Decodes the whole record through FromByteArray but keeps only the survey fields. The
        /// buffer must therefore hold the full record even though just four values are used.
        /// </summary>
        public static LogDetails PeekLogDetails(Byte[] ba, int index = 0)
        {
            var logdetails = new LogDetails();
            var temp = FromByteArray(ba, index);
            logdetails.surveyTimeDate = temp.surveyTimeDate;
            logdetails.survey = temp.survey;
            logdetails.surveyTicks = temp.surveyTicks;
            logdetails.utility = temp.utility;
            return logdetails;
        }

        // Takes in a flattened byte array, and creates a locate record from it
        public static DatalogLocateRecordV3 FromByteArray(Byte[] ba, int index = 0)
        {
            var s = new DatalogLocateRecordV3();

            // index lets the caller point at a record further into a larger buffer. With index 0,
            // the first field is read at exactly DatalogHeaderSize.Size.
            var offset = DatalogHeaderSize.Size + index;

            // The count is stored zero-based and incremented here, so the first event reads as 1,
            // matching PeekEventCount.
            s.userLogEventCount = BitConverter.ToUInt32(ba, offset); ++s.userLogEventCount; offset += sizeof(UInt32);
            s.logEvent = (logFiles_event_e)BitConverter.ToUInt32(ba, offset); offset += sizeof(UInt32);
            s.survey = BitConverter.ToUInt32(ba, offset); offset += sizeof(UInt32);
            s.utility = (logFiles_utility_e)BitConverter.ToUInt32(ba, offset); offset += sizeof(UInt32);
            s.surveyTimeDate = BitConverter.ToUInt32(ba, offset); offset += sizeof(UInt32);
            // surveyTicks is the only eight-byte field, which places locateView at record offset
            // 28 instead of 24.
            s.surveyTicks = BitConverter.ToInt64(ba, offset); offset += sizeof(Int64);
            s.locateView = (locateView_e)BitConverter.ToUInt32(ba, offset); offset += sizeof(UInt32);
            s.barGraphMode = (barGraphMode_e)BitConverter.ToUInt32(ba, offset); offset += sizeof(UInt32);
            s.locateTarget = (locateTarget_e)BitConverter.ToUInt32(ba, offset); offset += sizeof(UInt32);
            s.frequencyHz = BitConverter.ToUInt32(ba, offset); offset += sizeof(UInt32);
            s.detectorMode = (detectorMode_e)BitConverter.ToUInt32(ba, offset); offset += sizeof(UInt32);
            s.bandwidth = (filterBandwidth_e)BitConverter.ToUInt32(ba, offset); offset += sizeof(UInt32);
            s.directionMethod = (directionMethod_e)BitConverter.ToUInt32(ba, offset); offset += sizeof(UInt32);
            s.angleCompensation = (locateAngleCompType_e)BitConverter.ToUInt32(ba, offset); offset += sizeof(UInt32);
            
            // Only this raw word occupies buffer bytes, at record offset 60. The five bools are
            // derived from it, so offset advances once, here.
            s.frequencyStatus = BitConverter.ToUInt32(ba, offset); offset += sizeof(UInt32);
            // Shift binds tighter than &, so each test masks a single bit. For example,
            // frequencyStatus 0x12 sets faultFind and autoGainSwitch and leaves the other three
            // false.
            s.loTrack = (s.frequencyStatus & 1 << 0) == 1 << 0;
            s.faultFind = (s.frequencyStatus & 1 << 1) == 1 << 1;
            s.narrowbandOverride = (s.frequencyStatus & 1 << 2) == 1 << 2;
            s.sisReject = (s.frequencyStatus & 1 << 3) == 1 << 3;
            s.autoGainSwitch = (s.frequencyStatus & 1 << 4) == 1 << 4;

            // Depth status sits at record offset 64. A value of 0x5, for example, sets depthNoisy
            // and centrelineError but not depthOverRange.
            s.depthStatus = BitConverter.ToUInt32(ba, offset); offset += sizeof(UInt32);
            s.depthNoisy = (s.depthStatus & 1 << 0) == 1 << 0;
            s.depthOverRange = (s.depthStatus & 1 << 1) == 1 << 1;
            s.centrelineError = (s.depthStatus & 1 << 2) == 1 << 2;

            s.depthMetres = BitConverter.ToSingle(ba, offset); offset += sizeof(Single);
            s.offsetMetres = BitConverter.ToSingle(ba, offset); offset += sizeof(Single);
            s.currentAmperes = BitConverter.ToSingle(ba, offset); offset += sizeof(Single);
            s.pitchRadians = BitConverter.ToSingle(ba, offset); offset += sizeof(Single);
            s.rollRadians = BitConverter.ToSingle(ba, offset); offset += sizeof(Single);
            s.compassRadians = BitConverter.ToSingle(ba, offset); offset += sizeof(Single);
            s.direction = (direction_e)BitConverter.ToUInt32(ba, offset); offset += sizeof(UInt32);
            s.gainDecibel = BitConverter.ToInt32(ba, offset); offset += sizeof(Int32);
            // The bar graph value is clamped as it is read, so 130.5 becomes 100 and -2 becomes 0.
            // Every output built from this record therefore sees a value between 0 and 100.
            s.barGraphPercent = Maths.Clamp(BitConverter.ToSingle(ba, offset), 0.0f, 100.0f); offset += sizeof(Single);
            s.batteryPercent = BitConverter.ToUInt32(ba, offset); offset += sizeof(UInt32);
            // The last field ends at record offset 112, so the array needs at least header size
            // plus index plus 112 bytes.
            s.vectorSeparationMetres = BitConverter.ToSingle(ba, offset); offset += sizeof(Single);

            return s;
        }

        /// <summary>
        /// Writes one CSV row of 33 fields in the same order as GetHeaderText. Adding, removing or
        /// moving a field needs the same change in GetHeaderText, WriteLogDataXls and GetHeaderXls,
        /// or columns shift under the wrong labels. Numbers are formatted with the en-US culture,
        /// and because useUserOverride is true, a user's own en-US settings can still apply.
        /// </summary>
        public void WriteLogData(CsvWriter csv, DatalogDistanceUnits units)
        {
            CultureInfo ci = new CultureInfo("en-us", true);
            csv.WriteField(userLogEventCount.ToString(ci));
            // The event uses its enum description text. The other enums use ToString, which gives
            // the member name, or the bare number for a raw value the enum does not name.
            csv.WriteField(EnumDescription.GetDescription(logEvent));
            csv.WriteField(survey.ToString(ci));
            csv.WriteField(utility.ToString());
            csv.WriteField(surveyTimeDate.ToString(ci));
            csv.WriteField(surveyTicks.ToString(ci));
            csv.WriteField(locateView.ToString());
            csv.WriteField(barGraphMode.ToString());
            csv.WriteField(locateTarget.ToString());
            csv.WriteField(frequencyHz.ToString(ci));
            csv.WriteField(detectorMode.ToString());
            csv.WriteField(bandwidth.ToString());
            csv.WriteField(directionMethod.ToString());
            csv.WriteField(angleCompensation.ToString());
            // Each flag prints as True or False.
            csv.WriteField(loTrack.ToString());
            csv.WriteField(faultFind.ToString());
            csv.WriteField(narrowbandOverride.ToString());
            csv.WriteField(sisReject.ToString());
            csv.WriteField(autoGainSwitch.ToString());
            csv.WriteField(depthNoisy.ToString());
            csv.WriteField(depthOverRange.ToString());
            csv.WriteField(centrelineError.ToString());
            // Only depth, offset and vector separation are converted to the chosen units. Current,
            // the three angles, gain and the percentages stay in their native units.
            csv.WriteField(Displacement.convertLength(depthMetres, units).ToString(ci));
            csv.WriteField(Displacement.convertLength(offsetMetres, units).ToString(ci));
            csv.WriteField(currentAmperes.ToString(ci));
            csv.WriteField(pitchRadians.ToString(ci));
            csv.WriteField(rollRadians.ToString(ci));
            csv.WriteField(compassRadians.ToString(ci));
            csv.WriteField(direction.ToString());
            csv.WriteField(gainDecibel.ToString(ci));
            csv.WriteField(barGraphPercent.ToString(ci));
            csv.WriteField(batteryPercent.ToString(ci));
            csv.WriteField(Displacement.convertLength(vectorSeparationMetres, units).ToString(ci));
        }

        /// <summary>
        /// Emits the same 33 values in the same order as WriteLogData, as spreadsheet cells.
        /// Numeric values are typed Number and text values String, so changing a field's kind means
        /// changing its DataType too. The unit conversions and culture match the CSV row.
        /// </summary>
        public IList<Cell> WriteLogDataXls(DatalogDistanceUnits units)
        {
            List<Cell> cells = new List<Cell>();
            CultureInfo ci = new CultureInfo("en-us", true);
            // This is the one-based count produced by FromByteArray, not the zero-based value
            // stored in the buffer.
            cells.Add(new Cell(){ CellValue = new CellValue(userLogEventCount.ToString(ci)), DataType = CellValues.Number});
            cells.Add(new Cell() { CellValue = new CellValue(EnumDescription.GetDescription(logEvent)), DataType = CellValues.String});
            cells.Add(new Cell() { CellValue = new CellValue(survey.ToString(ci)), DataType = CellValues.Number });
            cells.Add(new Cell() { CellValue = new CellValue(utility.ToString()), DataType = CellValues.String });
            cells.Add(new Cell() { CellValue = new CellValue(surveyTimeDate.ToString(ci)), DataType = CellValues.Number });
            cells.Add(new Cell() { CellValue = new CellValue(surveyTicks.ToString(ci)), DataType = CellValues.Number });
            cells.Add(new Cell() { CellValue = new CellValue(locateView.ToString()), DataType = CellValues.String });
            cells.Add(new Cell() { CellValue = new CellValue(barGraphMode.ToString()), DataType = CellValues.String });
            cells.Add(new Cell() { CellValue = new CellValue(locateTarget.ToString()), DataType = CellValues.String });
            cells.Add(new Cell() { CellValue = new CellValue(frequencyHz.ToString(ci)), DataType = CellValues.Number });
            cells.Add(new Cell() { CellValue = new CellValue(detectorMode.ToString()), DataType = CellValues.String });
            cells.Add(new Cell() { CellValue = new CellValue(bandwidth.ToString()), DataType = CellValues.String });
            cells.Add(new Cell() { CellValue = new CellValue(directionMethod.ToString()), DataType = CellValues.String });
            cells.Add(new Cell() { CellValue = new CellValue(angleCompensation.ToString()), DataType = CellValues.String });
            // Flags are stored as the text True or False in String cells, not as spreadsheet
            // booleans.
            cells.Add(new Cell() { CellValue = new CellValue(loTrack.ToString()), DataType = CellValues.String });
            cells.Add(new Cell() { CellValue = new CellValue(faultFind.ToString()), DataType = CellValues.String });
            cells.Add(new Cell() { CellValue = new CellValue(narrowbandOverride.ToString()), DataType = CellValues.String });
            cells.Add(new Cell() { CellValue = new CellValue(sisReject.ToString()), DataType = CellValues.String });
            cells.Add(new Cell() { CellValue = new CellValue(autoGainSwitch.ToString()), DataType = CellValues.String });
            cells.Add(new Cell() { CellValue = new CellValue(depthNoisy.ToString()), DataType = CellValues.String });
            cells.Add(new Cell() { CellValue = new CellValue(depthOverRange.ToString()), DataType = CellValues.String });
            cells.Add(new Cell() { CellValue = new CellValue(centrelineError.ToString()), DataType = CellValues.String });
            cells.Add(new Cell() { CellValue = new CellValue(Displacement.convertLength(depthMetres, units).ToString(ci)), DataType = CellValues.Number });
            cells.Add(new Cell() { CellValue = new CellValue(Displacement.convertLength(offsetMetres, units).ToString(ci)), DataType = CellValues.Number });
            cells.Add(new Cell() { CellValue = new CellValue(currentAmperes.ToString(ci)), DataType = CellValues.Number });
            cells.Add(new Cell() { CellValue = new CellValue(pitchRadians.ToString(ci)), DataType = CellValues.Number });
            cells.Add(new Cell() { CellValue = new CellValue(rollRadians.ToString(ci)), DataType = CellValues.Number });
            cells.Add(new Cell() { CellValue = new CellValue(compassRadians.ToString(ci)), DataType = CellValues.Number });
            cells.Add(new Cell() { CellValue = new CellValue(direction.ToString()), DataType = CellValues.String });
            cells.Add(new Cell() { CellValue = new CellValue(gainDecibel.ToString(ci)), DataType = CellValues.Number });
            cells.Add(new Cell() { CellValue = new CellValue(barGraphPercent.ToString(ci)), DataType = CellValues.Number });
            cells.Add(new Cell() { CellValue = new CellValue(batteryPercent.ToString(ci)), DataType = CellValues.Number });
            cells.Add(new Cell() { CellValue = new CellValue(Displacement.convertLength(vectorSeparationMetres, units).ToString(ci)), DataType = CellValues.Number });

            return cells;
        }

        /// <summary>
        /// Returns the CSV column line. The units string is placed into the Depth, Offset and
        /// Vector Separation labels, and should name the same units passed to WriteLogData. For
        /// example, units "m" yields Depth(m),Offset(m) and Vector Separation(m).
        /// </summary>
        public string GetHeaderText(string units)
        {
            return
                "Event Count,Event," + 
                "Survey Number,Utility,Survey Time Date,Survey Ticks," + 
                "Locate View,Bargraph Mode,Locate Target,Freq,Detector Mode,Bandwidth,Direction Method,Angle Compensation," + 
                "LO Track,Fault Find,NarrowBand Override,SiS Reject,Auto Gain Switch," + 
                "Depth Noisy,Depth Over Range,Centreline Error,"+
                string.Format("Depth({0}),Offset({0}),", units)+
                "Current(A),Pitch(Rads),Roll(Rads),Compass(Rads)," + 
                "Direction,Gain(dB),Bargraph(%),Battery(%)," +
                string.Format("Vector Separation({0})", units);
        }

        /// <summary>
        /// Holds the same 33 labels as GetHeaderText, one String cell each, in the order
        /// WriteLogDataXls emits values. The units string fills the three length labels just as it
        /// does in the CSV line.
        /// </summary>
        public IList<Cell> GetHeaderXls(string units)
        {
            List<Cell> c = new List<Cell>();
            c.Add(new Cell() { CellValue = new CellValue("Event Count"), DataType = CellValues.String});
            c.Add(new Cell() { CellValue = new CellValue("Event"), DataType = CellValues.String});
            c.Add(new Cell() { CellValue = new CellValue("Survey Number"), DataType = CellValues.String});
            c.Add(new Cell() { CellValue = new CellValue("Utility"), DataType = CellValues.String});
            c.Add(new Cell() { CellValue = new CellValue("Survey Time Date"), DataType = CellValues.String});
            c.Add(new Cell() { CellValue = new CellValue("Survey Ticks"), DataType = CellValues.String});
            c.Add(new Cell() { CellValue = new CellValue("Locate View"), DataType = CellValues.String});
            c.Add(new Cell() { CellValue = new CellValue("Bargraph Mode"), DataType = CellValues.String});
            c.Add(new Cell() { CellValue = new CellValue("Locate Target"), DataType = CellValues.String});
            c.Add(new Cell() { CellValue = new CellValue("Freq"), DataType = CellValues.String});
            c.Add(new Cell() { CellValue = new CellValue("Detector Mode"), DataType = CellValues.String});
            c.Add(new Cell() { CellValue = new CellValue("Bandwidth"), DataType = CellValues.String});
            c.Add(new Cell() { CellValue = new CellValue("Direction Method"), DataType = CellValues.String});
            c.Add(new Cell() { CellValue = new CellValue("Angle Compensation"), DataType = CellValues.String});
            c.Add(new Cell() { CellValue = new CellValue("LO Track"), DataType = CellValues.String});
            c.Add(new Cell() { CellValue = new CellValue("Fault Find"), DataType = CellValues.String});
            c.Add(new Cell() { CellValue = new CellValue("NarrowBand Override"), DataType = CellValues.String});
            c.Add(new Cell() { CellValue = new CellValue("SiS Reject"), DataType = CellValues.String});
            c.Add(new Cell() { CellValue = new CellValue("Auto Gain Switch"), DataType = CellValues.String});
            c.Add(new Cell() { CellValue = new CellValue("Depth Noisy"), DataType = CellValues.String});
            c.Add(new Cell() { CellValue = new CellValue("Depth Over Range"), DataType = CellValues.String});
            c.Add(new Cell() { CellValue = new CellValue("Centreline Error"), DataType = CellValues.String});
            c.Add(new Cell() { CellValue = new CellValue(string.Format("Depth({0})", units)), DataType = CellValues.String});
            c.Add(new Cell() { CellValue = new CellValue(string.Format("Offset({0})", units)), DataType = CellValues.String});
            c.Add(new Cell() { CellValue = new CellValue("Current(A)"), DataType = CellValues.String});
            c.Add(new Cell() { CellValue = new CellValue("Pitch(Rads)"), DataType = CellValues.String});
            c.Add(new Cell() { CellValue = new CellValue("Roll(Rads)"), DataType = CellValues.String});
            c.Add(new Cell() { CellValue = new CellValue("Compass(Rads)"), DataType = CellValues.String});
            c.Add(new Cell() { CellValue = new CellValue("Direction"), DataType = CellValues.String});
            c.Add(new Cell() { CellValue = new CellValue("Gain(dB)"), DataType = CellValues.String});
            c.Add(new Cell() { CellValue = new CellValue("Bargraph(%)"), DataType = CellValues.String});
            c.Add(new Cell() { CellValue = new CellValue("Battery(%)"), DataType = CellValues.String});
            c.Add(new Cell() { CellValue = new CellValue(string.Format("Vector Separation({0})", units)), DataType = CellValues.String});
            return c;
        }
    }
}
