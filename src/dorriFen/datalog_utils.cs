using System;
using System.Linq;
using System.Device.Location;
using System.Collections.Generic;
using System.ComponentModel;

namespace dorriFen
{
	public static class EnumDescription  // can't be nested in app_constants
	{
		/// <summary>
		/// Returns the DescriptionAttribute text of the value's enum member, or null when the value
		/// matches no named member or the member has no description.
		/// </summary>
		public static string GetDescription (this Enum value)
		{
			Type type = value.GetType() ;
			// GetName returns null for a value that is no defined member, such as an unnamed
			// combination of flags.
			string name = Enum.GetName(type, value) ;
            if (name != null)  {
                System.Reflection.FieldInfo field = type.GetField(name);
                if (field != null) {
                    DescriptionAttribute attr = Attribute.GetCustomAttribute(field, typeof(DescriptionAttribute)) as DescriptionAttribute;
                    if (attr != null)
                        return attr.Description;
                }
            }
            return null;
        } // GetDescription
	} // EnumDescription

    public class DataLogDate
    {
        public DatalogDateFormat dateFormat;
        public DataLogDate(DatalogDateFormat format)
        {
            dateFormat = format;
        } // constructor

        /// <summary>
        /// Formats only the date part; any format that is neither UkDate nor UsDate falls back to
        /// year-first order. The "/" in the pattern is the culture's date separator, so the output
        /// can differ by locale.
        /// </summary>
        public string getDateStr(DateTime dateTime)
        {
            string strDate;
            if (dateFormat == DatalogDateFormat.UkDate)
            {
                strDate = dateTime.ToString("dd/MM/yyyy");
            }
            else if (dateFormat == DatalogDateFormat.UsDate)  // mm/dd/yyyy
            {
                strDate = dateTime.ToString("MM/dd/yyyy");
            }
            else
            {
                strDate = dateTime.ToString("yyyy/MM/dd");
            }
            return strDate;
        } // getDateStr
    } // DataLogDate

// ------------------------------------------------------------------------
// GPS data calculated from the survey log file

	public class GpsLog
	{
        public double longitude;
        public double latitude;
        public float incDistance;
        public float accDistance;
        public bool gpsDataValid;     // if we have received a valid data packet which has been decoded
        public bool newSurveyStart;   // about to start re-tracing a new survey
        public GPSdatetime dateTime;
        //derived data
        public gps_fixIndicator_e fix;
        // The following data is additional/optional from the survey log file   
        public uint satellitesUsed;   // number of satellites used
        public float PDOP;            // Positional dilution of precision
        public float HDOP;            // Horizontal dilution of precision
        public float VDOP;            // Vertical dilution of precision
        public float altitudeMSLMetres;
        public float geoidSeparationMetres; // in metres
        public bool autoMode;         // True if gps is in automatic fix mode, false if set in 3D mode.
        public gps_mode_e mode;
        public gps_fixD_e fixDimension;     // 1 - no fix, 2 - 2d fix, 3 - 3d fix
        public float ageDiffDataSeconds;    // in seconds, 0.0 if not corrected
        public uint diffRefStationId;       // id of differential reference station (0000-1023).  default is 0000
        public float sdLatitudeMetres;      // standard deviation latitude
        public float sdLongitudeMetres;
        public float sdAltitudeMetres;
        public uint datumWkid;
        public float gpsAntennaHeightMetres;  
        public float _2drms;

        public GpsLog()
        {
            longitude = 0.0;
            latitude = 0.0;
            incDistance = 0.0f;
            accDistance = 0.0f;
            gpsDataValid = false;
            // A new log starts a new survey until the reader clears this flag.
            newSurveyStart = true;
            datumWkid = 0;
            // Used when no antenna height is read from the log.
            gpsAntennaHeightMetres = 0.77f;
        } // constructor

        /// <summary>
        /// Every field is copied as is; dateTime and any other reference-typed fields stay shared
        /// with the source.
        /// </summary>
        public GpsLog ShallowCopy()
        {
            return (GpsLog)this.MemberwiseClone();
        } // ShallowCopy
    } // GpsLog

    public class GPS_reading
    {
        public bool valid;
        public GeoCoordinate coords;
        public float incDistance;
        public float accDistance;

        public GPS_reading()
        {
            valid = false;
            coords = new GeoCoordinate();
            // A new reading starts with an incremental distance of 10, not 0.
            incDistance = 10.0f;
            accDistance = 0;
        } // constructor

        /// <summary>
        /// MemberwiseClone alone would share the GeoCoordinate, so the copy gets its own, carrying
        /// only latitude and longitude; other GeoCoordinate properties keep their defaults.
        /// </summary>
        public GPS_reading DeepCopy()
        {
            GPS_reading other = (GPS_reading)this.MemberwiseClone();
            other.coords = new GeoCoordinate();
            other.coords.Latitude = coords.Latitude;
            other.coords.Longitude = coords.Longitude;
            return other;
        } // DeepCopy
    } // GPS_reading

    public class datalogPosition
    {
        public bool valid;
        public GeoCoordinate coords;
        public datalogPosition()
        {
            valid = false;
            coords = new GeoCoordinate();
        } // constructor
    } // datalogPosition

    public class datalogMapping
    {
        public int logsFound;              // total number of log found
        public int validPositions;         // total number of valid GPS logs
        public List<datalogPosition> positionList;
        public double latitudeMin;
        public double latitudeMax;
        public double longitudeMin;
        public double longitudeMax;
        public datalogMapping()
        {
            // The bounds are left unset here and are set by the first valid fix passed to Add.
            logsFound = validPositions = 0;
            positionList = new List<datalogPosition>();
        } // constructor
        public void Add(GpsLog gps)
        {
            datalogPosition item = new datalogPosition();

            item.valid = gps.gpsDataValid;
            // Invalid fixes are still stored, with their coordinates, so the list keeps one entry
            // per log in order.
            item.coords = new GeoCoordinate(gps.latitude, gps.longitude);
            positionList.Add(item);
            if (gps.gpsDataValid)
            {
                validPositions++;
                // The first valid fix seeds all four bounds; until then the min/max fields keep
                // their default 0, so invalid fixes never widen the box.
                if (validPositions == 1)
                {
                    latitudeMin = latitudeMax = gps.latitude;
                    longitudeMin = longitudeMax = gps.longitude;
                }
                else
                {
                    if (gps.latitude < latitudeMin)
                        latitudeMin = gps.latitude;
                    if (gps.latitude > latitudeMax)
                        latitudeMax = gps.latitude;
                    if (gps.longitude < longitudeMin)
                        longitudeMin = gps.longitude;
                    if (gps.longitude > longitudeMax)
                        longitudeMax = gps.longitude;
                }
            }
        } // Add

        public bool BoundingBoxValid()
        {
            bool valid = true;
            // The box counts as unusable only when both spans are under 0.0001 degrees, e.g. all
            // fixes within about 11 m of latitude; a long thin track along one axis still passes.
            // With no valid fixes every bound is 0 and this returns false.
            if ((latitudeMax - latitudeMin) < 0.0001 && (longitudeMax - longitudeMin) < 0.0001)
                valid = false;
            return valid;
        } // BoundingBoxValid
    } // datalogMapping

    public class LogDetails
    {
        public UInt32 survey; 
        public logFiles_utility_e utility;
        public UInt32 surveyTimeDate;
        public Int64 surveyTicks;

        public LogDetails()
        {
            survey = 0; surveyTimeDate = 0;
            surveyTicks = 0;
            utility = logFiles_utility_e.Unknown;
        }
    } // LogDetails
}  // dorriFen
