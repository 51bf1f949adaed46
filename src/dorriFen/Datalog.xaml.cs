/*
 * Declares the fields of a partial WPF tab class that derives from TabBase and implements
 * INotifyPropertyChanged. The fields fall into groups: two datum name constants, five found flags,
 * one field per versioned record type, typed log lists, buffer sizing constants, GPS readings and
 * a Downloader, log counters, format selections with their option arrays, and the matching choice
 * strings. No methods appear here, so the order in which these fields are filled is not visible.
 */
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using CsvHelper;
using CsvHelper.Configuration;
using vLoc_misc_library;

using MyLocator3;
using System.IO.Ports;
using odometer_library;
using Microsoft.Win32;
using static MyLocator3.Global_variables;
using System.Configuration;
using System.ComponentModel;

namespace dorriFen
{
	public partial class DataLogTab : TabBase, INotifyPropertyChanged
	{
		/// <summary>
		/// Lowercase datum identifiers, kept as compile-time constants so they cannot change at run
		/// time.
		/// </summary>
		private const string wgsDatum = "wgs84";
		private const string etrsDatum = "etrs89";

		/// <summary>
		/// These five flags start false, because a bool field with no initializer defaults to
		/// false.
		/// </summary>
		bool newLocateLogFound = false;
		bool newAFrameLogFound = false;
		bool newMarkerLogFound = false;
		bool newDmLogFound = false;
		bool newGpsLogFound = false;


		/// <summary>
		/// Datalog "log" formats
		/// </summary>
		/// 

		DataLogHeader.DatalogHeader header;
		/// <summary>
		/// Each record type has a separate field for every numbered version, so several versions of
		/// the same record type can be held side by side.
		/// </summary>
		DataLogLocate.DatalogLocateRecordV1 LocateRecordV1;
		DataLogLocate.DatalogLocateRecordV2 LocateRecordV2;
		DataLogLocate.DatalogLocateRecordV3 LocateRecordV3;
		DataLogLocate.DatalogLocateRecordV4 LocateRecordV4;
		DataLogLocate.DatalogLocateRecordV5 LocateRecordV5;
		DataLogSelftest.DatalogSelftestRecordV1 SelftestRecordV1;
		DataLogSelftest.DatalogSelftestRecordV2 SelftestRecordV2;
		DataLogSelftest.DatalogSelftestRecordV3 SelftestRecordV3;
		DataLogGPS.DatalogGpsRecordV1 GpsRecordV1;
		DataLogGPS.DatalogGpsRecordV2 GpsRecordV2;
		DataLogGPS.DatalogGpsRecordV3 GpsRecordV3;
		DataLogGPS.DatalogGpsRecordV4 GpsRecordV4;
		DataLogGPS.DatalogGpsRecordV5 GpsRecordV5;
		DataLogWarnings.DatalogWarningsRecordV1 WarningsRecordV1;
		DataLogWarnings.DatalogWarningsRecordV2 WarningsRecordV2;
		DataLogWarnings.DatalogWarningsRecordV3 WarningsRecordV3;
		DataLogWarnings.DatalogWarningsRecordV4 WarningsRecordV4;
		DataLogAFrame.DatalogAFrameRecordV1 AFrameRecordV1;
		DataLogAFrame.DatalogAFrameRecordV2 AFrameRecordV2;
		DataLogMarker.DatalogMarkerRecordV1 MarkerRecordV1;
		DataLogMarker.DatalogMarkerRecordV2 MarkerRecordV2;
		DataLogDm.DatalogDmRecordV1 DmRecordV1;
		DataLogDm.DatalogDmRecordV2 DmRecordV2;
		DataLogNewSurvey.DatalogNewSurveyRecordV1 NewSurveyRecordV1;
		DataLogNewSurvey.DatalogNewSurveyRecordV2 NewSurveyRecordV2;
		DataLogWalkBack.DatalogWalkBackRecordV1 WalkBackRecordV1;
		DataLogWalkBack.DatalogWalkBackRecordV2 WalkBackRecordV2;
		DataLogFeature.DatalogFeatureRecordV1 FeatureRecordV1;
		DataLogLogDeleted.DatalogLogDeletedRecord LogDeletedRecordV1;
		DataLogDft.DatalogDftRecordV1 DftRecordV1;
		DataLogUse.DatalogUseRecordV1 UseRecordV1;

		/// <summary>
		/// Log-type "active" (last read) class instances
		/// </summary>


		/// <summary>
		/// Log-type "listing" class instances
		/// </summary>
		IList<DataLogLocate.LocateLog> locateList;
		/// <summary>
		/// The list fields have no initializer, so each one is null until it is assigned.
		/// </summary>
		IList<DataLogAFrame.AFrameLog> aframeList;
		IList<DataLogMarker.MarkerLog> markerList;
		IList<DataLogDm.DefectMapperLog> dmList;
		IList<DataLogSelftest.DatalogSelftestRecordV3> selftestList;
		IList<DataLogWarnings.DatalogWarningsRecordV4> warningsList;
		IList<DataLogDft.DatalogDftRecordV1> dftList;
		IList<DataLogHeader.DatalogHeader> headerList;
		


		/// <summary>
		/// Older stuff here
		/// </summary>
		private const int bufferSize = 65536;
		/// <summary>
		/// At 512 bytes per sector, the 65536-byte buffer holds 65536 / 512 = 128 sectors.
		/// </summary>
		private const int bytesPerSector = 512;
		private const int maxLogsInBuffer = 128;

		/// <summary>
		/// With no initializer, saveToCloud starts false and datalogFilename starts null.
		/// </summary>
		private bool saveToCloud;
		private string datalogFilename;


		/// <summary>
		/// Both tables are null until assigned; nothing here creates them.
		/// </summary>
		DataTable SRID_table;
		DataTable geotiff_table;

		string localGeoTiffFilename;


		/// <summary>
		/// Both readings are built when the tab object is constructed, so neither starts out null.
		/// </summary>
		GPS_reading gpsPrevious = new GPS_reading();
		GPS_reading gpsReading = new GPS_reading();

		/// <summary>
		/// Each tab instance creates and owns its own Downloader.
		/// </summary>
		Downloader DownloadController = new Downloader();

		/// <summary>
		/// The three counters start at zero.
		/// </summary>
		private int logCount;
		private int logOldest;
		private int logNewest;

		/// <summary>
		/// A private auto-property, so its value is only reachable from inside this class.
		/// </summary>
		private int logNumber { get; set; }

		private DatalogDateFormat dateFormat;
		private DatalogDistanceUnits distanceUnits;
		private DatalogCoordsFormat coordsFormat;
		private DatalogHeightFormat heightFormat;
		private DatalogHeightOfFormat heightOfFormat;
		private DatalogDatumFormat datumFormat;
		/// <summary>
		/// Unlike the enum-typed format fields around it, the source datum and GeoTIFF selections
		/// are stored as plain ints.
		/// </summary>
		private int sourceDatumFormat;
		private int geoTiffIndex;
		private DatalogCurrentFormat currentFormat;
		private DatalogLatLongFormat latLongFormat;
		private DatalogAngularFormat angularFormat;

		/// <summary>
		/// Static, so a single logTypes array is shared by every instance of the tab.
		/// </summary>
		private static string[] logTypes;
		private int wkidSelectedIndex;
		private string[] wkidCodes;
		private string[] sourceDatumTypes;
		private string[] geoTiffTypes;

		/// <summary>
		/// Each choice string is null until assigned.
		/// </summary>
		private string theLogTypeChoice;
		private string theDistanceChoice;
		private string theDateChoice;
		private string theTimeChoice;
		private string theCrsChoice;
		private string theEpsgCodeChoice;
		private string theHeightChoice;
		private string theHeightOfChoice;
		private string theDatumChoice;
		private string theSourceDatumChoice;
		private string theGeoTiffChoice;
		private string theCurrentChoice;
		private string theLatLongChoice;
		private string theAngularChoice;

	}
}
