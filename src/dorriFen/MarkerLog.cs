/*
 * Holds one marker record captured by the locator and turns it into export rows: CSV fields, a TRL
 * record or an OpenXML spreadsheet row. Each data writer has a matching header builder,
 * GetHeaderText for CSV and GetHeaderXls for spreadsheets, and they list columns in the same
 * order. GPS columns are delegated to GPSConverter, which writes into the same CsvWriter or Row
 * between the time column and the altitude column. Lengths pass through Displacement.convertLength
 * and are formatted with the en-us culture, so decimal points do not depend on the machine's
 * regional settings.
 */
using GPSConvert;
using System;
using System.Globalization;
using CsvHelper;
using DocumentFormat.OpenXml;

namespace dorriFen
{
    public class MarkerLog
    {
        public uint logRefNumber;             // log number from locator
        /// <summary>
        /// Written as the first column of both the CSV and XLS data rows.
        /// </summary>
        public uint logCount;                 // log count locally for datalog
        public DateTime locatorDateTime;      // locator local time stamp (Local Time)
        /// <summary>
        /// Created by the constructor, so a fresh record has a non-null GpsLog for the export
        /// methods to read.
        /// </summary>
        public GpsLog gpsLog;                 // gps values when recorded.
        public locateView_e locateView;      // cross or peak mode
        /// <summary>
        /// Stored in metres and converted with Displacement.convertLength only when exported.
        /// </summary>
        public float markerDepthMetres;
        /// <summary>
        /// Exported as the enum member name from ToString, not its numeric value.
        /// </summary>
        public markerType_e markerType;
        public markerMode_e markerMode;
        public MarkerLog()
        {
            gpsLog = new GpsLog();
        }

        /// <summary>
        /// MemberwiseClone copies the value fields, including the DateTime and enums. The gpsLog
        /// reference is then swapped for whatever gpsLog.ShallowCopy() returns. If gpsLog is null,
        /// the copy keeps null.
        /// </summary>
        public MarkerLog DeepCopy()
        {
            MarkerLog copy = (MarkerLog)this.MemberwiseClone();
            if (gpsLog != null)
            {
                copy.gpsLog = this.gpsLog.ShallowCopy();
            }
            return copy;
        }

        /// <summary>
        /// Writes one CSV data row in the column order produced by GetHeaderText: count, time, GPS
        /// columns, altitude, incremental distance, accumulated distance, depth, type and mode.
        /// Adding or moving a field here needs the same change in GetHeaderText and WriteLogXls.
        /// </summary>
        public void WriteLogData(CsvWriter csv, ExportOptions options)
        {
            // A fixed en-us culture keeps '.' as the decimal separator, so a comma-separated file
            // is not broken by locales that use ',' for decimals.
            CultureInfo culture = new CultureInfo("en-us", true);
            DataLogDate dataLogDate = new DataLogDate(options.basic.date_fmt);
            DateTime dt = this.locatorDateTime;
            csv.WriteField(logCount.ToString(culture));

            // The date uses the configured date format, and TimeSpan's default format follows it.
            // For example, 14:05:09 and a half second gives "14:05:09.5000000", and a whole second
            // gives "14:05:09". Both go into one field, joined by a space.
            csv.WriteField(dataLogDate.getDateStr(dt) + " " + dt.TimeOfDay.ToString());
            GPSConvert.GPSConverter gPSConverter = new GPSConvert.GPSConverter();
            // The GPS columns go between time and altitude. Their count depends on options, which
            // is why the header branches on the same coordinate settings.
            gPSConverter.writeGps(ref csv, gpsLog, options);
            // Each length goes through Displacement.convertLength first and is then formatted with
            // Displacement.exportResolution. The units label passed to the header should therefore
            // match whatever unit convertLength produces.
            csv.WriteField(Displacement.convertLength(gpsLog.altitudeMSLMetres).ToString(Displacement.exportResolution, culture));

            csv.WriteField(Displacement.convertLength(gpsLog.incDistance).ToString(Displacement.exportResolution, culture));
            csv.WriteField(Displacement.convertLength(gpsLog.accDistance).ToString(Displacement.exportResolution, culture));

            csv.WriteField(Displacement.convertLength(markerDepthMetres).ToString(Displacement.exportResolution, culture));
            csv.WriteField(markerType.ToString());
            csv.WriteField(markerMode.ToString());
        }

        /// <summary>
        /// Writes a TRL record: the GPS fields from writeTrlGps, then the caller-supplied row
        /// number as the last field.
        /// </summary>
        public void WriteTrlLogData(CsvWriter csv, int rowNum, ExportOptions options)
        {
            DataLogDate dataLogDate = new DataLogDate(options.basic.date_fmt);
            DateTime dt = this.locatorDateTime;
            // Reads the global locator instance, so AppManager.locatorInstance must be set before
            // this export runs.
            Locator locatorModel = AppManager.locatorInstance;
            bool rtkVer = locatorModel.IsRTKVariant;
            CultureInfo culture = new CultureInfo("en-us", true);
            GPSConvert.GPSConverter gPSConverter = new GPSConvert.GPSConverter();
            gPSConverter.writeTrlGps(ref csv, gpsLog, options);
            // The row number is formatted with en-us, so it is written without group separators.
            csv.WriteField(rowNum.ToString(culture));
        }

        /// <summary>
        /// Builds a spreadsheet row with the same column order and values as WriteLogData. The
        /// caller adds the returned Row to the sheet. Numeric columns are typed Number and text
        /// columns String.
        /// </summary>
        public DocumentFormat.OpenXml.Spreadsheet.Row WriteLogXls(ExportOptions options)
        {
            DocumentFormat.OpenXml.Spreadsheet.Row thisRow = new DocumentFormat.OpenXml.Spreadsheet.Row();
            DataLogDate dataLogDate = new DataLogDate(options.basic.date_fmt);
            DateTime dt = this.locatorDateTime;
            CultureInfo culture = new CultureInfo("en-us", true);

            // Typed as Number, so spreadsheet applications treat the count as a number rather than
            // text.
            thisRow.Append
            (
                new DocumentFormat.OpenXml.Spreadsheet.Cell()
                {
                    CellValue = new DocumentFormat.OpenXml.Spreadsheet.CellValue(logCount.ToString(culture)),
                    DataType = new EnumValue<DocumentFormat.OpenXml.Spreadsheet.CellValues>(DocumentFormat.OpenXml.Spreadsheet.CellValues.Number)
                }
            );

            thisRow.Append
            (
                        new DocumentFormat.OpenXml.Spreadsheet.Cell
                        {
                            CellValue = new DocumentFormat.OpenXml.Spreadsheet.CellValue(dataLogDate.getDateStr(dt) + " " + dt.TimeOfDay.ToString()),
                            DataType = new EnumValue<DocumentFormat.OpenXml.Spreadsheet.CellValues>(DocumentFormat.OpenXml.Spreadsheet.CellValues.String)
                        }
            );

            GPSConvert.GPSConverter gPSConverter = new GPSConvert.GPSConverter();
            // The Row overload of writeGps appends the GPS cells directly to thisRow. It must run
            // after the time cell and before altitude to keep the columns aligned with
            // GetHeaderXls.
            gPSConverter.writeGps(ref thisRow, gpsLog, options);

            thisRow.Append
            (
                new DocumentFormat.OpenXml.Spreadsheet.Cell
                {
                    CellValue = new DocumentFormat.OpenXml.Spreadsheet.CellValue(Displacement.convertLength(gpsLog.altitudeMSLMetres).ToString(Displacement.exportResolution, culture)),
                    DataType = new EnumValue<DocumentFormat.OpenXml.Spreadsheet.CellValues>(DocumentFormat.OpenXml.Spreadsheet.CellValues.Number)
                },
                new DocumentFormat.OpenXml.Spreadsheet.Cell
                {
                    CellValue = new DocumentFormat.OpenXml.Spreadsheet.CellValue(Displacement.convertLength(gpsLog.incDistance).ToString(Displacement.exportResolution, culture)),
                    DataType = new EnumValue<DocumentFormat.OpenXml.Spreadsheet.CellValues>(DocumentFormat.OpenXml.Spreadsheet.CellValues.Number)
                },
                new DocumentFormat.OpenXml.Spreadsheet.Cell
                {
                    CellValue = new DocumentFormat.OpenXml.Spreadsheet.CellValue(Displacement.convertLength(gpsLog.accDistance).ToString(Displacement.exportResolution, culture)),
                    DataType = new EnumValue<DocumentFormat.OpenXml.Spreadsheet.CellValues>(DocumentFormat.OpenXml.Spreadsheet.CellValues.Number)
                }
            );

            thisRow.Append
            (
                new DocumentFormat.OpenXml.Spreadsheet.Cell
                {
                    CellValue = new DocumentFormat.OpenXml.Spreadsheet.CellValue(Displacement.convertLength(markerDepthMetres).ToString(Displacement.exportResolution, culture)),
                    DataType = new EnumValue<DocumentFormat.OpenXml.Spreadsheet.CellValues>(DocumentFormat.OpenXml.Spreadsheet.CellValues.Number)
                },
                new DocumentFormat.OpenXml.Spreadsheet.Cell
                {
                    CellValue = new DocumentFormat.OpenXml.Spreadsheet.CellValue(markerType.ToString()),
                    DataType = new EnumValue<DocumentFormat.OpenXml.Spreadsheet.CellValues>(DocumentFormat.OpenXml.Spreadsheet.CellValues.String)
                },
                new DocumentFormat.OpenXml.Spreadsheet.Cell
                {
                    CellValue = new DocumentFormat.OpenXml.Spreadsheet.CellValue(markerMode.ToString()),
                    DataType = new EnumValue<DocumentFormat.OpenXml.Spreadsheet.CellValues>(DocumentFormat.OpenXml.Spreadsheet.CellValues.String)
                }
            );

            return thisRow;
        }

        /// <summary>
        /// Returns the CSV header line with no trailing comma or newline. Column order matches
        /// WriteLogData. For example, with UTM coordinates, no WKID, units "m" and timeRef "Local",
        /// the result is "Log
        /// Number,Time(Local),Northing(m),Easting(m),Zone,Altitude(m),Inc.Distance(m),Accum.Distance(m),Marker
        /// Depth,Marker Type,Marker Mode".
        /// </summary>
        public string GetHeaderText(string units, string timeRef, ExportOptions options)
        {
            string theText = "";
            theText = "Log Number,";
            theText += String.Format("Time({0}),", timeRef);
            // Lat/long columns are used either for the lat/long format or when a selected WKID is
            // geographic (isGCS). Otherwise the coordinates are projected and labelled Northing
            // and Easting in the given units.
            if (options.basic.coords_fmt == DatalogCoordsFormat.CoordsLatLong || (options.basic.WKID_selected && options.basic.isGCS))
            {
                theText += "Latitude,Longitude,";
            }
            else
            {
                theText += String.Format("Northing({0}),Easting({0}),", units); ;
                // The third coordinate column is EPSG for a selected projected WKID. Otherwise it
                // is Hemisphere for the short UTM format. Any other format gets Zone.
                if (options.basic.WKID_selected && !options.basic.isGCS)
                {
                    theText += "EPSG,";
                }
                else if (options.basic.coords_fmt != DatalogCoordsFormat.CoordsUTMshort)
                {
                    theText += "Zone,";
                }
                else
                {
                    theText += "Hemisphere,";
                }
            }
            theText += String.Format("Altitude({0}),", units);
            theText += String.Format("Inc.Distance({0}),Accum.Distance({0}),", units);
            // Marker depth is written in converted length units, but its header carries no units
            // suffix, unlike the distance columns.
            theText += "Marker Depth,Marker Type,Marker Mode";
            return theText;
        }

        /// <summary>
        /// Builds the spreadsheet header row. It only produces column names when type equals
        /// GeneralData.LOGTYPE. Any other value gives a single "Unknown Log Record Type" cell. All
        /// header cells are String cells.
        /// </summary>
        public DocumentFormat.OpenXml.Spreadsheet.Row GetHeaderXls(uint type, string units, string timeRef, ExportOptions options)
        {
            DocumentFormat.OpenXml.Spreadsheet.Row thisRow = new DocumentFormat.OpenXml.Spreadsheet.Row();
            if (type == GeneralData.LOGTYPE)
            {
                thisRow.Append
                (
                    new DocumentFormat.OpenXml.Spreadsheet.Cell() { CellValue = new DocumentFormat.OpenXml.Spreadsheet.CellValue("Log Number"), DataType = new EnumValue<DocumentFormat.OpenXml.Spreadsheet.CellValues>(DocumentFormat.OpenXml.Spreadsheet.CellValues.String) }
                );

                thisRow.Append
                    (
                        new DocumentFormat.OpenXml.Spreadsheet.Cell()
                        {
                            CellValue = new DocumentFormat.OpenXml.Spreadsheet.CellValue(String.Format("Time({0})", timeRef)),
                            DataType = new EnumValue<DocumentFormat.OpenXml.Spreadsheet.CellValues>(DocumentFormat.OpenXml.Spreadsheet.CellValues.String)
                        }
                     );
                // This is the same lat/long test as GetHeaderText, so both headers agree on
                // whether the first coordinate columns are Latitude/Longitude or Northing/Easting.
                if (options.basic.coords_fmt == DatalogCoordsFormat.CoordsLatLong || (options.basic.WKID_selected && options.basic.isGCS))
                {
                    thisRow.Append
                        (
                            new DocumentFormat.OpenXml.Spreadsheet.Cell() { CellValue = new DocumentFormat.OpenXml.Spreadsheet.CellValue("Latitude"), DataType = new EnumValue<DocumentFormat.OpenXml.Spreadsheet.CellValues>(DocumentFormat.OpenXml.Spreadsheet.CellValues.String) },
                            new DocumentFormat.OpenXml.Spreadsheet.Cell() { CellValue = new DocumentFormat.OpenXml.Spreadsheet.CellValue("Longitude"), DataType = new EnumValue<DocumentFormat.OpenXml.Spreadsheet.CellValues>(DocumentFormat.OpenXml.Spreadsheet.CellValues.String) }
                        );
                }
                else
                {
                    thisRow.Append
                        (
                            new DocumentFormat.OpenXml.Spreadsheet.Cell() { CellValue = new DocumentFormat.OpenXml.Spreadsheet.CellValue(String.Format("Northing({0})", units)), DataType = new EnumValue<DocumentFormat.OpenXml.Spreadsheet.CellValues>(DocumentFormat.OpenXml.Spreadsheet.CellValues.String) },
                            new DocumentFormat.OpenXml.Spreadsheet.Cell() { CellValue = new DocumentFormat.OpenXml.Spreadsheet.CellValue(String.Format("Easting({0})", units)), DataType = new EnumValue<DocumentFormat.OpenXml.Spreadsheet.CellValues>(DocumentFormat.OpenXml.Spreadsheet.CellValues.String) }
                        );
                    // The third coordinate column is EPSG for a selected projected WKID, Zone for
                    // the UTM format and Hemisphere for the short UTM format. Any other format
                    // adds no third column here.
                    if (options.basic.WKID_selected && !options.basic.isGCS)
                    {
                        thisRow.Append
                            (
                                new DocumentFormat.OpenXml.Spreadsheet.Cell() { CellValue = new DocumentFormat.OpenXml.Spreadsheet.CellValue("EPSG"), DataType = new EnumValue<DocumentFormat.OpenXml.Spreadsheet.CellValues>(DocumentFormat.OpenXml.Spreadsheet.CellValues.String) }
                            );
                    }
                    else if (options.basic.coords_fmt == DatalogCoordsFormat.CoordsUTM)
                    {
                        thisRow.Append
                            (
                                new DocumentFormat.OpenXml.Spreadsheet.Cell() { CellValue = new DocumentFormat.OpenXml.Spreadsheet.CellValue("Zone"), DataType = new EnumValue<DocumentFormat.OpenXml.Spreadsheet.CellValues>(DocumentFormat.OpenXml.Spreadsheet.CellValues.String) }
                            );
                    }
                    else if (options.basic.coords_fmt == DatalogCoordsFormat.CoordsUTMshort)
                    {
                        thisRow.Append
                            (
                                new DocumentFormat.OpenXml.Spreadsheet.Cell() { CellValue = new DocumentFormat.OpenXml.Spreadsheet.CellValue("Hemisphere"), DataType = new EnumValue<DocumentFormat.OpenXml.Spreadsheet.CellValues>(DocumentFormat.OpenXml.Spreadsheet.CellValues.String) }
                            );
                    }
                }
                // Altitude and the two distance headers take the units label, matching the
                // convertLength values written by WriteLogXls.
                thisRow.Append
                    (
                        new DocumentFormat.OpenXml.Spreadsheet.Cell() { CellValue = new DocumentFormat.OpenXml.Spreadsheet.CellValue(String.Format("Altitude({0})", units)), DataType = new EnumValue<DocumentFormat.OpenXml.Spreadsheet.CellValues>(DocumentFormat.OpenXml.Spreadsheet.CellValues.String) }
                    );

                thisRow.Append
                    (
                        new DocumentFormat.OpenXml.Spreadsheet.Cell() { CellValue = new DocumentFormat.OpenXml.Spreadsheet.CellValue(String.Format("Inc.Distance({0})", units)), DataType = new EnumValue<DocumentFormat.OpenXml.Spreadsheet.CellValues>(DocumentFormat.OpenXml.Spreadsheet.CellValues.String) },
                        new DocumentFormat.OpenXml.Spreadsheet.Cell() { CellValue = new DocumentFormat.OpenXml.Spreadsheet.CellValue(String.Format("Accum.Distance({0})", units)), DataType = new EnumValue<DocumentFormat.OpenXml.Spreadsheet.CellValues>(DocumentFormat.OpenXml.Spreadsheet.CellValues.String) }
                    );
                thisRow.Append
                    (
                        new DocumentFormat.OpenXml.Spreadsheet.Cell() { CellValue = new DocumentFormat.OpenXml.Spreadsheet.CellValue("Marker Depth"), DataType = new EnumValue<DocumentFormat.OpenXml.Spreadsheet.CellValues>(DocumentFormat.OpenXml.Spreadsheet.CellValues.String) },
                        new DocumentFormat.OpenXml.Spreadsheet.Cell() { CellValue = new DocumentFormat.OpenXml.Spreadsheet.CellValue("Marker Type"), DataType = new EnumValue<DocumentFormat.OpenXml.Spreadsheet.CellValues>(DocumentFormat.OpenXml.Spreadsheet.CellValues.String) },
                        new DocumentFormat.OpenXml.Spreadsheet.Cell() { CellValue = new DocumentFormat.OpenXml.Spreadsheet.CellValue("Marker Mode"), DataType = new EnumValue<DocumentFormat.OpenXml.Spreadsheet.CellValues>(DocumentFormat.OpenXml.Spreadsheet.CellValues.String) }
                    );

            }
            else
            {
                // For an unrecognised record type, this single cell is the whole header row.
                thisRow.Append
                     (
                        new DocumentFormat.OpenXml.Spreadsheet.Cell() { CellValue = new DocumentFormat.OpenXml.Spreadsheet.CellValue("Unknown Log Record Type"), DataType = new EnumValue<DocumentFormat.OpenXml.Spreadsheet.CellValues>(DocumentFormat.OpenXml.Spreadsheet.CellValues.String) }
                     );
            }
            // The returned Row is not yet attached to a sheet. The caller places it before the
            // data rows.
            return thisRow;
        }
    }
}
