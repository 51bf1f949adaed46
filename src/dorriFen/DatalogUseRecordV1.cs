using CsvHelper;
using DocumentFormat.OpenXml.Spreadsheet;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.InteropServices;
using ProtoBuf.gen;
using MyLocator3;

namespace dorriFen
{

    /// <summary>
    /// Fields are decoded one at a time in FromByteArray, never by marshalling the whole struct,
    /// because the file gives every field a 4-byte slot (the 8-byte surveyTicks aside) while bools
    /// and the ushort here are smaller in memory.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct DatalogUseRecordV1
    {
        uint                    userLogEventCount;
        logFiles_event_e        logEvent;               // event type that caused the record
        uint                    survey;                 // User's survey number
        logFiles_utility_e      utility;                // User's utility type code
        uint                    surveyTimeDate;         // D-M-Y-H packed into 4 bytes
        long surveyTicks;               // Persistent time for the survey between instruments
        ushort milliseconds;
        locateView_e locateView;               // User selected view
        barGraphMode_e barGraphMode;            // User set bargraph mode
        locateTarget_e locateTarget;            // Locate, Defect Mapper, Marker Locator
        uint frequencyHz;              // User selected freqency in herz - 4095Hz etc.
        detectorMode_e detectorMode;
        filterBandwidth_e bandwidth;               // narrow-normal-wide
        directionMethod_e directionMethod;
        uint frequencyStatus;          // 1 bit each for LO Track, Fault Find, NarrowBand Override, SiS Reject, Auto Gain Switch
        bool loTrack;
        bool faultFind;
        bool narrowbandOverride;
        bool sisReject;
        bool autoGainSwitch;
        int gainDecibel;               // -60 to +60 decibels
        gps_tiltLog_e gpsTiltLog;
        float pipeDiameterMetres;      // clamped in 0.0 to 10.0 metres
        LocatorVariant locatorVariant;
        accessoryState_e connectedAccessory;
        bool dmFootAttached;
        tallAdapter_e tallAdapter;
        markerMode_e markerMode;
        markerType_e markerType;
        dmFrequency_e dmFrequency;

        /// <summary>
        /// Builds a change message for the newer log format. The narrowband override and SiS reject
        /// bits are decoded but not copied into it.
        /// </summary>
        public static PbChange MakePBLog(DatalogUseRecordV1 v1, DatalogHeader header)
		{
            PbChange returnValue = new PbChange();

            // Both nested messages are created up front so every assignment below has an object to
            // write into.
            returnValue.use = new PbChange.Use();
            returnValue.change = new PbChange.Change();

            // Fields common to all piggyback types

            returnValue.Created = ((ulong)header.timeDate * 1000) + v1.milliseconds;
            returnValue.LogNumber = v1.userLogEventCount;
            returnValue.LogType = PbHeader.LogType.LogVloc3Change;

            // The legacy record number comes from the header, while LogNumber above comes from the
            // record's own event count.
            returnValue.change.RecordNumber = header.logNumber; // In a legacy change file, this is the record number
            returnValue.change.cause = ConvertPb.eventToPbCause(v1.logEvent);

            // Fields in the Use structure

            returnValue.use.View = ConvertPb.locateViewToPb(v1.locateView);
            returnValue.use.BargraphMode = ConvertPb.barGraphModeToPb(v1.barGraphMode);
            returnValue.use.Target = ConvertPb.locateTargetToPb(v1.locateTarget);
            returnValue.use.FrequencyHz = v1.frequencyHz;
            returnValue.use.DetectorMode = ConvertPb.detectorModeToPb(v1.detectorMode);
            returnValue.use.FilterBandwidth = ConvertPb.filterBandwidthToPb(v1.bandwidth);
            returnValue.use.DirectionMethod = ConvertPb.directionMethodToPb(v1.directionMethod);
            returnValue.use.freqLOtracking = v1.loTrack;
            returnValue.use.FreqFaultFind = v1.faultFind;
            returnValue.use.FreqAutoHardwareGain = v1.autoGainSwitch;
            // Signed, so negative gains down to -60 dB are carried through unchanged.
            returnValue.use.GainDecibel = v1.gainDecibel;
            returnValue.use.TiltLog = ConvertPb.gpsTiltLogToPb(v1.gpsTiltLog);
            returnValue.use.PipeDiameterMetres = v1.pipeDiameterMetres;
            returnValue.use.Variant = ConvertPb.locatorVariantToPb(v1.locatorVariant);
            returnValue.use.Accessory = ConvertPb.locateAccessoryToPb(v1.connectedAccessory);
            returnValue.use.DmFootAttached = v1.dmFootAttached;
            returnValue.use.TallAdapter = ConvertPb.tallAdapterToPb(v1.tallAdapter);
            returnValue.use.MarkerMode = ConvertPb.markerModeToPb(v1.markerMode);
            returnValue.use.Marker = ConvertPb.markerTypeToPb(v1.markerType);
            returnValue.use.DmFrequency = ConvertPb.dmFrequencyToPb(v1.dmFrequency);

            return returnValue;
        }

        /// <summary>
        /// Reads the event count of the record without decoding the rest of it.
        /// </summary>
        /// <param name="ba">Raw bytes of the log file after its header</param>
        /// <param name="index">On input, the offset to the wrapped eventCount field</param>
        public static UInt32 PeekEventCount(byte[] ba, int index = 0)
        {
            const int fieldNumber = 0;

            // fieldNumber times four gives the offset only for fields ahead of surveyTicks, where
            // every slot is four bytes; a later field would need the 8-byte ticks slot added.
            int i = DatalogHeaderSize.Size + (index + (fieldNumber * sizeof(UInt32)));

            // The +1 matches FromByteArray, so a peeked count can be compared directly with a
            // decoded one.
            return BitConverter.ToUInt32(ba, i) + 1;
        }

        /// <summary>
        /// Reads the event type of the record without decoding the rest of it.
        /// </summary>
        /// <param name="ba">Raw bytes of the log file after its header</param>
        /// <param name="index">On input, the offset to the wrapped eventCount field</param>
        public static logFiles_event_e PeekEventType(byte[] ba, int index = 0)
        {
            const int fieldNumber = 1;

            int i = DatalogHeaderSize.Size + (index + (fieldNumber * sizeof(UInt32)));

            return (logFiles_event_e)BitConverter.ToUInt32(ba, i);
        }

        /// <param name="ba">Raw bytes of the log file after its header</param>
        /// <param name="index">On input, the offset to the wrapped eventCount field</param>
        public static LogDetails PeekLogDetails(byte[] ba, int index = 0)
        {
            LogDetails returnValue = new LogDetails();
            // The whole record is decoded to get these four survey fields, so the array needs the
            // full record, not just the first fields.
            DatalogUseRecordV1 v1StructTmp = FromByteArray(ba, index);

            returnValue.surveyTimeDate = v1StructTmp.surveyTimeDate;
            returnValue.survey = v1StructTmp.survey;
            returnValue.surveyTicks = v1StructTmp.surveyTicks;
            returnValue.utility = v1StructTmp.utility;

            return returnValue;
        }

        /// <param name="ba">Raw bytes of the log file after its header</param>
        /// <param name="index">On input, the offset to the wrapped eventCount field</param>
        static public DatalogUseRecordV1 FromByteArray(byte[] ba, int index = 0)
        {
            const int fieldNumber = 0;
            DatalogUseRecordV1 str;
            str = new DatalogUseRecordV1();

            // The file layout is 104 bytes from the record start: count at 0, event 4, survey 8,
            // utility 12, timeDate 16, ticks 20 (8 bytes), milliseconds 28, view 32, bargraph 36,
            // target 40, frequency 44, detector 48, bandwidth 52, direction 56, status bits 60,
            // gain 64, tilt 68, pipe 72, variant 76, accessory 80, foot 84, tall adapter 88,
            // marker mode 92, marker type 96, DM frequency 100. BitConverter throws if the array
            // ends before any of these reads.
            int i = DatalogHeaderSize.Size + (index + (fieldNumber * sizeof(UInt32)));
            
            // Stored count 4 becomes 5, so a decoded count is never zero unless the stored value
            // is uint.MaxValue, which wraps to 0. PeekEventCount applies the same +1, so the two
            // always agree.
            str.userLogEventCount = BitConverter.ToUInt32(ba, i) + 1;     // Zero in a log file field is used as a marker
            i += sizeof(UInt32);
            str.logEvent = (logFiles_event_e)BitConverter.ToUInt32(ba, i);              // cast to required enumeraterd type.
            i += sizeof(UInt32);
            str.survey = BitConverter.ToUInt32(ba, i);
            i += sizeof(UInt32);
            str.utility = (logFiles_utility_e)BitConverter.ToUInt32(ba, i);             // cast to required enumeraterd type.
            i += sizeof(UInt32);
            str.surveyTimeDate = BitConverter.ToUInt32(ba, i);
            i += sizeof(UInt32);
            str.surveyTicks = BitConverter.ToInt64(ba, i);
            i += sizeof(Int64);
            // Only the low two bytes are read, but the slot is four, so the offset below must
            // still advance by four to keep every later field aligned with the file.
            str.milliseconds = (ushort)BitConverter.ToInt16(ba, i);
            i += sizeof(UInt32); // the 16-bit field occupies 4 bytes in the file
            str.locateView = (locateView_e)BitConverter.ToUInt32(ba, i);              // cast to required enumeraterd type.
            i += sizeof(UInt32);
            str.barGraphMode = (barGraphMode_e)BitConverter.ToUInt32(ba, i);          // cast to required enumeraterd type.
            i += sizeof(UInt32);
            str.locateTarget = (locateTarget_e)BitConverter.ToUInt32(ba, i);          // cast to required enumeraterd type.
            i += sizeof(UInt32);
            str.frequencyHz = BitConverter.ToUInt32(ba, i);
            i += sizeof(UInt32);
            str.detectorMode = (detectorMode_e)BitConverter.ToUInt32(ba, i);          // cast to required enumeraterd type.
            i += sizeof(UInt32);
            str.bandwidth = (filterBandwidth_e)BitConverter.ToUInt32(ba, i);          // cast to required enumeraterd type.
            i += sizeof(UInt32);
            str.directionMethod = (directionMethod_e)BitConverter.ToUInt32(ba, i);    // cast to required enumeraterd type.
            i += sizeof(UInt32);

            // The flags are kept both as the raw word and as the separate bools below; the CSV and
            // spreadsheet rows print the bools, not the raw word.
            str.frequencyStatus = BitConverter.ToUInt32(ba, i);                   // 1 bit each for LO Track, Fault Find, NarrowBand Override,
            i += sizeof(UInt32);         // SiS Reject, Auto Gain Switch

            // Example: status 0x11 sets bits 0 and 4, giving loTrack and autoGainSwitch true and
            // the other three false. Bits above 4 are ignored.
            str.loTrack = (str.frequencyStatus & (1 << 0)) == (1 << 0);
            str.faultFind = (str.frequencyStatus & (1 << 1)) == (1 << 1);
            str.narrowbandOverride = (str.frequencyStatus & (1 << 2)) == (1 << 2);
            str.sisReject = (str.frequencyStatus & (1 << 3)) == (1 << 3);
            str.autoGainSwitch = (str.frequencyStatus & (1 << 4)) == (1 << 4);

            str.gainDecibel = BitConverter.ToInt32(ba, i);          // -60 to +60 decibels
            i += sizeof(UInt32);
            str.gpsTiltLog = (gps_tiltLog_e)BitConverter.ToUInt32(ba, i); // cast to required enumeraterd type
            i += sizeof(UInt32);
            str.pipeDiameterMetres = BitConverter.ToSingle(ba, i);           // clamped in 0.0 to 10.0 metres
            i += sizeof(UInt32); // No sizeof(float) but is same
            str.locatorVariant = (LocatorVariant)BitConverter.ToUInt32(ba, i);   // cast to required enumeraterd type
            i += sizeof(UInt32);
            str.connectedAccessory = (accessoryState_e)BitConverter.ToUInt32(ba, i);  // cast to required enumeraterd type - accessories
            i += sizeof(UInt32);
            // ToBoolean looks at one byte only and is true for any non-zero value there; the other
            // three bytes of the slot are skipped.
            str.dmFootAttached = BitConverter.ToBoolean(ba, i);
            i += sizeof(UInt32); // the bool field occupies 4 bytes in the file
            str.tallAdapter = (tallAdapter_e)BitConverter.ToUInt32(ba, i); // cast to required enumeraterd type
            i += sizeof(UInt32);
            str.markerMode = (markerMode_e)BitConverter.ToUInt32(ba, i);          // cast to required enumeraterd type
            i += sizeof(UInt32);
            str.markerType = (markerType_e)BitConverter.ToUInt32(ba, i);          // cast to required enumeraterd type
            i += sizeof(UInt32);
            str.dmFrequency = (dmFrequency_e)BitConverter.ToUInt32(ba, i);          // cast to required enumeraterd type
            i += sizeof(UInt32);

            return str;
        }  // DatalogUseRecordV1 FromByteArray

        public static void MakeOutputLog(ref LocateLog log, DatalogUseRecordV1 v1, DatalogHeader header, bool timeIsUTC, bool locateFound)
        {
        } // MakeOutputLog

        /// <summary>
        /// This function writes the log record as a csv row. Enumerated fields are mostly
        /// shown by their enum name or description.
        /// </summary>
        /// <param name="csv"></param>
        /// <param name="units">Display units for lengths</param>
        public void WriteLogData(CsvWriter csv, DatalogDistanceUnits units)
        {
            // A fixed culture is used for numbers instead of the current one, so the numeric text
            // stays the same across machines.
            System.Globalization.CultureInfo invCulture = new CultureInfo("en-us", true);
            // The field order here must stay in step with GetHeaderText, or values land under the
            // wrong headings.
            csv.WriteField(userLogEventCount.ToString(invCulture));
            csv.WriteField(EnumDescription.GetDescription(logEvent));           
            csv.WriteField(survey.ToString(invCulture));
            csv.WriteField(utility.ToString());
            csv.WriteField(surveyTimeDate.ToString(invCulture));
            csv.WriteField(surveyTicks.ToString(invCulture));
            csv.WriteField(milliseconds.ToString(invCulture));
            csv.WriteField(locateView.ToString());
            csv.WriteField(barGraphMode.ToString());
            csv.WriteField(locateTarget.ToString());
            csv.WriteField(frequencyHz.ToString(invCulture));
            csv.WriteField(detectorMode.ToString());
            csv.WriteField(bandwidth.ToString());
            csv.WriteField(directionMethod.ToString());
            csv.WriteField(loTrack.ToString());               // internal 1 bit
            csv.WriteField(faultFind.ToString());              // internal 1 bit
            csv.WriteField(narrowbandOverride.ToString());    // internal 1 bit
            csv.WriteField(sisReject.ToString());              // internal 1 bit
            csv.WriteField(autoGainSwitch.ToString());         // internal 1 bit
            csv.WriteField(gainDecibel.ToString(invCulture));
            csv.WriteField(EnumDescription.GetDescription(gpsTiltLog));         
            // The pipe diameter is stored in metres and converted to the chosen display units, so
            // the header must name the same units.
            csv.WriteField(Displacement.convertLength(pipeDiameterMetres, units).ToString(invCulture));
            // The variant's numeric value indexes VariantNames directly; a value outside that
            // array throws.
            csv.WriteField(Locator.VariantNames[(int)this.locatorVariant]);
            csv.WriteField(EnumDescription.GetDescription(connectedAccessory));
            csv.WriteField(dmFootAttached.ToString());
            csv.WriteField(EnumDescription.GetDescription(tallAdapter));
            csv.WriteField(markerMode.ToString());
            csv.WriteField(markerType.ToString());
            csv.WriteField(DefectMapperLog.getDmFrequencyString(dmFrequency));
        }

        /// <summary>
        /// This function writes the log record as a row of excel cells. Enumerated fields are mostly
        /// shown by their enum name or description.
        /// </summary>
        /// <param name="units">Display units for lengths</param>
        public IList<Cell> WriteLogDataXls(DatalogDistanceUnits units)
        {
            // The cell order must match GetHeaderXls column for column.
            List<Cell> dataRow = new List<Cell>();

            System.Globalization.CultureInfo invCulture = new CultureInfo("en-us", true);
            
            // Number cells hold invariant-format text, so a spreadsheet reads them as numbers
            // whatever the user's locale.
            dataRow.Add(new Cell { CellValue = new CellValue(userLogEventCount.ToString(invCulture)), DataType = CellValues.Number });
            dataRow.Add(new Cell { CellValue = new CellValue(EnumDescription.GetDescription(logEvent)), DataType = CellValues.String });
            dataRow.Add(new Cell { CellValue = new CellValue(survey.ToString(invCulture)), DataType = CellValues.Number });
            dataRow.Add(new Cell { CellValue = new CellValue(utility.ToString()), DataType = CellValues.String });
            dataRow.Add(new Cell { CellValue = new CellValue(surveyTimeDate.ToString(invCulture)), DataType = CellValues.Number });
            dataRow.Add(new Cell { CellValue = new CellValue(surveyTicks.ToString(invCulture)), DataType = CellValues.Number });
            dataRow.Add(new Cell { CellValue = new CellValue(milliseconds.ToString(invCulture)), DataType = CellValues.Number });
            dataRow.Add(new Cell { CellValue = new CellValue(locateView.ToString()), DataType = CellValues.String });
            dataRow.Add(new Cell { CellValue = new CellValue(barGraphMode.ToString()), DataType = CellValues.String });
            dataRow.Add(new Cell { CellValue = new CellValue(locateTarget.ToString()), DataType = CellValues.String });
            dataRow.Add(new Cell { CellValue = new CellValue(frequencyHz.ToString(invCulture)), DataType = CellValues.Number });
            dataRow.Add(new Cell { CellValue = new CellValue(detectorMode.ToString()), DataType = CellValues.String });
            dataRow.Add(new Cell { CellValue = new CellValue(bandwidth.ToString()), DataType = CellValues.String });
            dataRow.Add(new Cell { CellValue = new CellValue(directionMethod.ToString()), DataType = CellValues.String });
            dataRow.Add(new Cell { CellValue = new CellValue(loTrack.ToString()), DataType = CellValues.String });               // internal 1 bit
            dataRow.Add(new Cell { CellValue = new CellValue(faultFind.ToString()), DataType = CellValues.String });              // internal 1 bit
            dataRow.Add(new Cell { CellValue = new CellValue(narrowbandOverride.ToString()), DataType = CellValues.String });    // internal 1 bit
            dataRow.Add(new Cell { CellValue = new CellValue(sisReject.ToString()), DataType = CellValues.String });              // internal 1 bit
            dataRow.Add(new Cell { CellValue = new CellValue(autoGainSwitch.ToString()), DataType = CellValues.String });         // internal 1 bit
            dataRow.Add(new Cell { CellValue = new CellValue(gainDecibel.ToString(invCulture)), DataType = CellValues.Number });
            dataRow.Add(new Cell { CellValue = new CellValue(EnumDescription.GetDescription(gpsTiltLog)), DataType = CellValues.String });         
            // Same conversion as the CSV row, so both outputs show the diameter in the same units.
            dataRow.Add(new Cell { CellValue = new CellValue(Displacement.convertLength(pipeDiameterMetres, units).ToString(invCulture)), DataType = CellValues.Number });
            dataRow.Add(new Cell { CellValue = new CellValue(Locator.VariantNames[(int)this.locatorVariant]), DataType = CellValues.String });
            dataRow.Add(new Cell { CellValue = new CellValue(EnumDescription.GetDescription(connectedAccessory)), DataType = CellValues.String });
            dataRow.Add(new Cell { CellValue = new CellValue(dmFootAttached.ToString()), DataType = CellValues.String });
            dataRow.Add(new Cell { CellValue = new CellValue(EnumDescription.GetDescription(tallAdapter)), DataType = CellValues.String });
            dataRow.Add(new Cell { CellValue = new CellValue(markerMode.ToString()), DataType = CellValues.String });
            dataRow.Add(new Cell { CellValue = new CellValue(markerType.ToString()), DataType = CellValues.String });
            dataRow.Add(new Cell { CellValue = new CellValue(DefectMapperLog.getDmFrequencyString(dmFrequency)), DataType = CellValues.String });
            return dataRow;
        }

        /// <summary>Normally just a comma-delimited header to go with the WriteLogData function</summary>
        /// <param name="units">Name of the length units shown in the pipe diameter column</param>
        public string GetHeaderText(string units)
        {
            // Thirty-one columns, one per WriteLogData field, in the same order; adding a field
            // means changing both places.
            return  "Event Count,Event," +
                    "Survey Number,Utility,Survey Time Date,Survey Ticks,Millisecs," +
                    "Locate View,Bargraph Mode,Locate Target,Frequency (Hz)," +
                    "Detector Mode,Bandwidth,Direction Method," +
                    "LO Track,Fault Find,NarrowBand Override,SiS Reject,Auto Gain Switch," +
                    string.Format("Gain(dB),GPS Tilt,Pipe.Dia({0}),", units) +
                    "Locator Variant,Accessory,DM Foot Attached,Tall Adapter Type," +
                    "Marker Mode,Marker Type,DM Frequency";
        }

        /// <summary>Normally just a excel header row to go with the WriteLogDataXls function</summary>
        /// <param name="units">Name of the length units shown in the pipe diameter column</param>
        public IList<Cell> GetHeaderXls(string units)
        {
            // One heading per WriteLogDataXls cell, in the same order, all stored as text.
            List<Cell> headerRow = new List<Cell>();
            headerRow.Add(new Cell { CellValue = new CellValue("Event Count"), DataType = CellValues.String });
            headerRow.Add(new Cell { CellValue = new CellValue("Event"), DataType = CellValues.String });              
            headerRow.Add(new Cell { CellValue = new CellValue("Survey Number"), DataType = CellValues.String });   
            headerRow.Add(new Cell { CellValue = new CellValue("Utility"), DataType = CellValues.String });
            headerRow.Add(new Cell { CellValue = new CellValue("Survey Time Date"), DataType = CellValues.String });   
            headerRow.Add(new Cell { CellValue = new CellValue("Survey Ticks"), DataType = CellValues.String });      
            headerRow.Add(new Cell { CellValue = new CellValue("Millisecs"), DataType = CellValues.String });          
            headerRow.Add(new Cell { CellValue = new CellValue("Locate View"), DataType = CellValues.String });        
            headerRow.Add(new Cell { CellValue = new CellValue("Bargraph Mode"), DataType = CellValues.String });      
            headerRow.Add(new Cell { CellValue = new CellValue("Locate Target"), DataType = CellValues.String });       
            headerRow.Add(new Cell { CellValue = new CellValue("Frequency (Hz)"), DataType = CellValues.String });     
            headerRow.Add(new Cell { CellValue = new CellValue("Detector Mode"), DataType = CellValues.String });       
            headerRow.Add(new Cell { CellValue = new CellValue("Bandwidth"), DataType = CellValues.String });           
            headerRow.Add(new Cell { CellValue = new CellValue("Direction Method"), DataType = CellValues.String });    
            headerRow.Add(new Cell { CellValue = new CellValue("LO Track"), DataType = CellValues.String });             
            headerRow.Add(new Cell { CellValue = new CellValue("Fault Find"), DataType = CellValues.String });           
            headerRow.Add(new Cell { CellValue = new CellValue("NarrowBand Override"), DataType = CellValues.String });  
            headerRow.Add(new Cell { CellValue = new CellValue("SiS Reject"), DataType = CellValues.String });            
            headerRow.Add(new Cell { CellValue = new CellValue("Auto Gain Switch"), DataType = CellValues.String });       
            headerRow.Add(new Cell { CellValue = new CellValue("Gain(dB)"), DataType = CellValues.String });               
            headerRow.Add(new Cell { CellValue = new CellValue("GPS Tilt"), DataType = CellValues.String });              
            headerRow.Add(new Cell { CellValue = new CellValue(string.Format("Pipe Diameter({0})", units)), DataType = CellValues.String }); 
            headerRow.Add(new Cell { CellValue = new CellValue("Locator Variant"), DataType = CellValues.String });     
            headerRow.Add(new Cell { CellValue = new CellValue("Accessory"), DataType = CellValues.String });            
            headerRow.Add(new Cell { CellValue = new CellValue("DM Foot Attached"), DataType = CellValues.String });      
            headerRow.Add(new Cell { CellValue = new CellValue("Tall Adapter Type"), DataType = CellValues.String });    
            headerRow.Add(new Cell { CellValue = new CellValue("Marker Mode"), DataType = CellValues.String });          
            headerRow.Add(new Cell { CellValue = new CellValue("Marker Type"), DataType = CellValues.String });          
            headerRow.Add(new Cell { CellValue = new CellValue("DM Frequency"), DataType = CellValues.String });         
            return headerRow;
        }
    }
}
