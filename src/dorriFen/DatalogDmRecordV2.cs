/*
 * Decodes one fixed-layout DM datalog record from a byte array and sends it on as a protobuf
 * message, a CSV row or a list of spreadsheet cells. Every byte offset is counted from
 * DatalogHeaderSize.Size plus the caller's index, so the record body starts right after the
 * datalog header. FromByteArray fills the struct field by field. MakePBLog, WriteLogData and
 * WriteLogDataXls then read that struct. The peek helpers read the leading fields straight from
 * the bytes without a full decode. GetHeaderText and GetHeaderXls give the column titles, and they
 * must stay in the same order as the two row writers.
 */
using System;
using System.Collections.Generic;
using MyLocator3;

namespace dorriFen
{
    using System;
    using System.Runtime.InteropServices;
    using ProtoBuf;

    /// <summary>
    /// Holds one decoded record. FromByteArray fills it by explicit offsets, not by marshalling, so
    /// the file layout is set by that method's sequence of reads and advances. Changing field order
    /// or packing here does not change how bytes are read. The body read after the header is 136
    /// bytes long: 33 four-byte slots plus one eight-byte tick count.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct DatalogDmRecordV2
    {
        /// <summary>
        /// Holds the stored count plus one, because FromByteArray and PeekEventCount both add 1. A
        /// stored 0 becomes 1 here. A stored uint.MaxValue wraps to 0 in the default unchecked
        /// context.
        /// </summary>
        public uint userLogEventCount;
        /// <summary>
        /// Read from offset 4 of the body. It appears in the CSV and spreadsheet output through
        /// EnumDescription.GetDescription, but MakePBLog does not copy it.
        /// </summary>
        logFiles_event_e logEvent;
        /// <summary>
        /// Survey number from offset 8. PeekLogDetails and both row writers use it. The protobuf
        /// message does not carry it.
        /// </summary>
        uint survey;
        /// <summary>
        /// Utility code from offset 12, cast from uint with no range check.
        /// </summary>
        logFiles_utility_e utility;
        /// <summary>
        /// Survey time value from offset 16. It goes out unchanged in the exports and through
        /// PeekLogDetails.
        /// </summary>
        uint surveyTimeDate;
        /// <summary>
        /// The only eight-byte field in the record. It sits at offset 20, so every field after it
        /// starts 8 bytes later rather than 4.
        /// </summary>
        long surveyTicks;
        /// <summary>
        /// This and the other enum fields are plain casts of a uint read. A stored value with no
        /// matching enum member is kept as is, and its ToString output is the bare number.
        /// </summary>
        public locateView_e locateView;
        public barGraphMode_e barGraphMode;
        /// <summary>
        /// Frequency in hertz from offset 36. It is copied to the protobuf and written as a number,
        /// with no conversion.
        /// </summary>
        public uint frequencyHz;
        detectorMode_e detectorMode;
        filterBandwidth_e bandwidth;
        directionMethod_e directionMethod;
        locateAngleCompType_e angleCompensation;
        /// <summary>
        /// Raw frequency status word from offset 56. The five flags below are decoded from its bits
        /// 0 to 4, and any higher bits are ignored. The raw word itself is not exported.
        /// </summary>
        uint frequencyStatus;
        /// <summary>
        /// This flag and the four after it each come from one bit of frequencyStatus. MakePBLog
        /// copies loTrack, faultFind and autoGainSwitch, but not narrowbandOverride or sisReject.
        /// Only the CSV and spreadsheet rows carry those two.
        /// </summary>
        bool loTrack;
        bool faultFind;
        bool narrowbandOverride;
        bool sisReject;
        bool autoGainSwitch;
        /// <summary>
        /// Raw depth status word from offset 60. Bits 0, 1 and 2 give depthNoisy, depthOverRange
        /// and centrelineError. Other bits are dropped.
        /// </summary>
        uint depthStatus;
        bool depthNoisy;
        bool depthOverRange;
        bool centrelineError;
        /// <summary>
        /// Comes from its own 4-byte slot at offset 64, not from depthStatus. Only the first byte
        /// of that slot is looked at.
        /// </summary>
        bool dmFootAttached;
        /// <summary>
        /// Stored in metres. The row writers pass this and the other metre fields through
        /// Displacement.convertLength with the requested units, while MakePBLog copies the raw
        /// metre value.
        /// </summary>
        public float depthMetres;
        float offsetMetres;
        public float currentAmperes;
        /// <summary>
        /// Maps to DmCurrentAmperes in the protobuf. It is written raw in both row formats, next to
        /// currentAmperes.
        /// </summary>
        public float dmCurrent;
        public direction_e dmDirection;
        public dmFrequency_e dmFrequency;
        /// <summary>
        /// Total and delta distances from offsets 92 and 96. Like the other lengths, they are
        /// converted to the chosen units only when exported.
        /// </summary>
        public float dmDistanceTotal;
        public float dmDistanceDelta;
        /// <summary>
        /// Pitch, roll and compass are kept and exported in radians, with no unit conversion
        /// anywhere in this type.
        /// </summary>
        float pitchRadians;
        float rollRadians;
        float compassRadians;
        public direction_e direction;
        /// <summary>
        /// Signed, unlike most integer slots, so negative gain values read correctly through
        /// ToInt32.
        /// </summary>
        int gainDecibel;
        /// <summary>
        /// Clamp bounds 0 and 100 are handed to Maths.Clamp when the value is decoded. The exports
        /// and the protobuf see only the value after that call.
        /// </summary>
        float barGraphPercent;
        /// <summary>
        /// Unsigned value from offset 124, stored without any clamp or range check.
        /// </summary>
        uint batteryPercent;
        float vectorSeparationMetres;
        /// <summary>
        /// Last field in the body, read from offset 132. The body therefore ends 136 bytes after
        /// the header start plus index.
        /// </summary>
        public float pipeDiameterMetres;

        /// <summary>
        /// Builds a protobuf DM message from a decoded record plus the datalog header. Only the
        /// creation time comes from the header; every other field comes from the record. Some
        /// record fields are not carried over: logEvent, survey, utility, surveyTimeDate,
        /// surveyTicks, the two raw status words, narrowbandOverride and sisReject.
        /// </summary>
        public static PbDM MakePBLog(DatalogDmRecordV2 v2, DatalogHeader header)
        {
            PbDM pb = new PbDM();
            // The nested Dm object must be created before any pb.dm assignment below, or those
            // assignments would hit a null reference.
            pb.dm = new PbDM.Dm();
            // The header time is multiplied by 1000 as a ulong, so a timeDate of 1,700 becomes
            // 1,700,000. The uint operand is widened first, so the product cannot overflow.
            pb.Created = header.timeDate * 1000ul;
            pb.LogNumber = v2.userLogEventCount;
            // The log type is fixed for every record built here, whatever logEvent holds.
            pb.LogType = PbHeader.LogType.LogVloc3Dm;
            // Enum fields go through ConvertPb mapping helpers instead of numeric casts, so the
            // protobuf enum values may differ from the record's.
            pb.dm.View = ConvertPb.locateViewToPb(v2.locateView);
            pb.dm.BargraphMode = ConvertPb.barGraphModeToPb(v2.barGraphMode);
            pb.dm.FrequencyHz = v2.frequencyHz;
            pb.dm.DetectorMode = ConvertPb.detectorModeToPb(v2.detectorMode);
            pb.dm.FilterBandwidth = ConvertPb.filterBandwidthToPb(v2.bandwidth);
            pb.dm.DirectionMethod = ConvertPb.directionMethodToPb(v2.directionMethod);
            pb.dm.AngleCompensation = ConvertPb.angleCompensationToPb(v2.angleCompensation);
            // Only three of the five frequency flags are given protobuf fields here.
            pb.dm.freqLOtracking = v2.loTrack;
            pb.dm.FreqFaultFind = v2.faultFind;
            pb.dm.FreqAutoHardwareGain = v2.autoGainSwitch;
            pb.dm.DepthNoisy = v2.depthNoisy;
            pb.dm.DepthOverRange = v2.depthOverRange;
            pb.dm.DepthCentrelineError = v2.centrelineError;
            pb.dm.DmFootAttached = v2.dmFootAttached;
            pb.dm.DepthMetres = v2.depthMetres;
            pb.dm.OffsetMetres = v2.offsetMetres;
            pb.dm.CurrentAmperes = v2.currentAmperes;
            pb.dm.DmCurrentAmperes = v2.dmCurrent;
            // The same directionToPb helper serves both dmDirection and direction, so they share
            // one mapping.
            pb.dm.DmDirection = ConvertPb.directionToPb(v2.dmDirection);
            pb.dm.DmFrequency = ConvertPb.dmFrequencyToPb(v2.dmFrequency);
            pb.dm.DistanceTotalMetres = v2.dmDistanceTotal;
            pb.dm.DistanceDeltaMetres = v2.dmDistanceDelta;
            pb.dm.PitchRadians = v2.pitchRadians;
            pb.dm.RollRadians = v2.rollRadians;
            pb.dm.CompassRadians = v2.compassRadians;
            pb.dm.Direction = ConvertPb.directionToPb(v2.direction);
            // Gain, bar graph and battery values are copied directly. The bar graph figure has
            // already been through the clamp call in FromByteArray.
            pb.dm.GainDecibel = v2.gainDecibel;
            pb.dm.BargraphPercent = v2.barGraphPercent;
            pb.dm.BatteryPercent = v2.batteryPercent;
            pb.dm.VectorSeparationMetres = v2.vectorSeparationMetres;
            pb.dm.PipeDiameterMetres = v2.pipeDiameterMetres;
            return pb;
        }

        /// <summary>
        /// Reads the event count at the start of the body without decoding the rest. It adds 1 just
        /// as FromByteArray does, so the two always agree. With stored bytes 04 00 00 00 on a
        /// little-endian host, the result is 5.
        /// </summary>
        public static uint PeekEventCount(byte[] ba, int index = 0)
        {
            var i = DatalogHeaderSize.Size + index;
            // BitConverter throws if ba is null, or if fewer than 4 bytes remain at offset i.
            return BitConverter.ToUInt32(ba, i) + 1;
        }

        /// <summary>
        /// Reads the event type without a full decode. This lets a caller check the record kind
        /// before committing to FromByteArray.
        /// </summary>
        public static logFiles_event_e PeekEventType(byte[] ba, int index = 0)
        {
            var i = DatalogHeaderSize.Size + index;
            // Skips the 4-byte event count that comes first in the body.
            i += 4;
            return (logFiles_event_e)BitConverter.ToUInt32(ba, i);
        }

        /// <summary>
        /// Returns only the survey-related fields, but it decodes the whole record to get them. A
        /// buffer shorter than the full 136-byte body after the header therefore throws here, even
        /// though the needed fields lie in the first 28 bytes.
        /// </summary>
        public static LogDetails PeekLogDetails(byte[] ba, int index = 0)
        {
            LogDetails logDetails = new LogDetails();
            // All BitConverter range and null errors from FromByteArray pass through to the caller
            // unchanged.
            DatalogDmRecordV2 record = DatalogDmRecordV2.FromByteArray(ba, index);
            logDetails.surveyTimeDate = record.surveyTimeDate;
            logDetails.survey = record.survey;
            logDetails.surveyTicks = record.surveyTicks;
            logDetails.utility = record.utility;
            return logDetails;
        }

        /// <summary>
        /// Reads the record body field by field, starting at DatalogHeaderSize.Size plus index.
        /// Values use the host byte order that BitConverter uses. The caller must supply at least
        /// 136 bytes from that start, or a BitConverter call throws part way through. Enum values
        /// are not checked, and the result is returned by value.
        /// </summary>
        public static DatalogDmRecordV2 FromByteArray(byte[] ba, int index=0)
        {
            DatalogDmRecordV2 record = new DatalogDmRecordV2();
            // The index lets one buffer hold several header-and-record blocks. The caller passes
            // each block's starting offset.
            var bytePos = DatalogHeaderSize.Size + index;
            // The stored count is zero-based and the struct keeps it one-based. For example, 0 is
            // stored as 1, matching PeekEventCount.
            record.userLogEventCount = BitConverter.ToUInt32(ba, bytePos) + 1;
            bytePos += 4;
            record.logEvent = (logFiles_event_e)BitConverter.ToUInt32(ba, bytePos);
            bytePos += 4;
            record.survey = BitConverter.ToUInt32(ba, bytePos);
            bytePos += 4;
            record.utility = (logFiles_utility_e)BitConverter.ToUInt32(ba, bytePos);
            bytePos += 4;
            record.surveyTimeDate = BitConverter.ToUInt32(ba, bytePos);
            bytePos += 4;
            // The tick count takes 8 bytes, hence the larger advance. If this step were changed to
            // 4, every later field would be read 4 bytes too early.
            record.surveyTicks = BitConverter.ToInt64(ba, bytePos);
            bytePos += 8;
            // From here to angleCompensation, each 4-byte slot is cast straight to its enum.
            record.locateView = (locateView_e)BitConverter.ToUInt32(ba, bytePos);
            bytePos += 4;
            record.barGraphMode = (barGraphMode_e)BitConverter.ToUInt32(ba, bytePos);
            bytePos += 4;
            record.frequencyHz = BitConverter.ToUInt32(ba, bytePos);
            bytePos += 4;
            record.detectorMode = (detectorMode_e)BitConverter.ToUInt32(ba, bytePos);
            bytePos += 4;
            record.bandwidth = (filterBandwidth_e)BitConverter.ToUInt32(ba, bytePos);
            bytePos += 4;
            record.directionMethod = (directionMethod_e)BitConverter.ToUInt32(ba, bytePos);
            bytePos += 4;
            record.angleCompensation = (locateAngleCompType_e)BitConverter.ToUInt32(ba, bytePos);
            bytePos += 4;
            // With frequencyStatus 0x13 (binary 10011), the decode below gives loTrack, faultFind
            // and autoGainSwitch true, and narrowbandOverride and sisReject false.
            record.frequencyStatus = BitConverter.ToUInt32(ba, bytePos);
            bytePos += 4;
            // Each test masks one bit and compares it to the same mask, so the result is true
            // exactly when that bit is set.
            record.loTrack = (record.frequencyStatus & 0x01) == 0x01;
            record.faultFind = (record.frequencyStatus & 0x02) == 0x02;
            record.narrowbandOverride = (record.frequencyStatus & 0x04) == 0x04;
            record.sisReject = (record.frequencyStatus & 0x08) == 0x08;
            record.autoGainSwitch = (record.frequencyStatus & 0x10) == 0x10;
            // With depthStatus 0x05, depthNoisy and centrelineError come out true and
            // depthOverRange false. Bits above 0x04 have no effect.
            record.depthStatus = BitConverter.ToUInt32(ba, bytePos);
            bytePos += 4;
            record.depthNoisy = (record.depthStatus & 0x01) == 0x01;
            record.depthOverRange = (record.depthStatus & 0x02) == 0x02;
            record.centrelineError = (record.depthStatus & 0x04) == 0x04;
            // ToBoolean reads a single byte and gives true for any nonzero value. The cursor still
            // moves 4 bytes, so the other three bytes of the slot are skipped.
            record.dmFootAttached = BitConverter.ToBoolean(ba, bytePos);
            bytePos += 4;
            // Floats are read as 4-byte IEEE single-precision values, so NaN or infinity bit
            // patterns come through as they are.
            record.depthMetres = BitConverter.ToSingle(ba, bytePos);
            bytePos += 4;
            record.offsetMetres = BitConverter.ToSingle(ba, bytePos);
            bytePos += 4;
            record.currentAmperes = BitConverter.ToSingle(ba, bytePos);
            bytePos += 4;
            record.dmCurrent = BitConverter.ToSingle(ba, bytePos);
            bytePos += 4;
            record.dmDirection = (direction_e)BitConverter.ToUInt32(ba, bytePos);
            bytePos += 4;
            record.dmFrequency = (dmFrequency_e)BitConverter.ToUInt32(ba, bytePos);
            bytePos += 4;
            record.dmDistanceTotal = BitConverter.ToSingle(ba, bytePos);
            bytePos += 4;
            record.dmDistanceDelta = BitConverter.ToSingle(ba, bytePos);
            bytePos += 4;
            record.pitchRadians = BitConverter.ToSingle(ba, bytePos);
            bytePos += 4;
            record.rollRadians = BitConverter.ToSingle(ba, bytePos);
            bytePos += 4;
            record.compassRadians = BitConverter.ToSingle(ba, bytePos);
            bytePos += 4;
            record.direction = (direction_e)BitConverter.ToUInt32(ba, bytePos);
            bytePos += 4;
            // The only slot read as a signed 32-bit integer.
            record.gainDecibel = BitConverter.ToInt32(ba, bytePos);
            bytePos += 4;
            // The raw float is passed to Maths.Clamp with bounds 0 and 100 before it is stored.
            record.barGraphPercent = Maths.Clamp(BitConverter.ToSingle(ba, bytePos), 0.0f, 100.0f);
            bytePos += 4;
            record.batteryPercent = BitConverter.ToUInt32(ba, bytePos);
            bytePos += 4;
            record.vectorSeparationMetres = BitConverter.ToSingle(ba, bytePos);
            bytePos += 4;
            record.pipeDiameterMetres = BitConverter.ToSingle(ba, bytePos);
            // The final advance leaves bytePos at the header size plus index plus 136, which is
            // the end of this record. The cursor is not returned to the caller.
            bytePos += 4;

            // The struct is a value type, so the caller gets its own copy of all fields.
            return record;
        }

        /// <summary>
        /// Writes one CSV row of 39 fields, in the same order as the titles from GetHeaderText.
        /// Adding, removing or moving a field here without doing the same in GetHeaderText,
        /// WriteLogDataXls and GetHeaderXls would shift the columns out of line.
        /// </summary>
        public void WriteLogData(CsvHelper.CsvWriter csv, DatalogDistanceUnits units)
        {
            // Numbers are formatted with the en-us culture. The second argument lets that culture
            // pick up the user's overridden settings when it matches the current user culture.
            var culture = new System.Globalization.CultureInfo("en-us", true);

            csv.WriteField(userLogEventCount.ToString(culture));
            // The event goes through EnumDescription.GetDescription instead of ToString, so its
            // text comes from that helper.
            csv.WriteField(EnumDescription.GetDescription(logEvent));
            csv.WriteField(survey.ToString(culture));
            // Enum values are written with plain ToString, which gives the member name, or the
            // bare number for a value with no matching member.
            csv.WriteField(utility.ToString());
            csv.WriteField(surveyTimeDate.ToString(culture));
            csv.WriteField(surveyTicks.ToString(culture));
            csv.WriteField(locateView.ToString());
            csv.WriteField(barGraphMode.ToString());
            csv.WriteField(frequencyHz.ToString(culture));
            csv.WriteField(detectorMode.ToString());
            csv.WriteField(bandwidth.ToString());
            csv.WriteField(directionMethod.ToString());
            csv.WriteField(angleCompensation.ToString());
            // Each flag is written as the bool's ToString text, True or False.
            csv.WriteField(loTrack.ToString());
            csv.WriteField(faultFind.ToString());
            csv.WriteField(narrowbandOverride.ToString());
            csv.WriteField(sisReject.ToString());
            csv.WriteField(autoGainSwitch.ToString());
            csv.WriteField(depthNoisy.ToString());
            csv.WriteField(depthOverRange.ToString());
            csv.WriteField(centrelineError.ToString());
            csv.WriteField(dmFootAttached.ToString());
            // Length fields are converted from metres into the requested units before formatting.
            // Current, angle, gain and percentage fields are written unconverted.
            csv.WriteField(Displacement.convertLength(depthMetres, units).ToString(culture));
            csv.WriteField(Displacement.convertLength(offsetMetres, units).ToString(culture));
            csv.WriteField(currentAmperes.ToString(culture));
            csv.WriteField(dmCurrent.ToString(culture));
            csv.WriteField(dmDirection.ToString());
            // The DM frequency text comes from DefectMapperLog.getDmFrequencyString, not from the
            // enum's own name.
            csv.WriteField(DefectMapperLog.getDmFrequencyString(dmFrequency));
            csv.WriteField(Displacement.convertLength(dmDistanceTotal, units).ToString(culture));
            csv.WriteField(Displacement.convertLength(dmDistanceDelta, units).ToString(culture));
            // Angles go out in radians, matching the Rads titles in the header.
            csv.WriteField(pitchRadians.ToString(culture));
            csv.WriteField(rollRadians.ToString(culture));
            csv.WriteField(compassRadians.ToString(culture));
            csv.WriteField(direction.ToString());
            csv.WriteField(gainDecibel.ToString(culture));
            csv.WriteField(barGraphPercent.ToString(culture));
            csv.WriteField(batteryPercent.ToString(culture));
            csv.WriteField(Displacement.convertLength(vectorSeparationMetres, units).ToString(culture));
            csv.WriteField(Displacement.convertLength(pipeDiameterMetres, units).ToString(culture));
        }

        /// <summary>
        /// Builds the spreadsheet row as 39 cells, in the same order as WriteLogData and
        /// GetHeaderXls. Numeric values become Number cells and enums and flags become String
        /// cells, so the spreadsheet can treat number columns as numbers.
        /// </summary>
        public IList<DocumentFormat.OpenXml.Spreadsheet.Cell> WriteLogDataXls(DatalogDistanceUnits units)
        {
            List<DocumentFormat.OpenXml.Spreadsheet.Cell> cellList = new List<DocumentFormat.OpenXml.Spreadsheet.Cell>();
            // Number cells hold en-us formatted text, so their decimal separator follows that
            // culture rather than the machine's default culture.
            var culture = new System.Globalization.CultureInfo("en-us", true);

            // Counts, survey values, frequency, lengths, currents, angles, gain and percentages
            // are typed as Number.
            cellList.Add(new DocumentFormat.OpenXml.Spreadsheet.Cell { CellValue = new DocumentFormat.OpenXml.Spreadsheet.CellValue(userLogEventCount.ToString(culture)), DataType = new DocumentFormat.OpenXml.EnumValue<DocumentFormat.OpenXml.Spreadsheet.CellValues>(DocumentFormat.OpenXml.Spreadsheet.CellValues.Number) });
            // The event description, like every enum text, is typed as String.
            cellList.Add(new DocumentFormat.OpenXml.Spreadsheet.Cell { CellValue = new DocumentFormat.OpenXml.Spreadsheet.CellValue(EnumDescription.GetDescription(logEvent)), DataType = new DocumentFormat.OpenXml.EnumValue<DocumentFormat.OpenXml.Spreadsheet.CellValues>(DocumentFormat.OpenXml.Spreadsheet.CellValues.String) });
            cellList.Add(new DocumentFormat.OpenXml.Spreadsheet.Cell { CellValue = new DocumentFormat.OpenXml.Spreadsheet.CellValue(survey.ToString(culture)), DataType = new DocumentFormat.OpenXml.EnumValue<DocumentFormat.OpenXml.Spreadsheet.CellValues>(DocumentFormat.OpenXml.Spreadsheet.CellValues.Number) });
            cellList.Add(new DocumentFormat.OpenXml.Spreadsheet.Cell { CellValue = new DocumentFormat.OpenXml.Spreadsheet.CellValue(utility.ToString()), DataType = new DocumentFormat.OpenXml.EnumValue<DocumentFormat.OpenXml.Spreadsheet.CellValues>(DocumentFormat.OpenXml.Spreadsheet.CellValues.String) });
            cellList.Add(new DocumentFormat.OpenXml.Spreadsheet.Cell { CellValue = new DocumentFormat.OpenXml.Spreadsheet.CellValue(surveyTimeDate.ToString(culture)), DataType = new DocumentFormat.OpenXml.EnumValue<DocumentFormat.OpenXml.Spreadsheet.CellValues>(DocumentFormat.OpenXml.Spreadsheet.CellValues.Number) });
            cellList.Add(new DocumentFormat.OpenXml.Spreadsheet.Cell { CellValue = new DocumentFormat.OpenXml.Spreadsheet.CellValue(surveyTicks.ToString(culture)), DataType = new DocumentFormat.OpenXml.EnumValue<DocumentFormat.OpenXml.Spreadsheet.CellValues>(DocumentFormat.OpenXml.Spreadsheet.CellValues.Number) });
            cellList.Add(new DocumentFormat.OpenXml.Spreadsheet.Cell { CellValue = new DocumentFormat.OpenXml.Spreadsheet.CellValue(locateView.ToString()), DataType = new DocumentFormat.OpenXml.EnumValue<DocumentFormat.OpenXml.Spreadsheet.CellValues>(DocumentFormat.OpenXml.Spreadsheet.CellValues.String) });
            cellList.Add(new DocumentFormat.OpenXml.Spreadsheet.Cell { CellValue = new DocumentFormat.OpenXml.Spreadsheet.CellValue(barGraphMode.ToString()), DataType = new DocumentFormat.OpenXml.EnumValue<DocumentFormat.OpenXml.Spreadsheet.CellValues>(DocumentFormat.OpenXml.Spreadsheet.CellValues.String) });
            cellList.Add(new DocumentFormat.OpenXml.Spreadsheet.Cell { CellValue = new DocumentFormat.OpenXml.Spreadsheet.CellValue(frequencyHz.ToString(culture)), DataType = new DocumentFormat.OpenXml.EnumValue<DocumentFormat.OpenXml.Spreadsheet.CellValues>(DocumentFormat.OpenXml.Spreadsheet.CellValues.Number) });
            cellList.Add(new DocumentFormat.OpenXml.Spreadsheet.Cell { CellValue = new DocumentFormat.OpenXml.Spreadsheet.CellValue(detectorMode.ToString()), DataType = new DocumentFormat.OpenXml.EnumValue<DocumentFormat.OpenXml.Spreadsheet.CellValues>(DocumentFormat.OpenXml.Spreadsheet.CellValues.String) });
            cellList.Add(new DocumentFormat.OpenXml.Spreadsheet.Cell { CellValue = new DocumentFormat.OpenXml.Spreadsheet.CellValue(bandwidth.ToString()), DataType = new DocumentFormat.OpenXml.EnumValue<DocumentFormat.OpenXml.Spreadsheet.CellValues>(DocumentFormat.OpenXml.Spreadsheet.CellValues.String) });
            cellList.Add(new DocumentFormat.OpenXml.Spreadsheet.Cell { CellValue = new DocumentFormat.OpenXml.Spreadsheet.CellValue(directionMethod.ToString()), DataType = new DocumentFormat.OpenXml.EnumValue<DocumentFormat.OpenXml.Spreadsheet.CellValues>(DocumentFormat.OpenXml.Spreadsheet.CellValues.String) });
            cellList.Add(new DocumentFormat.OpenXml.Spreadsheet.Cell { CellValue = new DocumentFormat.OpenXml.Spreadsheet.CellValue(angleCompensation.ToString()), DataType = new DocumentFormat.OpenXml.EnumValue<DocumentFormat.OpenXml.Spreadsheet.CellValues>(DocumentFormat.OpenXml.Spreadsheet.CellValues.String) });
            // Flags are stored as the text True or False in String cells, not as spreadsheet
            // boolean cells.
            cellList.Add(new DocumentFormat.OpenXml.Spreadsheet.Cell { CellValue = new DocumentFormat.OpenXml.Spreadsheet.CellValue(loTrack.ToString()), DataType = new DocumentFormat.OpenXml.EnumValue<DocumentFormat.OpenXml.Spreadsheet.CellValues>(DocumentFormat.OpenXml.Spreadsheet.CellValues.String) });
            cellList.Add(new DocumentFormat.OpenXml.Spreadsheet.Cell { CellValue = new DocumentFormat.OpenXml.Spreadsheet.CellValue(faultFind.ToString()), DataType = new DocumentFormat.OpenXml.EnumValue<DocumentFormat.OpenXml.Spreadsheet.CellValues>(DocumentFormat.OpenXml.Spreadsheet.CellValues.String) });
            cellList.Add(new DocumentFormat.OpenXml.Spreadsheet.Cell { CellValue = new DocumentFormat.OpenXml.Spreadsheet.CellValue(narrowbandOverride.ToString()), DataType = new DocumentFormat.OpenXml.EnumValue<DocumentFormat.OpenXml.Spreadsheet.CellValues>(DocumentFormat.OpenXml.Spreadsheet.CellValues.String) });
            cellList.Add(new DocumentFormat.OpenXml.Spreadsheet.Cell { CellValue = new DocumentFormat.OpenXml.Spreadsheet.CellValue(sisReject.ToString()), DataType = new DocumentFormat.OpenXml.EnumValue<DocumentFormat.OpenXml.Spreadsheet.CellValues>(DocumentFormat.OpenXml.Spreadsheet.CellValues.String) });
            cellList.Add(new DocumentFormat.OpenXml.Spreadsheet.Cell { CellValue = new DocumentFormat.OpenXml.Spreadsheet.CellValue(autoGainSwitch.ToString()), DataType = new DocumentFormat.OpenXml.EnumValue<DocumentFormat.OpenXml.Spreadsheet.CellValues>(DocumentFormat.OpenXml.Spreadsheet.CellValues.String) });
            cellList.Add(new DocumentFormat.OpenXml.Spreadsheet.Cell { CellValue = new DocumentFormat.OpenXml.Spreadsheet.CellValue(depthNoisy.ToString()), DataType = new DocumentFormat.OpenXml.EnumValue<DocumentFormat.OpenXml.Spreadsheet.CellValues>(DocumentFormat.OpenXml.Spreadsheet.CellValues.String) });
            cellList.Add(new DocumentFormat.OpenXml.Spreadsheet.Cell { CellValue = new DocumentFormat.OpenXml.Spreadsheet.CellValue(depthOverRange.ToString()), DataType = new DocumentFormat.OpenXml.EnumValue<DocumentFormat.OpenXml.Spreadsheet.CellValues>(DocumentFormat.OpenXml.Spreadsheet.CellValues.String) });
            cellList.Add(new DocumentFormat.OpenXml.Spreadsheet.Cell { CellValue = new DocumentFormat.OpenXml.Spreadsheet.CellValue(centrelineError.ToString()), DataType = new DocumentFormat.OpenXml.EnumValue<DocumentFormat.OpenXml.Spreadsheet.CellValues>(DocumentFormat.OpenXml.Spreadsheet.CellValues.String) });
            cellList.Add(new DocumentFormat.OpenXml.Spreadsheet.Cell { CellValue = new DocumentFormat.OpenXml.Spreadsheet.CellValue(dmFootAttached.ToString()), DataType = new DocumentFormat.OpenXml.EnumValue<DocumentFormat.OpenXml.Spreadsheet.CellValues>(DocumentFormat.OpenXml.Spreadsheet.CellValues.String) });
            // Converted lengths get the same units as the matching GetHeaderXls titles only if the
            // caller passes matching units to both methods.
            cellList.Add(new DocumentFormat.OpenXml.Spreadsheet.Cell { CellValue = new DocumentFormat.OpenXml.Spreadsheet.CellValue(Displacement.convertLength(depthMetres, units).ToString(culture)), DataType = new DocumentFormat.OpenXml.EnumValue<DocumentFormat.OpenXml.Spreadsheet.CellValues>(DocumentFormat.OpenXml.Spreadsheet.CellValues.Number) });
            cellList.Add(new DocumentFormat.OpenXml.Spreadsheet.Cell { CellValue = new DocumentFormat.OpenXml.Spreadsheet.CellValue(Displacement.convertLength(offsetMetres, units).ToString(culture)), DataType = new DocumentFormat.OpenXml.EnumValue<DocumentFormat.OpenXml.Spreadsheet.CellValues>(DocumentFormat.OpenXml.Spreadsheet.CellValues.Number) });
            cellList.Add(new DocumentFormat.OpenXml.Spreadsheet.Cell { CellValue = new DocumentFormat.OpenXml.Spreadsheet.CellValue(currentAmperes.ToString(culture)), DataType = new DocumentFormat.OpenXml.EnumValue<DocumentFormat.OpenXml.Spreadsheet.CellValues>(DocumentFormat.OpenXml.Spreadsheet.CellValues.Number) });
            cellList.Add(new DocumentFormat.OpenXml.Spreadsheet.Cell { CellValue = new DocumentFormat.OpenXml.Spreadsheet.CellValue(dmCurrent.ToString(culture)), DataType = new DocumentFormat.OpenXml.EnumValue<DocumentFormat.OpenXml.Spreadsheet.CellValues>(DocumentFormat.OpenXml.Spreadsheet.CellValues.Number) });
            cellList.Add(new DocumentFormat.OpenXml.Spreadsheet.Cell { CellValue = new DocumentFormat.OpenXml.Spreadsheet.CellValue(dmDirection.ToString()), DataType = new DocumentFormat.OpenXml.EnumValue<DocumentFormat.OpenXml.Spreadsheet.CellValues>(DocumentFormat.OpenXml.Spreadsheet.CellValues.String) });
            cellList.Add(new DocumentFormat.OpenXml.Spreadsheet.Cell { CellValue = new DocumentFormat.OpenXml.Spreadsheet.CellValue(DefectMapperLog.getDmFrequencyString(dmFrequency)), DataType = new DocumentFormat.OpenXml.EnumValue<DocumentFormat.OpenXml.Spreadsheet.CellValues>(DocumentFormat.OpenXml.Spreadsheet.CellValues.String) });
            cellList.Add(new DocumentFormat.OpenXml.Spreadsheet.Cell { CellValue = new DocumentFormat.OpenXml.Spreadsheet.CellValue(Displacement.convertLength(dmDistanceTotal, units).ToString(culture)), DataType = new DocumentFormat.OpenXml.EnumValue<DocumentFormat.OpenXml.Spreadsheet.CellValues>(DocumentFormat.OpenXml.Spreadsheet.CellValues.Number) });
            cellList.Add(new DocumentFormat.OpenXml.Spreadsheet.Cell { CellValue = new DocumentFormat.OpenXml.Spreadsheet.CellValue(Displacement.convertLength(dmDistanceDelta, units).ToString(culture)), DataType = new DocumentFormat.OpenXml.EnumValue<DocumentFormat.OpenXml.Spreadsheet.CellValues>(DocumentFormat.OpenXml.Spreadsheet.CellValues.Number) });
            cellList.Add(new DocumentFormat.OpenXml.Spreadsheet.Cell { CellValue = new DocumentFormat.OpenXml.Spreadsheet.CellValue(pitchRadians.ToString(culture)), DataType = new DocumentFormat.OpenXml.EnumValue<DocumentFormat.OpenXml.Spreadsheet.CellValues>(DocumentFormat.OpenXml.Spreadsheet.CellValues.Number) });
            cellList.Add(new DocumentFormat.OpenXml.Spreadsheet.Cell { CellValue = new DocumentFormat.OpenXml.Spreadsheet.CellValue(rollRadians.ToString(culture)), DataType = new DocumentFormat.OpenXml.EnumValue<DocumentFormat.OpenXml.Spreadsheet.CellValues>(DocumentFormat.OpenXml.Spreadsheet.CellValues.Number) });
            cellList.Add(new DocumentFormat.OpenXml.Spreadsheet.Cell { CellValue = new DocumentFormat.OpenXml.Spreadsheet.CellValue(compassRadians.ToString(culture)), DataType = new DocumentFormat.OpenXml.EnumValue<DocumentFormat.OpenXml.Spreadsheet.CellValues>(DocumentFormat.OpenXml.Spreadsheet.CellValues.Number) });
            cellList.Add(new DocumentFormat.OpenXml.Spreadsheet.Cell { CellValue = new DocumentFormat.OpenXml.Spreadsheet.CellValue(direction.ToString()), DataType = new DocumentFormat.OpenXml.EnumValue<DocumentFormat.OpenXml.Spreadsheet.CellValues>(DocumentFormat.OpenXml.Spreadsheet.CellValues.String) });
            cellList.Add(new DocumentFormat.OpenXml.Spreadsheet.Cell { CellValue = new DocumentFormat.OpenXml.Spreadsheet.CellValue(gainDecibel.ToString(culture)), DataType = new DocumentFormat.OpenXml.EnumValue<DocumentFormat.OpenXml.Spreadsheet.CellValues>(DocumentFormat.OpenXml.Spreadsheet.CellValues.Number) });
            cellList.Add(new DocumentFormat.OpenXml.Spreadsheet.Cell { CellValue = new DocumentFormat.OpenXml.Spreadsheet.CellValue(barGraphPercent.ToString(culture)), DataType = new DocumentFormat.OpenXml.EnumValue<DocumentFormat.OpenXml.Spreadsheet.CellValues>(DocumentFormat.OpenXml.Spreadsheet.CellValues.Number) });
            cellList.Add(new DocumentFormat.OpenXml.Spreadsheet.Cell { CellValue = new DocumentFormat.OpenXml.Spreadsheet.CellValue(batteryPercent.ToString(culture)), DataType = new DocumentFormat.OpenXml.EnumValue<DocumentFormat.OpenXml.Spreadsheet.CellValues>(DocumentFormat.OpenXml.Spreadsheet.CellValues.Number) });
            cellList.Add(new DocumentFormat.OpenXml.Spreadsheet.Cell { CellValue = new DocumentFormat.OpenXml.Spreadsheet.CellValue(Displacement.convertLength(vectorSeparationMetres, units).ToString(culture)), DataType = new DocumentFormat.OpenXml.EnumValue<DocumentFormat.OpenXml.Spreadsheet.CellValues>(DocumentFormat.OpenXml.Spreadsheet.CellValues.Number) });
            cellList.Add(new DocumentFormat.OpenXml.Spreadsheet.Cell { CellValue = new DocumentFormat.OpenXml.Spreadsheet.CellValue(Displacement.convertLength(pipeDiameterMetres, units).ToString(culture)), DataType = new DocumentFormat.OpenXml.EnumValue<DocumentFormat.OpenXml.Spreadsheet.CellValues>(DocumentFormat.OpenXml.Spreadsheet.CellValues.Number) });
            // The caller receives a fresh list on every call, so changing it does not affect other
            // rows.
            return cellList;
        }


        /// <summary>
        /// Returns the CSV title line for the 39 columns of WriteLogData. The units text is
        /// inserted into the six length titles and is not checked against the units used for the
        /// values. Each group of titles ends with a comma, so the returned string also ends with
        /// one.
        /// </summary>
        public string GetHeaderText(string units)
        {
            // The title line is built up by string concatenation, one group of related columns at
            // a time.
            string str = string.Empty;
            str += "Event Count,Event,";
            str += "Survey Number,Utility,Survey Time Date,Survey Ticks,";
            str += "Locate View,Bargraph Mode,Freq,Detector Mode,Bandwidth,Direction Method,Angle Compensation,";
            str += "LO Track,Fault Find,NarrowBand Override,SiS Reject,Auto Gain Switch,";
            str += "Depth Noisy,Depth Over Range,Centreline Error,Foot Attached,";
            // The {0} placeholder appears twice, so both titles get the same units text. For
            // example, passing m gives Depth(m),Offset(m),.
            str += string.Format("Depth({0}),Offset({0}),", units);
            str += "Current(A),DM Current(A),DM Direction,DM Frequency,";
            str += string.Format("Total Distance({0}),Incremental Distance({0}),", units);
            // These three titles say radians because the row writers export angles unconverted.
            str += "Pitch(Rads),Roll(Rads),Compass(Rads),";
            str += "Direction,Gain(dB),Bargraph(%),Battery(%),";
            str += string.Format("Vector Separation({0}),Pipe Diameter({0}),", units);
            // No line break is added; any row ending is left to the caller.
            return str;
        }

        /// <summary>
        /// Gives the same 39 titles as GetHeaderText, as spreadsheet cells. Every cell is typed
        /// String, and unlike the CSV text there is no trailing empty column.
        /// </summary>
        public IList<DocumentFormat.OpenXml.Spreadsheet.Cell> GetHeaderXls(string units)
        {
            List<DocumentFormat.OpenXml.Spreadsheet.Cell> cellList = new List<DocumentFormat.OpenXml.Spreadsheet.Cell>();
            
            cellList.Add(new DocumentFormat.OpenXml.Spreadsheet.Cell { CellValue = new DocumentFormat.OpenXml.Spreadsheet.CellValue("Event Count"), DataType = new DocumentFormat.OpenXml.EnumValue<DocumentFormat.OpenXml.Spreadsheet.CellValues>(DocumentFormat.OpenXml.Spreadsheet.CellValues.String) });
            cellList.Add(new DocumentFormat.OpenXml.Spreadsheet.Cell { CellValue = new DocumentFormat.OpenXml.Spreadsheet.CellValue("Event"), DataType = new DocumentFormat.OpenXml.EnumValue<DocumentFormat.OpenXml.Spreadsheet.CellValues>(DocumentFormat.OpenXml.Spreadsheet.CellValues.String) });
            cellList.Add(new DocumentFormat.OpenXml.Spreadsheet.Cell { CellValue = new DocumentFormat.OpenXml.Spreadsheet.CellValue("Survey Number"), DataType = new DocumentFormat.OpenXml.EnumValue<DocumentFormat.OpenXml.Spreadsheet.CellValues>(DocumentFormat.OpenXml.Spreadsheet.CellValues.String) });
            cellList.Add(new DocumentFormat.OpenXml.Spreadsheet.Cell { CellValue = new DocumentFormat.OpenXml.Spreadsheet.CellValue("Utility"), DataType = new DocumentFormat.OpenXml.EnumValue<DocumentFormat.OpenXml.Spreadsheet.CellValues>(DocumentFormat.OpenXml.Spreadsheet.CellValues.String) });
            cellList.Add(new DocumentFormat.OpenXml.Spreadsheet.Cell { CellValue = new DocumentFormat.OpenXml.Spreadsheet.CellValue("Survey Time Date"), DataType = new DocumentFormat.OpenXml.EnumValue<DocumentFormat.OpenXml.Spreadsheet.CellValues>(DocumentFormat.OpenXml.Spreadsheet.CellValues.String) });
            cellList.Add(new DocumentFormat.OpenXml.Spreadsheet.Cell { CellValue = new DocumentFormat.OpenXml.Spreadsheet.CellValue("Survey Ticks"), DataType = new DocumentFormat.OpenXml.EnumValue<DocumentFormat.OpenXml.Spreadsheet.CellValues>(DocumentFormat.OpenXml.Spreadsheet.CellValues.String) });
            cellList.Add(new DocumentFormat.OpenXml.Spreadsheet.Cell { CellValue = new DocumentFormat.OpenXml.Spreadsheet.CellValue("Locate View"), DataType = new DocumentFormat.OpenXml.EnumValue<DocumentFormat.OpenXml.Spreadsheet.CellValues>(DocumentFormat.OpenXml.Spreadsheet.CellValues.String) });
            cellList.Add(new DocumentFormat.OpenXml.Spreadsheet.Cell { CellValue = new DocumentFormat.OpenXml.Spreadsheet.CellValue("Bargraph Mode"), DataType = new DocumentFormat.OpenXml.EnumValue<DocumentFormat.OpenXml.Spreadsheet.CellValues>(DocumentFormat.OpenXml.Spreadsheet.CellValues.String) });
            cellList.Add(new DocumentFormat.OpenXml.Spreadsheet.Cell { CellValue = new DocumentFormat.OpenXml.Spreadsheet.CellValue("Freq"), DataType = new DocumentFormat.OpenXml.EnumValue<DocumentFormat.OpenXml.Spreadsheet.CellValues>(DocumentFormat.OpenXml.Spreadsheet.CellValues.String) });
            cellList.Add(new DocumentFormat.OpenXml.Spreadsheet.Cell { CellValue = new DocumentFormat.OpenXml.Spreadsheet.CellValue("Detector Mode"), DataType = new DocumentFormat.OpenXml.EnumValue<DocumentFormat.OpenXml.Spreadsheet.CellValues>(DocumentFormat.OpenXml.Spreadsheet.CellValues.String) });
            cellList.Add(new DocumentFormat.OpenXml.Spreadsheet.Cell { CellValue = new DocumentFormat.OpenXml.Spreadsheet.CellValue("Bandwidth"), DataType = new DocumentFormat.OpenXml.EnumValue<DocumentFormat.OpenXml.Spreadsheet.CellValues>(DocumentFormat.OpenXml.Spreadsheet.CellValues.String) });
            cellList.Add(new DocumentFormat.OpenXml.Spreadsheet.Cell { CellValue = new DocumentFormat.OpenXml.Spreadsheet.CellValue("Direction Method"), DataType = new DocumentFormat.OpenXml.EnumValue<DocumentFormat.OpenXml.Spreadsheet.CellValues>(DocumentFormat.OpenXml.Spreadsheet.CellValues.String) });
            cellList.Add(new DocumentFormat.OpenXml.Spreadsheet.Cell { CellValue = new DocumentFormat.OpenXml.Spreadsheet.CellValue("Angle Compensation"), DataType = new DocumentFormat.OpenXml.EnumValue<DocumentFormat.OpenXml.Spreadsheet.CellValues>(DocumentFormat.OpenXml.Spreadsheet.CellValues.String) });
            cellList.Add(new DocumentFormat.OpenXml.Spreadsheet.Cell { CellValue = new DocumentFormat.OpenXml.Spreadsheet.CellValue("LO Track"), DataType = new DocumentFormat.OpenXml.EnumValue<DocumentFormat.OpenXml.Spreadsheet.CellValues>(DocumentFormat.OpenXml.Spreadsheet.CellValues.String) });
            cellList.Add(new DocumentFormat.OpenXml.Spreadsheet.Cell { CellValue = new DocumentFormat.OpenXml.Spreadsheet.CellValue("Fault Find"), DataType = new DocumentFormat.OpenXml.EnumValue<DocumentFormat.OpenXml.Spreadsheet.CellValues>(DocumentFormat.OpenXml.Spreadsheet.CellValues.String) });
            cellList.Add(new DocumentFormat.OpenXml.Spreadsheet.Cell { CellValue = new DocumentFormat.OpenXml.Spreadsheet.CellValue("NarrowBand Override"), DataType = new DocumentFormat.OpenXml.EnumValue<DocumentFormat.OpenXml.Spreadsheet.CellValues>(DocumentFormat.OpenXml.Spreadsheet.CellValues.String) });
            cellList.Add(new DocumentFormat.OpenXml.Spreadsheet.Cell { CellValue = new DocumentFormat.OpenXml.Spreadsheet.CellValue("SiS Reject"), DataType = new DocumentFormat.OpenXml.EnumValue<DocumentFormat.OpenXml.Spreadsheet.CellValues>(DocumentFormat.OpenXml.Spreadsheet.CellValues.String) });
            cellList.Add(new DocumentFormat.OpenXml.Spreadsheet.Cell { CellValue = new DocumentFormat.OpenXml.Spreadsheet.CellValue("Auto Gain Switch"), DataType = new DocumentFormat.OpenXml.EnumValue<DocumentFormat.OpenXml.Spreadsheet.CellValues>(DocumentFormat.OpenXml.Spreadsheet.CellValues.String) });
            cellList.Add(new DocumentFormat.OpenXml.Spreadsheet.Cell { CellValue = new DocumentFormat.OpenXml.Spreadsheet.CellValue("Depth Noisy"), DataType = new DocumentFormat.OpenXml.EnumValue<DocumentFormat.OpenXml.Spreadsheet.CellValues>(DocumentFormat.OpenXml.Spreadsheet.CellValues.String) });
            cellList.Add(new DocumentFormat.OpenXml.Spreadsheet.Cell { CellValue = new DocumentFormat.OpenXml.Spreadsheet.CellValue("Depth Over Range"), DataType = new DocumentFormat.OpenXml.EnumValue<DocumentFormat.OpenXml.Spreadsheet.CellValues>(DocumentFormat.OpenXml.Spreadsheet.CellValues.String) });
            cellList.Add(new DocumentFormat.OpenXml.Spreadsheet.Cell { CellValue = new DocumentFormat.OpenXml.Spreadsheet.CellValue("Centreline Error"), DataType = new DocumentFormat.OpenXml.EnumValue<DocumentFormat.OpenXml.Spreadsheet.CellValues>(DocumentFormat.OpenXml.Spreadsheet.CellValues.String) });
            cellList.Add(new DocumentFormat.OpenXml.Spreadsheet.Cell { CellValue = new DocumentFormat.OpenXml.Spreadsheet.CellValue("Foot Attached"), DataType = new DocumentFormat.OpenXml.EnumValue<DocumentFormat.OpenXml.Spreadsheet.CellValues>(DocumentFormat.OpenXml.Spreadsheet.CellValues.String) });
            // Length titles take the caller's units string through string.Format. For example, ft
            // gives Depth(ft).
            cellList.Add(new DocumentFormat.OpenXml.Spreadsheet.Cell { CellValue = new DocumentFormat.OpenXml.Spreadsheet.CellValue(string.Format("Depth({0})", units)), DataType = new DocumentFormat.OpenXml.EnumValue<DocumentFormat.OpenXml.Spreadsheet.CellValues>(DocumentFormat.OpenXml.Spreadsheet.CellValues.String) });
            cellList.Add(new DocumentFormat.OpenXml.Spreadsheet.Cell { CellValue = new DocumentFormat.OpenXml.Spreadsheet.CellValue(string.Format("Offset({0})", units)), DataType = new DocumentFormat.OpenXml.EnumValue<DocumentFormat.OpenXml.Spreadsheet.CellValues>(DocumentFormat.OpenXml.Spreadsheet.CellValues.String) });
            cellList.Add(new DocumentFormat.OpenXml.Spreadsheet.Cell { CellValue = new DocumentFormat.OpenXml.Spreadsheet.CellValue("Current(A)"), DataType = new DocumentFormat.OpenXml.EnumValue<DocumentFormat.OpenXml.Spreadsheet.CellValues>(DocumentFormat.OpenXml.Spreadsheet.CellValues.String) });
            cellList.Add(new DocumentFormat.OpenXml.Spreadsheet.Cell { CellValue = new DocumentFormat.OpenXml.Spreadsheet.CellValue("DM Current(A)"), DataType = new DocumentFormat.OpenXml.EnumValue<DocumentFormat.OpenXml.Spreadsheet.CellValues>(DocumentFormat.OpenXml.Spreadsheet.CellValues.String) });
            cellList.Add(new DocumentFormat.OpenXml.Spreadsheet.Cell { CellValue = new DocumentFormat.OpenXml.Spreadsheet.CellValue("DM Direction"), DataType = new DocumentFormat.OpenXml.EnumValue<DocumentFormat.OpenXml.Spreadsheet.CellValues>(DocumentFormat.OpenXml.Spreadsheet.CellValues.String) });
            cellList.Add(new DocumentFormat.OpenXml.Spreadsheet.Cell { CellValue = new DocumentFormat.OpenXml.Spreadsheet.CellValue("DM Frequency"), DataType = new DocumentFormat.OpenXml.EnumValue<DocumentFormat.OpenXml.Spreadsheet.CellValues>(DocumentFormat.OpenXml.Spreadsheet.CellValues.String) });
            cellList.Add(new DocumentFormat.OpenXml.Spreadsheet.Cell { CellValue = new DocumentFormat.OpenXml.Spreadsheet.CellValue(string.Format("Total Distance({0})", units)), DataType = new DocumentFormat.OpenXml.EnumValue<DocumentFormat.OpenXml.Spreadsheet.CellValues>(DocumentFormat.OpenXml.Spreadsheet.CellValues.String) });
            cellList.Add(new DocumentFormat.OpenXml.Spreadsheet.Cell { CellValue = new DocumentFormat.OpenXml.Spreadsheet.CellValue(string.Format("Incremental Distance({0})", units)), DataType = new DocumentFormat.OpenXml.EnumValue<DocumentFormat.OpenXml.Spreadsheet.CellValues>(DocumentFormat.OpenXml.Spreadsheet.CellValues.String) });
            cellList.Add(new DocumentFormat.OpenXml.Spreadsheet.Cell { CellValue = new DocumentFormat.OpenXml.Spreadsheet.CellValue("Pitch(Rads)"), DataType = new DocumentFormat.OpenXml.EnumValue<DocumentFormat.OpenXml.Spreadsheet.CellValues>(DocumentFormat.OpenXml.Spreadsheet.CellValues.String) });
            cellList.Add(new DocumentFormat.OpenXml.Spreadsheet.Cell { CellValue = new DocumentFormat.OpenXml.Spreadsheet.CellValue("Roll(Rads)"), DataType = new DocumentFormat.OpenXml.EnumValue<DocumentFormat.OpenXml.Spreadsheet.CellValues>(DocumentFormat.OpenXml.Spreadsheet.CellValues.String) });
            cellList.Add(new DocumentFormat.OpenXml.Spreadsheet.Cell { CellValue = new DocumentFormat.OpenXml.Spreadsheet.CellValue("Compass(Rads)"), DataType = new DocumentFormat.OpenXml.EnumValue<DocumentFormat.OpenXml.Spreadsheet.CellValues>(DocumentFormat.OpenXml.Spreadsheet.CellValues.String) });
            cellList.Add(new DocumentFormat.OpenXml.Spreadsheet.Cell { CellValue = new DocumentFormat.OpenXml.Spreadsheet.CellValue("Direction"), DataType = new DocumentFormat.OpenXml.EnumValue<DocumentFormat.OpenXml.Spreadsheet.CellValues>(DocumentFormat.OpenXml.Spreadsheet.CellValues.String) });
            cellList.Add(new DocumentFormat.OpenXml.Spreadsheet.Cell { CellValue = new DocumentFormat.OpenXml.Spreadsheet.CellValue("Gain(dB)"), DataType = new DocumentFormat.OpenXml.EnumValue<DocumentFormat.OpenXml.Spreadsheet.CellValues>(DocumentFormat.OpenXml.Spreadsheet.CellValues.String) });
            cellList.Add(new DocumentFormat.OpenXml.Spreadsheet.Cell { CellValue = new DocumentFormat.OpenXml.Spreadsheet.CellValue("Bargraph(%)"), DataType = new DocumentFormat.OpenXml.EnumValue<DocumentFormat.OpenXml.Spreadsheet.CellValues>(DocumentFormat.OpenXml.Spreadsheet.CellValues.String) });
            cellList.Add(new DocumentFormat.OpenXml.Spreadsheet.Cell { CellValue = new DocumentFormat.OpenXml.Spreadsheet.CellValue("Battery(%)"), DataType = new DocumentFormat.OpenXml.EnumValue<DocumentFormat.OpenXml.Spreadsheet.CellValues>(DocumentFormat.OpenXml.Spreadsheet.CellValues.String) });
            cellList.Add(new DocumentFormat.OpenXml.Spreadsheet.Cell { CellValue = new DocumentFormat.OpenXml.Spreadsheet.CellValue(string.Format("Vector Separation({0})", units)), DataType = new DocumentFormat.OpenXml.EnumValue<DocumentFormat.OpenXml.Spreadsheet.CellValues>(DocumentFormat.OpenXml.Spreadsheet.CellValues.String) });
            cellList.Add(new DocumentFormat.OpenXml.Spreadsheet.Cell { CellValue = new DocumentFormat.OpenXml.Spreadsheet.CellValue(string.Format("Pipe Diameter({0})", units)), DataType = new DocumentFormat.OpenXml.EnumValue<DocumentFormat.OpenXml.Spreadsheet.CellValues>(DocumentFormat.OpenXml.Spreadsheet.CellValues.String) });

            // Returns a new list, so the caller can add it to a sheet row without affecting later
            // calls.
            return cellList;
        }
    }

}
