/*
 * Decodes one fixed-layout binary locate record that follows a datalog header, then converts it
 * into the program's other output forms: a LocateLog entry, a PbLog2 protobuf message, a CSV row
 * and a row of spreadsheet cells. FromByteArray fills every field, unpacking flag bools from two
 * status words, and the other methods only read those fields. The CSV and spreadsheet writers emit
 * 27 columns in the same order as GetHeaderText and GetHeaderXls, so a column added to one must be
 * added to all four. Lengths are converted to the chosen distance unit only in the CSV and
 * spreadsheet output.
 */
using DocumentFormat.OpenXml.Spreadsheet;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using CsvHelper;
using DocumentFormat.OpenXml;
using MyLocator3;

namespace dorriFen
{
    //! @brief Locate logging record, version 1
    //!
    //! This is the second version of the logging record, extending the previous record
    //! to include the battery percentage at the time of the record, and the vector
    //! separation used to calculate where the incorrect target should be
    //!
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct DatalogLocateRecordV1
    {
        /// <summary>
        /// FromByteArray reads each value at an explicit offset rather than through this struct's
        /// layout, so the order and packing here do not define the input format, and the bools
        /// below occupy no input bytes of their own.
        /// </summary>
        public locateView_e locateView;
        public barGraphMode_e barGraphMode;
        locateTarget_e locateTarget;
        public uint frequencyHz;
        detectorMode_e detectorMode;
        filterBandwidth_e bandwidth;
        directionMethod_e directionMethod;
        locateAngleCompType_e angleCompensation;
        /// <summary>
        /// Raw frequency status word; its low five bits (masks 1, 2, 4, 8, 16) are unpacked into
        /// the five bools that follow, and any higher bits survive only here.
        /// </summary>
        uint frequencyStatus;
        bool loTrack;
        bool faultFind;
        bool narrowbandOverride;
        bool sisReject;
        bool autoGainSwitch;
        /// <summary>
        /// Raw depth status word; its low three bits (masks 1, 2, 4) give the three depth flags
        /// that follow.
        /// </summary>
        uint depthStatus;
        bool depthNoisy;
        bool depthOverRange;
        bool centrelineError;
        public float depthMetres;
        float offsetMetres;
        public float currentAmperes;
        float pitchRadians;
        float rollRadians;
        float compassRadians;
        public direction_e direction;
        int gainDecibel;
        /// <summary>
        /// FromByteArray clamps this value to the range 0 to 100 when it reads it.
        /// </summary>
        float barGraphPercent;
        uint batteryPercent;
        float vectorSeparationMetres;

        /// <summary>
        /// Copies a subset of the record into the caller's log through the ref parameter, so the
        /// caller sees every assignment; LocateLog fields not assigned here keep whatever values
        /// the caller had. Depth, offset and vector separation stay in metres here, with no unit
        /// conversion.
        /// </summary>
        public static void MakeOutputLog(ref LocateLog log, DatalogLocateRecordV1 v1, DatalogHeader header, bool timeIsUTC)
        {
            // The log number comes from the header, while the count, event, utility and survey are
            // fixed values, not taken from the record.
            log.logRefNumber = header.logNumber;
            log.logCount = 0;
            log.logEvent = logFiles_event_e.User_Log;

            log.locateView = v1.locateView;
            log.bargraphMode = v1.barGraphMode;
            log.depthMetres = v1.depthMetres;
            log.currentAmperes = v1.currentAmperes;
            log.direction = v1.direction;
            log.frequencyHz = v1.frequencyHz;
            // The timestamp comes only from the header; timeIsUTC is passed through to decide how
            // the header time is interpreted.
            log.locatorDateTime = header.GetHeaderDateTime(timeIsUTC);
            log.batteryPercent = v1.batteryPercent;
            log.compassRadians = v1.compassRadians;
            log.vectorSeparationMetres = v1.vectorSeparationMetres;
            log.offsetMetres = v1.offsetMetres;
            log.pitchRadians = v1.pitchRadians;
            log.rollRadians = v1.rollRadians;
            log.utility = logFiles_utility_e.Unknown;			// for now
            log.survey = 0;
            log.barGraphPercent = v1.barGraphPercent;
            log.gainDecibel = v1.gainDecibel;
        }

        /// <summary>
        /// Builds a new protobuf log from the record, with enum fields mapped through ConvertPb.
        /// The creation time and log type come from the header and a fixed constant.
        /// </summary>
        public static PbLog2 MakePBLog(DatalogLocateRecordV1 v1, DatalogHeader header)
        {
            PbLog2 protobufLog = new PbLog2();

            // Of the five frequency flags, only loTrack, faultFind and autoGainSwitch are copied
            // into this message; narrowbandOverride and sisReject are not set here.
            protobufLog.locate = new PbLog2.Locate
            {
                View = ConvertPb.locateViewToPb(v1.locateView),
                BargraphMode = ConvertPb.barGraphModeToPb(v1.barGraphMode),
                Target = ConvertPb.locateTargetToPb(v1.locateTarget),
                FrequencyHz = v1.frequencyHz,
                DetectorMode = ConvertPb.detectorModeToPb(v1.detectorMode),
                FilterBandwidth = ConvertPb.filterBandwidthToPb(v1.bandwidth),
                DirectionMethod = ConvertPb.directionMethodToPb(v1.directionMethod),
                AngleCompensation = ConvertPb.angleCompensationToPb(v1.angleCompensation),
                freqLOtracking = v1.loTrack,
                FreqFaultFind = v1.faultFind,
                FreqAutoHardwareGain = v1.autoGainSwitch,
                DepthNoisy = v1.depthNoisy,
                DepthOverRange = v1.depthOverRange,
                DepthCentrelineError = v1.centrelineError,
                DepthMetres = v1.depthMetres,
                OffsetMetres = v1.offsetMetres,
                CurrentAmperes = v1.currentAmperes,
                PitchRadians = v1.pitchRadians,
                RollRadians = v1.rollRadians,
                CompassRadians = v1.compassRadians,
                Direction = ConvertPb.directionToPb(v1.direction),
                GainDecibel = v1.gainDecibel,
                BargraphPercent = v1.barGraphPercent,
                BatteryPercent = v1.batteryPercent,
                VectorSeparationMetres = v1.vectorSeparationMetres,
            };

            // The header time is multiplied by 1000 before storing, so a header timeDate of 1500
            // becomes 1500000.
            protobufLog.Created = header.timeDate * 1000;
            protobufLog.LogType = PbHeader.LogType.LogVloc3LocateMk2;

            return protobufLog;
        }

        //!  Builds a new datalog v1 record from a byte array of data
        public static DatalogLocateRecordV1 FromByteArray(byte[] ba, Int32 index = 0)
        {
            // Reads 21 consecutive 4-byte values (84 bytes) starting just past the header. The
            // array must hold at least index plus the header size plus 84 bytes, or BitConverter
            // throws. Values are read in the machine's byte order.
            DatalogLocateRecordV1 record = new DatalogLocateRecordV1();

            // The index points at the start of the header, not the record body, so the header size
            // is skipped first.
            Int32 ndx = DatalogHeaderSize.Size + index;
            // Enum casts do not check the value, so an unknown number is kept as an unnamed enum
            // value and later prints as its number.
            record.locateView = (locateView_e)BitConverter.ToUInt32(ba, ndx); ; ndx += 4;
            record.barGraphMode = (barGraphMode_e)BitConverter.ToUInt32(ba, ndx); ndx += 4;
            record.locateTarget = (locateTarget_e)BitConverter.ToUInt32(ba, ndx); ndx += 4;
            record.frequencyHz = BitConverter.ToUInt32(ba, ndx); ndx += 4;
            record.detectorMode = (detectorMode_e)BitConverter.ToUInt32(ba, ndx); ndx += 4;
            record.bandwidth = (filterBandwidth_e)BitConverter.ToUInt32(ba, ndx); ndx += 4;
            record.directionMethod = (directionMethod_e)BitConverter.ToUInt32(ba, ndx); ndx += 4;
            record.angleCompensation = (locateAngleCompType_e)BitConverter.ToUInt32(ba, ndx); ndx += 4;
            record.frequencyStatus = BitConverter.ToUInt32(ba, ndx); ndx += 4;
            // For example, a status of 19 (binary 10011) sets loTrack, faultFind and
            // autoGainSwitch, and leaves narrowbandOverride and sisReject false.
            record.loTrack = (record.frequencyStatus & 1u) == 1u;
            record.faultFind = (record.frequencyStatus & 2u) == 2u;
            record.narrowbandOverride = (record.frequencyStatus & 4u) == 4u;
            record.sisReject = (record.frequencyStatus & 8u) == 8u;
            record.autoGainSwitch = (record.frequencyStatus & 16u) == 16u;
            record.depthStatus = BitConverter.ToUInt32(ba, ndx); ndx += 4;
            // A depth status of 5 (binary 101) sets depthNoisy and centrelineError but not
            // depthOverRange.
            record.depthNoisy = (record.depthStatus & 1u) == 1u;
            record.depthOverRange = (record.depthStatus & 2u) == 2u;
            record.centrelineError = (record.depthStatus & 4u) == 4u;
            record.depthMetres = BitConverter.ToSingle(ba, ndx); ndx += 4;
            record.offsetMetres = BitConverter.ToSingle(ba, ndx); ndx += 4;
            record.currentAmperes = BitConverter.ToSingle(ba, ndx); ndx += 4;
            record.pitchRadians = BitConverter.ToSingle(ba, ndx); ndx += 4;
            record.rollRadians = BitConverter.ToSingle(ba, ndx); ndx += 4;
            record.compassRadians = BitConverter.ToSingle(ba, ndx); ndx += 4;
            record.direction = (direction_e)BitConverter.ToUInt32(ba, ndx); ndx += 4;
            record.gainDecibel = BitConverter.ToInt32(ba, ndx); ndx += 4;
            // The stored value is clamped, so a raw reading of 120 is stored as 100 and a reading
            // of -3 as 0.
            record.barGraphPercent = Maths.Clamp(BitConverter.ToSingle(ba, ndx), 0f, 100f); ndx += 4;
            record.batteryPercent = BitConverter.ToUInt32(ba, ndx); ndx += 4;
            record.vectorSeparationMetres = BitConverter.ToSingle(ba, ndx); ndx += 4;

            return record;
        }

        /// <summary>
        /// Appends one CSV field per column to the current row, in the same order as GetHeaderText.
        /// The row is not ended here, so the caller can write other fields before or after it and
        /// must finish the record.
        /// </summary>
        public void WriteLogData(CsvWriter csv, DatalogDistanceUnits units)
        {
            // A fixed en-US culture makes numbers use a dot as the decimal separator whatever the
            // machine's culture, which keeps the fields parseable and prevents commas from
            // splitting fields.
            var culture = new CultureInfo("en-us", true);

            // Enums are written by name, and bools are written as True or False.
            csv.WriteField(locateView.ToString());
            csv.WriteField(barGraphMode.ToString());
            csv.WriteField(locateTarget.ToString());
            csv.WriteField(frequencyHz.ToString(culture));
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

            // Only depth, offset and vector separation are converted to the chosen unit. Current,
            // angles, gain and percentages are written as stored.
            csv.WriteField(Displacement.convertLength(depthMetres, units).ToString(culture));
            csv.WriteField(Displacement.convertLength(offsetMetres, units).ToString(culture));
            csv.WriteField(currentAmperes.ToString(culture));
            csv.WriteField(pitchRadians.ToString(culture));
            csv.WriteField(rollRadians.ToString(culture));
            csv.WriteField(compassRadians.ToString(culture));
            csv.WriteField(direction.ToString());
            csv.WriteField(gainDecibel.ToString(culture));
            csv.WriteField(barGraphPercent.ToString(culture));
            csv.WriteField(batteryPercent.ToString(culture));
            csv.WriteField(Displacement.convertLength(vectorSeparationMetres, units).ToString(culture));
        }

        /// <summary>
        /// Builds the same 27 columns as WriteLogData as OpenXML cells, in the same order as
        /// GetHeaderXls. The cells carry no cell reference, so the caller places them in a row.
        /// </summary>
        public IList<Cell> WriteLogDataXls(DatalogDistanceUnits units)
        {
            var cells = new List<Cell>();
            var culture = new CultureInfo("en-us", true);
            // Enum names and flags are stored as string cells, while measured values are stored as
            // number cells so the spreadsheet can calculate with them.
            cells.Add(new Cell() { CellValue = new CellValue(locateView.ToString()), DataType = new EnumValue<CellValues>(CellValues.String) });
            cells.Add(new Cell() { CellValue = new CellValue(barGraphMode.ToString()), DataType = new EnumValue<CellValues>(CellValues.String) });
            cells.Add(new Cell() { CellValue = new CellValue(locateTarget.ToString()), DataType = new EnumValue<CellValues>(CellValues.String) });
            // Number cells hold en-US formatted text, so the value has a dot as its decimal
            // separator as the spreadsheet format expects.
            cells.Add(new Cell() { CellValue = new CellValue(frequencyHz.ToString(culture)), DataType = new EnumValue<CellValues>(CellValues.Number) });
            cells.Add(new Cell() { CellValue = new CellValue(detectorMode.ToString()), DataType = new EnumValue<CellValues>(CellValues.String) });
            cells.Add(new Cell() { CellValue = new CellValue(bandwidth.ToString()), DataType = new EnumValue<CellValues>(CellValues.String) });
            cells.Add(new Cell() { CellValue = new CellValue(directionMethod.ToString()), DataType = new EnumValue<CellValues>(CellValues.String) });
            cells.Add(new Cell() { CellValue = new CellValue(angleCompensation.ToString()), DataType = new EnumValue<CellValues>(CellValues.String) });
            cells.Add(new Cell() { CellValue = new CellValue(loTrack.ToString()), DataType = new EnumValue<CellValues>(CellValues.String) });
            cells.Add(new Cell() { CellValue = new CellValue(faultFind.ToString()), DataType = new EnumValue<CellValues>(CellValues.String) });


            cells.Add(new Cell() { CellValue = new CellValue(narrowbandOverride.ToString()), DataType = new EnumValue<CellValues>(CellValues.String) });
            cells.Add(new Cell() { CellValue = new CellValue(sisReject.ToString()), DataType = new EnumValue<CellValues>(CellValues.String) });
            cells.Add(new Cell() { CellValue = new CellValue(autoGainSwitch.ToString()), DataType = new EnumValue<CellValues>(CellValues.String) });

            cells.Add(new Cell() { CellValue = new CellValue(depthNoisy.ToString()), DataType = new EnumValue<CellValues>(CellValues.String) });
            cells.Add(new Cell() { CellValue = new CellValue(depthOverRange.ToString()), DataType = new EnumValue<CellValues>(CellValues.String) });
            cells.Add(new Cell() { CellValue = new CellValue(centrelineError.ToString()), DataType = new EnumValue<CellValues>(CellValues.String) });


            // The length conversion matches the CSV writer, so both outputs show the same unit for
            // the same units argument.
            cells.Add(new Cell() { CellValue = new CellValue(Displacement.convertLength(depthMetres, units).ToString(culture)), DataType = new EnumValue<CellValues>(CellValues.Number) });
            cells.Add(new Cell() { CellValue = new CellValue(Displacement.convertLength(offsetMetres, units).ToString(culture)), DataType = new EnumValue<CellValues>(CellValues.Number) });
            cells.Add(new Cell() { CellValue = new CellValue(currentAmperes.ToString(culture)), DataType = new EnumValue<CellValues>(CellValues.Number) });
            cells.Add(new Cell() { CellValue = new CellValue(pitchRadians.ToString(culture)), DataType = new EnumValue<CellValues>(CellValues.Number) });
            cells.Add(new Cell() { CellValue = new CellValue(rollRadians.ToString(culture)), DataType = new EnumValue<CellValues>(CellValues.Number) });
            cells.Add(new Cell() { CellValue = new CellValue(compassRadians.ToString(culture)), DataType = new EnumValue<CellValues>(CellValues.Number) });
            cells.Add(new Cell() { CellValue = new CellValue(direction.ToString()), DataType = new EnumValue<CellValues>(CellValues.String) });
            cells.Add(new Cell() { CellValue = new CellValue(gainDecibel.ToString(culture)), DataType = new EnumValue<CellValues>(CellValues.Number) });
            cells.Add(new Cell() { CellValue = new CellValue(barGraphPercent.ToString(culture)), DataType = new EnumValue<CellValues>(CellValues.Number) });
            cells.Add(new Cell() { CellValue = new CellValue(batteryPercent.ToString(culture)), DataType = new EnumValue<CellValues>(CellValues.Number) });
            cells.Add(new Cell() { CellValue = new CellValue(Displacement.convertLength(vectorSeparationMetres, units).ToString(culture)), DataType = new EnumValue<CellValues>(CellValues.Number) });

            return cells;
        }

        /// <summary>
        /// Returns the CSV heading as a single comma-joined line matching WriteLogData's columns.
        /// The units text is only a label, so the caller must pass the label that matches the unit
        /// given to the data writers.
        /// </summary>
        public string GetHeaderText(string units)
        {
            return "Locate View,Bargraph Mode,Locate Target,Freq,Detector Mode,Bandwidth,Direction Method,Angle Compensation," +
                "LO Track,Fault Find,NarrowBand Override,SiS Reject,Auto Gain Switch," +
                "Depth Noisy,Depth Over Range,Centreline Error," +
                $"Depth({units}),Offset({units}),Current(A),Pitch(Rads),Roll(Rads),Compass(Rads)," +
                "Direction,Gain(dB),Bargraph(%),Battery(%)," +
                $"Vector Separation({units})";
        }

        /// <summary>
        /// Returns heading cells matching WriteLogDataXls column for column, all typed as strings.
        /// The units label goes into the depth, offset and vector separation headings.
        /// </summary>
        public IList<Cell> GetHeaderXls(uint type, string units)
        {
            var cells = new List<Cell>();
            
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

            // These three headings are the only ones that depend on units, matching the three
            // converted columns in the data writers.
            cells.Add(new Cell() { CellValue = new CellValue($"Depth({units})"), DataType = new EnumValue<CellValues>(CellValues.String) });
            cells.Add(new Cell() { CellValue = new CellValue($"Offset({units})"), DataType = new EnumValue<CellValues>(CellValues.String) });
            cells.Add(new Cell() { CellValue = new CellValue("Current(A)"), DataType = new EnumValue<CellValues>(CellValues.String) });
            cells.Add(new Cell() { CellValue = new CellValue("Pitch(Rads)"), DataType = new EnumValue<CellValues>(CellValues.String) });
            cells.Add(new Cell() { CellValue = new CellValue("Roll(Rads)"), DataType = new EnumValue<CellValues>(CellValues.String) });
            cells.Add(new Cell() { CellValue = new CellValue("Compass(Rads)"), DataType = new EnumValue<CellValues>(CellValues.String) });
            cells.Add(new Cell() { CellValue = new CellValue("Direction"), DataType = new EnumValue<CellValues>(CellValues.String) });
            cells.Add(new Cell() { CellValue = new CellValue("Gain(dB)"), DataType = new EnumValue<CellValues>(CellValues.String) });
            cells.Add(new Cell() { CellValue = new CellValue("Bargraph(%)"), DataType = new EnumValue<CellValues>(CellValues.String) });
            cells.Add(new Cell() { CellValue = new CellValue("Battery(%)"), DataType = new EnumValue<CellValues>(CellValues.String) });
            cells.Add(new Cell() { CellValue = new CellValue($"Vector Separation({units})"), DataType = new EnumValue<CellValues>(CellValues.String) });

            return cells;
        }
    }
}
