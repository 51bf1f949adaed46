/*
 * Turns one fixed-layout binary locate record into the struct's fields and then re-emits it in
 * four forms: a protobuf log message, a shared LocateLog summary, a CSV row and a list of
 * spreadsheet cells. FromByteArray is the only place the struct is populated, so every other
 * method assumes it ran first; in particular the four per-channel arrays are allocated only there.
 * The Peek methods read single values from a raw buffer using the same offsets as FromByteArray,
 * so those offsets must change together. The CSV and spreadsheet writers emit 73 values in a fixed
 * order that GetHeaderText and GetHeaderXls mirror column for column.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.InteropServices;
using CsvHelper;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Spreadsheet;
using MyLocator3;

namespace dorriFen
{
    /// <summary>
    /// Record for one locate event. FromByteArray fills each field by reading it at an explicit
    /// byte offset from the buffer, so reordering these declarations does not change how a buffer
    /// is parsed. The array fields are references whose storage lives outside the struct.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct DatalogLocateRecordV4
    {
        /// <summary>
        /// One-based event counter: FromByteArray stores the raw value plus one. PeekEventCount
        /// applies the same increment, so the two always agree.
        /// </summary>
        public UInt32 userLogEventCount;
        /// <summary>
        /// Raw event kind. MakePBLog maps it to a protobuf LogType, and both writers output it
        /// through GetDescription.
        /// </summary>
        logFiles_event_e logEvent;
        UInt32 survey;
        logFiles_utility_e utility;
        /// <summary>
        /// Copied into LogDetails by PeekLogDetails. MakePBLog does not use it; the protobuf
        /// timestamp is built from the header time instead.
        /// </summary>
        UInt32 surveyTimeDate;                       // seconds
        Int64 surveyTicks;
        /// <summary>
        /// Sub-second part that MakePBLog adds to the header time in seconds. It is read from the
        /// first two bytes of a four-byte slot in the record.
        /// </summary>
        UInt16 milliseconds;

        public locateView_e locateView;
        public barGraphMode_e barGraphMode;
        locateTarget_e locateTarget;
        public UInt32 frequencyHz;
        detectorMode_e detectorMode;
        filterBandwidth_e bandwidth;
        directionMethod_e directionMethod;
        locateAngleCompType_e angleCompensation;
        /// <summary>
        /// Raw bit field kept alongside the five booleans decoded from its bits 0 to 4. Only the
        /// booleans are written to the outputs.
        /// </summary>
        UInt32 frequencyStatus;
        bool loTrack;
        bool faultFind;
        bool narrowbandOverride;
        bool sisReject;
        bool autoGainSwitch;
        /// <summary>
        /// Raw bit field whose bits 0 to 2 become depthNoisy, depthOverRange and centrelineError.
        /// </summary>
        UInt32 depthStatus;
        bool depthNoisy;
        bool depthOverRange;
        bool centrelineError;
        public Single depthMetres;
        Single offsetMetres;
        public Single currentAmperes;

        Single pitchRadians;
        Single rollRadians;
        Single compassRadians;
        public direction_e direction;

        Int32 gainDecibel;
        /// <summary>
        /// Stored after clamping to the range 0 to 100 in FromByteArray, so every consumer sees a
        /// value inside that range.
        /// </summary>
        Single barGraphPercent;
        UInt32 batteryPercent;
        Single vectorSeparationMetres;
        gps_tiltLog_e gpsTiltLog;
        Single pipeDiameterMetres;

        /// <summary>
        /// Decides how many channels MakePBLog exports. Its raw integer value is also used as an
        /// index into Locator.VariantNames by both writers.
        /// </summary>
        LocatorVariant locatorVariant;
        accessoryState_e connectedAccessory;
        bool dmFootAttached;
        bool tallAdapterAttached;

        /// <summary>
        /// Length of each per-channel array and the number of values read and written per array. It
        /// also fixes the six header suffixes TH, TV, T90, BH, BV and B90.
        /// </summary>
        const int channels = 6;

    	/// <summary>
    	/// The four per-channel arrays are null in a default-constructed struct. FromByteArray
    	/// allocates them with channels entries before parsing into them.
    	/// </summary>
    	float[] magnitudeTesla;
	    float[] alignedMagnitudeTesla;
        float[] phaseRadians;
        float[] snr;

        Single leftRightPercent;
        Single accelXMetresPerSecPerSec;
        Single accelYMetresPerSecPerSec;
        Single accelZMetresPerSecPerSec;
        Single gyroXRadiansPerSecond;
        Single gyroYRadiansPerSecond;
        Single gyroZRadiansPerSecond;
        Single depthErrorMetres;
        Single offsetErrorMetres;

        /// <summary>
        /// Builds a protobuf log from an already parsed record. The creation time and the log type
        /// come from the header and the event kind; each enum field goes through a ConvertPb
        /// helper. Scalars are copied across directly, and the per-channel arrays are trimmed to
        /// the locator's channel count.
        /// </summary>
        public static PbLog2 MakePBLog(DatalogLocateRecordV4 v4, DatalogHeader header)
        {
            var pb = new PbLog2();
            pb.locate = new PbLog2.Locate();

            // Millisecond timestamp: header seconds times 1000 plus the record's milliseconds. For
            // example, timeDate 1000 with milliseconds 250 gives 1000250. Casting to ulong before
            // multiplying keeps the product from being computed in 32 bits.
            pb.Created = (ulong)header.timeDate * 1000ul + v4.milliseconds;
            pb.LogNumber = v4.userLogEventCount;
            // Only the RTK and merged auto events get their own log types. User_DFT, User_Log and
            // any value not listed all fall through to the plain LogVloc3LocateMk2 type.
            switch (v4.logEvent)
            {
                case logFiles_event_e.Auto_Tilt_RTK:
                    pb.LogType = PbHeader.LogType.LogVloc3LocateMk2Rtk;
                    break;
                case logFiles_event_e.Auto_Merged:
                    pb.LogType = PbHeader.LogType.LogVloc3LocateMk2Merged;
                    break;
                case logFiles_event_e.User_DFT:
                case logFiles_event_e.User_Log:
                default:
                    pb.LogType = PbHeader.LogType.LogVloc3LocateMk2;
                    break;
            }

            pb.locate.View = ConvertPb.locateViewToPb(v4.locateView);
            pb.locate.BargraphMode = ConvertPb.barGraphModeToPb(v4.barGraphMode);
            pb.locate.Target = ConvertPb.locateTargetToPb(v4.locateTarget);
            pb.locate.FrequencyHz = v4.frequencyHz;
            pb.locate.DetectorMode = ConvertPb.detectorModeToPb(v4.detectorMode);
            pb.locate.FilterBandwidth = ConvertPb.filterBandwidthToPb(v4.bandwidth);
            pb.locate.DirectionMethod = ConvertPb.directionMethodToPb(v4.directionMethod);
            pb.locate.AngleCompensation = ConvertPb.angleCompensationToPb(v4.angleCompensation);

            pb.locate.freqLOtracking = v4.loTrack;
            pb.locate.FreqFaultFind = v4.faultFind;
            pb.locate.FreqAutoHardwareGain = v4.autoGainSwitch;

            pb.locate.DepthNoisy = v4.depthNoisy;
            pb.locate.DepthOverRange = v4.depthOverRange;
            pb.locate.DepthCentrelineError = v4.centrelineError;
            pb.locate.DepthMetres = v4.depthMetres;
            pb.locate.OffsetMetres = v4.offsetMetres;

            pb.locate.CurrentAmperes = v4.currentAmperes;
            pb.locate.PitchRadians = v4.pitchRadians;
            pb.locate.RollRadians = v4.rollRadians;
            pb.locate.CompassRadians = v4.compassRadians;
            pb.locate.Direction = ConvertPb.directionToPb(v4.direction);

            pb.locate.GainDecibel = v4.gainDecibel;
            pb.locate.BargraphPercent = v4.barGraphPercent;
            pb.locate.BatteryPercent = v4.batteryPercent;
            pb.locate.VectorSeparationMetres = v4.vectorSeparationMetres;
            pb.locate.tilt_log = ConvertPb.gpsTiltLogToPb(v4.gpsTiltLog);
            pb.locate.PipeDiameterMetres = v4.pipeDiameterMetres;

	        pb.locate.Variant = ConvertPb.locatorVariantToPb(v4.locatorVariant);
	        pb.locate.accessory = ConvertPb.locateAccessoryToPb(v4.connectedAccessory);
	        pb.locate.DmFootAttached = v4.dmFootAttached;
	        pb.locate.TallAdapterAttached = v4.tallAdapterAttached;

	        // Two variants export four channels and all others export six. For a vLoc9800, for
	        // example, nch becomes 4, so indices 4 and 5 of each source array are dropped from the
	        // protobuf.
	        uint nch = channels;
	        if (v4.locatorVariant == LocatorVariant.vLoc3RTK9800 || v4.locatorVariant == LocatorVariant.vLoc9800)
		        nch = 4;
	        pb.locate.MagnitudeTeslas = new float[nch];
	        pb.locate.AlignedMagnitudeTeslas = new float[nch];
	        pb.locate.PhaseRadians = new float[nch];
	        pb.locate.Snrs = new float[nch];
	        // Reads the first nch entries of each source array. These arrays must already exist,
	        // which holds only for a struct returned by FromByteArray; on a default struct this
	        // loop throws on the null arrays.
	        for (uint n = 0; n<nch; n++)
	        {
		        pb.locate.MagnitudeTeslas[n] = v4.magnitudeTesla[n];
		        pb.locate.AlignedMagnitudeTeslas[n] = v4.alignedMagnitudeTesla[n];
		        pb.locate.PhaseRadians[n] = v4.phaseRadians[n];
		        pb.locate.Snrs[n] = v4.snr[n];
	        }

	        pb.locate.LeftRightPercent = v4.leftRightPercent;
	        pb.locate.AccelXMetresPsPs = v4.accelXMetresPerSecPerSec;
	        pb.locate.AccelYMetresPsPs = v4.accelYMetresPerSecPerSec;
	        pb.locate.AccelZMetresPsPs = v4.accelZMetresPerSecPerSec;
	        pb.locate.GyroXRadiansPs = v4.gyroXRadiansPerSecond;
	        pb.locate.GyroYRadiansPs = v4.gyroYRadiansPerSecond;
	        pb.locate.GyroZRadiansPs = v4.gyroZRadiansPerSecond;
	        pb.locate.DepthErrorMetres = v4.depthErrorMetres;
	        pb.locate.OffsetErrorMetres = v4.offsetErrorMetres;

            return pb;
        }

        /// <summary>
        /// Fills a caller-owned LocateLog in place with a subset of the record. The reference
        /// number and the time come from the header, and the rest comes from the record. Fields of
        /// log that are not listed here keep whatever values the caller gave them.
        /// </summary>
        public static void MakeOutputLog(ref LocateLog log, DatalogLocateRecordV4 v4, DatalogHeader header, bool timeIsUTC)
        {
            log.logRefNumber = header.logNumber;
            log.logCount = v4.userLogEventCount;
            log.logEvent = v4.logEvent;

            log.locateView = v4.locateView;
            log.bargraphMode = v4.barGraphMode;
            log.depthMetres = v4.depthMetres;
            log.currentAmperes = v4.currentAmperes;
            log.direction = v4.direction;
            log.frequencyHz = v4.frequencyHz;

            // The header converts its own time, and timeIsUTC selects how. This record's
            // surveyTimeDate and milliseconds play no part in this time value.
            log.locatorDateTime = header.GetHeaderDateTime(timeIsUTC);

            log.batteryPercent = v4.batteryPercent;
            log.compassRadians = v4.compassRadians;
            log.vectorSeparationMetres = v4.vectorSeparationMetres;
            log.offsetMetres = v4.offsetMetres;
            log.pitchRadians = v4.pitchRadians;
            log.rollRadians = v4.rollRadians;
            log.utility = v4.utility;
            log.survey = v4.survey;
            log.barGraphPercent = v4.barGraphPercent;
            log.gainDecibel = v4.gainDecibel;
        }

        /// <summary>
        /// Reads only the event counter from a raw buffer, without parsing the rest of the record.
        /// It returns the same one-based value FromByteArray stores: a raw 7 gives 8.
        /// </summary>
        static public UInt32 PeekEventCount(byte[] ba, int index = 0)
        {
            // The counter is the first field after the header, so its offset within the record is
            // zero.
            const int sz = 0;
            int i = DatalogHeaderSize.Size + index + sz;
            UInt32 count = BitConverter.ToUInt32(ba, i) + 1;
            return count;
        }
        /// <summary>
        /// Reads the event kind, which sits one UInt32 after the counter: header size plus index
        /// plus 4. The raw value is cast to the enum without a range check.
        /// </summary>
        static public logFiles_event_e PeekEventType(byte[] ba, int index = 0)
        {
            const int sz = sizeof(UInt32) * 1;
            int i = DatalogHeaderSize.Size + index + sz;
            logFiles_event_e type = (logFiles_event_e)BitConverter.ToUInt32(ba, i);
            return type;
        }
        /// <summary>
        /// Parses the whole record with FromByteArray, then keeps only the four survey-related
        /// fields. It costs as much as a full parse and needs the same buffer length.
        /// </summary>
        static public LogDetails PeekLogDetails(byte[] ba, int index = 0)
        {
            var log = new LogDetails();
            DatalogLocateRecordV4 v4 = FromByteArray(ba, index);
            log.surveyTimeDate = v4.surveyTimeDate;
            log.survey = v4.survey;
            log.surveyTicks = v4.surveyTicks;
            log.utility = v4.utility;
            return log;
        }
        /// <summary>
        /// Parses one record that starts DatalogHeaderSize.Size bytes after index. Fields are read
        /// strictly in sequence with a running offset i, so an insertion or size change anywhere
        /// shifts every later field. The body spans 268 bytes after the header. BitConverter throws
        /// if the buffer ends before the last field, and its byte order follows the machine.
        /// </summary>
        static public DatalogLocateRecordV4 FromByteArray(byte[] ba, int index = 0)
        {
            var s = new DatalogLocateRecordV4();
            // Allocated before any reads so the channel loops further down have storage to fill.
            // The struct has no other path that creates these arrays.
            s.magnitudeTesla = new float[channels];
            s.alignedMagnitudeTesla = new float[channels];
            s.phaseRadians = new float[channels];
            s.snr = new float[channels];

            // Offset of the first body byte. The index parameter lets a caller skip any bytes
            // ahead of the header, such as earlier records in the same buffer.
            int i = DatalogHeaderSize.Size + index;
            // Example: a raw counter of 0 becomes 1, and 41 becomes 42. A raw 0xFFFFFFFF wraps to
            // 0 in an unchecked context.
            s.userLogEventCount = BitConverter.ToUInt32(ba, i) + 1;         // make sure log event counter is not zero
            i += sizeof(UInt32);
            s.logEvent = (logFiles_event_e)BitConverter.ToUInt32(ba, i);
            i += sizeof(UInt32);
            s.survey = BitConverter.ToUInt32(ba, i);
            i += sizeof(UInt32);
            s.utility = (logFiles_utility_e)BitConverter.ToUInt32(ba, i);
            i += sizeof(UInt32);
            s.surveyTimeDate = BitConverter.ToUInt32(ba, i);
            i += sizeof(UInt32);
            s.surveyTicks = BitConverter.ToInt64(ba, i);
            i += sizeof(Int64);
            // The field occupies a four-byte slot. Only two bytes are read, but the offset
            // advances by four, which puts locateView at body offset 32.
            s.milliseconds = BitConverter.ToUInt16(ba, i);
            i += sizeof(UInt32);

            // Body offsets from here: locateView 32, barGraphMode 36, locateTarget 40, frequencyHz
            // 44, detectorMode 48, bandwidth 52, directionMethod 56 and angleCompensation 60. Each
            // is a four-byte value cast to its enum with no range check.
            s.locateView = (locateView_e)BitConverter.ToUInt32(ba, i);
            i += sizeof(UInt32);
            s.barGraphMode = (barGraphMode_e)BitConverter.ToUInt32(ba, i);
            i += sizeof(UInt32);
            s.locateTarget = (locateTarget_e)BitConverter.ToUInt32(ba, i);
            i += sizeof(UInt32);
            s.frequencyHz = BitConverter.ToUInt32(ba, i);
            i += sizeof(UInt32);
            s.detectorMode = (detectorMode_e)BitConverter.ToUInt32(ba, i);
            i += sizeof(UInt32);
            s.bandwidth = (filterBandwidth_e)BitConverter.ToUInt32(ba, i);
            i += sizeof(UInt32);
            s.directionMethod = (directionMethod_e)BitConverter.ToUInt32(ba, i);
            i += sizeof(UInt32);
            s.angleCompensation = (locateAngleCompType_e)BitConverter.ToUInt32(ba, i);
            i += sizeof(UInt32);
            // frequencyStatus is at body offset 64. The offset moves past it before the flags are
            // decoded, which is harmless because the flags read only the stored value.
            s.frequencyStatus = BitConverter.ToUInt32(ba, i);
            i += sizeof(UInt32);
            // Each test masks one bit. For example, frequencyStatus 19 (binary 10011) sets
            // loTrack, faultFind and autoGainSwitch and clears narrowbandOverride and sisReject.
            // Bits above 4 are ignored.
            s.loTrack = (s.frequencyStatus & (1 << 0)) == (1 << 0);
            s.faultFind = (s.frequencyStatus & (1 << 1)) == (1 << 1);
            s.narrowbandOverride = (s.frequencyStatus & (1 << 2)) == (1 << 2);
            s.sisReject = (s.frequencyStatus & (1 << 3)) == (1 << 3);
            s.autoGainSwitch = (s.frequencyStatus & (1 << 4)) == (1 << 4);

            // depthStatus sits at body offset 68, directly after frequencyStatus. Depth, offset
            // and current follow at 72, 76 and 80.
            s.depthStatus = BitConverter.ToUInt32(ba, i);
            i += sizeof(UInt32);
            // Same masking scheme on bits 0 to 2. For example, depthStatus 5 (binary 101) sets
            // depthNoisy and centrelineError but not depthOverRange.
            s.depthNoisy = (s.depthStatus & (1 << 0)) == (1 << 0);
            s.depthOverRange = (s.depthStatus & (1 << 1)) == (1 << 1);
            s.centrelineError = (s.depthStatus & (1 << 2)) == (1 << 2);

            s.depthMetres = BitConverter.ToSingle(ba, i);
            i += sizeof(Single);
            s.offsetMetres = BitConverter.ToSingle(ba, i);
            i += sizeof(Single);
            s.currentAmperes = BitConverter.ToSingle(ba, i);
            i += sizeof(Single);

            s.pitchRadians = BitConverter.ToSingle(ba, i);
            i += sizeof(Single);
            s.rollRadians = BitConverter.ToSingle(ba, i);
            i += sizeof(Single);
            s.compassRadians = BitConverter.ToSingle(ba, i);
            i += sizeof(Single);
            s.direction = (direction_e)BitConverter.ToUInt32(ba, i);
            i += sizeof(UInt32);

            s.gainDecibel = BitConverter.ToInt32(ba, i);
            i += sizeof(UInt32);
            // Out-of-range device values are pinned to the ends of the range: 130 is stored as 100
            // and -5 as 0. No other field is range-checked.
            s.barGraphPercent = Maths.Clamp(BitConverter.ToSingle(ba, i), 0f, 100f);
            i += sizeof(Single);
            s.batteryPercent = BitConverter.ToUInt32(ba, i);
            i += sizeof(UInt32);
            s.vectorSeparationMetres = BitConverter.ToSingle(ba, i);
            i += sizeof(Single);
            s.gpsTiltLog = (gps_tiltLog_e)BitConverter.ToUInt32(ba, i);
            i += sizeof(UInt32);
            s.pipeDiameterMetres = BitConverter.ToSingle(ba, i);
            i += sizeof(Single);

            s.locatorVariant = (LocatorVariant)BitConverter.ToUInt32(ba, i);
            i += sizeof(UInt32);
            s.connectedAccessory = (accessoryState_e)BitConverter.ToUInt32(ba, i);
            i += sizeof(UInt32);
            // Two one-byte flags share one four-byte slot at body offsets 132 and 133; the offset
            // then advances by four to 136. BitConverter.ToBoolean treats any nonzero byte as
            // true.
            s.dmFootAttached = BitConverter.ToBoolean(ba, i);
            s.tallAdapterAttached = BitConverter.ToBoolean(ba, i+1);
            i += sizeof(UInt32);

        	// Four blocks of six floats each, in the order magnitude, aligned magnitude, phase and
        	// SNR, filling body offsets 136 to 231. All six channels are read regardless of
        	// variant; trimming to four happens only in MakePBLog.
        	for (int n = 0; n < channels; n++)
        	{
		        s.magnitudeTesla[n] = BitConverter.ToSingle(ba, i);
		        i += sizeof(Single);
	        }
	        for (int n = 0; n < channels; n++)
	        {
		        s.alignedMagnitudeTesla[n] = BitConverter.ToSingle(ba, i);
		        i += sizeof(Single);
	        }
	        for (int n = 0; n < channels; n++)
	        {
    		    s.phaseRadians[n] = BitConverter.ToSingle(ba, i);
		        i += sizeof(Single);
	        }
	        for (int n = 0; n < channels; n++)
	        {
		        s.snr[n] = BitConverter.ToSingle(ba, i);
		        i += sizeof(Single);
	        }

            // The trailing floats sit at body offsets 232 (left/right), 236 to 244 (accel X, Y,
            // Z), 248 to 256 (gyro X, Y, Z), 260 (depth error) and 264 (offset error).
            s.leftRightPercent = BitConverter.ToSingle(ba, i);
            i += sizeof(Single);
	        s.accelXMetresPerSecPerSec = BitConverter.ToSingle(ba, i);
            i += sizeof(Single);
            s.accelYMetresPerSecPerSec = BitConverter.ToSingle(ba, i);
            i += sizeof(Single);
            s.accelZMetresPerSecPerSec = BitConverter.ToSingle(ba, i);
            i += sizeof(Single);
	        s.gyroXRadiansPerSecond = BitConverter.ToSingle(ba, i);
            i += sizeof(Single);
	        s.gyroYRadiansPerSecond = BitConverter.ToSingle(ba, i);
            i += sizeof(Single);
	        s.gyroZRadiansPerSecond = BitConverter.ToSingle(ba, i);
            i += sizeof(Single);
	        s.depthErrorMetres = BitConverter.ToSingle(ba, i);
            i += sizeof(Single);
	        s.offsetErrorMetres = BitConverter.ToSingle(ba, i);
            i += sizeof(Single);

            // At this point i equals the header size plus index plus 268, the end of this record.
            // The value is not returned, so callers must know the record length themselves.
            return s;
        }
        /// <summary>
        /// Writes one CSV row of 73 fields in exactly the order GetHeaderText names them. Adding,
        /// removing or moving a field here needs the same change in both header methods and in
        /// WriteLogDataXls. The row is not ended here, so the caller controls the record boundary.
        /// </summary>
        public void WriteLogData(CsvWriter csv, DatalogDistanceUnits units)
        {
            // Numbers are formatted with the en-us culture rather than the current thread culture.
            // This keeps a period as the decimal separator, so a comma can never split one value
            // across two CSV columns.
            var cult = new CultureInfo("en-us", true);
            // should protect agains numbers being strings
            csv.WriteField(userLogEventCount.ToString(cult));       // "Event"
            csv.WriteField(logEvent.GetDescription());             // event count then string
            csv.WriteField(survey.ToString(cult));        // "Survey Number"
            csv.WriteField(utility.ToString());        // "Utility"
            csv.WriteField(surveyTimeDate.ToString(cult));        // "Survey Time"
            csv.WriteField(surveyTicks.ToString(cult));
            csv.WriteField(milliseconds.ToString(cult));

            csv.WriteField(locateView.ToString());     // "Locate View"
            csv.WriteField(barGraphMode.ToString());     // "Bargraph Mode"
            csv.WriteField(locateTarget.ToString());     // "Locate Target"
            csv.WriteField(frequencyHz.ToString(cult));          // "Freq"
            csv.WriteField(detectorMode.ToString());      // "Detector Mode"
            csv.WriteField(bandwidth.ToString());     // "Bandwidth"
            csv.WriteField(directionMethod.ToString());      // "Direction Method"
            csv.WriteField(angleCompensation.ToString());        // "Angle Compensation"

            csv.WriteField(loTrack.ToString());        // "LO Track"
            csv.WriteField(faultFind.ToString());          // "Fault Find"
            csv.WriteField(narrowbandOverride.ToString());        // "NarrowBand Override"
            csv.WriteField(sisReject.ToString());          // "SiS Reject"
            csv.WriteField(autoGainSwitch.ToString());          // "Auto Gain Switch"

            csv.WriteField(depthNoisy.ToString());          // "Depth Noisy"
            csv.WriteField(depthOverRange.ToString());          // "Depth Over Range"
            csv.WriteField(centrelineError.ToString());          // "Centreline Error"
            // Length-like values are converted from metres into the requested units before
            // formatting. The header gets the matching unit text from the string the caller passes
            // to GetHeaderText.
            csv.WriteField(Displacement.convertLength(depthMetres, units).ToString(cult));
            csv.WriteField(Displacement.convertLength(offsetMetres, units).ToString(cult));
            csv.WriteField(currentAmperes.ToString(cult));

            csv.WriteField(pitchRadians.ToString(cult));           // "Pitch(rads)"
            csv.WriteField(rollRadians.ToString(cult));           // "Roll(rads)"
            csv.WriteField(compassRadians.ToString(cult));          // "Compass(rads)"
            csv.WriteField(direction.ToString());         // "Direction"

            csv.WriteField(gainDecibel.ToString(cult));         // "Gain(dB)"
            csv.WriteField(barGraphPercent.ToString(cult));        // "Bargraph(%)"
            csv.WriteField(batteryPercent.ToString(cult));        // "Battery(%)"
            csv.WriteField(Displacement.convertLength(vectorSeparationMetres, units).ToString(cult)); // "Vector Separation(m)"
            csv.WriteField(gpsTiltLog.GetDescription());      // "GPS Tilt"
            csv.WriteField(Displacement.convertLength(pipeDiameterMetres, units).ToString(cult));      // "Pipe.Diameter"
            // The raw variant value is used directly as an array index, so it must be a valid
            // index into Locator.VariantNames or this line throws.
            csv.WriteField(Locator.VariantNames[(int)locatorVariant]);      // "Locator Variant"
            csv.WriteField(connectedAccessory.GetDescription());       // "Accessory" 
            csv.WriteField(dmFootAttached.ToString());      // "DM Foot Attached"
            csv.WriteField(tallAdapterAttached.ToString());      // "Tall Adapter Attached"

        	// All six entries of each array are written for every variant, so four-channel
        	// locators still fill all 24 channel columns the header declares.
        	for (int ch = 0; ch < channels; ch++)
        	{
                csv.WriteField(magnitudeTesla[ch].ToString(cult));			
	        }
	        for (int ch = 0; ch < channels; ch++)
	        {
                csv.WriteField(alignedMagnitudeTesla[ch].ToString(cult));
	        }
	        for (int ch = 0; ch < channels; ch++)
	        {
                csv.WriteField(phaseRadians[ch].ToString(cult));
	        }
	        for (int ch = 0; ch < channels; ch++)
	        {
                csv.WriteField(snr[ch].ToString(cult));
	        }

            csv.WriteField(leftRightPercent.ToString(cult));
            // The accelerations go through the same length conversion, which matches the header
            // labels of units per second per second.
            csv.WriteField(Displacement.convertLength(accelXMetresPerSecPerSec, units).ToString(cult));
            csv.WriteField(Displacement.convertLength(accelYMetresPerSecPerSec, units).ToString(cult));
            csv.WriteField(Displacement.convertLength(accelZMetresPerSecPerSec, units).ToString(cult));
            csv.WriteField(gyroXRadiansPerSecond.ToString(cult));
            csv.WriteField(gyroYRadiansPerSecond.ToString(cult));
            csv.WriteField(gyroZRadiansPerSecond.ToString(cult));
            csv.WriteField(Displacement.convertLength(depthErrorMetres, units).ToString(cult));
            csv.WriteField(Displacement.convertLength(offsetErrorMetres, units).ToString(cult));
        }

        /// <summary>
        /// Builds the same 73 values as WriteLogData, in the same order, as spreadsheet cells. Each
        /// cell is marked Number or String so a spreadsheet can treat numeric columns as numbers.
        /// Formatting and unit conversion match the CSV path, so the two exports hold the same
        /// values.
        /// </summary>
        public IList<Cell> WriteLogDataXls(DatalogDistanceUnits units)
        {
            IList<Cell> cells = new List<Cell>();

            // xls cell author does not allow Null values
            var cult = new CultureInfo("en-us", true);
            // should protect agains numbers being strings
            cells.Add(new Cell() { CellValue = new CellValue(userLogEventCount.ToString(cult)),DataType = new EnumValue<CellValues>(CellValues.Number)});    // "Event"
            // Enum names and descriptions are String cells. Counts, times and measurements are
            // Number cells whose text uses the en-us decimal point.
            cells.Add(new Cell() { CellValue = new CellValue(logEvent.GetDescription()), DataType = new EnumValue<CellValues>(CellValues.String) });  // event count then string
            cells.Add(new Cell() { CellValue = new CellValue(survey.ToString(cult)), DataType = new EnumValue<CellValues>(CellValues.Number) });    // "Survey Number"
            cells.Add(new Cell() { CellValue = new CellValue(utility.ToString()), DataType = new EnumValue<CellValues>(CellValues.String) });   // "Utility"
            cells.Add(new Cell() { CellValue = new CellValue(surveyTimeDate.ToString(cult)), DataType = new EnumValue<CellValues>(CellValues.Number) }); // "Survey Time"
            cells.Add(new Cell() { CellValue = new CellValue(surveyTicks.ToString(cult)), DataType = new EnumValue<CellValues>(CellValues.Number) });
            cells.Add(new Cell() { CellValue = new CellValue(milliseconds.ToString(cult)), DataType = new EnumValue<CellValues>(CellValues.Number) });

            cells.Add(new Cell() { CellValue = new CellValue(locateView.ToString()), DataType = new EnumValue<CellValues>(CellValues.String) });  // "Locate View"
            cells.Add(new Cell() { CellValue = new CellValue(barGraphMode.ToString()), DataType = new EnumValue<CellValues>(CellValues.String) });    // "Bargraph Mode"
            cells.Add(new Cell() { CellValue = new CellValue(locateTarget.ToString()), DataType = new EnumValue<CellValues>(CellValues.String) });    // "Locate Target"
            cells.Add(new Cell() { CellValue = new CellValue(frequencyHz.ToString(cult)), DataType = new EnumValue<CellValues>(CellValues.Number) });      // "Freq"
            cells.Add(new Cell() { CellValue = new CellValue(detectorMode.ToString()), DataType = new EnumValue<CellValues>(CellValues.String) });    // "Detector Mode"
            cells.Add(new Cell() { CellValue = new CellValue(bandwidth.ToString()), DataType = new EnumValue<CellValues>(CellValues.String) });    // "Bandwidth"
            cells.Add(new Cell() { CellValue = new CellValue(directionMethod.ToString()), DataType = new EnumValue<CellValues>(CellValues.String) });    // "Direction Method"
            cells.Add(new Cell() { CellValue = new CellValue(angleCompensation.ToString()), DataType = new EnumValue<CellValues>(CellValues.String) });    // "Angle Compensation"

            // Booleans are stored as the String text True or False, not as a spreadsheet boolean
            // type.
            cells.Add(new Cell() { CellValue = new CellValue(loTrack.ToString()), DataType = new EnumValue<CellValues>(CellValues.String) });   // "LO Track"
            cells.Add(new Cell() { CellValue = new CellValue(faultFind.ToString()), DataType = new EnumValue<CellValues>(CellValues.String) });    // "Fault Find"
            cells.Add(new Cell() { CellValue = new CellValue(narrowbandOverride.ToString()), DataType = new EnumValue<CellValues>(CellValues.String) });   // "NarrowBand Override"
            cells.Add(new Cell() { CellValue = new CellValue(sisReject.ToString()), DataType = new EnumValue<CellValues>(CellValues.String) });    // "SiS Reject"
            cells.Add(new Cell() { CellValue = new CellValue(autoGainSwitch.ToString()), DataType = new EnumValue<CellValues>(CellValues.String) });    // "Auto Gain Switch"

            cells.Add(new Cell() { CellValue = new CellValue(depthNoisy.ToString()), DataType = new EnumValue<CellValues>(CellValues.String) });    // "Depth Noisy"
            cells.Add(new Cell() { CellValue = new CellValue(depthOverRange.ToString()), DataType = new EnumValue<CellValues>(CellValues.String) });    // "Depth Over Range"
            cells.Add(new Cell() { CellValue = new CellValue(centrelineError.ToString()), DataType = new EnumValue<CellValues>(CellValues.String) });    // "Centreline Error"
            cells.Add(new Cell() { CellValue = new CellValue(Displacement.convertLength(depthMetres, units).ToString(cult)),DataType = new EnumValue<CellValues>(CellValues.Number) });
            cells.Add(new Cell() { CellValue = new CellValue(Displacement.convertLength(offsetMetres, units).ToString(cult)), DataType = new EnumValue<CellValues>(CellValues.Number) });
            cells.Add(new Cell() { CellValue = new CellValue(currentAmperes.ToString(cult)), DataType = new EnumValue<CellValues>(CellValues.Number) });

            cells.Add(new Cell() { CellValue = new CellValue(pitchRadians.ToString(cult)), DataType = new EnumValue<CellValues>(CellValues.Number) });     // "Pitch(rads)"
            cells.Add(new Cell() { CellValue = new CellValue(rollRadians.ToString(cult)), DataType = new EnumValue<CellValues>(CellValues.Number) });     // "Roll(rads)"
            cells.Add(new Cell() { CellValue = new CellValue(compassRadians.ToString(cult)), DataType = new EnumValue<CellValues>(CellValues.Number) });    // "Compass(rads)"
            cells.Add(new Cell() { CellValue = new CellValue(direction.ToString()), DataType = new EnumValue<CellValues>(CellValues.String) });   // "Direction"

            cells.Add(new Cell() { CellValue = new CellValue(gainDecibel.ToString(cult)), DataType = new EnumValue<CellValues>(CellValues.Number) });   // "Gain(dB)"
            cells.Add(new Cell() { CellValue = new CellValue(barGraphPercent.ToString(cult)), DataType = new EnumValue<CellValues>(CellValues.Number) });   // "Bargraph(%)"
            cells.Add(new Cell() { CellValue = new CellValue(batteryPercent.ToString(cult)), DataType = new EnumValue<CellValues>(CellValues.Number) });  // "Battery(%)"
            cells.Add(new Cell() { CellValue = new CellValue(Displacement.convertLength(vectorSeparationMetres, units).ToString(cult)), DataType = new EnumValue<CellValues>(CellValues.Number) }); // "Vector Separation(m)"
            cells.Add(new Cell() { CellValue = new CellValue(gpsTiltLog.GetDescription()), DataType = new EnumValue<CellValues>(CellValues.String) });   // "GPS Tilt"
            cells.Add(new Cell() { CellValue = new CellValue(Displacement.convertLength(pipeDiameterMetres, units).ToString(cult)), DataType = new EnumValue<CellValues>(CellValues.Number) }); // "Pipe.Diameter"
            // Same direct lookup by raw variant value as the CSV writer, with the same requirement
            // that the value be a valid index.
            cells.Add(new Cell() { CellValue = new CellValue(Locator.VariantNames[(int)locatorVariant]), DataType = new EnumValue<CellValues>(CellValues.String) }); // "Locator Variant"
            cells.Add(new Cell() { CellValue = new CellValue(connectedAccessory.GetDescription()), DataType = new EnumValue<CellValues>(CellValues.String) });   // "Accessory"              
            cells.Add(new Cell() { CellValue = new CellValue(dmFootAttached.ToString()), DataType = new EnumValue<CellValues>(CellValues.String) });   // "DM Foot Attached"
            cells.Add(new Cell() { CellValue = new CellValue(tallAdapterAttached.ToString()), DataType = new EnumValue<CellValues>(CellValues.String) });   // "Tall Adapter Attached"

            // As in the CSV writer, every array contributes six cells per channel block regardless
            // of variant.
            for (int ch = 0; ch < channels; ch++)
            {
                cells.Add(new Cell() { CellValue = new CellValue(magnitudeTesla[ch].ToString(cult)), DataType = new EnumValue<CellValues>(CellValues.Number) });
            }
            for (int ch = 0; ch < channels; ch++)
            {
                cells.Add(new Cell() { CellValue = new CellValue(alignedMagnitudeTesla[ch].ToString(cult)), DataType = new EnumValue<CellValues>(CellValues.Number) });
            }
            for (int ch = 0; ch < channels; ch++)
            {
                cells.Add(new Cell() { CellValue = new CellValue(phaseRadians[ch].ToString(cult)), DataType = new EnumValue<CellValues>(CellValues.Number) });
            }
            for (int ch = 0; ch < channels; ch++)
            {
                cells.Add(new Cell() { CellValue = new CellValue(snr[ch].ToString(cult)), DataType = new EnumValue<CellValues>(CellValues.Number) });
            }

            cells.Add(new Cell() { CellValue = new CellValue(leftRightPercent.ToString(cult)), DataType = new EnumValue<CellValues>(CellValues.Number) });
            cells.Add(new Cell() { CellValue = new CellValue(Displacement.convertLength(accelXMetresPerSecPerSec, units).ToString(cult)), DataType = new EnumValue<CellValues>(CellValues.Number) });
            cells.Add(new Cell() { CellValue = new CellValue(Displacement.convertLength(accelYMetresPerSecPerSec, units).ToString(cult)), DataType = new EnumValue<CellValues>(CellValues.Number) });
            cells.Add(new Cell() { CellValue = new CellValue(Displacement.convertLength(accelZMetresPerSecPerSec, units).ToString(cult)), DataType = new EnumValue<CellValues>(CellValues.Number) });
            cells.Add(new Cell() { CellValue = new CellValue(gyroXRadiansPerSecond.ToString(cult)), DataType = new EnumValue<CellValues>(CellValues.Number) });
            cells.Add(new Cell() { CellValue = new CellValue(gyroYRadiansPerSecond.ToString(cult)), DataType = new EnumValue<CellValues>(CellValues.Number) });
            cells.Add(new Cell() { CellValue = new CellValue(gyroZRadiansPerSecond.ToString(cult)), DataType = new EnumValue<CellValues>(CellValues.Number) });
            cells.Add(new Cell() { CellValue = new CellValue(Displacement.convertLength(depthErrorMetres, units).ToString(cult)), DataType = new EnumValue<CellValues>(CellValues.Number) });
            cells.Add(new Cell() { CellValue = new CellValue(Displacement.convertLength(offsetErrorMetres, units).ToString(cult)), DataType = new EnumValue<CellValues>(CellValues.Number) });

            return cells;
        }
        /// <summary>
        /// Returns the CSV header line whose 73 names match WriteLogData field for field. It reads
        /// no instance data; units only fills the unit text in the depth, offset, vector
        /// separation, pipe diameter, acceleration and error columns.
        /// </summary>
        public string GetHeaderText(string units)
        {
            return "Event Count,Event,"
                // above exactly match V2/3 order 
                + "Survey Number,Utility,Survey Time Date,Survey Ticks,Millisecs,"
                + "Locate View,Bargraph Mode,Locate Target,Freq,Detector Mode,Bandwidth,Direction Method,Angle Compensation,"
                + "LO Track,Fault Find,NarrowBand Override,SiS Reject,Auto Gain Switch,"
                + "Depth Noisy,Depth Over Range,Centreline Error,"
                + string.Format("Depth({0}),Offset({0}),",units)
                + "Current(A),"
                + "Pitch(Rads),Roll(Rads),Compass(Rads),"
                + "Direction,Gain(dB),Bargraph(%),Battery(%),"
                + string.Format("Vector Separation({0}),GPS Tilt,Pipe.Dia({0}),",units)
                + "Locator Variant,Accessory,DM Foot Attached,Tall Adapter Attached,"
                // end of V3 specific
                + "Magnitude TH(T),Magnitude TV(T),Magnitude T90(T),Magnitude BH(T),Magnitude BV(T),Magnitude B90(T),"
                + "Aligned.Mag TH(T),Aligned.Mag TV(T),Aligned.Mag T90(T),Aligned.Mag BH(T),Aligned.Mag BV(T),Aligned.Mag B90(T),"
                + "Phase TH(rad),Phase TV(rad),Phase T90(rad),Phase BH(rad),Phase BV(rad),Phase B90(rad),"
                + "SNR TH(dB),SNR TV(dB),SNR T90(dB),SNR BH(dB),SNR BV(dB),SNR B90(dB),"
                + "Left/Right Percent,"
                + string.Format("Accel X({0}/sec/sec),Accel Y({0}/sec/sec),Accel Z({0}/sec/sec),",units)
                + "Gyro X(rad/sec),Gyro Y(rad/sec),Gyro Z(rad/sec),"
                + string.Format("Depth Error({0}),Offset Error({0})",units)
                ;
        }
        /// <summary>
        /// Spreadsheet counterpart of GetHeaderText: 73 String cells in the same order as
        /// WriteLogDataXls. It reads no instance data, and units fills the same length-based
        /// columns.
        /// </summary>
        public IList<Cell> GetHeaderXls(string units)
        {
            var cells = new List<Cell>();
            cells.Add(new Cell() { CellValue = new CellValue("Event Count"), DataType = new EnumValue<CellValues>(CellValues.String) });
            cells.Add(new Cell() { CellValue = new CellValue("Event"), DataType = new EnumValue<CellValues>(CellValues.String) });
            cells.Add(new Cell() { CellValue = new CellValue("Survey Number"), DataType = new EnumValue<CellValues>(CellValues.String) });
            cells.Add(new Cell() { CellValue = new CellValue("Utility"), DataType = new EnumValue<CellValues>(CellValues.String) });
            cells.Add(new Cell() { CellValue = new CellValue("Survey Time Date"), DataType = new EnumValue<CellValues>(CellValues.String) });
            cells.Add(new Cell() { CellValue = new CellValue("Survey Ticks"), DataType = new EnumValue<CellValues>(CellValues.String) });
            cells.Add(new Cell() { CellValue = new CellValue("Millisecs"), DataType = new EnumValue<CellValues>(CellValues.String) });
            cells.Add(new Cell() { CellValue = new CellValue("Locate View"), DataType = new EnumValue<CellValues>(CellValues.String) });
            cells.Add(new Cell() { CellValue = new CellValue("Bargraph Mode"), DataType = new EnumValue<CellValues>(CellValues.String) });
            cells.Add(new Cell() { CellValue = new CellValue("Locate Target"), DataType = new EnumValue<CellValues>(CellValues.String) });
            cells.Add(new Cell() { CellValue = new CellValue("Freq"), DataType = new EnumValue<CellValues>(CellValues.String) });
            cells.Add(new Cell() { CellValue = new CellValue("Detector Mode"), DataType = new EnumValue<CellValues>(CellValues.String) });
            cells.Add(new Cell() { CellValue = new CellValue("Bandwidth"), DataType = new EnumValue<CellValues>(CellValues.String) });
            cells.Add(new Cell() { CellValue = new CellValue("Direction Method"), DataType = new EnumValue<CellValues>(CellValues.String) });
            cells.Add(new Cell() { CellValue = new CellValue("Angle Compensation"), DataType = new EnumValue<CellValues>(CellValues.String) });
            cells.Add(new Cell() { CellValue = new CellValue("LO Track"), DataType = new EnumValue<CellValues>(CellValues.String) });
            cells.Add(new Cell() { CellValue = new CellValue("Fault Find"), DataType = new EnumValue<CellValues>(CellValues.String) });
            cells.Add(new Cell() { CellValue = new CellValue("NarrowBand Override"), DataType = new EnumValue<CellValues>(CellValues.String) });
            cells.Add(new Cell() { CellValue = new CellValue("SiS Reject"), DataType = new EnumValue<CellValues>(CellValues.String) });
            cells.Add(new Cell() { CellValue = new CellValue("Auto Gain Switch"), DataType = new EnumValue<CellValues>(CellValues.String) });
            cells.Add(new Cell() { CellValue = new CellValue("Depth Noisy"), DataType = new EnumValue<CellValues>(CellValues.String) });
            cells.Add(new Cell() { CellValue = new CellValue("Depth Over Range"), DataType = new EnumValue<CellValues>(CellValues.String) });
            cells.Add(new Cell() { CellValue = new CellValue("Centreline Error"), DataType = new EnumValue<CellValues>(CellValues.String) });
            // string.Format places the caller's units text inside the parentheses. For example,
            // units "ft" produces "Depth(ft)".
            cells.Add(new Cell() { CellValue = new CellValue(string.Format("Depth({0})", units)), DataType = new EnumValue<CellValues>(CellValues.String) });
            cells.Add(new Cell() { CellValue = new CellValue(string.Format("Offset({0})", units)), DataType = new EnumValue<CellValues>(CellValues.String) });
            cells.Add(new Cell() { CellValue = new CellValue("Current(A)"), DataType = new EnumValue<CellValues>(CellValues.String) });
            cells.Add(new Cell() { CellValue = new CellValue("Pitch(Rads)"), DataType = new EnumValue<CellValues>(CellValues.String) });
            cells.Add(new Cell() { CellValue = new CellValue("Roll(Rads)"), DataType = new EnumValue<CellValues>(CellValues.String) });
            cells.Add(new Cell() { CellValue = new CellValue("Compass(Rads)"), DataType = new EnumValue<CellValues>(CellValues.String) });
            cells.Add(new Cell() { CellValue = new CellValue("Direction"), DataType = new EnumValue<CellValues>(CellValues.String) });
            cells.Add(new Cell() { CellValue = new CellValue("Gain(dB)"), DataType = new EnumValue<CellValues>(CellValues.String) });
            cells.Add(new Cell() { CellValue = new CellValue("Bargraph(%)"), DataType = new EnumValue<CellValues>(CellValues.String) });
            cells.Add(new Cell() { CellValue = new CellValue("Battery(%)"), DataType = new EnumValue<CellValues>(CellValues.String) });
            cells.Add(new Cell() { CellValue = new CellValue(string.Format("Vector Separation({0})", units)), DataType = new EnumValue<CellValues>(CellValues.String) });
            cells.Add(new Cell() { CellValue = new CellValue("GPS Tilt"), DataType = new EnumValue<CellValues>(CellValues.String) });
            cells.Add(new Cell() { CellValue = new CellValue(string.Format("Pipe Diameter({0})", units)), DataType = new EnumValue<CellValues>(CellValues.String) }); // "Pipe.Diameter"
            cells.Add(new Cell() { CellValue = new CellValue("Locator Variant"), DataType = new EnumValue<CellValues>(CellValues.String) }); // "Locator Variant"
            cells.Add(new Cell() { CellValue = new CellValue("Accessory"), DataType = new EnumValue<CellValues>(CellValues.String) });   // "Accessory" 
            cells.Add(new Cell() { CellValue = new CellValue("DM Foot Attached"), DataType = new EnumValue<CellValues>(CellValues.String) });   // "DM Foot Attached"
            cells.Add(new Cell() { CellValue = new CellValue("Tall Adapter Attached"), DataType = new EnumValue<CellValues>(CellValues.String) });   // "Tall Adapter Attached"

            // The six suffixes follow array index order 0 to 5 in every channel block (TH, TV,
            // T90, BH, BV, B90). A channel's column therefore lines up with magnitudeTesla[n] and
            // the other arrays at the same n.
            cells.Add(new Cell() { CellValue = new CellValue("Magnitude TH(T)"), DataType = new EnumValue<CellValues>(CellValues.String) });
            cells.Add(new Cell() { CellValue = new CellValue("Magnitude TV(T)"), DataType = new EnumValue<CellValues>(CellValues.String) });
            cells.Add(new Cell() { CellValue = new CellValue("Magnitude T90(T)"), DataType = new EnumValue<CellValues>(CellValues.String) });
            cells.Add(new Cell() { CellValue = new CellValue("Magnitude BH(T)"), DataType = new EnumValue<CellValues>(CellValues.String) });
            cells.Add(new Cell() { CellValue = new CellValue("Magnitude BV(T)"), DataType = new EnumValue<CellValues>(CellValues.String) });
            cells.Add(new Cell() { CellValue = new CellValue("Magnitude B90(T)"), DataType = new EnumValue<CellValues>(CellValues.String) });
            cells.Add(new Cell() { CellValue = new CellValue("Aligned.Mag TH(T)"), DataType = new EnumValue<CellValues>(CellValues.String) });
            cells.Add(new Cell() { CellValue = new CellValue("Aligned.Mag TV(T)"), DataType = new EnumValue<CellValues>(CellValues.String) });
            cells.Add(new Cell() { CellValue = new CellValue("Aligned.Mag T90(T)"), DataType = new EnumValue<CellValues>(CellValues.String) });
            cells.Add(new Cell() { CellValue = new CellValue("Aligned.Mag BH(T)"), DataType = new EnumValue<CellValues>(CellValues.String) });
            cells.Add(new Cell() { CellValue = new CellValue("Aligned.Mag BV(T)"), DataType = new EnumValue<CellValues>(CellValues.String) });
            cells.Add(new Cell() { CellValue = new CellValue("Aligned.Mag B90(T)"), DataType = new EnumValue<CellValues>(CellValues.String) });
            cells.Add(new Cell() { CellValue = new CellValue("Phase TH(rad)"), DataType = new EnumValue<CellValues>(CellValues.String) });
            cells.Add(new Cell() { CellValue = new CellValue("Phase TV(rad)"), DataType = new EnumValue<CellValues>(CellValues.String) });
            cells.Add(new Cell() { CellValue = new CellValue("Phase T90(rad)"), DataType = new EnumValue<CellValues>(CellValues.String) });
            cells.Add(new Cell() { CellValue = new CellValue("Phase BH(rad)"), DataType = new EnumValue<CellValues>(CellValues.String) });
            cells.Add(new Cell() { CellValue = new CellValue("Phase BV(rad)"), DataType = new EnumValue<CellValues>(CellValues.String) });
            cells.Add(new Cell() { CellValue = new CellValue("Phase B90(rad)"), DataType = new EnumValue<CellValues>(CellValues.String) });
            cells.Add(new Cell() { CellValue = new CellValue("SNR TH(dB)"), DataType = new EnumValue<CellValues>(CellValues.String) });
            cells.Add(new Cell() { CellValue = new CellValue("SNR TV(dB)"), DataType = new EnumValue<CellValues>(CellValues.String) });
            cells.Add(new Cell() { CellValue = new CellValue("SNR T90(dB)"), DataType = new EnumValue<CellValues>(CellValues.String) });
            cells.Add(new Cell() { CellValue = new CellValue("SNR BH(dB)"), DataType = new EnumValue<CellValues>(CellValues.String) });
            cells.Add(new Cell() { CellValue = new CellValue("SNR BV(dB)"), DataType = new EnumValue<CellValues>(CellValues.String) });
            cells.Add(new Cell() { CellValue = new CellValue("SNR B90(dB)"), DataType = new EnumValue<CellValues>(CellValues.String) });
            cells.Add(new Cell() { CellValue = new CellValue("Left/Right Percent"), DataType = new EnumValue<CellValues>(CellValues.String) });
            cells.Add(new Cell() { CellValue = new CellValue(string.Format("Accel X({0}/sec/sec)", units)), DataType = new EnumValue<CellValues>(CellValues.String) });
            cells.Add(new Cell() { CellValue = new CellValue(string.Format("Accel Y({0}/sec/sec)", units)), DataType = new EnumValue<CellValues>(CellValues.String) });
            cells.Add(new Cell() { CellValue = new CellValue(string.Format("Accel Z({0}/sec/sec)", units)), DataType = new EnumValue<CellValues>(CellValues.String) });
            cells.Add(new Cell() { CellValue = new CellValue("Gyro X(rad/sec)"), DataType = new EnumValue<CellValues>(CellValues.String) });
            cells.Add(new Cell() { CellValue = new CellValue("Gyro Y(rad/sec)"), DataType = new EnumValue<CellValues>(CellValues.String) });
            cells.Add(new Cell() { CellValue = new CellValue("Gyro Z(rad/sec)"), DataType = new EnumValue<CellValues>(CellValues.String) });
            cells.Add(new Cell() { CellValue = new CellValue(string.Format("Depth Error({0})", units)), DataType = new EnumValue<CellValues>(CellValues.String) });
            cells.Add(new Cell() { CellValue = new CellValue(string.Format("Offset Error({0})", units)), DataType = new EnumValue<CellValues>(CellValues.String) });

            return cells;
        }
    }
}
