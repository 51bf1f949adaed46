/*
 * Decodes one GPS datalog record from a raw byte buffer and re-emits it as a protobuf Gps message,
 * a CSV row or a list of spreadsheet cells. FromByteArray fills the struct field by field at fixed
 * offsets just past the datalog header. The resulting value is then passed to MakePBLog, or has
 * WriteLogData or WriteLogDataXls called on it. GetHeaderText and GetHeaderXls produce the
 * matching column titles, and their order must stay in step with the two writers, which emit the
 * same fields in the same order. Every satellite loop runs MAX_SATELLITE_CHANNELS times, so that
 * constant fixes both the number of bytes read and the number of columns written.
 */
using CsvHelper;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Globalization;
using System.Xml.Serialization;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Spreadsheet;
using MyLocator3;

namespace dorriFen
{
    /// <summary>
    /// Sequential with Pack = 1 lays out the marshalled form in declaration order with no padding
    /// between fields; FromByteArray does not use marshalling, though, and walks its own fixed
    /// offsets.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct DatalogGpsRecordV1
    {
        gps_source_e gpsSource;                 ///< Source of this sample, INTERNAL or EXTERNAL
        public bool gpsDataValid;               ///< Is this GPS data considered valid?
        /// <summary>
        /// Fields follow the C struct tm convention: tm_year counts from 1900 and tm_mon from 0,
        /// and every conversion in this struct adds those offsets back before building a DateTime.
        /// </summary>
        public GPSdatetime dateTime;            ///< The date/time of this data sample
        /// <summary>
        /// MakePBLog adds this straight onto the millisecond timestamp and the writers print it
        /// padded to three digits, so values are expected to stay below 1000.
        /// </summary>
        uint milliseconds;                      ///< Milliseconds for the date/time above.
        public double latitude;                 ///< The latitude of this GPS record, in fractional degrees
        public double longitude;                ///< The longitude of this GPS record, in fractional degrees
        public gps_fixIndicator_e fix;          ///< The fix type, @ref gps_fixIndicator_e
        public UInt32 satellitesUsed;           ///< How many satellites were used in the fix
        /// <summary>
        /// Sets the size of both inline arrays and every satellite loop: at 12 it makes
        /// FromByteArray read 48 bytes of channel PRNs and 192 bytes of satellite info, and makes
        /// the header and row writers emit 12 plus 48 satellite columns.
        /// </summary>
        const int MAX_SATELLITE_CHANNELS = 12;  ///< How many satellite channels the GPS supports
        /// <summary>
        /// ByValArray with SizeConst makes the marshalled struct carry the array inline as exactly
        /// MAX_SATELLITE_CHANNELS elements rather than as a reference.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = MAX_SATELLITE_CHANNELS)]
        int[] satellites;                       ///< For each of the 12 channels, the PRN being tracked, -1 if this channel is not in use
        uint satellitesInView;                  ///< How many satellites are visible
        /// <summary>
        /// Same inline layout; FromByteArray reads each gps_satelliteInfo_s element as four 4-byte
        /// values, 16 bytes per channel.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = MAX_SATELLITE_CHANNELS)]
        gps_satelliteInfo_s[] satellitesInfo;   ///< Information about each satellite.

        public float PDOP;                      ///< Positional (3D) Dilution Of Precision
        public float HDOP;                      ///< Horizontal (2D) Dilution of Precision
        public float VDOP;                      ///< Vertical Dilution Of Precision
        public float altitudeMSLMetres;         ///< Antenna altitude above mean sea level (-10k to 100k metres)
        public float geoidSeparationMetres;     ///< Height of geoid above WGS ellipsoid (-1k to 10k)                                                
        float speedOverGroundKnots;             ///< Ground Speed (knots)
        float speedOverGroundKph;               ///< Ground Speed (kph)
        float courseOverGroundDegrees;          ///< Course over ground (051 = 51 degrees)
        public gps_mode_e mode;                 ///< Mode, See gps_mode_e above.
        public bool autoMode;                   ///< Automatic mode?
        public gps_fixD_e fixDimension;         ///< When fixed, is this a 2D or 3D fix?

        // Constructor, creates an initialized structure with arrays of the given size
        public DatalogGpsRecordV1(int size = MAX_SATELLITE_CHANNELS)
        {
            // Sets every scalar to zero or its no-fix enum value and allocates both arrays with
            // length size; the parser and writers index MAX_SATELLITE_CHANNELS entries, so the
            // arrays must be at least that long.
            gpsSource = gps_source_e.INTERNAL; 
            gpsDataValid = false;
            // An all-zero tm leaves tm_mday at 0, which is not a valid day, so MakePBLog falls
            // back to its fixed date for such a record, and the CSV/XLS writers throw if
            // gpsDataValid is set without a real date.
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
            latitude =  longitude = 0.0;
            HDOP = PDOP = VDOP = 0.0f; 
            altitudeMSLMetres = geoidSeparationMetres = 0.0f;
            speedOverGroundKnots = speedOverGroundKph = courseOverGroundDegrees = 0.0f;
            satellitesInView = satellitesUsed = 0;
            fixDimension = gps_fixD_e.GPS_FIXD_NOT_AVAILABLE; 
            mode = gps_mode_e.NO_FIX; 
            autoMode = false;
            satellites = new int[size];
            satellitesInfo = new gps_satelliteInfo_s[size];

        }

        /// <summary>
        /// Copies the fields the protobuf Gps message carries, translating each enum through
        /// ConvertPb; the satellite arrays, satellitesInView, both speeds and the course are not
        /// carried into the message.
        /// </summary>
        public static PbLog2.Gps MakePBLog(DatalogGpsRecordV1 v1, DatalogHeader header)
        { 
            // A fresh message is built for each call; v1 is a struct passed by value, so the
            // caller's copy is not changed.
            PbLog2.Gps gps = new PbLog2.Gps(); 

            gps.Source = ConvertPb.gpsSourceToPb(v1.gpsSource);
            gps.Valid = v1.gpsDataValid;
            // Epoch for the Time field; both DateTimes have unspecified kind, so the difference is
            // taken with no time-zone conversion.
            DateTime origin = new DateTime(1970, 1, 1); 
            DateTime logTime;
            try
            {
                // The +1900 and +1 undo the tm offsets; tm_wday, tm_yday and tm_isdst are not
                // used. If the constructor rejects the values (day 0, month 13, hour 24 and so on)
                // the catch substitutes a fixed date, so a bad timestamp never aborts the
                // conversion.
                logTime = new DateTime(v1.dateTime.tm_year + 1900, v1.dateTime.tm_mon + 1, v1.dateTime.tm_mday, v1.dateTime.tm_hour,
                v1.dateTime.tm_min, v1.dateTime.tm_sec);
            }
            catch (Exception) { logTime = new DateTime(2000, 1, 1); }
            TimeSpan diff = logTime - origin;
            // The DateTime has no sub-second part, so TotalSeconds is a whole number and the cast
            // drops nothing.
            ulong ts = (ulong)diff.TotalSeconds;
            // Time is milliseconds since the epoch: whole seconds times 1000 plus the record's
            // milliseconds. For the fallback date the seconds are 946684800, so with milliseconds
            // = 250 Time becomes 946684800250.
            gps.Time = (ts * 1000) + v1.milliseconds;

            gps.Latitude = v1.latitude;
            gps.Longitude = v1.longitude;
            gps.Fix = ConvertPb.gpsFixToPb(v1.fix);
            gps.SatellitesUsed = v1.satellitesUsed;
            gps.Pdop = v1.PDOP;
            gps.Hdop = v1.HDOP;
            gps.Vdop = v1.VDOP;
            gps.AltitudeMslMetres = v1.altitudeMSLMetres;
            gps.GeoidSeparationMetres = v1.geoidSeparationMetres;
            gps.Mode = ConvertPb.gpsModeToPb(v1.mode);
            gps.AutoMode = v1.autoMode;
            gps.FixDimension = ConvertPb.gpsFixDimensionToPb(v1.fixDimension);    
            return gps; 
        }

        /// <summary>
        /// Parses the record body that follows the datalog header in ba, starting at index +
        /// DatalogHeaderSize.Size, as a fixed sequence of 4- and 8-byte values in the machine's
        /// byte order. The body is 360 bytes: 48 for source, valid flag, tm and milliseconds, 16
        /// for latitude and longitude, 8 for fix and satellites used, 48 for channel PRNs, 4 for
        /// satellites in view, 192 for satellite info, 32 for eight floats and 12 for mode, auto
        /// mode and fix dimension. BitConverter throws if ba ends early.
        /// </summary>
        public static DatalogGpsRecordV1 FromByteArray(byte[] ba, int index = 0)
        {
            // Starting from a constructed value guarantees that both arrays exist with 12 slots
            // before the loops below write into them.
            DatalogGpsRecordV1 v1 = new DatalogGpsRecordV1(MAX_SATELLITE_CHANNELS);

            int ptr = DatalogHeaderSize.Size + index;
            // Enum casts do not validate; a value outside the enum is kept as its raw number and
            // later prints as that number through ToString.
            v1.gpsSource = (gps_source_e)BitConverter.ToUInt32(ba, ptr); ptr += 4;
            // The flag occupies 4 bytes, but ToBoolean looks only at the first: any non-zero first
            // byte gives true, and the other three are skipped by ptr += 4.
            v1.gpsDataValid = BitConverter.ToBoolean(ba, ptr); ptr += 4;
            // Nine 4-byte tm fields in seconds, minutes, hours, day, month, year, weekday,
            // day-of-year and DST order; the read order here is the only thing that maps buffer
            // bytes to fields.
            v1.dateTime.tm_sec = BitConverter.ToInt32(ba, ptr); ptr += 4;
            v1.dateTime.tm_min = BitConverter.ToInt32(ba, ptr); ptr += 4;
            v1.dateTime.tm_hour = BitConverter.ToInt32(ba, ptr); ptr += 4;
            v1.dateTime.tm_mday = BitConverter.ToInt32(ba, ptr); ptr += 4;
            v1.dateTime.tm_mon = BitConverter.ToInt32(ba, ptr); ptr += 4;
            v1.dateTime.tm_year = BitConverter.ToInt32(ba, ptr); ptr += 4;
            v1.dateTime.tm_wday = BitConverter.ToInt32(ba, ptr); ptr += 4;
            v1.dateTime.tm_yday = BitConverter.ToInt32(ba, ptr); ptr += 4;
            v1.dateTime.tm_isdst = BitConverter.ToInt32(ba, ptr); ptr += 4;
            v1.milliseconds = BitConverter.ToUInt32(ba, ptr); ptr += 4;
            v1.latitude = BitConverter.ToDouble(ba, ptr); ptr += 8;
            v1.longitude = BitConverter.ToDouble(ba, ptr); ptr += 8;
            v1.fix = (gps_fixIndicator_e)BitConverter.ToUInt32(ba, ptr); ptr += 4;
            v1.satellitesUsed = BitConverter.ToUInt32(ba, ptr); ptr += 4;
            // Reads all MAX_SATELLITE_CHANNELS slots regardless of satellitesUsed, so unused
            // channels are still consumed and later offsets stay aligned.
            for (int i = 0; i < MAX_SATELLITE_CHANNELS; i++)
            {
                v1.satellites[i] = BitConverter.ToInt32(ba, ptr); 
                ptr += 4;
            }
            v1.satellitesInView = BitConverter.ToUInt32(ba, ptr); ptr += 4;

            // Each satellite entry is 16 bytes, with id, elevation and azimuth unsigned and SNR
            // signed; every channel is read whatever satellitesInView says.
            for (int i = 0; i < MAX_SATELLITE_CHANNELS; i++)
            {
                v1.satellitesInfo[i].id = BitConverter.ToUInt32(ba, ptr); ptr += 4;
                v1.satellitesInfo[i].elevationDegrees = BitConverter.ToUInt32(ba, ptr); ptr += 4;
                v1.satellitesInfo[i].azimuthDegrees = BitConverter.ToUInt32(ba, ptr); ptr += 4;
                v1.satellitesInfo[i].SNRdBHz = BitConverter.ToInt32(ba, ptr); ptr += 4;
            }

            // Eight consecutive 4-byte IEEE floats; as above, only this order ties each value to
            // its field.
            v1.PDOP = BitConverter.ToSingle(ba, ptr); ptr += 4;
            v1.HDOP = BitConverter.ToSingle(ba, ptr); ptr += 4;
            v1.VDOP = BitConverter.ToSingle(ba, ptr); ptr += 4;
            v1.altitudeMSLMetres = BitConverter.ToSingle(ba, ptr); ptr += 4;
            v1.geoidSeparationMetres = BitConverter.ToSingle(ba, ptr); ptr += 4;
            v1.speedOverGroundKnots = BitConverter.ToSingle(ba, ptr); ptr += 4;
            v1.speedOverGroundKph = BitConverter.ToSingle(ba, ptr); ptr += 4;
            v1.courseOverGroundDegrees = BitConverter.ToSingle(ba, ptr); ptr += 4;

            v1.mode = (gps_mode_e)BitConverter.ToUInt32(ba, ptr); ptr += 4;
            // Same 4-byte boolean rule as gpsDataValid: only the first byte decides the value.
            v1.autoMode = BitConverter.ToBoolean(ba, ptr); ptr += 4;
            v1.fixDimension = (gps_fixD_e)BitConverter.ToUInt32(ba, ptr); ptr += 4;

            return v1;
        }

        /***
         * 
         * Write datalog record to CSV file
         * 
         * ***/
        public void WriteLogData(CsvWriter csv, DatalogDateFormat fmt)
        {
            // Appends one CSV row to the writer's current record, in the same column order as
            // GetHeaderText(0); this method does not end the record. Numbers are formatted with an
            // en-US culture, so decimals use '.' whatever the machine's locale.
            System.Globalization.CultureInfo ci = new System.Globalization.CultureInfo("en-us", true);

            csv.WriteField(gpsSource.ToString());
            csv.WriteField(gpsDataValid.ToString());

            // When the data is not valid only the first two fields are written, so such rows are
            // 77 columns shorter than the 79-column header.
            if(gpsDataValid)
            {
                // Only the date part goes through DataLogDate, so its format follows fmt; the time
                // is built by hand. new DateTime throws ArgumentOutOfRangeException for a day of 0
                // or other out-of-range tm values, and nothing here catches it.
                DateTime dt = new DateTime(dateTime.tm_year + 1900, dateTime.tm_mon + 1, dateTime.tm_mday );
                DataLogDate dld = new DataLogDate(fmt);
                // Hours, minutes and seconds are not zero-padded, but milliseconds are padded to
                // three digits: tm_hour 9, tm_min 5, tm_sec 7 and milliseconds 42 give
                // "9:5:7.042".
                string tm = dateTime.tm_hour.ToString() + ":";
                tm += dateTime.tm_min.ToString() + ":";
                tm += dateTime.tm_sec.ToString() + ".";
                tm += milliseconds.ToString("D3");
                csv.WriteField(dld.getDateStr(dt) +" "+ tm);
                // F7 keeps exactly seven decimal places, so 51.5 becomes "51.5000000".
                csv.WriteField(latitude.ToString("F7", ci));
                csv.WriteField(longitude.ToString("F7", ci));
                // Enum fields are written by name through ToString, except fixDimension at the
                // end, whose text comes from EnumDescription.GetDescription.
                csv.WriteField(fix.ToString());
                csv.WriteField(satellitesUsed.ToString(ci));
                // Every channel is written, including those marked -1, so the column count is
                // fixed.
                for (int i = 0; i < MAX_SATELLITE_CHANNELS; i++)
                {
                    csv.WriteField(satellites[i].ToString(ci));
                }
                csv.WriteField(satellitesInView.ToString(ci));
                // Four columns per channel in id, elevation, azimuth, SNR order, matching the
                // ID/Elevation/Azimuth/SNR groups in the header.
                for (int i = 0; i < MAX_SATELLITE_CHANNELS; i++)
                {
                    csv.WriteField(satellitesInfo[i].id.ToString(ci));
                    csv.WriteField(satellitesInfo[i].elevationDegrees.ToString(ci));
                    csv.WriteField(satellitesInfo[i].azimuthDegrees.ToString(ci));
                    csv.WriteField(satellitesInfo[i].SNRdBHz.ToString(ci));
                }
                csv.WriteField(PDOP.ToString(ci));
                csv.WriteField(HDOP.ToString(ci));
                csv.WriteField(VDOP.ToString(ci));
                csv.WriteField(altitudeMSLMetres.ToString(ci));
                csv.WriteField(geoidSeparationMetres.ToString(ci));

                // The speeds and course are written here even though MakePBLog does not carry
                // them.
                csv.WriteField(speedOverGroundKnots.ToString(ci));
                csv.WriteField(speedOverGroundKph.ToString(ci));
                csv.WriteField(courseOverGroundDegrees.ToString(ci));

                csv.WriteField(mode.ToString());
                csv.WriteField(autoMode.ToString());
                csv.WriteField(EnumDescription.GetDescription(fixDimension));
            }
        }

        /***
         * Write data to an XLS file
         *
         ***/
        public IList<Cell> WriteLogDataXls(DatalogDateFormat fmt)
        {
            // Builds the same values as WriteLogData, in the same order, as OpenXML cells for the
            // caller to place into a row. The cells carry no cell reference, so each one's column
            // comes only from its position in the list.
            IList<Cell> xlscell = new List<Cell>();         // Cell values
            System.Globalization.CultureInfo ci = new System.Globalization.CultureInfo("en-us", true);

            xlscell.Add(new Cell()
            {
                CellValue = new CellValue(gpsSource.ToString()),
                DataType = new EnumValue<CellValues>(CellValues.String)
            });
            xlscell.Add(new Cell()
            {
                CellValue = new CellValue(gpsDataValid.ToString()),
                DataType = new EnumValue<CellValues>(CellValues.String)
            });

            // Same validity split as the CSV writer: an invalid record yields just the source and
            // valid-flag cells.
            if (gpsDataValid)
            {
                // Same date/time text as the CSV row, and the same exception if the tm date is out
                // of range.
                DateTime dt = new DateTime(dateTime.tm_year + 1900, dateTime.tm_mon + 1, dateTime.tm_mday);
                DataLogDate dld = new DataLogDate(fmt);
                string tm = dateTime.tm_hour.ToString() + ":";
                tm += dateTime.tm_min.ToString() + ":";
                tm += dateTime.tm_sec.ToString() + ".";
                tm += milliseconds.ToString("D3");
                xlscell.Add(new Cell()
                {
                    CellValue = new CellValue(dld.getDateStr(dt) + " " + tm),
                    DataType = new EnumValue<CellValues>(CellValues.String)
                });
                // Number cells hold the value as text formatted with en-US culture, since
                // spreadsheet XML expects '.' as the decimal separator in a numeric cell value.
                xlscell.Add(new Cell()
                {
                    CellValue = new CellValue(latitude.ToString("F7", ci)),
                    DataType = new EnumValue<CellValues>(CellValues.Number)
                });
                xlscell.Add(new Cell()
                {
                    CellValue = new CellValue(longitude.ToString("F7", ci)),
                    DataType = new EnumValue<CellValues>(CellValues.Number)
                });
                // Enum names and booleans go in as String cells, so text such as "True" is not a
                // spreadsheet boolean.
                xlscell.Add(new Cell()
                {
                    CellValue = new CellValue(fix.ToString()),
                    DataType = new EnumValue<CellValues>(CellValues.String)
                });
                xlscell.Add(new Cell()
                {
                    CellValue = new CellValue(satellitesUsed.ToString(ci)),
                    DataType = new EnumValue<CellValues>(CellValues.Number)
                });
                for (int i = 0; i < MAX_SATELLITE_CHANNELS; i++)
                {
                    // An unused channel's -1 marker is stored as the number -1.
                    xlscell.Add(new Cell()
                    {
                        CellValue = new CellValue(satellites[i].ToString(ci)),
                        DataType = new EnumValue<CellValues>(CellValues.Number)
                    });
                }
                xlscell.Add(new Cell()
                {
                    CellValue = new CellValue(satellitesInView.ToString(ci)),
                    DataType = new EnumValue<CellValues>(CellValues.Number)
                });
                for (int i = 0; i < MAX_SATELLITE_CHANNELS; i++)
                {
                    xlscell.Add(new Cell()
                    {
                        CellValue = new CellValue(satellitesInfo[i].id.ToString(ci)),
                        DataType = new EnumValue<CellValues>(CellValues.Number)
                    });
                    xlscell.Add(new Cell()
                    {
                        CellValue = new CellValue(satellitesInfo[i].elevationDegrees.ToString(ci)),
                        DataType = new EnumValue<CellValues>(CellValues.Number)
                    });
                    xlscell.Add(new Cell()
                    {
                        CellValue = new CellValue(satellitesInfo[i].azimuthDegrees.ToString(ci)),
                        DataType = new EnumValue<CellValues>(CellValues.Number)
                    });
                    xlscell.Add(new Cell()
                    {
                        CellValue = new CellValue(satellitesInfo[i].SNRdBHz.ToString(ci)),
                        DataType = new EnumValue<CellValues>(CellValues.Number)
                    });
                }
                xlscell.Add(new Cell()
                {
                    CellValue = new CellValue(PDOP.ToString(ci)),
                    DataType = new EnumValue<CellValues>(CellValues.Number)
                });
                xlscell.Add(new Cell()
                {
                    CellValue = new CellValue(HDOP.ToString(ci)),
                    DataType = new EnumValue<CellValues>(CellValues.Number)
                });
                xlscell.Add(new Cell()
                {
                    CellValue = new CellValue(VDOP.ToString(ci)),
                    DataType = new EnumValue<CellValues>(CellValues.Number)
                });
                xlscell.Add(new Cell()
                {
                    CellValue = new CellValue(altitudeMSLMetres.ToString(ci)),
                    DataType = new EnumValue<CellValues>(CellValues.Number)
                });
                xlscell.Add(new Cell()
                {
                    CellValue = new CellValue(geoidSeparationMetres.ToString(ci)),
                    DataType = new EnumValue<CellValues>(CellValues.Number)
                });
                xlscell.Add(new Cell()
                {
                    CellValue = new CellValue(speedOverGroundKnots.ToString(ci)),
                    DataType = new EnumValue<CellValues>(CellValues.Number)
                });
                xlscell.Add(new Cell()
                {
                    CellValue = new CellValue(speedOverGroundKph.ToString(ci)),
                    DataType = new EnumValue<CellValues>(CellValues.Number)
                });
                xlscell.Add(new Cell()
                {
                    CellValue = new CellValue(courseOverGroundDegrees.ToString(ci)),
                    DataType = new EnumValue<CellValues>(CellValues.Number)
                });
                xlscell.Add(new Cell()
                {
                    CellValue = new CellValue(mode.ToString()),
                    DataType = new EnumValue<CellValues>(CellValues.String)
                });
                xlscell.Add(new Cell()
                {
                    CellValue = new CellValue(autoMode.ToString()),
                    DataType = new EnumValue<CellValues>(CellValues.String)
                });
                xlscell.Add(new Cell()
                {
                    CellValue = new CellValue(EnumDescription.GetDescription(fixDimension)),
                    DataType = new EnumValue<CellValues>(CellValues.String)
                });
            }
            // A new list is allocated on each call; when gpsDataValid is false it has two entries.
            return xlscell;
        }

        /***
         * 
         * Return CSV heading text
         * 
         * ***/
        public string GetHeaderText(uint type)
        {
            // Returns one comma-separated header line for record type 0, and a fixed placeholder
            // text for any other type. The type 0 line has 79 names and no trailing comma: 7
            // leading columns, 12 satellite columns, Satellites in View, 48 per-channel columns
            // and 11 trailing ones, matching WriteLogData.
            string str = "";

            if (type == 0)
            {
                str = "GPS Source,GPS Data Valid,";
                str += "GPS DateTime,Latitude,Longitude,GPS Fix,Satellites Used,";
                // Satellites
                for (int i = 0; i < MAX_SATELLITE_CHANNELS; i++)
                {
                    // Channel labels are numbered from 0, so they run from Satellite 0 to
                    // Satellite 11.
                    string st = string.Format("Satellite {0},", i);
                    str += st;
                }
                str += "Satellites in View,";
                for (int i = 0; i < MAX_SATELLITE_CHANNELS; i++)
                {
                    // Only the ID label carries the channel number; the Elevation, Azimuth and SNR
                    // titles repeat identically for all 12 channels, so those columns are told
                    // apart only by position.
                    string st = string.Format("ID {0},", i);
                    str += st;
                    str += "Elevation (deg),Azimuth (deg),SNR,";
                }

                // Rest
                str += "PDOP,HDOP,VDOP,Altitude(m),Geoid Separation,Ground Speed (knots),Ground Speed (kph),";
                // The last name has no trailing comma, unlike every piece appended before it.
                str += "Course over ground (deg),GPS Mode,Automode,Fix Dimension";
            }
            else
            {
                // Any type other than 0 returns this text in place of a header, so the caller gets
                // a single-column line rather than an error.
                str = "Unknown Log Record Type";
            }

            return str;
        }

        /***
         * 
         * Return XLS heading text
         * 
         * ***/
        public IList<Cell> GetHeaderXls()
        {
            // Returns the same 79 titles as GetHeaderText(0), as cells in the same order, so each
            // column lines up with WriteLogDataXls. Unlike the text version it takes no type and
            // always returns the GPS headers.
            IList<Cell> xlscell = new List<Cell>();         // Cell values


            xlscell.Add(new Cell()
            {
                CellValue = new CellValue("GPS Source"),
                DataType = new EnumValue<CellValues>(CellValues.String)
            });
            xlscell.Add(new Cell()
            {
                CellValue = new CellValue("GPS Data Valid"),
                DataType = new EnumValue<CellValues>(CellValues.String)
            });
            xlscell.Add(new Cell()
            {
                CellValue = new CellValue("GPS DateTime"),
                DataType = new EnumValue<CellValues>(CellValues.String)
            });
            xlscell.Add(new Cell()
            {
                CellValue = new CellValue("Latitude"),
                DataType = new EnumValue<CellValues>(CellValues.String)
            });
            xlscell.Add(new Cell()
            {
                CellValue = new CellValue("Longitude"),
                DataType = new EnumValue<CellValues>(CellValues.String)
            });
            xlscell.Add(new Cell()
            {
                CellValue = new CellValue("GPS Fix"),
                DataType = new EnumValue<CellValues>(CellValues.String)
            });
            xlscell.Add(new Cell()
            {
                CellValue = new CellValue("Satellites Used"),
                DataType = new EnumValue<CellValues>(CellValues.String)
            });
            // Satellites
            for (int i = 0; i < MAX_SATELLITE_CHANNELS; i++)
            {
                xlscell.Add(new Cell()
                {
                    CellValue = new CellValue(string.Format("Satellite {0}", i)),
                    DataType = new EnumValue<CellValues>(CellValues.String)
                });
            }
            xlscell.Add(new Cell()
            {
                CellValue = new CellValue("Satellites in View"),
                DataType = new EnumValue<CellValues>(CellValues.String)
            });
            for (int i = 0; i < MAX_SATELLITE_CHANNELS; i++)
            {
                // Per-channel titles: only ID gets the channel index, while the other three
                // repeat.
                xlscell.Add(new Cell()
                {
                    CellValue = new CellValue(string.Format("ID {0}", i)),
                    DataType = new EnumValue<CellValues>(CellValues.String)
                });
                xlscell.Add(new Cell()
                {
                    CellValue = new CellValue("Elevation (deg)"),
                    DataType = new EnumValue<CellValues>(CellValues.String)
                });
                xlscell.Add(new Cell()
                {
                    CellValue = new CellValue("Azimuth (deg)"),
                    DataType = new EnumValue<CellValues>(CellValues.String)
                });
                xlscell.Add(new Cell()
                {
                    CellValue = new CellValue("SNR"),
                    DataType = new EnumValue<CellValues>(CellValues.String)
                });
            }


            // Rest
            xlscell.Add(new Cell()
            {
                CellValue = new CellValue("PDOP"),
                DataType = new EnumValue<CellValues>(CellValues.String)
            });
            xlscell.Add(new Cell()
            {
                CellValue = new CellValue("HDOP"),
                DataType = new EnumValue<CellValues>(CellValues.String)
            });
            xlscell.Add(new Cell()
            {
                CellValue = new CellValue("VDOP"),
                DataType = new EnumValue<CellValues>(CellValues.String)
            });
            xlscell.Add(new Cell()
            {
                CellValue = new CellValue("Altitude(m)"),
                DataType = new EnumValue<CellValues>(CellValues.String)
            });
            xlscell.Add(new Cell()
            {
                CellValue = new CellValue("Geoid Separation"),
                DataType = new EnumValue<CellValues>(CellValues.String)
            });
            xlscell.Add(new Cell()
            {
                CellValue = new CellValue("Ground Speed (knots)"),
                DataType = new EnumValue<CellValues>(CellValues.String)
            });
            xlscell.Add(new Cell()
            {
                CellValue = new CellValue("Ground Speed (kph)"),
                DataType = new EnumValue<CellValues>(CellValues.String)
            });
            xlscell.Add(new Cell()
            {
                CellValue = new CellValue("Course over ground (deg)"),
                DataType = new EnumValue<CellValues>(CellValues.String)
            });
            xlscell.Add(new Cell()
            {
                CellValue = new CellValue("GPS Mode"),
                DataType = new EnumValue<CellValues>(CellValues.String)
            });
            xlscell.Add(new Cell()
            {
                CellValue = new CellValue("Automode"),
                DataType = new EnumValue<CellValues>(CellValues.String)
            });
            xlscell.Add(new Cell()
            {
                CellValue = new CellValue("Fix Dimension"),
                DataType = new EnumValue<CellValues>(CellValues.String)
            });
  
            // Every header cell is a String cell, including those above columns whose data cells
            // are Number.
            return xlscell;
        }
    }

};
