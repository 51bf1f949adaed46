/*
 * Writes the coordinates of one GPS fix, either into a CSV record or as cells appended to an
 * OpenXml spreadsheet row. Each writer picks its output from ExportOptions: a reprojection to a
 * chosen WKID target, the logged latitude and longitude, or WGS 84 UTM in full or short form. For
 * reprojection, getSourceCs builds the coordinate system the fix was recorded in from its datum
 * WKID or an override WKT. transformPoint then carries the point to the target, through SharpProj
 * for a few EPSG targets and through ProjNet for the rest. When a fix is not valid, blank fields
 * take the place of the coordinate columns.
 */
using System;
using System.Linq;
using System.Globalization;
using System.Windows;
using System.Windows.Media;
using dorriFen;
using System.Data;
using System.IO;

namespace GPSConvert
{
    /// <summary>
    /// Has no fields and the constructor sets nothing, so one instance can serve any number of
    /// rows.
    /// </summary>
    public class GPSConverter
    {
        public GPSConverter()
        {

        }

        /// <summary>
        /// Resolves the coordinate system the fix was recorded in. It starts from WGS 84 and
        /// replaces it only when a WKT string is found. The override WKT is used when datum_fmt is
        /// OverrideAlways or the fix carries WKID 0; otherwise the WKT of the first datum-table row
        /// whose WKID equals the fix's is used. An unmatched WKID or a null override leaves WGS 84.
        /// For example, WKID 0 with a null sourceDatumWkt returns WGS84.
        /// </summary>
        public ProjNet.CoordinateSystems.CoordinateSystem getSourceCs(uint wkid, ExportOptions options)
        {
            string wkt = null;
            ProjNet.CoordinateSystems.CoordinateSystem sourceCS = ProjNet.CoordinateSystems.GeographicCoordinateSystem.WGS84;

            // OverrideAlways takes precedence over any WKID stored in the fix.
            if (options.advanced.datum_fmt == DatalogDatumFormat.OverrideAlways)
            {
                wkt = options.advanced.sourceDatumWkt;
            }
            else if (wkid == 0)
            {
                // A zero WKID has nothing to look up, so the override WKT is used instead.
                wkt = options.advanced.sourceDatumWkt;
            }
            else
            {
                var ds = new EPSGtable.DatumSource();
                // The datum table is read again on every call, which means once per fix written.
                var dt = ds.read_Datum_file();
                foreach (var row in dt.Rows)
                {
                    // The unboxing cast needs the WKID column to hold uint values; the first
                    // matching row ends the search.
                    if ((uint)((System.Data.DataRow)row)["WKID"] == wkid)
                    {
                        wkt = (string)((System.Data.DataRow)row)["WKT"];
                        break;
                    }
                }
            }
            // Only a found WKT replaces the WGS 84 default.
            if (wkt != null)
            {
                ProjNet.CoordinateSystems.CoordinateSystemFactory cFac =
                    new ProjNet.CoordinateSystems.CoordinateSystemFactory();
                sourceCS = cFac.CreateFromWkt(wkt);
            }
            return sourceCS;
        }

        /// <summary>
        /// Appends the coordinate fields of one fix to the current CSV record in northing-first
        /// order. That means latitude then longitude, or northing, easting and a third field (EPSG
        /// code, UTM zone, or hemisphere). Numbers are formatted with an en-US culture, so the
        /// decimal separator is a dot.
        /// </summary>
        public void writeGps(ref CsvHelper.CsvWriter csv, GpsLog gpsLog, ExportOptions options)
        {
            var ci = new CultureInfo("en-us", true);
            // A target WKT that starts with GEOGCS is treated as geographic and anything else as
            // projected. The same flag decides how many blanks an invalid fix gets.
            bool useLatLong = options.basic.wkt.StartsWith("GEOGCS");

            if (gpsLog.gpsDataValid)
            {
                if (options.basic.WKID_selected)
                {
                    // The point is built x before y, so longitude comes first. In the output,
                    // index 0 is longitude or easting and index 1 is latitude or northing.
                    double[] pointIn = new double[] { gpsLog.longitude, gpsLog.latitude };
                    ProjNet.CoordinateSystems.CoordinateSystem sourceCS = getSourceCs(gpsLog.datumWkid, options);
                    if (useLatLong)
                    {
                        // The as-cast gives a geographic system, matching the GEOGCS test made
                        // above.
                        ProjNet.CoordinateSystems.GeographicCoordinateSystem targetCS = ProjNet.IO.CoordinateSystems.CoordinateSystemWktReader.Parse(options.basic.wkt) as ProjNet.CoordinateSystems.GeographicCoordinateSystem;
                        double[] pointOut = transformPoint(sourceCS, targetCS, pointIn, options.advanced.cdnOnline);
                        // Latitude (index 1) is written before longitude (index 0); true is passed
                        // with latitude and false with longitude.
                        csv.WriteField(options.exportLatLong(pointOut[1], true));
                        csv.WriteField(options.exportLatLong(pointOut[0], false));
                    }
                    else
                    {
                        ProjNet.CoordinateSystems.ProjectedCoordinateSystem targetCS = ProjNet.IO.CoordinateSystems.CoordinateSystemWktReader.Parse(options.basic.wkt) as ProjNet.CoordinateSystems.ProjectedCoordinateSystem;
                        double[] pointOut = transformPoint(sourceCS, targetCS, pointIn, options.advanced.cdnOnline);
                        // Projected values pass through Displacement.convertLength before
                        // formatting with exportResolution, the same as the UTM path.
                        csv.WriteField(Displacement.convertLength(pointOut[1]).ToString(Displacement.exportResolution, ci));
                        csv.WriteField(Displacement.convertLength(pointOut[0]).ToString(Displacement.exportResolution, ci));
                        // The third column is the target's authority code, for example 27700 for
                        // the British National Grid target.
                        csv.WriteField(targetCS.AuthorityCode.ToString());
                    }
                }
                else if (options.basic.coords_fmt == DatalogCoordsFormat.CoordsLatLong)
                {
                    csv.WriteField(options.exportLatLong(gpsLog.latitude, true));
                    csv.WriteField(options.exportLatLong(gpsLog.longitude, false));
                }
                else
                {
                    // Every remaining format converts the logged position to UTM with the
                    // converter set up for WGS 84.
                    UTMconverter.LatLngUTMConverter cvt = new UTMconverter.LatLngUTMConverter("WGS 84");
                    UTMconverter.LatLngUTMConverter.UTMResult rslt;
                    double Easting;
                    double Northing;
                    rslt = cvt.convertLatLngToUtm(gpsLog.latitude, gpsLog.longitude);
                    Northing = Displacement.convertLength(rslt.Northing);
                    Easting = Displacement.convertLength(rslt.Easting);
                    // CoordsUTM writes the zone as its own field; every other format falls through
                    // to the short form.
                    switch (options.basic.coords_fmt)
                    {
                        case DatalogCoordsFormat.CoordsUTM:
                            csv.WriteField(Northing.ToString(Displacement.exportResolution, ci));
                            csv.WriteField(Easting.ToString(Displacement.exportResolution, ci));
                            csv.WriteField(rslt.Zona);
                            break;
                        case DatalogCoordsFormat.CoordsUTMshort:
                        default:
                            // The short form puts the zone number in front of the formatted
                            // easting, so zone 30 with easting "512345.6" gives "30512345.6". The
                            // hemisphere then goes in the third field.
                            string strE = Easting.ToString(Displacement.exportResolution, ci);
                            csv.WriteField(Northing.ToString(Displacement.exportResolution, ci));
                            csv.WriteField(rslt.ZoneNumber.ToString() + strE);
                            csv.WriteField(rslt.Hemisphere);
                            break;
                    }
                }
            }
            else
            {
                // An invalid fix leaves the two coordinate fields blank.
                csv.WriteField("");
                csv.WriteField("");
                // A third blank is added for the layouts that write three fields when valid: UTM
                // or short UTM without a WKID target, or a projected WKID target.
                if ((!options.basic.WKID_selected && (options.basic.coords_fmt == DatalogCoordsFormat.CoordsUTM || options.basic.coords_fmt == DatalogCoordsFormat.CoordsUTMshort)) || (options.basic.WKID_selected && !useLatLong))
                {
                    csv.WriteField("");
                }
            }
        }

        /// <summary>
        /// Writes a fix in the Trl CSV layout. Easting or longitude comes first, then northing or
        /// latitude, formatted with exportTrlResolution. There is no separate EPSG, zone or
        /// hemisphere field.
        /// </summary>
        public void writeTrlGps(ref CsvHelper.CsvWriter csv, GpsLog gpsLog, ExportOptions options)
        {
            var ci = new CultureInfo("en-us", true);
            bool useLatLong = options.basic.wkt.StartsWith("GEOGCS");

            if (gpsLog.gpsDataValid)
            {
                if (options.basic.WKID_selected)
                {
                    double[] pointIn = new double[] { gpsLog.longitude, gpsLog.latitude };
                    ProjNet.CoordinateSystems.CoordinateSystem sourceCS = getSourceCs(gpsLog.datumWkid, options);
                    if (useLatLong)
                    {
                        ProjNet.CoordinateSystems.GeographicCoordinateSystem targetCS = ProjNet.IO.CoordinateSystems.CoordinateSystemWktReader.Parse(options.basic.wkt) as ProjNet.CoordinateSystems.GeographicCoordinateSystem;
                        double[] pointOut = transformPoint(sourceCS, targetCS, pointIn, options.advanced.cdnOnline);
                        // Output index 0 (longitude) is written before index 1 (latitude), the
                        // reverse of writeGps.
                        csv.WriteField(options.exportLatLong(pointOut[0], false));
                        csv.WriteField(options.exportLatLong(pointOut[1], true));
                    }
                    else
                    {
                        ProjNet.CoordinateSystems.ProjectedCoordinateSystem targetCS = ProjNet.IO.CoordinateSystems.CoordinateSystemWktReader.Parse(options.basic.wkt) as ProjNet.CoordinateSystems.ProjectedCoordinateSystem;
                        double[] pointOut = transformPoint(sourceCS, targetCS, pointIn, options.advanced.cdnOnline);
                        // Easting comes before northing here, also the reverse of writeGps.
                        csv.WriteField(Displacement.convertLength(pointOut[0]).ToString(Displacement.exportTrlResolution, ci));
                        csv.WriteField(Displacement.convertLength(pointOut[1]).ToString(Displacement.exportTrlResolution, ci));
                    }
                }
                else if (options.basic.coords_fmt == DatalogCoordsFormat.CoordsLatLong)
                {
                    // Longitude precedes latitude in this layout as well.
                    csv.WriteField(options.exportLatLong(gpsLog.longitude, false));
                    csv.WriteField(options.exportLatLong(gpsLog.latitude, true));
                }
                else
                {
                    UTMconverter.LatLngUTMConverter cvt = new UTMconverter.LatLngUTMConverter("WGS 84");
                    UTMconverter.LatLngUTMConverter.UTMResult rslt;
                    double Easting;
                    double Northing;
                    rslt = cvt.convertLatLngToUtm(gpsLog.latitude, gpsLog.longitude);
                    Northing = Displacement.convertLength(rslt.Northing);
                    Easting = Displacement.convertLength(rslt.Easting);
                    switch (options.basic.coords_fmt)
                    {
                        // CoordsUTM and any format not listed share the plain
                        // easting-then-northing output.
                        case DatalogCoordsFormat.CoordsUTM:
                        default:
                            csv.WriteField(Easting.ToString(Displacement.exportTrlResolution, ci));
                            csv.WriteField(Northing.ToString(Displacement.exportTrlResolution, ci));
                            break;
                        case DatalogCoordsFormat.CoordsUTMshort:
                            // The short form prefixes the zone number to the easting and then
                            // writes northing; the hemisphere is not written.
                            string strE = Easting.ToString(Displacement.exportTrlResolution, ci);
                            csv.WriteField(rslt.ZoneNumber.ToString() + strE);
                            csv.WriteField(Northing.ToString(Displacement.exportTrlResolution, ci));
                            break;
                    }
                }
            }
            else
            {
                // An invalid fix always gets exactly two blanks, matching the two fields that
                // every valid branch writes.
                csv.WriteField("");
                csv.WriteField("");
            }
        }

        /// <summary>
        /// Spreadsheet counterpart of the CSV writeGps, with the same branches and column order.
        /// Each field becomes an appended Cell whose DataType marks it as a number or as text.
        /// </summary>
        public void writeGps(ref DocumentFormat.OpenXml.Spreadsheet.Row row, GpsLog gpsLog, ExportOptions options)
        {	// write the row for an Excel based VRI
            var ci = new CultureInfo("en-us", true);
            bool useLatLong = options.basic.wkt.StartsWith("GEOGCS");

            if (gpsLog.gpsDataValid)
            {
                if (options.basic.WKID_selected)
                {
                    double[] pointIn = new double[] { gpsLog.longitude, gpsLog.latitude };
                    ProjNet.CoordinateSystems.CoordinateSystem sourceCS = getSourceCs(gpsLog.datumWkid, options);
                    if (useLatLong)
                    {
                        ProjNet.CoordinateSystems.GeographicCoordinateSystem targetCS = ProjNet.IO.CoordinateSystems.CoordinateSystemWktReader.Parse(options.basic.wkt) as ProjNet.CoordinateSystems.GeographicCoordinateSystem;
                        double[] pointOut = transformPoint(sourceCS, targetCS, pointIn, options.advanced.cdnOnline);
                        // When lat_long_fmt is 0, latitude and longitude are stored as numeric
                        // cells; any other setting stores exportLatLong's text as a string cell.
                        DocumentFormat.OpenXml.Spreadsheet.CellValues cvs = options.more.lat_long_fmt == 0 ? DocumentFormat.OpenXml.Spreadsheet.CellValues.Number : DocumentFormat.OpenXml.Spreadsheet.CellValues.String;
                        row.Append(new DocumentFormat.OpenXml.Spreadsheet.Cell()
                    	{
                            CellValue = new DocumentFormat.OpenXml.Spreadsheet.CellValue(options.exportLatLong(pointOut[1], true)),
                            DataType = new DocumentFormat.OpenXml.EnumValue<DocumentFormat.OpenXml.Spreadsheet.CellValues>(cvs)
                        }); 
                        row.Append(new DocumentFormat.OpenXml.Spreadsheet.Cell()
                    	{
                            CellValue = new DocumentFormat.OpenXml.Spreadsheet.CellValue(options.exportLatLong(pointOut[0], false)),
                            DataType = new DocumentFormat.OpenXml.EnumValue<DocumentFormat.OpenXml.Spreadsheet.CellValues>(cvs)
                        });
                    }
                    else
                    {
                        ProjNet.CoordinateSystems.ProjectedCoordinateSystem targetCS = ProjNet.IO.CoordinateSystems.CoordinateSystemWktReader.Parse(options.basic.wkt) as ProjNet.CoordinateSystems.ProjectedCoordinateSystem;
                        double[] pointOut = transformPoint(sourceCS, targetCS, pointIn, options.advanced.cdnOnline);
                        row.Append(new DocumentFormat.OpenXml.Spreadsheet.Cell()
                    	{
                            CellValue = new DocumentFormat.OpenXml.Spreadsheet.CellValue(Displacement.convertLength(pointOut[1]).ToString(Displacement.exportResolution, ci)),
                            DataType = new DocumentFormat.OpenXml.EnumValue<DocumentFormat.OpenXml.Spreadsheet.CellValues>(DocumentFormat.OpenXml.Spreadsheet.CellValues.Number)
                        });
                        row.Append(new DocumentFormat.OpenXml.Spreadsheet.Cell()
                    	{
                            CellValue = new DocumentFormat.OpenXml.Spreadsheet.CellValue(Displacement.convertLength(pointOut[0]).ToString(Displacement.exportResolution, ci)),
                            DataType = new DocumentFormat.OpenXml.EnumValue<DocumentFormat.OpenXml.Spreadsheet.CellValues>(DocumentFormat.OpenXml.Spreadsheet.CellValues.Number)
                        });
                        // The EPSG code is formatted with the en-US culture and stored as a
                        // number.
                        row.Append(new DocumentFormat.OpenXml.Spreadsheet.Cell()
                    	{
                            CellValue = new DocumentFormat.OpenXml.Spreadsheet.CellValue(targetCS.AuthorityCode.ToString(ci)),
                            DataType = new DocumentFormat.OpenXml.EnumValue<DocumentFormat.OpenXml.Spreadsheet.CellValues>(DocumentFormat.OpenXml.Spreadsheet.CellValues.Number)
                        });
                    }
                }
                else if (options.basic.coords_fmt == DatalogCoordsFormat.CoordsLatLong)
                {
                    // This uses the same number-or-string choice as the WKID geographic branch.
                    DocumentFormat.OpenXml.Spreadsheet.CellValues cvs = options.more.lat_long_fmt == 0 ? DocumentFormat.OpenXml.Spreadsheet.CellValues.Number : DocumentFormat.OpenXml.Spreadsheet.CellValues.String;
                    row.Append(new DocumentFormat.OpenXml.Spreadsheet.Cell()
                	{
                        CellValue = new DocumentFormat.OpenXml.Spreadsheet.CellValue(options.exportLatLong(gpsLog.latitude, true)),
                        DataType = new DocumentFormat.OpenXml.EnumValue<DocumentFormat.OpenXml.Spreadsheet.CellValues>(cvs)
                    });
                    row.Append(new DocumentFormat.OpenXml.Spreadsheet.Cell()
                	{
                        CellValue = new DocumentFormat.OpenXml.Spreadsheet.CellValue(options.exportLatLong(gpsLog.longitude, false)),
                        DataType = new DocumentFormat.OpenXml.EnumValue<DocumentFormat.OpenXml.Spreadsheet.CellValues>(cvs)
                    });
                }
                else
                {
                    UTMconverter.LatLngUTMConverter cvt = new UTMconverter.LatLngUTMConverter("WGS 84");
                    UTMconverter.LatLngUTMConverter.UTMResult rslt;
                    double Easting;
                    double Northing;
                    rslt = cvt.convertLatLngToUtm(gpsLog.latitude, gpsLog.longitude);
                    Northing = Displacement.convertLength(rslt.Northing);
                    Easting = Displacement.convertLength(rslt.Easting);
                    switch (options.basic.coords_fmt)
                    {
                        case DatalogCoordsFormat.CoordsUTM:
                            // Full UTM writes numeric northing and easting, then the zone label as
                            // a text cell.
                            row.Append(new DocumentFormat.OpenXml.Spreadsheet.Cell()
                        	{
                                CellValue = new DocumentFormat.OpenXml.Spreadsheet.CellValue(Northing.ToString(Displacement.exportResolution, ci)),
                                DataType = new DocumentFormat.OpenXml.EnumValue<DocumentFormat.OpenXml.Spreadsheet.CellValues>(DocumentFormat.OpenXml.Spreadsheet.CellValues.Number)
                            });
                            row.Append(new DocumentFormat.OpenXml.Spreadsheet.Cell()
                        	{
                                CellValue = new DocumentFormat.OpenXml.Spreadsheet.CellValue(Easting.ToString(Displacement.exportResolution, ci)),
                                DataType = new DocumentFormat.OpenXml.EnumValue<DocumentFormat.OpenXml.Spreadsheet.CellValues>(DocumentFormat.OpenXml.Spreadsheet.CellValues.Number)
                            });
                            row.Append(new DocumentFormat.OpenXml.Spreadsheet.Cell()
                        	{
                                CellValue = new DocumentFormat.OpenXml.Spreadsheet.CellValue(rslt.Zona),
                                DataType = new DocumentFormat.OpenXml.EnumValue<DocumentFormat.OpenXml.Spreadsheet.CellValues>(DocumentFormat.OpenXml.Spreadsheet.CellValues.String)
                            });
                            break;
                        case DatalogCoordsFormat.CoordsUTMshort:
                        default:
                            string strE = Easting.ToString(Displacement.exportResolution, ci);
                            row.Append(new DocumentFormat.OpenXml.Spreadsheet.Cell()
                            {
                                CellValue = new DocumentFormat.OpenXml.Spreadsheet.CellValue(Northing.ToString(Displacement.exportResolution, ci)),
                                DataType = new DocumentFormat.OpenXml.EnumValue<DocumentFormat.OpenXml.Spreadsheet.CellValues>(DocumentFormat.OpenXml.Spreadsheet.CellValues.Number)
                            });
                            // The zone number and easting form a single digit string, such as
                            // "30512345.6", so the cell is still typed Number.
                            row.Append(new DocumentFormat.OpenXml.Spreadsheet.Cell()
                            {
                                CellValue = new DocumentFormat.OpenXml.Spreadsheet.CellValue(rslt.ZoneNumber.ToString() + strE),
                                DataType = new DocumentFormat.OpenXml.EnumValue<DocumentFormat.OpenXml.Spreadsheet.CellValues>(DocumentFormat.OpenXml.Spreadsheet.CellValues.Number)
                            });
                            // The hemisphere label is stored as text.
                            row.Append(new DocumentFormat.OpenXml.Spreadsheet.Cell()
                        	{
                                CellValue = new DocumentFormat.OpenXml.Spreadsheet.CellValue(rslt.Hemisphere),
                                DataType = new DocumentFormat.OpenXml.EnumValue<DocumentFormat.OpenXml.Spreadsheet.CellValues>(DocumentFormat.OpenXml.Spreadsheet.CellValues.String)
                            });
                            break;
                    }
                }
            }
            else
            {
                // Blank placeholders are string cells holding empty text.
                row.Append(new DocumentFormat.OpenXml.Spreadsheet.Cell()
            	{
                    CellValue = new DocumentFormat.OpenXml.Spreadsheet.CellValue(""),
                    DataType = new DocumentFormat.OpenXml.EnumValue<DocumentFormat.OpenXml.Spreadsheet.CellValues>(DocumentFormat.OpenXml.Spreadsheet.CellValues.String)
                });
                row.Append(new DocumentFormat.OpenXml.Spreadsheet.Cell()
            	{
                    CellValue = new DocumentFormat.OpenXml.Spreadsheet.CellValue(""),
                    DataType = new DocumentFormat.OpenXml.EnumValue<DocumentFormat.OpenXml.Spreadsheet.CellValues>(DocumentFormat.OpenXml.Spreadsheet.CellValues.String)
                });
                // This is the same three-column test used by the CSV writer.
                if ((!options.basic.WKID_selected && (options.basic.coords_fmt == DatalogCoordsFormat.CoordsUTM || options.basic.coords_fmt == DatalogCoordsFormat.CoordsUTMshort)) || (options.basic.WKID_selected && !useLatLong))
                {
                    row.Append(new DocumentFormat.OpenXml.Spreadsheet.Cell()
                	{
                        CellValue = new DocumentFormat.OpenXml.Spreadsheet.CellValue(""),
                        DataType = new DocumentFormat.OpenXml.EnumValue<DocumentFormat.OpenXml.Spreadsheet.CellValues>(DocumentFormat.OpenXml.Spreadsheet.CellValues.String)
                    });
                }
            }
        }

        /// <summary>
        /// Transforms one x/y point from sourceCS to targetCS. Targets with EPSG code 2065, 5513,
        /// 5514 or 27700 go through SharpProj, built from both systems' authority codes. Every
        /// other target uses a ProjNet transformation built from the system objects themselves. The
        /// online flag is only used on the SharpProj path.
        /// </summary>
        public double[] transformPoint(ProjNet.CoordinateSystems.CoordinateSystem sourceCS, ProjNet.CoordinateSystems.CoordinateSystem targetCS,
                                        double[] fromPoint, bool online)
		{
            double[] toPoint;
            // The codes 5513 and 5514 are matched as an inclusive range.
            if (targetCS.AuthorityCode == 2065
                || ((targetCS.AuthorityCode >= 5513) && (targetCS.AuthorityCode <= 5514))
                || targetCS.AuthorityCode == 27700      // OSGB36 / British National Grid
                )
            {
                // The context is disposed when the block ends, after Apply has produced the
                // result.
                using (var dtmCrsContext = new SharpProj.ProjContext())
                {
                    dtmCrsContext.EnableNetworkConnections = online;            // set whether or not CDN's are used to interpolate datums
                    // Only the authority codes are passed to SharpProj, so the source system needs
                    // an EPSG code; its WKT is not used on this path.
                    var sourceCrs = SharpProj.CoordinateReferenceSystem.CreateFromEpsg((int)sourceCS.AuthorityCode);
                    var targetCrs = SharpProj.CoordinateReferenceSystem.CreateFromEpsg((int)targetCS.AuthorityCode);
                    var transform = SharpProj.CoordinateTransform.Create(sourceCrs, targetCrs, dtmCrsContext);

                    // The point arrives as longitude, latitude and is swapped in place to
                    // latitude, longitude before Apply, so the caller's array changes too. For
                    // example, {-1.5, 52.0} becomes {52.0, -1.5}.
                    double swap = fromPoint[0];
                    fromPoint[0] = fromPoint[1];
                    fromPoint[1] = swap;
                    toPoint = transform.Apply(fromPoint);
                }
            }
            else
            { 
        		ProjNet.CoordinateSystems.Transformations.CoordinateTransformationFactory ctfac = 
                	new ProjNet.CoordinateSystems.Transformations.CoordinateTransformationFactory();
            	ProjNet.CoordinateSystems.Transformations.ICoordinateTransformation trans =
                	ctfac.CreateFromCoordinateSystems(sourceCS, targetCS);
            
            	// ProjNet takes the array as x, y in the order the caller built it.
            	toPoint = trans.MathTransform.Transform(fromPoint);
            }
            return toPoint;
        }
    }
}
