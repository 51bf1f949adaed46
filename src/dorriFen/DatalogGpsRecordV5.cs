/*
 * Decodes one GPS log record from a raw byte buffer and re-emits it as a protobuf message, a CSV
 * row or a row of spreadsheet cells. FromByteArray walks the buffer at fixed offsets past a log
 * header and fills every field of the struct. PeekEventCount and PeekEventType read only the first
 * two fields, while PeekLogDetails decodes the whole record but keeps only the survey fields.
 * WriteLogData and WriteLogDataXls emit up to 34 columns in the order named by GetHeaderText and
 * GetHeaderXls, but only the first 8 when gpsDataValid is false. MakePBLog turns the C-style
 * broken-down time into milliseconds since 1970.
 */
using CsvHelper;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Spreadsheet;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.InteropServices;
using MyLocator3;

namespace dorriFen
{
    /// <summary>
    /// Field order here matches the order in which FromByteArray reads values from the buffer, so
    /// adding, removing or reordering a field means changing both together. FromByteArray reads by
    /// explicit byte offsets and does not use marshalling, so this attribute does not govern that
    /// decoding; each bool field, for example, takes 4 bytes in the buffer.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct DatalogGpsRecordV5
    {
        /// <summary>
        /// After FromByteArray this holds the stored count plus one, so a raw 0 shows as 1 in every
        /// output.
        /// </summary>
        public uint userLogEventCount;
        public logFiles_event_e logEvent;
        public uint survey;
        public logFiles_utility_e utility;
        public uint surveyTimeDate;
        public long surveyTicks;
        public gps_source_e gpsSource;
        public bool gpsDataValid;
        /// <summary>
        /// Follows the C struct tm convention used by the converters below: tm_year counts from
        /// 1900 and tm_mon from 0, so tm_year 100 with tm_mon 0 becomes year 2000, month 1.
        /// </summary>
        public GPSdatetime dateTime; // UTC date & time
        /// <summary>
        /// Added to whole seconds in MakePBLog and printed with at least three digits in the text
        /// outputs, so 42 is shown as 042.
        /// </summary>
        public UInt32 milliseconds;
        public double latitude; // 1-e7 deg, +/-, WGS-84
        public double longitude; // 1e-7 deg, +/-, WGS-84
        public gps_fixIndicator_e fix; // position fix indication
        public UInt32 satellitesUsed; // Number of satellites used in solution
        public Single PDOP; // Dilution of precision
        public Single HDOP; // Horisontal dilution of precision
        public Single VDOP; // Vertical dilution of precision
        public Single altitudeMSLMetres;
        public Single geoidSeparationMetres;
        public gps_mode_e mode;
        public bool autoMode;
        public gps_fixD_e fixDimension;
        public Single ageDiffDataSeconds;
        public UInt32 diffRefStationId;
        public Single sdLatitudeMetres;
        public Single sdLongitudeMetres;
        public Single sdAltitudeMetres;
        /// <summary>
        /// Each of x, y and z is read from the buffer as an 8-byte signed integer.
        /// </summary>
        public rtcm_ecef_s rtkRefStationPosition;
        public UInt32 datumWkid;
        public Single gpsAntennaHeightMetres;
        public Single sdSemiMajorAxisMetres;
        public Single sdSemiMinorAxisMetres;
        public Single twoDrmsMetres;
        /// <summary>
        /// Antenna height the constructor assigns; FromByteArray later overwrites it with the
        /// stored value.
        /// </summary>
        public const float defaultAntennaHeight = 0.77f;

        /// <summary>
        /// Assigns every field, as a struct constructor must before it returns. The record starts
        /// invalid (gpsDataValid false, no fix) with all numbers zeroed apart from the antenna
        /// height. Because tm_mday is 0, a default record's date is not a valid DateTime: MakePBLog
        /// falls back to a fixed time, and WriteLogData never builds it because gpsDataValid is
        /// false.
        /// </summary>
        public DatalogGpsRecordV5(gps_source_e src)
        {
            userLogEventCount = 0;
            logEvent = logFiles_event_e.User_Log;
            survey = 0;
            utility = logFiles_utility_e.Unknown;
            surveyTimeDate = 0;
            surveyTicks = 0;
            gpsSource = src;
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
            datumWkid = 0;
            gpsAntennaHeightMetres = defaultAntennaHeight;
            sdSemiMajorAxisMetres = sdSemiMinorAxisMetres = twoDrmsMetres = 0.0f;
        }

        /// <summary>
        /// Copies every GPS field into a new PbLog2.Gps message, converting enums through ConvertPb
        /// and the broken-down time into a millisecond count. Only header.version is read from the
        /// header, and case 4 shares the default branch, so every version takes the same path.
        /// </summary>
        public static PbLog2.Gps MakePBLog(DatalogGpsRecordV5 v5, DatalogHeader header)
        {
            PbLog2.Gps pb;

            switch(header.version)
            {
            case 4:
            default:
               
                pb = new PbLog2.Gps();
                // ConvertPb maps only the source, fix, mode and fix-dimension enums; the other
                // fields are copied unchanged.
                pb.Source = ConvertPb.gpsSourceToPb(v5.gpsSource);
                pb.Valid = v5.gpsDataValid;

                // Unix epoch. Both DateTimes have unspecified kind, so the subtraction is a plain
                // difference with no time-zone shift.
                DateTime epoch = new DateTime(1970, 1, 1);
                DateTime dt;
                try
                {
                    // Sometimes an invalid GPN fix will have wildly out of range dateTime values!
                    dt = new DateTime(v5.dateTime.tm_year + 1900, v5.dateTime.tm_mon + 1,
                        v5.dateTime.tm_mday, v5.dateTime.tm_hour, v5.dateTime.tm_min, v5.dateTime.tm_sec);
                }
                catch (Exception)
                {
                    // Fallback for fields the DateTime constructor rejects, such as tm_mday 0 in a
                    // default record or a month outside 1 to 12. The message then carries this
                    // fixed time instead of the exception reaching the caller.
                    dt = new DateTime(2000, 1, 1);
                }
                TimeSpan timeSpan = dt - epoch;
                // Whole seconds since the epoch times 1000, plus the stored milliseconds. A time
                // 10 seconds after the epoch with milliseconds 250 gives 10250. The cast keeps
                // only whole seconds, which loses nothing because dt is built from whole seconds.
                pb.Time = ((ulong)timeSpan.TotalSeconds * 1000) + v5.milliseconds;
                pb.Latitude = v5.latitude;
                pb.Longitude = v5.longitude;
                pb.Fix = ConvertPb.gpsFixToPb(v5.fix);
                pb.SatellitesUsed = v5.satellitesUsed;
                pb.Pdop = v5.PDOP;
                pb.Hdop = v5.HDOP;
                pb.Vdop = v5.VDOP;
                pb.AltitudeMslMetres = v5.altitudeMSLMetres;
                pb.GeoidSeparationMetres = v5.geoidSeparationMetres;
                pb.Mode = ConvertPb.gpsModeToPb(v5.mode);
                pb.AutoMode = v5.autoMode;
                pb.FixDimension = ConvertPb.gpsFixDimensionToPb(v5.fixDimension);
                pb.AgeDiffDataSeconds = v5.ageDiffDataSeconds;
                pb.DiffRefStationId = v5.diffRefStationId;
                pb.SdLatitudeMetres = v5.sdLatitudeMetres;
                pb.SdLongitudeMetres = v5.sdLongitudeMetres;
                pb.SdAltitudeMetres = v5.sdAltitudeMetres;
                // The 8-byte station coordinates pass straight through to the message.
                pb.RtkRefStationX = v5.rtkRefStationPosition.x;
                pb.RtkRefStationY = v5.rtkRefStationPosition.y;
                pb.RtkRefStationZ = v5.rtkRefStationPosition.z;
                pb.DatumWkid = v5.datumWkid;
                pb.GpsAntennaHeightMetres = v5.gpsAntennaHeightMetres;
                pb.SdSemiMajorAxisMetres = v5.sdSemiMajorAxisMetres;
                pb.SdSemiMinorAxisMetres = v5.sdSemiMinorAxisMetres;
                pb.TwodrmsMetres = v5.twoDrmsMetres;
                break;
            }

            // pb is assigned on every path because the default label shares the only branch;
            // without that label the compiler would reject this return as using an unassigned
            // variable.
            return pb;
        }

        /// <summary>
        /// Reads only the 4 bytes at index + DatalogHeaderSize.Size and applies the same +1 as
        /// FromByteArray, so both report the same count. A stored uint.MaxValue wraps to 0 unless
        /// overflow checking is on.
        /// </summary>
        public static UInt32 PeekEventCount(byte[] ba, int index = 0)
        {
            int i;
            i = DatalogHeaderSize.Size + index;
            return BitConverter.ToUInt32(ba, i) + 1;
        }


        /// <summary>
        /// Skips the 4-byte count and casts the next 4 bytes to the event enum without decoding the
        /// rest, so callers can find a record's type cheaply. Any value is accepted, including ones
        /// with no named member.
        /// </summary>
        public static logFiles_event_e PeekEventType(byte[] ba, int index = 0)
        {
            int i;

            i = DatalogHeaderSize.Size + index;
            i += 4; // userLogEventCount ;
           
            return (logFiles_event_e)BitConverter.ToUInt32(ba, i);
        }

        /// <summary>
        /// Decodes the whole record, so the buffer must hold all 196 payload bytes even though only
        /// the survey number, utility, survey time/date and ticks are kept. An exception from a
        /// short buffer propagates to the caller.
        /// </summary>
        public static LogDetails PeekLogDetails(byte[] ba, int index = 0)
        {
            DatalogGpsRecordV5 result;
            LogDetails record;

            record = new LogDetails();

            result = FromByteArray(ba, index);

            record.surveyTimeDate = result.surveyTimeDate;
            record.survey = result.survey;
            record.surveyTicks = result.surveyTicks;
            record.utility = result.utility;

            return record;
        }
  
        /// <summary>
        /// index is where the header starts; the payload starts DatalogHeaderSize.Size bytes later
        /// and runs for 196 bytes. Values are read in the host's byte order, and BitConverter
        /// throws if the array is too short. Offsets within the payload: count at 0, survey ticks
        /// at 20, the nine time fields from 36, latitude at 76, the RTK station coordinates from
        /// 152 and 2DRMS at 192.
        /// </summary>
        public static DatalogGpsRecordV5 FromByteArray(byte[] ba, int index = 0)
        {
            // Every field is overwritten below, gpsSource included, so this call only gives the
            // struct a starting value; none of its defaults reach the result.
            DatalogGpsRecordV5 result = new DatalogGpsRecordV5(gps_source_e.INTERNAL);

            int i = DatalogHeaderSize.Size + index;
            // The stored count is zero-based; the +1 makes the first record read as 1.
            result.userLogEventCount = BitConverter.ToUInt32(ba, i) + 1; i += 4;
            result.logEvent = (logFiles_event_e)BitConverter.ToUInt32(ba, i); i += 4;
            result.survey = BitConverter.ToUInt32(ba, i); i += 4;
            result.utility = (logFiles_utility_e)BitConverter.ToUInt32(ba, i); i += 4;
            result.surveyTimeDate = BitConverter.ToUInt32(ba, i); i += 4;
            // Survey ticks take 8 bytes (offsets 20 to 27), the only 8-byte field before the
            // coordinates.
            result.surveyTicks = BitConverter.ToInt64(ba, i); i += 8;
            result.gpsSource = (gps_source_e)BitConverter.ToUInt32(ba, i); i += 4;
            // ToBoolean tests only the first byte (any non-zero byte is true), but the flag
            // occupies 4 bytes, so the offset advances by 4.
            result.gpsDataValid = BitConverter.ToBoolean(ba, i); i += 4;
            result.dateTime.tm_sec = BitConverter.ToInt32(ba, i); i += 4;
            result.dateTime.tm_min = BitConverter.ToInt32(ba, i); i += 4;
            result.dateTime.tm_hour = BitConverter.ToInt32(ba, i); i += 4;
            result.dateTime.tm_mday = BitConverter.ToInt32(ba, i); i += 4;
            result.dateTime.tm_mon = BitConverter.ToInt32(ba, i); i += 4;
            result.dateTime.tm_year = BitConverter.ToInt32(ba, i); i += 4;
            result.dateTime.tm_wday = BitConverter.ToInt32(ba, i); i += 4;
            result.dateTime.tm_yday = BitConverter.ToInt32(ba, i); i += 4;
            result.dateTime.tm_isdst = BitConverter.ToInt32(ba, i); i += 4;
            result.milliseconds = BitConverter.ToUInt32(ba, i); i += 4;
            // Latitude and longitude are 8-byte doubles at offsets 76 and 84. They are used as
            // read, with no scaling anywhere in this struct.
            result.latitude = BitConverter.ToDouble(ba, i); i += 8;
            result.longitude = BitConverter.ToDouble(ba, i); i += 8;
            result.fix = (gps_fixIndicator_e)BitConverter.ToUInt32(ba, i); i += 4;
            result.satellitesUsed = BitConverter.ToUInt32(ba, i); i += 4;
            result.PDOP = BitConverter.ToSingle(ba, i); i += 4;
            result.HDOP = BitConverter.ToSingle(ba, i); i += 4;
            result.VDOP = BitConverter.ToSingle(ba, i); i += 4;
            result.altitudeMSLMetres = BitConverter.ToSingle(ba, i); i += 4;
            result.geoidSeparationMetres = BitConverter.ToSingle(ba, i); i += 4;
            result.mode = (gps_mode_e)BitConverter.ToUInt32(ba, i); i += 4;
            // A 4-byte flag like gpsDataValid; only its first byte is tested.
            result.autoMode = BitConverter.ToBoolean(ba, i); i += 4;
            result.fixDimension = (gps_fixD_e)BitConverter.ToUInt32(ba, i); i += 4;
            result.ageDiffDataSeconds = BitConverter.ToSingle(ba, i); i += 4;
            result.diffRefStationId = BitConverter.ToUInt32(ba, i); i += 4;
            result.sdLatitudeMetres = BitConverter.ToSingle(ba, i); i += 4;
            result.sdLongitudeMetres = BitConverter.ToSingle(ba, i); i += 4;
            result.sdAltitudeMetres = BitConverter.ToSingle(ba, i); i += 4;
            // Three 8-byte values, 24 bytes in all, ending at offset 176.
            result.rtkRefStationPosition.x = BitConverter.ToInt64(ba, i); i += 8;
            result.rtkRefStationPosition.y = BitConverter.ToInt64(ba, i); i += 8;
            result.rtkRefStationPosition.z = BitConverter.ToInt64(ba, i); i += 8;
            result.datumWkid = BitConverter.ToUInt32(ba, i); i += 4;
            result.gpsAntennaHeightMetres = BitConverter.ToSingle(ba, i); i += 4;
            result.sdSemiMajorAxisMetres = BitConverter.ToSingle(ba, i); i += 4;
            result.sdSemiMinorAxisMetres = BitConverter.ToSingle(ba, i); i += 4;
            result.twoDrmsMetres = BitConverter.ToSingle(ba, i); i += 4;

            return result;
        }


        /// <summary>
        /// Writes fields into the current CSV record without ending it, so the caller must finish
        /// the row. The first 8 columns are always written; the other 26 are written only when
        /// gpsDataValid is true, so an invalid record yields a short row under the 34-column header
        /// from GetHeaderText.
        /// </summary>
        public void WriteLogData(CsvWriter csv, DatalogDateFormat fmt)
        {
            // en-us formatting fixes the decimal separator as '.' whatever the machine's locale.
            // Passing true lets user overrides apply when the user's own culture is en-US.
            CultureInfo culture = new CultureInfo("en-us", true);

            csv.WriteField(this.userLogEventCount.ToString(culture));
            // Uses the description text from EnumDescription rather than the enum member name used
            // for most enum columns here.
            csv.WriteField(EnumDescription.GetDescription(logEvent)); // Note that PC Log Viewer has different strings (mode & position)
            csv.WriteField(this.survey.ToString(culture));
            // Enum ToString gives the member name, or the number for a value with no named member.
            csv.WriteField(this.utility.ToString());
            csv.WriteField(this.surveyTimeDate.ToString(culture));
            csv.WriteField(this.surveyTicks.ToString(culture));
            csv.WriteField(this.gpsSource.ToString());
            // Written as "True" or "False"; this flag decides whether the remaining columns
            // appear.
            csv.WriteField(this.gpsDataValid.ToString());

            // The DateTime is built from the date fields without a guard, so a record flagged
            // valid with an out-of-range day, month or year throws ArgumentOutOfRangeException
            // here. MakePBLog falls back to a fixed time in that case instead.
            if (this.gpsDataValid)
            {
                DateTime datetime;
                datetime = new DateTime(this.dateTime.tm_year + 1900, this.dateTime.tm_mon + 1
                    , this.dateTime.tm_mday);
                // DataLogDate formats only the date part according to fmt; the time of day is
                // assembled by hand below.
                DataLogDate dateFormatter = new DataLogDate(fmt);

                string time;
                // Hour, minute and second are not zero-padded, but milliseconds are: 9, 5, 7 and
                // 42 give "9:5:7.042".
                time = this.dateTime.tm_hour.ToString() + ":";
                time += this.dateTime.tm_min.ToString() + ":";
                time += this.dateTime.tm_sec.ToString() + ".";
                time += this.milliseconds.ToString("D3");

                csv.WriteField(dateFormatter.getDateStr(datetime) + " " + time);
                // Seven decimal places, so 51.5 is written as 51.5000000.
                csv.WriteField(this.latitude.ToString("F7", culture));
                csv.WriteField(this.longitude.ToString("F7", culture));
                csv.WriteField(this.fix.ToString());
                csv.WriteField(this.satellitesUsed.ToString(culture));
                csv.WriteField(this.PDOP.ToString(culture));
                csv.WriteField(this.HDOP.ToString(culture));
                csv.WriteField(this.VDOP.ToString(culture));
                csv.WriteField(this.altitudeMSLMetres.ToString(culture));
                csv.WriteField(this.geoidSeparationMetres.ToString(culture));
                csv.WriteField(this.mode.ToString());
                csv.WriteField(this.autoMode.ToString());
                // Description text from EnumDescription again, as in the event column.
                csv.WriteField(EnumDescription.GetDescription(fixDimension));
                csv.WriteField(this.ageDiffDataSeconds.ToString(culture));
                csv.WriteField(this.diffRefStationId.ToString(culture));
                csv.WriteField(this.sdLatitudeMetres.ToString(culture));
                csv.WriteField(this.sdLongitudeMetres.ToString(culture));
                csv.WriteField(this.sdAltitudeMetres.ToString(culture));
                csv.WriteField(this.rtkRefStationPosition.x.ToString(culture));
                csv.WriteField(this.rtkRefStationPosition.y.ToString(culture));
                csv.WriteField(this.rtkRefStationPosition.z.ToString(culture));
                csv.WriteField(this.datumWkid.ToString(culture));
                csv.WriteField(this.gpsAntennaHeightMetres.ToString(culture));
                csv.WriteField(sdSemiMajorAxisMetres.ToString(culture));
                csv.WriteField(sdSemiMinorAxisMetres.ToString(culture));
                csv.WriteField(twoDrmsMetres.ToString(culture));
            }
        }

        /// <summary>
        /// Builds the same columns as WriteLogData, in the same order and under the same 8-or-34
        /// rule, as OpenXML cells. Counts and measurements are typed Number and everything else is
        /// typed String. Each cell gets only a value and a type, so its position comes from where
        /// the caller puts it.
        /// </summary>
        public IList<Cell> WriteLogDataXls(DatalogDateFormat fmt)
        {
            IList<Cell> cells = new List<Cell>();
            // Number cells hold the text as formatted, so the en-us '.' separator is what lets
            // spreadsheet tools read them as numbers.
            CultureInfo culture = new CultureInfo("en-us", true);

            // Event count column; it shows 1 for a stored 0 because of the +1 in FromByteArray.
            cells.Add(new Cell()
            {
                CellValue = new CellValue(this.userLogEventCount.ToString(culture)),
                DataType = new EnumValue<CellValues>(CellValues.Number)
            });
            cells.Add(new Cell()
            {
                CellValue = new CellValue(EnumDescription.GetDescription(logEvent)), // Note that PC Log Viewer has different strings (mode & position)
                DataType = new EnumValue<CellValues>(CellValues.String)
            });
            cells.Add(new Cell()
            {
                CellValue = new CellValue(this.survey.ToString(culture)),
                DataType = new EnumValue<CellValues>(CellValues.Number)
            });
            cells.Add(new Cell()
            {
                CellValue = new CellValue(this.utility.ToString()),
                DataType = new EnumValue<CellValues>(CellValues.String)
            });
            cells.Add(new Cell()
            {
                CellValue = new CellValue(this.surveyTimeDate.ToString(culture)),
                DataType = new EnumValue<CellValues>(CellValues.Number)
            });
            cells.Add(new Cell()
            {
                CellValue = new CellValue(this.surveyTicks.ToString(culture)),
                DataType = new EnumValue<CellValues>(CellValues.Number)
            });
            cells.Add(new Cell()
            {
                CellValue = new CellValue(this.gpsSource.ToString()),
                DataType = new EnumValue<CellValues>(CellValues.String)
            });
            // The flag goes in as "True" or "False" text, not as a spreadsheet boolean.
            cells.Add(new Cell()
            {
                CellValue = new CellValue(this.gpsDataValid.ToString()),
                DataType = new EnumValue<CellValues>(CellValues.String)
            });

            // Same unguarded date construction as the CSV path, so a valid flag with bad date
            // fields throws here too.
            if (this.gpsDataValid)
            {
                DateTime datetime;
                datetime = new DateTime(this.dateTime.tm_year + 1900, this.dateTime.tm_mon + 1
                    , this.dateTime.tm_mday);
                DataLogDate dateFormatter = new DataLogDate(fmt);

                string time;
                time = this.dateTime.tm_hour.ToString() + ":";
                time += this.dateTime.tm_min.ToString() + ":";
                time += this.dateTime.tm_sec.ToString() + ".";
                time += this.milliseconds.ToString("D3");

                // The combined date and time goes in as a String cell, so the sheet sees text
                // rather than a date serial number.
                cells.Add(new Cell()
                {
                    CellValue = new CellValue(dateFormatter.getDateStr(datetime) + " " + time),
                    DataType = new EnumValue<CellValues>(CellValues.String)
                });
                // F7 text in a Number cell; the sheet holds the numeric value, so 51.5000000 reads
                // as 51.5.
                cells.Add(new Cell()
                {
                    CellValue = new CellValue(this.latitude.ToString("F7", culture)),
                    DataType = new EnumValue<CellValues>(CellValues.Number)
                });
                cells.Add(new Cell()
                {
                    CellValue = new CellValue(this.longitude.ToString("F7", culture)),
                    DataType = new EnumValue<CellValues>(CellValues.Number)
                });
                cells.Add(new Cell()
                {
                    CellValue = new CellValue(this.fix.ToString()),
                    DataType = new EnumValue<CellValues>(CellValues.String)
                });
                cells.Add(new Cell()
                {
                    CellValue = new CellValue(this.satellitesUsed.ToString(culture)),
                    DataType = new EnumValue<CellValues>(CellValues.Number)
                });
                cells.Add(new Cell()
                {
                    CellValue = new CellValue(this.PDOP.ToString(culture)),
                    DataType = new EnumValue<CellValues>(CellValues.Number)
                });
                cells.Add(new Cell()
                {
                    CellValue = new CellValue(this.HDOP.ToString(culture)),
                    DataType = new EnumValue<CellValues>(CellValues.Number)
                });
                cells.Add(new Cell()
                {
                    CellValue = new CellValue(this.VDOP.ToString(culture)),
                    DataType = new EnumValue<CellValues>(CellValues.Number)
                });
                cells.Add(new Cell()
                {
                    CellValue = new CellValue(this.altitudeMSLMetres.ToString(culture)),
                    DataType = new EnumValue<CellValues>(CellValues.Number)
                });
                cells.Add(new Cell()
                {
                    CellValue = new CellValue(this.geoidSeparationMetres.ToString(culture)),
                    DataType = new EnumValue<CellValues>(CellValues.Number)
                });
                cells.Add(new Cell()
                {
                    CellValue = new CellValue(this.mode.ToString()),
                    DataType = new EnumValue<CellValues>(CellValues.String)
                });
                cells.Add(new Cell()
                {
                    CellValue = new CellValue(this.autoMode.ToString()),
                    DataType = new EnumValue<CellValues>(CellValues.String)
                });
                cells.Add(new Cell()
                {
                    CellValue = new CellValue(EnumDescription.GetDescription(fixDimension)),
                    DataType = new EnumValue<CellValues>(CellValues.String)
                });
                cells.Add(new Cell()
                {
                    CellValue = new CellValue(this.ageDiffDataSeconds.ToString(culture)),
                    DataType = new EnumValue<CellValues>(CellValues.Number)
                });
                cells.Add(new Cell()
                {
                    CellValue = new CellValue(this.diffRefStationId.ToString(culture)),
                    DataType = new EnumValue<CellValues>(CellValues.Number)
                });
                cells.Add(new Cell()
                {
                    CellValue = new CellValue(this.sdLatitudeMetres.ToString(culture)),
                    DataType = new EnumValue<CellValues>(CellValues.Number)
                });
                cells.Add(new Cell()
                {
                    CellValue = new CellValue(this.sdLongitudeMetres.ToString(culture)),
                    DataType = new EnumValue<CellValues>(CellValues.Number)
                });
                cells.Add(new Cell()
                {
                    CellValue = new CellValue(this.sdAltitudeMetres.ToString(culture)),
                    DataType = new EnumValue<CellValues>(CellValues.Number)
                });
                // RTK coordinates become whole-number cells because they are 8-byte integers.
                cells.Add(new Cell()
                {
                    CellValue = new CellValue(this.rtkRefStationPosition.x.ToString(culture)),
                    DataType = new EnumValue<CellValues>(CellValues.Number)
                });
                cells.Add(new Cell()
                {
                    CellValue = new CellValue(this.rtkRefStationPosition.y.ToString(culture)),
                    DataType = new EnumValue<CellValues>(CellValues.Number)
                });
                cells.Add(new Cell()
                {
                    CellValue = new CellValue(this.rtkRefStationPosition.z.ToString(culture)),
                    DataType = new EnumValue<CellValues>(CellValues.Number)
                });
                cells.Add(new Cell()
                {
                    CellValue = new CellValue(this.datumWkid.ToString(culture)),
                    DataType = new EnumValue<CellValues>(CellValues.Number)
                });
                cells.Add(new Cell()
                {
                    CellValue = new CellValue(this.gpsAntennaHeightMetres.ToString(culture)),
                    DataType = new EnumValue<CellValues>(CellValues.Number)
                });
                cells.Add(new Cell()
                {
                    CellValue = new CellValue(sdSemiMajorAxisMetres.ToString(culture)),
                    DataType = new EnumValue<CellValues>(CellValues.Number)
                });
                cells.Add(new Cell()
                {
                    CellValue = new CellValue(sdSemiMinorAxisMetres.ToString(culture)),
                    DataType = new EnumValue<CellValues>(CellValues.Number)
                });
                cells.Add(new Cell()
                {
                    CellValue = new CellValue(twoDrmsMetres.ToString(culture)),
                    DataType = new EnumValue<CellValues>(CellValues.Number)
                });
            }

            return cells;
        }

        /// <summary>
        /// Returns the CSV header line for the 34 columns WriteLogData can write, in the same
        /// order. Keep this string, GetHeaderXls and both writers in step when a column changes.
        /// Rows from invalid records fill only the first 8 of these columns.
        /// </summary>
        public string GetHeaderText()
        {
           string text;
           
           text = "Event Count,Event,"; // UserLogEventCount
           text += "Survey Number,Utility,Survey Time Date,Survey Ticks,";
           text += "GPS Source,GPS Data Valid,";
           text += "GPS DateTime,Latitude,Longitude,GPS Fix,Satellites Used,";
           text += "PDOP,HDOP,VDOP,Altitude(m),Geoid Separation,";
           text += "GPS Mode,Automode,Fix Dimension,";
           text += "Age Diff. Data (secs),Ref Station ID,";
           text += "SD Latitude(m),SD Longitude(m),SD Altitude(m),";
           text += "RTK Ref.Station X,RTK Ref.Station Y,RTK Ref.Station Z,";
           text += "Datum WKID,Antenna Height(m),";
           text += "SD Semi Major Axis(m),SD Semi Minor(m),2DRMS(m)";

           return text;
        }

        /// <summary>
        /// The 34 headings in the same order as GetHeaderText, as cells for use with
        /// WriteLogDataXls.
        /// </summary>
        public IList<Cell>GetHeaderXls()
        {
            List<Cell> cells = new List<Cell>();

            // Every heading is String-typed, including those over numeric columns.
            cells.Add(new Cell()
            {
                CellValue = new CellValue("Event Count"), // UserLogEventCount
                DataType = new EnumValue<CellValues>(CellValues.String)
            });
            cells.Add(new Cell()
            {
                CellValue = new CellValue("Event"),
                DataType = new EnumValue<CellValues>(CellValues.String)
            });
            cells.Add(new Cell()
            {
                CellValue = new CellValue("Survey Number"),
                DataType = new EnumValue<CellValues>(CellValues.String)
            });
            cells.Add(new Cell()
            {
                CellValue = new CellValue("Utility"),
                DataType = new EnumValue<CellValues>(CellValues.String)
            });
            cells.Add(new Cell()
            {
                CellValue = new CellValue("Survey Time Date"),
                DataType = new EnumValue<CellValues>(CellValues.String)
            });
            cells.Add(new Cell()
            {
                CellValue = new CellValue("Survey Ticks"),
                DataType = new EnumValue<CellValues>(CellValues.String)
            });
            cells.Add(new Cell()
            {
                CellValue = new CellValue("GPS Source"),
                DataType = new EnumValue<CellValues>(CellValues.String)
            });
            cells.Add(new Cell()
            {
                CellValue = new CellValue("GPS Data Valid"),
                DataType = new EnumValue<CellValues>(CellValues.String)
            });
            cells.Add(new Cell()
            {
                CellValue = new CellValue("GPS DateTime"),
                DataType = new EnumValue<CellValues>(CellValues.String)
            });
            cells.Add(new Cell()
            {
                CellValue = new CellValue("Latitude"),
                DataType = new EnumValue<CellValues>(CellValues.String)
            });
            cells.Add(new Cell()
            {
                CellValue = new CellValue("Longitude"),
                DataType = new EnumValue<CellValues>(CellValues.String)
            });
            cells.Add(new Cell()
            {
                CellValue = new CellValue("GPS Fix"),
                DataType = new EnumValue<CellValues>(CellValues.String)
            });
            cells.Add(new Cell()
            {
                CellValue = new CellValue("Satellites Used"),
                DataType = new EnumValue<CellValues>(CellValues.String)
            });
            cells.Add(new Cell()
            {
                CellValue = new CellValue("PDOP"),
                DataType = new EnumValue<CellValues>(CellValues.String)
            });
            cells.Add(new Cell()
            {
                CellValue = new CellValue("HDOP"),
                DataType = new EnumValue<CellValues>(CellValues.String)
            });
            cells.Add(new Cell()
            {
                CellValue = new CellValue("VDOP"),
                DataType = new EnumValue<CellValues>(CellValues.String)
            });
            cells.Add(new Cell()
            {
                CellValue = new CellValue("Altitude(m)"),
                DataType = new EnumValue<CellValues>(CellValues.String)
            });
            cells.Add(new Cell()
            {
                CellValue = new CellValue("Geoid Separation"),
                DataType = new EnumValue<CellValues>(CellValues.String)
            });
            cells.Add(new Cell()
            {
                CellValue = new CellValue("GPS Mode"),
                DataType = new EnumValue<CellValues>(CellValues.String)
            });
            cells.Add(new Cell()
            {
                CellValue = new CellValue("Automode"),
                DataType = new EnumValue<CellValues>(CellValues.String)
            });
            cells.Add(new Cell()
            {
                CellValue = new CellValue("Fix Dimension"),
                DataType = new EnumValue<CellValues>(CellValues.String)
            });
            cells.Add(new Cell()
            {
                CellValue = new CellValue("Age Diff. Data (secs)"),
                DataType = new EnumValue<CellValues>(CellValues.String)
            });
            cells.Add(new Cell()
            {
                CellValue = new CellValue("Ref Station ID"),
                DataType = new EnumValue<CellValues>(CellValues.String)
            });
            cells.Add(new Cell()
            {
                CellValue = new CellValue("SD Latitude(m)"),
                DataType = new EnumValue<CellValues>(CellValues.String)
            });
            cells.Add(new Cell()
            {
                CellValue = new CellValue("SD Longitude(m)"),
                DataType = new EnumValue<CellValues>(CellValues.String)
            });
            cells.Add(new Cell()
            {
                CellValue = new CellValue("SD Altitude(m)"),
                DataType = new EnumValue<CellValues>(CellValues.String)
            });
            cells.Add(new Cell()
            {
                CellValue = new CellValue("RTK Ref.Station X"),
                DataType = new EnumValue<CellValues>(CellValues.String)
            });
            cells.Add(new Cell()
            {
                CellValue = new CellValue("RTK Ref.Station Y"),
                DataType = new EnumValue<CellValues>(CellValues.String)
            });
            cells.Add(new Cell()
            {
                CellValue = new CellValue("RTK Ref.Station Z"),
                DataType = new EnumValue<CellValues>(CellValues.String)
            });
            cells.Add(new Cell()
            {
                CellValue = new CellValue("Datum WKID"),
                DataType = new EnumValue<CellValues>(CellValues.String)
            });
            cells.Add(new Cell()
            {
                CellValue = new CellValue("Antenna Height(m)"),
                DataType = new EnumValue<CellValues>(CellValues.String)
            });
            cells.Add(new Cell()
            {
                CellValue = new CellValue("SD Semi Major Axis(m)"),
                DataType = new EnumValue<CellValues>(CellValues.String)
            });
            cells.Add(new Cell()
            {
                CellValue = new CellValue("SD Semi Minor Axis(m)"),
                DataType = new EnumValue<CellValues>(CellValues.String)
            });
            cells.Add(new Cell()
            {
                CellValue = new CellValue("2DRMS(m)"),
                DataType = new EnumValue<CellValues>(CellValues.String)
            });

            return cells;
        }
    }
}
