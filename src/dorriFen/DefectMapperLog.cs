/*
 * A locate-log record that adds DM current, DM direction, DM frequency and pipe diameter to the
 * fields it inherits from LocateLog. It turns one record into a CSV row, a trail CSV row or an
 * OpenXML spreadsheet row, and the two header methods build the matching column titles. The header
 * methods and the row writers must list columns in the same order and apply the same coordinate
 * and current-unit branches, or values land under the wrong titles. Depth to cover is derived at
 * export time from depth and pipe diameter and is left blank when the diameter is zero.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using CsvHelper;
using DocumentFormat.OpenXml.Spreadsheet;
using System.Globalization;
using DocumentFormat.OpenXml;
using System.IO.Packaging;
using GPSConvert;

namespace dorriFen
{
    public class DefectMapperLog : LocateLog
    {
        /// <summary>
        /// Exported like currentAmperes: it goes through options.exportCurrent and is written with
        /// three decimals, and the header labels it A or mA according to options.more.current_fmt.
        /// </summary>
        public float dmCurrent;
        public direction_e dmDirection;
        public dmFrequency_e dmFrequency;
        /// <summary>
        /// A zero (or NaN) diameter suppresses the depth-to-cover value in both exports, though the
        /// Pipe Diameter column itself is still written.
        /// </summary>
        public float pipeDiameterMetres;

        public DefectMapperLog() : base()
        {
        }

        /// <summary>
        /// MemberwiseClone copies every field, with reference fields still pointing at the
        /// original's objects, so gpsLog is then replaced by its own ShallowCopy result when
        /// present. A null gpsLog stays null in the copy.
        /// </summary>
        public DefectMapperLog DeepCopy()
        {
            DefectMapperLog other = (DefectMapperLog)this.MemberwiseClone();
            if (gpsLog != null)
                other.gpsLog = gpsLog.ShallowCopy();

            return other;
        }

        /// <summary>
        /// Subtracts the pipe radius from the measured depth, e.g. depth 1.2 m with diameter 0.3 m
        /// gives 1.2 - 0.15 = 1.05 m. The result is in metres and is converted by the caller.
        /// </summary>
        private float CalculateDepthToCover()
        {
            // pipeRadius = current pipe diameter (m) / 2
            var pipeRadius = pipeDiameterMetres / 2;

            // Depth to pipe cover = Depth to Pipe (m) - pipeRadius
            float depthToCover = depthMetres - pipeRadius;
            // A pipe wider than twice the depth would give a negative cover, e.g. depth 0.1 m and
            // diameter 0.5 m gives -0.15, which is reported as 0 instead.
            if (depthToCover < 0f)
                depthToCover = 0f;

            return depthToCover;
        }

        /// <summary>
        /// Writes one CSV record field by field in exactly the order GetHeaderText names the
        /// columns, so any added or moved field needs the same change there and in WriteLogXls.
        /// </summary>
        public override void WriteLogData(CsvWriter csv, int rowNum, List<string> attributes, ExportOptions options)
        {
            const string currentFormat = "F3";
            // The fixed en-us culture makes every number use '.' as the decimal separator whatever
            // the machine's locale is.
            CultureInfo cultureInfo = new CultureInfo("en-us", true);
            DataLogDate dataLogDate = new DataLogDate(options.basic.date_fmt);

            DateTime dateTime = this.locatorDateTime;

            csv.WriteField(logCount.ToString(cultureInfo));
            // Date text follows options.basic.date_fmt, while the time part is the TimeSpan
            // default form hh:mm:ss, with a fractional part only when the time has one.
            csv.WriteField(dataLogDate.getDateStr(dateTime) + " " + dateTime.TimeOfDay.ToString());

            GPSConvert.GPSConverter gpsConverter = new GPSConvert.GPSConverter();
            // The converter writes the coordinate columns, whose number and kind depend on options
            // in the same way as the Latitude/Northing branch in the headers.
            gpsConverter.writeGps(ref csv, this.gpsLog, options);

            // gpsLog is dereferenced directly here, so this method needs a record with GPS data
            // attached. Lengths go through Displacement.convertLength into the export unit and use
            // its shared resolution format.
            csv.WriteField(Displacement.convertLength(this.gpsLog.altitudeMSLMetres).ToString(Displacement.exportResolution, cultureInfo));
            csv.WriteField(Displacement.convertLength(this.gpsLog.incDistance).ToString(Displacement.exportResolution, cultureInfo));
            csv.WriteField(Displacement.convertLength(this.gpsLog.accDistance).ToString(Displacement.exportResolution, cultureInfo));

            csv.WriteField(options.exportCurrent(this.dmCurrent).ToString(currentFormat, cultureInfo));
            csv.WriteField(this.dmDirection.ToString());
            csv.WriteField(getDmFrequencyString(this.dmFrequency));

            csv.WriteField(options.exportCurrent(this.currentAmperes).ToString(currentFormat, cultureInfo));

            csv.WriteField(Displacement.convertLength(this.depthMetres).ToString(Displacement.exportResolution, cultureInfo));
            csv.WriteField(Displacement.convertLength(this.pipeDiameterMetres).ToString(Displacement.exportResolution, cultureInfo));

            // Abs(x) * 100 > 0 is true for any non-zero diameter and false for zero or NaN, so
            // only those cases get an empty field, which keeps later columns aligned.
            if (Math.Abs(this.pipeDiameterMetres) * 100 > 0f)
            {
                csv.WriteField(Displacement.convertLength(CalculateDepthToCover()).ToString(Displacement.exportResolution, cultureInfo));
            }
            else
            {
                csv.WriteField("");
            }
            csv.WriteField(this.frequencyHz.ToString(cultureInfo));

            csv.WriteField(this.locateView.ToString());
            csv.WriteField(this.bargraphMode.ToString());
        }

        /// <summary>
        /// A trail row carries only the converter's GPS fields followed by the caller's row number,
        /// which serves as the point index rather than logCount.
        /// </summary>
        public override void WriteTrlLogData(CsvWriter csv, int rowNum, ExportOptions options)
        {
            CultureInfo cultureInfo = new CultureInfo("en-us", true);

            GPSConvert.GPSConverter gpsConverter = new GPSConvert.GPSConverter();
            gpsConverter.writeTrlGps(ref csv, this.gpsLog, options);

            csv.WriteField(rowNum.ToString(cultureInfo));
        }

        /// <summary>
        /// Builds the spreadsheet equivalent of WriteLogData with the same column order. Numeric
        /// cells hold culture-invariant strings typed as Number, and text such as the date/time and
        /// enum names are typed as String.
        /// </summary>
        public override Row WriteLogXls(int rowNum, List<string> attrNames, ExportOptions options)
        {
            Row r = new Row();
            DataLogDate dataLogDate = new DataLogDate(options.basic.date_fmt);
            DateTime dateTime = this.locatorDateTime;

            CultureInfo cultureInfo = new CultureInfo("en-us", true);

            r.Append(new Cell() { CellValue = new CellValue(logCount.ToString(cultureInfo)), DataType = CellValues.Number });
            r.Append(new Cell() { CellValue = new CellValue(dataLogDate.getDateStr(dateTime) + " " + dateTime.TimeOfDay.ToString()), DataType = CellValues.String });

            GPSConvert.GPSConverter gpsConverter = new GPSConvert.GPSConverter();
            // The same GPS converter as the CSV path, through its Row overload, so the coordinate
            // columns match GetHeaderXls.
            gpsConverter.writeGps(ref r, this.gpsLog, options);

            r.Append(new Cell() { CellValue = new CellValue(Displacement.convertLength(this.gpsLog.altitudeMSLMetres).ToString(Displacement.exportResolution, cultureInfo)), DataType = CellValues.Number });
            r.Append(new Cell() { CellValue = new CellValue(Displacement.convertLength(this.gpsLog.incDistance).ToString(Displacement.exportResolution, cultureInfo)), DataType = CellValues.Number });
            r.Append(new Cell() { CellValue = new CellValue(Displacement.convertLength(this.gpsLog.accDistance).ToString(Displacement.exportResolution, cultureInfo)), DataType = CellValues.Number });
            r.Append(new Cell() { CellValue = new CellValue(options.exportCurrent(this.dmCurrent).ToString("F3", cultureInfo)), DataType = CellValues.Number });
            r.Append(new Cell() { CellValue = new CellValue(this.dmDirection.ToString()), DataType = CellValues.String });
            r.Append(new Cell() { CellValue = new CellValue(getDmFrequencyString(this.dmFrequency)), DataType = CellValues.String });

            r.Append(new Cell() { CellValue = new CellValue(options.exportCurrent(this.currentAmperes).ToString("F3", cultureInfo)), DataType = CellValues.Number });
            r.Append(new Cell() { CellValue = new CellValue(Displacement.convertLength(this.depthMetres).ToString(Displacement.exportResolution, cultureInfo)), DataType = CellValues.Number });
            r.Append(new Cell() { CellValue = new CellValue(Displacement.convertLength(this.pipeDiameterMetres).ToString(Displacement.exportResolution, cultureInfo)), DataType = CellValues.Number });
            if (Math.Abs(this.pipeDiameterMetres) * 100 > 0f)
            {
                r.Append(new Cell() { CellValue = new CellValue(Displacement.convertLength(CalculateDepthToCover()).ToString(Displacement.exportResolution, cultureInfo)), DataType = CellValues.Number });
            }
            else
            {
                // An empty cell still occupies the depth-to-cover position so that frequency and
                // the later cells stay under their headers.
                r.Append(new Cell() { CellValue = new CellValue(""), DataType = CellValues.Number });
            }

            r.Append(new Cell() { CellValue = new CellValue(frequencyHz.ToString(cultureInfo)), DataType = CellValues.Number });
            r.Append(new Cell() { CellValue = new CellValue(locateView.ToString()), DataType = CellValues.String });
            r.Append(new Cell() { CellValue = new CellValue(bargraphMode.ToString()), DataType = CellValues.String });


            return r;
        }

        /// <summary>
        /// Returns one comma-separated header line, with the units text substituted into every
        /// length column and timeRef into the time column.
        /// </summary>
        public override string GetHeaderText(bool hasFeatures, List<string> attributes, string units, string timeRef, ExportOptions options)
        {
            string header = "Log Number,";
            header += String.Format("Time({0}),", timeRef);
            // Lat/long columns are used for the lat/long format or for a selected geographic WKID.
            // Otherwise projected columns follow, plus one extra column: EPSG for a selected
            // projected WKID, Hemisphere for the short UTM format, and Zone for anything else.
            if (options.basic.coords_fmt == DatalogCoordsFormat.CoordsLatLong || (options.basic.WKID_selected && options.basic.isGCS))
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
                if (options.basic.coords_fmt != DatalogCoordsFormat.CoordsUTMshort)
                    header += "Zone,";
                else
                    header += "Hemisphere,";
            }
            header += String.Format("Altitude({0}),", units);
            header += String.Format("Inc.Distance({0}),Accum.Distance({0}),", units);
            // The A/mA choice applies to both the DM current and the ordinary current column,
            // matching options.exportCurrent in the writers.
            if (options.more.current_fmt == DatalogCurrentFormat.Amps)
            {
                header += "DM Current(A),DM Direction,DM Frequency,";
                header += "Current(A),";
            }
            else
            {
                header += "DM Current(mA),DM Direction,DM Frequency,";
                header += "Current(mA),";
            }
            header += String.Format("Depth({0}),", units);
            header += String.Format("Pipe Diameter({0}),Depth to Cover({0}),", units);
            // The last title has no trailing comma, unlike every earlier segment.
            header += "Freq(Hz),Locate View,Bargraph Mode";

            return header;
        }

        /// <summary>
        /// Same column list and branches as GetHeaderText, one String cell per title, except that
        /// the current-unit test is made twice because the DM direction and frequency cells sit
        /// between the two current columns.
        /// </summary>
        public override Row GetHeaderXls(bool hasFeatures, List<string> attributes, string units, string timeRef, ExportOptions options)
        {
            Row headers = new Row();
            headers.Append(new Cell() { CellValue = new CellValue("Log Number"), DataType = CellValues.String });
            headers.Append(new Cell() { CellValue = new CellValue(String.Format("Time({0})", timeRef)), DataType = CellValues.String });
            if (options.basic.coords_fmt == DatalogCoordsFormat.CoordsLatLong || (options.basic.WKID_selected && options.basic.isGCS))
            {
                headers.Append(new Cell() { CellValue = new CellValue("Latitude"), DataType = CellValues.String });
                headers.Append(new Cell() { CellValue = new CellValue("Longitude"), DataType = CellValues.String });
            }
            else
            {
                headers.Append(new Cell() { CellValue = new CellValue(String.Format("Northing({0})", units)), DataType = CellValues.String });
                headers.Append(new Cell() { CellValue = new CellValue(String.Format("Easting({0})", units)), DataType = CellValues.String });
                
                if (options.basic.WKID_selected && !options.basic.isGCS)
                {
                    headers.Append(new Cell() { CellValue = new CellValue("EPSG"), DataType = CellValues.String });
                }
                else
                if (options.basic.coords_fmt != DatalogCoordsFormat.CoordsUTMshort)
                    headers.Append(new Cell() { CellValue = new CellValue("Zone"), DataType = CellValues.String });
                else
                    headers.Append(new Cell() { CellValue = new CellValue("Hemisphere"), DataType = CellValues.String });
            }

            headers.Append(new Cell() { CellValue = new CellValue(String.Format("Altitude({0})", units)), DataType = CellValues.String });
            headers.Append(new Cell() { CellValue = new CellValue(String.Format("Inc.Distance({0})", units)), DataType = CellValues.String });
            headers.Append(new Cell() { CellValue = new CellValue(String.Format("Accum.Distance({0})", units)), DataType = CellValues.String });
            if (options.more.current_fmt == DatalogCurrentFormat.Amps)
            {
                headers.Append(new Cell() { CellValue = new CellValue("DM Current(A)"), DataType = CellValues.String });
            }
            else
            {
                headers.Append(new Cell() { CellValue = new CellValue("DM Current(mA)"), DataType = CellValues.String });
            }
            headers.Append(new Cell() { CellValue = new CellValue("DM Direction"), DataType = CellValues.String });
            headers.Append(new Cell() { CellValue = new CellValue("DM Frequency"), DataType = CellValues.String });

            if (options.more.current_fmt == DatalogCurrentFormat.Amps)
            {
                headers.Append(new Cell() { CellValue = new CellValue("Current(A)"), DataType = CellValues.String });
            }
            else
            {
                headers.Append(new Cell() { CellValue = new CellValue("Current(mA)"), DataType = CellValues.String });
            }
            headers.Append(new Cell() { CellValue = new CellValue(String.Format("Depth({0})", units)), DataType = CellValues.String });
            headers.Append(new Cell() { CellValue = new CellValue(String.Format("Pipe Diameter({0})", units)), DataType = CellValues.String });
            headers.Append(new Cell() { CellValue = new CellValue(String.Format("Depth to Cover({0})", units)), DataType = CellValues.String });

            headers.Append(new Cell() { CellValue = new CellValue("Freq(Hz)"), DataType = CellValues.String });
            headers.Append(new Cell() { CellValue = new CellValue("Locate View"), DataType = CellValues.String });
            headers.Append(new Cell() { CellValue = new CellValue("Bargraph Mode"), DataType = CellValues.String });

            return headers;
        }

        /// <summary>
        /// Static so both writers, and any other caller, can label a frequency without an instance.
        /// Any value outside the four listed cases, including a future enum member, becomes
        /// "Unknown" instead of throwing.
        /// </summary>
        public static string getDmFrequencyString(dmFrequency_e dmFreq)
        {
            string str;
            switch (dmFreq)
            {
                case dmFrequency_e.DM_FREQUENCY_3_6_HZ:
                    str = "3Hz+6Hz";
                    break;
                case dmFrequency_e.DM_FREQUENCY_4_8_HZ:
                    str = "4Hz+8Hz";
                    break;
                case dmFrequency_e.DM_FREQUENCY_3_HZ:
                    str = "3Hz";
                    break;
                case dmFrequency_e.DM_FREQUENCY_4_HZ:
                    str = "4Hz";
                    break;
                default:
                    str = "Unknown";
                    break;
            }
            return str;
        }
    }
}
