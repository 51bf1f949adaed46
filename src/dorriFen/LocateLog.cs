/*
 * Holds one locator log record, made of locate readings, a GPS sub-record and a feature
 * sub-record, and turns it into export rows in two parallel forms: CSV fields through CsvHelper
 * and spreadsheet rows through OpenXML. Each form has a header builder (GetHeaderText,
 * GetHeaderXls) and a row writer (WriteLogData, WriteLogXls) that emit matching columns in
 * matching order. All four branch on AppManager.locatorInstance.IsRTKVariant and on ExportOptions,
 * so a header and its rows must be built under the same variant and options. Coordinates go
 * through GPSConverter and lengths through Displacement.convertLength. Merge and DeepCopy clone a
 * record and swap in copies of its sub-records.
 */
using CsvHelper;
using CsvHelper.Configuration;
using CsvHelper.Configuration.Attributes;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Office2010.PowerPoint;
using DocumentFormat.OpenXml.Spreadsheet;
using GPSConvert;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Runtime.Serialization;

namespace dorriFen {
    /// <summary>
    /// Fields are public and set directly by callers. The constructor creates both sub-records, so
    /// the export methods read gpsLog and featureLog without null checks. Merge and DeepCopy do
    /// test them for null before copying.
    /// </summary>
    public class LocateLog {

        /// <summary>
        /// When false, both row writers replace the eight locate columns (Inc.Distance through
        /// Bargraph Mode) with empty cells. RTK rows also blank the eight Gain through Compass
        /// columns. GPS columns are written either way.
        /// </summary>
        public Boolean locateValid;
        /// <summary>
        /// Set to zero by the constructor together with logCount; none of the export methods below
        /// write it.
        /// </summary>
        public uint logRefNumber;
        /// <summary>
        /// Written as the Log Number column in CSV and spreadsheet rows, formatted with the en-US
        /// culture.
        /// </summary>
        public uint logCount;
        /// <summary>
        /// Exported only in RTK rows, as the text from EnumDescription.GetDescription rather than
        /// the enum member name. Merge overwrites it with Auto_Merged.
        /// </summary>
        public logFiles_event_e logEvent;

        /// <summary>
        /// Formatted on export as the date from DataLogDate plus TimeOfDay, and placed in the Time
        /// column whose header carries the caller's timeRef label.
        /// </summary>
        public DateTime locatorDateTime; // non GPS date and time
        public GpsLog gpsLog;            // all logs have this data stored and saved
        public FeatureLog featureLog;

        /// <summary>
        /// Exported by enum member name (ToString) in the Locate View column.
        /// </summary>
        public locateView_e locateView;
        /// <summary>
        /// Exported by enum member name (ToString) in the Bargraph Mode column.
        /// </summary>
        public barGraphMode_e bargraphMode;
        /// <summary>
        /// Written as a whole number in the Freq(Hz) column; the constructor starts it at zero.
        /// </summary>
        public uint frequencyHz;
        /// <summary>
        /// Stored in metres. Displacement.convertLength converts it on export so the value matches
        /// the units label the caller passes to the header builders.
        /// </summary>
        public float depthMetres;
        /// <summary>
        /// Stored in amperes. options.exportCurrent scales it and the result is written with three
        /// decimals. The header chooses Current(A) or Current(mA) from options.more.current_fmt.
        /// </summary>
        public float currentAmperes;
        /// <summary>
        /// Exported by enum member name in the Direction column.
        /// </summary>
        public direction_e direction;
        /// <summary>
        /// Exported only in RTK rows, by enum member name, in the Utility column.
        /// </summary>
        public logFiles_utility_e utility;
        /// <summary>
        /// Exported only in RTK rows, as a whole number in Battery(%).
        /// </summary>
        public uint batteryPercent;
        /// <summary>
        /// RTK only. Stored in metres and converted with Displacement.convertLength, like
        /// depthMetres.
        /// </summary>
        public float offsetMetres;
        /// <summary>
        /// RTK only. Stored in metres and converted with Displacement.convertLength before writing.
        /// </summary>
        public float vectorSeparationMetres;
        /// <summary>
        /// RTK only. Stored in radians. options.exportAngular converts it, and the header labels
        /// the unit from options.more.angular_fmt as rads, grad or deg.
        /// </summary>
        public float pitchRadians;
        /// <summary>
        /// RTK only. Converted by options.exportAngular in the same way as pitchRadians.
        /// </summary>
        public float rollRadians;
        /// <summary>
        /// RTK only. Converted by options.exportAngular in the same way as pitchRadians.
        /// </summary>
        public float compassRadians;
        /// <summary>
        /// RTK only. Written as a whole number in the Survey Number column.
        /// </summary>
        public uint survey;
        /// <summary>
        /// RTK only. Written with one decimal ("F1"), so 42.57 becomes "42.6".
        /// </summary>
        public float barGraphPercent;
        /// <summary>
        /// RTK only. Written as a signed whole number in Gain(dB).
        /// </summary>
        public int gainDecibel;

        /// <summary>
        /// Starts a record as locate-valid with empty sub-records, zero counters and a placeholder
        /// date. Every export path can then format it even when nothing else has been filled in.
        /// </summary>
        public LocateLog() {
            locateValid = true;
            // Created here because the writers dereference gpsLog (gpsDataValid, distances,
            // altitude) with no null check.
            gpsLog = new GpsLog();
            // Created here because the writers and attribute helpers read featureLog.featureValid
            // and attributeList with no null check.
            featureLog = new FeatureLog();
            frequencyHz = 0;
            
            // A fixed placeholder so an unset locator time still formats. The GPS-time writers
            // fall back to the same date when the GPS date fields cannot form a valid DateTime.
            DateTime blankDateTime = new DateTime(2000, 1, 1);
            locatorDateTime = blankDateTime;
            // Chained assignment sets logCount to 0, then logRefNumber to that same value.
            logRefNumber = logCount = 0;
        }

        /// <summary>
        /// Builds a new record whose locate fields come from this log and whose GPS and feature
        /// sub-records come from tiltLog, marked Auto_Merged. Neither input record is changed, and
        /// tiltLog itself must not be null.
        /// </summary>
        public LocateLog Merge(LocateLog tiltLog) {
            // MemberwiseClone copies every field, so until the replacements below the clone's
            // gpsLog and featureLog are the very objects this log holds.
            LocateLog mergedLog = (LocateLog)MemberwiseClone();
            
            // Replace GpsLog with tilt values in merged log
            if (tiltLog.gpsLog != null) {
                // When tiltLog.gpsLog is null this step is skipped, and the merged record keeps
                // sharing this log's GpsLog instance.
                mergedLog.gpsLog = tiltLog.gpsLog.ShallowCopy();
            }
            
            // Replace FeatureLog with tilt values in merged log
            if (tiltLog.featureLog != null) {
                // When tiltLog.featureLog is null the merged record keeps sharing this log's
                // FeatureLog instance.
                mergedLog.featureLog = tiltLog.featureLog.ShallowCopy();
            }

            // Set after the clone, so the merged record is labelled Auto_Merged whatever event
            // this log carried; RTK exports show it through EnumDescription.
            mergedLog.logEvent = logFiles_event_e.Auto_Merged;

            return mergedLog;
        }

        /// <summary>
        /// Copies the record and, one level down, its two sub-records through their ShallowCopy
        /// methods. Anything referenced inside those sub-records is copied only as far as
        /// ShallowCopy goes.
        /// </summary>
        public LocateLog DeepCopy() {
            // Value-type and enum fields are fully copied here; only the two reference fields need
            // replacing afterwards.
            LocateLog copiedLog = (LocateLog)MemberwiseClone();
            
            // Replace GpsLog with a copy in copied log
            if (gpsLog != null) {
                // A null gpsLog stays null in the copy, because MemberwiseClone already copied the
                // null reference.
                copiedLog.gpsLog = gpsLog.ShallowCopy();
            }
            
            // Replace FeatureLog with a copy in copied log
            if (featureLog != null) {
                // Gives the copy its own FeatureLog object from ShallowCopy, so replacing fields
                // on the copy's featureLog leaves this log's untouched.
                copiedLog.featureLog = featureLog.ShallowCopy();
            }


            // Returned record has the same logEvent as the source; unlike Merge, DeepCopy does not
            // relabel it.
            return copiedLog;
        }

        /// <summary>
        /// Returns the attribute names in attributeList order. Each name is stored as a char array
        /// that ends at its first NUL, so only the text before it is kept. For example,
        /// {'D','e','p','\0','x'} yields "Dep".
        /// </summary>
        public List<string> getAttributeNames() {
            List<string> list = new List<string>();
            for (int i = 0; i < featureLog.attributeList.Count; i++) {
                // Each name array must contain a '\0'. Otherwise Array.IndexOf returns -1 and
                // Substring(0, -1) throws ArgumentOutOfRangeException.
                list.Add(new string(featureLog.attributeList[i].name).Substring(0, Array.IndexOf(featureLog.attributeList[i].name, '\0')));
            }
            return list;
        }


        /// <summary>
        /// Counts entries in attributeList, whether or not featureValid is set.
        /// </summary>
        public int getAttributeCount() {
            return featureLog.attributeList.Count;
        }

        /// <summary>
        /// Reports the flag that decides whether the RTK writers emit Feature Name, Feature Code
        /// and attribute columns for this record.
        /// </summary>
        public bool getFeatureValid() {
            return featureLog.featureValid;
        }

        /// <summary>
        /// Appends this record's fields to the current CSV row in the order GetHeaderText builds
        /// for the same variant, options and attributes; ending the record is left to the caller.
        /// attrNames gives the lower-cased attribute names in header order, and rowNum the caller's
        /// sequence number.
        /// </summary>
        public virtual void WriteLogData(CsvWriter csv, int rowNum, List<string> attrNames, ExportOptions options) {
            // Formats the date part of both timestamps using options.basic.date_fmt.
            DataLogDate dataLogDate = new DataLogDate(options.basic.date_fmt);
            DateTime dt = locatorDateTime;
            // Read from global state on each call. The header must be built while the same variant
            // is active, or every column after the first RTK-only one shifts.
            bool isRTK = AppManager.locatorInstance.IsRTKVariant;
            // Fixes numeric text to en-US conventions, so decimals use '.' and cannot be confused
            // with the comma field separator.
            CultureInfo culture = new CultureInfo("en-us", true);

            if (isRTK) {
                // rowNum comes from the caller and reflects export order; it is not the same as
                // logCount.
                csv.WriteField(rowNum.ToString(culture)); // Utility point at log sequence
                csv.WriteField(survey.ToString(culture));
                csv.WriteField(utility.ToString());
                // Uses the enum's description text, not its member name, so the cell matches what
                // EnumDescription returns for the event.
                csv.WriteField(EnumDescription.GetDescription(logEvent));
            }

            csv.WriteField(logCount.ToString(culture)); // ref number to logs file entry

            // TimeSpan.ToString prints hh:mm:ss and adds fractional seconds only when they are
            // non-zero, e.g. "14:03:09" or "14:03:09.5000000".
            csv.WriteField(dataLogDate.getDateStr(dt) + " " + dt.TimeOfDay.ToString());
            GPSConvert.GPSConverter cc = new GPSConvert.GPSConverter();
            // GPSConverter writes the coordinate columns. The header picks Latitude/Longitude or
            // Northing/Easting, plus an EPSG, Zone or Hemisphere column, from the same options, so
            // both must see identical ExportOptions.
            cc.writeGps(ref csv, gpsLog, options);
            if (!isRTK) {
                // Non-RTK rows carry a plain MSL altitude here. RTK rows instead write an
                // options-selected altitude later, in the GPS detail block.
                csv.WriteField(Displacement.convertLength(gpsLog.altitudeMSLMetres).ToString(Displacement.exportResolution, culture));
            }
            // These eight fields line up with the header's Inc.Distance, Accum.Distance, Current,
            // Direction, Depth, Freq, Locate View and Bargraph Mode.
            if (locateValid) {
                // Incremental and accumulated distances come from the GPS sub-record but are
                // written only when the locate is valid.
                csv.WriteField(Displacement.convertLength(gpsLog.incDistance).ToString(Displacement.exportResolution, culture));
                csv.WriteField(Displacement.convertLength(gpsLog.accDistance).ToString(Displacement.exportResolution, culture));
                // exportCurrent returns the value in the unit named by current_fmt, and "F3"
                // always gives three decimals, e.g. 0.0125 A shown as mA becomes "12.500".
                csv.WriteField(options.exportCurrent(currentAmperes).ToString("F3", culture));
                csv.WriteField(direction.ToString());
                csv.WriteField(Displacement.convertLength(depthMetres).ToString(Displacement.exportResolution, culture));
                csv.WriteField(frequencyHz.ToString(culture));
                csv.WriteField(locateView.ToString());
                csv.WriteField(bargraphMode.ToString());
            } else {
                // Eight empty fields keep the later columns under their headers when the locate
                // reading is not valid.
                for (int i = 0; i < 8; i++) {
                    csv.WriteField("");
                }
            }

            // RTK-only block: sensor readings, then the GPS detail columns, then the optional
            // feature columns.
            if (isRTK) {
                if (locateValid) {
                    // The next eight fields match Gain(dB) through Compass in the header.
                    csv.WriteField(gainDecibel.ToString(culture));
                    csv.WriteField(barGraphPercent.ToString("F1", culture));
                    csv.WriteField(batteryPercent.ToString(culture));
                    csv.WriteField(Displacement.convertLength(offsetMetres).ToString(Displacement.exportResolution, culture));
                    csv.WriteField(Displacement.convertLength(vectorSeparationMetres).ToString(Displacement.exportResolution, culture));
                    // Written with the culture but no format string, so the converted angle keeps
                    // float's default precision rather than a fixed number of decimals.
                    csv.WriteField(options.exportAngular(pitchRadians).ToString(culture));
                    csv.WriteField(options.exportAngular(rollRadians).ToString(culture));
                    csv.WriteField(options.exportAngular(compassRadians).ToString(culture));
                } else {
                    // Eight empty fields, one for each of Gain(dB) through Compass, keep alignment
                    // when the locate reading is not valid.
                    for (int i = 0; i < 8; i++) {
                        csv.WriteField("");
                    }
                }


                // bool.ToString writes "True" or "False" under the GPS Valid header.
                csv.WriteField(gpsLog.gpsDataValid.ToString());
                if (gpsLog.gpsDataValid) {
                    DateTime dt2;
                    try {
                        // The fields follow the C struct tm layout: tm_year counts from 1900 and
                        // tm_mon from 0, so tm_mon 11 becomes month 12.
                        dt2 = new DateTime(gpsLog.dateTime.tm_year + 1900, gpsLog.dateTime.tm_mon + 1, gpsLog.dateTime.tm_mday);
                    } catch (Exception) {
                        // Any out-of-range day, month or year makes the DateTime constructor
                        // throw. The catch swaps in the constructor's placeholder date so the row
                        // is still written.
                        dt2 = new DateTime(2000, 1, 1);
                    }
                    // Parts are not zero-padded and the fraction is always ".000", so hour 9,
                    // minute 5, second 7 produce "9:5:7.000".
                    string time = gpsLog.dateTime.tm_hour.ToString() + ":";
                    time += gpsLog.dateTime.tm_min.ToString() + ":";
                    time += gpsLog.dateTime.tm_sec.ToString() + ".000";
                    // Combines the date formatted by date_fmt with the hand-built time into the
                    // single GPS Time field.
                    csv.WriteField(dataLogDate.getDateStr(dt2) + " " + time);
                    csv.WriteField(gpsLog.fix.ToString());
                    csv.WriteField(gpsLog.satellitesUsed.ToString(culture));
                    // PDOP, HDOP and VDOP use the culture but no format string, so they keep their
                    // full default precision.
                    csv.WriteField(gpsLog.PDOP.ToString(culture));
                    csv.WriteField(gpsLog.HDOP.ToString(culture));
                    csv.WriteField(gpsLog.VDOP.ToString(culture));

                    // exportAltitudeMetres picks the altitude from the options. The header names
                    // this column from the same options' heightOf_fmt and height_fmt through
                    // GetAltitudeString.
                    csv.WriteField(Displacement.convertLength(options.exportAltitudeMetres(gpsLog)).ToString(Displacement.exportResolution, culture));

                    // Column title comes from GetGeoidSeparationString, which appends the local
                    // GeoTIFF file name or the geoTiffInfo base name.
                    csv.WriteField(Displacement.convertLength(gpsLog.geoidSeparationMetres).ToString(Displacement.exportResolution, culture));

                    csv.WriteField(gpsLog.autoMode.ToString());
                    csv.WriteField(gpsLog.mode.ToString());
                    // Written as the enum's description text, as with logEvent.
                    csv.WriteField(EnumDescription.GetDescription(gpsLog.fixDimension));
                    // Age of differential corrections in seconds, fixed to three decimals.
                    csv.WriteField(gpsLog.ageDiffDataSeconds.ToString("F3", culture));
                    csv.WriteField(gpsLog.diffRefStationId.ToString(culture));
                    // Standard deviations and 2DRMS use a fixed "F3" format instead of
                    // Displacement.exportResolution.
                    csv.WriteField(Displacement.convertLength(gpsLog.sdLatitudeMetres).ToString("F3", culture));
                    csv.WriteField(Displacement.convertLength(gpsLog.sdLongitudeMetres).ToString("F3", culture));
                    csv.WriteField(Displacement.convertLength(gpsLog.sdAltitudeMetres).ToString("F3", culture));
                    csv.WriteField(Displacement.convertLength(gpsLog._2drms).ToString("F3", culture));
                    // Feature columns appear only for records whose feature is valid. The header
                    // adds them when hasFeatures is true, so records without a valid feature end
                    // after the 2DRMS field.
                    if (featureLog.featureValid) {
                        csv.WriteField(featureLog.featureName);
                        csv.WriteField(featureLog.featureCode);
                        // One slot per header attribute, filled by name below. Slots with no
                        // matching attribute stay null.
                        string[] attrValues = new string[attrNames.Count];

                        for (int i = 0; i < featureLog.attributeList.Count; i++) {
                            // Cuts the NUL-terminated name as getAttributeNames does; the array
                            // must contain a '\0'.
                            string str = new string(featureLog.attributeList[i].name).Substring(0, Array.IndexOf(featureLog.attributeList[i].name, '\0'));
                            // Matching is on the lower-cased name, so attrNames must already be
                            // lower case: a stored "Depth" matches "depth" and nothing else.
                            int idx = attrNames.IndexOf(str.ToLower());
                            // An unmatched name falls into slot 0. Its value then sits in the
                            // first attribute column, and whichever write reaches that slot last
                            // wins.
                            if (idx < 0) idx = 0; // Just in case attribute name is unrecognised
                            // Values are NUL-terminated char arrays too; only the text before the
                            // first '\0' is written.
                            attrValues[idx] = new string(featureLog.attributeList[i].value).Substring(0, Array.IndexOf(featureLog.attributeList[i].value, '\0'));
                        }

                        // Ordered write so each decimal value is in order of CSV header
                        for (int i = 0; i < attrNames.Count; i++) {
                            // Writes by header position rather than attributeList order, so a
                            // record whose attributes are stored in a different sequence still
                            // lines up.
                            csv.WriteField(attrValues[i]);
                        }
                    }
                } else {
                    // First column empty and rest are default values
                    for (int i = 0; i < 16; i++) {
                        // When GPS data is not valid the detail fields are left empty: 16 empty
                        // fields are written, and no feature or attribute fields.
                        csv.WriteField("");
                    }
                }
            }
        }

        /// <summary>
        /// Writes a short row: the GPS fields that GPSConverter.writeTrlGps produces from gpsLog,
        /// followed by rowNum. No locate or feature fields reach this output.
        /// </summary>
        public virtual void WriteTrlLogData(CsvWriter csv, int rowNum, ExportOptions options) {
            DataLogDate dataLogDate = new DataLogDate(options.basic.date_fmt);
            DateTime dt = locatorDateTime;
            bool isRTK = AppManager.locatorInstance.IsRTKVariant;
            CultureInfo culture = new CultureInfo("en-us", true);
            GPSConverter cc = new GPSConvert.GPSConverter();
            // Passed by ref to match writeTrlGps's signature; the fields land in the current CSV
            // record before rowNum.
            cc.writeTrlGps(ref csv, gpsLog, options);
            // rowNum is the last field of each track row.
            csv.WriteField(rowNum.ToString(culture)); // Utility point at log sequence
        }

        /// <summary>
        /// Builds the altitude column title from two options separated by '/'. For example,
        /// GnssAntenna with AboveGeoid gives "Altitude/GNSS Antenna/Geoid", and the callers append
        /// the units in brackets.
        /// </summary>
        private string GetAltitudeString(ExportOptions options) {
            char s = '/';

            string altitudeString = "Altitude";
            altitudeString += s;
            // Any heightOf_fmt other than GnssAntenna is labelled Locator Foot.
            if (options.advanced.heightOf_fmt == DatalogHeightOfFormat.GnssAntenna) {
                altitudeString += "GNSS Antenna";
            } else {
                altitudeString += "Locator Foot";
            }
            altitudeString += s;
            // Any height_fmt other than AboveGeoid is labelled Ellipsoid.
            if (options.advanced.height_fmt == DatalogHeightFormat.AboveGeoid) {
                altitudeString += "Geoid";
            } else {
                altitudeString += "Ellipsoid";
            }
            return altitudeString;
        }


        /// <summary>
        /// Builds the geoid separation column title. It adds "/" and the local GeoTIFF's file name
        /// when a local file is chosen, otherwise the geoTiffInfo base name when one exists, and
        /// nothing else when neither applies.
        /// </summary>
        private string GetGeoidSeparationString(ExportOptions options) {
            char s = '/';

            string geoidSeparationString = "GEOID Separation";
            // With localGeoTiffFile set, geoTiffInfo is never consulted, even if the local file
            // name is empty.
            if (options.advanced.localGeoTiffFile) {
                if (!string.IsNullOrEmpty(options.advanced.localGeoTiffFilename)) {
                    // FileInfo.Name drops the directory, so a path ending in model.tif gives
                    // "GEOID Separation/model.tif".
                    FileInfo localGeoTiffFileInfo = new FileInfo(options.advanced.localGeoTiffFilename);
                    geoidSeparationString += s + localGeoTiffFileInfo.Name;
                }
            } else if (options.advanced.geoTiffInfo != null) {
                // Used only when no local file is selected; a null geoTiffInfo leaves the plain
                // title.
                geoidSeparationString += s + options.advanced.geoTiffInfo.baseName;
            }
            return geoidSeparationString;
        }

        /// <summary>
        /// Returns the CSV header as one comma-joined string in the column order WriteLogData
        /// writes. units is inserted into every length column and timeRef into the Time column. RTK
        /// headers end at 2DRMS or the last attribute with no trailing comma.
        /// </summary>
        public virtual string GetHeaderText(bool hasFeatures, List<string> attributes, string units, string timeRef, ExportOptions options) {
            string headerText = "";
            // Must read the same variant the row writer sees, or header and data columns diverge.
            bool isRTK = AppManager.locatorInstance.IsRTKVariant;
            if (isRTK) {
                headerText += "Utility Point,Survey Number,Utility,Log Event,";
            }
            headerText += "Log Number,";
            headerText += string.Format("Time({0}),",timeRef);
            // Latitude/Longitude is used for the lat/long format, or when a selected WKID is
            // geographic (isGCS); every other case gets Northing/Easting in the given units.
            if ((options.basic.coords_fmt == DatalogCoordsFormat.CoordsLatLong) || ((options.basic.WKID_selected) && (options.basic.isGCS))) {
                headerText += "Latitude,Longitude,";
            } else {
                headerText += string.Format("Northing({0}),Easting({0}),", units);
                // A selected projected WKID adds an EPSG column. Without one, UTM adds Zone,
                // UTMshort adds Hemisphere, and any other format adds nothing, since the switch
                // has no default.
                if ((options.basic.WKID_selected) && !(options.basic.isGCS)) {
                    headerText += "EPSG,";
                } else {
                    switch (options.basic.coords_fmt) {
                        case DatalogCoordsFormat.CoordsUTM:
                            headerText += "Zone,";
                            break;
                        case DatalogCoordsFormat.CoordsUTMshort:
                            headerText += "Hemisphere,";
                            break;
                    }
                }
            }

            // Matches the non-RTK altitude field that WriteLogData writes right after the
            // coordinates.
            if (!isRTK) {
                headerText += string.Format("Altitude({0}),", units);
            }
            headerText += string.Format("Inc.Distance({0}),Accum.Distance({0}),", units);
            // Any current_fmt other than Amps is labelled mA, matching what options.exportCurrent
            // is expected to scale to.
            if (options.more.current_fmt == DatalogCurrentFormat.Amps) {
                headerText += "Current(A),";
            } else {
                headerText += "Current(mA),";
            }
            headerText += string.Format("Direction,Depth({0}),", units);
            headerText += "Freq(Hz),Locate View,Bargraph Mode,";
            // RTK-only titles, in the order of WriteLogData's sensor, GPS and feature blocks.
            if (isRTK) {
                headerText += "Gain(dB),Bargraph(%),";
                headerText += string.Format("Battery(%),Offset({0}),Vector Separation({0}),", units);
                // Radians and Gradians are checked explicitly; any other angular_fmt is labelled
                // degrees.
                if (options.more.angular_fmt == DatalogAngularFormat.Radians) {
                    headerText += "Pitch(rads),Roll(rads),Compass(rads),";
                } else if (options.more.angular_fmt == DatalogAngularFormat.Gradians) {
                    headerText += "Pitch(grad),Roll(grad),Compass(grad),";
                } else {
                    headerText += "Pitch(deg),Roll(deg),Compass(deg),";
                }
                headerText += "GPS Valid,GPS Time,GPS Fix,No.Satellites,";
                headerText += "PDOP,HDOP,VDOP,";

                // Both titles come from the helpers so the CSV and spreadsheet headers name these
                // columns identically.
                string altitudeString = GetAltitudeString(options);
                string geoidSeparationString = GetGeoidSeparationString(options);

                // The helper strings are joined into the format string itself, so with units "m"
                // this yields e.g. "Altitude/Locator Foot/Ellipsoid(m),GEOID Separation(m),Auto
                // Mode,".
                headerText += string.Format(altitudeString + "({0})," + geoidSeparationString + "({0}),Auto Mode,", units);
                headerText += "GPS Mode,Fix Dimension,Age.Diff(s),";
                // Ends without a comma. Each optional feature title below therefore starts with
                // its own leading comma.
                headerText += string.Format("Diff.Ref Station ID,SD Latitude({0}),SD Longitude({0}),SD Altitude({0}),2DRMS({0})", units);
                // hasFeatures is decided by the caller for the whole export, while each row
                // decides per record through featureLog.featureValid.
                if (hasFeatures) {
                    headerText += ",Feature Name,Feature Code";
                    for (int i = 0; i < attributes.Count; i++) {
                        // Titles are written as given, while rows match attributes against
                        // lower-cased names, so the caller's attrNames list and this list must
                        // refer to the same columns in the same order.
                        headerText += string.Format(",{0}", attributes[i]);
                    }
                }
            }
            return headerText;
        }

        /// <summary>
        /// Builds one spreadsheet Row with the same fields, order and blank-filling rules as
        /// WriteLogData, aligned with GetHeaderXls. Each cell is appended in sequence with no cell
        /// reference and no row index, so position comes from append order and row placement is up
        /// to the caller.
        /// </summary>
        public virtual Row WriteLogXls(int rowNum, List<string> attrNames, ExportOptions options) {
            Row row = new Row();
            DataLogDate dataLogDate = new DataLogDate(options.basic.date_fmt);
            DateTime dt = locatorDateTime;
            bool isRTK = AppManager.locatorInstance.IsRTKVariant;
            // Fixes the text inside Number cells to en-US form, so the stored values use '.' as
            // the decimal point.
            CultureInfo culture = new CultureInfo("en-us", true);

            if (isRTK) {
                row.Append(new OpenXmlElement[] { // Utility point at log sequence
                        new Cell() {
                            // Number cells store the text of the value, so the en-US formatting
                            // matters for how spreadsheet programs read it.
                            CellValue = new CellValue(rowNum.ToString(culture)),
                            DataType = new EnumValue<CellValues>(CellValues.Number)
                        }
                    });
                row.Append(new OpenXmlElement[] { // Survey Number
                        new Cell() {
                            CellValue = new CellValue(survey.ToString(culture)),
                            DataType = new EnumValue<CellValues>(CellValues.Number)
                        }
                    });
                row.Append(new OpenXmlElement[] {
                    new Cell() { // Utility type
                        // Enum name stored as a String cell rather than a number.
                        CellValue = new CellValue(utility.ToString()),
                        DataType = new EnumValue<CellValues>(CellValues.String)
                    }
                });
                row.Append(new OpenXmlElement[] {
                    new Cell() { // Log Event type
                        CellValue = new CellValue(EnumDescription.GetDescription(logEvent)),
                        DataType = new EnumValue<CellValues>(CellValues.String)
                    }
                });
            }
            // Mirrors the CSV Log Number field; logCount is formatted with the en-US culture.
            row.Append(new OpenXmlElement[] { // ref numbr to logs file entry
                new Cell() {
                    CellValue = new CellValue(logCount.ToString(culture)),
                    DataType = new EnumValue<CellValues>(CellValues.Number)
                }
            });
            row.Append(new OpenXmlElement[] { // Date and Time
                new Cell() {
                    // Same date-plus-TimeOfDay text as the CSV, stored as a String cell, so the
                    // spreadsheet does not treat it as a date value.
                    CellValue = new CellValue(dataLogDate.getDateStr(dt) + " " + dt.TimeOfDay.ToString()),
                    DataType = new EnumValue<CellValues>(CellValues.String)
                }
            });
            GPSConverter cc = new GPSConvert.GPSConverter();
            // The Row overload of writeGps appends the coordinate cells that the header's
            // coordinate titles describe.
            cc.writeGps(ref row, gpsLog, options);
            if (!isRTK) {
                // Non-RTK only, matching the Altitude header that GetHeaderXls adds under the same
                // condition.
                row.Append(new OpenXmlElement[] { // Altitude
                    new Cell() {
                        CellValue = new CellValue(Displacement.convertLength(gpsLog.altitudeMSLMetres).ToString(Displacement.exportResolution, culture)),
                        DataType = new EnumValue<CellValues>(CellValues.Number)
                    }
                });
            }

            // Eight locate cells, or eight empty ones below, matching Inc.Distance through
            // Bargraph Mode.
            if(locateValid) {
                row.Append(new OpenXmlElement[] { // Incremental distance
                    new Cell() {
                        CellValue = new CellValue(Displacement.convertLength(gpsLog.incDistance).ToString(Displacement.exportResolution, culture)),
                        DataType = new EnumValue<CellValues>(CellValues.Number)
                    }
                });
                row.Append(new OpenXmlElement[] { // Accumilated distance
                    new Cell() {
                        CellValue = new CellValue(Displacement.convertLength(gpsLog.accDistance).ToString(Displacement.exportResolution, culture)),
                        DataType = new EnumValue<CellValues>(CellValues.Number)
                    }
                });
                row.Append(new OpenXmlElement[] { // Current
                    new Cell() {
                        // Three-decimal current in the unit chosen by current_fmt, as in the CSV
                        // writer.
                        CellValue = new CellValue(options.exportCurrent(currentAmperes).ToString("F3", culture)),
                        DataType = new EnumValue<CellValues>(CellValues.Number)
                    }
                });
                row.Append(new OpenXmlElement[] { // Direction
                    new Cell() {
                        CellValue = new CellValue(direction.ToString()),
                        DataType = new EnumValue<CellValues>(CellValues.String)
                    }
                });
                row.Append(new OpenXmlElement[] { // Depth
                    new Cell() {
                        CellValue = new CellValue(Displacement.convertLength(depthMetres).ToString(Displacement.exportResolution, culture)),
                        DataType = new EnumValue<CellValues>(CellValues.Number)
                    }
                });
                row.Append(new OpenXmlElement[] { // Frequency
                    new Cell() {
                        CellValue = new CellValue(frequencyHz.ToString(culture)),
                        DataType = new EnumValue<CellValues>(CellValues.Number)
                    }
                });
                row.Append(new OpenXmlElement[] { // locateView
                    new Cell() {
                        CellValue = new CellValue(locateView.ToString()),
                        DataType = new EnumValue<CellValues>(CellValues.String)
                    }
                });
                row.Append(new OpenXmlElement[] { // bargraphMode
                    new Cell() {
                        CellValue = new CellValue(bargraphMode.ToString()),
                        DataType = new EnumValue<CellValues>(CellValues.String)
                    }
                });
            } else {
                // Placeholder cells keep the later cells under their headers. They are typed
                // Number but hold empty text.
                for (int i = 0; i < 8; i++) {
                    row.Append(new OpenXmlElement[] { // Defaults for all 8 columns
                    new Cell() {
                        CellValue = new CellValue(""),
                        DataType = new EnumValue<CellValues>(CellValues.Number)
                    }
                });
                }
            }
            // RTK-only cells follow in the same order as the CSV writer's RTK block.
            if(isRTK) {
                if(locateValid) {
                    // These eight cells match Gain(dB) through Compass in GetHeaderXls.
                    row.Append(new OpenXmlElement[] { // gainDecibel
                        new Cell() {
                            CellValue = new CellValue(gainDecibel.ToString(culture)),
                            DataType = new EnumValue<CellValues>(CellValues.Number)
                        }
                    });
                    row.Append(new OpenXmlElement[] { // barGraphPercent
                        new Cell() {
                            CellValue = new CellValue(barGraphPercent.ToString("F1", culture)),
                            DataType = new EnumValue<CellValues>(CellValues.Number)
                        }
                    });
                    row.Append(new OpenXmlElement[] { // battery
                        new Cell() {
                            CellValue = new CellValue(batteryPercent.ToString(culture)),
                            DataType = new EnumValue<CellValues>(CellValues.Number)
                        }
                    });
                    row.Append(new OpenXmlElement[] { // offset
                        new Cell() {
                            CellValue = new CellValue(Displacement.convertLength(offsetMetres).ToString(Displacement.exportResolution, culture)),
                            DataType = new EnumValue<CellValues>(CellValues.Number)
                        }
                    });
                    row.Append(new OpenXmlElement[] { // vectorSeparationMetres
                        new Cell() {
                            CellValue = new CellValue(Displacement.convertLength(vectorSeparationMetres).ToString(Displacement.exportResolution, culture)),
                            DataType = new EnumValue<CellValues>(CellValues.Number)
                        }
                    });
                    row.Append(new OpenXmlElement[] { // pitchRadians
                        new Cell() {
                            // The converted angle has no format string, so it keeps float's
                            // default precision.
                            CellValue = new CellValue(options.exportAngular(pitchRadians).ToString(culture)),
                            DataType = new EnumValue<CellValues>(CellValues.Number)
                        }
                    });
                    row.Append(new OpenXmlElement[] { // rollRadians
                        new Cell() {
                            CellValue = new CellValue(options.exportAngular(rollRadians).ToString(culture)),
                            DataType = new EnumValue<CellValues>(CellValues.Number)
                        }
                    });
                    row.Append(new OpenXmlElement[] { // compassRadians
                        new Cell() {
                            CellValue = new CellValue(options.exportAngular(compassRadians).ToString(culture)),
                            DataType = new EnumValue<CellValues>(CellValues.Number)
                        }
                    });

                } else {
                    // Eight empty Number-typed cells stand in for the sensor readings when the
                    // locate reading is not valid.
                    for (int i = 0; i < 8; i++) {
                        row.Append(new OpenXmlElement[] { // Defaults for these 8 columns
                        new Cell() {
                            CellValue = new CellValue(""),
                            DataType = new EnumValue<CellValues>(CellValues.Number)
                        }
                    });

                    }
                }
                row.Append(new OpenXmlElement[] { // GPS Valid
                    new Cell() {
                        // "True" or "False" stored as text, matching the CSV's GPS Valid field.
                        CellValue = new CellValue(gpsLog.gpsDataValid.ToString()),
                        DataType = new EnumValue<CellValues>(CellValues.String)
                    }
                });
                if (gpsLog.gpsDataValid) {
                    DateTime dt2;
                    try {
                        // struct tm offsets again: years from 1900, months from 0. A bad
                        // combination throws and falls back to the placeholder date.
                        dt2 = new DateTime(gpsLog.dateTime.tm_year + 1900, gpsLog.dateTime.tm_mon + 1, gpsLog.dateTime.tm_mday);
                    } catch (Exception) {
                        dt2 = new DateTime(2000, 1, 1);
                    }
                    // Same unpadded time text as the CSV writer, e.g. "9:5:7.000".
                    string time = gpsLog.dateTime.tm_hour.ToString() + ":";
                    time += gpsLog.dateTime.tm_min.ToString() + ":";
                    time += gpsLog.dateTime.tm_sec.ToString() + ".000";
                    row.Append(new OpenXmlElement[] { // GPS Date and Time
                        new Cell() {
                            CellValue = new CellValue(dataLogDate.getDateStr(dt2) + " " + time),
                            DataType = new EnumValue<CellValues>(CellValues.String)
                        }
                    });
                    row.Append(new OpenXmlElement[] { // GPS Fix
                        new Cell() {
                            CellValue = new CellValue(gpsLog.fix.ToString()),
                            DataType = new EnumValue<CellValues>(CellValues.String)
                        }
                    });
                    row.Append(new OpenXmlElement[] { // Satellites Used
                        new Cell() {
                            CellValue = new CellValue(gpsLog.satellitesUsed.ToString(culture)),
                            DataType = new EnumValue<CellValues>(CellValues.Number)
                        }
                    });
                    row.Append(new OpenXmlElement[] { // PDOP
                        new Cell() {
                            CellValue = new CellValue(gpsLog.PDOP.ToString(culture)),
                            DataType = new EnumValue<CellValues>(CellValues.Number)
                        }
                    });
                    row.Append(new OpenXmlElement[] { // HDOP
                        new Cell() {
                            CellValue = new CellValue(gpsLog.HDOP.ToString(culture)),
                            DataType = new EnumValue<CellValues>(CellValues.Number)
                        }
                    });
                    row.Append(new OpenXmlElement[] { // VDOP
                        new Cell() {
                            CellValue = new CellValue(gpsLog.VDOP.ToString(culture)),
                            DataType = new EnumValue<CellValues>(CellValues.Number)
                        }
                    });
                    row.Append(new OpenXmlElement[] { // Locator MSL Altitude
                        new Cell() {
                            // Altitude chosen by options.exportAltitudeMetres, under the title
                            // that GetAltitudeString builds from the same options.
                            CellValue = new CellValue(Displacement.convertLength(options.exportAltitudeMetres(gpsLog)).ToString(Displacement.exportResolution, culture)),
                            DataType = new EnumValue<CellValues>(CellValues.Number)
                        }
                    });
                    row.Append(new OpenXmlElement[] { // Locator GEOID
                         new Cell() {
                            CellValue = new CellValue(Displacement.convertLength(gpsLog.geoidSeparationMetres).ToString(Displacement.exportResolution, culture)),
                            DataType = new EnumValue<CellValues>(CellValues.Number)
                        }
                    });
                    row.Append(new OpenXmlElement[] { // Auto Mode
                        new Cell() {
                            CellValue = new CellValue(gpsLog.autoMode.ToString()),
                            DataType = new EnumValue<CellValues>(CellValues.String)
                        }
                    });
                    row.Append(new OpenXmlElement[] { // GPS Mode
                        new Cell() {
                            CellValue = new CellValue(gpsLog.mode.ToString()),
                            DataType = new EnumValue<CellValues>(CellValues.String)
                        }
                    });
                    row.Append(new OpenXmlElement[] { // Fix Dimension
                        new Cell() {
                            // Fix dimension is written through its enum description, as in the CSV
                            // writer.
                            CellValue = new CellValue(EnumDescription.GetDescription(gpsLog.fixDimension)),
                            DataType = new EnumValue<CellValues>(CellValues.String)
                        }
                    });
                    row.Append(new OpenXmlElement[] { // Age.Diff
                        new Cell() {
                            // Fixed to three decimals, like the CSV Age.Diff field.
                            CellValue = new CellValue(gpsLog.ageDiffDataSeconds.ToString("F3", culture)),
                            DataType = new EnumValue<CellValues>(CellValues.Number)
                        }
                    });
                    row.Append(new OpenXmlElement[] { // DiffRefStationID
                        new Cell() {
                            CellValue = new CellValue(gpsLog.diffRefStationId.ToString(culture)),
                            DataType = new EnumValue<CellValues>(CellValues.Number)
                        }
                    });
                    row.Append(new OpenXmlElement[] { // SD Latitude
                        new Cell() {
                            // Standard deviations and 2DRMS use "F3" rather than
                            // Displacement.exportResolution, as in the CSV writer.
                            CellValue = new CellValue(Displacement.convertLength(gpsLog.sdLatitudeMetres).ToString("F3", culture)),
                            DataType = new EnumValue<CellValues>(CellValues.Number)
                        }
                    });
                    row.Append(new OpenXmlElement[] { // SD Longitude
                        new Cell() {
                            CellValue = new CellValue(Displacement.convertLength(gpsLog.sdLongitudeMetres).ToString("F3", culture)),
                            DataType = new EnumValue<CellValues>(CellValues.Number)
                        }
                    });
                    row.Append(new OpenXmlElement[] { // SD Altitude
                        new Cell() {
                            CellValue = new CellValue(Displacement.convertLength(gpsLog.sdAltitudeMetres).ToString("F3", culture)),
                            DataType = new EnumValue<CellValues>(CellValues.Number)
                        }
                    });
                    row.Append(new OpenXmlElement[] { // 2DRMS
                        new Cell() {
                            CellValue = new CellValue(Displacement.convertLength(gpsLog._2drms).ToString("F3", culture)),
                            DataType = new EnumValue<CellValues>(CellValues.Number)
                        }
                    });
                    // Feature cells are added only for a valid feature, so records without one end
                    // after the 2DRMS cell.
                    if (featureLog.featureValid) {
                        row.Append(new OpenXmlElement[] {
                            new Cell() {// Feature Name
                                CellValue = new CellValue(featureLog.featureName),
                                DataType = new EnumValue<CellValues>(CellValues.String)
                            }
                        });
                        row.Append(new OpenXmlElement[] {
                            new Cell() {// Feature Code
                                CellValue = new CellValue(featureLog.featureCode),
                                DataType = new EnumValue<CellValues>(CellValues.String)
                            }
                        });
                        // One slot per header attribute; unmatched slots stay null and are written
                        // as cells built from null.
                        string[] attrValues = new string[attrNames.Count];

                        for (int i = 0; i < featureLog.attributeList.Count; i++) {
                            string str = new string(featureLog.attributeList[i].name).Substring(0, Array.IndexOf(featureLog.attributeList[i].name, '\0'));
                            // Lower-case matching, as in WriteLogData; the caller must pass
                            // lower-cased names in header order.
                            int idx = attrNames.IndexOf(str.ToLower());
                            // Unmatched names go to the first attribute column, and the last write
                            // to that slot wins.
                            if (idx < 0) idx = 0; // Just in case attribute name is unrecognised
                            attrValues[idx] = new string(featureLog.attributeList[i].value).Substring(0, Array.IndexOf(featureLog.attributeList[i].value, '\0'));
                        }

                        // Ordered write so each decimal value is in order of CSV header
                        for (int i = 0; i < attrNames.Count; i++) {
                            // Cells are appended in header order, not attributeList order, so
                            // attribute columns line up with GetHeaderXls.
                            row.Append(new OpenXmlElement[] {
                                new Cell() {
                                    CellValue = new CellValue(attrValues[i]),
                                    DataType = new EnumValue<CellValues>(CellValues.String)
                                }
                            });
                        }
                    }
                } else {
                    // First column empty and rest are default values
                    for (int i = 0; i < 16; i++) { 
                        // Invalid GPS data gives 16 empty Number-typed cells and no feature or
                        // attribute cells, as in the CSV writer.
                        row.Append(new OpenXmlElement[] {
                            new Cell() {
                                CellValue = new CellValue(""),
                                DataType = new EnumValue<CellValues>(CellValues.Number)
                            }
                        });
                    }
                }
            }
            return row;
        }

        /// <summary>
        /// Builds the spreadsheet header Row with the same branching as GetHeaderText, one String
        /// cell per column title, in the order WriteLogXls appends data cells. units and timeRef
        /// are inserted into titles exactly as in the CSV header.
        /// </summary>
        public virtual Row GetHeaderXls(bool hasFeatures, List<string> attributes, string units, string timeRef, ExportOptions options) {
            // Must match the variant WriteLogXls reads, or every column after the first RTK-only
            // one shifts.
            bool isRTK = AppManager.locatorInstance.IsRTKVariant;
            Row row = new Row(); // Header
            // Header start
            if (isRTK) {
                row.Append(new OpenXmlElement[] { // Utility point at log sequence
                    new Cell() {
                        CellValue = new CellValue("Utility Point"),
                        DataType = new EnumValue<CellValues>(CellValues.String)
                    }
                });
                row.Append(new OpenXmlElement[] { // Survey Number
                    new Cell() {
                        CellValue = new CellValue("Survey Number"),
                        DataType = new EnumValue<CellValues>(CellValues.String)
                    }
                });
                row.Append(new OpenXmlElement[] {
                    new Cell() {
                        CellValue = new CellValue("Utility"),
                        DataType = new EnumValue<CellValues>(CellValues.String)
                    }
                });
                row.Append(new OpenXmlElement[] {
                    new Cell() {
                        CellValue = new CellValue("Log Event"),
                        DataType = new EnumValue<CellValues>(CellValues.String)
                    }
                });
            }
            row.Append(new OpenXmlElement[] { // Log Number
                new Cell() {
                    CellValue = new CellValue("Log Number"),
                    DataType = new EnumValue<CellValues>(CellValues.String)
                }
            });
            row.Append(new OpenXmlElement[] {
                new Cell() {
                    CellValue = new CellValue(string.Format("Time({0})",timeRef )),
                    DataType = new EnumValue<CellValues>(CellValues.String)
                }
            });
            // Same test as GetHeaderText: lat/long format, or a selected geographic WKID, gives
            // Latitude and Longitude titles.
            if ((options.basic.coords_fmt == DatalogCoordsFormat.CoordsLatLong) || ((options.basic.WKID_selected) && (options.basic.isGCS))) {
                row.Append(new OpenXmlElement[] { // Latitude
                    new Cell() {// Latitude
                        CellValue = new CellValue("Latitude"),
                        DataType = new EnumValue<CellValues>(CellValues.String)
                    }
                });
                row.Append(new OpenXmlElement[] { // Longitude
                    new Cell() {// Longitude
                        CellValue = new CellValue("Longitude"),
                        DataType = new EnumValue<CellValues>(CellValues.String)
                    }
                });
            } else {
                row.Append(new OpenXmlElement[] {
                    new Cell() {
                        CellValue = new CellValue(string.Format("Northing({0})", units)),
                        DataType = new EnumValue<CellValues>(CellValues.String)
                    }
                });
                row.Append(new OpenXmlElement[] {
                    new Cell() {
                        CellValue = new CellValue(string.Format("Easting({0})", units)),
                        DataType = new EnumValue<CellValues>(CellValues.String)
                    }
                });
                // A projected WKID adds EPSG; otherwise the coordinate format may add Zone or
                // Hemisphere.
                if ((options.basic.WKID_selected) && !(options.basic.isGCS)) {
                    row.Append(new OpenXmlElement[] {
                        new Cell() {
                            CellValue = new CellValue("EPSG"),
                            DataType = new EnumValue<CellValues>(CellValues.String)
                        }
                    });
                } else {
                    // Formats other than UTM and UTMshort add no extra coordinate title, since the
                    // switch has no default.
                    switch (options.basic.coords_fmt) {
                        case DatalogCoordsFormat.CoordsUTM:
                            row.Append(new OpenXmlElement[] {// Zone
                                new Cell() {
                                    CellValue = new CellValue("Zone"),
                                    DataType = new EnumValue<CellValues>(CellValues.String)
                                }
                            });
                            break;
                        case DatalogCoordsFormat.CoordsUTMshort:
                            row.Append(new OpenXmlElement[] {
                                new Cell() {
                                    CellValue = new CellValue("Hemisphere"),
                                    DataType = new EnumValue<CellValues>(CellValues.String)
                                }
                            });
                            break;
                    }
                }
            }

            // Non-RTK headers include Altitude here, matching the non-RTK data cell.
            if (!isRTK) {
                row.Append(new OpenXmlElement[] {
                    new Cell() {
                        CellValue = new CellValue(string.Format("Altitude({0})", units)),
                        DataType = new EnumValue<CellValues>(CellValues.String)
                    }
                });
            }
            row.Append(new OpenXmlElement[] { // Inc
                new Cell() {
                    CellValue = new CellValue(string.Format("Inc.Distance({0})", units)),
                    DataType = new EnumValue<CellValues>(CellValues.String)
                }
            });
            row.Append(new OpenXmlElement[] { // Acc
                new Cell() {
                    CellValue = new CellValue(string.Format("Accum.Distance({0})", units)),
                    DataType = new EnumValue<CellValues>(CellValues.String)
                }
            });
            // Any current_fmt other than Amps gets the mA title.
            if (options.more.current_fmt == DatalogCurrentFormat.Amps) {
                row.Append(new OpenXmlElement[] { // Current
                    new Cell() {
                        CellValue = new CellValue("Current(A)"),
                        DataType = new EnumValue<CellValues>(CellValues.String)
                    }
                });
            } else {
                row.Append(new OpenXmlElement[] { // Current
                    new Cell() {
                        CellValue = new CellValue("Current(mA)"),
                        DataType = new EnumValue<CellValues>(CellValues.String)
                    }
                });
            }
            row.Append(new OpenXmlElement[] { // Direction
                new Cell() {
                    CellValue = new CellValue("Direction"),
                    DataType = new EnumValue<CellValues>(CellValues.String)
                }
            });
            row.Append(new OpenXmlElement[] { // Depth
                new Cell() {
                    CellValue = new CellValue(string.Format("Depth({0})", units)),
                    DataType = new EnumValue<CellValues>(CellValues.String)
                }
            });
            row.Append(new OpenXmlElement[] { // Frequency
                new Cell() {
                    CellValue = new CellValue("Freq(Hz)"),
                    DataType = new EnumValue<CellValues>(CellValues.String)
                }
            });
            row.Append(new OpenXmlElement[] { // Locate View Mode
                new Cell() {
                    CellValue = new CellValue("Locate View"),
                    DataType = new EnumValue<CellValues>(CellValues.String)
                }
            });
            row.Append(new OpenXmlElement[] { // Bargraph Mode
                new Cell() {
                    CellValue = new CellValue("Bargraph Mode"),
                    DataType = new EnumValue<CellValues>(CellValues.String)
                }
            });
            // RTK-only titles follow, matching the order of WriteLogXls's RTK block.
            if (isRTK) {
                row.Append(new OpenXmlElement[] {
                    new Cell() {
                        CellValue = new CellValue("Gain(dB)"),
                        DataType = new EnumValue<CellValues>(CellValues.String)
                    }
                });
                row.Append(new OpenXmlElement[] {
                    new Cell() {
                        CellValue = new CellValue("Bargraph(%)"),
                        DataType = new EnumValue<CellValues>(CellValues.String)
                    }
                });
                row.Append(new OpenXmlElement[] {
                    new Cell() {
                        CellValue = new CellValue("Battery(%)"),
                        DataType = new EnumValue<CellValues>(CellValues.String)
                    }
                });
                row.Append(new OpenXmlElement[] {
                    new Cell() {
                        CellValue = new CellValue(string.Format("Offset({0})", units)),
                        DataType = new EnumValue<CellValues>(CellValues.String)
                    }
                });
                row.Append(new OpenXmlElement[] {
                    new Cell() {
                        CellValue = new CellValue(string.Format("Vector Separation({0})", units)),
                        DataType = new EnumValue<CellValues>(CellValues.String)
                    }
                });
                // Radians and Gradians have their own titles; any other angular_fmt is labelled
                // degrees.
                if (options.more.angular_fmt == DatalogAngularFormat.Radians) {
                    row.Append(new OpenXmlElement[] {
                        new Cell() {
                            CellValue = new CellValue("Pitch(rads)"),
                            DataType = new EnumValue<CellValues>(CellValues.String)
                        }
                    });
                    row.Append(new OpenXmlElement[] {
                        new Cell() {
                            CellValue = new CellValue("Roll(rads)"),
                            DataType = new EnumValue<CellValues>(CellValues.String)
                        }
                    });
                    row.Append(new OpenXmlElement[] {
                        new Cell() {
                            CellValue = new CellValue("Compass(rads)"),
                            DataType = new EnumValue<CellValues>(CellValues.String)
                        }
                    });
                } else if (options.more.angular_fmt == DatalogAngularFormat.Gradians) {
                    row.Append(new OpenXmlElement[] {
                        new Cell() {
                            CellValue = new CellValue("Pitch(grad)"),
                            DataType = new EnumValue<CellValues>(CellValues.String)
                        }
                    });
                    row.Append(new OpenXmlElement[] {
                        new Cell() {
                            CellValue = new CellValue("Roll(grad)"),
                            DataType = new EnumValue<CellValues>(CellValues.String)
                        }
                    });
                    row.Append(new OpenXmlElement[] {
                        new Cell() {
                            CellValue = new CellValue("Compass(grad)"),
                            DataType = new EnumValue<CellValues>(CellValues.String)
                        }
                    });
                } else {
                    row.Append(new OpenXmlElement[] {
                        new Cell() {
                            CellValue = new CellValue("Pitch(deg)"),
                            DataType = new EnumValue<CellValues>(CellValues.String)
                        }
                    });
                    row.Append(new OpenXmlElement[] {
                        new Cell() {
                            CellValue = new CellValue("Roll(deg)"),
                            DataType = new EnumValue<CellValues>(CellValues.String)
                        }
                    });
                    row.Append(new OpenXmlElement[] {
                        new Cell() {
                            CellValue = new CellValue("Compass(deg)"),
                            DataType = new EnumValue<CellValues>(CellValues.String)
                        }
                    });

                }
                row.Append(new OpenXmlElement[] { // GPS Valid
                    new Cell() {
                        CellValue = new CellValue("GPS Valid"),
                        DataType = new EnumValue<CellValues>(CellValues.String)
                    }
                });
                row.Append(new OpenXmlElement[] { // GPS Date Time
                    new Cell() {
                        CellValue = new CellValue("GPS Time"),
                        DataType = new EnumValue<CellValues>(CellValues.String)
                    }
                });
                row.Append(new OpenXmlElement[] { // GPS Fix
                    new Cell() {
                        CellValue = new CellValue("GPS Fix"),
                        DataType = new EnumValue<CellValues>(CellValues.String)
                    }
                });
                row.Append(new OpenXmlElement[] { // Sats Used
                    new Cell() {
                        CellValue = new CellValue("No.Satellites"),
                        DataType = new EnumValue<CellValues>(CellValues.String)
                    }
                });
                row.Append(new OpenXmlElement[] { // PDOP
                    new Cell() {
                        CellValue = new CellValue("PDOP"),
                        DataType = new EnumValue<CellValues>(CellValues.String)
                    }
                });
                row.Append(new OpenXmlElement[] { // HDOP
                    new Cell() {
                        CellValue = new CellValue("HDOP"),
                        DataType = new EnumValue<CellValues>(CellValues.String)
                    }
                });
                row.Append(new OpenXmlElement[] { // VDOP
                    new Cell() {
                        CellValue = new CellValue("VDOP"),
                        DataType = new EnumValue<CellValues>(CellValues.String)
                    }
                });

                // Shares the title logic with the CSV header, e.g. "Altitude/GNSS
                // Antenna/Geoid(m)" with units "m".
                string altitudeString = GetAltitudeString(options);
                row.Append(new OpenXmlElement[] {
                    new Cell() {
                        CellValue = new CellValue(string.Format(altitudeString + "({0})", units)),
                        DataType = new EnumValue<CellValues>(CellValues.String)
                    }
                });

                // The title may carry the local GeoTIFF file name or the geoTiffInfo base name
                // after a '/'.
                string geoidSeparationString = GetGeoidSeparationString(options);
                row.Append(new OpenXmlElement[] {
                    new Cell() {
                        CellValue = new CellValue(string.Format(geoidSeparationString + "({0})", units)),
                        DataType = new EnumValue<CellValues>(CellValues.String)
                    }
                });
                row.Append(new OpenXmlElement[] { // Auto Mode
                    new Cell() {
                        CellValue = new CellValue("Auto Mode"),
                        DataType = new EnumValue<CellValues>(CellValues.String)
                    }
                });
                row.Append(new OpenXmlElement[] { // GPS Mode
                    new Cell() {
                        CellValue = new CellValue("GPS Mode"),
                        DataType = new EnumValue<CellValues>(CellValues.String)
                    }
                });
                row.Append(new OpenXmlElement[] { // GPS Dimension
                    new Cell() {
                        CellValue = new CellValue("Fix Dimension"),
                        DataType = new EnumValue<CellValues>(CellValues.String)
                    }
                });
                row.Append(new OpenXmlElement[] { // Age.Diff
                    new Cell() {
                        CellValue = new CellValue("Age.Diff(s)"),
                        DataType = new EnumValue<CellValues>(CellValues.String)
                    }
                });
                row.Append(new OpenXmlElement[] { // DiffRefStationID
                    new Cell() {
                        CellValue = new CellValue("Diff.Ref Station ID"),
                        DataType = new EnumValue<CellValues>(CellValues.String)
                    }
                });
                row.Append(new OpenXmlElement[] { // SD Latitude
                    new Cell() {
                        CellValue = new CellValue(string.Format("SD Latitude({0})", units)),
                        DataType = new EnumValue<CellValues>(CellValues.String)
                    }
                });
                row.Append(new OpenXmlElement[] { // SD Longitude
                    new Cell() {
                        CellValue = new CellValue(string.Format("SD Longitude({0})", units)),
                        DataType = new EnumValue<CellValues>(CellValues.String)
                    }
                });
                row.Append(new OpenXmlElement[] { // SD Altitude
                    new Cell() {
                        CellValue = new CellValue(string.Format("SD Altitude({0})", units)),
                        DataType = new EnumValue<CellValues>(CellValues.String)
                    }
                });
                row.Append(new OpenXmlElement[] { // 2DRMS
                    new Cell() {
                        CellValue = new CellValue(string.Format("2DRMS({0})", units)),
                        DataType = new EnumValue<CellValues>(CellValues.String)
                    }
                });
                // hasFeatures applies to the whole export; data rows add these cells only when
                // their own feature is valid.
                if (hasFeatures) {
                    row.Append(new OpenXmlElement[] {
                        new Cell() {
                            CellValue = new CellValue("Feature Name"),
                            DataType = new EnumValue<CellValues>(CellValues.String)
                        }
                    });
                    row.Append(new OpenXmlElement[] {
                        new Cell() {
                            CellValue = new CellValue("Feature Code"),
                            DataType = new EnumValue<CellValues>(CellValues.String)
                        }
                    });
                    for (int i = 0; i < attributes.Count; i++) {
                        row.Append(new OpenXmlElement[] {
                            new Cell() {
                                // Formatting with "{0}" produces the attribute name itself, and an
                                // empty string for a null entry.
                                CellValue = new CellValue(string.Format("{0}", attributes[i])),
                                DataType = new EnumValue<CellValues>(CellValues.String)
                            }
                        });
                    }
                }

            }
            // The returned Row is not attached to any sheet; the caller places it and sets any row
            // index.
            return row;
        }
    }
}
