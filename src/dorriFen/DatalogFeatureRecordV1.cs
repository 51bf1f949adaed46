/*
 * Decodes one feature log record from a binary datalog buffer and turns it into a protobuf
 * feature, a LocateLog entry, a CSV row or a row of spreadsheet cells. FromByteArray reads the
 * fixed field layout that follows the file header into the struct. The Peek methods read the event
 * count, the event type or the survey details at the same offsets. A decoded record then goes to
 * MakePBLog, which builds a new PbFeature, or to JoinPBLog, which appends its attributes to an
 * existing PbFeature with the same timestamp. The text fields are fixed-width char arrays that
 * most consumers cut at the first NUL character.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.IO.Compression;
using CsvHelper;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Spreadsheet;
using System.Globalization;
using MyLocator3;

namespace dorriFen
{
    //Use this to read from a datalog file
    //Use ALIGN(1) for protobuf-net
    [StructLayout(LayoutKind.Sequential, Pack =1 )]  
    public struct DatalogFeatureRecordV1
    {
      //from logFiles_t
      uint userLogEventCount;    //This is the count for this logEvent, not including Events
      /// <summary>
      /// Stored as a 4-byte value directly after the event count; PeekEventType reads this same
      /// slot without decoding the whole record.
      /// </summary>
      logFiles_event_e logEvent;
      uint survey;
      logFiles_utility_e utility;
      /// <summary>
      /// Copied together with survey, surveyTicks and utility into LogDetails by PeekLogDetails.
      /// </summary>
      uint surveyTimeDate;
      Int64 surveyTicks; 
      /// <summary>
      /// Added to header.timeDate * 1000 in MakePBLog and JoinPBLog to form a millisecond
      /// timestamp, so it is expected to stay below 1000.
      /// </summary>
      UInt16 milliseconds; 
      
      //from  logFiles_custom_t
      byte numberLogs;
      /// <summary>
      /// Written out by the CSV and spreadsheet exports alongside numberLogs; none of the
      /// conversion methods here read either field.
      /// </summary>
      public byte thisLogNumber;

      /// <summary>
      /// Sets both the length of the attributes array and the number of attribute column groups
      /// that GetHeaderText and GetHeaderXls emit.
      /// </summary>
      const int LOGFILES_MAX_NUMBER_ATTR_PER_FTR_LOG = 2;
      
      /// <summary>
      /// Also the number of bytes FromByteArray consumes for featureCode; attribute names use the
      /// 48-character feature-name width instead.
      /// </summary>
      public const int LOGFILES_NUM_CHARS_FEATURE_CODE = 10;  //max number of chars in featureCode 
	    public const int LOGFILES_NUM_CHARS_FEATURE_NAME = 48;  //max number of chars in featureName
      
      [MarshalAs(UnmanagedType.ByValArray, SizeConst = LOGFILES_NUM_CHARS_FEATURE_CODE)]
      char[] featureCode;   //featureCode is clipped to POT_GIS_FEATURENAME_MAXLENGTH (defined in potgisshared.h)
      
      [MarshalAs(UnmanagedType.ByValArray, SizeConst = LOGFILES_NUM_CHARS_FEATURE_NAME)]
      char[] featureName;  //featureName is clipped to POT_GIS_FEATURENAME_MAXLENGTH (defined in potgisshared.h)
      /// <summary>
      /// Only exported to CSV and spreadsheet; every loop over attributes is bounded by
      /// attributesThisLog instead.
      /// </summary>
      UInt16 attributesThisFeature;
      byte attributesThisLog;

      //Don't create this with Marshal.SizeOf() because it will return the size of the array, not the data structure
      [MarshalAs(UnmanagedType.ByValArray, SizeConst = LOGFILES_MAX_NUMBER_ATTR_PER_FTR_LOG)]
      logFiles_featureAttr_t[] attributes; 
      
      //Constructor
      public DatalogFeatureRecordV1(int size = LOGFILES_MAX_NUMBER_ATTR_PER_FTR_LOG)
      {
          // A default(DatalogFeatureRecordV1) would leave every array null, so records are built
          // through this constructor, as FromByteArray does. The stored count starts at 1,
          // matching the +1 applied when a count is read from bytes.
          userLogEventCount = 1; 
          logEvent = logFiles_event_e.User_Log;   
          survey = 0;
          utility = logFiles_utility_e.Unknown;
          surveyTimeDate = 0;
          surveyTicks = 0;
          milliseconds = 0;
          numberLogs = 0;
          thisLogNumber = 0;
          featureCode = new char[LOGFILES_NUM_CHARS_FEATURE_CODE];
          featureName = new char[LOGFILES_NUM_CHARS_FEATURE_NAME];
          attributesThisFeature = 0;
          attributesThisLog = 0;
          // The size argument fixes how many attributes the record can hold; FromByteArray passes
          // the two-attribute maximum.
          attributes = new logFiles_featureAttr_t[size];
      }
      
      /// <summary>
      /// Builds a new PbFeature from one decoded record. Header time, milliseconds, name, code and
      /// the first attributesThisLog attributes are copied with trailing NUL padding removed.
      /// </summary>
      public static PbFeature MakePBLog(DatalogFeatureRecordV1 v1,DatalogHeader header)
      {
        PbFeature result = new PbFeature();
        
        // Example: header.timeDate 1000 and milliseconds 250 give Created 1000250. JoinPBLog
        // recomputes this value to match later records to this feature.
        result.Created = (ulong)header.timeDate*1000 + v1.milliseconds;
        // userLogEventCount already includes the +1 added by FromByteArray, so LogNumber is one
        // higher than the raw count in the file.
        result.LogNumber = v1.userLogEventCount;
        result.LogType = PbHeader.LogType.LogVloc3Feature;
        result.Feature = new PbLog2.Feature();

        // IndexOf returns -1 when the array holds no NUL; the whole array is then used, so a name
        // that fills all 48 characters is kept intact.
        int lenTrim = Array.IndexOf(v1.featureName, '\0');
        if (lenTrim < 0)
            lenTrim = v1.featureName.Length;
        result.Feature.Name = new string(v1.featureName, 0, lenTrim);
        
        lenTrim = Array.IndexOf(v1.featureCode, '\0');
        if (lenTrim < 0)
            lenTrim = v1.featureCode.Length;
        result.Feature.Code = new string(v1.featureCode, 0, lenTrim);

        // Only the attributes this record carries are copied; later entries of the array stay
        // unused.
        for (int i = 0; i < v1.attributesThisLog; i++)
        {
          PbLog2.Feature.Attr attr = new PbLog2.Feature.Attr();
          lenTrim = Array.IndexOf(v1.attributes[i].name, '\0');
          if (lenTrim < 0)
                lenTrim = v1.attributes[i].name.Length;
          attr.Name = new string(v1.attributes[i].name, 0, lenTrim);
          //We want to store the whole string, not just the 12 chars displayed in the UI
          lenTrim = Array.IndexOf(v1.attributes[i].value, '\0');
          if (lenTrim < 0)
                lenTrim = v1.attributes[i].value.Length;
          attr.Value = new string(v1.attributes[i].value, 0, lenTrim);
          result.Feature.Attributes.Add(attr);
        }        
          
        return result;
      }
      //This function appends a Datalog Feature to a locate_feature log already in memory
      public static void JoinPBLog(DatalogFeatureRecordV1 v1, DatalogHeader header,ref PbFeature pbFeature)
      {
        // A feature whose attributes span several records is rebuilt by calling MakePBLog for the
        // first record and this method for the rest. If the timestamp differs from
        // pbFeature.Created, nothing is added and no error is reported.
        ulong pbTime = (ulong)header.timeDate*1000 + v1.milliseconds;
         
        //The time must match to make sure this is part of the same locate
        if (pbFeature.Created == pbTime)
        {
          int lenTrim;

          // Attributes are appended after those already present, so the call order of the records
          // sets the attribute order in the feature.
          for (int i = 0; i < v1.attributesThisLog; i++)
          {
            PbLog2.Feature.Attr attr = new PbLog2.Feature.Attr();
            lenTrim = Array.IndexOf(v1.attributes[i].name, '\0');
            if (lenTrim < 0)
				      lenTrim = v1.attributes[i].name.Length;
            attr.Name = new string(v1.attributes[i].name, 0, lenTrim);
            //We want to store the whole string, not just the 12 chars displayed in the UI
            lenTrim = Array.IndexOf(v1.attributes[i].value, '\0');
            if (lenTrim < 0)
				      lenTrim = v1.attributes[i].value.Length;
            attr.Value = new string(v1.attributes[i].value, 0, lenTrim); 
            pbFeature.Feature.Attributes.Add(attr);
          } 
        }          
      }
     
      /// <summary>
      /// Reads the event count as the first field after the header at the given index. It adds 1
      /// exactly as FromByteArray does, so both report the same value.
      /// </summary>
      public static uint PeekEventCount(byte[] ba, int index = 0)
      {
        int pos = DatalogHeaderSize.Size+index;
        return BitConverter.ToUInt32(ba, pos)+1;
      }
      
      public static logFiles_event_e PeekEventType(byte[] ba, int index = 0)
      {
        // The event type sits 4 bytes after the count, matching the second read in FromByteArray.
        int pos = DatalogHeaderSize.Size+index+4;
        return (logFiles_event_e)BitConverter.ToUInt32(ba, pos);
      }
      
      public static LogDetails PeekLogDetails(byte[] ba, int index = 0)
      {
        LogDetails logDetails = new LogDetails();
        // The whole record is decoded even though only four fields are returned, so the buffer
        // must hold a complete record at index.
        DatalogFeatureRecordV1 v1 = FromByteArray(ba,index);
        logDetails.surveyTimeDate = v1.surveyTimeDate;
        logDetails.survey = v1.survey;
        logDetails.surveyTicks = v1.surveyTicks;
        logDetails.utility = v1.utility;
        return logDetails;
      }
      /// <summary>
      /// Parses the record that starts DatalogHeaderSize.Size + index bytes into ba. Each read
      /// advances pos by the width of the field it reads.
      /// </summary>
      public static DatalogFeatureRecordV1 FromByteArray(byte[] ba, int index = 0)
      {
        DatalogFeatureRecordV1 v1 = new DatalogFeatureRecordV1(LOGFILES_MAX_NUMBER_ATTR_PER_FTR_LOG); //hard coded 2 attributes in a log
        
        // Offsets from here: count 0, event 4, survey 8, utility 12, surveyTimeDate 16,
        // surveyTicks 20, milliseconds 28, numberLogs 30, thisLogNumber 31, featureCode 32,
        // featureName 42, attributesThisFeature 90, attributesThisLog 92, and the first attribute
        // at 94.
        int pos = DatalogHeaderSize.Size+index;
        
        // The stored count is raised by 1 on read; PeekEventCount applies the same +1.
        v1.userLogEventCount = BitConverter.ToUInt32(ba, pos)+1;           pos+=4;
        v1.logEvent = (logFiles_event_e)BitConverter.ToUInt32(ba, pos);    pos+=4;
        v1.survey = BitConverter.ToUInt32(ba, pos);                        pos+=4;
        v1.utility = (logFiles_utility_e)BitConverter.ToUInt32(ba, pos);   pos+=4;
        v1.surveyTimeDate = BitConverter.ToUInt32(ba, pos);                pos+=4;
        v1.surveyTicks = BitConverter.ToInt64(ba, pos);                    pos+=8;
        v1.milliseconds = BitConverter.ToUInt16(ba, pos);                  pos+=2;
        v1.numberLogs = ba[pos];                                           pos+=1;
        v1.thisLogNumber = ba[pos];                                        pos+=1;
        // The fixed-width byte field is decoded as UTF-8 including any NUL padding, and the
        // padding is later cut by the trimming code in each consumer.
        v1.featureCode = System.Text.Encoding.UTF8.GetString(ba, pos, 0+LOGFILES_NUM_CHARS_FEATURE_CODE).ToCharArray();               pos+=LOGFILES_NUM_CHARS_FEATURE_CODE;
        v1.featureName = System.Text.Encoding.UTF8.GetString(ba, pos, 0+LOGFILES_NUM_CHARS_FEATURE_NAME).ToCharArray();               pos+=LOGFILES_NUM_CHARS_FEATURE_NAME;
        v1.attributesThisFeature = BitConverter.ToUInt16(ba, pos);         pos+=2;
        v1.attributesThisLog = ba[pos];                                    pos+=2; //Skip unused byte
        
        // The loop relies on attributesThisLog being at most the length the constructor allocated.
        // Each attribute takes 2 + 48 + LOGFILES_NUM_CHARS_ATTR_VALUE bytes.
        for (int i=0;i<v1.attributesThisLog;i++)
        {   
          v1.attributes[i].attributeIndex = BitConverter.ToUInt16(ba, pos);                                                     pos+=2;
          // Attribute names use the 48-character feature-name width, not the 10-character code
          // width.
          v1.attributes[i].name = System.Text.Encoding.UTF8.GetString(ba, pos, LOGFILES_NUM_CHARS_FEATURE_NAME).ToCharArray(); pos+=LOGFILES_NUM_CHARS_FEATURE_NAME;
          v1.attributes[i].value = System.Text.Encoding.UTF8.GetString(ba, pos, logFiles_featureAttr_t.LOGFILES_NUM_CHARS_ATTR_VALUE).ToCharArray();                     pos+=logFiles_featureAttr_t.LOGFILES_NUM_CHARS_ATTR_VALUE;  
        }       
        return v1;
      }     
      
      /// <summary>
      /// Copies this record's feature name, code and attributes into log.featureLog. The
      /// survey-level fields of the log are set only when locateFound is false.
      /// </summary>
      public static void MakeOutputLog(ref LocateLog log, DatalogFeatureRecordV1 v1, DatalogHeader header,
			bool timeIsUTC, bool locateFound)
      {
        // Name and code are trimmed by removing everything from the first NUL onward.
        string featureName = new string(v1.featureName);
        int chopat = featureName.IndexOf('\0');
        if (chopat == -1) {
          chopat = featureName.Length - 1;
        }
        log.featureLog.featureName = featureName.Remove(chopat);

        string featureCode = new string(v1.featureCode);
        chopat = featureCode.IndexOf('\0');
        if (chopat == -1) {
          chopat = featureCode.Length - 1;
        }
        log.featureLog.featureCode = featureCode.Remove(chopat);

        // Marks the feature part of the log as filled, independent of locateFound.
        log.featureLog.featureValid = true;

        // Capture all feature attributes for filtering.
        for (int i = 0; i < v1.attributesThisLog; i++)
		    {   
          // Attributes are appended, so calling this for several records of one feature
          // accumulates all their attributes in the list.
          log.featureLog.attributeList.Add(v1.attributes[i]);        
        }

        // When a locate was already found, logCount, survey and locatorDateTime are left as they
        // were and only the feature data is added.
        if (false == locateFound) {
            log.logCount = v1.userLogEventCount;
            log.survey = v1.survey;
          log.locatorDateTime = header.GetHeaderDateTime(timeIsUTC);
        }
      }

      /// <summary>
      /// Writes one CSV row in the column order of GetHeaderText. The header always has two
      /// attribute groups, but only attributesThisLog groups are written, so a record with fewer
      /// attributes yields a shorter row.
      /// </summary>
      public void WriteLogData(CsvWriter csv)
        {
            // A fixed en-US culture keeps number formatting the same whatever the machine's
            // regional settings are.
            var provider = new CultureInfo("en-us", true);
            
            csv.WriteField(userLogEventCount.ToString(provider));
            // The event is written through EnumDescription, while the utility below is written as
            // its plain enum name.
            csv.WriteField(EnumDescription.GetDescription(logEvent));
            csv.WriteField(survey.ToString(provider));
            csv.WriteField(utility.ToString());
            csv.WriteField(surveyTimeDate.ToString(provider));
            csv.WriteField(surveyTicks.ToString(provider));
            csv.WriteField(milliseconds.ToString(provider));
            csv.WriteField(numberLogs.ToString(provider));
            csv.WriteField(thisLogNumber.ToString(provider));
			
      // Each text field is cut at its first NUL, or taken whole when none is present, as in
      // MakePBLog.
      int lenTrim = Array.IndexOf(featureCode, '\0');
			if (lenTrim < 0)
				lenTrim = featureCode.Length;
			csv.WriteField(new string(featureCode, 0, lenTrim));
			
      lenTrim = Array.IndexOf(featureName, '\0');
			if (lenTrim < 0)
				lenTrim = featureName.Length;
            csv.WriteField(new string(featureName, 0, lenTrim));

            csv.WriteField(attributesThisFeature.ToString(provider));
            csv.WriteField(attributesThisLog.ToString(provider));
            for (int i = 0; i < attributesThisLog; i++)
            {
                csv.WriteField(attributes[i].attributeIndex.ToString(provider));
				
            lenTrim = Array.IndexOf(attributes[i].name, '\0');
				if (lenTrim < 0)
					lenTrim = attributes[i].name.Length;
                csv.WriteField(new string(attributes[i].name, 0, lenTrim));
				
            lenTrim = Array.IndexOf(attributes[i].value, '\0');
				if (lenTrim < 0)
					lenTrim = attributes[i].value.Length;
                csv.WriteField(new string(attributes[i].value, 0, lenTrim));
            }
        }

        /// <summary>
        /// Builds the same row as WriteLogData as spreadsheet cells in the order of GetHeaderXls.
        /// Numeric fields are typed Number and text fields String, so spreadsheet tools can compute
        /// on the counts and times.
        /// </summary>
        public IList<Cell> WriteLogDataXls()
        {
            IList<Cell> logData = new List<Cell>();
            var provider = new CultureInfo("en-us", true);

            logData.Add(new Cell()
            {
                CellValue = new CellValue(userLogEventCount.ToString(provider)),
                DataType = new EnumValue<CellValues>(CellValues.Number)
            });

            logData.Add(new Cell()
            {
                CellValue = new CellValue(EnumDescription.GetDescription(logEvent)),
                DataType = new EnumValue<CellValues>(CellValues.String)
            });

            logData.Add(new Cell()
            {
                CellValue = new CellValue(survey.ToString(provider)),
                DataType = new EnumValue<CellValues>(CellValues.Number)
            });

            // The utility enum name is stored as a String cell rather than its numeric value.
            logData.Add(new Cell()
            {
                CellValue = new CellValue(utility.ToString()),
                DataType = new EnumValue<CellValues>(CellValues.String)
            });

            logData.Add(new Cell()
            {
                CellValue = new CellValue(surveyTimeDate.ToString(provider)),
                DataType = new EnumValue<CellValues>(CellValues.Number)
            });

            logData.Add(new Cell()
            {
                CellValue = new CellValue(surveyTicks.ToString(provider)),
                DataType = new EnumValue<CellValues>(CellValues.Number)
            });

            logData.Add(new Cell()
            {
                CellValue = new CellValue(milliseconds.ToString(provider)),
                DataType = new EnumValue<CellValues>(CellValues.Number)
            });

            logData.Add(new Cell()
            {
                CellValue = new CellValue(numberLogs.ToString(provider)),
                DataType = new EnumValue<CellValues>(CellValues.Number)
            });

            logData.Add(new Cell()
            {
                CellValue = new CellValue(thisLogNumber.ToString(provider)),
                DataType = new EnumValue<CellValues>(CellValues.Number)
            });
			
      // Uses the same NUL trimming as WriteLogData so the CSV and spreadsheet outputs hold
      // identical text.
      int lenTrim = Array.IndexOf(featureCode, '\0');
			if (lenTrim < 0)
				lenTrim = featureCode.Length;
            logData.Add(new Cell()
            {
                CellValue = new CellValue(new string(featureCode, 0, lenTrim)),
                DataType = new EnumValue<CellValues>(CellValues.String)
            });
			
      lenTrim = Array.IndexOf(featureName, '\0');
			if (lenTrim < 0)
				lenTrim = featureName.Length;
            logData.Add(new Cell()
            {
                CellValue = new CellValue(new string(featureName, 0, lenTrim)),
                DataType = new EnumValue<CellValues>(CellValues.String)
            });

            logData.Add(new Cell()
            {
                CellValue = new CellValue(attributesThisFeature.ToString(provider)),
                DataType = new EnumValue<CellValues>(CellValues.Number)
            });

            logData.Add(new Cell()
            {
                CellValue = new CellValue(attributesThisLog.ToString(provider)),
                DataType = new EnumValue<CellValues>(CellValues.Number)
            });

            // As in the CSV output, a record with fewer attributes than the header allows produces
            // fewer cells than there are header columns.
            for (int i = 0; i < attributesThisLog; i++)
            {
                logData.Add(new Cell()
                {
                    CellValue = new CellValue(attributes[i].attributeIndex.ToString(provider)),
                    DataType = new EnumValue<CellValues>(CellValues.Number)
                });

                lenTrim = Array.IndexOf(attributes[i].name, '\0');
				if (lenTrim < 0)
					lenTrim = attributes[i].name.Length;
                logData.Add(new Cell()
                {
                    CellValue = new CellValue(new string(attributes[i].name, 0, lenTrim)),
                    DataType = new EnumValue<CellValues>(CellValues.String)
                });

                lenTrim = Array.IndexOf(attributes[i].value, '\0');
				if (lenTrim < 0)
					lenTrim = attributes[i].value.Length;
                logData.Add(new Cell()
                {
                    CellValue = new CellValue(new string(attributes[i].value, 0, lenTrim)),
                    DataType = new EnumValue<CellValues>(CellValues.String)
                });
            }

            return logData;
        }

        /// <summary>
        /// Returns the CSV header that matches WriteLogData's field order. It always includes
        /// LOGFILES_MAX_NUMBER_ATTR_PER_FTR_LOG attribute groups, so it has 13 + 3 × 2 = 19
        /// columns.
        /// </summary>
        public string GetHeaderText()
        {
            string headerStr = "Event Count,Event,";
            headerStr += "Survey Number,Utility,Survey Time Date,Survey Ticks,Millisecs,";
            headerStr += "Total Logs,This Log,Feature Code,Feature Name,";
            headerStr += "Total Attributes,Attributes in Log";
            // One Index/Name/Value group is emitted per possible attribute slot, not per attribute
            // actually present in a record.
            for (int i = 0; i < LOGFILES_MAX_NUMBER_ATTR_PER_FTR_LOG; i++)
                headerStr += ",Attribute Index,Attribute Name,Attribute Value";
            return headerStr;
        }

        /// <summary>
        /// Spreadsheet counterpart of GetHeaderText: the same 19 labels in the same order, all as
        /// String cells.
        /// </summary>
        public IList<Cell> GetHeaderXls()
        {
            IList<Cell> headerCells = new List<Cell>();
            headerCells.Add(new Cell()
            {
                CellValue = new CellValue("Event Count"),
                DataType = new EnumValue<CellValues>(CellValues.String)
            });
            
            headerCells.Add(new Cell()
            {
                CellValue = new CellValue("Event"),
                DataType = new EnumValue<CellValues>(CellValues.String)
            });

            headerCells.Add(new Cell()
            {
                CellValue = new CellValue("Survey Number"),
                DataType = new EnumValue<CellValues>(CellValues.String)
            });

            headerCells.Add(new Cell()
            {
                CellValue = new CellValue("Utility"),
                DataType = new EnumValue<CellValues>(CellValues.String)
            });

            headerCells.Add(new Cell()
            {
                CellValue = new CellValue("Survey Time Date"),
                DataType = new EnumValue<CellValues>(CellValues.String)
            });

            headerCells.Add(new Cell()
            {
                CellValue = new CellValue("Survey Ticks"),
                DataType = new EnumValue<CellValues>(CellValues.String)
            });

            headerCells.Add(new Cell()
            {
                CellValue = new CellValue("Millisecs"),
                DataType = new EnumValue<CellValues>(CellValues.String)
            });

            headerCells.Add(new Cell()
            {
                CellValue = new CellValue("Total Logs"),
                DataType = new EnumValue<CellValues>(CellValues.String)
            });

            headerCells.Add(new Cell()
            {
                CellValue = new CellValue("This Log"),
                DataType = new EnumValue<CellValues>(CellValues.String)
            });
            
            headerCells.Add(new Cell()
            {
                CellValue = new CellValue("Feature Code"),
                DataType = new EnumValue<CellValues>(CellValues.String)
            });

            headerCells.Add(new Cell()
            {
                CellValue = new CellValue("Feature Name"),
                DataType = new EnumValue<CellValues>(CellValues.String)
            });

            headerCells.Add(new Cell()
            {
                CellValue = new CellValue("Total Attributes"),
                DataType = new EnumValue<CellValues>(CellValues.String)
            });

            headerCells.Add(new Cell()
            {
                CellValue = new CellValue("Attributes in Log"),
                DataType = new EnumValue<CellValues>(CellValues.String)
            });

            // Repeats the attribute column group for each possible slot so the data cells from
            // WriteLogDataXls line up under the right labels.
            for (int i = 0; i < LOGFILES_MAX_NUMBER_ATTR_PER_FTR_LOG; i++)
            {
                headerCells.Add(new Cell()
                {
                    CellValue = new CellValue("Attribute Index"),
                    DataType = new EnumValue<CellValues>(CellValues.String)
                });

                headerCells.Add(new Cell()
                {
                    CellValue = new CellValue("Attribute Name"),
                    DataType = new EnumValue<CellValues>(CellValues.String)
                });

                headerCells.Add(new Cell()
                {
                    CellValue = new CellValue("Attribute Value"),
                    DataType = new EnumValue<CellValues>(CellValues.String)
                });
            }
                 
            // The caller receives a new list on each call and can add it to a sheet row without
            // affecting later calls.
            return headerCells;
        }
    }
}
