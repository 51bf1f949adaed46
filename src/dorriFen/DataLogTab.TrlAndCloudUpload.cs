/*
 * Exports datalog records to a delimited text file and sends survey data to a cloud service as
 * protobuf bodies over HTTPS POST. The first SaveTrlFormat overload relies on ParseDatalog to fill
 * per-type record lists. It then writes one chosen log type under a coordinate-reference header
 * built by GetTrlHeaderText, createTrlHeader and extractZoneString. The second overload reads raw
 * sectors in batches through getLogs, skips sectors whose CRC fails, and writes a column header
 * row the first time each record type appears. For the cloud, authenticate first calls
 * queryDispatcher to get an authentication URL and then deviceAuthenticate, storing the result in
 * the shared static authResponse. createSurvey, uploadSomeData and authLockedMessage all read
 * authResponse, so authentication must succeed before any of them runs. Every network helper
 * catches its own exceptions, prints the message to the console and returns 0, null or an empty
 * string.
 */
using CsvHelper;
using CsvHelper.Configuration;
using ProjNet.CoordinateSystems;
using ProjNet.IO.CoordinateSystems;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.IO.Ports;
using System.Net;
using System.Runtime.InteropServices;
using System.Security;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using UTMconverter;
using dorriFen.protobuf;
using System.Linq;
using MyLocator3;
using ProtoBuf.gen;

namespace dorriFen
{
    public partial class DataLogTab : TabBase, INotifyPropertyChanged
    {
        /// <summary>
        /// Datum token used in the export header for lat/long output and as the UTM fallback when
        /// the UI language tag is not "de".
        /// </summary>
        private const string wgsDatum = "wgs84";
        /// <summary>
        /// Datum token GetTrlHeaderText uses instead of wgs84 in the UTM fallback when the UI
        /// language tag is exactly "de".
        /// </summary>
        private const string etrsDatum = "etrs89";

        /// <summary>
        /// Pending cloud messages, one per log kind, filled elsewhere in the class.
        /// updateProtocolBuffers reads whichever one matches the log kind it is asked to send.
        /// </summary>
        private PbLog2 pbLog2;
        /// <summary>
        /// Shared warnings message. updateProtocolBuffers attaches it to locate, A-frame, ML, DM
        /// and change messages just before upload.
        /// </summary>
        private PbLog2.Warnings warnings;
        /// <summary>
        /// Shared GPS message. updateProtocolBuffers attaches it to every GPS-bearing kind (locate,
        /// A-frame, ML, DM, walk back, feature, change) just before upload.
        /// </summary>
        private PbLog2.Gps gps;
        /// <summary>
        /// Last feature message. Besides its own upload, it is merged into a locate message when
        /// both carry the same Created value.
        /// </summary>
        private PbFeature pbFeature;
        private PbAFrame pbAFrame;
        private PbML pbML;
        private PbST pbSelfTest;
        private PbDM pbDM;
        private PbDelete pbDelete;
        private PbDft pbDft;
        private PbWalkBack pbWalkBack;
        private PbChange pbChange;


        /// <summary>
        /// Writes one log type, chosen by type2extract, from the already parsed lists to fileName,
        /// one numbered row per record under a single header row. It returns a mapping of every
        /// exported record's gpsLog, with logsFound set to the list size. The types handled here
        /// are locate, marker, A-frame, DM, selftest, warnings and DFT. Any other type leaves the
        /// file empty and logsFound at 0.
        /// </summary>
        private datalogMapping SaveTrlFormat(string fileName, int start, int count, LogTypeItem type2extract, char delimiter)
        {
            // Stays 0 when the chosen list is empty or the type has no case below. In that case
            // the file is created with no rows.
            var recordsFound = 0;

            datalogMapping mapping = new datalogMapping();
            
            // Flags are cleared and both GPS readings are replaced before parsing, so distance
            // chaining starts fresh for every export instead of continuing from an earlier one.
            clearAllFlags();
            gpsPrevious = new GPS_reading();
            gpsReading = new GPS_reading();

            // File.CreateText overwrites an existing file. Leaving the using block flushes and
            // closes the writer, so all rows reach disk before mapping is returned.
            using (TextWriter writer = File.CreateText(fileName))
            {
                var csv = new CsvWriter(writer, CultureInfo.InvariantCulture);
                // The same delimiter is passed to every ChangeCsvDelimiter call below, so prebuilt
                // header text is adapted to the separator CsvHelper uses for data fields.
                csv.Configuration.Delimiter = delimiter.ToString();

                // Must run before the switch. It fills locateList, markerList, aframeList, dmList,
                // selftestList, warningsList, dftList and headerList from the requested sector
                // range.
                ParseDatalog(start, count, type2extract);

                // Read once and shared by the header and every row. Its advanced.countOutOfBounds
                // is checked only after all rows are written.
                ExportOptions exportOptions = GetExportOptions();
                // 1-based running row number passed to each WriteTrlLogData call and
                // post-incremented per record. For example, three locates are numbered 1, 2 and 3.
                int trlLogNum = 1;
                switch (type2extract)
                {
                    case LogTypeItem.LOG_LOCATE:
                        recordsFound = locateList.Count;
                        if (recordsFound > 0)
                        {
                            // The header comes from the first record's gpsLog, so in the UTM
                            // fallback the zone suffix reflects only that first point. The false
                            // argument writes the text unquoted.
                            csv.WriteField(ChangeCsvDelimiter(GetTrlHeaderText(locateList[0].gpsLog, exportOptions), delimiter), false);
                            csv.NextRecord();
                            foreach (LocateLog locate in locateList)
                            {
                                // Each record's distances are computed against the reading left by
                                // the previous record. gpsReading is updated through ref and then
                                // deep-copied into gpsPrevious.
                                calcDistances(gpsPrevious, ref gpsReading, ref locate.gpsLog);
                                // DeepCopy keeps gpsPrevious separate from gpsReading. Without it,
                                // the next calcDistances call would change both, and the previous
                                // point would equal the current one.
                                gpsPrevious = gpsReading.DeepCopy();
                                locate.WriteTrlLogData(csv, trlLogNum++, exportOptions);
                                csv.NextRecord();
                                // Only records that were written are added, so the mapping matches
                                // the file row for row.
                                mapping.Add(locate.gpsLog);
                            }
                        }
                        break;

                    case LogTypeItem.LOG_MARKER:
                        recordsFound = markerList.Count;
                        if (recordsFound > 0)
                        {
                            // Marker export follows the same chained distance calculation as
                            // locate, with the header taken from the first marker's position.
                            csv.WriteField(ChangeCsvDelimiter(GetTrlHeaderText(markerList[0].gpsLog, exportOptions), delimiter), false);
                            csv.NextRecord();
                            foreach (MarkerLog marker in markerList)
                            {
                                calcDistances(gpsPrevious, ref gpsReading, ref marker.gpsLog);
                                gpsPrevious = gpsReading.DeepCopy();
                                marker.WriteTrlLogData(csv, trlLogNum++, exportOptions);
                                csv.NextRecord();
                                mapping.Add(marker.gpsLog);
                            }
                        }
                        break;

                    case LogTypeItem.LOG_A_FRAME:
                        recordsFound = aframeList.Count;
                        if (recordsFound > 0)
                        {
                            csv.WriteField(ChangeCsvDelimiter(GetTrlHeaderText(aframeList[0].gpsLog, exportOptions), delimiter), false);
                            csv.NextRecord();
                            // A-frame rows carry no distance calculation. Each gpsLog is written
                            // and mapped as ParseDatalog produced it.
                            foreach (AFrameLog aframe in aframeList)
                            {
                                aframe.WriteTrlLogData(csv, trlLogNum++, exportOptions);
                                csv.NextRecord();
                                mapping.Add(aframe.gpsLog);
                            }
                        }
                        break;

                    case LogTypeItem.LOG_DM:
                        recordsFound = dmList.Count;
                        if (recordsFound > 0)
                        {
                            csv.WriteField(ChangeCsvDelimiter(GetTrlHeaderText(dmList[0].gpsLog, exportOptions), delimiter), false);
                            csv.NextRecord();
                            // DM rows, like A-frame, skip calcDistances and keep their parsed
                            // positions.
                            foreach (DefectMapperLog dm in dmList)
                            {
                                dm.WriteTrlLogData(csv, trlLogNum++, exportOptions);
                                csv.NextRecord();
                                mapping.Add(dm.gpsLog);
                            }
                        }
                        break;

                    case LogTypeItem.LOG_SELFTEST:
                        recordsFound = selftestList.Count;
                        if (recordsFound > 0)
                        {
                            // Selftest, warnings and DFT exports use a two-part header row: the
                            // datalog header columns, then the record's own columns on the same
                            // line. No coordinate header is written for them.
                            csv.WriteField(ChangeCsvDelimiter(header.GetHeaderText(logFiles_record_e.SELFTEST, GetTimeRefStr()), delimiter), false);
                            csv.WriteField(ChangeCsvDelimiter(SelftestRecordV3.GetHeaderText(), delimiter), false);
                            csv.NextRecord();

                            for (int i = 0; i < recordsFound; i++)
                            {
                                // Relies on headerList[i] being the datalog header of
                                // selftestList[i]. The same index pairing is used for warnings and
                                // DFT below.
                                headerList[i].WriteHeader(csv, DateFormat, timeIsUTC);
                                selftestList[i].WriteLogData(csv);
                                csv.NextRecord();
                            }
                        }
                        break;

                    case LogTypeItem.LOG_WARNINGS:
                        recordsFound = warningsList.Count;
                        if (recordsFound > 0)
                        {
                            // Warnings export uses the newest record layout's header text,
                            // WarningsRecordV4, for every row.
                            csv.WriteField(ChangeCsvDelimiter(header.GetHeaderText(logFiles_record_e.WARNINGS, GetTimeRefStr()), delimiter), false);
                            csv.WriteField(ChangeCsvDelimiter(WarningsRecordV4.GetHeaderText(), delimiter), false);
                            csv.NextRecord();

                            for (int i = 0; i < recordsFound; i++)
                            {
                                headerList[i].WriteHeader(csv, DateFormat, timeIsUTC);
                                warningsList[i].WriteLogData(csv);
                                csv.NextRecord();
                            }
                        }
                        break;

                    case LogTypeItem.LOG_DFT:
                        recordsFound = dftList.Count;
                        if (recordsFound > 0)
                        {
                            // DFT export follows the same header-plus-record pattern, using
                            // DftRecordV1 column names.
                            csv.WriteField(ChangeCsvDelimiter(header.GetHeaderText(logFiles_record_e.DFT, GetTimeRefStr()), delimiter), false);
                            csv.WriteField(ChangeCsvDelimiter(DftRecordV1.GetHeaderText(), delimiter), false);
                            csv.NextRecord();

                            for (int i = 0; i < recordsFound; i++)
                            {
                                headerList[i].WriteHeader(csv, DateFormat, timeIsUTC);
                                dftList[i].WriteLogData(csv);
                                csv.NextRecord();
                            }
                        }
                        break;
                }
                // A nonzero count left in the export options after writing shows one warning
                // dialog for the whole file, raised while the file is still open.
                if (exportOptions.advanced.countOutOfBounds > 0)
                {
                    MessageBox.Show(Properties.Resources.SomePointsAreOutsideOfGeoTIFFArea, Properties.Resources.DatalogWarning, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                }
            }

            // Set after the file is closed. It is the size of the chosen list, not the number of
            // rows written to the file.
            mapping.logsFound = recordsFound;

            return mapping;
        }
		/// <summary>
		/// Raw export of count sectors starting at start. Each CRC-valid sector is decoded by its
		/// record type and written as a header-plus-data row, with a column header row emitted on
		/// the first occurrence of each type. It returns requestedCount regardless of how many
		/// sectors were valid or written.
		/// </summary>
		private int SaveTrlFormat(string fileName, int start, int count, char delimiter)
		{
			// Advances by the number of records getLogs actually returned on each pass, so the
			// next batch starts where the last one ended.
			int start_sector = start;
			// sector_count is the number of sectors still to be read and is decremented by a
			// whole buffer of maxLogsInBuffer sectors, the batch getLogs fills, per pass below.
			int sector_count = count;
			// Kept unchanged so the return value equals the count the caller asked for.
			int requestedCount = count;

			/// <summary>
			/// Always clear all survey end flags before saving ??? 
			/// Saves having to sanitise the log content (user is warned before)
			/// </summary>
			clearAllFlags();

			// Snapshot of DistanceUnits taken before reading starts. Older locate, marker and DM
			// layouts are written with this value.
			DatalogDistanceUnits tempDistanceUnits = DistanceUnits;


			using (TextWriter txtFile = File.CreateText(fileName))
			{

				// CultureInfo.InvariantCulture makes CsvHelper format numbers with a dot decimal
				// separator whatever the UI culture.
				var csv = new CsvWriter(txtFile, CultureInfo.InvariantCulture);

				csv.Configuration.Delimiter = delimiter.ToString();

				// The first line of the file is always this literal text, written unquoted, before
				// any header or data.
				csv.WriteField("Filter row", false);
				csv.NextRecord();

				// Runs once before the read loop, ahead of the headerDone checks that decide when
				// each type's column header row is written.
				ResetHeaders();

				// A do-while loop, so getLogs is called at least once even when count is 0.
				do
				{
					// Fills dataArray with consecutive sectors. Record index lives at byte offset
					// index * bytesPerSector in that buffer.
					int recordsActuallyRead = getLogs(start_sector, sector_count);

					for (int index = 0; index < recordsActuallyRead; index++)
					{
						// A sector whose CRC check fails is skipped entirely: no header, no data
						// and no empty row.
						if (verifyCrc(index) == true)
						{

							// header is a class field, so after this method it still holds the
							// last valid sector's header. Its type field selects the case below.
							header = DatalogHeader.FromByteArray(dataArray, index * bytesPerSector);

							// Each case has the same shape: header row on first sight of the type,
							// then the datalog header columns, then the version-specific record
							// parsed from the same sector offset.
							switch (header.type)
							{
								case logFiles_record_e.SELFTEST_V1:
									{
										// headerDone is indexed by the numeric record type, so
										// each type gets exactly one column header row per file.
										// That row is written just before the type's first data
										// row, and rows of different types stay in sector order.
										if (headerDone[(uint)header.type] == false)
										{
											headerDone[(uint)header.type] = true;
											csv.WriteField(ChangeCsvDelimiter(header.GetHeaderText(header.type, GetTimeRefStr()), delimiter), false);        //Fill in header with real data
											csv.WriteField(ChangeCsvDelimiter(SelftestRecordV1.GetHeaderText(), delimiter), false);
											csv.NextRecord();
										}
										// Writes the common header columns with the chosen date
										// format and UTC choice. The record's own fields follow on
										// the same row.
										header.WriteHeader(csv, DateFormat, timeIsUTC);
										// The record is parsed from the same sector offset as the
										// header and stored in a class field. The field ends up
										// holding the last record of this version.
										SelftestRecordV1 = DatalogSelftestRecordV1.FromByteArray(dataArray, index * bytesPerSector);
										SelftestRecordV1.WriteLogData(csv);
									}
									break;


								case logFiles_record_e.SELFTEST_V2:
									{
										if (headerDone[(uint)header.type] == false)
										{
											headerDone[(uint)header.type] = true;
											csv.WriteField(ChangeCsvDelimiter(header.GetHeaderText(header.type, GetTimeRefStr()), delimiter), false);        //Fill in header with real data
											csv.WriteField(ChangeCsvDelimiter(SelftestRecordV2.GetHeaderText(), delimiter), false);
											csv.NextRecord();
										}
										header.WriteHeader(csv, DateFormat, timeIsUTC);
										SelftestRecordV2 = DatalogSelftestRecordV2.FromByteArray(dataArray, index * bytesPerSector);
										SelftestRecordV2.WriteLogData(csv);
									}
									break;
								case logFiles_record_e.SELFTEST:
									{
										if (headerDone[(uint)header.type] == false)
										{
											headerDone[(uint)header.type] = true;
											csv.WriteField(ChangeCsvDelimiter(header.GetHeaderText(header.type, GetTimeRefStr()), delimiter), false);        //Fill in header with real data
											csv.WriteField(ChangeCsvDelimiter(SelftestRecordV3.GetHeaderText(), delimiter), false);
											csv.NextRecord();
										}
										header.WriteHeader(csv, DateFormat, timeIsUTC);
										SelftestRecordV3 = DatalogSelftestRecordV3.FromByteArray(dataArray, index * bytesPerSector);
										SelftestRecordV3.WriteLogData(csv);
									}
									break;

								case logFiles_record_e.GPS_V1:
									{
										if (headerDone[(uint)header.type] == false)
										{
											headerDone[(uint)header.type] = true;
											csv.WriteField(ChangeCsvDelimiter(header.GetHeaderText(header.type, GetTimeRefStr()), delimiter), false);        //Fill in header with real data
											// The V1 GPS header text takes an argument, here 0,
											// unlike the later GPS layouts.
											csv.WriteField(ChangeCsvDelimiter(GpsRecordV1.GetHeaderText(0), delimiter), false);
											csv.NextRecord();
										}
										header.WriteHeader(csv, DateFormat, timeIsUTC);
										GpsRecordV1 = DatalogGpsRecordV1.FromByteArray(dataArray, index * bytesPerSector);
										// Every GPS layout receives DateFormat for its own data
										// fields, in addition to the header columns.
										GpsRecordV1.WriteLogData(csv, DateFormat);
									}
									break;
								case logFiles_record_e.GPS_V2:
									{
										if (headerDone[(uint)header.type] == false)
										{
											headerDone[(uint)header.type] = true;
											csv.WriteField(ChangeCsvDelimiter(header.GetHeaderText(header.type, GetTimeRefStr()), delimiter), false);        //Fill in header with real data
											csv.WriteField(ChangeCsvDelimiter(GpsRecordV2.GetHeaderText(), delimiter), false);
											csv.NextRecord();
										}
										header.WriteHeader(csv, DateFormat, timeIsUTC);
										GpsRecordV2 = DatalogGpsRecordV2.FromByteArray(dataArray, index * bytesPerSector);
										GpsRecordV2.WriteLogData(csv, DateFormat);
									}
									break;
								case logFiles_record_e.GPS_V3:
									{
										if (headerDone[(uint)header.type] == false)
										{
											headerDone[(uint)header.type] = true;
											csv.WriteField(ChangeCsvDelimiter(header.GetHeaderText(header.type, GetTimeRefStr()), delimiter), false);        //Fill in header with real data
											csv.WriteField(ChangeCsvDelimiter(GpsRecordV3.GetHeaderText(), delimiter), false);
											csv.NextRecord();
										}
										header.WriteHeader(csv, DateFormat, timeIsUTC);
										GpsRecordV3 = DatalogGpsRecordV3.FromByteArray(dataArray, index * bytesPerSector);
										GpsRecordV3.WriteLogData(csv, DateFormat);
									}
									break;
								case logFiles_record_e.GPS_V4:
									{
										if (headerDone[(uint)header.type] == false)
										{
											headerDone[(uint)header.type] = true;
											csv.WriteField(ChangeCsvDelimiter(header.GetHeaderText(header.type, GetTimeRefStr()), delimiter), false);        //Fill in header with real data
											csv.WriteField(ChangeCsvDelimiter(GpsRecordV4.GetHeaderText(), delimiter), false);
											csv.NextRecord();
										}
										header.WriteHeader(csv, DateFormat, timeIsUTC);
										GpsRecordV4 = DatalogGpsRecordV4.FromByteArray(dataArray, index * bytesPerSector);
										GpsRecordV4.WriteLogData(csv, DateFormat);

									}
									break;
								case logFiles_record_e.GPS:
									{
										if (headerDone[(uint)header.type] == false)
										{
											headerDone[(uint)header.type] = true;
											csv.WriteField(ChangeCsvDelimiter(header.GetHeaderText(header.type, GetTimeRefStr()), delimiter), false);        //Fill in header with real data
											csv.WriteField(ChangeCsvDelimiter(GpsRecordV5.GetHeaderText(), delimiter), false);
											csv.NextRecord();
										}
										header.WriteHeader(csv, DateFormat, timeIsUTC);
										GpsRecordV5 = DatalogGpsRecordV5.FromByteArray(dataArray, index * bytesPerSector);
										GpsRecordV5.WriteLogData(csv, DateFormat);
									}
									break;

								case logFiles_record_e.WARNINGS_V1:
									{
										if (headerDone[(uint)header.type] == false)
										{
											headerDone[(uint)header.type] = true;
											csv.WriteField(ChangeCsvDelimiter(header.GetHeaderText(header.type, GetTimeRefStr()), delimiter), false);        //Fill in header with real data
											csv.WriteField(ChangeCsvDelimiter(WarningsRecordV1.GetHeaderText(), delimiter), false);
											csv.NextRecord();
										}
										header.WriteHeader(csv, DateFormat, timeIsUTC);
										WarningsRecordV1 = DatalogWarningsRecordV1.FromByteArray(dataArray, index * bytesPerSector);
										WarningsRecordV1.WriteLogData(csv);
									}
									break;

								case logFiles_record_e.WARNINGS_V2:
									{
										if (headerDone[(uint)header.type] == false)
										{
											headerDone[(uint)header.type] = true;
											csv.WriteField(ChangeCsvDelimiter(header.GetHeaderText(header.type, GetTimeRefStr()), delimiter), false);        //Fill in header with real data
											csv.WriteField(ChangeCsvDelimiter(WarningsRecordV2.GetHeaderText(), delimiter), false);
											csv.NextRecord();
										}
										header.WriteHeader(csv, DateFormat, timeIsUTC);
										WarningsRecordV2 = DatalogWarningsRecordV2.FromByteArray(dataArray, index * bytesPerSector);
										WarningsRecordV2.WriteLogData(csv);
									}
									break;
								case logFiles_record_e.WARNINGS_V3:
									{
										if (headerDone[(uint)header.type] == false)
										{
											headerDone[(uint)header.type] = true;
											csv.WriteField(ChangeCsvDelimiter(header.GetHeaderText(header.type, GetTimeRefStr()), delimiter), false);        //Fill in header with real data
											csv.WriteField(ChangeCsvDelimiter(WarningsRecordV3.GetHeaderText(), delimiter), false);
											csv.NextRecord();
										}
										header.WriteHeader(csv, DateFormat, timeIsUTC);
										WarningsRecordV3 = DatalogWarningsRecordV3.FromByteArray(dataArray, index * bytesPerSector);
										WarningsRecordV3.WriteLogData(csv);
									}
									break;
								case logFiles_record_e.WARNINGS:
									{
										if (headerDone[(uint)header.type] == false)
										{
											headerDone[(uint)header.type] = true;
											csv.WriteField(ChangeCsvDelimiter(header.GetHeaderText(header.type, GetTimeRefStr()), delimiter), false);        //Fill in header with real data
											csv.WriteField(ChangeCsvDelimiter(WarningsRecordV4.GetHeaderText(), delimiter), false);
											csv.NextRecord();
										}
										header.WriteHeader(csv, DateFormat, timeIsUTC);
										WarningsRecordV4 = DatalogWarningsRecordV4.FromByteArray(dataArray, index * bytesPerSector);
										WarningsRecordV4.WriteLogData(csv);
									}
									break;

								case logFiles_record_e.NEW_SURVEY_V1:
									{
										if (headerDone[(uint)header.type] == false)
										{
											headerDone[(uint)header.type] = true;
											csv.WriteField(ChangeCsvDelimiter(header.GetHeaderText(header.type, GetTimeRefStr()), delimiter), false);        //Fill in header with real data
											csv.WriteField(ChangeCsvDelimiter(NewSurveyRecordV1.GetHeaderText(), delimiter), false);
											csv.NextRecord();
										}
										header.WriteHeader(csv, DateFormat, timeIsUTC);
										NewSurveyRecordV1 = DatalogNewSurveyRecordV1.FromByteArray(dataArray, index * bytesPerSector);
										NewSurveyRecordV1.WriteLogData(csv);
									}
									break;

								case logFiles_record_e.LOCATE_V1:
									{
										if (headerDone[(uint)header.type] == false)
										{
											headerDone[(uint)header.type] = true;
											csv.WriteField(ChangeCsvDelimiter(header.GetHeaderText(header.type, GetTimeRefStr()), delimiter), false);        //Fill in header with real data
											// Locate, marker and DM headers embed the length unit
											// string from Displacement in their column names. The
											// data uses the distance units passed to WriteLogData.
											csv.WriteField(ChangeCsvDelimiter(LocateRecordV1.GetHeaderText(Displacement.getLengthUnitsStr()), delimiter), false);
											csv.NextRecord();
										}
										header.WriteHeader(csv, DateFormat, timeIsUTC);
										LocateRecordV1 = DatalogLocateRecordV1.FromByteArray(dataArray, index * bytesPerSector);
										// LOCATE_V1 to LOCATE_V3 write with the snapshot
										// tempDistanceUnits.
										LocateRecordV1.WriteLogData(csv, tempDistanceUnits);
									}
									break;

								case logFiles_record_e.LOCATE_V2:
									{
										if (headerDone[(uint)header.type] == false)
										{
											headerDone[(uint)header.type] = true;
											csv.WriteField(ChangeCsvDelimiter(header.GetHeaderText(header.type, GetTimeRefStr()), delimiter), false);        //Fill in header with real data
											csv.WriteField(ChangeCsvDelimiter(LocateRecordV2.GetHeaderText(Displacement.getLengthUnitsStr()), delimiter), false);
											csv.NextRecord();
										}
										header.WriteHeader(csv, DateFormat, timeIsUTC);
										LocateRecordV2 = DatalogLocateRecordV2.FromByteArray(dataArray, index * bytesPerSector);
										LocateRecordV2.WriteLogData(csv, tempDistanceUnits);
									}
									break;

								case logFiles_record_e.LOCATE_V3:
									{
										if (headerDone[(uint)header.type] == false)
										{
											headerDone[(uint)header.type] = true;
											csv.WriteField(ChangeCsvDelimiter(header.GetHeaderText(header.type, GetTimeRefStr()), delimiter), false);        //Fill in header with real data
											csv.WriteField(ChangeCsvDelimiter(LocateRecordV3.GetHeaderText(Displacement.getLengthUnitsStr()), delimiter), false);
											csv.NextRecord();
										}
										header.WriteHeader(csv, DateFormat, timeIsUTC);

										LocateRecordV3 = DatalogLocateRecordV3.FromByteArray(dataArray, index * bytesPerSector);
										LocateRecordV3.WriteLogData(csv, tempDistanceUnits);
									}
									break;

								case logFiles_record_e.LOCATE_V4:
									{
										if (headerDone[(uint)header.type] == false)
										{
											headerDone[(uint)header.type] = true;
											csv.WriteField(ChangeCsvDelimiter(header.GetHeaderText(header.type, GetTimeRefStr()), delimiter), false);        //Fill in header with real data
											csv.WriteField(ChangeCsvDelimiter(LocateRecordV4.GetHeaderText(Displacement.getLengthUnitsStr()), delimiter), false);
											csv.NextRecord();
										}
										header.WriteHeader(csv, DateFormat, timeIsUTC);
										LocateRecordV4 = DatalogLocateRecordV4.FromByteArray(dataArray, index * bytesPerSector);
										// LOCATE_V4 and LOCATE pass DistanceUnits as read at this
										// moment rather than the snapshot taken before the loop.
										LocateRecordV4.WriteLogData(csv, DistanceUnits);
									}
									break;

								case logFiles_record_e.LOCATE:
									{
										if (headerDone[(uint)header.type] == false)
										{
											headerDone[(uint)header.type] = true;
											csv.WriteField(ChangeCsvDelimiter(header.GetHeaderText(header.type, GetTimeRefStr()), delimiter), false);        //Fill in header with real data
											csv.WriteField(ChangeCsvDelimiter(LocateRecordV5.GetHeaderText(Displacement.getLengthUnitsStr()), delimiter), false);
											csv.NextRecord();
										}
										header.WriteHeader(csv, DateFormat, timeIsUTC);
										LocateRecordV5 = DatalogLocateRecordV5.FromByteArray(dataArray, index * bytesPerSector);
										LocateRecordV5.WriteLogData(csv, DistanceUnits);
									}
									break;

								case logFiles_record_e.A_FRAME_V1:
									{
										if (headerDone[(uint)header.type] == false)
										{
											headerDone[(uint)header.type] = true;
											csv.WriteField(ChangeCsvDelimiter(header.GetHeaderText(header.type, GetTimeRefStr()), delimiter), false);        //Fill in header with real data
											csv.WriteField(ChangeCsvDelimiter(AFrameRecordV1.GetHeaderText(), delimiter), false);
											csv.NextRecord();
										}
										header.WriteHeader(csv, DateFormat, timeIsUTC);
										AFrameRecordV1 = DatalogAFrameRecordV1.FromByteArray(dataArray, index * bytesPerSector);
										AFrameRecordV1.WriteLogData(csv);
									}
									break;

								case logFiles_record_e.A_FRAME:
									{
										if (headerDone[(uint)header.type] == false)
										{
											headerDone[(uint)header.type] = true;
											csv.WriteField(ChangeCsvDelimiter(header.GetHeaderText(header.type, GetTimeRefStr()), delimiter), false);        //Fill in header with real data
											csv.WriteField(ChangeCsvDelimiter(AFrameRecordV2.GetHeaderText(), delimiter), false);
											csv.NextRecord();
										}
										header.WriteHeader(csv, DateFormat, timeIsUTC);
										AFrameRecordV2 = DatalogAFrameRecordV2.FromByteArray(dataArray, index * bytesPerSector);
										AFrameRecordV2.WriteLogData(csv);
									}
									break;

								case logFiles_record_e.MARKER_V1:
									{
										if (headerDone[(uint)header.type] == false)
										{
											headerDone[(uint)header.type] = true;
											csv.WriteField(ChangeCsvDelimiter(header.GetHeaderText(header.type, GetTimeRefStr()), delimiter), false);        //Fill in header with real data
											csv.WriteField(ChangeCsvDelimiter(MarkerRecordV1.GetHeaderText(Displacement.getLengthUnitsStr()), delimiter), false);
											csv.NextRecord();
										}
										header.WriteHeader(csv, DateFormat, timeIsUTC);
										MarkerRecordV1 = DatalogMarkerRecordV1.FromByteArray(dataArray, index * bytesPerSector);
										// Both marker layouts write distances with the snapshot
										// units.
										MarkerRecordV1.WriteLogData(csv, tempDistanceUnits);
									}
									break;

								case logFiles_record_e.MARKER:
									{
										if (headerDone[(uint)header.type] == false)
										{
											headerDone[(uint)header.type] = true;
											csv.WriteField(ChangeCsvDelimiter(header.GetHeaderText(header.type, GetTimeRefStr()), delimiter), false);        //Fill in header with real data
											csv.WriteField(ChangeCsvDelimiter(MarkerRecordV2.GetHeaderText(Displacement.getLengthUnitsStr()), delimiter), false);
											csv.NextRecord();
										}
										header.WriteHeader(csv, DateFormat, timeIsUTC);
										MarkerRecordV2 = DatalogMarkerRecordV2.FromByteArray(dataArray, index * bytesPerSector);
										MarkerRecordV2.WriteLogData(csv, tempDistanceUnits);
									}
									break;

								case logFiles_record_e.DEFECT_MAPPER_V1:
									{
										if (headerDone[(uint)header.type] == false)
										{
											headerDone[(uint)header.type] = true;
											csv.WriteField(ChangeCsvDelimiter(header.GetHeaderText(header.type, GetTimeRefStr()), delimiter), false);        //Fill in header with real data
											csv.WriteField(ChangeCsvDelimiter(DmRecordV1.GetHeaderText(Displacement.getLengthUnitsStr()), delimiter), false);
											csv.NextRecord();
										}
										header.WriteHeader(csv, DateFormat, timeIsUTC);
										DmRecordV1 = DatalogDmRecordV1.FromByteArray(dataArray, index * bytesPerSector);
										// Both DM layouts write distances with the snapshot units,
										// like the older locate layouts.
										DmRecordV1.WriteLogData(csv, tempDistanceUnits);
									}
									break;

								case logFiles_record_e.DEFECT_MAPPER:
									{
										if (headerDone[(uint)header.type] == false)
										{
											headerDone[(uint)header.type] = true;
											csv.WriteField(ChangeCsvDelimiter(header.GetHeaderText(header.type, GetTimeRefStr()), delimiter), false);        //Fill in header with real data
											csv.WriteField(ChangeCsvDelimiter(DmRecordV2.GetHeaderText(Displacement.getLengthUnitsStr()), delimiter), false);
											csv.NextRecord();
										}
										header.WriteHeader(csv, DateFormat, timeIsUTC);
										DmRecordV2 = DatalogDmRecordV2.FromByteArray(dataArray, index * bytesPerSector);
										DmRecordV2.WriteLogData(csv, tempDistanceUnits);
									}
									break;

								

								case logFiles_record_e.WALK_BACK_V1:
									{
										if (headerDone[(uint)header.type] == false)
										{
											headerDone[(uint)header.type] = true;
											csv.WriteField(ChangeCsvDelimiter(header.GetHeaderText(header.type, GetTimeRefStr()), delimiter), false);        //Fill in header with real data
											csv.WriteField(ChangeCsvDelimiter(WalkBackRecordV1.GetHeaderText(), delimiter), false);
											csv.NextRecord();
										}
										header.WriteHeader(csv, DateFormat, timeIsUTC);
										WalkBackRecordV1 = DatalogWalkBackRecordV1.FromByteArray(dataArray, index * bytesPerSector);
										// Walk-back records take no unit or date argument, so
										// their columns are written as the record formats them.
										WalkBackRecordV1.WriteLogData(csv);
									}


									break;


								case logFiles_record_e.WALK_BACK:
									{
										if (headerDone[(uint)header.type] == false)
										{
											headerDone[(uint)header.type] = true;
											csv.WriteField(ChangeCsvDelimiter(header.GetHeaderText(header.type, GetTimeRefStr()), delimiter), false);        //Fill in header with real data
											csv.WriteField(ChangeCsvDelimiter(WalkBackRecordV2.GetHeaderText(), delimiter), false);
											csv.NextRecord();
										}
										header.WriteHeader(csv, DateFormat, timeIsUTC);
										WalkBackRecordV2 = DatalogWalkBackRecordV2.FromByteArray(dataArray, index * bytesPerSector);
										WalkBackRecordV2.WriteLogData(csv);
									}
									break;


								case logFiles_record_e.FEATURE:
									{
										if (headerDone[(uint)header.type] == false)
										{
											headerDone[(uint)header.type] = true;
											csv.WriteField(ChangeCsvDelimiter(header.GetHeaderText(header.type, GetTimeRefStr()), delimiter), false);        //Fill in header with real data
											csv.WriteField(ChangeCsvDelimiter(FeatureRecordV1.GetHeaderText(), delimiter), false);
											csv.NextRecord();
										}
										header.WriteHeader(csv, DateFormat, timeIsUTC);
										FeatureRecordV1 = DatalogFeatureRecordV1.FromByteArray(dataArray, index * bytesPerSector);
										FeatureRecordV1.WriteLogData(csv);
									}
									break;




								case logFiles_record_e.DELETED:
									{
										if (headerDone[(uint)header.type] == false)
										{
											headerDone[(uint)header.type] = true;
											csv.WriteField(ChangeCsvDelimiter(header.GetHeaderText(header.type, GetTimeRefStr()), delimiter), false);        //Fill in header with real data
											csv.WriteField(ChangeCsvDelimiter(LogDeletedRecordV1.GetHeaderText(), delimiter), false);
											csv.NextRecord();
										}
										header.WriteHeader(csv, DateFormat, timeIsUTC);
										LogDeletedRecordV1 = DatalogLogDeletedRecord.FromByteArray(dataArray, index * bytesPerSector);
										// Deleted-record markers are exported as ordinary rows
										// with their own header, so the file keeps a trace of
										// deleted entries.
										LogDeletedRecordV1.WriteLogData(csv);
									}
									break;

								case logFiles_record_e.DFT:
									{
										if (headerDone[(uint)header.type] == false)
										{
											headerDone[(uint)header.type] = true;
											csv.WriteField(ChangeCsvDelimiter(header.GetHeaderText(header.type, GetTimeRefStr()), delimiter), false);        //Fill in header with real data
											csv.WriteField(ChangeCsvDelimiter(DftRecordV1.GetHeaderText(), delimiter), false);
											csv.NextRecord();
										}
										header.WriteHeader(csv, DateFormat, timeIsUTC);
										DftRecordV1 = DatalogDftRecordV1.FromByteArray(dataArray, index * bytesPerSector);
										DftRecordV1.WriteLogData(csv);
									}
									break;

							}
							// Ends the row for every CRC-valid sector. A type with no case here
							// produces an empty row.
							csv.NextRecord();
						}
					}//for

					sector_count = sector_count - maxLogsInBuffer;
					// Example: with count 250 and maxLogsInBuffer 100, sector_count goes 250, 150,
					// 50, then -50, so the loop makes three passes.
					start_sector = start_sector + recordsActuallyRead;
				} while (sector_count > 0);

				// Returning inside the using block still disposes and flushes the writer before
				// the caller sees the result.
				return (requestedCount);

			}//textwrite


		}
        /// <summary>
        /// Returns the zone number that follows the first "zone" in a projected system name, or an
        /// empty string. Example: "WGS 84 / UTM zone 33N" is lowercased, the characters " 33" are
        /// collected, and collection stops at 'n', giving "33".
        /// </summary>
        private string extractZoneString(string pcsName)
        {
            string tmp = pcsName.ToLower();
            if (!tmp.Contains("zone"))
            {
                return string.Empty;
            }
            int startPos = tmp.IndexOf("zone") + "zone".Length;
            string zone = string.Empty;
            // Only digits and spaces are collected. The first other character ends the scan, so a
            // hemisphere letter or a later word is dropped.
            for (int i = startPos; i < tmp.Length; i++)
            {
                char c = tmp[i];
                if (((c >= '0') && (c <= '9')) ||
                    (c == ' '))
                {
                    zone += c;
                    continue;
                }
                else
                {
                    break;
                }
            }

            // int.TryParse with default styles accepts leading and trailing spaces, so " 33"
            // passes. A run of only spaces, or digits split by a space such as " 3 3", fails and
            // yields an empty string.
            if (!int.TryParse(zone, out var zoneNo))
            {
                zone = string.Empty;
            }

            return zone.Trim();
        }
        /// <summary>
        /// Builds a lowercase datum token from a geographic system name plus an optional zone from
        /// the projected name. Example: "GCS_WGS_1984" with "WGS 84 / UTM zone 33N" becomes
        /// "gcs_wgs_1984_33".
        /// </summary>
        private string createTrlHeader(string gcsName, string pcsName = "")
        {
            string result;
            string zoneNoStr = extractZoneString(pcsName);
            if (!string.IsNullOrEmpty(zoneNoStr))
            {
                result = gcsName + "_" + zoneNoStr;
            }
            else
            {
                result = gcsName;
            }

            // Dots, hyphens, brackets and spaces all become underscores. For example, "ETRS89
            // (ITRF)" becomes "ETRS89__ITRF_".
            result = result.Replace('.', '_');
            result = result.Replace('-', '_');
            result = result.Replace('(', '_');
            result = result.Replace(')', '_');
            result = result.Replace(' ', '_');
            // A single non-overlapping pass, so two underscores become one, but three become two.
            // For example, "a ( b" becomes "a___b" and then "a__b".
            result = result.Replace("__", "_");

            // Trailing underscores left by a closing bracket are removed. "ETRS89_ITRF_" becomes
            // "ETRS89_ITRF" before lowercasing.
            result = result.TrimEnd('_');
            return result.ToLower();
        }
        /// <summary>
        /// Builds the export's coordinate header as language tag, underscore, datum token, then the
        /// literal ",m". Lat/long output always uses wgs84. A selected WKT names the datum from its
        /// coordinate system. Otherwise the UTM zone of the given point is appended. Example:
        /// language "en" with a point in UTM zone 32 and no WKT gives "en_wgs84_32,m".
        /// </summary>
        private string GetTrlHeaderText(GpsLog gpsLog, ExportOptions options)
        {
            // Reads the UI language tag from the application's main window, so this runs only
            // while a MainWindow is the current main window.
            MainWindow mainWindow = Application.Current.MainWindow as MainWindow;
            var lang = mainWindow.languages.languageTag;
            string datum;
            if (options.basic.coords_fmt == DatalogCoordsFormat.CoordsLatLong)
            {
                datum = wgsDatum;
            }
            else
            {
                if (options.basic.WKID_selected)
                {
                    if (options.basic.isGCS)
                    {
                        // When isGCS is set, the WKT must describe a geographic system, because
                        // the result of the as cast is dereferenced directly.
                        var crs = CoordinateSystemWktReader.Parse(options.basic.wkt) as GeographicCoordinateSystem;
                        datum = createTrlHeader(crs.Name);
                    }
                    else
                    {
                        var crs = CoordinateSystemWktReader.Parse(options.basic.wkt) as ProjectedCoordinateSystem;
                        // For a projected system, the datum token is built from its underlying
                        // geographic system's name, and the zone is extracted from the projected
                        // system's own name.
                        datum = createTrlHeader(crs.GeographicCoordinateSystem.Name, crs.Name);
                    }
                }
                else
                {
                    LatLngUTMConverter.UTMResult utmResult;
                    // Every format reaches the same branch: pick the datum label by language, then
                    // append the point's UTM zone number.
                    switch (options.basic.coords_fmt)
                    {
                        case DatalogCoordsFormat.CoordsLatLong:
                        case DatalogCoordsFormat.CoordsUTM:
                        case DatalogCoordsFormat.CoordsUTMshort:
                        default:
                            if (mainWindow.languages.languageTag == "de")
                                datum = etrsDatum;
                            else
                                datum = wgsDatum;
                            // The zone is always computed on WGS 84, even when the label written
                            // is etrs89.
                            LatLngUTMConverter converter = new LatLngUTMConverter("WGS 84");
                            utmResult = converter.convertLatLngToUtm(gpsLog.latitude, gpsLog.longitude);
                            datum += "_" + utmResult.ZoneNumber.ToString();
                            break;
                    }
                }
            }
            
            // The ",m" suffix is appended unchanged in every branch.
            return lang + "_" + datum + ",m";
        }
        /// <summary>
        /// Reads until buffer is full or the stream reports end of data, since one Read call may
        /// return fewer bytes than asked. If the stream ends early, the rest of the buffer stays
        /// zero. An empty buffer reads nothing.
        /// </summary>
        private static void readFully(Stream stream, byte[] buffer)
        {
            int offset = 0;
            int read;
            while (offset < buffer.Length && (read = stream.Read(buffer, offset, buffer.Length - offset)) > 0)
            {
                offset += read;
            }
        }
        /// <summary>
        /// Serializes record, posts it with the stored auth token to the survey-data URL from
        /// authResponse, and returns the SurveyDataId from the reply. It returns 0 for a non-OK
        /// status or any exception, so a real id of 0 cannot be told apart from a failure.
        /// </summary>
        private static async Task<ulong> uploadSomeData<T>(T record) where T : class
        {
            try
            {
                byte[] byteBuf = ProtobufSerializer.ProtoSerialize<T>(record);
            
                var httpRecordRequest = WebRequest.CreateHttp(authResponse.surveyData);
                httpRecordRequest.Method = "POST";
                httpRecordRequest.ContentType = "application/octet-stream";
                // ContentLength is set to the exact serialized size, matching the single Write
                // that follows.
                httpRecordRequest.ContentLength = byteBuf.Length;
                httpRecordRequest.Headers.Add(HttpRequestHeader.Authorization, authResponse.authToken);
                // The body is written and the request stream closed before GetResponseAsync, which
                // is what sends the request.
                Stream postStream = httpRecordRequest.GetRequestStream();
                postStream.Write(byteBuf, 0, byteBuf.Length);
                postStream.Close();
            
                // The using statement covers the following if statement, so the response is
                // disposed whether or not the status is OK.
                using (HttpWebResponse reply = (HttpWebResponse)await httpRecordRequest.GetResponseAsync())
                if (reply.StatusCode == HttpStatusCode.OK)
                {
                    postStream = reply.GetResponseStream();
                    // The reply buffer is sized from the Content-Length header. A reply without
                    // one reports -1, so the allocation throws, the catch below handles it and the
                    // method returns 0.
                    byte[] replyByteStream = new byte[reply.ContentLength];
                    readFully(postStream, replyByteStream);
                    SurveyDataResponse sdr = ProtobufSerializer.ProtoDeserialize<SurveyDataResponse>(replyByteStream);
                    return sdr.SurveyDataId;
                }
            }
            catch (Exception e)
            {
                // Failures are only printed to the console. Callers see 0 and get no exception.
                Console.WriteLine(e.Message);
            }

            return 0;
        }
        
        /// <summary>
        /// Creates a cloud survey from a LogDetails entry and returns the server's SurveyId, or 0
        /// on failure. The UUID joins serial, survey number, time and ticks in hex. Example: serial
        /// "SN", survey 5, surveyTimeDate 255 and ticks 0x123456789A give
        /// "SN-0005-000000FF-123456789A".
        /// </summary>
        private static async Task<ulong> createSurvey(string serialNo, LogDetails log)
        {
            try
            {
                SurveyCreate survey = new SurveyCreate();
                survey.SerialNumber = serialNo;
                survey.SenderType = RequestSenderType.RstMylocator3;
                survey.UtilityType = ConvertPb.utilityToUtilType(log.utility);
                // The cast keeps the low 16 bits, so the field is always four hex digits. For
                // example, 0x12345 becomes "2345".
                string surveyNoHex = ((UInt16)log.survey).ToString("X4");
                string surveyDateHex = log.surveyTimeDate.ToString("X8");
                // The mask keeps the low 40 bits of the tick count, which fill exactly ten hex
                // digits.
                string surveyTickHex = (log.surveyTicks & 0xFFFFFFFFFF).ToString("X10");
                survey.SurveyUuid = serialNo + "-" + surveyNoHex + "-" + surveyDateHex + "-" + surveyTickHex;
                // Created is surveyTimeDate multiplied by 1000 in ulong arithmetic. For example,
                // 255 becomes 255000.
                survey.Created = log.surveyTimeDate * 1000UL;

                byte[] byteBuf = ProtobufSerializer.ProtoSerialize<SurveyCreate>(survey);
                
                // Posts to the survey URL built by deviceAuthenticate, authorized with the stored
                // token.
                var httpSurveyRequest = WebRequest.CreateHttp(authResponse.survey);
                httpSurveyRequest.Method = "POST";
                httpSurveyRequest.ContentType = "application/octet-stream";
                httpSurveyRequest.ContentLength = byteBuf.Length;
                httpSurveyRequest.Headers.Add(HttpRequestHeader.Authorization, authResponse.authToken);
                Stream postStream = httpSurveyRequest.GetRequestStream();
                postStream.Write(byteBuf, 0, byteBuf.Length);
                postStream.Close();
            
                using (HttpWebResponse reply = (HttpWebResponse)await httpSurveyRequest.GetResponseAsync())
                if (reply.StatusCode == HttpStatusCode.OK)
                {
                    postStream = reply.GetResponseStream();
                    byte[] replyByteStream = new byte[reply.ContentLength];
                    readFully(postStream, replyByteStream);
                    SurveyCreateResponse sdr = ProtobufSerializer.ProtoDeserialize<SurveyCreateResponse>(replyByteStream);
                    // A non-OK status skips this return and falls through to 0, the same value an
                    // exception produces.
                    return sdr.SurveyId;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }

            return 0;
        }

        /// <summary>
        /// Sends the same request as the LogDetails overload, with its fields taken from a V1
        /// new-survey record.
        /// </summary>
        private static async Task<ulong> createSurvey(string serialNo, DatalogHeader header, DatalogNewSurveyRecordV1 log)
        {
            try
            {
                SurveyCreate survey = new SurveyCreate();
                survey.SerialNumber = serialNo;
                survey.SenderType = RequestSenderType.RstMylocator3;
                survey.UtilityType = ConvertPb.utilityToUtilType(log.utility);
                string surveyNoHex = ((UInt16)log.survey).ToString("X4");
                string surveyDateHex = log.surveyTimeDate.ToString("X8");
                string surveyTickHex = (log.surveyTicks & 0xFFFFFFFFFF).ToString("X10");
                survey.SurveyUuid = serialNo + "-" + surveyNoHex + "-" + surveyDateHex + "-" + surveyTickHex;
                survey.Created = log.surveyTimeDate * 1000UL;

                byte[] byteBuf = ProtobufSerializer.ProtoSerialize<SurveyCreate>(survey);
                var httpSurveyRequest = WebRequest.CreateHttp(authResponse.survey);
                httpSurveyRequest.Method = "POST";
                httpSurveyRequest.ContentType = "application/octet-stream";
                httpSurveyRequest.ContentLength = byteBuf.Length;
                httpSurveyRequest.Headers.Add(HttpRequestHeader.Authorization, authResponse.authToken);
                Stream postStream = httpSurveyRequest.GetRequestStream();
                postStream.Write(byteBuf, 0, byteBuf.Length);
                postStream.Close();

                using (HttpWebResponse reply = (HttpWebResponse)await httpSurveyRequest.GetResponseAsync())
                if (reply.StatusCode == HttpStatusCode.OK)
                {
                    postStream = reply.GetResponseStream();
                    byte[] replyByteStream = new byte[reply.ContentLength];
                    readFully(postStream, replyByteStream);
                    SurveyCreateResponse sdr = ProtobufSerializer.ProtoDeserialize<SurveyCreateResponse>(replyByteStream);
                    return sdr.SurveyId;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }

            return 0;
        }
        /// <summary>
        /// V2 new-survey overload. On top of the V1 fields it sends ticket type, ticket id, locate
        /// id and four text fields, each decoded from fixed char buffers that end at the first NUL.
        /// </summary>
        private static async Task<ulong> createSurvey(string serialNo, DatalogHeader header, DatalogNewSurveyRecordV2 log)
        {
            try
            {
                SurveyCreate survey = new SurveyCreate();
                survey.SerialNumber = serialNo;
                survey.SenderType = RequestSenderType.RstMylocator3;
                survey.UtilityType = ConvertPb.utilityToUtilType(log.utility);
                survey.TicketType = log.ticketType;
                survey.TicketId = log.ticketId;
                // ticketNumber is a fixed char buffer that may be NUL-terminated. With no NUL, the
                // whole decoded buffer is taken; two-byte characters make it shorter than 31.
                var len = Array.IndexOf(log.ticketNumber, '\0');
                if (len < 0)
                {
                    len = log.ticketNumber.Length;
                }
                survey.TicketNumber = new string(log.ticketNumber, 0, len);
                // With no NUL in employeeId, the whole buffer is taken.
                len = Array.IndexOf(log.employeeId, '\0');
                if (len < 0)
                {
                    len = log.employeeId.Length;
                }
                survey.EmployeeId = new string(log.employeeId, 0, len);
                survey.LocateId = log.locateId;
                // With no NUL in locateName, the whole buffer is taken.
                len = Array.IndexOf(log.locateName, '\0');
                if (len < 0)
                {
                    len = log.locateName.Length;
                }
                survey.LocateName = new string(log.locateName, 0, len);
                // With no NUL in customerCode, the whole buffer is taken.
                len = Array.IndexOf(log.customerCode, '\0');
                if (len < 0)
                {
                    len = log.customerCode.Length;
                }
                survey.CustomerCode = new string(log.customerCode, 0, len);
                string surveyNoHex = ((UInt16)log.survey).ToString("X4");
                string surveyDateHex = log.surveyTimeDate.ToString("X8");
                string surveyTickHex = (log.surveyTicks & 0xFFFFFFFFFF).ToString("X10");
                survey.SurveyUuid = serialNo + "-" + surveyNoHex + "-" + surveyDateHex + "-" + surveyTickHex;
                survey.Created = log.surveyTimeDate * 1000UL;

                // Serialization and posting match the other createSurvey overloads. The result is
                // the server's SurveyId, or 0.
                byte[] byteBuf = ProtobufSerializer.ProtoSerialize<SurveyCreate>(survey);
                var httpSurveyRequest = WebRequest.CreateHttp(authResponse.survey);
                httpSurveyRequest.Method = "POST";
                httpSurveyRequest.ContentType = "application/octet-stream";
                httpSurveyRequest.ContentLength = byteBuf.Length;
                httpSurveyRequest.Headers.Add(HttpRequestHeader.Authorization, authResponse.authToken);
                Stream postStream = httpSurveyRequest.GetRequestStream();
                postStream.Write(byteBuf, 0, byteBuf.Length);
                postStream.Close();

                using (HttpWebResponse reply = (HttpWebResponse)await httpSurveyRequest.GetResponseAsync())
                if (reply.StatusCode == HttpStatusCode.OK)
                {
                    postStream = reply.GetResponseStream();
                    byte[] replyByteStream = new byte[reply.ContentLength];
                    readFully(postStream, replyByteStream);
                    SurveyCreateResponse sdr = ProtobufSerializer.ProtoDeserialize<SurveyCreateResponse>(replyByteStream);
                    return sdr.SurveyId;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }

            return 0;
        }
        /// <summary>
        /// Posts the serial number, with no Authorization header, to the URL from queryDispatcher.
        /// It returns the token, the survey and survey-data URLs, and the lock state, or null on
        /// any failure.
        /// </summary>
        private static async Task<AuthResponseHelper> deviceAuthenticate(string serialNo, string url)
        {
            try
            {
                AuthRequest authRequest = new AuthRequest();
                authRequest.SerialNumber = serialNo;
                authRequest.SenderType = RequestSenderType.RstMylocator3;
                byte[] byteBuf = ProtobufSerializer.ProtoSerialize<AuthRequest>(authRequest);

                var httpAuthenticateRequest = WebRequest.CreateHttp(url);
                httpAuthenticateRequest.Method = "POST";
                httpAuthenticateRequest.ContentType = "application/octet-stream";
                httpAuthenticateRequest.ContentLength = byteBuf.Length;
                Stream postStream = httpAuthenticateRequest.GetRequestStream();
                postStream.Write(byteBuf, 0, byteBuf.Length);
                postStream.Close();
            
                using (HttpWebResponse reply = (HttpWebResponse)await httpAuthenticateRequest.GetResponseAsync())
                if (reply.StatusCode == HttpStatusCode.OK)
                {
                    postStream = reply.GetResponseStream();
                    byte[] replyByteStream = new byte[reply.ContentLength];
                    readFully(postStream, replyByteStream);
                    AuthResponse ar = ProtobufSerializer.ProtoDeserialize<AuthResponse>(replyByteStream);
                    return new AuthResponseHelper
                    {
                        authToken = ar.AuthToken,
                        survey = $"https://{ar.SurveyUrl}{ar.SurveyPath}",
                        surveyData = $"https://{ar.SurveyDataUrl}{ar.SurveyDataPath}",
                        lockStatus = ar.LocatorLock,
                        lockMessage = ar.LockedMessage
                    };
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }

            return null;
        }

        /// <summary>
        /// Asks a fixed dispatcher endpoint, by serial number, where to authenticate. It returns an
        /// https URL built from host and path, or an empty string on a non-OK reply or exception.
        /// </summary>
        private static async Task<String> queryDispatcher(string serialNo)
        {
            try
            {
                RegionRequest regionRequest = new RegionRequest();
                regionRequest.SerialNumber = serialNo;
                byte[] byteBuf = ProtobufSerializer.ProtoSerialize<RegionRequest>(regionRequest);

                var httpDispatchRequest = WebRequest.CreateHttp("https://dispatch.example/locator-pb?search");
                httpDispatchRequest.Method = "POST";
                httpDispatchRequest.ContentType = "application/octet-stream";
                httpDispatchRequest.ContentLength = byteBuf.Length;
                Stream postStream = httpDispatchRequest.GetRequestStream();
                postStream.Write(byteBuf, 0, byteBuf.Length);
                postStream.Close();
            
                using (HttpWebResponse reply = (HttpWebResponse)await httpDispatchRequest.GetResponseAsync())
                if (reply.StatusCode == HttpStatusCode.OK)
                {
                    postStream = reply.GetResponseStream();
                    byte[] replyByteStream = new byte[reply.ContentLength];
                    readFully(postStream, replyByteStream);
                    RegionResponse rr = ProtobufSerializer.ProtoDeserialize<RegionResponse>(replyByteStream);
                    return $"https://{rr.AuthenticateUrl}{rr.AuthenticatePath}";
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
            return "";
        }


        /// <summary>
        /// Two-step login: dispatcher lookup, then device authentication. authResponse is
        /// overwritten on the second step, so after a failure there it is null. It returns false if
        /// either step fails.
        /// </summary>
        async Task<bool> authenticate(string serialNo)
        {
            String authUrl = await queryDispatcher(serialNo);
            if (authUrl == "")
                return false;

            authResponse = await deviceAuthenticate(serialNo, authUrl);
            if (authResponse == null)
                return false;

            return true;
        }

        /// <summary>
        /// Re-authenticates and reports whether the server says this locator is locked. A failed
        /// authentication counts as not locked. The result is also stored on
        /// AppManager.locatorInstance in every case.
        /// </summary>
        public async Task<bool> isLocatorLocked(string serialNo)
        {
            bool isLocked = false;

            if (await authenticate(serialNo))
            {
                isLocked = (authResponse.lockStatus == Lock.LockLocked);
            }

            AppManager.locatorInstance.IsLocked = isLocked;

            return isLocked;
        }
        /// <summary>
        /// Message from the last authentication reply. It requires authResponse to be set, because
        /// a null authResponse is dereferenced directly.
        /// </summary>
        public string authLockedMessage
        {
            get { return authResponse.lockMessage; }
        }
        /// <summary>
        /// Attaches the shared gps and warnings messages to the pending message of the given kind
        /// and uploads it. It returns true whenever a known kind was handled, even if the upload
        /// returned 0. The survey-data id from uploadSomeData is discarded.
        /// </summary>
        private async Task<bool> updateProtocolBuffers(PbHeader.LogType cloudLogToEncode)
        {
            bool bufferSent = true;

            switch (cloudLogToEncode)
            {
                case PbHeader.LogType.LogVloc3LocateMk2:
                case PbHeader.LogType.LogVloc3LocateMk2Rtk:
                case PbHeader.LogType.LogVloc3LocateMk2Merged:
                    // For all three locate variants, the gps and warnings messages are assigned
                    // just before upload, so they must already hold this log's data.
                    pbLog2.gps = gps;
                    pbLog2.warnings = warnings;
                    // A feature is merged only when one exists and its Created value equals the
                    // locate's, linking a feature to the locate logged at the same time.
                    if (pbFeature != null && pbLog2.Created == pbFeature.Created)
                    {
                        pbLog2.feature = pbFeature.Feature;
                    }
                    await uploadSomeData(pbLog2);
                    break;

                case PbHeader.LogType.LogVloc3AFrame:
                    pbAFrame.Gps = gps;
                    pbAFrame.Warnings = warnings;
                    await uploadSomeData(pbAFrame);
                    break;

                case PbHeader.LogType.LogVloc3Ml:
                    pbML.Gps = gps;
                    pbML.Warnings = warnings;
                    await uploadSomeData(pbML);
                    break;

                // Self-test, delete and DFT messages are sent as they are, with no gps or warnings
                // attached.
                case PbHeader.LogType.LogVloc3SelfTest:
                    await uploadSomeData(pbSelfTest);
                    break;

                case PbHeader.LogType.LogVloc3Dm:
                    pbDM.Gps = gps;
                    pbDM.Warnings = warnings;
                    await uploadSomeData(pbDM);
                    break;

                case PbHeader.LogType.LogVloc3Delete:
                    await uploadSomeData(pbDelete);
                    break;

                case PbHeader.LogType.LogVloc3Dft:
                    await uploadSomeData(pbDft);
                    break;

                case PbHeader.LogType.LogVloc3WalkBack:
                    // Walk-back and feature messages get gps but not warnings.
                    pbWalkBack.Gps = gps;
                    await uploadSomeData(pbWalkBack);
                    break;

                case PbHeader.LogType.LogVloc3Feature:
                    pbFeature.Gps = gps;
                    await uploadSomeData(pbFeature);
                    break;

                case PbHeader.LogType.LogVloc3Change:
                    pbChange.Gps = gps;
                    pbChange.Warnings = warnings;
                    await uploadSomeData(pbChange);
                    break;

                // Unknown and unlisted kinds send nothing and return false.
                case PbHeader.LogType.LogUnknown:
                    bufferSent = false;
                    break;

                default:
                    bufferSent = false;
                    break;
            }

            return bufferSent;
        }
    }
}
