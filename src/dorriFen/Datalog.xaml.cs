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
		private const string wgsDatum = "wgs84";
		private const string etrsDatum = "etrs89";

		bool newLocateLogFound = false;
		bool newAFrameLogFound = false;
		bool newMarkerLogFound = false;
		bool newDmLogFound = false;
		bool newGpsLogFound = false;
		bool newFeatureLogFound = false;


		/// <summary>
		/// Datalog "log" formats
		/// </summary>
		/// 

		DataLogHeader.DatalogHeader header;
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
		DataLogLocate.LocateLog locateLog;
		DataLogAFrame.AFrameLog aframeLog;
		DataLogMarker.MarkerLog markerLog;
		DataLogDm.DefectMapperLog dmLog;


		/// <summary>
		/// Log-type "listing" class instances
		/// </summary>
		IList<DataLogLocate.LocateLog> locateList;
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
		private const int bytesPerSector = 512;
		private const int maxLogsInBuffer = 128;

		private bool saveToCloud;
		private string datalogFilename;


		DataTable SRID_table;
		DataTable datum_table;
		DataTable geotiff_table;

		string localGeoTiffFilename;

		public UpdateEpsg epsgUpdate;
		public UpdateDatum datumUpdate;
		public UpdateGeoTiff geotiffUpdate;

		GPS_reading gpsPrevious = new GPS_reading();
		GPS_reading gpsReading = new GPS_reading();

		Downloader DownloadController = new Downloader();

		private int logCount;
		private int logOldest;
		private int logNewest;

		private int logNumber { get; set; }

		private DatalogDateFormat dateFormat;
		private DatalogDistanceUnits distanceUnits;
		private DatalogCoordsFormat coordsFormat;
		private DatalogHeightFormat heightFormat;
		private DatalogHeightOfFormat heightOfFormat;
		private DatalogDatumFormat datumFormat;
		private int sourceDatumFormat;
		private int geoTiffIndex;
		private DatalogCurrentFormat currentFormat;
		private DatalogLatLongFormat latLongFormat;
		private DatalogAngularFormat angularFormat;

		private static string[] logTypes;
		private int wkidSelectedIndex;
		private string[] wkidCodes;
		private string[] sourceDatumTypes;
		private string[] geoTiffTypes;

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

		private int SaveTrlFormat(string fileName, int start, int count, char delimiter)
		{
			// start is treated as a sector index: each log record occupies one 512-byte sector, so
			// a record number and a sector number are the same here.
			int start_sector = start;
			// Dividing by one leaves count unchanged; sector_count is the number of sectors still
			// to be read and is decremented per buffer pass below.
			int sector_count = count/1;
			// Records are fetched in batches of at most 128 sectors per getLogs call; this must
			// match the batch size getLogs fills into dataArray, or the countdown below will skip
			// or repeat sectors.
			const int maxRecordInBuffer = 128;
			// The return value is the count requested, not the number of records actually written;
			// records that fail the CRC check or have an unhandled type are still counted.
			int actualCount = count;

			/// <summary>
			/// Always clear all survey end flags before saving ??? 
			/// Saves having to sanitise the log content (user is warned before)
			/// </summary>
			clearAllFlags();

			// The distance units are captured once so that every record written by this export
			// uses the same units, even if DistanceUnits changes while the export runs. LOCATE_V4
			// and LOCATE read DistanceUnits directly instead.
			DatalogDistanceUnits tempDistanceUnits = DistanceUnits;


			// File.CreateText overwrites any existing file with the same name. The using block
			// closes and flushes the file on every exit path, including the return inside it.
			using (TextWriter txtFile = File.CreateText(fileName))
			{

				// InvariantCulture keeps numeric formatting independent of the PC's regional
				// settings, so decimal commas cannot collide with a comma delimiter.
				var v = new CsvWriter(txtFile, CultureInfo.InvariantCulture);

				((ISerializerConfiguration)v.Configuration).Delimiter = delimiter.ToString();

				// The first line of the file is a single "Filter row" cell, written before any
				// record header row.
				v.WriteField("Filter row", false);
				v.NextRecord();

				// headerDone must be cleared before the loop. Otherwise header rows already
				// written by an earlier export would be suppressed in this new file, leaving data
				// rows with no column names.
				ResetHeaders();

				do
				{
					// getLogs may return fewer records than requested, for example near the end of
					// the stored range. Only indices below recordsActuallyRead hold valid data in
					// dataArray.
					int recordsActuallyRead = getLogs(start_sector, sector_count);

					for (int index = 0; index < recordsActuallyRead; index++)
					{
						// A record that fails its CRC check is skipped entirely, with no row and
						// no blank line, so one corrupted sector does not abort the whole export.
						if (verifyCrc(index) == true)
						{

							// Each record starts on a sector boundary; index 3, for example, is
							// parsed from byte offset 3 * 512 = 1536 of dataArray. The common
							// header is decoded first because its type field selects the record
							// layout used below.
							header = DataLogHeader.DatalogHeader.FromByteArray(dataArray, index * bytesPerSector);

							// Each record type and version has its own layout and column set. A
							// type without a case still gets the empty line written after the
							// switch, but no data.
							switch (header.type)
							{
								case logFiles_record_e.SELFTEST_V1:
									{
										// headerDone is indexed by the numeric record type, so a
										// header row is written only once per type per file, the
										// first time that type appears. Different types can
										// interleave, and each type's rows follow the header row
										// that names its columns.
										if (headerDone[(uint)header.type] == false)
										{
											headerDone[(uint)header.type] = true;
											// Header text comes pre-joined with commas and is
											// re-delimited to match the chosen delimiter. It is
											// written with shouldQuote false so CsvHelper does not
											// wrap the whole joined header in quotes. The time
											// reference string labels whether timestamps are UTC.
											v.WriteField(ChangeCsvDelimiter(header.GetHeaderText(header.type, GetTimeRefStr()), delimiter), false);        //Fill in header with real data
											// GetHeaderText is called on the field before this
											// record is parsed into it. It therefore depends only
											// on the record type, not on the contents of any
											// earlier record.
											v.WriteField(ChangeCsvDelimiter(SelftestRecordV1.GetHeaderText(), delimiter), false);
											v.NextRecord();
										}
										// The common header fields (timestamp and so on) are
										// written before the type-specific fields on the same row,
										// matching the column order of the header row above.
										header.WriteHeader(v, DateFormat, timeIsUTC);
										SelftestRecordV1 = DatalogSelftestRecordV1.FromByteArray(dataArray, index * bytesPerSector);
										SelftestRecordV1.WriteLogData(v);
									}
									break;


								case logFiles_record_e.SELFTEST_V2:
									{
										if (headerDone[(uint)header.type] == false)
										{
											headerDone[(uint)header.type] = true;
											v.WriteField(ChangeCsvDelimiter(header.GetHeaderText(header.type, GetTimeRefStr()), delimiter), false);        //Fill in header with real data
											v.WriteField(ChangeCsvDelimiter(SelftestRecordV2.GetHeaderText(), delimiter), false);
											v.NextRecord();
										}
										header.WriteHeader(v, DateFormat, timeIsUTC);
										SelftestRecordV2 = DatalogSelftestRecordV2.FromByteArray(dataArray, index * bytesPerSector);
										SelftestRecordV2.WriteLogData(v);
									}
									break;
								case logFiles_record_e.SELFTEST:
									{
										if (headerDone[(uint)header.type] == false)
										{
											headerDone[(uint)header.type] = true;
											v.WriteField(ChangeCsvDelimiter(header.GetHeaderText(header.type, GetTimeRefStr()), delimiter), false);        //Fill in header with real data
											v.WriteField(ChangeCsvDelimiter(SelftestRecordV3.GetHeaderText(), delimiter), false);
											v.NextRecord();
										}
										header.WriteHeader(v, DateFormat, timeIsUTC);
										SelftestRecordV3 = DatalogSelftestRecordV3.FromByteArray(dataArray, index * bytesPerSector);
										SelftestRecordV3.WriteLogData(v);
									}
									break;

								case logFiles_record_e.GPS_V1:
									{
										if (headerDone[(uint)header.type] == false)
										{
											headerDone[(uint)header.type] = true;
											v.WriteField(ChangeCsvDelimiter(header.GetHeaderText(header.type, GetTimeRefStr()), delimiter), false);        //Fill in header with real data
											// GPS_V1 alone takes an argument for its header text;
											// 0 is passed as is.
											v.WriteField(ChangeCsvDelimiter(GpsRecordV1.GetHeaderText(0), delimiter), false);
											v.NextRecord();
										}
										header.WriteHeader(v, DateFormat, timeIsUTC);
										GpsRecordV1 = DatalogGpsRecordV1.FromByteArray(dataArray, index * bytesPerSector);
										GpsRecordV1.WriteLogData(v, DateFormat);
									}
									break;
								case logFiles_record_e.GPS_V2:
									{
										if (headerDone[(uint)header.type] == false)
										{
											headerDone[(uint)header.type] = true;
											v.WriteField(ChangeCsvDelimiter(header.GetHeaderText(header.type, GetTimeRefStr()), delimiter), false);        //Fill in header with real data
											v.WriteField(ChangeCsvDelimiter(GpsRecordV2.GetHeaderText(), delimiter), false);
											v.NextRecord();
										}
										header.WriteHeader(v, DateFormat, timeIsUTC);
										GpsRecordV2 = DatalogGpsRecordV2.FromByteArray(dataArray, index * bytesPerSector);
										GpsRecordV2.WriteLogData(v, DateFormat);
									}
									break;
								case logFiles_record_e.GPS_V3:
									{
										if (headerDone[(uint)header.type] == false)
										{
											headerDone[(uint)header.type] = true;
											v.WriteField(ChangeCsvDelimiter(header.GetHeaderText(header.type, GetTimeRefStr()), delimiter), false);        //Fill in header with real data
											v.WriteField(ChangeCsvDelimiter(GpsRecordV3.GetHeaderText(), delimiter), false);
											v.NextRecord();
										}
										header.WriteHeader(v, DateFormat, timeIsUTC);
										GpsRecordV3 = DatalogGpsRecordV3.FromByteArray(dataArray, index * bytesPerSector);
										GpsRecordV3.WriteLogData(v, DateFormat);
									}
									break;
								case logFiles_record_e.GPS_V4:
									{
										if (headerDone[(uint)header.type] == false)
										{
											headerDone[(uint)header.type] = true;
											v.WriteField(ChangeCsvDelimiter(header.GetHeaderText(header.type, GetTimeRefStr()), delimiter), false);        //Fill in header with real data
											v.WriteField(ChangeCsvDelimiter(GpsRecordV4.GetHeaderText(), delimiter), false);
											v.NextRecord();
										}
										header.WriteHeader(v, DateFormat, timeIsUTC);
										GpsRecordV4 = DatalogGpsRecordV4.FromByteArray(dataArray, index * bytesPerSector);
										GpsRecordV4.WriteLogData(v, DateFormat);

									}
									break;
								case logFiles_record_e.GPS:
									{
										if (headerDone[(uint)header.type] == false)
										{
											headerDone[(uint)header.type] = true;
											v.WriteField(ChangeCsvDelimiter(header.GetHeaderText(header.type, GetTimeRefStr()), delimiter), false);        //Fill in header with real data
											v.WriteField(ChangeCsvDelimiter(GpsRecordV5.GetHeaderText(), delimiter), false);
											v.NextRecord();
										}
										header.WriteHeader(v, DateFormat, timeIsUTC);
										GpsRecordV5 = DatalogGpsRecordV5.FromByteArray(dataArray, index * bytesPerSector);
										GpsRecordV5.WriteLogData(v, DateFormat);
									}
									break;

								case logFiles_record_e.WARNINGS_V1:
									{
										if (headerDone[(uint)header.type] == false)
										{
											headerDone[(uint)header.type] = true;
											v.WriteField(ChangeCsvDelimiter(header.GetHeaderText(header.type, GetTimeRefStr()), delimiter), false);        //Fill in header with real data
											v.WriteField(ChangeCsvDelimiter(WarningsRecordV1.GetHeaderText(), delimiter), false);
											v.NextRecord();
										}
										header.WriteHeader(v, DateFormat, timeIsUTC);
										WarningsRecordV1 = DatalogWarningsRecordV1.FromByteArray(dataArray, index * bytesPerSector);
										WarningsRecordV1.WriteLogData(v);
									}
									break;

								case logFiles_record_e.WARNINGS_V2:
									{
										if (headerDone[(uint)header.type] == false)
										{
											headerDone[(uint)header.type] = true;
											v.WriteField(ChangeCsvDelimiter(header.GetHeaderText(header.type, GetTimeRefStr()), delimiter), false);        //Fill in header with real data
											v.WriteField(ChangeCsvDelimiter(WarningsRecordV2.GetHeaderText(), delimiter), false);
											v.NextRecord();
										}
										header.WriteHeader(v, DateFormat, timeIsUTC);
										WarningsRecordV2 = DatalogWarningsRecordV2.FromByteArray(dataArray, index * bytesPerSector);
										WarningsRecordV2.WriteLogData(v);
									}
									break;
								case logFiles_record_e.WARNINGS_V3:
									{
										if (headerDone[(uint)header.type] == false)
										{
											headerDone[(uint)header.type] = true;
											v.WriteField(ChangeCsvDelimiter(header.GetHeaderText(header.type, GetTimeRefStr()), delimiter), false);        //Fill in header with real data
											v.WriteField(ChangeCsvDelimiter(WarningsRecordV3.GetHeaderText(), delimiter), false);
											v.NextRecord();
										}
										header.WriteHeader(v, DateFormat, timeIsUTC);
										WarningsRecordV3 = DatalogWarningsRecordV3.FromByteArray(dataArray, index * bytesPerSector);
										WarningsRecordV3.WriteLogData(v);
									}
									break;
								case logFiles_record_e.WARNINGS:
									{
										if (headerDone[(uint)header.type] == false)
										{
											headerDone[(uint)header.type] = true;
											v.WriteField(ChangeCsvDelimiter(header.GetHeaderText(header.type, GetTimeRefStr()), delimiter), false);        //Fill in header with real data
											v.WriteField(ChangeCsvDelimiter(WarningsRecordV4.GetHeaderText(), delimiter), false);
											v.NextRecord();
										}
										header.WriteHeader(v, DateFormat, timeIsUTC);
										WarningsRecordV4 = DatalogWarningsRecordV4.FromByteArray(dataArray, index * bytesPerSector);
										WarningsRecordV4.WriteLogData(v);
									}
									break;

								case logFiles_record_e.NEW_SURVEY_V1:
									{
										if (headerDone[(uint)header.type] == false)
										{
											headerDone[(uint)header.type] = true;
											v.WriteField(ChangeCsvDelimiter(header.GetHeaderText(header.type, GetTimeRefStr()), delimiter), false);        //Fill in header with real data
											v.WriteField(ChangeCsvDelimiter(NewSurveyRecordV1.GetHeaderText(), delimiter), false);
											v.NextRecord();
										}
										header.WriteHeader(v, DateFormat, timeIsUTC);
										NewSurveyRecordV1 = DatalogNewSurveyRecordV1.FromByteArray(dataArray, index * bytesPerSector);
										NewSurveyRecordV1.WriteLogData(v);
									}
									break;

								case logFiles_record_e.LOCATE_V1:
									{
										if (headerDone[(uint)header.type] == false)
										{
											headerDone[(uint)header.type] = true;
											v.WriteField(ChangeCsvDelimiter(header.GetHeaderText(header.type, GetTimeRefStr()), delimiter), false);        //Fill in header with real data
											// Locate, marker and defect-mapper headers include the
											// current length-unit label, so the units named in the
											// header row must agree with the units the rows are
											// written in.
											v.WriteField(ChangeCsvDelimiter(LocateRecordV1.GetHeaderText(Displacement.getLengthUnitsStr()), delimiter), false);
											v.NextRecord();
										}
										header.WriteHeader(v, DateFormat, timeIsUTC);
										LocateRecordV1 = DatalogLocateRecordV1.FromByteArray(dataArray, index * bytesPerSector);
										LocateRecordV1.WriteLogData(v, tempDistanceUnits);
									}
									break;

								case logFiles_record_e.LOCATE_V2:
									{
										if (headerDone[(uint)header.type] == false)
										{
											headerDone[(uint)header.type] = true;
											v.WriteField(ChangeCsvDelimiter(header.GetHeaderText(header.type, GetTimeRefStr()), delimiter), false);        //Fill in header with real data
											v.WriteField(ChangeCsvDelimiter(LocateRecordV2.GetHeaderText(Displacement.getLengthUnitsStr()), delimiter), false);
											v.NextRecord();
										}
										header.WriteHeader(v, DateFormat, timeIsUTC);
										LocateRecordV2 = DatalogLocateRecordV2.FromByteArray(dataArray, index * bytesPerSector);
										LocateRecordV2.WriteLogData(v, tempDistanceUnits);
									}
									break;

								case logFiles_record_e.LOCATE_V3:
									{
										if (headerDone[(uint)header.type] == false)
										{
											headerDone[(uint)header.type] = true;
											v.WriteField(ChangeCsvDelimiter(header.GetHeaderText(header.type, GetTimeRefStr()), delimiter), false);        //Fill in header with real data
											v.WriteField(ChangeCsvDelimiter(LocateRecordV3.GetHeaderText(Displacement.getLengthUnitsStr()), delimiter), false);
											v.NextRecord();
										}
										header.WriteHeader(v, DateFormat, timeIsUTC);

										LocateRecordV3 = DatalogLocateRecordV3.FromByteArray(dataArray, index * bytesPerSector);
										LocateRecordV3.WriteLogData(v, tempDistanceUnits);
									}
									break;

								case logFiles_record_e.LOCATE_V4:
									{
										if (headerDone[(uint)header.type] == false)
										{
											headerDone[(uint)header.type] = true;
											v.WriteField(ChangeCsvDelimiter(header.GetHeaderText(header.type, GetTimeRefStr()), delimiter), false);        //Fill in header with real data
											v.WriteField(ChangeCsvDelimiter(LocateRecordV4.GetHeaderText(Displacement.getLengthUnitsStr()), delimiter), false);
											v.NextRecord();
										}
										header.WriteHeader(v, DateFormat, timeIsUTC);
										LocateRecordV4 = DatalogLocateRecordV4.FromByteArray(dataArray, index * bytesPerSector);
										// Unlike the earlier locate versions, this writes using
										// the live DistanceUnits property rather than the value
										// captured at the start of the export.
										LocateRecordV4.WriteLogData(v, DistanceUnits);
									}
									break;

								case logFiles_record_e.LOCATE:
									{
										if (headerDone[(uint)header.type] == false)
										{
											headerDone[(uint)header.type] = true;
											v.WriteField(ChangeCsvDelimiter(header.GetHeaderText(header.type, GetTimeRefStr()), delimiter), false);        //Fill in header with real data
											v.WriteField(ChangeCsvDelimiter(LocateRecordV5.GetHeaderText(Displacement.getLengthUnitsStr()), delimiter), false);
											v.NextRecord();
										}
										header.WriteHeader(v, DateFormat, timeIsUTC);
										LocateRecordV5 = DatalogLocateRecordV5.FromByteArray(dataArray, index * bytesPerSector);
										LocateRecordV5.WriteLogData(v, DistanceUnits);
									}
									break;

								case logFiles_record_e.A_FRAME_V1:
									{
										if (headerDone[(uint)header.type] == false)
										{
											headerDone[(uint)header.type] = true;
											v.WriteField(ChangeCsvDelimiter(header.GetHeaderText(header.type, GetTimeRefStr()), delimiter), false);        //Fill in header with real data
											v.WriteField(ChangeCsvDelimiter(AFrameRecordV1.GetHeaderText(), delimiter), false);
											v.NextRecord();
										}
										header.WriteHeader(v, DateFormat, timeIsUTC);
										AFrameRecordV1 = DatalogAFrameRecordV1.FromByteArray(dataArray, index * bytesPerSector);
										AFrameRecordV1.WriteLogData(v);
									}
									break;

								case logFiles_record_e.A_FRAME:
									{
										if (headerDone[(uint)header.type] == false)
										{
											headerDone[(uint)header.type] = true;
											v.WriteField(ChangeCsvDelimiter(header.GetHeaderText(header.type, GetTimeRefStr()), delimiter), false);        //Fill in header with real data
											v.WriteField(ChangeCsvDelimiter(AFrameRecordV2.GetHeaderText(), delimiter), false);
											v.NextRecord();
										}
										header.WriteHeader(v, DateFormat, timeIsUTC);
										AFrameRecordV2 = DatalogAFrameRecordV2.FromByteArray(dataArray, index * bytesPerSector);
										AFrameRecordV2.WriteLogData(v);
									}
									break;

								case logFiles_record_e.MARKER_V1:
									{
										if (headerDone[(uint)header.type] == false)
										{
											headerDone[(uint)header.type] = true;
											v.WriteField(ChangeCsvDelimiter(header.GetHeaderText(header.type, GetTimeRefStr()), delimiter), false);        //Fill in header with real data
											v.WriteField(ChangeCsvDelimiter(MarkerRecordV1.GetHeaderText(Displacement.getLengthUnitsStr()), delimiter), false);
											v.NextRecord();
										}
										header.WriteHeader(v, DateFormat, timeIsUTC);
										MarkerRecordV1 = DatalogMarkerRecordV1.FromByteArray(dataArray, index * bytesPerSector);
										MarkerRecordV1.WriteLogData(v, tempDistanceUnits);
									}
									break;

								case logFiles_record_e.MARKER:
									{
										if (headerDone[(uint)header.type] == false)
										{
											headerDone[(uint)header.type] = true;
											v.WriteField(ChangeCsvDelimiter(header.GetHeaderText(header.type, GetTimeRefStr()), delimiter), false);        //Fill in header with real data
											v.WriteField(ChangeCsvDelimiter(MarkerRecordV2.GetHeaderText(Displacement.getLengthUnitsStr()), delimiter), false);
											v.NextRecord();
										}
										header.WriteHeader(v, DateFormat, timeIsUTC);
										MarkerRecordV2 = DatalogMarkerRecordV2.FromByteArray(dataArray, index * bytesPerSector);
										MarkerRecordV2.WriteLogData(v, tempDistanceUnits);
									}
									break;

								case logFiles_record_e.DEFECT_MAPPER_V1:
									{
										if (headerDone[(uint)header.type] == false)
										{
											headerDone[(uint)header.type] = true;
											v.WriteField(ChangeCsvDelimiter(header.GetHeaderText(header.type, GetTimeRefStr()), delimiter), false);        //Fill in header with real data
											v.WriteField(ChangeCsvDelimiter(DmRecordV1.GetHeaderText(Displacement.getLengthUnitsStr()), delimiter), false);
											v.NextRecord();
										}
										header.WriteHeader(v, DateFormat, timeIsUTC);
										DmRecordV1 = DatalogDmRecordV1.FromByteArray(dataArray, index * bytesPerSector);
										DmRecordV1.WriteLogData(v, tempDistanceUnits);
									}
									break;

								case logFiles_record_e.DEFECT_MAPPER:
									{
										if (headerDone[(uint)header.type] == false)
										{
											headerDone[(uint)header.type] = true;
											v.WriteField(ChangeCsvDelimiter(header.GetHeaderText(header.type, GetTimeRefStr()), delimiter), false);        //Fill in header with real data
											v.WriteField(ChangeCsvDelimiter(DmRecordV2.GetHeaderText(Displacement.getLengthUnitsStr()), delimiter), false);
											v.NextRecord();
										}
										header.WriteHeader(v, DateFormat, timeIsUTC);
										DmRecordV2 = DatalogDmRecordV2.FromByteArray(dataArray, index * bytesPerSector);
										DmRecordV2.WriteLogData(v, tempDistanceUnits);
									}
									break;

								

								case logFiles_record_e.WALK_BACK_V1:
									{
										if (headerDone[(uint)header.type] == false)
										{
											headerDone[(uint)header.type] = true;
											v.WriteField(ChangeCsvDelimiter(header.GetHeaderText(header.type, GetTimeRefStr()), delimiter), false);        //Fill in header with real data
											v.WriteField(ChangeCsvDelimiter(WalkBackRecordV1.GetHeaderText(), delimiter), false);
											v.NextRecord();
										}
										header.WriteHeader(v, DateFormat, timeIsUTC);
										WalkBackRecordV1 = DatalogWalkBackRecordV1.FromByteArray(dataArray, index * bytesPerSector);
										WalkBackRecordV1.WriteLogData(v);
									}


									break;


								case logFiles_record_e.WALK_BACK:
									{
										if (headerDone[(uint)header.type] == false)
										{
											headerDone[(uint)header.type] = true;
											v.WriteField(ChangeCsvDelimiter(header.GetHeaderText(header.type, GetTimeRefStr()), delimiter), false);        //Fill in header with real data
											v.WriteField(ChangeCsvDelimiter(WalkBackRecordV2.GetHeaderText(), delimiter), false);
											v.NextRecord();
										}
										header.WriteHeader(v, DateFormat, timeIsUTC);
										WalkBackRecordV2 = DatalogWalkBackRecordV2.FromByteArray(dataArray, index * bytesPerSector);
										WalkBackRecordV2.WriteLogData(v);
									}
									break;


								case logFiles_record_e.FEATURE:
									{
										if (headerDone[(uint)header.type] == false)
										{
											headerDone[(uint)header.type] = true;
											v.WriteField(ChangeCsvDelimiter(header.GetHeaderText(header.type, GetTimeRefStr()), delimiter), false);        //Fill in header with real data
											v.WriteField(ChangeCsvDelimiter(FeatureRecordV1.GetHeaderText(), delimiter), false);
											v.NextRecord();
										}
										header.WriteHeader(v, DateFormat, timeIsUTC);
										FeatureRecordV1 = DatalogFeatureRecordV1.FromByteArray(dataArray, index * bytesPerSector);
										FeatureRecordV1.WriteLogData(v);
									}
									break;




								case logFiles_record_e.DELETED:
									{
										if (headerDone[(uint)header.type] == false)
										{
											headerDone[(uint)header.type] = true;
											v.WriteField(ChangeCsvDelimiter(header.GetHeaderText(header.type, GetTimeRefStr()), delimiter), false);        //Fill in header with real data
											v.WriteField(ChangeCsvDelimiter(LogDeletedRecordV1.GetHeaderText(), delimiter), false);
											v.NextRecord();
										}
										header.WriteHeader(v, DateFormat, timeIsUTC);
										LogDeletedRecordV1 = DatalogLogDeletedRecord.FromByteArray(dataArray, index * bytesPerSector);
										LogDeletedRecordV1.WriteLogData(v);
									}
									break;

								case logFiles_record_e.DFT:
									{
										if (headerDone[(uint)header.type] == false)
										{
											headerDone[(uint)header.type] = true;
											v.WriteField(ChangeCsvDelimiter(header.GetHeaderText(header.type, GetTimeRefStr()), delimiter), false);        //Fill in header with real data
											v.WriteField(ChangeCsvDelimiter(DftRecordV1.GetHeaderText(), delimiter), false);
											v.NextRecord();
										}
										header.WriteHeader(v, DateFormat, timeIsUTC);
										DftRecordV1 = DatalogDftRecordV1.FromByteArray(dataArray, index * bytesPerSector);
										DftRecordV1.WriteLogData(v);
									}
									break;

							}
							// This ends the row for every CRC-valid record, including the data
							// fields written inside the switch. Removing it would join consecutive
							// records onto one line.
							v.NextRecord();
						}
					}//for

					// The countdown assumes each pass consumed a full batch of 128. If count is
					// not a multiple of 128, the final pass requests the remainder, because
					// sector_count then holds less than 128.
					sector_count = sector_count - maxRecordInBuffer;
					// The next read starts after the records actually returned, so a short read
					// does not skip sectors. For example, start 0 with 128 returned makes the next
					// start 128.
					start_sector = start_sector + recordsActuallyRead;
				} while (sector_count > 0);

				return (actualCount);

			}//textwrite


		}
	}
}
