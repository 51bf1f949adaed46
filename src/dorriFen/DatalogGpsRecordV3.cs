/*
 * Holds one GPS datalog record and converts it into a PbLog2.Gps message, a CSV row or a list of
 * spreadsheet cells. FromByteArray decodes the record field by field at fixed offsets after a
 * DatalogHeaderSize.Size prefix. PeekEventCount, PeekEventType and PeekLogDetails read parts of
 * the same layout, so callers need not handle the struct. MakePBLog, WriteLogData and
 * WriteLogDataXls then export the decoded fields. The two row writers follow the column order of
 * GetHeaderText and GetHeaderXls, and emit only the first eight columns when gpsDataValid is
 * false. The tm-style dateTime stores year counted from 1900 and month from 0, so each of the
 * three exporters adds 1900 and 1 before building a DateTime.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Collections;
using System.Globalization;
using CsvHelper;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Spreadsheet;
using MyLocator3;

namespace dorriFen
{
    /// <summary>
    /// GPS datalog record.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct DatalogGpsRecordV3
    {
        /// <summary>
        /// Fields are declared in the same order FromByteArray reads them. Offsets noted below
        /// count from DatalogHeaderSize.Size + index; this count occupies bytes 0-3.
        /// </summary>
        private uint userLogEventCount;     // Log event count
        private logFiles_event_e logEvent;
        private UInt32 survey;
        private logFiles_utility_e utility;
        /// <summary>
        /// Bytes 16-19. PeekLogDetails copies this together with survey, surveyTicks and utility.
        /// </summary>
        private UInt32 surveyTimeDate;
        /// <summary>
        /// Bytes 20-27; being 8 bytes wide, it is why gpsSource starts at byte 28.
        /// </summary>
        private Int64 surveyTicks;
        private gps_source_e gpsSource;
        /// <summary>
        /// Stored in a four-byte slot at bytes 32-35. When false, the CSV and spreadsheet writers
        /// stop after the eighth column.
        /// </summary>
        public bool gpsDataValid; // whether GPS fix is valid
        /// <summary>
        /// Nine Int32 tm-style members at bytes 36-71, in the order sec, min, hour, mday, mon,
        /// year, wday, yday, isdst. Year counts from 1900 and mon from 0; wday, yday and isdst are
        /// read but never exported.
        /// </summary>
        public GPSdatetime dateTime;
        /// <summary>
        /// Bytes 72-75. MakePBLog adds this sub-second part to the whole-second time, and the text
        /// writers print it three digits wide.
        /// </summary>
        private UInt32 milliseconds;
        /// <summary>
        /// Latitude sits at bytes 76-83 and longitude at 84-91; both text exporters write them with
        /// seven decimals.
        /// </summary>
        public double latitude;
        public double longitude;
        public gps_fixIndicator_e fix;
        public UInt32 satellitesUsed;
        public Single PDOP;
        public Single HDOP;
        public Single VDOP;
        public Single altitudeMSLMetres;
        public Single geoidSeparationMetres;
        public gps_mode_e mode;
        public bool autoMode;
        public gps_fixD_e fixDimension;
        public Single ageDiffDataSeconds; // age of differential GPS data, in seconds since update
        public UInt32 diffRefStationId;
        public Single sdLatitudeMetres;  // Standard Deviation - positional accuracy
        public Single sdLongitudeMetres; // Standard Deviation - positional accuracy
        public Single sdAltitudeMetres;  // Standard Deviation - positional accuracy
        /// <summary>
        /// Three Int64 members at bytes 152-175, so a record spans 176 bytes after the header. The
        /// exporters pass the values on as stored, with no scaling.
        /// </summary>
        private rtcm_ecef_s rtkRefStationPosition;   // RTK reference station position (ECEF doubles converted to int multiplied by 1x10-4)

        /// <summary>
        /// Empty Constructor 
        /// </summary>
        public DatalogGpsRecordV3(gps_source_e src)
        {
            // Every field gets a value here, including each dateTime and rtkRefStationPosition
            // member. FromByteArray later overwrites all of them, including the source passed in.
            userLogEventCount = 0; // will get incremented to 1st event (should be AdminReset)
            logEvent = logFiles_event_e.User_Log;
            survey = 0;
            utility = logFiles_utility_e.Unknown;
            surveyTimeDate = 0;
            surveyTicks = 0;
            gpsSource = src;
            // A fresh record is marked invalid with no fix, so exporting it unchanged writes only
            // the first eight CSV columns.
            gpsDataValid = false;
            dateTime.tm_sec = 0;
            dateTime.tm_min = 0;
            dateTime.tm_hour = 0;
            dateTime.tm_mday = 0;
            dateTime.tm_mon = 0;
            dateTime.tm_year = 0;
            dateTime.tm_wday = 0;
            dateTime.tm_yday = 0;
            dateTime.tm_isdst = 0;
            milliseconds = 0;
            fix = gps_fixIndicator_e.NO_GPS_FIX;
            latitude = longitude = 0.0;
            HDOP = PDOP = VDOP = 0.0f;
            altitudeMSLMetres = geoidSeparationMetres = 0.0f;
            satellitesUsed = 0;
            fixDimension = gps_fixD_e.GPS_FIXD_NOT_AVAILABLE;
            mode = gps_mode_e.NO_FIX;
            autoMode = false;
            ageDiffDataSeconds = 0.0f;
            diffRefStationId = 0;
            sdLatitudeMetres = sdLongitudeMetres = sdAltitudeMetres = 0.0f;
            rtkRefStationPosition.x = rtkRefStationPosition.y = rtkRefStationPosition.z = 0;
        }

        /// <summary>
        /// Create Fix item for .vlog file from this source item.
        /// </summary>
        public static PbLog2.Gps MakePBLog(DatalogGpsRecordV3 v3, DatalogHeader header)
        {
            // Copies the GPS fields into the message, but not the count, event, survey, utility or
            // survey-time fields. The source, fix, mode and fix-dimension enums go through
            // ConvertPb mappers; all other fields are copied as they are.
            PbLog2.Gps gps = new PbLog2.Gps();
            gps.Source = ConvertPb.gpsSourceToPb(v3.gpsSource);
            gps.Valid = v3.gpsDataValid;
            // Both DateTimes are built without a Kind, so the subtraction below is plain calendar
            // arithmetic with no time-zone conversion.
            DateTime startOfUnixTime = new DateTime(1970, 1, 1, 0, 0, 0);
            DateTime gpsTime;
            try
            {
                // tm_year 100 becomes year 2000 and tm_mon 0 becomes month 1. Sub-second precision
                // comes from milliseconds, not from this DateTime.
                gpsTime = new DateTime(v3.dateTime.tm_year + 1900, v3.dateTime.tm_mon + 1,
                v3.dateTime.tm_mday, v3.dateTime.tm_hour, v3.dateTime.tm_min, v3.dateTime.tm_sec);
            }
            catch(Exception)
            {
                // Out-of-range tm values make the DateTime constructor throw, such as the tm_mday
                // of 0 in a zeroed record. The record then gets this fixed time instead of failing
                // the export.
                gpsTime = new DateTime(2000, 1,1, 0, 0, 0);
            }

            TimeSpan sinceEpoch = gpsTime - startOfUnixTime;
            // Gives milliseconds since the Unix epoch: whole seconds times 1000, plus the stored
            // milliseconds. For the fallback time, 946684800 seconds gives 946684800000 plus
            // milliseconds.
            gps.Time = (ulong)sinceEpoch.TotalSeconds * 1000 + v3.milliseconds;
            gps.Latitude = v3.latitude;
            gps.Longitude = v3.longitude;
            gps.Fix = ConvertPb.gpsFixToPb(v3.fix);
            gps.SatellitesUsed = v3.satellitesUsed;
            gps.Pdop = v3.PDOP;
            gps.Hdop = v3.HDOP;
            gps.Vdop = v3.VDOP;
            gps.AltitudeMslMetres = v3.altitudeMSLMetres;
            gps.GeoidSeparationMetres = v3.geoidSeparationMetres;
            gps.Mode = ConvertPb.gpsModeToPb(v3.mode);
            gps.AutoMode = v3.autoMode;
            gps.FixDimension = ConvertPb.gpsFixDimensionToPb(v3.fixDimension);
            gps.AgeDiffDataSeconds = v3.ageDiffDataSeconds;
            gps.DiffRefStationId = v3.diffRefStationId;
            gps.SdLatitudeMetres = v3.sdLatitudeMetres;
            gps.SdLongitudeMetres = v3.sdLongitudeMetres;
            gps.SdAltitudeMetres = v3.sdAltitudeMetres;
            // The ECEF integers are copied unchanged into the message.
            gps.RtkRefStationX = v3.rtkRefStationPosition.x;
            gps.RtkRefStationY = v3.rtkRefStationPosition.y;
            gps.RtkRefStationZ = v3.rtkRefStationPosition.z;
            return gps;
        }

        /// <summary>
        /// Reads a record's count without building the struct. As in FromByteArray, index is added
        /// to DatalogHeaderSize.Size.
        /// </summary>
        public static uint PeekEventCount(byte[] ba, int index = 0 )
        {
            var i = DatalogHeaderSize.Size + index;
            // Reads the same first four bytes as FromByteArray and applies the same + 1: a stored
            // 4 returns 5, matching userLogEventCount of the decoded record.
            uint uc = BitConverter.ToUInt32(ba, i) + 1;
            return uc;
        }

        public static logFiles_event_e PeekEventType(byte[] ba, int index = 0)
        {
            // The event code sits at bytes 4-7, right after the count. The enum cast accepts any
            // value, even one that matches no named member.
            var i = DatalogHeaderSize.Size + index + 4;
            logFiles_event_e uc = (logFiles_event_e)BitConverter.ToUInt32(ba, i);
            return uc;
        }

        /// <summary>
        /// Decodes the whole record through FromByteArray and keeps only the survey, survey time,
        /// ticks and utility. So ba must still hold all 176 bytes from DatalogHeaderSize.Size +
        /// index, or BitConverter throws.
        /// </summary>
        public static LogDetails PeekLogDetails(byte[] ba, int index = 0)
        {
            LogDetails ld = new LogDetails();
            DatalogGpsRecordV3 dr = FromByteArray(ba, index);
            ld.surveyTimeDate = dr.surveyTimeDate;
            ld.survey = dr.survey;
            ld.surveyTicks = dr.surveyTicks;
            ld.utility = dr.utility;
            return ld;
        }

        /// <summary>
        /// Parses datalog value
        /// </summary>
        public static DatalogGpsRecordV3 FromByteArray(byte[] ba, int index = 0)
        {
            // Starting from the constructor leaves every field defined. The INTERNAL source is
            // replaced when bytes 28-31 are read.
            DatalogGpsRecordV3 v = new DatalogGpsRecordV3(gps_source_e.INTERNAL);
            // i walks the buffer: each read is followed by advancing i by that field's width, 4
            // for 32-bit values and bools and 8 for Int64 and double. Inserting or resizing a
            // field shifts every later offset. BitConverter decodes in the machine's byte order.
            var i = DatalogHeaderSize.Size + index;
            v.userLogEventCount = BitConverter.ToUInt32(ba, i) + 1; // in file header we have next event to be logged, so + 1 gets the actual count
            i += 4;
            v.logEvent = (logFiles_event_e)BitConverter.ToUInt32(ba, i);
            i += 4;
            v.survey = BitConverter.ToUInt32(ba, i);
            i += 4;
            v.utility = (logFiles_utility_e)BitConverter.ToUInt32(ba, i);
            i += 4;
            v.surveyTimeDate = BitConverter.ToUInt32(ba, i);
            i += 4;
            v.surveyTicks = BitConverter.ToInt64(ba, i);
            i += 8;
            v.gpsSource = (gps_source_e)BitConverter.ToUInt32(ba, i);
            i += 4;
            // ToBoolean looks only at the first byte of the four-byte slot, and any nonzero byte
            // is true. The i += 4 that follows skips the other three bytes, and autoMode is read
            // the same way.
            v.gpsDataValid = BitConverter.ToBoolean(ba, i);
            i += 4;
            // The nine tm members follow in struct order, 4 bytes each, ending at byte 71.
            v.dateTime.tm_sec = BitConverter.ToInt32(ba, i);
            i += 4;
            v.dateTime.tm_min = BitConverter.ToInt32(ba, i);
            i += 4;
            v.dateTime.tm_hour = BitConverter.ToInt32(ba, i);
            i += 4;
            v.dateTime.tm_mday = BitConverter.ToInt32(ba, i);
            i += 4;
            v.dateTime.tm_mon = BitConverter.ToInt32(ba, i);
            i += 4;
            v.dateTime.tm_year = BitConverter.ToInt32(ba, i);
            i += 4;
            v.dateTime.tm_wday = BitConverter.ToInt32(ba, i);
            i += 4;
            v.dateTime.tm_yday = BitConverter.ToInt32(ba, i);
            i += 4;
            v.dateTime.tm_isdst = BitConverter.ToInt32(ba, i);
            i += 4;
            v.milliseconds = BitConverter.ToUInt32(ba, i);
            i += 4;
            v.latitude = BitConverter.ToDouble(ba, i);
            i += 8;
            v.longitude = BitConverter.ToDouble(ba, i);
            i += 8;
            v.fix = (gps_fixIndicator_e)BitConverter.ToUInt32(ba, i);
            i += 4;
            v.satellitesUsed = BitConverter.ToUInt32(ba, i);
            i += 4;
            v.PDOP = BitConverter.ToSingle(ba, i);
            i += 4;
            v.HDOP = BitConverter.ToSingle(ba, i);
            i += 4;
            v.VDOP = BitConverter.ToSingle(ba, i);
            i += 4;
            v.altitudeMSLMetres = BitConverter.ToSingle(ba, i);
            i += 4;
            v.geoidSeparationMetres = BitConverter.ToSingle(ba, i);
            i += 4;
            v.mode = (gps_mode_e)BitConverter.ToUInt32(ba, i);
            i += 4;
            v.autoMode = BitConverter.ToBoolean(ba, i);
            i += 4;
            v.fixDimension = (gps_fixD_e)BitConverter.ToUInt32(ba, i);
            i += 4;
            v.ageDiffDataSeconds = BitConverter.ToSingle(ba, i);
            i += 4;
            v.diffRefStationId = BitConverter.ToUInt32(ba, i);
            i += 4;
            v.sdLatitudeMetres = BitConverter.ToSingle(ba, i);
            i += 4;
            v.sdLongitudeMetres = BitConverter.ToSingle(ba, i);
            i += 4;
            v.sdAltitudeMetres = BitConverter.ToSingle(ba, i);
            i += 4;
            v.rtkRefStationPosition.x = BitConverter.ToInt64(ba, i);
            i += 8;
            v.rtkRefStationPosition.y = BitConverter.ToInt64(ba, i);
            i += 8;
            v.rtkRefStationPosition.z = BitConverter.ToInt64(ba, i);
            // This last advance leaves i exactly 176 bytes past the record start; nothing reads it
            // afterwards.
            i += 8;
            return v;
        }

        /// <summary>
        /// Writes log data to csv file passed via WriteField method.
        /// </summary>
        public void WriteLogData(CsvWriter csv, DatalogDateFormat fmt)
        {
            // Numeric fields are formatted through this en-us CultureInfo; the second argument
            // lets the user's own settings for that culture take part. Enum fields use ToString
            // member names and bools give True or False.
            var ci = new CultureInfo("en-us", true);
            // The first eight fields are written for every record, valid fix or not.
            csv.WriteField(userLogEventCount.ToString(ci));
            csv.WriteField(EnumDescription.GetDescription(logEvent));
            csv.WriteField(survey.ToString(ci));
            csv.WriteField(utility.ToString());
            csv.WriteField(surveyTimeDate.ToString(ci));
            csv.WriteField(surveyTicks.ToString(ci));
            csv.WriteField(gpsSource.ToString());
            csv.WriteField(gpsDataValid.ToString());
            // When gpsDataValid is false, the row stops with 8 fields, while GetHeaderText lists
            // 29 columns. The 21 GPS fields below follow the header order.
            if (gpsDataValid)
            {
                // This builds the date part only; the time of day is built separately below.
                // Out-of-range tm values make this constructor throw, with no fallback applied
                // here.
                var gpsDate = new DateTime(dateTime.tm_year + 1900, dateTime.tm_mon + 1, dateTime.tm_mday);
                var dateFmt = new DataLogDate(fmt);
                // Hour, minute and second are not zero-padded, while milliseconds are padded to
                // three digits: 9, 5, 7 and 42 give 9:5:7.042.
                var gpsTimeStr = dateTime.tm_hour.ToString() + ":";
                gpsTimeStr += dateTime.tm_min.ToString() + ":";
                gpsTimeStr += dateTime.tm_sec.ToString() + ".";
                gpsTimeStr += milliseconds.ToString("D3");
                // DataLogDate gives the date text for the chosen format, joined to the time by one
                // space.
                csv.WriteField(dateFmt.getDateStr(gpsDate) + " " + gpsTimeStr);
                // F7 always prints seven decimals, so 51.5 becomes 51.5000000.
                csv.WriteField(latitude.ToString("F7", ci));
                csv.WriteField(longitude.ToString("F7", ci));
                csv.WriteField(fix.ToString());
                csv.WriteField(satellitesUsed.ToString(ci));
                csv.WriteField(PDOP.ToString(ci));
                csv.WriteField(HDOP.ToString(ci));
                csv.WriteField(VDOP.ToString(ci));
                csv.WriteField(altitudeMSLMetres.ToString(ci));
                csv.WriteField(geoidSeparationMetres.ToString(ci));
                csv.WriteField(mode.ToString());
                csv.WriteField(autoMode.ToString());
                csv.WriteField(EnumDescription.GetDescription(fixDimension));
                csv.WriteField(ageDiffDataSeconds.ToString(ci));
                csv.WriteField(diffRefStationId.ToString(ci));
                csv.WriteField(sdLatitudeMetres.ToString(ci));
                csv.WriteField(sdLongitudeMetres.ToString(ci));
                csv.WriteField(sdAltitudeMetres.ToString(ci));
                csv.WriteField(rtkRefStationPosition.x.ToString(ci));
                csv.WriteField(rtkRefStationPosition.y.ToString(ci));
                csv.WriteField(rtkRefStationPosition.z.ToString(ci));
            }
        }

        /// <summary>
        /// Builds the same columns in the same order as WriteLogData, but as OpenXML cells. Numeric
        /// values are typed Number, while text, enum names and bools are typed String.
        /// </summary>
        public IList<Cell> WriteLogDataXls(DatalogDateFormat fmt)
        {
            IList<Cell> list = new List<Cell>();
            var ci = new CultureInfo("en-us", true);
            list.Add(new Cell() { CellValue = new CellValue(userLogEventCount.ToString(ci)), DataType = new EnumValue<CellValues>(CellValues.Number) });
            list.Add(new Cell() { CellValue = new CellValue(EnumDescription.GetDescription(logEvent)), DataType = new EnumValue<CellValues>(CellValues.String) });
            list.Add(new Cell() { CellValue = new CellValue(survey.ToString(ci)), DataType = new EnumValue<CellValues>(CellValues.Number) });
            list.Add(new Cell() { CellValue = new CellValue(utility.ToString()), DataType = new EnumValue<CellValues>(CellValues.String) });
            list.Add(new Cell() { CellValue = new CellValue(surveyTimeDate.ToString(ci)), DataType = new EnumValue<CellValues>(CellValues.Number) });
            list.Add(new Cell() { CellValue = new CellValue(surveyTicks.ToString(ci)), DataType = new EnumValue<CellValues>(CellValues.Number) });
            list.Add(new Cell() { CellValue = new CellValue(gpsSource.ToString()), DataType = new EnumValue<CellValues>(CellValues.String) });
            list.Add(new Cell() { CellValue = new CellValue(gpsDataValid.ToString()), DataType = new EnumValue<CellValues>(CellValues.String) });
            // Same rule as the CSV writer: invalid records give 8 cells and valid ones 29.
            if (gpsDataValid)
            {
                // Out-of-range tm values throw here too, as in the CSV path.
                var gpsDate = new DateTime(dateTime.tm_year + 1900, dateTime.tm_mon + 1, dateTime.tm_mday);
                var dateFmt = new DataLogDate(fmt);
                var gpsTimeStr = dateTime.tm_hour.ToString() + ":";
                gpsTimeStr += dateTime.tm_min.ToString() + ":";
                gpsTimeStr += dateTime.tm_sec.ToString() + ".";
                gpsTimeStr += milliseconds.ToString("D3");
                // The combined date and time text is stored as a String cell, not as a spreadsheet
                // date value.
                list.Add(new Cell() { CellValue = new CellValue(dateFmt.getDateStr(gpsDate) + " " + gpsTimeStr), DataType = new EnumValue<CellValues>(CellValues.String) });
                // Number cells carry the en-us formatted text as their value, with seven decimals
                // for latitude and longitude.
                list.Add(new Cell() { CellValue = new CellValue(latitude.ToString("F7", ci)), DataType = new EnumValue<CellValues>(CellValues.Number) });
                list.Add(new Cell() { CellValue = new CellValue(longitude.ToString("F7", ci)), DataType = new EnumValue<CellValues>(CellValues.Number) });
                list.Add(new Cell() { CellValue = new CellValue(fix.ToString()), DataType = new EnumValue<CellValues>(CellValues.String) });
                list.Add(new Cell() { CellValue = new CellValue(satellitesUsed.ToString(ci)), DataType = new EnumValue<CellValues>(CellValues.Number) });
                list.Add(new Cell() { CellValue = new CellValue(PDOP.ToString(ci)), DataType = new EnumValue<CellValues>(CellValues.Number) });
                list.Add(new Cell() { CellValue = new CellValue(HDOP.ToString(ci)), DataType = new EnumValue<CellValues>(CellValues.Number) });
                list.Add(new Cell() { CellValue = new CellValue(VDOP.ToString(ci)), DataType = new EnumValue<CellValues>(CellValues.Number) });
                list.Add(new Cell() { CellValue = new CellValue(altitudeMSLMetres.ToString(ci)), DataType = new EnumValue<CellValues>(CellValues.Number) });
                list.Add(new Cell() { CellValue = new CellValue(geoidSeparationMetres.ToString(ci)), DataType = new EnumValue<CellValues>(CellValues.Number) });
                list.Add(new Cell() { CellValue = new CellValue(mode.ToString()), DataType = new EnumValue<CellValues>(CellValues.String) });
                list.Add(new Cell() { CellValue = new CellValue(autoMode.ToString()), DataType = new EnumValue<CellValues>(CellValues.String) });
                list.Add(new Cell() { CellValue = new CellValue(EnumDescription.GetDescription(fixDimension)), DataType = new EnumValue<CellValues>(CellValues.String) });
                list.Add(new Cell() { CellValue = new CellValue(ageDiffDataSeconds.ToString(ci)), DataType = new EnumValue<CellValues>(CellValues.Number) });
                list.Add(new Cell() { CellValue = new CellValue(diffRefStationId.ToString(ci)), DataType = new EnumValue<CellValues>(CellValues.Number) });
                list.Add(new Cell() { CellValue = new CellValue(sdLatitudeMetres.ToString(ci)), DataType = new EnumValue<CellValues>(CellValues.Number) });
                list.Add(new Cell() { CellValue = new CellValue(sdLongitudeMetres.ToString(ci)), DataType = new EnumValue<CellValues>(CellValues.Number) });
                list.Add(new Cell() { CellValue = new CellValue(sdAltitudeMetres.ToString(ci)), DataType = new EnumValue<CellValues>(CellValues.Number) });
                list.Add(new Cell() { CellValue = new CellValue(rtkRefStationPosition.x.ToString(ci)), DataType = new EnumValue<CellValues>(CellValues.Number) });
                list.Add(new Cell() { CellValue = new CellValue(rtkRefStationPosition.y.ToString(ci)), DataType = new EnumValue<CellValues>(CellValues.Number) });
                list.Add(new Cell() { CellValue = new CellValue(rtkRefStationPosition.z.ToString(ci)), DataType = new EnumValue<CellValues>(CellValues.Number) });
            }
            return list;
        }

        /// <summary>
        /// Returns header for CSV log
        /// </summary>
        public string GetHeaderText()
        {
            // Lists 29 comma-separated column names in the order the row writers emit values. A
            // change here needs the same change in WriteLogData, WriteLogDataXls and GetHeaderXls.
            string hdr = "Event Count,Event,";
            hdr += "Survey Number,Utility,Survey Time Date,Survey Ticks,";
            hdr += "GPS Source,GPS Data Valid,";
            hdr += "GPS DateTime,Latitude,Longitude,GPS Fix,Satellites Used,";
            hdr += "PDOP,HDOP,VDOP,Altitude(m),Geoid Separation,";
            hdr += "GPS Mode,Automode,Fix Dimension,";
            hdr += "Age Diff. Data (secs),Ref Station ID,";
            hdr += "SD Latitude(m),SD Longitude(m),SD Altitude(m),";
            // The last piece has no trailing comma, so splitting the header on commas gives
            // exactly 29 names.
            hdr += "RTK Ref.Station X,RTK Ref.Station Y,RTK Ref.Station Z";
            return hdr;
        }

        /// <summary>
        /// Returns the same 29 names as GetHeaderText, in the same order, each as a String cell.
        /// </summary>
        public IList<Cell> GetHeaderXls()
        {
            List<Cell> list = new List<Cell>();
            list.Add(new Cell() { CellValue = new CellValue("Event Count"), DataType = new EnumValue<CellValues>(CellValues.String) });
            list.Add(new Cell() { CellValue = new CellValue("Event"), DataType = new EnumValue<CellValues>(CellValues.String) });
            list.Add(new Cell() { CellValue = new CellValue("Survey Number"), DataType = new EnumValue<CellValues>(CellValues.String) });
            list.Add(new Cell() { CellValue = new CellValue("Utility"), DataType = new EnumValue<CellValues>(CellValues.String) });
            list.Add(new Cell() { CellValue = new CellValue("Survey Time Date"), DataType = new EnumValue<CellValues>(CellValues.String) });
            list.Add(new Cell() { CellValue = new CellValue("Survey Ticks"), DataType = new EnumValue<CellValues>(CellValues.String) });
            list.Add(new Cell() { CellValue = new CellValue("GPS Source"), DataType = new EnumValue<CellValues>(CellValues.String) });
            list.Add(new Cell() { CellValue = new CellValue("GPS Data Valid"), DataType = new EnumValue<CellValues>(CellValues.String) });
            list.Add(new Cell() { CellValue = new CellValue("GPS DateTime"), DataType = new EnumValue<CellValues>(CellValues.String) });
            list.Add(new Cell() { CellValue = new CellValue("Latitude"), DataType = new EnumValue<CellValues>(CellValues.String) });
            list.Add(new Cell() { CellValue = new CellValue("Longitude"), DataType = new EnumValue<CellValues>(CellValues.String) });
            list.Add(new Cell() { CellValue = new CellValue("GPS Fix"), DataType = new EnumValue<CellValues>(CellValues.String) });
            list.Add(new Cell() { CellValue = new CellValue("Satellites Used"), DataType = new EnumValue<CellValues>(CellValues.String) });
            list.Add(new Cell() { CellValue = new CellValue("PDOP"), DataType = new EnumValue<CellValues>(CellValues.String) });
            list.Add(new Cell() { CellValue = new CellValue("HDOP"), DataType = new EnumValue<CellValues>(CellValues.String) });
            list.Add(new Cell() { CellValue = new CellValue("VDOP"), DataType = new EnumValue<CellValues>(CellValues.String) });
            list.Add(new Cell() { CellValue = new CellValue("Altitude(m)"), DataType = new EnumValue<CellValues>(CellValues.String) });
            list.Add(new Cell() { CellValue = new CellValue("Geoid Separation"), DataType = new EnumValue<CellValues>(CellValues.String) });
            list.Add(new Cell() { CellValue = new CellValue("GPS Mode"), DataType = new EnumValue<CellValues>(CellValues.String) });
            list.Add(new Cell() { CellValue = new CellValue("Automode"), DataType = new EnumValue<CellValues>(CellValues.String) });
            list.Add(new Cell() { CellValue = new CellValue("Fix Dimension"), DataType = new EnumValue<CellValues>(CellValues.String) });
            list.Add(new Cell() { CellValue = new CellValue("Age Diff. Data (secs)"), DataType = new EnumValue<CellValues>(CellValues.String) });
            list.Add(new Cell() { CellValue = new CellValue("Ref Station ID"), DataType = new EnumValue<CellValues>(CellValues.String) });
            list.Add(new Cell() { CellValue = new CellValue("SD Latitude(m)"), DataType = new EnumValue<CellValues>(CellValues.String) });
            list.Add(new Cell() { CellValue = new CellValue("SD Longitude(m)"), DataType = new EnumValue<CellValues>(CellValues.String) });
            list.Add(new Cell() { CellValue = new CellValue("SD Altitude(m)"), DataType = new EnumValue<CellValues>(CellValues.String) });
            list.Add(new Cell() { CellValue = new CellValue("RTK Ref.Station X"), DataType = new EnumValue<CellValues>(CellValues.String) });
            list.Add(new Cell() { CellValue = new CellValue("RTK Ref.Station Y"), DataType = new EnumValue<CellValues>(CellValues.String) });
            list.Add(new Cell() { CellValue = new CellValue("RTK Ref.Station Z"), DataType = new EnumValue<CellValues>(CellValues.String) });
            return list;
        }

    }
}
