/*
 * Converts a GPS log's height, current, angle and position values into the units and formats
 * chosen in the option groups, ready for export. exportAltitudeMetres can first re-reference the
 * log's mean-sea-level height against a geoid model, read either from a local GeoTiff or from one
 * named by geoTiffInfo and fetched from the CDN. It writes the corrected heights back into the
 * GpsLog it is given, so later reads of that log see them. The other methods are plain conversions
 * driven by the chosen format enums.
 */
using System;
using System.IO;
using System.Globalization;
using System.Configuration;
using GeoTiffCOG;

namespace dorriFen
{
    public class ExportOptions : PelraVanFile.PelraVanFileBase
    {
        /// <summary>
        /// The constructor creates all three option groups, so none is null on a new instance; the
        /// methods below read only advanced and more.
        /// </summary>
        public ExportOptionsBasic basic;
        public ExportOptionsAdvanced advanced;
        public ExportOptionsMore more;

        public ExportOptions()
        {
            basic = new ExportOptionsBasic();
            advanced = new ExportOptionsAdvanced();
            more = new ExportOptionsMore();
        }
        // return the export height per current user preferences
        public float exportAltitudeMetres(GpsLog gpslog)
        {
            // get the local GeoTiff file if it exists
            if (advanced.localGeoTiffFile)
            {
                // load geoid offset
                if (!string.IsNullOrEmpty(advanced.localGeoTiffFilename))
                {
                    // save the values before overwriting
                    float hMSL = gpslog.altitudeMSLMetres;
                    // Both original heights are kept so they can be restored if the model has no
                    // value at this position.
                    float geoidSep = gpslog.geoidSeparationMetres;

                    try
                    {
                        GeoTiff geoTiff = new GeoTiff(advanced.localGeoTiffFilename);

                        float modelSeparation = geoTiff.GetElevationAtLatLon(gpslog.latitude, gpslog.longitude);

                        // The ellipsoid height (hMSL + geoidSep) stays fixed and is split again
                        // against the model; e.g. 100 m MSL with 20 m separation and a model value
                        // of 25 m gives 95 m MSL and 25 m separation, still 120 m above the
                        // ellipsoid.
                        float newMslHeight = hMSL + geoidSep - modelSeparation;

                        gpslog.altitudeMSLMetres = newMslHeight;
                        gpslog.geoidSeparationMetres = modelSeparation;
                    }
                    catch (System.ArgumentOutOfRangeException)
                    {
                        // put the original back
                        gpslog.altitudeMSLMetres = hMSL;
                        gpslog.geoidSeparationMetres = geoidSep;
                        // A position outside the model's extent is not treated as an error: the
                        // log keeps its own heights and the counter records how many points were
                        // skipped.
                        advanced.countOutOfBounds++;
                    }
                    catch (System.FormatException)
                    {
                        throw;
                    }
                    catch
                    {
                        // Any failure other than out-of-range or format errors is rethrown as a
                        // FileLoadException with no inner exception.
                        throw new System.IO.FileLoadException();
                    }
                }
            }
            else if (advanced.geoTiffInfo != null)
            {
                // The online model is tried only when the CDN is marked online; otherwise the call
                // fails before the log is changed.
                if (!advanced.cdnOnline)
                {
                    throw new CdnOfflineException();
                }

                // use the online geotiff file
                // load geoid offset
                float hMSL = gpslog.altitudeMSLMetres;
                float geoidSep = gpslog.geoidSeparationMetres;

                try
                {
                    // The name is built as countryCode_agency_baseName.tif and appended directly
                    // to the PROJ_CDN_URL setting, so that setting has to end with a path
                    // separator.
                    string geoTiffName = advanced.geoTiffInfo.countryCode + "_"
                                       + advanced.geoTiffInfo.agency + "_"
                                       + advanced.geoTiffInfo.baseName + ".tif";

                    string strCdnURL = System.Configuration.ConfigurationManager.AppSettings["PROJ_CDN_URL"] + geoTiffName;

                    // The GeoTiff is given a CacheChk folder under LibraryFolder() as its local
                    // cache path.
                    string strLocalCache = Path.Combine(LibraryFolder(), "CacheChk");

                    GeoTiff geoTiff = new GeoTiff(new Uri(strCdnURL), strLocalCache);

                    float modelSeparation = geoTiff.GetElevationAtLatLon(gpslog.latitude, gpslog.longitude);

                    float newMslHeight = hMSL + geoidSep - modelSeparation;

                    gpslog.altitudeMSLMetres = newMslHeight;
                    gpslog.geoidSeparationMetres = modelSeparation;
                }
                catch (System.ArgumentOutOfRangeException)
                {
                    // put the original back
                    gpslog.altitudeMSLMetres = hMSL;
                    gpslog.geoidSeparationMetres = geoidSep;
                    advanced.countOutOfBounds++;
                }
                catch (Exception)
                {
                    // put the original back
                    gpslog.altitudeMSLMetres = hMSL;
                    gpslog.geoidSeparationMetres = geoidSep;
                    // A model that cannot be fetched or read is reported as a load failure, as
                    // for a local file.
                    throw new System.IO.FileLoadException();
                }
            }

            // When neither model branch runs, the log's own heights are used unchanged.
            float exportHeight = gpslog.altitudeMSLMetres;
            switch (advanced.height_fmt)
            {
                case DatalogHeightFormat.AboveGeoid:
                    exportHeight = gpslog.altitudeMSLMetres;
                    break;
                case DatalogHeightFormat.AboveEllipsoid:
                    // Adding the separation back turns the geoid height into an ellipsoid height;
                    // any other format value keeps the geoid height.
                    exportHeight = gpslog.altitudeMSLMetres + gpslog.geoidSeparationMetres;
                    break;
            }

            // height of the locator foot rather than the antenna
            if (advanced.heightOf_fmt == DatalogHeightOfFormat.LocatorFoot)
            {
                // The antenna height is subtracted after the datum choice, so it applies to either
                // height format.
                exportHeight -= gpslog.gpsAntennaHeightMetres;
            }
            return exportHeight;
        }

        public float exportCurrent(float amperes)
        {
            switch (more.current_fmt)
            {
                case DatalogCurrentFormat.Amps:
                    return amperes;
                case DatalogCurrentFormat.Milliamps:
                    // e.g. 0.25 A is exported as 250.
                    return amperes * 1000;
            }
            // should not get here but to prevent compiler errors
            return amperes;
        }


        public float exportAngular(float radians)
        {
            switch (more.angular_fmt)
            {
                case DatalogAngularFormat.Radians:
                    return radians;
                case DatalogAngularFormat.Degrees:
                    // e.g. π/2 radians gives 90 degrees, or 100 gradians in the next case.
                    return radians * 180 / (float)Math.PI;
                case DatalogAngularFormat.Gradians:
                    return radians * 200 / (float)Math.PI;
            }
            // should not get here but to prevent compiler errors
            return radians;
            }

        // returns a string
        public string exportLatLong(Double decimalDegrees, bool isLatitude)
        {
            // Numbers are formatted with an en-US culture rather than the current thread culture.
            CultureInfo f = new CultureInfo("en-us", true);
            string Result;

            switch (more.lat_long_fmt)
            {
                case DatalogLatLongFormat.DD:
                    return decimalDegrees.ToString("F7", f);
                case DatalogLatLongFormat.DM:
                case DatalogLatLongFormat.DMS:
                // Any format other than DD, including unknown values, falls through to degree
                // output, where a hemisphere letter replaces the sign.
                default:

                    char degrees = '°';  // Chr(176);
                    char direction;
                    if (isLatitude)
                    {
                        if (decimalDegrees < 0)
                            direction = 'S';
                        else
                            direction = 'N';
                    }
                    else
                    {
                        if (decimalDegrees < 0)
                            direction = 'W';
                        else
                            direction = 'E';
                    }

                    decimalDegrees = Math.Abs(decimalDegrees);
                    int wholeDegrees = (int)decimalDegrees;
                    double remainderMinutes = ((decimalDegrees - wholeDegrees) * 60);
                    float minutes = (float)remainderMinutes;
                    // Seconds come from the fractional part of the minutes; e.g. latitude -33.5125
                    // gives direction S, 33 degrees, 30.75 minutes and 45 seconds.
                    float seconds = (float)((minutes - (int)minutes) * 60d);

                    if (more.lat_long_fmt == DatalogLatLongFormat.DM)
                    {
                        // For that example DM output is 33°30.75000'S.
                        Result = string.Format("{0}{1}{2}'{3}", wholeDegrees, degrees, minutes.ToString("F5", f), direction);
                    }
                    else
                    {
                        // DMS truncates the minutes, so the example prints 33°30'45.0000"S.
                        Result = string.Format("{0}{1}{2}'{3}\"{4}", wholeDegrees, degrees, (int)minutes, seconds.ToString("F4", f), direction);
                    }
                    return Result;
            }

        }

    }

}
