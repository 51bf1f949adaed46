using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Globalization;
using CsvHelper;
using DocumentFormat.OpenXml.Spreadsheet;
using MyLocator3;

namespace dorriFen
{
	/// <summary>
	/// Sequential layout with one-byte packing; FromByteArray does not rely on this layout but
	/// reads each field at explicit offsets, with booleans taking four bytes in the stored record.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
	public struct DatalogGpsRecordV4
	{
		private uint userLogEventCount;			// survey log entry count for reference only, 1st = 1, max = 2^32-1
		private logFiles_event_e logEvent;      // user marker record only.
		private uint survey;					// builtin survey number for this event
		private logFiles_utility_e utility;		// only known up V3.1.7.5
		private uint surveyTimeDate;			// time/date stamp of the survey, ensure logs are unique
		private Int64 surveyTicks;				// local ticks when log initialised, can be serialised
		private gps_source_e gpsSource;			// Internal GPS or External GPS, may be changed during session
		public Boolean gpsDataValid;			// consider GPS fields as invalid if false, means LogDate, databasePath & GoogeMaps URL may be updated/changed during session
		public GPSdatetime dateTime;			// GPS date/time
		private uint milliseconds;				// decoded from nmea0183 GSA
		public double latitude;					// locator GPS data (in decimal degrees)
		public double longitude;
		public gps_fixIndicator_e fix;			// GPS fix indicator
		public uint satellitesUsed;				// reduced form of `satellitesInView` which is tracking and locked to one or more SVs.  May change after the SVs has been locked once.
		public float PDOP;						// Positional precision
		public float HDOP;						// Horizontal precision
		public float VDOP;						// Vertical precision				

		public float altitudeMSLMetres;			// altitudeMSLMetres is altitude over Mean Sea Level (mean sea level = same as geoid)
		public float geoidSeparationMetres;		// geoidSeparationMetres is the extra height from the apparent sea level to the reference spheroid sea level
		public gps_mode_e mode;					// GPS operating mode.
		public Boolean autoMode;				// TRUE if GPS is in 'automatic' mode.  If FALSE Mode is 'Manual'
		public gps_fixD_e fixDimension;			// The dimensionality of the current fix (1-dimension, 2-dimension or 3-dimension).
		public float ageDiffDataSeconds;		// Age of latest differential data in seconds.  FLOAT_INVALID means invalid.
		public uint diffRefStationId;			// rcc of the reference station, UINT_INVALID if invalid
		public float sdLatitudeMetres;			// standard deviation of latitude observations, metres
		public float sdLongitudeMetres;			// standard deviation of longitude observations, metres
		public float sdAltitudeMetres;			// standard deviation of height observations, metres
		private rtcm_ecef_s rtkRefStationPosition;	// ECEF position of the RTK reference station. metres
		public uint datumWkid;                  // datum coordinate reference system well-known ID
		public float gpsAntennaHeightMetres;   // GPS antenna height
		public const float defaultAntennaHeight = 0.77f; // default gps antenna height

		/// <summary>
		/// Starts every field at zero or its "not available" value, except the given GPS source and
		/// the default antenna height of 0.77 m.
		/// </summary>
		public DatalogGpsRecordV4(gps_source_e src)
		{
			userLogEventCount = 0;										// survey log entry count for reference only, 1st = 1, max = 2^32-1
			logEvent = logFiles_event_e.User_Log;                       // user marker record only.
			survey = 0;													// builtin survey number for this event
			utility = logFiles_utility_e.Unknown;                       // only known up V3.1.7.5
			surveyTimeDate = 0;											// time/date stamp of the survey, ensure logs are unique
			surveyTicks = 0;											// local ticks when log initialised, can be serialised
			gpsSource = src;											// Internal GPS or External GPS, may be changed during session
			gpsDataValid = false;										// consider GPS fields as invalid if false, means LogDate, databasePath & GoogeMaps URL may be updated/changed during session
			// An all-zero date is outside the range DateTime accepts once the struct tm offsets
			// are added, which is why MakePBLog guards its conversion.
			dateTime.tm_sec = dateTime.tm_min = dateTime.tm_hour = dateTime.tm_mday = dateTime.tm_mon = dateTime.tm_year = 0;
			dateTime.tm_wday = dateTime.tm_yday = dateTime.tm_isdst = 0;
			milliseconds = 0;	                                        // decoded from nmea0183 GSA
			fix = gps_fixIndicator_e.NO_GPS_FIX;						// GPS fix indicator
			latitude = longitude = 0;									// locator GPS data (in decimal degrees)
			HDOP = PDOP = VDOP = 0;										// Positional precision
			altitudeMSLMetres = geoidSeparationMetres = 0;				// altitudeMSLMetres is altitude over Mean Sea Level (mean sea level = same as geoid)
			satellitesUsed = 0;											// reduced form of `satellitesInView` which is tracking and locked to one or more SVs.  May change after the SVs has been locked once.
			fixDimension = gps_fixD_e.GPS_FIXD_NOT_AVAILABLE;            // The dimensionality of the current fix (1-dimension, 2-dimension or 3-dimension).
			mode = gps_mode_e.NO_FIX;								    // GPS operating mode.
			autoMode = false;                                           // TRUE if GPS is in 'automatic' mode.  If FALSE Mode is 'Manual'
			ageDiffDataSeconds = 0;                                     // Age of latest differential data in seconds.  FLOAT_INVALID means invalid.
			diffRefStationId = 0;                                       // rcc of the reference station, UINT_INVALID if invalid
			sdLatitudeMetres = 0;                                       // standard deviation of latitude observations, metres
			sdLongitudeMetres = 0;                                      // standard deviation of longitude observations, metres
			sdAltitudeMetres = 0;                                       // standard deviation of height observations, metres
			rtkRefStationPosition.x = rtkRefStationPosition.y = rtkRefStationPosition.z = 0;   // ECEF position of the RTK reference station. metres
			datumWkid = 0;                                              // datum coordinate reference system well-known ID
			// Records that never set an antenna height report 0.77 m rather than zero.
			gpsAntennaHeightMetres = defaultAntennaHeight;				// default antenna height
		}

		/*
		 * MakePBLog makes Protbuf log data given a V4 record and a log header.
		 */
		public static PbLog2.Gps MakePBLog( DatalogGpsRecordV4 v4, DatalogHeader header) {
			// Builds one protobuf Gps message from the record; the header argument is not read.
			PbLog2.Gps g = new PbLog2.Gps();

			// Enum fields go through ConvertPb so the protobuf values stay independent of the
			// record's own enum numbering.
			g.Source = ConvertPb.gpsSourceToPb(v4.gpsSource);
			g.Valid = v4.gpsDataValid;
			// Unspecified-kind epoch; the GPS fields are subtracted from it without any time zone
			// conversion.
			DateTime start = new DateTime( 1970,1,1);
            DateTime gpsTime;
            try {
                // The stored date follows the C struct tm convention: years count from 1900 and
                // months from 0, so tm_year 124 with tm_mon 0 becomes January 2024.
                gpsTime = new DateTime(v4.dateTime.tm_year + 1900, v4.dateTime.tm_mon + 1, v4.dateTime.tm_mday, v4.dateTime.tm_hour, v4.dateTime.tm_min, v4.dateTime.tm_sec);
            }
            catch( Exception ) {
                // Any date the DateTime constructor rejects, including the all-zero date the
                // constructor leaves in an unused record, falls back to 2000-01-01 so the protobuf
                // message is still produced.
                gpsTime = new DateTime(2000, 01, 01);
            }

            TimeSpan span = gpsTime - start;

            // Whole seconds since the Unix epoch are scaled to milliseconds before the GSA
            // milliseconds are added, e.g. 2000-01-01 00:00:00 with 250 ms gives 946684800 * 1000
            // + 250 = 946684800250.
            g.Time = (ulong)span.TotalSeconds * 1000 + v4.milliseconds;
			g.Latitude = v4.latitude;
			g.Longitude = v4.longitude;
			g.Fix = ConvertPb.gpsFixToPb(v4.fix);
			g.SatellitesUsed = v4.satellitesUsed;
			g.Pdop = v4.PDOP;
			g.Hdop = v4.HDOP;
			g.Vdop = v4.VDOP;
			g.AltitudeMslMetres = v4.altitudeMSLMetres;
			g.GeoidSeparationMetres = v4.geoidSeparationMetres;
			g.Mode = ConvertPb.gpsModeToPb(v4.mode);
			g.AutoMode = v4.autoMode;
			g.FixDimension = ConvertPb.gpsFixDimensionToPb(v4.fixDimension);
			g.AgeDiffDataSeconds = v4.ageDiffDataSeconds;
			g.DiffRefStationId = v4.diffRefStationId;
			g.SdLatitudeMetres = v4.sdLatitudeMetres;
			g.SdLongitudeMetres = v4.sdLongitudeMetres;
			g.SdAltitudeMetres = v4.sdAltitudeMetres;
			g.RtkRefStationX = v4.rtkRefStationPosition.x;
			g.RtkRefStationY = v4.rtkRefStationPosition.y;
			g.RtkRefStationZ = v4.rtkRefStationPosition.z;
			g.DatumWkid = v4.datumWkid;
			g.GpsAntennaHeightMetres = v4.gpsAntennaHeightMetres;
			return g;
		}

		/*
		 * Peek uint containing the log event counter without any byte array manipulation.
		 * Just pick out the uint value containing the event counter.
		 */
		public static uint PeekEventCount( Byte[] ba, int index = 0) {
			int dli = DatalogHeaderSize.Size + index;
			// The stored counter is zero-based and is reported one higher, so this matches
			// userLogEventCount as set by FromByteArray; a stored value of 5 peeks as 6.
			return BitConverter.ToUInt32( ba, dli)+1;
		}

		/*
		 * Peek log event type  without any byte array manipulation.
		 * Just pick out the log event type from the SD log record.
		 */
		public static logFiles_event_e PeekEventType(Byte[] ba, int index = 0)
		{
			// The event type sits directly after the four-byte counter, at the same offset
			// FromByteArray uses.
			int dli = DatalogHeaderSize.Size + index + 4;      // go over log counter.
			return (logFiles_event_e) BitConverter.ToUInt32(ba, dli);
		}

		/*
		 * Peek log details without any byte array manipulation.
		 * Just pick out the LogDetails from the SD log record.
		 */
		public static LogDetails PeekLogDetails( Byte[] ba, int index = 0) {
			var l = new LogDetails();
			// The whole record is parsed just to copy four survey fields, so ba must hold a
			// complete record from index onward or BitConverter throws.
			var l4 = FromByteArray(ba,index);
			l.surveyTimeDate = l4.surveyTimeDate;
			l.survey = l4.survey;
			l.surveyTicks = l4.surveyTicks;
			l.utility = l4.utility;
			return l;
		}

		// convert from a byte array into a log record.
		public static DatalogGpsRecordV4 FromByteArray( Byte[] ba, int index = 0) {
			// Fields are read at hand-tracked offsets in declaration order, starting just past the
			// log header, so the reads and the dli increments must stay in step with the stored
			// layout; inserting, removing or resizing a field means changing every offset after
			// it.
			int dli = DatalogHeaderSize.Size + index;
			// Starts from the constructor's defaults, then every field is overwritten from the
			// byte array; the INTERNAL source is replaced by the stored value.
			DatalogGpsRecordV4 dl4 = new DatalogGpsRecordV4( gps_source_e.INTERNAL );
			// The stored counter is zero-based; adding one makes the first entry 1, as
			// PeekEventCount does.
			dl4.userLogEventCount = BitConverter.ToUInt32( ba, dli)+1;		// survey log entry count for reference only, 1st = 1, max = 2^32-1
			dli += sizeof(UInt32);
			dl4.logEvent = (logFiles_event_e)BitConverter.ToUInt32( ba, dli);		// user marker record only.
			dli += sizeof(UInt32);
			dl4.survey = BitConverter.ToUInt32( ba, dli);							// builtin survey number for this event
			dli += sizeof(UInt32);
			dl4.utility = (logFiles_utility_e)BitConverter.ToUInt32( ba, dli);		// only known up V3.1.7.5
			dli += sizeof(UInt32);
			dl4.surveyTimeDate = BitConverter.ToUInt32( ba, dli);					// time/date stamp of the survey, ensure logs are unique
			dli += sizeof(UInt32);
			dl4.surveyTicks = BitConverter.ToInt64( ba, dli);						// local ticks when log initialised, can be serialised
			dli += sizeof(Int64);
			dl4.gpsSource = (gps_source_e)BitConverter.ToUInt32( ba, dli);			// Internal GPS or External GPS, may be changed during session
			dli += sizeof(UInt32);
			dl4.gpsDataValid = BitConverter.ToBoolean( ba, dli);                    // consider GPS fields as invalid if false, means LogDate, databasePath & GoogeMaps URL may be updated/changed during session
			// Each boolean occupies four bytes in the stored record even though only the first is
			// read, so the offset moves by sizeof(int) here; reading one byte and advancing by one
			// would shift every later field.
			dli += sizeof(int);							// ^ wasted 3 bytes, one per boolean due to alignment
			// GPS date/time
			dl4.dateTime.tm_sec = BitConverter.ToInt32( ba, dli);
			dli += sizeof(int);
			dl4.dateTime.tm_min = BitConverter.ToInt32( ba, dli);
			dli += sizeof(int);
			dl4.dateTime.tm_hour = BitConverter.ToInt32( ba, dli);
			dli += sizeof(int);
			dl4.dateTime.tm_mday = BitConverter.ToInt32( ba, dli);
			dli += sizeof(int);
			dl4.dateTime.tm_mon = BitConverter.ToInt32( ba, dli);
			dli += sizeof(int);
			dl4.dateTime.tm_year = BitConverter.ToInt32( ba, dli);
			dli += sizeof(int);
			dl4.dateTime.tm_wday = BitConverter.ToInt32( ba, dli);
			dli += sizeof(int);
			dl4.dateTime.tm_yday = BitConverter.ToInt32( ba, dli);
			dli += sizeof(int);
			dl4.dateTime.tm_isdst = BitConverter.ToInt32( ba, dli);
			dli += sizeof(int);
			// Milliseconds follow the nine struct tm integers and are added to whole seconds in
			// MakePBLog and printed after the point in the exports.
			dl4.milliseconds = BitConverter.ToUInt32( ba, dli);                     // decoded from nmea0183 GSA
			dli += sizeof(UInt32);
			dl4.latitude = BitConverter.ToDouble( ba, dli);                         // locator GPS data (in decimal degrees)
			dli += sizeof(double);
			dl4.longitude = BitConverter.ToDouble( ba, dli);
			dli += sizeof(double);
			dl4.fix = (gps_fixIndicator_e)BitConverter.ToUInt32( ba, dli);			// GPS fix indicator
			dli += sizeof(UInt32);
			dl4.satellitesUsed = BitConverter.ToUInt32( ba, dli);					// reduced form of `satellitesInView` which is tracking and locked to one or more SVs.  May change after the SVs has been locked once.
			dli += sizeof(UInt32);
			dl4.PDOP = BitConverter.ToSingle( ba, dli);								// Positional precision
			dli += sizeof(float);
			dl4.HDOP = BitConverter.ToSingle( ba, dli);								// Horizontal precision
			dli += sizeof(float);
			dl4.VDOP = BitConverter.ToSingle( ba, dli);								// Vertical precision				
			dli += sizeof(float);
			dl4.altitudeMSLMetres = BitConverter.ToSingle( ba, dli);					// altitudeMSLMetres is altitude over Mean Sea Level (mean sea level = same as geoid)
			dli += sizeof(float);
			dl4.geoidSeparationMetres = BitConverter.ToSingle( ba, dli);				// geoidSeparationMetres is the extra height from the apparent sea level to the reference spheroid sea level
			dli += sizeof(float);
			dl4.mode = (gps_mode_e)BitConverter.ToUInt32( ba, dli);					// GPS operating mode.
			dli += sizeof(UInt32);
			dl4.autoMode = BitConverter.ToBoolean( ba, dli);						// TRUE if GPS is in 'automatic' mode.  If FALSE Mode is 'Manual'
			// autoMode is the second boolean and is padded to four bytes like gpsDataValid.
			dli += 4;
			dl4.fixDimension = (gps_fixD_e)BitConverter.ToUInt32( ba, dli);			// The dimensionality of the current fix (1-dimension, 2-dimension or 3-dimension).
			dli += sizeof(UInt32);
			dl4.ageDiffDataSeconds = BitConverter.ToSingle( ba, dli);				// Age of latest differential data in seconds.  FLOAT_INVALID means invalid.
			dli += sizeof(float);
			dl4.diffRefStationId = BitConverter.ToUInt32( ba, dli);					// rcc of the reference station, UINT_INVALID if invalid
			dli += sizeof(UInt32);
			dl4.sdLatitudeMetres = BitConverter.ToSingle( ba, dli);					// standard deviation of latitude observations, metres
			dli += sizeof(float);
			dl4.sdLongitudeMetres = BitConverter.ToSingle( ba, dli);					// standard deviation of longitude observations, metres
			dli += sizeof(float);
			dl4.sdAltitudeMetres = BitConverter.ToSingle( ba, dli);					// standard deviation of height observations, metres
			dli += sizeof(float);
			dl4.rtkRefStationPosition.x = BitConverter.ToInt64( ba, dli);			// ECEF position of the RTK reference station. metres
			dli += sizeof(double);
			dl4.rtkRefStationPosition.y = BitConverter.ToInt64( ba, dli);
			dli += sizeof(double);
			dl4.rtkRefStationPosition.z = BitConverter.ToInt64( ba, dli);
			dli += sizeof(double);
			dl4.datumWkid = BitConverter.ToUInt32( ba, dli);								// datum coordinate reference system well-known ID
			dli += sizeof(uint);
			dl4.gpsAntennaHeightMetres = BitConverter.ToSingle( ba, dli);					// gps antenna height
			dli += sizeof(float);
			// The final offset is not returned, so callers must know the record size themselves to
			// step to the next record.
			return dl4;
		}
		/*
		 * Write one event worth of log data, back to CSV format.
		 */
		public void WriteLogData(CsvWriter csv, DatalogDateFormat fmt) {
			// A fixed en-US culture keeps the decimal separator a point, so numbers do not collide
			// with the comma field separator and read back the same on any machine.
			CultureInfo ci = new CultureInfo("en-us", true);

			// Column order here must match GetHeaderText and WriteLogDataXls so rows line up under
			// their headers.
			csv.WriteField( userLogEventCount.ToString(ci));				// survey log entry count for reference only, 1st = 1, max = 2^32-1

			csv.WriteField(EnumDescription.GetDescription(logEvent));		// user marker record only.
			csv.WriteField(survey.ToString(ci)); 							// builtin survey number for this event
			csv.WriteField(utility.ToString()); 							// only known up V3.1.7.5
			csv.WriteField(surveyTimeDate.ToString(ci)); 					// time/date stamp of the survey, ensure logs are unique
			csv.WriteField(surveyTicks.ToString(ci));		 				// local ticks when log initialised, can be serialised
			csv.WriteField(gpsSource.ToString()); 							// Internal GPS or External GPS, may be changed during session
			csv.WriteField(gpsDataValid.ToString());	 					// consider GPS fields as invalid if false, means LogDate, databasePath & GoogeMaps URL may be updated/changed during session
			// Invalid GPS data ends the row after the first eight fields, so such rows are shorter
			// than the 31-column header and the GPS columns are left empty.
			if(!gpsDataValid)
				return;
			// GPS date/time
            DateTime gt = new DateTime( dateTime.tm_year+1900, dateTime.tm_mon+1, dateTime.tm_mday);
            DataLogDate ldd = new DataLogDate( fmt);
            // Hours, minutes and seconds are not zero-padded, so 9 h 5 min 3 s with 42 ms is
            // written as 9:5:3.042.
            string timestr = dateTime.tm_hour.ToString() + ":";
            timestr += dateTime.tm_min.ToString() + ":";
            timestr += dateTime.tm_sec.ToString() + ".";
            timestr += milliseconds.ToString("D3");			// 3 digits with leading zero for milliseconds
            csv.WriteField(ldd.getDateStr(gt) + " " + timestr);
            // F7 always prints seven decimals, so 51.5 is written as 51.5000000.
            csv.WriteField(latitude.ToString("F7", ci)); 					// locator GPS data (in decimal degrees)
			csv.WriteField(longitude.ToString("F7", ci));	 				// formatted at 7 decimal places (1cm resolution)
			csv.WriteField(fix.ToString()); 								// GPS fix indicator
			csv.WriteField(satellitesUsed.ToString(ci)); 					// reduced form of `satellitesInView` which is tracking and locked to one or more SVs.  May change after the SVs has been locked once.
			csv.WriteField(PDOP.ToString(ci));								// Positional precision
			csv.WriteField(HDOP.ToString(ci));								// Horizontal precision
			csv.WriteField(VDOP.ToString(ci));								// Vertical precision				
			csv.WriteField(altitudeMSLMetres.ToString(ci)); 				// altitudeMSLMetres is altitude over Mean Sea Level (mean sea level = same as geoid)
			csv.WriteField(geoidSeparationMetres.ToString(ci));				// geoidSeparationMetres is the extra height from the apparent sea level to the reference spheroid sea level
			csv.WriteField(mode.ToString());								// GPS operating mode.
			csv.WriteField(autoMode.ToString());							// TRUE if GPS is in 'automatic' mode.  If FALSE Mode is 'Manual'
			csv.WriteField(EnumDescription.GetDescription(fixDimension));	// The dimensionality of the current fix (1-dimension, 2-dimension or 3-dimension).
			csv.WriteField(ageDiffDataSeconds.ToString(ci));				// Age of latest differential data in seconds.  FLOAT_INVALID means invalid.
			csv.WriteField(diffRefStationId.ToString(ci));					// rcc of the reference station, UINT_INVALID if invalid
			csv.WriteField(sdLatitudeMetres.ToString(ci));					// standard deviation of latitude observations, metres
			csv.WriteField(sdLongitudeMetres.ToString(ci));					// standard deviation of longitude observations, metres
			csv.WriteField(sdAltitudeMetres.ToString(ci));					// standard deviation of height observations, metres
			csv.WriteField(rtkRefStationPosition.x.ToString(ci));			// ECEF position of the RTK reference station. metres
			csv.WriteField(rtkRefStationPosition.y.ToString(ci));
			csv.WriteField(rtkRefStationPosition.z.ToString(ci));
			csv.WriteField(datumWkid.ToString(ci));							// datum coordinate reference system well-known ID
			csv.WriteField(gpsAntennaHeightMetres.ToString(ci));						// gps antenna height
		}

		/// <summary>
		/// Builds the same columns as WriteLogData as spreadsheet cells, in the same order and with
		/// the same early stop when GPS data is invalid.
		/// </summary>
		public IList <Cell> WriteLogDataXls(DatalogDateFormat fmt) {

			IList <Cell> lc = new List<Cell>();
			// en-US formatting keeps numeric cell values in the invariant point-decimal form that
			// Number cells are parsed with.
			CultureInfo ci = new CultureInfo("en-us", true);
			// Numeric fields are typed as Number cells so the spreadsheet can sort and calculate
			// on them; enums, booleans and the date string are String cells.
			lc.Add( new Cell() { CellValue = new CellValue(userLogEventCount.ToString(ci)), DataType = CellValues.Number} );				// survey log entry count for reference only, 1st = 1, max = 2^32-1

			lc.Add(new Cell() { CellValue = new CellValue(EnumDescription.GetDescription(logEvent)), DataType = CellValues.String });		// user marker record only.
			lc.Add(new Cell() { CellValue = new CellValue(survey.ToString(ci)), DataType = CellValues.Number }); 				// builtin survey number for this event
			lc.Add(new Cell() { CellValue = new CellValue(utility.ToString()), DataType = CellValues.String }); 				// only known up V3.1.7.5
			lc.Add(new Cell() { CellValue = new CellValue(surveyTimeDate.ToString(ci)), DataType = CellValues.Number }); 				// time/date stamp of the survey, ensure logs are unique
			lc.Add(new Cell() { CellValue = new CellValue(surveyTicks.ToString(ci)), DataType = CellValues.Number });		 				// local ticks when log initialised, can be serialised
			lc.Add(new Cell() { CellValue = new CellValue(gpsSource.ToString()), DataType = CellValues.String }); 				// Internal GPS or External GPS, may be changed during session
			lc.Add(new Cell() { CellValue = new CellValue(gpsDataValid.ToString()), DataType = CellValues.String });	 				// consider GPS fields as invalid if false, means LogDate, databasePath & GoogeMaps URL may be updated/changed during session
			// Invalid GPS data leaves only the first eight cells, matching the short CSV row.
			if (!gpsDataValid)
				return lc;
			// GPS date/time
			DateTime gt = new DateTime(dateTime.tm_year + 1900, dateTime.tm_mon + 1, dateTime.tm_mday);
			DataLogDate ldd = new DataLogDate(fmt);
			string timestr = dateTime.tm_hour.ToString() + ":";
			timestr += dateTime.tm_min.ToString() + ":";
			timestr += dateTime.tm_sec.ToString() + ".";
			// D3 pads to three digits, so 7 ms becomes 007 and the fraction reads correctly after
			// the point.
			timestr += milliseconds.ToString("D3");			// 3 digits with leading zero for milliseconds
			// The combined date and time is stored as text rather than a spreadsheet date, so its
			// format follows DataLogDate exactly.
			lc.Add(new Cell() { CellValue = new CellValue(ldd.getDateStr(gt) + " " + timestr), DataType = CellValues.String});
			lc.Add(new Cell() { CellValue = new CellValue(latitude.ToString("F7", ci)), DataType = CellValues.Number }); 					// locator GPS data (in decimal degrees)
			lc.Add(new Cell() { CellValue = new CellValue(longitude.ToString("F7", ci)), DataType = CellValues.Number });	 				// formatted at 7 decimal places (1cm resolution)
			lc.Add(new Cell() { CellValue = new CellValue(fix.ToString()), DataType = CellValues.String }); 								// GPS fix indicator
			lc.Add(new Cell() { CellValue = new CellValue(satellitesUsed.ToString(ci)), DataType = CellValues.Number }); 					// reduced form of `satellitesInView` which is tracking and locked to one or more SVs.  May change after the SVs has been locked once.
			lc.Add(new Cell() { CellValue = new CellValue(PDOP.ToString(ci)), DataType = CellValues.Number });								// Positional precision
			lc.Add(new Cell() { CellValue = new CellValue(HDOP.ToString(ci)), DataType = CellValues.Number });								// Horizontal precision
			lc.Add(new Cell() { CellValue = new CellValue(VDOP.ToString(ci)), DataType = CellValues.Number });								// Vertical precision				
			lc.Add(new Cell() { CellValue = new CellValue(altitudeMSLMetres.ToString(ci)), DataType = CellValues.Number }); 				// altitudeMSLMetres is altitude over Mean Sea Level (mean sea level = same as geoid)
			lc.Add(new Cell() { CellValue = new CellValue(geoidSeparationMetres.ToString(ci)), DataType = CellValues.Number });				// geoidSeparationMetres is the extra height from the apparent sea level to the reference spheroid sea level
			lc.Add(new Cell() { CellValue = new CellValue(mode.ToString()), DataType = CellValues.String });								// GPS operating mode.
			lc.Add(new Cell() { CellValue = new CellValue(autoMode.ToString()), DataType = CellValues.String });							// TRUE if GPS is in 'automatic' mode.  If FALSE Mode is 'Manual'
			lc.Add(new Cell() { CellValue = new CellValue(EnumDescription.GetDescription(fixDimension)), DataType = CellValues.String });	// The dimensionality of the current fix (1-dimension, 2-dimension or 3-dimension).
			lc.Add(new Cell() { CellValue = new CellValue(ageDiffDataSeconds.ToString(ci)), DataType = CellValues.Number});				// Age of latest differential data in seconds.  FLOAT_INVALID means invalid.
			lc.Add(new Cell() { CellValue = new CellValue(diffRefStationId.ToString(ci)), DataType = CellValues.Number });					// rcc of the reference station, UINT_INVALID if invalid
			lc.Add(new Cell() { CellValue = new CellValue(sdLatitudeMetres.ToString(ci)), DataType = CellValues.Number });					// standard deviation of latitude observations, metres
			lc.Add(new Cell() { CellValue = new CellValue(sdLongitudeMetres.ToString(ci)), DataType = CellValues.Number });					// standard deviation of longitude observations, metres
			lc.Add(new Cell() { CellValue = new CellValue(sdAltitudeMetres.ToString(ci)), DataType = CellValues.Number });					// standard deviation of height observations, metres
			lc.Add(new Cell() { CellValue = new CellValue(rtkRefStationPosition.x.ToString(ci)), DataType = CellValues.Number });			// ECEF position of the RTK reference station. metres
			lc.Add(new Cell() { CellValue = new CellValue(rtkRefStationPosition.y.ToString(ci)), DataType = CellValues.Number });
			lc.Add(new Cell() { CellValue = new CellValue(rtkRefStationPosition.z.ToString(ci)), DataType = CellValues.Number });
			lc.Add(new Cell() { CellValue = new CellValue(datumWkid.ToString(ci)), DataType = CellValues.Number });							// datum coordinate reference system well-known ID
			lc.Add(new Cell() { CellValue = new CellValue(gpsAntennaHeightMetres.ToString(ci)), DataType = CellValues.Number });						// gps antenna height

			return lc;
		}

		/// <summary>
		/// Returns the 31 CSV header names; their order must match the fields written by
		/// WriteLogData.
		/// </summary>
		public string GetHeaderText() {

			return	"Event Count,Event,"
					+ "Survey Number,Utility,Survey Time Date,Survey Ticks,"
					+ "GPS Source,GPS Data Valid,"
					+ "GPS DateTime,Latitude,Longitude,GPS Fix,Satellites Used,"
					+ "PDOP,HDOP,VDOP,Altitude(m),Geoid Separation,"
					+ "GPS Mode,Automode,Fix Dimension,"
					+ "Age Diff. Data (secs),Ref Station ID,"
					+ "SD Latitude(m),SD Longitude(m),SD Altitude(m),"
					+ "RTK Ref.Station X,RTK Ref.Station Y,RTK Ref.Station Z,"
					+ "Datum WKID,Antenna Height(m)"
					; 
			}
		/// <summary>
		/// Spreadsheet header row; names and order must stay identical to GetHeaderText and to
		/// WriteLogDataXls.
		/// </summary>
		public IList <Cell> GetHeaderXls() {
			List <Cell> csvHeader = new List <Cell>();
			csvHeader.Add( new Cell() { CellValue = new CellValue("Event Count"), DataType = CellValues.String});
			csvHeader.Add( new Cell() { CellValue = new CellValue("Event"), DataType = CellValues.String});
			csvHeader.Add( new Cell() { CellValue = new CellValue("Survey Number"), DataType = CellValues.String});
			csvHeader.Add( new Cell() { CellValue = new CellValue("Utility"), DataType = CellValues.String});
			csvHeader.Add(new Cell() { CellValue = new CellValue("Survey Time Date"), DataType = CellValues.String});
			csvHeader.Add(new Cell() { CellValue = new CellValue("Survey Ticks"), DataType = CellValues.String});
			csvHeader.Add(new Cell() { CellValue = new CellValue("GPS Source"), DataType = CellValues.String});
			csvHeader.Add(new Cell() { CellValue = new CellValue("GPS Data Valid"), DataType = CellValues.String});

			csvHeader.Add(new Cell() { CellValue = new CellValue("GPS DateTime"), DataType = CellValues.String});
			csvHeader.Add(new Cell() { CellValue = new CellValue("Latitude"), DataType = CellValues.String });
			csvHeader.Add(new Cell() { CellValue = new CellValue("Longitude"), DataType = CellValues.String });
			csvHeader.Add(new Cell() { CellValue = new CellValue("GPS Fix"), DataType = CellValues.String });
			csvHeader.Add(new Cell() { CellValue = new CellValue("Satellites Used"), DataType = CellValues.String });
			csvHeader.Add(new Cell() { CellValue = new CellValue("PDOP"), DataType = CellValues.String });
			csvHeader.Add(new Cell() { CellValue = new CellValue("HDOP"), DataType = CellValues.String });
			csvHeader.Add(new Cell() { CellValue = new CellValue("VDOP"), DataType = CellValues.String });
			csvHeader.Add(new Cell() { CellValue = new CellValue("Altitude(m)"), DataType = CellValues.String });
			csvHeader.Add(new Cell() { CellValue = new CellValue("Geoid Separation"), DataType = CellValues.String });
			csvHeader.Add(new Cell() { CellValue = new CellValue("GPS Mode"), DataType = CellValues.String });
			csvHeader.Add(new Cell() { CellValue = new CellValue("Automode"), DataType = CellValues.String });
			csvHeader.Add(new Cell() { CellValue = new CellValue("Fix Dimension"), DataType = CellValues.String });
			csvHeader.Add(new Cell() { CellValue = new CellValue("Age Diff. Data (secs)"), DataType = CellValues.String });
			csvHeader.Add(new Cell() { CellValue = new CellValue("Ref Station ID"), DataType = CellValues.String });
			csvHeader.Add(new Cell() { CellValue = new CellValue("SD Latitude(m)"), DataType = CellValues.String });
			csvHeader.Add(new Cell() { CellValue = new CellValue("SD Longitude(m)"), DataType = CellValues.String });
			csvHeader.Add(new Cell() { CellValue = new CellValue("SD Altitude(m)"), DataType = CellValues.String });
			csvHeader.Add(new Cell() { CellValue = new CellValue("RTK Ref.Station X"), DataType = CellValues.String });
			csvHeader.Add(new Cell() { CellValue = new CellValue("RTK Ref.Station Y"), DataType = CellValues.String });
			csvHeader.Add(new Cell() { CellValue = new CellValue("RTK Ref.Station Z"), DataType = CellValues.String });
			csvHeader.Add(new Cell() { CellValue = new CellValue("Datum WKID"), DataType = CellValues.String });
			csvHeader.Add(new Cell() { CellValue = new CellValue("Antenna Height(m)"), DataType = CellValues.String });

			return csvHeader;
			}
	}
}
