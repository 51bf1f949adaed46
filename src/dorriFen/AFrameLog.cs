/*
 * Holds one locator log record (log count, timestamp, GPS fix, signal level, direction, frequency)
 * and exports it as a CSV record or an OpenXML spreadsheet row, along with matching header text or
 * a header row. WriteLogData and WriteLogXls emit the same columns in the same order: count,
 * date-time, the GPS columns written by GPSConverter, altitude, incremental distance, accumulated
 * distance, signal, direction and frequency. The header builders pick their coordinate columns
 * from the coordinate format and WKID options, so the writers and headers must be changed
 * together. Numbers are formatted with an en-US culture object rather than the thread's current
 * culture.
 */
using CsvHelper;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Spreadsheet;
using GPSConvert;
using System;
using System.Globalization;
using System.Linq;

namespace dorriFen
{
    public class AFrameLog
    {
        public uint logRefNumber;   // reference number (for requeries) 
        public uint logCount;   // ordinal log count 1:n  
        public DateTime locatorDateTime;
        public GpsLog gpsLog;
        /// <summary>
        /// Signal level in dBuV, written with three decimals in both export formats.
        /// </summary>
        public float signaldBuV;        
        public direction_e direction;
        public uint frequencyHz;

        /// <summary>
        /// The writers read gpsLog fields without a null check, so the constructor creates a GpsLog
        /// up front.
        /// </summary>
        public AFrameLog()
        {
            gpsLog = new GpsLog();
        }

        /// <summary>
        /// MemberwiseClone copies the value fields, and the gpsLog reference is then replaced with
        /// gpsLog.ShallowCopy(). A null gpsLog stays null in the clone.
        /// </summary>
        public AFrameLog DeepCopy()
        {
            var log = (AFrameLog)MemberwiseClone();

            if (this.gpsLog != null)
            {
                log.gpsLog = gpsLog.ShallowCopy();
            }

            return log;
        }

        /// <summary>
        /// Writes the fields of one CSV record but does not end the record, so the caller must
        /// advance to the next record. The field order must match GetHeaderText.
        /// </summary>
        public void WriteLogData(CsvWriter csv, ExportOptions options)
        {
            CultureInfo ci = new CultureInfo("en-us", true);

            DataLogDate dt = new DataLogDate(options.basic.date_fmt);
            DateTime lt = this.locatorDateTime;

            csv.WriteField(logCount.ToString(ci));
            // The date uses the configured date format, and the time is TimeSpan's default text.
            // For example, 14:03:09.25 is written as "14:03:09.2500000", and a time with no
            // fractional seconds is written as "14:03:09".
            csv.WriteField(dt.getDateStr(lt) + " " + lt.TimeOfDay.ToString());
            GPSConverter gpsConverter = new GPSConverter();
            // The number of GPS columns written here depends on the export options, in the same
            // way the header's coordinate columns do.
            gpsConverter.writeGps(ref csv, this.gpsLog, options);
            // Each length goes through Displacement.convertLength and is then formatted with
            // Displacement.exportResolution. Altitude, incremental and accumulated distance all
            // take this path.
            csv.WriteField(Displacement.convertLength(this.gpsLog.altitudeMSLMetres).ToString(Displacement.exportResolution, ci));
            csv.WriteField(Displacement.convertLength(this.gpsLog.incDistance).ToString(Displacement.exportResolution, ci));
            csv.WriteField(Displacement.convertLength(this.gpsLog.accDistance).ToString(Displacement.exportResolution, ci));
            // "F3" pads or rounds to three decimals, so 42.5 becomes "42.500".
            csv.WriteField(signaldBuV.ToString("F3", ci));
            // The enum is written by name, not by number.
            csv.WriteField(direction.ToString());
            csv.WriteField(frequencyHz.ToString(ci));
        }
        
        /// <summary>
        /// Writes only the GPS fields, through writeTrlGps, followed by the row number the caller
        /// passes in. Like WriteLogData, it does not end the record.
        /// </summary>
        public void WriteTrlLogData(CsvWriter csv, int rowNum, ExportOptions options)
        {
            DataLogDate dt = new DataLogDate(options.basic.date_fmt);
            DateTime lt = this.locatorDateTime;
            bool is_rtk = AppManager.locatorInstance.IsRTKVariant;

            CultureInfo ci = new CultureInfo("en-us", true);
            
            GPSConverter gpsConverter = new GPSConverter();
            
            gpsConverter.writeTrlGps(ref csv, this.gpsLog, options);            
            
            csv.WriteField(rowNum.ToString(ci));
        }

        /// <summary>
        /// Builds a row with the same columns as WriteLogData. Numeric values go into cells typed
        /// Number, and the timestamp and direction go into cells typed String.
        /// </summary>
        public Row WriteLogXls(ExportOptions options)
        {
            Row row = new Row();

            DataLogDate dt = new DataLogDate(options.basic.date_fmt);
            DateTime lt = this.locatorDateTime;

            CultureInfo ci = new CultureInfo("en-us", true);

            row.Append(new Cell() { CellValue = new CellValue(logCount.ToString(ci)), DataType = new EnumValue<CellValues>(CellValues.Number) }); ;
            // The date-time uses the same text as the CSV export and is stored as a string cell,
            // not as a spreadsheet date.
            row.Append(new Cell() { CellValue = new CellValue(dt.getDateStr(lt) + " " + lt.TimeOfDay.ToString()), DataType = new EnumValue<CellValues>(CellValues.String) }); ;
            GPSConverter gpsConverter = new GPSConverter();
            // This overload of writeGps appends the GPS cells directly to the row, between the
            // time and altitude cells.
            gpsConverter.writeGps(ref row, this.gpsLog, options);
            row.Append(new Cell() { CellValue = new CellValue(Displacement.convertLength(this.gpsLog.altitudeMSLMetres).ToString(Displacement.exportResolution, ci)), DataType = new EnumValue<CellValues>(CellValues.Number) }); ;
            row.Append(new Cell() { CellValue = new CellValue(Displacement.convertLength(this.gpsLog.incDistance).ToString(Displacement.exportResolution, ci)), DataType = new EnumValue<CellValues>(CellValues.Number) }); ;
            row.Append(new Cell() { CellValue = new CellValue(Displacement.convertLength(this.gpsLog.accDistance).ToString(Displacement.exportResolution, ci)), DataType = new EnumValue<CellValues>(CellValues.Number) }); ;
            row.Append(new Cell() { CellValue = new CellValue(signaldBuV.ToString("F3", ci)), DataType = new EnumValue<CellValues>(CellValues.Number) }); ;
            row.Append(new Cell() { CellValue = new CellValue(direction.ToString()), DataType = new EnumValue<CellValues>(CellValues.String) }); ;
            row.Append(new Cell() { CellValue = new CellValue(frequencyHz.ToString(ci)), DataType = new EnumValue<CellValues>(CellValues.Number) }); ;
            return row;
        }

        /// <summary>
        /// Builds a header row matching WriteLogXls. The units and timeRef values are inserted into
        /// the column titles.
        /// </summary>
        public Row GetHeaderXls(string units, string timeRef, ExportOptions options)
        {
            Row header = new Row();

            header.Append(new Cell() { CellValue = new CellValue("Log Number"), DataType = new EnumValue<CellValues>(CellValues.String) }); ;
            header.Append(new Cell() { CellValue = new CellValue(String.Format("Time({0})", timeRef)), DataType = new EnumValue<CellValues>(CellValues.String) }); ;
            // Latitude and longitude are used when the format is lat/long, or when a WKID is
            // selected and it is geographic.
            if (options.basic.coords_fmt == DatalogCoordsFormat.CoordsLatLong || (options.basic.WKID_selected && options.basic.isGCS))
            {
                header.Append(new Cell() { CellValue = new CellValue("Latitude"), DataType = new EnumValue<CellValues>(CellValues.String) }); ;
                header.Append(new Cell() { CellValue = new CellValue("Longitude"), DataType = new EnumValue<CellValues>(CellValues.String) }); ;
            }
            else
            {
                header.Append(new Cell() { CellValue = new CellValue(String.Format("Northing({0})", units)), DataType = new EnumValue<CellValues>(CellValues.String) }); ;
                header.Append(new Cell() { CellValue = new CellValue(String.Format("Easting({0})", units)), DataType = new EnumValue<CellValues>(CellValues.String) }); ;
                // A selected projected WKID adds an EPSG column. Otherwise, UTM adds Zone,
                // UTMshort adds Hemisphere, and any other format adds no extra column.
                if (options.basic.WKID_selected && !options.basic.isGCS)
                {
                    header.Append(new Cell() { CellValue = new CellValue("EPSG"), DataType = new EnumValue<CellValues>(CellValues.String) }); ;
                }
                else
                {
                    switch (options.basic.coords_fmt)
                    {
                        case DatalogCoordsFormat.CoordsUTM:
                            header.Append(new Cell() { CellValue = new CellValue("Zone"), DataType = new EnumValue<CellValues>(CellValues.String) }); ;
                            break;
                        case DatalogCoordsFormat.CoordsUTMshort:
                            header.Append(new Cell() { CellValue = new CellValue("Hemisphere"), DataType = new EnumValue<CellValues>(CellValues.String) }); ;
                            break;
                    }
                }
            }
            header.Append(new Cell() { CellValue = new CellValue(String.Format("Altitude({0})", units)), DataType = new EnumValue<CellValues>(CellValues.String) }); ;
            header.Append(new Cell() { CellValue = new CellValue(String.Format("Inc.Distance({0})", units)), DataType = new EnumValue<CellValues>(CellValues.String) }); ;
            header.Append(new Cell() { CellValue = new CellValue(String.Format("Accum.Distance({0})", units)), DataType = new EnumValue<CellValues>(CellValues.String) }); ;
            header.Append(new Cell() { CellValue = new CellValue("Signal(dBuV)"), DataType = new EnumValue<CellValues>(CellValues.String) }); ;
            header.Append(new Cell() { CellValue = new CellValue("Direction"), DataType = new EnumValue<CellValues>(CellValues.String) }); ;
            header.Append(new Cell() { CellValue = new CellValue("Freq"), DataType = new EnumValue<CellValues>(CellValues.String) }); ;

            return header;
        }

        /// <summary>
        /// Builds a comma-separated header line matching WriteLogData. The coordinate rules are the
        /// same as in GetHeaderXls.
        /// </summary>
        public string GetHeaderText(string units, string timeRef, ExportOptions options)
        {
            string header = "Log Number,";

            header += String.Format("Time({0}),", timeRef);
            if(options.basic.coords_fmt == DatalogCoordsFormat.CoordsLatLong || (options.basic.WKID_selected && options.basic.isGCS))
            {
                header += "Latitude,Longitude,";
            }
            else
            {
                header += String.Format("Northing({0}),Easting({0}),", units);
                if (options.basic.WKID_selected && !options.basic.isGCS)
                {
                    header += "EPSG,";
                }
                else
                {
                    // Unlike GetHeaderXls, any format other than UTMshort falls through to the
                    // default case and gets a Zone column here.
                    switch (options.basic.coords_fmt)
                    {
                        case DatalogCoordsFormat.CoordsUTMshort:
                            header += "Hemisphere,";
                            break;
                        case DatalogCoordsFormat.CoordsUTM:
                        default:
                            header += "Zone,";
                            break;
                    }           
                }                
            }

            header += String.Format("Altitude({0}),", units);
            header += String.Format("Inc.Distance({0}),Accum.Distance({0}),", units);
            // Every title is followed by a comma, so the line ends with "Freq,".
            header += "Signal(dBuV),Direction,Freq,";

            return header;
        }
    }
}
