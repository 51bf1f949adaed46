/*
 * Decodes one fixed-layout locate record from a datalog byte buffer and re-emits it as a protobuf
 * log message, a LocateLog summary, a CSV row or a row of spreadsheet cells. Within the struct,
 * FromByteArray is what fills the private fields. It walks the buffer field by field after the
 * datalog header, derives flags from two status words and allocates the four six-channel arrays
 * that the export methods index. The Peek methods read the event count or type straight from the
 * buffer without building a whole record. The two header methods supply column titles that must
 * stay in the same order and count as the two row writers.
 */
using System;
using CsvHelper;
using System.Runtime.InteropServices;
using System.Globalization;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Spreadsheet;
using System.Collections.Generic;
using MyLocator3;

namespace dorriFen
{
    /// <summary>
    /// The struct keeps the raw frequency and depth status words next to booleans derived from
    /// them, so its fields do not map one to one onto the bytes FromByteArray reads; the buffer
    /// layout is set by the offsets walked there, not by this attribute. A record made any other
    /// way, such as default(DatalogLocateRecordV5), has null channel arrays, and MakePBLog,
    /// WriteLogData and WriteLogDataXls would throw NullReferenceException when they index them.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct DatalogLocateRecordV5
    {
        /// <summary>
        /// One more than the raw count stored first in the record; FromByteArray and PeekEventCount
        /// both add the 1, so a stored 0 reads back as 1.
        /// </summary>
        public uint userLogEventCount;
        /// <summary>
        /// Chooses the protobuf LogType in MakePBLog and is written as its description text in the
        /// CSV and spreadsheet rows.
        /// </summary>
        private logFiles_event_e logEvent;
        /// <summary>
        /// survey, utility, surveyTimeDate and surveyTicks are the four values PeekLogDetails
        /// copies out of a parsed record.
        /// </summary>
        private uint survey;
        private logFiles_utility_e utility;
        private uint surveyTimeDate;
        /// <summary>
        /// The only eight-byte value in the record, read as a signed 64-bit count.
        /// </summary>
        private Int64 surveyTicks;
        /// <summary>
        /// Stored as two bytes followed by two padding bytes; MakePBLog adds it to the header time
        /// scaled by 1000.
        /// </summary>
        private UInt16 milliseconds;
        public locateView_e locateView;
        public barGraphMode_e barGraphMode;
        private locateTarget_e locateTarget;
        /// <summary>
        /// Copied unchanged to the protobuf message and LocateLog, and written without conversion
        /// in both output rows.
        /// </summary>
        public uint frequencyHz;
        private detectorMode_e detectorMode;
        private filterBandwidth_e bandwidth;
        private directionMethod_e directionMethod;
        private locateAngleCompType_e angleCompensation;
        /// <summary>
        /// Raw bit word; FromByteArray splits bits 1, 2, 4, 8 and 16 into the five booleans that
        /// follow it.
        /// </summary>
        private uint frequencyStatus;
        private Boolean loTrack;
        private Boolean faultFind;
        private Boolean narrowbandOverride;
        private Boolean sisReject;
        private Boolean autoGainSwitch;
        /// <summary>
        /// Raw bit word; bits 1, 2 and 4 give the three depth booleans that follow it.
        /// </summary>
        private uint depthStatus;
        private Boolean depthNoisy;
        private Boolean depthOverRange;
        private Boolean centrelineError;
        /// <summary>
        /// Depth, offset, vector separation, pipe diameter and the two error values are held in
        /// metres and converted only when written to CSV or spreadsheet.
        /// </summary>
        public float depthMetres;
        private float offsetMetres;
        public float currentAmperes;
        private float pitchRadians;
        private float rollRadians;
        private float compassRadians;
        public direction_e direction;
        /// <summary>
        /// Signed, so a negative gain is kept as read and written out as a negative number.
        /// </summary>
        private Int32 gainDecibel;
        /// <summary>
        /// Set from the stored float after it has been passed through Maths.Clamp with bounds 0 and
        /// 100.
        /// </summary>
        private float barGraphPercent;
        private uint batteryPercent;
        private float vectorSeparationMetres;
        private gps_tiltLog_e gpsTiltLog;
        private float pipeDiameterMetres;
        /// <summary>
        /// Also decides how many channels MakePBLog copies, and its number is used as an index into
        /// Locator.VariantNames for the text outputs.
        /// </summary>
        private LocatorVariant locatorVariant;
        private accessoryState_e connectedAccessory;
        /// <summary>
        /// Read from a single byte followed by three padding bytes.
        /// </summary>
        private bool dmFootAttached;
        /// <summary>
        /// Carried to the protobuf message twice, as a boolean and as a mapped enum.
        /// </summary>
        private tallAdapter_e tallAdapter;

        /// <summary>
        /// Element count of each per-channel array; the loops in FromByteArray, WriteLogData and
        /// WriteLogDataXls and the 24 channel titles in both headers all assume six, in the order
        /// TH, TV, T90, BH, BV, B90.
        /// </summary>
        private const int channels = 6;
        /// <summary>
        /// The MarshalAs size only applies to interop marshalling; FromByteArray allocates each
        /// array itself with channels elements.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, ArraySubType = UnmanagedType.R4, SizeConst = channels)] private float[] magnitudeTesla;
        [MarshalAs(UnmanagedType.ByValArray, ArraySubType = UnmanagedType.R4, SizeConst = channels)] private float[] alignedMagnitudeTesla;
        [MarshalAs(UnmanagedType.ByValArray, ArraySubType = UnmanagedType.R4, SizeConst = channels)] private float[] phaseRadians;
        [MarshalAs(UnmanagedType.ByValArray, ArraySubType = UnmanagedType.R4, SizeConst = channels)] private float[] snr;

        private float leftRightPercent;
        /// <summary>
        /// The three accelerations are passed through Displacement.convertLength on export like the
        /// length fields, and the headers label them with the units string per second per second.
        /// </summary>
        private float accelXMetresPerSecPerSec;
        private float accelYMetresPerSecPerSec;
        private float accelZMetresPerSecPerSec;
        /// <summary>
        /// Gyro rates are written unconverted in radians per second.
        /// </summary>
        private float gyroXRadiansPerSecond;
        private float gyroYRadiansPerSecond;
        private float gyroZRadiansPerSecond;
        private float depthErrorMetres;
        private float offsetErrorMetres;


        /// <summary>
        /// Builds a protobuf log from a parsed record and its header. Created joins the header's
        /// timeDate with the record's milliseconds: timeDate 1000 and milliseconds 250 give 1000 *
        /// 1000 + 250 = 1000250. The 1000UL literal makes the product 64-bit unsigned, so large
        /// header times are not cut to 32 bits. v5 must come from FromByteArray, because its
        /// channel arrays are indexed below.
        /// </summary>
        public static PbLog2 MakePBLog(DatalogLocateRecordV5 v5, DatalogHeader header)
        {
            PbLog2 pb = new PbLog2();
            pb.locate = new PbLog2.Locate();

            pb.Created = header.timeDate * 1000UL + v5.milliseconds;
            // The one-based count from the record, not the header's log number that MakeOutputLog
            // uses.
            pb.LogNumber = v5.userLogEventCount;

            // Only the two automatic event kinds get their own log types; User_Log, User_DFT and
            // any other value, including numbers with no name in the enum, fall to the plain
            // locate type.
            switch (v5.logEvent)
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

            // Each datalog enum goes through its own ConvertPb helper, while plain numbers and
            // floats further down are copied unchanged.
            pb.locate.View = ConvertPb.locateViewToPb(v5.locateView);
            pb.locate.BargraphMode = ConvertPb.barGraphModeToPb(v5.barGraphMode);
            pb.locate.Target = ConvertPb.locateTargetToPb(v5.locateTarget);
            pb.locate.FrequencyHz = v5.frequencyHz;
            pb.locate.DetectorMode = ConvertPb.detectorModeToPb(v5.detectorMode);
            pb.locate.FilterBandwidth = ConvertPb.filterBandwidthToPb(v5.bandwidth);
            pb.locate.DirectionMethod = ConvertPb.directionMethodToPb(v5.directionMethod);
            pb.locate.AngleCompensation = ConvertPb.angleCompensationToPb(v5.angleCompensation);

            // Three of the five frequency flags are set on the message; narrowbandOverride,
            // sisReject and the two raw status words are not carried over.
            pb.locate.freqLOtracking = v5.loTrack;
            pb.locate.FreqFaultFind = v5.faultFind;
            pb.locate.FreqAutoHardwareGain = v5.autoGainSwitch;

            pb.locate.DepthNoisy = v5.depthNoisy;
            pb.locate.DepthOverRange = v5.depthOverRange;
            pb.locate.DepthCentrelineError = v5.centrelineError;

            // Lengths stay in metres here, since unit conversion is done only by the CSV and
            // spreadsheet writers.
            pb.locate.DepthMetres = v5.depthMetres;
            pb.locate.OffsetMetres = v5.offsetMetres;
            pb.locate.CurrentAmperes = v5.currentAmperes;
            pb.locate.PitchRadians = v5.pitchRadians;
            pb.locate.RollRadians = v5.rollRadians;
            pb.locate.CompassRadians = v5.compassRadians;

            pb.locate.Direction = ConvertPb.directionToPb(v5.direction);

            pb.locate.GainDecibel = v5.gainDecibel;
            pb.locate.BargraphPercent = v5.barGraphPercent;
            pb.locate.BatteryPercent = v5.batteryPercent;
            pb.locate.VectorSeparationMetres = v5.vectorSeparationMetres;
            // The tilt log value is mapped by ConvertPb, unlike the text outputs, which write its
            // description.
            pb.locate.tilt_log = ConvertPb.gpsTiltLogToPb(v5.gpsTiltLog);

            pb.locate.PipeDiameterMetres = v5.pipeDiameterMetres;
            pb.locate.Variant = ConvertPb.locatorVariantToPb(v5.locatorVariant);
            pb.locate.accessory = ConvertPb.locateAccessoryToPb(v5.connectedAccessory);
            pb.locate.DmFootAttached = v5.dmFootAttached;
            // True only for TA_TALL_ATTACHED; every other adapter value gives false, and the full
            // value is mapped again into tall_adapter at the end.
            pb.locate.TallAdapterAttached = v5.tallAdapter == tallAdapter_e.TA_TALL_ATTACHED;

            // Number of channel values copied into each protobuf array: six normally, four for the
            // two listed variants. For a vLoc9800 record the arrays hold indices 0 to 3, which are
            // TH, TV, T90 and BH in header order, and indices 4 and 5 are dropped.
            uint fieldCount = channels;

            if (v5.locatorVariant == LocatorVariant.vLoc3RTK9800 ||
                v5.locatorVariant == LocatorVariant.vLoc9800)
            {
                fieldCount = 4; // Mag/Phase fields sent by DM are not valid
            }

            // The four message arrays are allocated at fieldCount length, so their length differs
            // by variant.
            pb.locate.MagnitudeTeslas = new float[fieldCount];
            pb.locate.AlignedMagnitudeTeslas = new float[fieldCount];
            pb.locate.PhaseRadians = new float[fieldCount];
            pb.locate.Snrs = new float[fieldCount];

            // Reads v5's arrays directly; they hold six elements when built by FromByteArray, so
            // fieldCount never goes past their bounds.
            for (uint i = 0; i < fieldCount; i++)
            {
                pb.locate.MagnitudeTeslas[i] = v5.magnitudeTesla[i];
                pb.locate.AlignedMagnitudeTeslas[i] = v5.alignedMagnitudeTesla[i];
                pb.locate.PhaseRadians[i] = v5.phaseRadians[i];
                pb.locate.Snrs[i] = v5.snr[i];
            }

            // The left/right value and the motion and error fields are copied as stored, with no
            // clamping or conversion.
            pb.locate.LeftRightPercent = v5.leftRightPercent;

            pb.locate.AccelXMetresPsPs = v5.accelXMetresPerSecPerSec;
            pb.locate.AccelYMetresPsPs = v5.accelYMetresPerSecPerSec;
            pb.locate.AccelZMetresPsPs = v5.accelZMetresPerSecPerSec;
            pb.locate.GyroXRadiansPs = v5.gyroXRadiansPerSecond;
            pb.locate.GyroYRadiansPs = v5.gyroYRadiansPerSecond;
            pb.locate.GyroZRadiansPs = v5.gyroZRadiansPerSecond;

            pb.locate.DepthErrorMetres = v5.depthErrorMetres;
            pb.locate.OffsetErrorMetres = v5.offsetErrorMetres;

            pb.locate.tall_adapter = ConvertPb.tallAdapterToPb(v5.tallAdapter);

            return pb;
        }

        /// <summary>
        /// Copies a subset of the record into the caller's LocateLog, passed by ref so it is filled
        /// in place. The channel arrays are not read, so this works on any record. No unit
        /// conversion is applied, and lengths stay in metres.
        /// </summary>
        public static void MakeOutputLog(ref LocateLog log, DatalogLocateRecordV5 v5, DatalogHeader header, bool timeIsUTC)
        {
            // logRefNumber is the header's log number, while logCount is the record's one-based
            // event count.
            log.logRefNumber = header.logNumber;
            log.logCount = v5.userLogEventCount;
            log.logEvent = v5.logEvent;
            log.locateView = v5.locateView;
            log.bargraphMode = v5.barGraphMode;
            log.depthMetres = v5.depthMetres;
            log.currentAmperes = v5.currentAmperes;
            log.direction = v5.direction;
            log.frequencyHz = v5.frequencyHz;
            // The date comes from the header rather than surveyTimeDate, and timeIsUTC is passed
            // on to GetHeaderDateTime.
            log.locatorDateTime = header.GetHeaderDateTime(timeIsUTC);
            log.batteryPercent = v5.batteryPercent;
            log.compassRadians = v5.compassRadians;
            log.vectorSeparationMetres = v5.vectorSeparationMetres;
            log.offsetMetres = v5.offsetMetres;
            log.pitchRadians = v5.pitchRadians;
            log.rollRadians = v5.rollRadians;
            log.utility = v5.utility;
            log.survey = v5.survey;
            log.barGraphPercent = v5.barGraphPercent;
            log.gainDecibel = v5.gainDecibel;
        }

        /// <summary>
        /// Reads only the first four bytes of the record after the header and adds 1 just as
        /// FromByteArray does, so both give the same count. In the default unchecked context a
        /// stored 4294967295 wraps to 0. index is measured from the end of the header, so index 272
        /// reads the first word of the second record when records sit back to back.
        /// </summary>
        static public uint PeekEventCount(byte[] ba, int index = 0)
        {
            int offset = DatalogHeaderSize.Size + index;
            return BitConverter.ToUInt32(ba, offset) + 1;
        }

        /// <summary>
        /// Reads the second word, four bytes after the count, and casts it without checking, so an
        /// unknown number comes back as an unnamed enum value; MakePBLog would treat such a value
        /// as a plain locate.
        /// </summary>
        static public logFiles_event_e PeekEventType(byte[] ba, int index = 0)
        {
            int offset = DatalogHeaderSize.Size + index + 4;
            return (logFiles_event_e)BitConverter.ToUInt32(ba, offset);
        }

        /// <summary>
        /// Unlike the other Peek methods it parses the whole record through FromByteArray and then
        /// keeps four survey fields. The buffer must therefore hold all 272 record bytes, even
        /// though only bytes 8 to 27 past the record start feed the result.
        /// </summary>
        static public LogDetails PeekLogDetails(byte[] ba, int index = 0)
        {
            LogDetails pl = new LogDetails();
            DatalogLocateRecordV5 tmp = DatalogLocateRecordV5.FromByteArray(ba, index);

            pl.surveyTimeDate = tmp.surveyTimeDate;
            pl.survey = tmp.survey;
            pl.surveyTicks = tmp.surveyTicks;
            pl.utility = tmp.utility;

            return pl;
        }

        /// <summary>
        /// Parses one record starting DatalogHeaderSize.Size + index bytes into ba, reading each
        /// field with BitConverter in the machine's byte order and moving offset on by the field's
        /// stored width. The record takes 272 bytes from that start: 140 bytes of scalars, 96 bytes
        /// of channel arrays and 36 bytes of trailing floats. If the buffer ends before a read,
        /// BitConverter throws an argument exception and no partial record is returned.
        /// </summary>
        static public DatalogLocateRecordV5 FromByteArray(byte[] ba, int index = 0)
        {
            DatalogLocateRecordV5 tmpStruct = new DatalogLocateRecordV5();
            // A new struct has null array fields, so the arrays are created here before the
            // channel loops fill them; every export method that loops over channels relies on
            // this.
            tmpStruct.magnitudeTesla = new float[channels];
            tmpStruct.alignedMagnitudeTesla = new float[channels];
            tmpStruct.phaseRadians = new float[channels];
            tmpStruct.snr = new float[channels];

            // All offsets are relative to the end of the datalog header, so index 0 means the
            // record right after it.
            int offset = DatalogHeaderSize.Size + index;

            // Stored count plus one, so a stored 41 becomes 42.
            tmpStruct.userLogEventCount = BitConverter.ToUInt32(ba, offset) + 1;
            offset += 4;

            tmpStruct.logEvent = (logFiles_event_e)BitConverter.ToUInt32(ba, offset);
            offset += 4;

            // The survey number at offset 8 and the utility at offset 12 start the block that
            // PeekLogDetails reads.
            tmpStruct.survey = BitConverter.ToUInt32(ba, offset);
            offset += 4;

            tmpStruct.utility = (logFiles_utility_e)BitConverter.ToUInt32(ba, offset);
            offset += 4;

            tmpStruct.surveyTimeDate = BitConverter.ToUInt32(ba, offset);
            offset += 4;

            tmpStruct.surveyTicks = BitConverter.ToInt64(ba, offset);
            offset += 8;

            // Reads the two bytes at offset 28, and the skip of four that follows puts locateView
            // at offset 32, so every later field starts on a four-byte boundary.
            tmpStruct.milliseconds = BitConverter.ToUInt16(ba, offset);
            offset += 4; // UInt16 offset plus 2 bytes (2 byte) padding.

            tmpStruct.locateView = (locateView_e)BitConverter.ToUInt32(ba, offset);
            offset += 4;

            tmpStruct.barGraphMode = (barGraphMode_e)BitConverter.ToUInt32(ba, offset);
            offset += 4;

            tmpStruct.locateTarget = (locateTarget_e)BitConverter.ToUInt32(ba, offset);
            offset += 4;

            // The frequency at offset 44 is kept as an unsigned whole number of hertz.
            tmpStruct.frequencyHz = BitConverter.ToUInt32(ba, offset);
            offset += 4;

            tmpStruct.detectorMode = (detectorMode_e)BitConverter.ToUInt32(ba, offset);
            offset += 4;

            tmpStruct.bandwidth = (filterBandwidth_e)BitConverter.ToUInt32(ba, offset);
            offset += 4;

            tmpStruct.directionMethod = (directionMethod_e)BitConverter.ToUInt32(ba, offset);
            offset += 4;

            tmpStruct.angleCompensation = (locateAngleCompType_e)BitConverter.ToUInt32(ba, offset);
            offset += 4;

            // The raw word is kept and also split into flags, each test masking one bit. A word of
            // 19 (16 + 2 + 1) sets loTrack, faultFind and autoGainSwitch and leaves
            // narrowbandOverride and sisReject false; bits above 16 are kept in frequencyStatus
            // but give no flag.
            uint frequencyStatus = BitConverter.ToUInt32(ba, offset);
            tmpStruct.frequencyStatus = frequencyStatus;
            offset += 4;

            tmpStruct.loTrack = (tmpStruct.frequencyStatus & 1) == 1;
            tmpStruct.faultFind = (tmpStruct.frequencyStatus & 2) == 2;
            tmpStruct.narrowbandOverride = (tmpStruct.frequencyStatus & 4) == 4;
            tmpStruct.sisReject = (tmpStruct.frequencyStatus & 8) == 8;
            tmpStruct.autoGainSwitch = (tmpStruct.frequencyStatus & 16) == 16;

            // Same scheme for depth: a word of 5 (4 + 1) makes depthNoisy and centrelineError true
            // and depthOverRange false, and bits above 4 give no flag.
            uint depthStatus = BitConverter.ToUInt32(ba, offset);
            tmpStruct.depthStatus = depthStatus;
            offset += 4;

            tmpStruct.depthNoisy = (tmpStruct.depthStatus & 1) == 1;
            tmpStruct.depthOverRange = (tmpStruct.depthStatus & 2) == 2;
            tmpStruct.centrelineError = (tmpStruct.depthStatus & 4) == 4;

            // The six floats from offset 72 to 95 are depth, offset, current, pitch, roll and
            // compass, stored in that order.
            tmpStruct.depthMetres = BitConverter.ToSingle(ba, offset);
            offset += 4;

            tmpStruct.offsetMetres = BitConverter.ToSingle(ba, offset);
            offset += 4;

            tmpStruct.currentAmperes = BitConverter.ToSingle(ba, offset);
            offset += 4;

            tmpStruct.pitchRadians = BitConverter.ToSingle(ba, offset);
            offset += 4;

            tmpStruct.rollRadians = BitConverter.ToSingle(ba, offset);
            offset += 4;

            tmpStruct.compassRadians = BitConverter.ToSingle(ba, offset);
            offset += 4;

            tmpStruct.direction = (direction_e)BitConverter.ToUInt32(ba, offset);
            offset += 4;

            // The gain at offset 100 is read as a signed 32-bit value, unlike the unsigned words
            // around it.
            tmpStruct.gainDecibel = BitConverter.ToInt32(ba, offset);
            offset += 4;

            // Besides the event count, this is the only value altered on read; the raw float goes
            // through Maths.Clamp with bounds 0 and 100.
            tmpStruct.barGraphPercent = Maths.Clamp(BitConverter.ToSingle(ba, offset), 0.0f, 100.0f);
            offset += 4;

            tmpStruct.batteryPercent = BitConverter.ToUInt32(ba, offset);
            offset += 4;

            tmpStruct.vectorSeparationMetres = BitConverter.ToSingle(ba, offset);
            offset += 4;

            tmpStruct.gpsTiltLog = (gps_tiltLog_e)BitConverter.ToUInt32(ba, offset);
            offset += 4;

            tmpStruct.pipeDiameterMetres = BitConverter.ToSingle(ba, offset);
            offset += 4;

            // Read at offset 124. Its number is later compared with two variants in MakePBLog and
            // used as an index into Locator.VariantNames.
            tmpStruct.locatorVariant = (LocatorVariant)BitConverter.ToUInt32(ba, offset);
            offset += 4;

            tmpStruct.connectedAccessory = (accessoryState_e)BitConverter.ToUInt32(ba, offset);
            offset += 4;

            // ToBoolean looks only at the byte at offset 132 and treats any non-zero value as
            // true.
            tmpStruct.dmFootAttached = BitConverter.ToBoolean(ba, offset);
            offset += 4; // bool offset plus 3 bytes (3 byte) padding.

            // The tall adapter at offset 136 is the last scalar before the channel blocks.
            tmpStruct.tallAdapter = (tallAdapter_e)BitConverter.ToUInt32(ba, offset);
            offset += 4;

            // The four channel blocks follow back to back from offset 140, six floats each:
            // magnitudes at 140, aligned magnitudes at 164, phases at 188 and SNRs at 212.
            for (int i = 0; i < channels; i++)
            {
                tmpStruct.magnitudeTesla[i] = BitConverter.ToSingle(ba, offset);
                offset += 4;
            }

            for (int i = 0; i < channels; i++)
            {
                tmpStruct.alignedMagnitudeTesla[i] = BitConverter.ToSingle(ba, offset);
                offset += 4;
            }

            for (int i = 0; i < channels; i++)
            {
                tmpStruct.phaseRadians[i] = BitConverter.ToSingle(ba, offset);
                offset += 4;
            }

            for (int i = 0; i < channels; i++)
            {
                tmpStruct.snr[i] = BitConverter.ToSingle(ba, offset);
                offset += 4;
            }

            // Nine trailing floats run from offset 236 to the end of the record at 272.
            tmpStruct.leftRightPercent = BitConverter.ToSingle(ba, offset);
            offset += 4;

            tmpStruct.accelXMetresPerSecPerSec = BitConverter.ToSingle(ba, offset);
            offset += 4;

            tmpStruct.accelYMetresPerSecPerSec = BitConverter.ToSingle(ba, offset);
            offset += 4;

            tmpStruct.accelZMetresPerSecPerSec = BitConverter.ToSingle(ba, offset);
            offset += 4;

            tmpStruct.gyroXRadiansPerSecond = BitConverter.ToSingle(ba, offset);
            offset += 4;

            tmpStruct.gyroYRadiansPerSecond = BitConverter.ToSingle(ba, offset);
            offset += 4;

            tmpStruct.gyroZRadiansPerSecond = BitConverter.ToSingle(ba, offset);
            offset += 4;

            tmpStruct.depthErrorMetres = BitConverter.ToSingle(ba, offset);
            offset += 4;

            tmpStruct.offsetErrorMetres = BitConverter.ToSingle(ba, offset);
            // The final offset is discarded, so the caller is not told the record length.
            offset += 4;

            return tmpStruct;
        }

        /// <summary>
        /// Writes one CSV row of 73 fields in the column order of GetHeaderText: 40 scalar fields,
        /// 24 channel values, the left/right percent, six motion values and two error lengths.
        /// Reordering or adding a field here needs the same change in GetHeaderText,
        /// WriteLogDataXls and GetHeaderXls. The record is not ended here, which is left to the
        /// caller.
        /// </summary>
        public void WriteLogData(CsvWriter csv, DatalogDistanceUnits units)
        {
            // A fixed en-US culture makes numbers use a point as the decimal separator rather than
            // the thread's current culture.
            CultureInfo culture = new CultureInfo("en-us", true);

            csv.WriteField(this.userLogEventCount.ToString(culture));
            // Enums are written either by name through ToString or by GetDescription text, and
            // each field uses the same choice in WriteLogDataXls so both outputs match.
            csv.WriteField(this.logEvent.GetDescription());
            csv.WriteField(this.survey.ToString(culture));
            csv.WriteField(this.utility.ToString());
            csv.WriteField(this.surveyTimeDate.ToString(culture));
            csv.WriteField(this.surveyTicks.ToString(culture));
            csv.WriteField(this.milliseconds.ToString(culture));
            csv.WriteField(this.locateView.ToString());
            csv.WriteField(this.barGraphMode.ToString());
            csv.WriteField(this.locateTarget.ToString());
            csv.WriteField(this.frequencyHz.ToString(culture));
            csv.WriteField(this.detectorMode.ToString());
            csv.WriteField(this.bandwidth.ToString());
            csv.WriteField(this.directionMethod.ToString());
            csv.WriteField(this.angleCompensation.ToString());
            // Booleans are written as True or False.
            csv.WriteField(this.loTrack.ToString());
            csv.WriteField(this.faultFind.ToString());
            csv.WriteField(this.narrowbandOverride.ToString());
            csv.WriteField(this.sisReject.ToString());
            csv.WriteField(this.autoGainSwitch.ToString());
            csv.WriteField(this.depthNoisy.ToString());
            csv.WriteField(this.depthOverRange.ToString());
            csv.WriteField(this.centrelineError.ToString());
            // Length fields are converted to the chosen units as they are written, and the stored
            // values stay in metres. The units label for the header is passed separately to
            // GetHeaderText, so the caller must give both methods the same units.
            csv.WriteField(Displacement.convertLength(this.depthMetres, units).ToString(culture));
            csv.WriteField(Displacement.convertLength(this.offsetMetres, units).ToString(culture));
            csv.WriteField(this.currentAmperes.ToString(culture));
            csv.WriteField(this.pitchRadians.ToString(culture));
            csv.WriteField(this.rollRadians.ToString(culture));
            csv.WriteField(this.compassRadians.ToString(culture));
            csv.WriteField(this.direction.ToString());
            csv.WriteField(this.gainDecibel.ToString(culture));
            csv.WriteField(this.barGraphPercent.ToString(culture));
            csv.WriteField(this.batteryPercent.ToString(culture));
            csv.WriteField(Displacement.convertLength(this.vectorSeparationMetres, units).ToString(culture));
            csv.WriteField(this.gpsTiltLog.GetDescription());
            csv.WriteField(Displacement.convertLength(this.pipeDiameterMetres, units).ToString(culture));
            // The variant's number is used as an index into Locator.VariantNames, so that table's
            // order has to follow the LocatorVariant numbering.
            csv.WriteField(Locator.VariantNames[(int)this.locatorVariant]);
            csv.WriteField(this.connectedAccessory.GetDescription());
            csv.WriteField(this.dmFootAttached.ToString());
            csv.WriteField(this.tallAdapter.GetDescription());

            // All six channels are written whatever the variant, unlike MakePBLog, which keeps
            // four for two variants.
            for (int i = 0; i < channels; i++)
                csv.WriteField(this.magnitudeTesla[i].ToString(culture));

            for (int i = 0; i < channels; i++)
                csv.WriteField(this.alignedMagnitudeTesla[i].ToString(culture));

            for (int i = 0; i < channels; i++)
                csv.WriteField(this.phaseRadians[i].ToString(culture));

            for (int i = 0; i < channels; i++)
                csv.WriteField(this.snr[i].ToString(culture));

            csv.WriteField(this.leftRightPercent.ToString(culture));

            // Accelerations also go through the length conversion, matching their units per second
            // per second titles.
            csv.WriteField(Displacement.convertLength(this.accelXMetresPerSecPerSec, units).ToString(culture));
            csv.WriteField(Displacement.convertLength(this.accelYMetresPerSecPerSec, units).ToString(culture));
            csv.WriteField(Displacement.convertLength(this.accelZMetresPerSecPerSec, units).ToString(culture));
            csv.WriteField(this.gyroXRadiansPerSecond.ToString(culture));
            csv.WriteField(this.gyroYRadiansPerSecond.ToString(culture));
            csv.WriteField(this.gyroZRadiansPerSecond.ToString(culture));

            // The two error values are converted like the lengths and close the row as columns 72
            // and 73.
            csv.WriteField(Displacement.convertLength(this.depthErrorMetres, units).ToString(culture));
            csv.WriteField(Displacement.convertLength(this.offsetErrorMetres, units).ToString(culture));
        }

        /// <summary>
        /// Builds the same 73 values as WriteLogData, in the same order, as OpenXML cells for the
        /// caller to place in a row. Numeric fields become Number cells holding en-US text, and
        /// enums and booleans become String cells. A field added here needs the matching title in
        /// GetHeaderXls at the same position.
        /// </summary>
        public IList<DocumentFormat.OpenXml.Spreadsheet.Cell> WriteLogDataXls(DatalogDistanceUnits units)
        {
            IList<DocumentFormat.OpenXml.Spreadsheet.Cell> returnValue = new List<DocumentFormat.OpenXml.Spreadsheet.Cell>();
            CultureInfo culture = new CultureInfo("en-us", true);

            // Each cell gets only a value and a data type; no cell reference or style is set, so
            // placing the cells is the caller's task.
            returnValue.Add(new DocumentFormat.OpenXml.Spreadsheet.Cell() { CellValue = new CellValue(this.userLogEventCount.ToString(culture)), DataType = new EnumValue<CellValues>(CellValues.Number) });
            returnValue.Add(new DocumentFormat.OpenXml.Spreadsheet.Cell() { CellValue = new CellValue(this.logEvent.GetDescription()), DataType = new EnumValue<CellValues>(CellValues.String) });
            returnValue.Add(new DocumentFormat.OpenXml.Spreadsheet.Cell() { CellValue = new CellValue(this.survey.ToString(culture)), DataType = new EnumValue<CellValues>(CellValues.Number) });
            returnValue.Add(new DocumentFormat.OpenXml.Spreadsheet.Cell() { CellValue = new CellValue(this.utility.ToString()), DataType = new EnumValue<CellValues>(CellValues.String) });
            returnValue.Add(new DocumentFormat.OpenXml.Spreadsheet.Cell() { CellValue = new CellValue(this.surveyTimeDate.ToString(culture)), DataType = new EnumValue<CellValues>(CellValues.Number) });
            returnValue.Add(new DocumentFormat.OpenXml.Spreadsheet.Cell() { CellValue = new CellValue(this.surveyTicks.ToString(culture)), DataType = new EnumValue<CellValues>(CellValues.Number) });
            returnValue.Add(new DocumentFormat.OpenXml.Spreadsheet.Cell() { CellValue = new CellValue(this.milliseconds.ToString(culture)), DataType = new EnumValue<CellValues>(CellValues.Number) });
            returnValue.Add(new DocumentFormat.OpenXml.Spreadsheet.Cell() { CellValue = new CellValue(this.locateView.ToString()), DataType = new EnumValue<CellValues>(CellValues.String) });
            returnValue.Add(new DocumentFormat.OpenXml.Spreadsheet.Cell() { CellValue = new CellValue(this.barGraphMode.ToString()), DataType = new EnumValue<CellValues>(CellValues.String) });
            returnValue.Add(new DocumentFormat.OpenXml.Spreadsheet.Cell() { CellValue = new CellValue(this.locateTarget.ToString()), DataType = new EnumValue<CellValues>(CellValues.String) });
            returnValue.Add(new DocumentFormat.OpenXml.Spreadsheet.Cell() { CellValue = new CellValue(this.frequencyHz.ToString(culture)), DataType = new EnumValue<CellValues>(CellValues.Number) });
            returnValue.Add(new DocumentFormat.OpenXml.Spreadsheet.Cell() { CellValue = new CellValue(this.detectorMode.ToString()), DataType = new EnumValue<CellValues>(CellValues.String) });
            returnValue.Add(new DocumentFormat.OpenXml.Spreadsheet.Cell() { CellValue = new CellValue(this.bandwidth.ToString()), DataType = new EnumValue<CellValues>(CellValues.String) });
            returnValue.Add(new DocumentFormat.OpenXml.Spreadsheet.Cell() { CellValue = new CellValue(this.directionMethod.ToString()), DataType = new EnumValue<CellValues>(CellValues.String) });
            returnValue.Add(new DocumentFormat.OpenXml.Spreadsheet.Cell() { CellValue = new CellValue(this.angleCompensation.ToString()), DataType = new EnumValue<CellValues>(CellValues.String) });
            returnValue.Add(new DocumentFormat.OpenXml.Spreadsheet.Cell() { CellValue = new CellValue(this.loTrack.ToString()), DataType = new EnumValue<CellValues>(CellValues.String) });
            returnValue.Add(new DocumentFormat.OpenXml.Spreadsheet.Cell() { CellValue = new CellValue(this.faultFind.ToString()), DataType = new EnumValue<CellValues>(CellValues.String) });
            returnValue.Add(new DocumentFormat.OpenXml.Spreadsheet.Cell() { CellValue = new CellValue(this.narrowbandOverride.ToString()), DataType = new EnumValue<CellValues>(CellValues.String) });
            returnValue.Add(new DocumentFormat.OpenXml.Spreadsheet.Cell() { CellValue = new CellValue(this.sisReject.ToString()), DataType = new EnumValue<CellValues>(CellValues.String) });
            returnValue.Add(new DocumentFormat.OpenXml.Spreadsheet.Cell() { CellValue = new CellValue(this.autoGainSwitch.ToString()), DataType = new EnumValue<CellValues>(CellValues.String) });
            returnValue.Add(new DocumentFormat.OpenXml.Spreadsheet.Cell() { CellValue = new CellValue(this.depthNoisy.ToString()), DataType = new EnumValue<CellValues>(CellValues.String) });
            returnValue.Add(new DocumentFormat.OpenXml.Spreadsheet.Cell() { CellValue = new CellValue(this.depthOverRange.ToString()), DataType = new EnumValue<CellValues>(CellValues.String) });
            returnValue.Add(new DocumentFormat.OpenXml.Spreadsheet.Cell() { CellValue = new CellValue(this.centrelineError.ToString()), DataType = new EnumValue<CellValues>(CellValues.String) });
            // Length cells hold the converted value, so the sheet shows the units the caller
            // chose, not metres.
            returnValue.Add(new DocumentFormat.OpenXml.Spreadsheet.Cell() { CellValue = new CellValue(Displacement.convertLength(this.depthMetres, units).ToString(culture)), DataType = new EnumValue<CellValues>(CellValues.Number) });
            returnValue.Add(new DocumentFormat.OpenXml.Spreadsheet.Cell() { CellValue = new CellValue(Displacement.convertLength(this.offsetMetres, units).ToString(culture)), DataType = new EnumValue<CellValues>(CellValues.Number) });
            returnValue.Add(new DocumentFormat.OpenXml.Spreadsheet.Cell() { CellValue = new CellValue(this.currentAmperes.ToString(culture)), DataType = new EnumValue<CellValues>(CellValues.Number) });
            returnValue.Add(new DocumentFormat.OpenXml.Spreadsheet.Cell() { CellValue = new CellValue(this.pitchRadians.ToString(culture)), DataType = new EnumValue<CellValues>(CellValues.Number) });
            returnValue.Add(new DocumentFormat.OpenXml.Spreadsheet.Cell() { CellValue = new CellValue(this.rollRadians.ToString(culture)), DataType = new EnumValue<CellValues>(CellValues.Number) });
            returnValue.Add(new DocumentFormat.OpenXml.Spreadsheet.Cell() { CellValue = new CellValue(this.compassRadians.ToString(culture)), DataType = new EnumValue<CellValues>(CellValues.Number) });
            returnValue.Add(new DocumentFormat.OpenXml.Spreadsheet.Cell() { CellValue = new CellValue(this.direction.ToString()), DataType = new EnumValue<CellValues>(CellValues.String) });
            returnValue.Add(new DocumentFormat.OpenXml.Spreadsheet.Cell() { CellValue = new CellValue(this.gainDecibel.ToString(culture)), DataType = new EnumValue<CellValues>(CellValues.Number) });
            returnValue.Add(new DocumentFormat.OpenXml.Spreadsheet.Cell() { CellValue = new CellValue(this.barGraphPercent.ToString(culture)), DataType = new EnumValue<CellValues>(CellValues.Number) });
            returnValue.Add(new DocumentFormat.OpenXml.Spreadsheet.Cell() { CellValue = new CellValue(this.batteryPercent.ToString(culture)), DataType = new EnumValue<CellValues>(CellValues.Number) });
            returnValue.Add(new DocumentFormat.OpenXml.Spreadsheet.Cell() { CellValue = new CellValue(Displacement.convertLength(this.vectorSeparationMetres, units).ToString(culture)), DataType = new EnumValue<CellValues>(CellValues.Number) });
            returnValue.Add(new DocumentFormat.OpenXml.Spreadsheet.Cell() { CellValue = new CellValue(this.gpsTiltLog.GetDescription()), DataType = new EnumValue<CellValues>(CellValues.String) });
            returnValue.Add(new DocumentFormat.OpenXml.Spreadsheet.Cell() { CellValue = new CellValue(Displacement.convertLength(this.pipeDiameterMetres, units).ToString(culture)), DataType = new EnumValue<CellValues>(CellValues.Number) });
            // Uses the same variant-number index into Locator.VariantNames as the CSV writer.
            returnValue.Add(new DocumentFormat.OpenXml.Spreadsheet.Cell() { CellValue = new CellValue(Locator.VariantNames[(int)this.locatorVariant]), DataType = new EnumValue<CellValues>(CellValues.String) });
            returnValue.Add(new DocumentFormat.OpenXml.Spreadsheet.Cell() { CellValue = new CellValue(this.connectedAccessory.GetDescription()), DataType = new EnumValue<CellValues>(CellValues.String) });
            returnValue.Add(new DocumentFormat.OpenXml.Spreadsheet.Cell() { CellValue = new CellValue(this.dmFootAttached.ToString()), DataType = new EnumValue<CellValues>(CellValues.String) });
            returnValue.Add(new DocumentFormat.OpenXml.Spreadsheet.Cell() { CellValue = new CellValue(this.tallAdapter.GetDescription()), DataType = new EnumValue<CellValues>(CellValues.String) });

            // Each channel loop adds six cells, matching the 24 channel titles in GetHeaderXls.
            for (int i = 0; i < channels; i++)
                returnValue.Add(new DocumentFormat.OpenXml.Spreadsheet.Cell() { CellValue = new CellValue(this.magnitudeTesla[i].ToString(culture)), DataType = new EnumValue<CellValues>(CellValues.Number) });

            for (int i = 0; i < channels; i++)
                returnValue.Add(new DocumentFormat.OpenXml.Spreadsheet.Cell() { CellValue = new CellValue(this.alignedMagnitudeTesla[i].ToString(culture)), DataType = new EnumValue<CellValues>(CellValues.Number) });

            for (int i = 0; i < channels; i++)
                returnValue.Add(new DocumentFormat.OpenXml.Spreadsheet.Cell() { CellValue = new CellValue(this.phaseRadians[i].ToString(culture)), DataType = new EnumValue<CellValues>(CellValues.Number) });

            for (int i = 0; i < channels; i++)
                returnValue.Add(new DocumentFormat.OpenXml.Spreadsheet.Cell() { CellValue = new CellValue(this.snr[i].ToString(culture)), DataType = new EnumValue<CellValues>(CellValues.Number) });

            returnValue.Add(new DocumentFormat.OpenXml.Spreadsheet.Cell() { CellValue = new CellValue(this.leftRightPercent.ToString(culture)), DataType = new EnumValue<CellValues>(CellValues.Number) });

            // Acceleration cells use the length conversion, as in WriteLogData.
            returnValue.Add(new DocumentFormat.OpenXml.Spreadsheet.Cell() { CellValue = new CellValue(Displacement.convertLength(this.accelXMetresPerSecPerSec, units).ToString(culture)), DataType = new EnumValue<CellValues>(CellValues.Number) });
            returnValue.Add(new DocumentFormat.OpenXml.Spreadsheet.Cell() { CellValue = new CellValue(Displacement.convertLength(this.accelYMetresPerSecPerSec, units).ToString(culture)), DataType = new EnumValue<CellValues>(CellValues.Number) });
            returnValue.Add(new DocumentFormat.OpenXml.Spreadsheet.Cell() { CellValue = new CellValue(Displacement.convertLength(this.accelZMetresPerSecPerSec, units).ToString(culture)), DataType = new EnumValue<CellValues>(CellValues.Number) });
            returnValue.Add(new DocumentFormat.OpenXml.Spreadsheet.Cell() { CellValue = new CellValue(this.gyroXRadiansPerSecond.ToString(culture)), DataType = new EnumValue<CellValues>(CellValues.Number) });
            returnValue.Add(new DocumentFormat.OpenXml.Spreadsheet.Cell() { CellValue = new CellValue(this.gyroYRadiansPerSecond.ToString(culture)), DataType = new EnumValue<CellValues>(CellValues.Number) });
            returnValue.Add(new DocumentFormat.OpenXml.Spreadsheet.Cell() { CellValue = new CellValue(this.gyroZRadiansPerSecond.ToString(culture)), DataType = new EnumValue<CellValues>(CellValues.Number) });

            returnValue.Add(new DocumentFormat.OpenXml.Spreadsheet.Cell() { CellValue = new CellValue(Displacement.convertLength(this.depthErrorMetres, units).ToString(culture)), DataType = new EnumValue<CellValues>(CellValues.Number) });
            returnValue.Add(new DocumentFormat.OpenXml.Spreadsheet.Cell() { CellValue = new CellValue(Displacement.convertLength(this.offsetErrorMetres, units).ToString(culture)), DataType = new EnumValue<CellValues>(CellValues.Number) });

            return returnValue;
        }

        /// <summary>
        /// Returns the CSV title line as one comma-separated string of 73 titles with no trailing
        /// comma. units is put into the nine length and acceleration titles through string.Format,
        /// so "m" gives Depth(m), Offset(m) and Accel X(m/sec/sec). No instance fields are read.
        /// </summary>
        public string GetHeaderText(string units)
        {
            // Channel titles follow index order 0 to 5 as TH, TV, T90, BH, BV, B90 for magnitude,
            // aligned magnitude, phase and SNR. The titles match GetHeaderXls except Pipe.Dia,
            // which the spreadsheet header writes as Pipe Diameter.
            return  "Event Count,Event," +
                    "Survey Number,Utility,Survey Time Date,Survey Ticks,Millisecs," +
                    "Locate View,Bargraph Mode,Locate Target,Freq,Detector Mode,Bandwidth,Direction Method,Angle Compensation," +
                    "LO Track,Fault Find,NarrowBand Override,SiS Reject,Auto Gain Switch," +
                    "Depth Noisy,Depth Over Range,Centreline Error," +
                    string.Format("Depth({0}),Offset({0}),", units) +
                    "Current(A),Pitch(Rads),Roll(Rads),Compass(Rads)," +
                    "Direction,Gain(dB),Bargraph(%),Battery(%)," +
                    string.Format("Vector Separation({0}),GPS Tilt,Pipe.Dia({0}),", units) +
                    "Locator Variant,Accessory,DM Foot Attached,Tall Adapter Type," +
                    "Magnitude TH(T),Magnitude TV(T),Magnitude T90(T),Magnitude BH(T),Magnitude BV(T),Magnitude B90(T)," +
                    "Aligned.Mag TH(T),Aligned.Mag TV(T),Aligned.Mag T90(T),Aligned.Mag BH(T),Aligned.Mag BV(T),Aligned.Mag B90(T)," +
                    "Phase TH(rad),Phase TV(rad),Phase T90(rad),Phase BH(rad),Phase BV(rad),Phase B90(rad)," +
                    "SNR TH(dB),SNR TV(dB),SNR T90(dB),SNR BH(dB),SNR BV(dB),SNR B90(dB)," +
                    "Left/Right Percent," +
                    string.Format("Accel X({0}/sec/sec),Accel Y({0}/sec/sec),Accel Z({0}/sec/sec),", units) +
                    "Gyro X(rad/sec),Gyro Y(rad/sec),Gyro Z(rad/sec)," +
                    string.Format("Depth Error({0}),Offset Error({0})", units);
        }

        /// <summary>
        /// Returns the 73 column titles as String cells in the same order as WriteLogDataXls, with
        /// units put into the same nine titles as in GetHeaderText. No instance fields are read.
        /// </summary>
        public IList<DocumentFormat.OpenXml.Spreadsheet.Cell> GetHeaderXls(string units)
        {
            // A new list is built on each call, so the caller owns the result and can change it
            // without affecting later calls.
            List<DocumentFormat.OpenXml.Spreadsheet.Cell> returnValue = new List<DocumentFormat.OpenXml.Spreadsheet.Cell>() {
                new DocumentFormat.OpenXml.Spreadsheet.Cell() { CellValue = new CellValue("Event Count"), DataType = new EnumValue<CellValues>(CellValues.String) },
                new DocumentFormat.OpenXml.Spreadsheet.Cell() { CellValue = new CellValue("Event"), DataType = new EnumValue<CellValues>(CellValues.String) },

                new DocumentFormat.OpenXml.Spreadsheet.Cell() { CellValue = new CellValue("Survey Number"), DataType = new EnumValue<CellValues>(CellValues.String) },
                new DocumentFormat.OpenXml.Spreadsheet.Cell() { CellValue = new CellValue("Utility"), DataType = new EnumValue<CellValues>(CellValues.String) },
                new DocumentFormat.OpenXml.Spreadsheet.Cell() { CellValue = new CellValue("Survey Time Date"), DataType = new EnumValue<CellValues>(CellValues.String) },
                new DocumentFormat.OpenXml.Spreadsheet.Cell() { CellValue = new CellValue("Survey Ticks"), DataType = new EnumValue<CellValues>(CellValues.String) },
                new DocumentFormat.OpenXml.Spreadsheet.Cell() { CellValue = new CellValue("Millisecs"), DataType = new EnumValue<CellValues>(CellValues.String) },

                new DocumentFormat.OpenXml.Spreadsheet.Cell() { CellValue = new CellValue("Locate View"), DataType = new EnumValue<CellValues>(CellValues.String) },
                new DocumentFormat.OpenXml.Spreadsheet.Cell() { CellValue = new CellValue("Bargraph Mode"), DataType = new EnumValue<CellValues>(CellValues.String) },
                new DocumentFormat.OpenXml.Spreadsheet.Cell() { CellValue = new CellValue("Locate Target"), DataType = new EnumValue<CellValues>(CellValues.String) },
                new DocumentFormat.OpenXml.Spreadsheet.Cell() { CellValue = new CellValue("Freq"), DataType = new EnumValue<CellValues>(CellValues.String) },
                new DocumentFormat.OpenXml.Spreadsheet.Cell() { CellValue = new CellValue("Detector Mode"), DataType = new EnumValue<CellValues>(CellValues.String) },
                new DocumentFormat.OpenXml.Spreadsheet.Cell() { CellValue = new CellValue("Bandwidth"), DataType = new EnumValue<CellValues>(CellValues.String) },
                new DocumentFormat.OpenXml.Spreadsheet.Cell() { CellValue = new CellValue("Direction Method"), DataType = new EnumValue<CellValues>(CellValues.String) },
                new DocumentFormat.OpenXml.Spreadsheet.Cell() { CellValue = new CellValue("Angle Compensation"), DataType = new EnumValue<CellValues>(CellValues.String) },
                new DocumentFormat.OpenXml.Spreadsheet.Cell() { CellValue = new CellValue("LO Track"), DataType = new EnumValue<CellValues>(CellValues.String) },
                new DocumentFormat.OpenXml.Spreadsheet.Cell() { CellValue = new CellValue("Fault Find"), DataType = new EnumValue<CellValues>(CellValues.String) },
                new DocumentFormat.OpenXml.Spreadsheet.Cell() { CellValue = new CellValue("NarrowBand Override"), DataType = new EnumValue<CellValues>(CellValues.String) },
                new DocumentFormat.OpenXml.Spreadsheet.Cell() { CellValue = new CellValue("SiS Reject"), DataType = new EnumValue<CellValues>(CellValues.String) },
                new DocumentFormat.OpenXml.Spreadsheet.Cell() { CellValue = new CellValue("Auto Gain Switch"), DataType = new EnumValue<CellValues>(CellValues.String) },
                new DocumentFormat.OpenXml.Spreadsheet.Cell() { CellValue = new CellValue("Depth Noisy"), DataType = new EnumValue<CellValues>(CellValues.String) },
                new DocumentFormat.OpenXml.Spreadsheet.Cell() { CellValue = new CellValue("Depth Over Range"), DataType = new EnumValue<CellValues>(CellValues.String) },
                new DocumentFormat.OpenXml.Spreadsheet.Cell() { CellValue = new CellValue("Centreline Error"), DataType = new EnumValue<CellValues>(CellValues.String) },
                new DocumentFormat.OpenXml.Spreadsheet.Cell() { CellValue = new CellValue(string.Format("Depth({0})", units)), DataType = new EnumValue<CellValues>(CellValues.String) },
                new DocumentFormat.OpenXml.Spreadsheet.Cell() { CellValue = new CellValue(string.Format("Offset({0})", units)), DataType = new EnumValue<CellValues>(CellValues.String) },

                new DocumentFormat.OpenXml.Spreadsheet.Cell() { CellValue = new CellValue("Current(A)"), DataType = new EnumValue<CellValues>(CellValues.String) },
                new DocumentFormat.OpenXml.Spreadsheet.Cell() { CellValue = new CellValue("Pitch(Rads)"), DataType = new EnumValue<CellValues>(CellValues.String) },
                new DocumentFormat.OpenXml.Spreadsheet.Cell() { CellValue = new CellValue("Roll(Rads)"), DataType = new EnumValue<CellValues>(CellValues.String) },
                new DocumentFormat.OpenXml.Spreadsheet.Cell() { CellValue = new CellValue("Compass(Rads)"), DataType = new EnumValue<CellValues>(CellValues.String) },

                new DocumentFormat.OpenXml.Spreadsheet.Cell() { CellValue = new CellValue("Direction"), DataType = new EnumValue<CellValues>(CellValues.String) },
                new DocumentFormat.OpenXml.Spreadsheet.Cell() { CellValue = new CellValue("Gain(dB)"), DataType = new EnumValue<CellValues>(CellValues.String) },
                new DocumentFormat.OpenXml.Spreadsheet.Cell() { CellValue = new CellValue("Bargraph(%)"), DataType = new EnumValue<CellValues>(CellValues.String) },
                new DocumentFormat.OpenXml.Spreadsheet.Cell() { CellValue = new CellValue("Battery(%)"), DataType = new EnumValue<CellValues>(CellValues.String) },

                new DocumentFormat.OpenXml.Spreadsheet.Cell() { CellValue = new CellValue(string.Format("Vector Separation({0})", units)), DataType = new EnumValue<CellValues>(CellValues.String) },
                new DocumentFormat.OpenXml.Spreadsheet.Cell() { CellValue = new CellValue("GPS Tilt"), DataType = new EnumValue<CellValues>(CellValues.String) },
                new DocumentFormat.OpenXml.Spreadsheet.Cell() { CellValue = new CellValue(string.Format("Pipe Diameter({0})", units)), DataType = new EnumValue<CellValues>(CellValues.String) },

                new DocumentFormat.OpenXml.Spreadsheet.Cell() { CellValue = new CellValue("Locator Variant"), DataType = new EnumValue<CellValues>(CellValues.String) },
                new DocumentFormat.OpenXml.Spreadsheet.Cell() { CellValue = new CellValue("Accessory"), DataType = new EnumValue<CellValues>(CellValues.String) },
                new DocumentFormat.OpenXml.Spreadsheet.Cell() { CellValue = new CellValue("DM Foot Attached"), DataType = new EnumValue<CellValues>(CellValues.String) },
                new DocumentFormat.OpenXml.Spreadsheet.Cell() { CellValue = new CellValue("Tall Adapter Type"), DataType = new EnumValue<CellValues>(CellValues.String) },

                new DocumentFormat.OpenXml.Spreadsheet.Cell() { CellValue = new CellValue("Magnitude TH(T)"), DataType = new EnumValue<CellValues>(CellValues.String) },
                new DocumentFormat.OpenXml.Spreadsheet.Cell() { CellValue = new CellValue("Magnitude TV(T)"), DataType = new EnumValue<CellValues>(CellValues.String) },
                new DocumentFormat.OpenXml.Spreadsheet.Cell() { CellValue = new CellValue("Magnitude T90(T)"), DataType = new EnumValue<CellValues>(CellValues.String) },
                new DocumentFormat.OpenXml.Spreadsheet.Cell() { CellValue = new CellValue("Magnitude BH(T)"), DataType = new EnumValue<CellValues>(CellValues.String) },
                new DocumentFormat.OpenXml.Spreadsheet.Cell() { CellValue = new CellValue("Magnitude BV(T)"), DataType = new EnumValue<CellValues>(CellValues.String) },
                new DocumentFormat.OpenXml.Spreadsheet.Cell() { CellValue = new CellValue("Magnitude B90(T)"), DataType = new EnumValue<CellValues>(CellValues.String) },

                new DocumentFormat.OpenXml.Spreadsheet.Cell() { CellValue = new CellValue("Aligned.Mag TH(T)"), DataType = new EnumValue<CellValues>(CellValues.String) },
                new DocumentFormat.OpenXml.Spreadsheet.Cell() { CellValue = new CellValue("Aligned.Mag TV(T)"), DataType = new EnumValue<CellValues>(CellValues.String) },
                new DocumentFormat.OpenXml.Spreadsheet.Cell() { CellValue = new CellValue("Aligned.Mag T90(T)"), DataType = new EnumValue<CellValues>(CellValues.String) },
                new DocumentFormat.OpenXml.Spreadsheet.Cell() { CellValue = new CellValue("Aligned.Mag BH(T)"), DataType = new EnumValue<CellValues>(CellValues.String) },
                new DocumentFormat.OpenXml.Spreadsheet.Cell() { CellValue = new CellValue("Aligned.Mag BV(T)"), DataType = new EnumValue<CellValues>(CellValues.String) },
                new DocumentFormat.OpenXml.Spreadsheet.Cell() { CellValue = new CellValue("Aligned.Mag B90(T)"), DataType = new EnumValue<CellValues>(CellValues.String) },

                new DocumentFormat.OpenXml.Spreadsheet.Cell() { CellValue = new CellValue("Phase TH(rad)"), DataType = new EnumValue<CellValues>(CellValues.String) },
                new DocumentFormat.OpenXml.Spreadsheet.Cell() { CellValue = new CellValue("Phase TV(rad)"), DataType = new EnumValue<CellValues>(CellValues.String) },
                new DocumentFormat.OpenXml.Spreadsheet.Cell() { CellValue = new CellValue("Phase T90(rad)"), DataType = new EnumValue<CellValues>(CellValues.String) },
                new DocumentFormat.OpenXml.Spreadsheet.Cell() { CellValue = new CellValue("Phase BH(rad)"), DataType = new EnumValue<CellValues>(CellValues.String) },
                new DocumentFormat.OpenXml.Spreadsheet.Cell() { CellValue = new CellValue("Phase BV(rad)"), DataType = new EnumValue<CellValues>(CellValues.String) },
                new DocumentFormat.OpenXml.Spreadsheet.Cell() { CellValue = new CellValue("Phase B90(rad)"), DataType = new EnumValue<CellValues>(CellValues.String) },

                new DocumentFormat.OpenXml.Spreadsheet.Cell() { CellValue = new CellValue("SNR TH(dB)"), DataType = new EnumValue<CellValues>(CellValues.String) },
                new DocumentFormat.OpenXml.Spreadsheet.Cell() { CellValue = new CellValue("SNR TV(dB)"), DataType = new EnumValue<CellValues>(CellValues.String) },
                new DocumentFormat.OpenXml.Spreadsheet.Cell() { CellValue = new CellValue("SNR T90(dB)"), DataType = new EnumValue<CellValues>(CellValues.String) },
                new DocumentFormat.OpenXml.Spreadsheet.Cell() { CellValue = new CellValue("SNR BH(dB)"), DataType = new EnumValue<CellValues>(CellValues.String) },
                new DocumentFormat.OpenXml.Spreadsheet.Cell() { CellValue = new CellValue("SNR BV(dB)"), DataType = new EnumValue<CellValues>(CellValues.String) },
                new DocumentFormat.OpenXml.Spreadsheet.Cell() { CellValue = new CellValue("SNR B90(dB)"), DataType = new EnumValue<CellValues>(CellValues.String) },

                new DocumentFormat.OpenXml.Spreadsheet.Cell() { CellValue = new CellValue("Left/Right Percent"), DataType = new EnumValue<CellValues>(CellValues.String) },

                new DocumentFormat.OpenXml.Spreadsheet.Cell() { CellValue = new CellValue(string.Format("Accel X({0}/sec/sec)", units)), DataType = new EnumValue<CellValues>(CellValues.String) },
                new DocumentFormat.OpenXml.Spreadsheet.Cell() { CellValue = new CellValue(string.Format("Accel Y({0}/sec/sec)", units)), DataType = new EnumValue<CellValues>(CellValues.String) },
                new DocumentFormat.OpenXml.Spreadsheet.Cell() { CellValue = new CellValue(string.Format("Accel Z({0}/sec/sec)", units)), DataType = new EnumValue<CellValues>(CellValues.String) },
                new DocumentFormat.OpenXml.Spreadsheet.Cell() { CellValue = new CellValue("Gyro X(rad/sec)"), DataType = new EnumValue<CellValues>(CellValues.String) },
                new DocumentFormat.OpenXml.Spreadsheet.Cell() { CellValue = new CellValue("Gyro Y(rad/sec)"), DataType = new EnumValue<CellValues>(CellValues.String) },
                new DocumentFormat.OpenXml.Spreadsheet.Cell() { CellValue = new CellValue("Gyro Z(rad/sec)"), DataType = new EnumValue<CellValues>(CellValues.String) },

                new DocumentFormat.OpenXml.Spreadsheet.Cell() { CellValue = new CellValue(string.Format("Depth Error({0})", units)), DataType = new EnumValue<CellValues>(CellValues.String) },
                new DocumentFormat.OpenXml.Spreadsheet.Cell() { CellValue = new CellValue(string.Format("Offset Error({0})", units)), DataType = new EnumValue<CellValues>(CellValues.String) }
            };

            return returnValue;
        }
    }
}
