/*
 * Decodes one DM V1 datalog record from a raw byte array and turns it into three outputs: a PbDM
 * message, a CSV row and a row of spreadsheet cells, each with a matching header. FromByteArray
 * walks fixed 4-byte slots that follow a prefix of DatalogHeaderSize.Size bytes, splitting two
 * status words into boolean flags. PeekEventCount and PeekEventType read single slots at the same
 * offsets without decoding the whole record. MakePBLog needs a decoded record plus its
 * DatalogHeader, which supplies the creation time. WriteLogData and WriteLogDataXls each emit 34
 * values in the same order as GetHeaderText and GetHeaderXls, so a column change has to be made in
 * all four methods together.
 */
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Spreadsheet;
using System;
using System.Collections.Generic;
using MyLocator3;

namespace dorriFen
{
    /// <summary>
    /// Layout of DM V1 datalog record data. For DM V1 data, the header and data are one record.
    /// </summary>
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 1)]
    public struct DatalogDmRecordV1
    {
        /// <summary>
        /// Holds the stored count plus one, as set by FromByteArray; for example, a raw slot value
        /// of 0 becomes 1.
        /// </summary>
        public uint userLogEventCount;
        /// <summary>
        /// Private, so it reaches the outputs only through WriteLogData and WriteLogDataXls, which
        /// print its description text instead of its enum name.
        /// </summary>
        logFiles_event_e logEvent;
        public locateView_e locateView;
        public barGraphMode_e barGraphMode;
        public uint frequencyHz;
        detectorMode_e detectorMode;
        filterBandwidth_e bandwidth;
        directionMethod_e directionMethod;
        locateAngleCompType_e angleCompensation;
        /// <summary>
        /// Raw status word kept after decoding; loTrack, faultFind, narrowbandOverride, sisReject
        /// and autoGainSwitch are its bits 0x01, 0x02, 0x04, 0x08 and 0x10.
        /// </summary>
        uint frequencyStatus;
        bool loTrack;
        bool faultFind;
        bool narrowbandOverride;
        bool sisReject;
        bool autoGainSwitch;
        /// <summary>
        /// Raw status word whose bits 0x01, 0x02 and 0x04 become depthNoisy, depthOverRange and
        /// centrelineError.
        /// </summary>
        uint depthStatus;
        bool depthNoisy;
        bool depthOverRange;
        bool centrelineError;
        /// <summary>
        /// Comes from its own 4-byte slot, not from a bit of depthStatus.
        /// </summary>
        bool dmFootAttached;
        /// <summary>
        /// Length fields are stored in metres and converted to the caller's units only when written
        /// to CSV or cells; MakePBLog copies them unconverted.
        /// </summary>
        public float depthMetres;
        float offsetMetres;
        public float currentAmperes;
        public float dmCurrent;
        public direction_e dmDirection;
        public dmFrequency_e dmFrequency;
        public float dmDistanceTotal;
        public float dmDistanceDelta;
        /// <summary>
        /// Angles stay in radians in every output; none of them passes through a unit conversion.
        /// </summary>
        float pitchRadians;
        float rollRadians;
        float compassRadians;
        public direction_e direction;
        /// <summary>
        /// Signed, so negative gains survive decoding and are printed with a minus sign.
        /// </summary>
        int gainDecibel;
        float barGraphPercent;
        uint batteryPercent;
        float vectorSeparationMetres;

        /// <summary>
        /// Takes the record by value and builds a new PbDM with a fresh nested Dm. Enum fields go
        /// through the ConvertPb mapping functions, while flags, floats and counts are copied
        /// directly.
        /// </summary>
        public static PbDM MakePBLog(DatalogDmRecordV1 v1, DatalogHeader header)
        {
            PbDM pblog = new PbDM();
            pblog.dm = new PbDM.Dm();
            // Multiplies the header's timeDate by 1000, so a timeDate of 5 gives 5000. Every
            // record decoded under the same header therefore gets the same Created value.
            pblog.Created = header.timeDate * 1000;                // V1 dm records do not have time offset
            pblog.LogNumber = v1.userLogEventCount;
            // The log type is fixed for every record passed in, whatever the record's own
            // contents.
            pblog.LogType = PbHeader.LogType.LogVloc3Dm;
            pblog.dm.View = ConvertPb.locateViewToPb(v1.locateView);
            pblog.dm.BargraphMode = ConvertPb.barGraphModeToPb(v1.barGraphMode);
            pblog.dm.FrequencyHz = v1.frequencyHz;
            pblog.dm.DetectorMode = ConvertPb.detectorModeToPb(v1.detectorMode);
            pblog.dm.FilterBandwidth = ConvertPb.filterBandwidthToPb(v1.bandwidth);
            pblog.dm.DirectionMethod = ConvertPb.directionMethodToPb(v1.directionMethod);
            pblog.dm.AngleCompensation = ConvertPb.angleCompensationToPb(v1.angleCompensation);
            // Flag fields are copied as already decoded by FromByteArray, so a record built by
            // hand with default values gives false for each of them.
            pblog.dm.freqLOtracking = v1.loTrack;
            pblog.dm.FreqFaultFind = v1.faultFind;
            pblog.dm.FreqAutoHardwareGain = v1.autoGainSwitch;
            pblog.dm.DepthNoisy = v1.depthNoisy;
            pblog.dm.DepthOverRange = v1.depthOverRange;
            pblog.dm.DepthCentrelineError = v1.centrelineError;
            pblog.dm.DmFootAttached = v1.dmFootAttached;
            // Metre values go across unchanged; any unit conversion is left to the reader of the
            // message.
            pblog.dm.DepthMetres = v1.depthMetres;
            pblog.dm.OffsetMetres = v1.offsetMetres;
            pblog.dm.CurrentAmperes = v1.currentAmperes;
            pblog.dm.DmCurrentAmperes = v1.dmCurrent;
            pblog.dm.DmDirection = ConvertPb.directionToPb(v1.dmDirection);
            pblog.dm.DmFrequency = ConvertPb.dmFrequencyToPb(v1.dmFrequency);
            pblog.dm.DistanceTotalMetres = v1.dmDistanceTotal;
            pblog.dm.DistanceDeltaMetres = v1.dmDistanceDelta;
            pblog.dm.PitchRadians = v1.pitchRadians;
            pblog.dm.RollRadians = v1.rollRadians;
            pblog.dm.CompassRadians = v1.compassRadians;
            pblog.dm.Direction = ConvertPb.directionToPb(v1.direction);
            pblog.dm.GainDecibel = v1.gainDecibel;
            pblog.dm.BargraphPercent = v1.barGraphPercent;
            pblog.dm.BatteryPercent = v1.batteryPercent;
            pblog.dm.VectorSeparationMetres = v1.vectorSeparationMetres;
            return pblog;
        }

        /// <summary>
        /// Peek user event count value at index.
        /// </summary>
        /// <param name="ba"></param>
        /// <param name="index"></param>
        /// <returns></returns>
        public static uint PeekEventCount(byte[] ba, int index = 0)
        {
            int bytePos;
            int size = DatalogHeaderSize.Size;
            // Reads the first body slot, the same slot FromByteArray uses, and adds one in the
            // same way, so the peeked value equals the decoded userLogEventCount. ba must hold at
            // least index + DatalogHeaderSize.Size + 4 bytes, or BitConverter throws.
            bytePos = index + size;
            return BitConverter.ToUInt32(ba, bytePos) + 1;
        }

        /// <summary>
        /// Peek event type value
        /// </summary>
        /// <param name="ba"></param>
        /// <param name="index"></param>
        /// <returns></returns>
        public static logFiles_event_e PeekEventType(byte[] ba, int index = 0)
        {
            int bytePos;
            int size = DatalogHeaderSize.Size;
            // Adding 4 skips the event-count slot. The enum cast does no range check, so an
            // undefined value comes back as a numeric enum instead of failing.
            bytePos = index + size + 4;
            uint val = BitConverter.ToUInt32(ba, bytePos);
            return (logFiles_event_e)val;
        }

        /// <summary>
        /// Convert array of bytes to struct
        /// </summary>
        /// <param name="ba"></param>
        /// <param name="index"></param>
        /// <returns></returns>
        public static DatalogDmRecordV1 FromByteArray(byte[] ba, int index = 0)
        {
            // Starts from a default struct; every field is assigned below before it is returned.
            DatalogDmRecordV1 drec = new DatalogDmRecordV1();

            int bytePos;
            int size = DatalogHeaderSize.Size;
            // index points at the start of the whole record, header included, so the body begins
            // DatalogHeaderSize.Size bytes later.
            bytePos = index + size;
            // BitConverter reads in the platform's byte order. Each slot is 4 bytes and 28 slots
            // follow, so the body spans 112 bytes, and ba needs index + DatalogHeaderSize.Size +
            // 112 bytes or a read throws.
            drec.userLogEventCount = BitConverter.ToUInt32(ba, bytePos) + 1;
            bytePos += 4;
            // Enum casts here and below accept any 32-bit value unchecked, so a value outside the
            // enum later prints as a number through ToString.
            drec.logEvent = (logFiles_event_e)BitConverter.ToUInt32(ba, bytePos);
            bytePos += 4;
            drec.locateView = (locateView_e)BitConverter.ToUInt32(ba, bytePos);
            bytePos += 4;
            drec.barGraphMode = (barGraphMode_e)BitConverter.ToUInt32(ba, bytePos);
            bytePos += 4;
            drec.frequencyHz = BitConverter.ToUInt32(ba, bytePos);
            bytePos += 4;
            drec.detectorMode = (detectorMode_e)BitConverter.ToUInt32(ba, bytePos);
            bytePos += 4;
            drec.bandwidth = (filterBandwidth_e)BitConverter.ToUInt32(ba, bytePos);
            bytePos += 4;
            drec.directionMethod = (directionMethod_e)BitConverter.ToUInt32(ba, bytePos);
            bytePos += 4;
            drec.angleCompensation = (locateAngleCompType_e)BitConverter.ToUInt32(ba, bytePos);
            bytePos += 4;
            drec.frequencyStatus = BitConverter.ToUInt32(ba, bytePos);
            bytePos += 4;
            // Each flag tests one bit of the status word; for example, 0x13 sets loTrack,
            // faultFind and autoGainSwitch, and leaves narrowbandOverride and sisReject false.
            drec.loTrack = ((drec.frequencyStatus & 0x01U) == 0x01);
            drec.faultFind = ((drec.frequencyStatus & 0x02U) == 0x02);
            drec.narrowbandOverride = ((drec.frequencyStatus & 0x04U) == 0x04);
            drec.sisReject = ((drec.frequencyStatus & 0x08U) == 0x08);
            drec.autoGainSwitch = ((drec.frequencyStatus & 0x10U) == 0x10);
            // Read at body offset 40, directly after frequencyStatus; its three low bits become
            // the depth flags.
            drec.depthStatus = BitConverter.ToUInt32(ba, bytePos);
            bytePos += 4;
            drec.depthNoisy = ((drec.depthStatus & 0x01U) == 0x01);
            drec.depthOverRange = ((drec.depthStatus & 0x02U) == 0x02);
            drec.centrelineError = ((drec.depthStatus & 0x04U) == 0x04);
            // ToBoolean reads only the first byte of this 4-byte slot and gives true for any
            // nonzero byte; the advance of 4 then skips the other three bytes.
            drec.dmFootAttached = BitConverter.ToBoolean(ba, bytePos);
            bytePos += 4;
            // From here the slots alternate between 4-byte IEEE single floats and enum or integer
            // words. Their order has to match the writer's layout exactly, since a single
            // misplaced advance shifts every later field.
            drec.depthMetres = BitConverter.ToSingle(ba, bytePos);
            bytePos += 4;
            drec.offsetMetres = BitConverter.ToSingle(ba, bytePos);
            bytePos += 4;
            drec.currentAmperes = BitConverter.ToSingle(ba, bytePos);
            bytePos += 4;
            drec.dmCurrent = BitConverter.ToSingle(ba, bytePos);
            bytePos += 4;
            drec.dmDirection = (direction_e)BitConverter.ToUInt32(ba, bytePos);
            bytePos += 4;
            drec.dmFrequency = (dmFrequency_e)BitConverter.ToUInt32(ba, bytePos);
            bytePos += 4;
            drec.dmDistanceTotal = BitConverter.ToSingle(ba, bytePos);
            bytePos += 4;
            drec.dmDistanceDelta = BitConverter.ToSingle(ba, bytePos);
            bytePos += 4;
            drec.pitchRadians = BitConverter.ToSingle(ba, bytePos);
            bytePos += 4;
            drec.rollRadians = BitConverter.ToSingle(ba, bytePos);
            bytePos += 4;
            drec.compassRadians = BitConverter.ToSingle(ba, bytePos);
            bytePos += 4;
            drec.direction = (direction_e)BitConverter.ToUInt32(ba, bytePos);
            bytePos += 4;
            // Read as signed, unlike the unsigned enum and count slots around it.
            drec.gainDecibel = BitConverter.ToInt32(ba, bytePos);
            bytePos += 4;
            // In some cases dm barGraphPercent can be too large. Clamp it here before ToInt() is called in DatalogPollAndRecord()
            drec.barGraphPercent = Maths.Clamp(BitConverter.ToSingle(ba, bytePos), 0.0f, 100.0f);
            bytePos += 4;
            // Unsigned, so no negative battery value can be represented.
            drec.batteryPercent = BitConverter.ToUInt32(ba, bytePos);
            bytePos += 4;
            // Last slot, at body offset 108; the advance below leaves bytePos at the end of the
            // 112-byte body.
            drec.vectorSeparationMetres = BitConverter.ToSingle(ba, bytePos);
            bytePos += 4;

            return drec;
        }

        /// <summary>
        /// Write log data to csv
        /// </summary>
        /// <param name="csv"></param>
        /// <param name="units"></param>
        public void WriteLogData(CsvHelper.CsvWriter csv, DatalogDistanceUnits units)
        {
            // The en-us culture fixes '.' as the decimal separator for numeric fields whatever the
            // thread culture is, which keeps the numbers readable and keeps them apart from the
            // comma delimiter. Enums and bools use plain ToString, giving names such as "True".
            System.Globalization.CultureInfo ci = new System.Globalization.CultureInfo("en-us", true);

            // Each WriteField adds one field to the current CSV record. This method never ends the
            // row, so the caller has to finish the record after the 34 fields.
            csv.WriteField(userLogEventCount.ToString(ci));
            // The event is written through its description lookup, not its enum name as the other
            // enum columns are.
            csv.WriteField(EnumDescription.GetDescription(logEvent));
            csv.WriteField(locateView.ToString());
            csv.WriteField(barGraphMode.ToString());
            csv.WriteField(frequencyHz.ToString(ci));
            csv.WriteField(detectorMode.ToString());
            csv.WriteField(bandwidth.ToString());
            csv.WriteField(directionMethod.ToString());
            csv.WriteField(angleCompensation.ToString());
            csv.WriteField(loTrack.ToString());
            csv.WriteField(faultFind.ToString());
            csv.WriteField(narrowbandOverride.ToString());
            csv.WriteField(sisReject.ToString());
            csv.WriteField(autoGainSwitch.ToString());
            csv.WriteField(depthNoisy.ToString());
            csv.WriteField(depthOverRange.ToString());
            csv.WriteField(centrelineError.ToString());
            csv.WriteField(dmFootAttached.ToString());
            // Only depth, offset, total distance, incremental distance and vector separation pass
            // through convertLength; the other numeric columns are written raw.
            csv.WriteField((Displacement.convertLength(depthMetres, units)).ToString(ci));
            csv.WriteField((Displacement.convertLength(offsetMetres, units)).ToString(ci));
            csv.WriteField(currentAmperes.ToString(ci));
            csv.WriteField(dmCurrent.ToString(ci));
            csv.WriteField(dmDirection.ToString());
            // DM frequency is printed through a helper in DefectMapperLog, not through the enum's
            // own ToString.
            csv.WriteField(DefectMapperLog.getDmFrequencyString(dmFrequency));
            csv.WriteField((Displacement.convertLength(dmDistanceTotal, units)).ToString(ci));
            csv.WriteField((Displacement.convertLength(dmDistanceDelta, units)).ToString(ci));
            csv.WriteField(pitchRadians.ToString(ci));
            csv.WriteField(rollRadians.ToString(ci));
            csv.WriteField(compassRadians.ToString(ci));
            csv.WriteField(direction.ToString());
            csv.WriteField(gainDecibel.ToString(ci));
            // Already bounded to 0 to 100 by FromByteArray, so this column stays inside that range
            // for decoded records.
            csv.WriteField(barGraphPercent.ToString(ci));
            csv.WriteField(batteryPercent.ToString(ci));
            csv.WriteField((Displacement.convertLength(vectorSeparationMetres, units)).ToString(ci));
        }

        /// <summary>
        /// Write log data to xls
        /// </summary>
        /// <param name="units"></param>
        /// <returns></returns>
        public IList<Cell> WriteLogDataXls(DatalogDistanceUnits units)
        {
            // Builds the same 34 values as WriteLogData, in the same order, as OpenXML cells.
            // Numeric values get CellValues.Number and names or flags get CellValues.String.
            List<Cell> cells = new List<Cell>();
            // Number cells still hold text, so the invariant '.' decimal separator is what lets a
            // spreadsheet parse them as numbers.
            System.Globalization.CultureInfo ci = new System.Globalization.CultureInfo("en-us", true);

            cells.Add(new Cell(){
                CellValue = new CellValue(userLogEventCount.ToString(ci)),
                DataType = new EnumValue<CellValues>(CellValues.Number)});
            cells.Add(new Cell(){
                CellValue = new CellValue(EnumDescription.GetDescription(logEvent)),
                DataType = new EnumValue<CellValues>(CellValues.String)});
            cells.Add(new Cell(){
                CellValue = new CellValue(locateView.ToString()),
                DataType = new EnumValue<CellValues>(CellValues.String)});
            cells.Add(new Cell(){
                CellValue = new CellValue(barGraphMode.ToString()),
                DataType = new EnumValue<CellValues>(CellValues.String)});
            cells.Add(new Cell(){
                CellValue = new CellValue(frequencyHz.ToString(ci)),
                DataType = new EnumValue<CellValues>(CellValues.Number)});
            cells.Add(new Cell(){
                CellValue = new CellValue(detectorMode.ToString()),
                DataType = new EnumValue<CellValues>(CellValues.String)});
            cells.Add(new Cell(){
                CellValue = new CellValue(bandwidth.ToString()),
                DataType = new EnumValue<CellValues>(CellValues.String)});
            cells.Add(new Cell(){
                CellValue = new CellValue(directionMethod.ToString()),
                DataType = new EnumValue<CellValues>(CellValues.String)});
            cells.Add(new Cell(){
                CellValue = new CellValue(angleCompensation.ToString()),
                DataType = new EnumValue<CellValues>(CellValues.String)});
            // Flags are stored as String cells holding "True" or "False", not as spreadsheet
            // boolean cells.
            cells.Add(new Cell(){
                CellValue = new CellValue(loTrack.ToString()),
                DataType = new EnumValue<CellValues>(CellValues.String)});
            cells.Add(new Cell(){
                CellValue = new CellValue(faultFind.ToString()),
                DataType = new EnumValue<CellValues>(CellValues.String)});
            cells.Add(new Cell(){
                CellValue = new CellValue(narrowbandOverride.ToString()),
                DataType = new EnumValue<CellValues>(CellValues.String)});
            cells.Add(new Cell(){
                CellValue = new CellValue(sisReject.ToString()),
                DataType = new EnumValue<CellValues>(CellValues.String)});
            cells.Add(new Cell(){
                CellValue = new CellValue(autoGainSwitch.ToString()),
                DataType = new EnumValue<CellValues>(CellValues.String)});
            cells.Add(new Cell(){
                CellValue = new CellValue(depthNoisy.ToString()),
                DataType = new EnumValue<CellValues>(CellValues.String)});
            cells.Add(new Cell(){
                CellValue = new CellValue(depthOverRange.ToString()),
                DataType = new EnumValue<CellValues>(CellValues.String)});
            cells.Add(new Cell(){
                CellValue = new CellValue(centrelineError.ToString()),
                DataType = new EnumValue<CellValues>(CellValues.String)});
            cells.Add(new Cell(){
                CellValue = new CellValue(dmFootAttached.ToString()),
                DataType = new EnumValue<CellValues>(CellValues.String)});
            // Unit conversion matches the CSV path, so both exports give the same length values
            // for the same units.
            cells.Add(new Cell(){
                CellValue = new CellValue((Displacement.convertLength(depthMetres, units)).ToString(ci)),
                DataType = new EnumValue<CellValues>(CellValues.Number)});
            cells.Add(new Cell(){
                CellValue = new CellValue((Displacement.convertLength(offsetMetres, units)).ToString(ci)),
                DataType = new EnumValue<CellValues>(CellValues.Number)});
            cells.Add(new Cell(){
                CellValue = new CellValue(currentAmperes.ToString(ci)),
                DataType = new EnumValue<CellValues>(CellValues.Number)});
            cells.Add(new Cell(){
                CellValue = new CellValue(dmCurrent.ToString(ci)),
                DataType = new EnumValue<CellValues>(CellValues.Number)});
            cells.Add(new Cell(){
                CellValue = new CellValue(dmDirection.ToString()),
                DataType = new EnumValue<CellValues>(CellValues.String)});
            cells.Add(new Cell(){
                CellValue = new CellValue(DefectMapperLog.getDmFrequencyString(dmFrequency)),
                DataType = new EnumValue<CellValues>(CellValues.String)});
            cells.Add(new Cell(){
                CellValue = new CellValue((Displacement.convertLength(dmDistanceTotal, units)).ToString(ci)),
                DataType = new EnumValue<CellValues>(CellValues.Number)});
            cells.Add(new Cell(){
                CellValue = new CellValue((Displacement.convertLength(dmDistanceDelta, units)).ToString(ci)),
                DataType = new EnumValue<CellValues>(CellValues.Number)});
            cells.Add(new Cell(){
                CellValue = new CellValue(pitchRadians.ToString(ci)),
                DataType = new EnumValue<CellValues>(CellValues.Number)});
            cells.Add(new Cell(){
                CellValue = new CellValue(rollRadians.ToString(ci)),
                DataType = new EnumValue<CellValues>(CellValues.Number)});
            cells.Add(new Cell(){
                CellValue = new CellValue(compassRadians.ToString(ci)),
                DataType = new EnumValue<CellValues>(CellValues.Number)});
            cells.Add(new Cell(){
                CellValue = new CellValue(direction.ToString()),
                DataType = new EnumValue<CellValues>(CellValues.String)});
            cells.Add(new Cell(){
                CellValue = new CellValue(gainDecibel.ToString(ci)),
                DataType = new EnumValue<CellValues>(CellValues.Number)});
            cells.Add(new Cell(){
                CellValue = new CellValue(barGraphPercent.ToString(ci)),
                DataType = new EnumValue<CellValues>(CellValues.Number)});
            cells.Add(new Cell(){
                CellValue = new CellValue(batteryPercent.ToString(ci)),
                DataType = new EnumValue<CellValues>(CellValues.Number)});
            cells.Add(new Cell(){
                CellValue = new CellValue((Displacement.convertLength(vectorSeparationMetres, units)).ToString(ci)),
                DataType = new EnumValue<CellValues>(CellValues.Number)});
            // The cells carry no cell references; the caller decides their row and column
            // positions.
            return cells;
        }

        /// <summary>
        /// Uses no instance fields and only inserts the units label into five length headings. The
        /// label is separate from the DatalogDistanceUnits passed to WriteLogData, so the caller
        /// has to keep the two consistent.
        /// </summary>
        public string GetHeaderText(string units)
        {
            // Builds one comma-joined line of 34 names in WriteLogData's column order; for
            // example, units "m" gives "Depth(m),Offset(m)" in the middle.
            var s = "Event Count,Event,"
                + "Locate View,Bargraph Mode,Freq,Detector Mode,Bandwidth,Direction Method,Angle Compensation,"
                + "LO Track,Fault Find,NarrowBand Override,SiS Reject,Auto Gain Switch,"
                + "Depth Noisy,Depth Over Range,Centreline Error,Foot Attached,"
                + string.Format("Depth({0}),Offset({0}),", units)
                + "Current(A),DM Current(A),DM Direction,DM Frequency,"
                + string.Format("Total Distance({0}),Incremental Distance({0}),", units)
                + "Pitch(Rads),Roll(Rads),Compass(Rads),"
                + "Direction,Gain(dB),Bargraph(%),Battery(%),"
                + string.Format("Vector Separation({0})", units);
            return s;
        }

        /// <summary>
        /// Produces the same 34 headings as GetHeaderText, each as a String cell, in the column
        /// order of WriteLogDataXls.
        /// </summary>
        public IList<Cell> GetHeaderXls(string units)
        {
            List<Cell> cells = new List<Cell>();

            cells.Add(new Cell(){
                CellValue = new CellValue("Event Count"),
                DataType = new EnumValue<CellValues>(CellValues.String)});
            cells.Add(new Cell(){
                CellValue = new CellValue("Event"),
                DataType = new EnumValue<CellValues>(CellValues.String)});
            cells.Add(new Cell(){
                CellValue = new CellValue("Locate View"),
                DataType = new EnumValue<CellValues>(CellValues.String)});
            cells.Add(new Cell(){
                CellValue = new CellValue("Bargraph Mode"),
                DataType = new EnumValue<CellValues>(CellValues.String)});
            cells.Add(new Cell(){
                CellValue = new CellValue("Freq"),
                DataType = new EnumValue<CellValues>(CellValues.String)});
            cells.Add(new Cell(){
                CellValue = new CellValue("Detector Mode"),
                DataType = new EnumValue<CellValues>(CellValues.String)});
            cells.Add(new Cell(){
                CellValue = new CellValue("Bandwidth"),
                DataType = new EnumValue<CellValues>(CellValues.String)});
            cells.Add(new Cell(){
                CellValue = new CellValue("Direction Method"),
                DataType = new EnumValue<CellValues>(CellValues.String)});
            cells.Add(new Cell(){
                CellValue = new CellValue("Angle Compensation"),
                DataType = new EnumValue<CellValues>(CellValues.String)});
            cells.Add(new Cell(){
                CellValue = new CellValue("LO Track"),
                DataType = new EnumValue<CellValues>(CellValues.String)});
            cells.Add(new Cell(){
                CellValue = new CellValue("Fault Find"),
                DataType = new EnumValue<CellValues>(CellValues.String)});
            cells.Add(new Cell(){
                CellValue = new CellValue("NarrowBand Override"),
                DataType = new EnumValue<CellValues>(CellValues.String)});
            cells.Add(new Cell(){
                CellValue = new CellValue("SiS Reject"),
                DataType = new EnumValue<CellValues>(CellValues.String)});
            cells.Add(new Cell(){
                CellValue = new CellValue("Auto Gain Switch"),
                DataType = new EnumValue<CellValues>(CellValues.String)});
            cells.Add(new Cell(){
                CellValue = new CellValue("Depth Noisy"),
                DataType = new EnumValue<CellValues>(CellValues.String)});
            cells.Add(new Cell(){
                CellValue = new CellValue("Depth Over Range"),
                DataType = new EnumValue<CellValues>(CellValues.String)});
            cells.Add(new Cell(){
                CellValue = new CellValue("Centreline Error"),
                DataType = new EnumValue<CellValues>(CellValues.String)});
            cells.Add(new Cell(){
                CellValue = new CellValue("Foot Attached"),
                DataType = new EnumValue<CellValues>(CellValues.String)});
            // The units label is formatted into the heading the same way as in GetHeaderText, so
            // the text and spreadsheet headers stay identical.
            cells.Add(new Cell(){
                CellValue = new CellValue(string.Format("Depth({0})", units)),
                DataType = new EnumValue<CellValues>(CellValues.String)});
            cells.Add(new Cell(){
                CellValue = new CellValue(string.Format("Offset({0})", units)),
                DataType = new EnumValue<CellValues>(CellValues.String)});
            cells.Add(new Cell(){
                CellValue = new CellValue("Current(A)"),
                DataType = new EnumValue<CellValues>(CellValues.String)});
            cells.Add(new Cell(){
                CellValue = new CellValue("DM Current(A)"),
                DataType = new EnumValue<CellValues>(CellValues.String)});
            cells.Add(new Cell(){
                CellValue = new CellValue("DM Direction"),
                DataType = new EnumValue<CellValues>(CellValues.String)});
            cells.Add(new Cell(){
                CellValue = new CellValue("DM Frequency"),
                DataType = new EnumValue<CellValues>(CellValues.String)});
            cells.Add(new Cell(){
                CellValue = new CellValue(string.Format("Total Distance({0})", units)),
                DataType = new EnumValue<CellValues>(CellValues.String)});
            cells.Add(new Cell(){
                CellValue = new CellValue(string.Format("Incremental Distance({0})", units)),
                DataType = new EnumValue<CellValues>(CellValues.String)});
            cells.Add(new Cell(){
                CellValue = new CellValue("Pitch(Rads)"),
                DataType = new EnumValue<CellValues>(CellValues.String)});
            cells.Add(new Cell(){
                CellValue = new CellValue("Roll(Rads)"),
                DataType = new EnumValue<CellValues>(CellValues.String)});
            cells.Add(new Cell(){
                CellValue = new CellValue("Compass(Rads)"),
                DataType = new EnumValue<CellValues>(CellValues.String)});
            cells.Add(new Cell(){
                CellValue = new CellValue("Direction"),
                DataType = new EnumValue<CellValues>(CellValues.String)});
            cells.Add(new Cell(){
                CellValue = new CellValue("Gain(dB)"),
                DataType = new EnumValue<CellValues>(CellValues.String)});
            cells.Add(new Cell(){
                CellValue = new CellValue("Bargraph(%)"),
                DataType = new EnumValue<CellValues>(CellValues.String)});
            cells.Add(new Cell(){
                CellValue = new CellValue("Battery(%)"),
                DataType = new EnumValue<CellValues>(CellValues.String)});
            // Final heading, matching the final vector-separation cell added in WriteLogDataXls.
            cells.Add(new Cell(){
                CellValue = new CellValue(string.Format("Vector Separation({0})", units)),
                DataType = new EnumValue<CellValues>(CellValues.String)});

            // The count and order here have to match WriteLogDataXls, or the headings sit over the
            // wrong data columns.
            return cells;
        }
    }
}
