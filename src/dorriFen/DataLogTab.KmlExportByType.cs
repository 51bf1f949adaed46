/*
 * Writes one category of parsed datalog records to a KML file and returns a mapping of their GPS
 * data. SaveKmlFormat first registers six colour styles, runs ParseDatalog for the requested range
 * and type, then reads the per-type list that matches type2extract. Each record becomes a coloured
 * point placemark with a text description, and its coordinate is also collected into one line
 * drawn through every point in list order. Locate and marker records pass through calcDistances,
 * which shares the gpsPrevious and gpsReading fields across iterations. The returned
 * datalogMapping holds every exported record's gpsLog plus the number of records found.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

using SharpKml.Base;
using SharpKml.Dom;
using SharpKml.Engine;



namespace dorriFen
{
    /// <summary>
    /// Interaction logic for DataLogTab.xaml
    /// </summary>
    public partial class DataLogTab : TabBase, INotifyPropertyChanged
    {
        /// <summary>
        /// Builds the KML document for the records of type2extract in the range start/count, saves
        /// it to fileName (replacing any existing file) and returns the GPS logs added in record
        /// order. For a type with no case below, no records are exported, but a file is still
        /// written containing the styles and an empty line placemark, and logsFound stays 0.
        /// </summary>
        private datalogMapping SaveKmlFormat(string fileName, int start, int count, LogTypeItem type2extract)
        {
            // Set from the Count of the chosen list and stored on the mapping just before
            // returning.
            int logsFound = 0;

            datalogMapping kml_kmzMapping = new datalogMapping();

            clearAllFlags();

            // Fresh readings so the first record's calcDistances call starts from a default
            // previous reading rather than one left over from an earlier export.
            gpsPrevious = new GPS_reading();
            gpsReading = new GPS_reading();

            Document kmlDocument = new Document();

            CoordinateCollection cCollection = new CoordinateCollection();

            Placemark placemark;
            Description pmDescription;

            String desString = "";

            SharpKml.Dom.Style style;

            // Starts as "blue" and, in the marker case, is not reset per record, so its value can
            // carry from one record to the next.
            string pColor = "blue";


            // KML colours are aabbggrr, so "ff0000ff" is opaque red: alpha ff, blue 00, green 00,
            // red ff. Placemarks refer to these styles by the colour names given here, so any
            // value put in pColor must be one of these six names.
            style = placemarkerStyle("red", "ff0000ff");
            kmlDocument.AddStyle(style);
            style = placemarkerStyle("green", "ff00ff00");
            kmlDocument.AddStyle(style);
            style = placemarkerStyle("blue", "ffff0000");
            kmlDocument.AddStyle(style);
            style = placemarkerStyle("yellow", "ff00ffff");
            kmlDocument.AddStyle(style);
            style = placemarkerStyle("orange", "ff00a5ff");
            kmlDocument.AddStyle(style);
            style = placemarkerStyle("purple", "ff800080");
            kmlDocument.AddStyle(style);



            // Parsing has to run before the switch, because each case reads only the list that
            // matches type2extract.
            ParseDatalog(start, count, type2extract);

            switch (type2extract)
            {
                case LogTypeItem.LOG_LOCATE:
                    {
                        // Counts every record in the list, including those whose GPS data is not
                        // valid, since those are still exported at (0,0,0).
                        logsFound = locateList.Count;

                        foreach (LocateLog locateLog in locateList)
                        {
                            // The previous reading goes in by value, while the current reading and
                            // this record's gpsLog go in by ref. Afterwards gpsReading is
                            // deep-copied into gpsPrevious so the next record is compared with
                            // this one, not with an object that later calls would change.
                            calcDistances(gpsPrevious, ref gpsReading, ref locateLog.gpsLog);
                            gpsPrevious = gpsReading.DeepCopy();

                            DataLogDate dldt = new DataLogDate(DateFormat);

                            // Builds a newline-separated description; Time uses TimeSpan.ToString,
                            // so 2:05:30 PM shows as "14:05:30", with a fractional part appended
                            // when seconds are not whole.
                            desString = $"Date= {dldt.getDateStr(locateLog.locatorDateTime)}\n";
                            desString += $"Time= {locateLog.locatorDateTime.TimeOfDay.ToString()}\n";

                            // Accumulated distance and depth are stored in metres and converted to
                            // the display unit, at the export resolution, before printing.
                            desString += $"Distance= {Displacement.convertLength(locateLog.gpsLog.accDistance).ToString(Displacement.exportResolution)} {Displacement.getLengthUnitsStr()}\n";

                            desString += $"Depth= {Displacement.convertLength(locateLog.depthMetres).ToString(Displacement.exportResolution)} {Displacement.getLengthUnitsStr()}\n";

                            // "F3" gives three decimals, so 0.12345 A prints as "0.123 A".
                            desString += $"Current= {locateLog.currentAmperes.ToString("F3")} A\n";
                            desString += $"Frequency= {locateLog.frequencyHz} Hz\n";
                            desString += $"Mode= {locateLog.bargraphMode}\n";
                            desString += $"SD= {locateLog.direction}\n";


                            // Reset per record: FORWARD maps to green, BACKWARD to red, and any
                            // other direction stays blue.
                            pColor = "blue";

                            if (locateLog.direction == direction_e.FORWARD)
                            {
                                pColor = "green";
                            }
                            else if (locateLog.direction == direction_e.BACKWARD)
                            {
                                pColor = "red";
                            }

                            placemark = new Placemark();
                            pmDescription = new Description();

                            // The placemark is named by the record's log counter, so labels follow
                            // the device numbering, not the position in this export.
                            placemark.Name = locateLog.logCount.ToString();

                            pmDescription.Text = desString;
                            placemark.Description = pmDescription;

                            // Create the coordinates
                            SharpKml.Dom.Point point = new SharpKml.Dom.Point();
                            // When the GPS fix is not valid, the point is placed at latitude 0,
                            // longitude 0, altitude 0 instead of being skipped. It also still
                            // joins the line, so the path jumps to that point.
                            if (locateLog.gpsLog.gpsDataValid)
                            {
                                point.Coordinate = new SharpKml.Base.Vector(locateLog.gpsLog.latitude, locateLog.gpsLog.longitude, (double)locateLog.gpsLog.altitudeMSLMetres);
                            }
                            else
                            {
                                point.Coordinate = new SharpKml.Base.Vector(0, 0, 0);
                            }


                            // Absolute mode places the point at the logged mean-sea-level altitude
                            // rather than clamping it to the ground.
                            point.AltitudeMode = SharpKml.Dom.AltitudeMode.Absolute;
                            placemark.Geometry = point;

                            cCollection.Add(point.Coordinate);  // Used for lineString in placemark

                            // A relative "#name" URI points to the style with that id in the same
                            // document, for example "#green".
                            string templateUrl = $"#{pColor}";
                            placemark.StyleUrl = new Uri(templateUrl, UriKind.Relative);

                            kmlDocument.AddFeature(placemark);

                            // Receives this record's gpsLog after calcDistances has updated it, so
                            // the mapping carries the accumulated distance.
                            kml_kmzMapping.Add(locateLog.gpsLog);
                        }
                    }
                    break;


                case LogTypeItem.LOG_MARKER:
                    {
                        logsFound = markerList.Count;

                        foreach (MarkerLog markerLog in markerList)
                        {
                            // Same distance chaining as the locate case, so markers get their own
                            // accumulated distance starting from the readings reset above.
                            calcDistances(gpsPrevious, ref gpsReading, ref markerLog.gpsLog);
                            gpsPrevious = gpsReading.DeepCopy();

                            DataLogDate dldt = new DataLogDate(DateFormat);

                            desString = $"Date= {dldt.getDateStr(markerLog.locatorDateTime)}\n";
                            desString += $"Time= {markerLog.locatorDateTime.TimeOfDay.ToString()}\n";

                            desString += $"Distance= {Displacement.convertLength(markerLog.gpsLog.accDistance).ToString(Displacement.exportResolution)} {Displacement.getLengthUnitsStr()}\n";
                            desString += $"Depth= {Displacement.convertLength(markerLog.markerDepthMetres).ToString(Displacement.exportResolution)} {Displacement.getLengthUnitsStr()}\n";

                            desString += $"Marker= {markerLog.markerType}\n";
                            desString += $"Mode= {markerLog.markerMode}\n";

                            // Power types map to red, Gas to yellow, Non_Potable to purple, Sewage
                            // to green, Telecoms and CATV to orange, and Water to blue. Any other
                            // type keeps the previous record's colour, or "blue" for the first
                            // record.
                            switch (markerLog.markerType)
                            {
                                default:
                                    break;

                                case markerType_e.Power:
                                case markerType_e.Power_Europe:
                                    pColor = "red";
                                    break;

                                case markerType_e.Gas:
                                    pColor = "yellow";
                                    break;

                                case markerType_e.Non_Potable:
                                    pColor = "purple";
                                    break;

                                case markerType_e.Sewage:
                                    pColor = "green";
                                    break;

                                case markerType_e.Telecoms:
                                case markerType_e.CATV:
                                    pColor = "orange";
                                    break;

                                case markerType_e.Water:
                                    pColor = "blue";
                                    break;
                            }

                            placemark = new Placemark();
                            pmDescription = new Description();

                            placemark.Name = markerLog.logCount.ToString();

                            pmDescription.Text = desString;
                            placemark.Description = pmDescription;

                            // Create the coordinates
                            SharpKml.Dom.Point point = new SharpKml.Dom.Point();
                            // As in the locate case, an invalid fix falls back to (0,0,0) and
                            // still joins the line.
                            if (markerLog.gpsLog.gpsDataValid)
                            {
                                point.Coordinate = new SharpKml.Base.Vector(markerLog.gpsLog.latitude, markerLog.gpsLog.longitude, (double)markerLog.gpsLog.altitudeMSLMetres);
                            }
                            else
                            {
                                point.Coordinate = new SharpKml.Base.Vector(0, 0, 0);
                            }


                            point.AltitudeMode = SharpKml.Dom.AltitudeMode.Absolute;
                            placemark.Geometry = point;

                            cCollection.Add(point.Coordinate);  // Used for lineString in placemark

                            string templateUrl = $"#{pColor}";
                            placemark.StyleUrl = new Uri(templateUrl, UriKind.Relative);

                            kmlDocument.AddFeature(placemark);

                            kml_kmzMapping.Add(markerLog.gpsLog);
                        }
                    }
                    break;





                case LogTypeItem.LOG_A_FRAME:
                    {
                        logsFound = aframeList.Count;

                        // A-frame records do not go through calcDistances here, so Distance prints
                        // accDistance exactly as it is stored in the record.
                        foreach (AFrameLog aframeLog in aframeList)
                        {
                            DataLogDate dldt = new DataLogDate(DateFormat);

                            desString = $"Date= {dldt.getDateStr(aframeLog.locatorDateTime)}\n";
                            desString += $"Time= {aframeLog.locatorDateTime.TimeOfDay.ToString()}\n";

                            desString += $"Distance= {Displacement.convertLength(aframeLog.gpsLog.accDistance).ToString(Displacement.exportResolution)} {Displacement.getLengthUnitsStr()}\n";

                            // The signal level is printed in dBuV with three decimals. The mode is
                            // the fixed text "A-Frame" because the record has no bargraph mode to
                            // show.
                            desString += $"Signal= {aframeLog.signaldBuV.ToString("F3")} dBuV\n";
                            desString += $"Frequency= {aframeLog.frequencyHz} Hz\n";
                            desString += $"Mode= {"A-Frame"}\n";
                            desString += $"SD= {aframeLog.direction}\n";

                            // Colour follows the same direction rule as locate records: green for
                            // FORWARD, red for BACKWARD, otherwise blue.
                            pColor = "blue";

                            if (aframeLog.direction == direction_e.FORWARD)
                            {
                                pColor = "green";
                            }
                            else if (aframeLog.direction == direction_e.BACKWARD)
                            {
                                pColor = "red";
                            }

                            placemark = new Placemark();
                            pmDescription = new Description();

                            placemark.Name = aframeLog.logCount.ToString();

                            pmDescription.Text = desString;
                            placemark.Description = pmDescription;

                            // Create the coordinates
                            SharpKml.Dom.Point point = new SharpKml.Dom.Point();
                            // An invalid fix again falls back to (0,0,0) and still joins the line.
                            if (aframeLog.gpsLog.gpsDataValid)
                            {
                                point.Coordinate = new SharpKml.Base.Vector(aframeLog.gpsLog.latitude, aframeLog.gpsLog.longitude, (double)aframeLog.gpsLog.altitudeMSLMetres);
                            }
                            else
                            {
                                point.Coordinate = new SharpKml.Base.Vector(0, 0, 0);
                            }


                            point.AltitudeMode = SharpKml.Dom.AltitudeMode.Absolute;
                            placemark.Geometry = point;

                            cCollection.Add(point.Coordinate);  // Used for lineString in placemark

                            string templateUrl = $"#{pColor}";
                            placemark.StyleUrl = new Uri(templateUrl, UriKind.Relative);

                            kmlDocument.AddFeature(placemark);

                            kml_kmzMapping.Add(aframeLog.gpsLog);
                        }
                    }
                    break;



                case LogTypeItem.LOG_DM:
                    {
                        logsFound = dmList.Count;

                        // Defect-mapper records also skip calcDistances, so their Distance line
                        // uses each record's stored accDistance.
                        foreach (DefectMapperLog defMapLog in dmList)
                        {
                            DataLogDate dldt = new DataLogDate(DateFormat);

                            desString = $"Date= {dldt.getDateStr(defMapLog.locatorDateTime)}\n";
                            desString += $"Time= {defMapLog.locatorDateTime.TimeOfDay.ToString()}\n";

                            desString += $"Distance= {Displacement.convertLength(defMapLog.gpsLog.accDistance).ToString(Displacement.exportResolution)} {Displacement.getLengthUnitsStr()}\n";

                            desString += $"Depth= {Displacement.convertLength(defMapLog.depthMetres).ToString(Displacement.exportResolution)} {Displacement.getLengthUnitsStr()}\n";

                            desString += $"Current= {defMapLog.currentAmperes.ToString("F3")} A\n";
                            desString += $"Frequency= {defMapLog.frequencyHz} Hz\n";
                            desString += $"Mode= {defMapLog.bargraphMode}\n";
                            // Besides the locator readings, this adds the defect-mapper current,
                            // direction and frequency, plus the pipe diameter converted from
                            // metres to the display unit.
                            desString += $"DM Current= {defMapLog.dmCurrent.ToString("F3")} A\n";
                            desString += $"DM Direction= {defMapLog.dmDirection}\n";
                            desString += $"DM Frequency= {defMapLog.dmFrequency}\n";

                            desString += $"Pipe Diameter= {Displacement.convertLength(defMapLog.pipeDiameterMetres).ToString(Displacement.exportResolution)} {Displacement.getLengthUnitsStr()}\n";



                            // Colour here depends on dmDirection, not on the locator direction,
                            // which these descriptions do not print.
                            pColor = "blue";

                            if (defMapLog.dmDirection == direction_e.FORWARD)
                            {
                                pColor = "green";
                            }
                            else if (defMapLog.dmDirection == direction_e.BACKWARD)
                            {
                                pColor = "red";
                            }

                            placemark = new Placemark();
                            pmDescription = new Description();

                            placemark.Name = defMapLog.logCount.ToString();

                            pmDescription.Text = desString;
                            placemark.Description = pmDescription;

                            // Create the coordinates
                            SharpKml.Dom.Point point = new SharpKml.Dom.Point();
                            // An invalid fix falls back to (0,0,0) and still joins the line.
                            if (defMapLog.gpsLog.gpsDataValid)
                            {
                                point.Coordinate = new SharpKml.Base.Vector(defMapLog.gpsLog.latitude, defMapLog.gpsLog.longitude, (double)defMapLog.gpsLog.altitudeMSLMetres);
                            }
                            else
                            {
                                point.Coordinate = new SharpKml.Base.Vector(0, 0, 0);
                            }


                            point.AltitudeMode = SharpKml.Dom.AltitudeMode.Absolute;
                            placemark.Geometry = point;

                            cCollection.Add(point.Coordinate);  // Used for lineString in placemark

                            string templateUrl = $"#{pColor}";
                            placemark.StyleUrl = new Uri(templateUrl, UriKind.Relative);

                            kmlDocument.AddFeature(placemark);

                            kml_kmzMapping.Add(defMapLog.gpsLog);
                        }
                    }
                    break;


                // Types without a case leave logsFound at 0 and cCollection empty.
                default:
                    break;
            }

            // Adds one extra placemark after the record placemarks, holding a line through every
            // collected coordinate. Its inline style "ffff0000" is opaque blue in aabbggrr order,
            // drawn 3 pixels wide.
            placemark = new Placemark();
            style = new SharpKml.Dom.Style();
            var line = new LineStyle();
            line.Color = SharpKml.Base.Color32.Parse("ffff0000");
            line.Width = 3;
            style.Line = line;

            placemark.AddStyle(style);

            LineString lineString = new LineString();
            // Absolute altitude keeps the line at the same heights as the point placemarks it
            // connects.
            lineString.AltitudeMode = AltitudeMode.Absolute;
            lineString.Coordinates = cCollection;

            placemark.Geometry = lineString;

            kmlDocument.AddFeature(placemark);

            Kml kml = new Kml();
            // Declares the gx and atom namespace prefixes on the root kml element.
            kml.AddNamespacePrefix("gx", SharpKml.Base.KmlNamespaces.GX22Namespace);
            kml.AddNamespacePrefix("atom", SharpKml.Base.KmlNamespaces.AtomNamespace);
            kml.Feature = kmlDocument;

            KmlFile kmlFile = KmlFile.Create(kml, false);

            // FileMode.Create truncates an existing file, and the using block closes the stream
            // even if Save throws.
            using (var stream = File.Open(fileName, FileMode.Create))
            {
                kmlFile.Save(stream);
            }

            // Recorded on the mapping so the caller can report how many records of the chosen type
            // were exported.
            kml_kmzMapping.logsFound = logsFound;

            return kml_kmzMapping;
        }
    }
}
