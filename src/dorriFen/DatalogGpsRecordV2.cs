/*
 * Holds one GPS record from a binary log file, with a packed field layout that matches the bytes
 * on disk. FromByteArray decodes a record field by field at fixed offsets past the file header,
 * and PeekEventCount and PeekEventType read its first two words without decoding the rest.
 * MakePBLog turns a decoded record into a PbLog2.Gps message with a millisecond epoch time.
 * WriteLogData and WriteLogDataXls emit one row for CSV or for spreadsheet cells, and
 * GetHeaderText and GetHeaderXls emit the matching header in the same 81-column order, so a change
 * to one of these four must be made to all of them.
 */
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Globalization;
using System.Runtime.InteropServices;
using CsvHelper;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Spreadsheet;
using MyLocator3;

namespace dorriFen
{
    /// <summary>
    /// Sequential layout with Pack = 1 keeps the fields in declaration order with no padding.
    /// FromByteArray relies on that same order, reading every field as 4 bytes except latitude and
    /// longitude (8 each), with both bools taking 4 bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct DatalogGpsRecordV2
    {
        /// <summary>
        /// After FromByteArray this holds the stored count plus one, so the first event reads as 1;
        /// the constructor also starts it at 1.
        /// </summary>
        uint userLogEventCount;
        logFiles_event_e logEvent;

        gps_source_e gpsSource;

        public bool gpsDataValid;
        public GPSdatetime dateTime;
        uint milliseconds;
        public double latitude;
        public double longitude;
        public gps_fixIndicator_e fix;
        public uint satellitesUsed;

        /// <summary>
        /// Fixes the length of both inline arrays and the loop count in decoding, row output and
        /// headers, so changing it changes the record size and the column count together.
        /// </summary>
        const int MAX_SATELLITE_CHANNELS = 12;

        /// <summary>
        /// ByValArray with SizeConst embeds the twelve ints inline in the record rather than as a
        /// reference.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray,
                   SizeConst = MAX_SATELLITE_CHANNELS)]
        int[] satellites;

        uint satellitesInView;

        /// <summary>
        /// Each of the twelve inline entries is read as four 4-byte values, giving 16 bytes per
        /// entry and 192 bytes for the array.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray,
        SizeConst = MAX_SATELLITE_CHANNELS)]
        gps_satelliteInfo_s[] satellitesInfo;

        public float PDOP;
        public float HDOP;
        public float VDOP;

        public float altitudeMSLMetres;
        public float geoidSeparationMetres;
        float speedOverGroundKnots;
        float speedOverGroundKph;
        float courseOverGroundDegrees;
        public gps_mode_e mode;
        public bool autoMode;

        public gps_fixD_e fixDimension;

        /// <summary>
        /// Builds an empty record with no fix and every value zero. The decode and output loops
        /// always index up to MAX_SATELLITE_CHANNELS, so a size below that makes them throw
        /// IndexOutOfRangeException. A default(DatalogGpsRecordV2) skips this constructor and
        /// leaves both arrays null.
        /// </summary>
        public DatalogGpsRecordV2(int size = MAX_SATELLITE_CHANNELS)
        {
            userLogEventCount = 1;
            logEvent = logFiles_event_e.User_Log;

            /* variable for the GPS class */
            gpsSource = gps_source_e.INTERNAL;

            gpsDataValid = false;
            // All struct tm fields start at zero, so tm_mday is 0; MakePBLog rejects that as a
            // date and substitutes its fallback time.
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
            latitude = 0;
            longitude = 0;
            HDOP = 0;
            PDOP = 0;
            VDOP = 0;
            altitudeMSLMetres = 0;
            geoidSeparationMetres = 0;

            speedOverGroundKnots = 0;
            speedOverGroundKph = 0;
            courseOverGroundDegrees = 0;

            satellitesInView = 0;
            satellitesUsed = 0;

            fixDimension = gps_fixD_e.GPS_FIXD_NOT_AVAILABLE;
            mode = gps_mode_e.NO_FIX;
            autoMode = false;

            // Only this constructor allocates the arrays, and FromByteArray writes into them in
            // place.
            satellites = new int[size];
            satellitesInfo = new gps_satelliteInfo_s[size];
        }

        //collect Gps data and send it in a log structure form, 
        static public PbLog2.Gps MakePBLog(DatalogGpsRecordV2 v2, DatalogHeader header)
        { 
            // Copies the header-level values and the fix quality fields into the message;
            // satellite lists, speeds and course are not carried over.
            PbLog2.Gps gps = new PbLog2.Gps();

            /* IMPORTANT: never adjust the v2 enums, because of of legacy csv saved
             *  files. Add mapping functions to handle any conversion required. 
             */
            gps.Source = ConvertPb.gpsSourceToPb(v2.gpsSource);

            gps.Valid = v2.gpsDataValid;
            // The fields follow C struct tm conventions: tm_year counts from 1900 and tm_mon is
            // zero-based. For example, tm_year 123, tm_mon 0 and tm_mday 15 give 15 January 2023.
            // Any field out of range, such as the zero day from the constructor, makes DateTime
            // throw, and the catch substitutes 1 January 2000 instead of failing the conversion.
            DateTime startTime = new DateTime(1970, 1, 1);
            DateTime gpsTime;
            try
            {
                gpsTime = new DateTime(v2.dateTime.tm_year + 1900,
                    v2.dateTime.tm_mon + 1,
                    v2.dateTime.tm_mday,
                    v2.dateTime.tm_hour,
                    v2.dateTime.tm_min,
                    v2.dateTime.tm_sec);
            }catch (Exception){gpsTime = new DateTime(2000, 1, 1); }

            TimeSpan span = gpsTime - startTime;
            // Whole seconds since 1970-01-01 are scaled to milliseconds and the stored
            // milliseconds are added. For example, 2000-01-01 00:00:00 with 250 ms gives 946684800
            // × 1000 + 250 = 946684800250.
            gps.Time = ((ulong)span.TotalSeconds * 1000) + v2.milliseconds;

            gps.Latitude = v2.latitude;
            gps.Longitude = v2.longitude;

            gps.Fix = ConvertPb.gpsFixToPb(v2.fix);
            gps.SatellitesUsed = v2.satellitesUsed;

            gps.Pdop = v2.PDOP;
            gps.Hdop = v2.HDOP;
            gps.Vdop = v2.VDOP;

            gps.AltitudeMslMetres = v2.altitudeMSLMetres;
            gps.GeoidSeparationMetres = v2.geoidSeparationMetres;

            gps.Mode = ConvertPb.gpsModeToPb(v2.mode);
            gps.AutoMode = v2.autoMode;

            gps.FixDimension = ConvertPb.gpsFixDimensionToPb(v2.fixDimension);
            return gps;
        }

        /// <summary>
        /// Reads the first 4-byte word of the record, which sits right after the file header, and
        /// adds one to match the count FromByteArray stores. index is the record's offset relative
        /// to the end of that header.
        /// </summary>
        public static uint PeekEventCount(byte[] ba, int index = 0)
        {
            int idx = DatalogHeaderSize.Size + index;
            uint eventCount = BitConverter.ToUInt32(ba, idx);
            
            return eventCount + 1;
        }

        public static logFiles_event_e PeekEventType(byte[] ba, int index = 0)
        {
            // The + 4 skips the event count word, so this reads the second word, which holds the
            // event type.
            int idx = DatalogHeaderSize.Size + index + 4;
            return (logFiles_event_e) BitConverter.ToUInt32(ba, idx);        
        }

        /// <summary>
        /// Decodes one record starting at DatalogHeaderSize.Size + index, advancing idx by each
        /// field's width. The last field ends 368 bytes past the record start, so a shorter array
        /// makes BitConverter throw. Values are read in the machine's byte order.
        /// </summary>
        public static DatalogGpsRecordV2 FromByteArray(byte[] ba, int index = 0)
        {
            DatalogGpsRecordV2 d = new DatalogGpsRecordV2(MAX_SATELLITE_CHANNELS);
            int idx = DatalogHeaderSize.Size + index;           // start of record after file header

            /* offset the event count to make it more useful */
            d.userLogEventCount = BitConverter.ToUInt32(ba, idx) + 1;
            idx += 4;
            d.logEvent = (logFiles_event_e) BitConverter.ToUInt32(ba, idx);
            idx += 4;

            /* variable for the GPS class */
            d.gpsSource = (gps_source_e) BitConverter.ToUInt32(ba, idx);
            idx += 4;
            // BitConverter.ToBoolean reads only the first byte, and any nonzero value counts as
            // true. The skip of 4 still covers the full stored word.
            d.gpsDataValid = BitConverter.ToBoolean(ba, idx);
            idx += 4;
            d.dateTime.tm_sec = BitConverter.ToInt32(ba, idx);
            idx += 4;
            d.dateTime.tm_min = BitConverter.ToInt32(ba, idx);
            idx += 4;
            d.dateTime.tm_hour = BitConverter.ToInt32(ba, idx);
            idx += 4;
            d.dateTime.tm_mday = BitConverter.ToInt32(ba, idx);
            idx += 4;
            d.dateTime.tm_mon = BitConverter.ToInt32(ba, idx);
            idx += 4;
            d.dateTime.tm_year = BitConverter.ToInt32(ba, idx);
            idx += 4;
            d.dateTime.tm_wday = BitConverter.ToInt32(ba, idx);
            idx += 4;
            d.dateTime.tm_yday = BitConverter.ToInt32(ba, idx);
            idx += 4;
            d.dateTime.tm_isdst = BitConverter.ToInt32(ba, idx);
            idx += 4;
            d.milliseconds = BitConverter.ToUInt32(ba, idx);
            idx += 4;

            d.latitude = BitConverter.ToDouble(ba, idx);
            idx += 8;
            d.longitude = BitConverter.ToDouble(ba, idx);
            idx += 8;
            d.fix = (gps_fixIndicator_e) BitConverter.ToUInt32(ba, idx);
            idx += 4;
            d.satellitesUsed = BitConverter.ToUInt32(ba, idx);
            idx += 4;
            // All twelve channel slots are read whatever satellitesUsed says, because the stored
            // layout always holds the full array.
            for (int i = 0; i < MAX_SATELLITE_CHANNELS; i++)
            {
                d.satellites[i] = BitConverter.ToInt32(ba, idx);
                idx += 4;
            }

            d.satellitesInView = BitConverter.ToUInt32(ba, idx);
            idx += 4;
            // Each entry is id, elevation, azimuth and SNR in that order. elevation and azimuth
            // are read unsigned and SNR signed.
            for (int i = 0; i < MAX_SATELLITE_CHANNELS; i++)
            {
                d.satellitesInfo[i].id = BitConverter.ToUInt32(ba, idx);
                idx += 4;
                d.satellitesInfo[i].elevationDegrees =
                        BitConverter.ToUInt32(ba, idx);
                idx += 4;
                d.satellitesInfo[i].azimuthDegrees =
                        BitConverter.ToUInt32(ba, idx);
                idx += 4;
                d.satellitesInfo[i].SNRdBHz = BitConverter.ToInt32(ba, idx);
                idx += 4;
            }

            d.PDOP = BitConverter.ToSingle(ba, idx);
            idx += 4;
            d.HDOP = BitConverter.ToSingle(ba, idx);
            idx += 4;
            d.VDOP = BitConverter.ToSingle(ba, idx);
            idx += 4;

            d.altitudeMSLMetres = BitConverter.ToSingle(ba, idx);
            idx += 4;
            d.geoidSeparationMetres = BitConverter.ToSingle(ba, idx);
            idx += 4;

            d.speedOverGroundKnots = BitConverter.ToSingle(ba, idx);
            idx += 4;
            d.speedOverGroundKph = BitConverter.ToSingle(ba, idx);
            idx += 4;
            d.courseOverGroundDegrees = BitConverter.ToSingle(ba, idx);
            idx += 4;
            d.mode = (gps_mode_e) BitConverter.ToUInt32(ba, idx);
            idx += 4;
            d.autoMode = BitConverter.ToBoolean(ba, idx);
            idx += 4;

            d.fixDimension = (gps_fixD_e) BitConverter.ToUInt32(ba, idx);
            // idx is not returned, so a caller reading several records must step index by the
            // record size itself.
            idx += 4;

            return d;
        }

        /// <summary>
        /// Writes fields into the current CsvWriter record but does not end the record. When
        /// gpsDataValid is false, only the first four fields are written. When it is true, all 81
        /// fields are written, in the order given by GetHeaderText.
        /// </summary>
        public void WriteLogData(CsvWriter csv, DatalogDateFormat fmt)
        {
            // A fixed en-US culture keeps numeric formatting the same regardless of the machine's
            // current culture.
            var ic = new CultureInfo("en-us", true);

            csv.WriteField(userLogEventCount.ToString(ic));
            csv.WriteField(EnumDescription.GetDescription(logEvent));
            csv.WriteField(gpsSource.ToString());
            csv.WriteField(gpsDataValid.ToString());

            if (gpsDataValid)
            {
                // Unlike MakePBLog, there is no fallback here: a record flagged valid but holding
                // an impossible date throws out of this method.
                var validDate = new DateTime(
                    dateTime.tm_year + 1900,
                    dateTime.tm_mon + 1,
                    dateTime.tm_mday);

                var ff = new DataLogDate(fmt);
                

                // Hours, minutes and seconds are written without padding, while milliseconds use
                // D3. For example, 9 h 5 min 3 s and 45 ms give "9:5:3.045".
                string gpsTimeStr = dateTime.tm_hour.ToString() + ":";
                gpsTimeStr += dateTime.tm_min.ToString() + ":";
                gpsTimeStr += dateTime.tm_sec.ToString() + ".";
                gpsTimeStr += milliseconds.ToString("D3");
                csv.WriteField(ff.getDateStr(validDate) + " " + gpsTimeStr);

                // F7 keeps seven decimal places, so 51.5 is written as "51.5000000".
                csv.WriteField(latitude.ToString("F7", ic));
                csv.WriteField(longitude.ToString("F7", ic));

                csv.WriteField(fix.ToString());
                csv.WriteField(satellitesUsed.ToString(ic));

                // All twelve channel slots are written even when fewer satellites are used, so the
                // column count stays fixed for every valid row.
                for (int i = 0; i < MAX_SATELLITE_CHANNELS; i++)
                {
                    csv.WriteField(satellites[i].ToString(ic));
                }

                csv.WriteField(satellitesInView.ToString(ic));

                for (int i = 0; i < MAX_SATELLITE_CHANNELS; i++)
                {
                    csv.WriteField(satellitesInfo[i].id.ToString(ic));
                    csv.WriteField(satellitesInfo[i].elevationDegrees.ToString(ic));
                    csv.WriteField(satellitesInfo[i].azimuthDegrees.ToString(ic));
                    csv.WriteField(satellitesInfo[i].SNRdBHz.ToString(ic));
                }

                csv.WriteField(PDOP.ToString(ic));
                csv.WriteField(HDOP.ToString(ic));
                csv.WriteField(VDOP.ToString(ic));

                csv.WriteField(altitudeMSLMetres.ToString(ic));
                csv.WriteField(geoidSeparationMetres.ToString(ic));

                csv.WriteField(speedOverGroundKnots.ToString(ic));
                csv.WriteField(speedOverGroundKph.ToString(ic));
                csv.WriteField(courseOverGroundDegrees.ToString(ic));
                csv.WriteField(mode.ToString());
                csv.WriteField(autoMode.ToString());
                csv.WriteField(EnumDescription.GetDescription(fixDimension));
            }
        }

        /// <summary>
        /// Produces the same values in the same order as WriteLogData, but as spreadsheet cells.
        /// Counts and measurements are typed Number, while enum names and bools are typed String.
        /// The cells carry no cell reference, so their column comes only from their position in the
        /// returned list. An invalid record yields four cells.
        /// </summary>
        public IList<Cell> WriteLogDataXls(DatalogDateFormat fmt)
        {
            IList<Cell> lstCells = new List<Cell>();

            var ic = new CultureInfo("en-us", true);

            lstCells.Add(new Cell() { CellValue = new CellValue(userLogEventCount.ToString(ic)), DataType = CellValues.Number });
            lstCells.Add(new Cell() { CellValue = new CellValue(EnumDescription.GetDescription(logEvent)), DataType = CellValues.String });
            lstCells.Add(new Cell() { CellValue = new CellValue(gpsSource.ToString()), DataType = CellValues.String });
            lstCells.Add(new Cell() { CellValue = new CellValue(gpsDataValid.ToString()), DataType = CellValues.String });

            if (gpsDataValid)
            {
                // As in WriteLogData, an out-of-range date on a record flagged valid throws here
                // rather than falling back.
                var validDate = new DateTime(
                    dateTime.tm_year + 1900,
                    dateTime.tm_mon + 1,
                    dateTime.tm_mday);

                var ff = new DataLogDate(fmt);
                

                string gpsTimeStr = dateTime.tm_hour.ToString() + ":";
                gpsTimeStr += dateTime.tm_min.ToString() + ":";
                gpsTimeStr += dateTime.tm_sec.ToString() + ".";
                gpsTimeStr += milliseconds.ToString("D3");

                // The date and time go into one String cell, built from the chosen date format
                // plus the unpadded time with three-digit milliseconds.
                lstCells.Add(new Cell() { CellValue = new CellValue(ff.getDateStr(validDate) + " " + gpsTimeStr), DataType = CellValues.String });

                lstCells.Add(new Cell() { CellValue = new CellValue(latitude.ToString("F7", ic)), DataType = CellValues.Number });
                lstCells.Add(new Cell() { CellValue = new CellValue(longitude.ToString("F7", ic)), DataType = CellValues.Number });

                lstCells.Add(new Cell() { CellValue = new CellValue(fix.ToString()), DataType = CellValues.String });
                lstCells.Add(new Cell() { CellValue = new CellValue(satellitesUsed.ToString(ic)), DataType = CellValues.Number });

                for (int i = 0; i < MAX_SATELLITE_CHANNELS; i++)
                {
                    lstCells.Add(new Cell() { CellValue = new CellValue(satellites[i].ToString(ic)), DataType = CellValues.Number });
                }

                lstCells.Add(new Cell() { CellValue = new CellValue(satellitesInView.ToString(ic)), DataType = CellValues.Number });
                // Each of the twelve entries adds four cells, 48 in all, matching the ID,
                // elevation, azimuth and SNR header cells.
                for (int i = 0; i < MAX_SATELLITE_CHANNELS; i++)
                {
                    lstCells.Add(new Cell() { CellValue = new CellValue(satellitesInfo[i].id.ToString(ic)), DataType = CellValues.Number });
                    lstCells.Add(new Cell() { CellValue = new CellValue(satellitesInfo[i].elevationDegrees.ToString(ic)), DataType = CellValues.Number });
                    lstCells.Add(new Cell() { CellValue = new CellValue(satellitesInfo[i].azimuthDegrees.ToString(ic)), DataType = CellValues.Number });
                    lstCells.Add(new Cell() { CellValue = new CellValue(satellitesInfo[i].SNRdBHz.ToString(ic)), DataType = CellValues.Number });
                }

                lstCells.Add(new Cell() { CellValue = new CellValue(PDOP.ToString(ic)), DataType = CellValues.Number });
                lstCells.Add(new Cell() { CellValue = new CellValue(HDOP.ToString(ic)), DataType = CellValues.Number });
                lstCells.Add(new Cell() { CellValue = new CellValue(VDOP.ToString(ic)), DataType = CellValues.Number });

                lstCells.Add(new Cell() { CellValue = new CellValue(altitudeMSLMetres.ToString(ic)), DataType = CellValues.Number });
                lstCells.Add(new Cell() { CellValue = new CellValue(geoidSeparationMetres.ToString(ic)), DataType = CellValues.Number });

                lstCells.Add(new Cell() { CellValue = new CellValue(speedOverGroundKnots.ToString(ic)), DataType = CellValues.Number });
                lstCells.Add(new Cell() { CellValue = new CellValue(speedOverGroundKph.ToString(ic)), DataType = CellValues.Number });
                lstCells.Add(new Cell() { CellValue = new CellValue(courseOverGroundDegrees.ToString(ic)), DataType = CellValues.Number });
 
                lstCells.Add(new Cell() { CellValue = new CellValue(mode.ToString()), DataType = CellValues.String });
                lstCells.Add(new Cell() { CellValue = new CellValue(autoMode.ToString()), DataType = CellValues.String });
                lstCells.Add(new Cell() { CellValue = new CellValue(EnumDescription.GetDescription(fixDimension)), DataType = CellValues.String });
            }

            return lstCells;
        }

        /// <summary>
        /// Builds the 81 CSV column names in one comma-separated string. Channel numbers run from 0
        /// to 11, so the names run from "Satellite 0" to "Satellite 11". The per-channel "Elevation
        /// (deg)", "Azimuth (deg)" and "SNR" names repeat twelve times, so only the preceding "ID
        /// n" name tells the channels apart.
        /// </summary>
        public string GetHeaderText()
        {
            var header = "Event Count,Event,GPS Source,GPS Data Valid,";

            header += "GPS DateTime,Latitude,Longitude,GPS Fix,Satellites Used,";

            for (int i = 0; i < MAX_SATELLITE_CHANNELS; i++)
            {
                string tmpstr = string.Format("Satellite {0},", i);
                header += tmpstr;
            }

            header += "Satellites in View,";

            for (int i = 0; i < MAX_SATELLITE_CHANNELS; i++)
            {
                string tmpstr = string.Format("ID {0},", i);
                header += tmpstr;
                header += "Elevation (deg),Azimuth (deg),SNR,";
            }

            header += "PDOP,HDOP,VDOP,Altitude(m),Geoid Separation,Ground Speed (knots),Ground Speed (kph),";
            // The final name has no trailing comma, unlike every earlier group, so the string does
            // not end in an empty column.
            header += "Course over ground (deg),GPS Mode,Automode,Fix Dimension";

            return header;
        }

        /// <summary>
        /// Returns the same 81 labels as GetHeaderText, one String cell each, in the column order
        /// used by WriteLogDataXls.
        /// </summary>
        public IList<Cell> GetHeaderXls()
        {
            IList<Cell> lstCells = new List<Cell>();

            lstCells.Add(new Cell() { CellValue = new CellValue("Event Count"), DataType = CellValues.String });
            lstCells.Add(new Cell() { CellValue = new CellValue("Event"), DataType = CellValues.String });
            lstCells.Add(new Cell() { CellValue = new CellValue("GPS Source"), DataType = CellValues.String });
            lstCells.Add(new Cell() { CellValue = new CellValue("GPS Data Valid"), DataType = CellValues.String });
            lstCells.Add(new Cell() { CellValue = new CellValue("GPS DateTime"), DataType = CellValues.String });
            lstCells.Add(new Cell() { CellValue = new CellValue("Latitude"), DataType = CellValues.String });
            lstCells.Add(new Cell() { CellValue = new CellValue("Longitude"), DataType = CellValues.String });
            lstCells.Add(new Cell() { CellValue = new CellValue("GPS Fix"), DataType = CellValues.String });
            lstCells.Add(new Cell() { CellValue = new CellValue("Satellites Used"), DataType = CellValues.String });

            for (int i = 0; i < MAX_SATELLITE_CHANNELS; i++)
            {
                lstCells.Add(new Cell() { CellValue = new CellValue(string.Format("Satellite {0}", i)), DataType = CellValues.String });
            }

            lstCells.Add(new Cell() { CellValue = new CellValue("Satellites in View"), DataType = CellValues.String });
            // Each channel adds an "ID n" cell followed by three unnumbered label cells, keeping
            // these header cells aligned with the four value cells per channel.
            for (int i = 0; i < MAX_SATELLITE_CHANNELS; i++)
            {
                lstCells.Add(new Cell() { CellValue = new CellValue(string.Format("ID {0}", i)), DataType = CellValues.String });
                lstCells.Add(new Cell() { CellValue = new CellValue("Elevation (deg)"), DataType = CellValues.String });
                lstCells.Add(new Cell() { CellValue = new CellValue("Azimuth (deg)"), DataType = CellValues.String });
                lstCells.Add(new Cell() { CellValue = new CellValue("SNR"), DataType = CellValues.String });
            }

            lstCells.Add(new Cell() { CellValue = new CellValue("PDOP"), DataType = CellValues.String });
            lstCells.Add(new Cell() { CellValue = new CellValue("HDOP"), DataType = CellValues.String });
            lstCells.Add(new Cell() { CellValue = new CellValue("VDOP"), DataType = CellValues.String });

            lstCells.Add(new Cell() { CellValue = new CellValue("Altitude(m)"), DataType = CellValues.String });
            lstCells.Add(new Cell() { CellValue = new CellValue("Geoid Separation"), DataType = CellValues.String });
            lstCells.Add(new Cell() { CellValue = new CellValue("Ground Speed (knots)"), DataType = CellValues.String });
            lstCells.Add(new Cell() { CellValue = new CellValue("Ground Speed (kph)"), DataType = CellValues.String });
            lstCells.Add(new Cell() { CellValue = new CellValue("Course over ground (deg)"), DataType = CellValues.String });
            lstCells.Add(new Cell() { CellValue = new CellValue("GPS Mode"), DataType = CellValues.String });
            lstCells.Add(new Cell() { CellValue = new CellValue("Automode"), DataType = CellValues.String });
            lstCells.Add(new Cell() { CellValue = new CellValue("Fix Dimension"), DataType = CellValues.String });

            return lstCells;
        }
    }
}
