/*
 * Turns the sector buffer of a data log into typed lists, and fetches a static map image for a set
 * of logged positions. ParseDatalog pages logs into dataArray through getLogs, skips sectors whose
 * CRC fails, and groups consecutive records by header time and event count. Within a group, a
 * primary record (locate, A-frame, marker or defect mapper) fills a working log object, and the
 * GPS records after it fill that object's gpsLog. When the next group starts, updateLogBuffers
 * copies each finished working log into its list, so the found-flags and working objects are state
 * the two methods share. Self-test, warnings and DFT records go straight into their lists
 * alongside headerList; first and last binary-search log indices by header time, and
 * PeekLogDetails reads a summary of one buffered log.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

using Microsoft.Win32;

using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;



namespace dorriFen
{
	// ###########################################################
	public partial class DataLogTab : TabBase, INotifyPropertyChanged
	{
		// #########################################################
		private LogDetails PeekLogDetails(logFiles_record_e logType, int log)
		{
			LogDetails details = new LogDetails();

			// Each record class reads from dataArray at the log's sector offset, log *
			// bytesPerSector; with bytesPerSector of 512, log 3 starts at byte 1536. LOCATE_V1,
			// UNKNOWN and every type not listed return an empty LogDetails.
			switch (logType)
			{
				case logFiles_record_e.LOCATE_V3:
					details = DatalogLocateRecordV3.PeekLogDetails(dataArray, log * bytesPerSector);
					break;
				case logFiles_record_e.LOCATE_V4:
					details = DatalogLocateRecordV4.PeekLogDetails(dataArray, log * bytesPerSector);
					break;
				case logFiles_record_e.LOCATE:
					// The unsuffixed LOCATE and GPS values are read with the V5 readers, and the
					// unsuffixed WALK_BACK with the V2 reader.
					details = DatalogLocateRecordV5.PeekLogDetails(dataArray, log * bytesPerSector);
					break;

				case logFiles_record_e.SELFTEST:
					details = DatalogSelftestRecordV3.PeekLogDetails(dataArray, log * bytesPerSector);
					break;
				case logFiles_record_e.WARNINGS:
					details = DatalogWarningsRecordV4.PeekLogDetails(dataArray, log * bytesPerSector);
					break;
				case logFiles_record_e.GPS_V3:
					details = DatalogGpsRecordV3.PeekLogDetails(dataArray, log * bytesPerSector);
					break;
				case logFiles_record_e.GPS_V4:
					details = DatalogGpsRecordV4.PeekLogDetails(dataArray, log * bytesPerSector);
					break;
				case logFiles_record_e.GPS:
					details = DatalogGpsRecordV5.PeekLogDetails(dataArray, log * bytesPerSector);
					break;
				case logFiles_record_e.A_FRAME:
					details = DatalogAFrameRecordV2.PeekLogDetails(dataArray, log * bytesPerSector);
					break;
				case logFiles_record_e.MARKER:
					details = DatalogMarkerRecordV2.PeekLogDetails(dataArray, log * bytesPerSector);
					break;
				case logFiles_record_e.DEFECT_MAPPER:
					details = DatalogDmRecordV2.PeekLogDetails(dataArray, log * bytesPerSector);
					break;
				case logFiles_record_e.FEATURE:
					details = DatalogFeatureRecordV1.PeekLogDetails(dataArray, log * bytesPerSector);
					break;
				case logFiles_record_e.USE:
					details = DatalogUseRecordV1.PeekLogDetails(dataArray, log * bytesPerSector);
					break;
				case logFiles_record_e.DELETED:
					details = DatalogLogDeletedRecord.PeekLogDetails(dataArray, log * bytesPerSector);
					break;
				case logFiles_record_e.DFT:
					details = DatalogDftRecordV1.PeekLogDetails(dataArray, log * bytesPerSector);
					break;
				case logFiles_record_e.WALK_BACK_V1:
					details = DatalogWalkBackRecordV1.PeekLogDetails(dataArray, log * bytesPerSector);
					break;
				case logFiles_record_e.WALK_BACK:
					details = DatalogWalkBackRecordV2.PeekLogDetails(dataArray, log * bytesPerSector);
					break;
				case logFiles_record_e.VBAR:
					details = DatalogVBarRecordV1.PeekLogDetails(dataArray, log * bytesPerSector);
					break;

				case logFiles_record_e.LOCATE_V1:
				case logFiles_record_e.UNKNOWN:
				default:
					details = new LogDetails();
					break;
			}

			return details;
		}

		// #########################################################
		private void updateLogBuffers(ref Boolean newSurvey)
		{
			// A flush happens only when a GPS record has arrived and at least one primary log is
			// pending; otherwise the flags are left unchanged and the pending work carries into
			// the next call.
			if (newGpsLogFound == true)
			{
				if ((newLocateLogFound == true) ||
					(newAFrameLogFound == true) ||
					(newDmLogFound == true) ||
					(newMarkerLogFound == true) ||
					(newFeatureLogFound == true))
				{
					// Clearing the GPS flag means a second call before another GPS record flushes
					// nothing.
					newGpsLogFound = false;

					// A group with FEATURE records but no locate still flushes through locateLog,
					// which the FEATURE case filled.
					if (newLocateLogFound || newFeatureLogFound)
					{
						newLocateLogFound = newFeatureLogFound = false;
						// newSurveyStart is set on the working log before copying, so the stored
						// copy keeps it.
						locateLog.gpsLog.newSurveyStart = newSurvey;
						LocateLog l = locateLog.DeepCopy();
						// An Auto_Tilt_RTK event is folded into the last stored locate: that entry
						// is removed and replaced by previousLocate.Merge(locateLog), so the two
						// give one list entry. With an empty list the copy is added as it is.
						if (l.logEvent == logFiles_event_e.Auto_Tilt_RTK && locateList.Count > 0)
						{
							LocateLog previousLocate = locateList[locateList.Count - 1];
							locateList.RemoveAt(locateList.Count - 1);
							l = previousLocate.Merge(locateLog);
						}
						locateList.Add(l);
					}
					if (newAFrameLogFound)
					{
						newAFrameLogFound = false;
						aframeLog.gpsLog.newSurveyStart = newSurvey;
						// aframeLog is reused across records rather than recreated, so the list
						// stores DeepCopy's result and later records keep writing into the working
						// object.
						AFrameLog a = aframeLog.DeepCopy();
						aframeList.Add(a);
					}
					if (newMarkerLogFound)
					{
						newMarkerLogFound = false;
						markerLog.gpsLog.newSurveyStart = newSurvey;
						MarkerLog m = markerLog.DeepCopy();
						markerList.Add(m);
					}
					if (newDmLogFound)
					{
						newDmLogFound = false;
						dmLog.gpsLog.newSurveyStart = newSurvey;
						DefectMapperLog dm = dmLog.DeepCopy();
						dmList.Add(dm);
					}

					// newSurvey is a ref parameter and is cleared only after a flush, so just the
					// first flushed group after NEW_SURVEY carries newSurveyStart = true.
					newSurvey = false;
				}
			}
		}

		// #########################################################
		private void ParseDatalog(int start, int count, LogTypeItem type2extract)
		{
			// start and count are log indices; startlog advances page by page while numOfLogs
			// counts down.
			int startlog = start;
			int numOfLogs = count;
			float accDistance = 0.0f;
			float incDistance = 10.0f;
			Boolean newSurvey = true;
			// Both start at zero, so the first record with a nonzero timeDate or event count calls
			// updateLogBuffers, which flushes only what the flags already held.
			uint currentTimeDate = 0;
			uint currentEventCount = 0;


			// Reset distances
			ResetDistances(ref accDistance, ref incDistance);

			// Clear any logs first...
			dmList.Clear();
			// The lists are cleared so each call rebuilds them for one LogTypeItem; the
			// found-flags and working logs are fields and are not reset here.
			locateList.Clear();
			aframeList.Clear();
			markerList.Clear();
			selftestList.Clear();
			warningsList.Clear();
			dftList.Clear();
			headerList.Clear();

			do
			{
				// getLogs fills dataArray from startlog and returns how many logs it read; logPtr
				// indexes that buffer, so each record sits at logPtr * bytesPerSector.
				int logsRead = getLogs(startlog, numOfLogs);
				for (int logPtr=0; logPtr< logsRead; logPtr++)
				{
					// A sector failing the CRC check is skipped entirely, so it neither starts a
					// new group nor reaches any case below.
					if (verifyCrc(logPtr) == false)
						continue;

					header = DatalogHeader.FromByteArray(dataArray, logPtr * bytesPerSector);

					// A group is a run of records sharing timeDate and event count; a change in
					// either means the previous group is complete, so its logs are flushed before
					// this record can overwrite the working objects.
					uint nextEventCount = PeekEventCount(header.type, logPtr);
					if ((currentTimeDate != header.timeDate) || (currentEventCount != nextEventCount))
					{
						currentEventCount = nextEventCount;

						currentTimeDate = header.timeDate;
						updateLogBuffers(ref newSurvey);
					}

					// Only record types relevant to type2extract are acted on; others reach a
					// default that does nothing, though the group check above has already run for
					// them.
					switch (type2extract)
					{ 
						case LogTypeItem.LOG_LOCATE:
							{
								switch (header.type)
								{
									// NEW_SURVEY marks the next flushed log as a survey start and
									// restarts the distance count.
									case logFiles_record_e.NEW_SURVEY_V1:
									case logFiles_record_e.NEW_SURVEY:
										newSurvey = true;
										ResetDistances(ref accDistance, ref incDistance);
										break;
									// Each locate record starts a fresh LocateLog and clears the
									// GPS and feature flags, so only GPS and FEATURE records after
									// it in the group attach to it.
									case logFiles_record_e.LOCATE_V1:
										newLocateLogFound = true;
										locateLog = new LocateLog();
										newGpsLogFound = newFeatureLogFound = false;
										LocateRecordV1 = DatalogLocateRecordV1.FromByteArray(dataArray, logPtr * bytesPerSector);
										DatalogLocateRecordV1.MakeOutputLog(ref locateLog, LocateRecordV1, header, timeIsUTC);
										locateLog.featureLog.clear();
										break;
									case logFiles_record_e.LOCATE_V2:
										newLocateLogFound = true;
										locateLog = new LocateLog();
										newGpsLogFound = newFeatureLogFound = false;
										LocateRecordV2 = DatalogLocateRecordV2.FromByteArray(dataArray, logPtr * bytesPerSector);
										DatalogLocateRecordV2.MakeOutputLog(ref locateLog, LocateRecordV2, header, timeIsUTC);
										locateLog.featureLog.clear();
										break;
									case logFiles_record_e.LOCATE_V3:
										newLocateLogFound = true;
										locateLog = new LocateLog();
										newGpsLogFound = newFeatureLogFound = false;
										LocateRecordV3 = DatalogLocateRecordV3.FromByteArray(dataArray, logPtr * bytesPerSector);
										DatalogLocateRecordV3.MakeOutputLog(ref locateLog, LocateRecordV3, header, timeIsUTC);
										// Each locate adds incDistance, e.g. starting from 0 with
										// a step of 10 it gives 10, 20, 30. NEW_SURVEY calls
										// ResetDistances to restart the count. Earlier locate
										// versions have no distance.
										accDistance += incDistance;
										locateLog.gpsLog.accDistance = accDistance;
										locateLog.gpsLog.incDistance = incDistance;
										locateLog.featureLog.clear();
										break;
									case logFiles_record_e.LOCATE_V4:
										newLocateLogFound = true;
										locateLog = new LocateLog();
										newGpsLogFound = newFeatureLogFound = false;
										LocateRecordV4 = DatalogLocateRecordV4.FromByteArray(dataArray, logPtr * bytesPerSector);
										DatalogLocateRecordV4.MakeOutputLog(ref locateLog, LocateRecordV4, header, timeIsUTC);
										accDistance += incDistance;
										locateLog.gpsLog.accDistance = accDistance;
										locateLog.gpsLog.incDistance = incDistance;
										locateLog.featureLog.clear();
										break;
									case logFiles_record_e.LOCATE:
										newLocateLogFound = true;
										locateLog = new LocateLog();
										newGpsLogFound = newFeatureLogFound = false;
										LocateRecordV5 = DatalogLocateRecordV5.FromByteArray(dataArray, logPtr * bytesPerSector);
										DatalogLocateRecordV5.MakeOutputLog(ref locateLog, LocateRecordV5, header, timeIsUTC);
										accDistance += incDistance;
										locateLog.gpsLog.accDistance = accDistance;
										locateLog.gpsLog.incDistance = incDistance;
										locateLog.featureLog.clear();
										break;
									case logFiles_record_e.GPS_V1:
										newGpsLogFound = true;
										// GPS records write into the current locateLog's gpsLog in
										// place; the flag lets updateLogBuffers flush it at the
										// next group boundary.
										ExtractGpsV1Data(ref locateLog.gpsLog, logPtr);
										break;
									case logFiles_record_e.GPS_V2:
										newGpsLogFound = true;
										ExtractGpsV2Data(ref locateLog.gpsLog, logPtr);
										break;
									case logFiles_record_e.GPS_V3:
										newGpsLogFound = true;
										ExtractGpsV3Data(ref locateLog.gpsLog, logPtr);
										break;
									case logFiles_record_e.GPS_V4:
										newGpsLogFound = true;
										ExtractGpsV4Data(ref locateLog.gpsLog, logPtr);
										break;
									case logFiles_record_e.GPS:
										newGpsLogFound = true;
										ExtractGpsV5Data(ref locateLog.gpsLog, logPtr);
										break;
									case logFiles_record_e.FEATURE:
										// Only the first FEATURE record of a group creates the
										// FeatureLog; later ones are added through MakeOutputLog.
										// Without a locate in the group, a LocateLog with
										// locateValid false is created just to carry the features.
										if (newFeatureLogFound == false)
										{
											newFeatureLogFound = true;
											if (newLocateLogFound == false)
											{
												locateLog = new LocateLog();
												locateLog.locateValid = false;
											}
											locateLog.featureLog = new FeatureLog();
										}
										FeatureRecordV1 = DatalogFeatureRecordV1.FromByteArray(dataArray, logPtr * bytesPerSector);
										// newLocateLogFound is passed on so MakeOutputLog knows
										// whether a locate record began this group.
										DatalogFeatureRecordV1.MakeOutputLog(ref locateLog, FeatureRecordV1, header, timeIsUTC, newLocateLogFound);
										break;
									case logFiles_record_e.VBAR:
									case logFiles_record_e.SURVEY_STATS:
									case logFiles_record_e.WALK_BACK:
									default:
										break;
								}
							}
							break;
						case LogTypeItem.LOG_A_FRAME:
							{
								switch (header.type)
								{
									case logFiles_record_e.NEW_SURVEY_V1:
									case logFiles_record_e.NEW_SURVEY:
										newSurvey = true;
										ResetDistances(ref accDistance, ref incDistance);
										break;
									// A_FRAME_V1 overwrites the reused aframeLog but does not
									// advance accDistance; only the unsuffixed A_FRAME does.
									case logFiles_record_e.A_FRAME_V1:
										newAFrameLogFound = true;
										newGpsLogFound = false;
										AFrameRecordV1 = DatalogAFrameRecordV1.FromByteArray(dataArray, logPtr * bytesPerSector);
										aframeLog.logRefNumber = header.logNumber;
										aframeLog.logCount = AFrameRecordV1.userLogEventCount;
										aframeLog.signaldBuV = AFrameRecordV1.dBuV;
										aframeLog.direction = AFrameRecordV1.direction;
										aframeLog.frequencyHz = AFrameRecordV1.frequencyHz;
										aframeLog.locatorDateTime = header.GetHeaderDateTime(timeIsUTC);
										break;
									case logFiles_record_e.A_FRAME:
										newAFrameLogFound = true;
										newGpsLogFound = false;
										AFrameRecordV2 = DatalogAFrameRecordV2.FromByteArray(dataArray, logPtr * bytesPerSector);
										aframeLog.logRefNumber = header.logNumber;
										aframeLog.logCount = AFrameRecordV2.userLogEventCount;
										aframeLog.signaldBuV = AFrameRecordV2.dBuV;
										aframeLog.direction = AFrameRecordV2.direction;
										aframeLog.frequencyHz = AFrameRecordV2.frequencyHz;
										aframeLog.locatorDateTime = header.GetHeaderDateTime(timeIsUTC);
										accDistance += incDistance;
										aframeLog.gpsLog.accDistance = accDistance;
										aframeLog.gpsLog.incDistance = incDistance;
										break;
									// DELETED removes from aframeList the first stored A-frame
									// whose time and log number both match; only entries already
									// flushed can be found, and the break limits it to one
									// removal.
									case logFiles_record_e.DELETED:
										LogDeletedRecordV1 = DatalogLogDeletedRecord.FromByteArray(dataArray, logPtr * bytesPerSector);
										if (LogDeletedRecordV1.deletedType == logFiles_record_e.A_FRAME)
										{
											for (int delRecords = 0; delRecords < aframeList.Count; delRecords++)
											{
												// deletedTimeDate is seconds since 1970-01-01, as a
												// header's timeDate. It is decoded as locatorDateTime
												// was, by GetHeaderDateTime in the chosen zone (UTC or
												// local), so the two compare on the same clock.
												DateTime deletedTime = new DatalogHeader { timeDate = LogDeletedRecordV1.deletedTimeDate }.GetHeaderDateTime(timeIsUTC);
												if ((deletedTime == aframeList[delRecords].locatorDateTime) &&
													(LogDeletedRecordV1.deletedLogNumber == aframeList[delRecords].logRefNumber))
												{
													aframeList.RemoveAt(delRecords);
													break;
												}
											}
										}
										break;
									// GPS_V1 is ignored for A-frames and sets no flag, unlike in
									// the locate branch.
									case logFiles_record_e.GPS_V1:
										break;
									case logFiles_record_e.GPS_V2:
										newGpsLogFound = true;
										ExtractGpsV2Data(ref aframeLog.gpsLog, logPtr);
										break;
									case logFiles_record_e.GPS_V3:
										newGpsLogFound = true;
										ExtractGpsV3Data(ref aframeLog.gpsLog, logPtr);
										break;
									case logFiles_record_e.GPS_V4:
										newGpsLogFound = true;
										ExtractGpsV4Data(ref aframeLog.gpsLog, logPtr);
										break;
									case logFiles_record_e.GPS:
										newGpsLogFound = true;
										ExtractGpsV5Data(ref aframeLog.gpsLog, logPtr);
										break;
									case logFiles_record_e.WARNINGS_V1:
									case logFiles_record_e.WARNINGS_V2:
									case logFiles_record_e.LOCATE_V1:
									case logFiles_record_e.LOCATE_V2:
									case logFiles_record_e.SELFTEST_V1:
									case logFiles_record_e.SELFTEST_V2:
									case logFiles_record_e.MARKER_V1:
									case logFiles_record_e.DEFECT_MAPPER_V1:
									case logFiles_record_e.VBAR:
									case logFiles_record_e.SURVEY_STATS:
									case logFiles_record_e.WALK_BACK:
									default:
										break;
								}
							}
							break;
						case LogTypeItem.LOG_MARKER:
							{
								switch (header.type)
								{
									case logFiles_record_e.NEW_SURVEY_V1:
									case logFiles_record_e.NEW_SURVEY:
										newSurvey = true;
										ResetDistances(ref accDistance, ref incDistance);
										break;
									// Marker records overwrite the reused markerLog; only the
									// unsuffixed MARKER version advances accDistance.
									case logFiles_record_e.MARKER_V1:
										newMarkerLogFound = true;
										newGpsLogFound = false;
										MarkerRecordV1 = DatalogMarkerRecordV1.FromByteArray(dataArray, logPtr * bytesPerSector);
										markerLog.logRefNumber = header.logNumber;
										markerLog.logCount = MarkerRecordV1.userLogEventCount;
										markerLog.markerDepthMetres = MarkerRecordV1.depthMetres;
										markerLog.markerMode = MarkerRecordV1.markerMode;
										markerLog.markerType = MarkerRecordV1.markerType;
										markerLog.locatorDateTime = header.GetHeaderDateTime(timeIsUTC);
										break;
									case logFiles_record_e.MARKER:
										newMarkerLogFound = true;
										newGpsLogFound = false;
										MarkerRecordV2 = DatalogMarkerRecordV2.FromByteArray(dataArray, logPtr * bytesPerSector);
										markerLog.logRefNumber = header.logNumber;
										markerLog.logCount = MarkerRecordV2.userLogEventCount;
										markerLog.markerDepthMetres = MarkerRecordV2.depthMetres;
										markerLog.markerMode = MarkerRecordV2.markerMode;
										markerLog.markerType = MarkerRecordV2.markerType;
										markerLog.locatorDateTime = header.GetHeaderDateTime(timeIsUTC);
										accDistance += incDistance;
										markerLog.gpsLog.accDistance = accDistance;
										markerLog.gpsLog.incDistance = incDistance;
										break;
									// There is no GPS_V1 case here, so V1 GPS records reach
									// default and are ignored.
									case logFiles_record_e.GPS_V2:
										newGpsLogFound = true;
										ExtractGpsV2Data(ref markerLog.gpsLog, logPtr);
										break;
									case logFiles_record_e.GPS_V3:
										newGpsLogFound = true;
										ExtractGpsV3Data(ref markerLog.gpsLog, logPtr);
										break;
									case logFiles_record_e.GPS_V4:
										newGpsLogFound = true;
										ExtractGpsV4Data(ref markerLog.gpsLog, logPtr);
										break;
									case logFiles_record_e.GPS:
										newGpsLogFound = true;
										ExtractGpsV5Data(ref markerLog.gpsLog, logPtr);
										break;
									case logFiles_record_e.LOCATE_V1:
									case logFiles_record_e.LOCATE_V2:
									case logFiles_record_e.A_FRAME_V1:
									case logFiles_record_e.DEFECT_MAPPER_V1:
									case logFiles_record_e.A_FRAME:
									case logFiles_record_e.SELFTEST_V1:
									case logFiles_record_e.WARNINGS_V1:
									case logFiles_record_e.SELFTEST_V2:
									case logFiles_record_e.WARNINGS_V2:
									case logFiles_record_e.VBAR:
									case logFiles_record_e.SURVEY_STATS:
									case logFiles_record_e.WALK_BACK:
									default:
										break;
								}
							}
							break;
						case LogTypeItem.LOG_DM:
							{
								switch (header.type)
								{
									case logFiles_record_e.NEW_SURVEY_V1:
									case logFiles_record_e.NEW_SURVEY:
										newSurvey = true;
										ResetDistances(ref accDistance, ref incDistance);
										break;
									// Defect-mapper records fill the reused dmLog field by field.
									case logFiles_record_e.DEFECT_MAPPER_V1:
										newDmLogFound = true;
										newGpsLogFound = false;
										DmRecordV1 = DatalogDmRecordV1.FromByteArray(dataArray, logPtr * bytesPerSector);
										dmLog.logRefNumber = header.logNumber;
										dmLog.logCount = DmRecordV1.userLogEventCount;
										dmLog.locateView = DmRecordV1.locateView;
 										dmLog.bargraphMode = DmRecordV1.barGraphMode;
										dmLog.depthMetres = DmRecordV1.depthMetres;
										dmLog.currentAmperes = DmRecordV1.currentAmperes;
										dmLog.direction = DmRecordV1.direction;
										dmLog.frequencyHz = DmRecordV1.frequencyHz;
										dmLog.locatorDateTime = header.GetHeaderDateTime(timeIsUTC);
										dmLog.dmDirection = DmRecordV1.dmDirection;
										dmLog.dmCurrent = DmRecordV1.dmCurrent;
										dmLog.dmFrequency = DmRecordV1.dmFrequency;
										// The defect-mapper record carries its own distances, so
										// it does not use the running accDistance counter.
										dmLog.gpsLog.accDistance = DmRecordV1.dmDistanceTotal;
										dmLog.gpsLog.incDistance = DmRecordV1.dmDistanceDelta;
										// V1 records have no pipe diameter, so it is set to zero
										// rather than left over from an earlier V2 record.
										dmLog.pipeDiameterMetres = 0.0f;
										break;
									case logFiles_record_e.DEFECT_MAPPER:
										newDmLogFound = true;
										newGpsLogFound = false;
										DmRecordV2 = DatalogDmRecordV2.FromByteArray(dataArray, logPtr * bytesPerSector);
										dmLog.logRefNumber = header.logNumber;
										dmLog.logCount = DmRecordV2.userLogEventCount;
										dmLog.locateView = DmRecordV2.locateView;
										dmLog.bargraphMode = DmRecordV2.barGraphMode;
										dmLog.depthMetres = DmRecordV2.depthMetres;
										dmLog.currentAmperes = DmRecordV2.currentAmperes;
										dmLog.direction = DmRecordV2.direction;
										dmLog.frequencyHz = DmRecordV2.frequencyHz;
										dmLog.locatorDateTime = header.GetHeaderDateTime(timeIsUTC);
										dmLog.dmDirection = DmRecordV2.dmDirection;
										dmLog.dmCurrent = DmRecordV2.dmCurrent;
										dmLog.dmFrequency = DmRecordV2.dmFrequency;
										dmLog.gpsLog.accDistance = DmRecordV2.dmDistanceTotal;
										dmLog.gpsLog.incDistance = DmRecordV2.dmDistanceDelta;
										dmLog.pipeDiameterMetres = DmRecordV2.pipeDiameterMetres;
										break;
									// Same deletion rule as for A-frames, applied to dmList.
									case logFiles_record_e.DELETED:
										LogDeletedRecordV1 = DatalogLogDeletedRecord.FromByteArray(dataArray, logPtr * bytesPerSector);
										if (LogDeletedRecordV1.deletedType == logFiles_record_e.DEFECT_MAPPER)
										{
											for (int delRecords = 0; delRecords < dmList.Count; delRecords++)
											{
												DateTime deletedTime = new DatalogHeader { timeDate = LogDeletedRecordV1.deletedTimeDate }.GetHeaderDateTime(timeIsUTC);
												if ((deletedTime == dmList[delRecords].locatorDateTime) &&
													(LogDeletedRecordV1.deletedLogNumber == dmList[delRecords].logRefNumber))
												{
													dmList.RemoveAt(delRecords);
													break;
												}
											}
										}
										break;
									case logFiles_record_e.GPS_V2:
										newGpsLogFound = true;
										ExtractGpsV2Data(ref dmLog.gpsLog, logPtr);
										break;
									case logFiles_record_e.GPS_V3:
										newGpsLogFound = true;
										ExtractGpsV3Data(ref dmLog.gpsLog, logPtr);
										break;
									case logFiles_record_e.GPS_V4:
										newGpsLogFound = true;
										ExtractGpsV4Data(ref dmLog.gpsLog, logPtr);
										break;
									case logFiles_record_e.GPS:
										newGpsLogFound = true;
										ExtractGpsV5Data(ref dmLog.gpsLog, logPtr);
										break;

									case logFiles_record_e.LOCATE_V1:
									case logFiles_record_e.LOCATE_V2:
									case logFiles_record_e.A_FRAME_V1:
									case logFiles_record_e.MARKER_V1:
									case logFiles_record_e.A_FRAME:
									case logFiles_record_e.SELFTEST_V1:
									case logFiles_record_e.WARNINGS_V1:
									case logFiles_record_e.SELFTEST_V2:
									case logFiles_record_e.WARNINGS_V2:
									case logFiles_record_e.VBAR:
									case logFiles_record_e.SURVEY_STATS:
									case logFiles_record_e.WALK_BACK:
									default:
										break;
								}
							}
							break;
						case LogTypeItem.LOG_SELFTEST:
							{
								switch (header.type)
								{
									case logFiles_record_e.NEW_SURVEY_V1:
									case logFiles_record_e.NEW_SURVEY:
										newSurvey = true;
										ResetDistances(ref accDistance, ref incDistance);
										break;
									// Self-test records of every version are converted to the V3
									// type so selftestList holds one type; each add is paired with
									// headerList.Add, so headerList[i] is the header of
									// selftestList[i].
									case logFiles_record_e.SELFTEST_V1:
										headerList.Add(header);
										SelftestRecordV1 = DatalogSelftestRecordV1.FromByteArray(dataArray, logPtr * bytesPerSector);
										SelftestRecordV3 = DatalogSelftestRecordV3.FromV1(SelftestRecordV1);
										selftestList.Add(SelftestRecordV3);
										break;
									case logFiles_record_e.SELFTEST_V2:
										headerList.Add(header);
										SelftestRecordV2 = DatalogSelftestRecordV2.FromByteArray(dataArray, logPtr * bytesPerSector);
										SelftestRecordV3 = DatalogSelftestRecordV3.FromV2(SelftestRecordV2);
										selftestList.Add(SelftestRecordV3);
										break;
									case logFiles_record_e.SELFTEST:
										headerList.Add(header);
										SelftestRecordV3 = DatalogSelftestRecordV3.FromByteArray(dataArray, logPtr * bytesPerSector);
										selftestList.Add(SelftestRecordV3);
										break;
									case logFiles_record_e.LOCATE_V1:
									case logFiles_record_e.VBAR:
									case logFiles_record_e.SURVEY_STATS:
									case logFiles_record_e.WALK_BACK:
									default:
										break;
								}
							}
							break;
						case LogTypeItem.LOG_WARNINGS:
							{
								switch (header.type)
								{
									case logFiles_record_e.NEW_SURVEY_V1:
									case logFiles_record_e.NEW_SURVEY:
										newSurvey = true;
										ResetDistances(ref accDistance, ref incDistance);
										break;
									// Warnings versions 1 to 3 are converted to V4 for the same
									// reason, and headerList stays index-aligned with
									// warningsList.
									case logFiles_record_e.WARNINGS_V1:
										headerList.Add(header);
										WarningsRecordV1 = DatalogWarningsRecordV1.FromByteArray(dataArray, logPtr * bytesPerSector);
										WarningsRecordV4 = DatalogWarningsRecordV4.FromV1(WarningsRecordV1);
										warningsList.Add(WarningsRecordV4);
										break;
									case logFiles_record_e.WARNINGS_V2:
										headerList.Add(header);
										WarningsRecordV2 = DatalogWarningsRecordV2.FromByteArray(dataArray, logPtr * bytesPerSector);
										WarningsRecordV4 = DatalogWarningsRecordV4.FromV2(WarningsRecordV2);
										warningsList.Add(WarningsRecordV4);
										break;
									case logFiles_record_e.WARNINGS_V3:
										headerList.Add(header);
										WarningsRecordV3 = DatalogWarningsRecordV3.FromByteArray(dataArray, logPtr * bytesPerSector);
										WarningsRecordV4 = DatalogWarningsRecordV4.FromV3(WarningsRecordV3);
										warningsList.Add(WarningsRecordV4);
										break;
									case logFiles_record_e.WARNINGS:
										headerList.Add(header);
										WarningsRecordV4 = DatalogWarningsRecordV4.FromByteArray(dataArray, logPtr * bytesPerSector);
										warningsList.Add(WarningsRecordV4);
										break;
									case logFiles_record_e.LOCATE_V1:
									case logFiles_record_e.VBAR:
									case logFiles_record_e.SURVEY_STATS:
									case logFiles_record_e.WALK_BACK:
									default:
										break;
								}
							}
							break;
						case LogTypeItem.LOG_DFT:
							{
								switch (header.type)
								{
									case logFiles_record_e.NEW_SURVEY_V1:
									case logFiles_record_e.NEW_SURVEY:
										newSurvey = true;
										ResetDistances(ref accDistance, ref incDistance);
										break;
									// DFT records have one version and are stored as read, again
									// with their header.
									case logFiles_record_e.DFT:
										headerList.Add(header);
										DftRecordV1 = DatalogDftRecordV1.FromByteArray(dataArray, logPtr * bytesPerSector);
										dftList.Add(DftRecordV1);
										break;
									case logFiles_record_e.LOCATE_V1:
									case logFiles_record_e.LOCATE_V2:
									case logFiles_record_e.LOCATE_V3:
									default:
										break;
								}
							}
							break;
						default:
							break;
					}
				}

				// numOfLogs drops by a full buffer each pass while startlog moves by what was
				// read. With count 250 and maxLogsInBuffer 100, numOfLogs goes 150, 50, then -50,
				// so three pages are read.
				numOfLogs -= maxLogsInBuffer;
				startlog += logsRead;
			} while (numOfLogs > 0);

			// Update any logs this has now finished
			updateLogBuffers(ref newSurvey);
		}

		// #########################################################
		private async Task<byte[]> getStaticMap(datalogMapping log)
		{
			byte[] res;

			try
			{
				// No valid position gives null; any exception below also gives null.
				if (log.validPositions==0)
				{
					return null;
				}

				String pins = "";
				// Only the first 20 entries of positionList are examined; invalid ones are
				// skipped, so fewer than 20 pins may be drawn.
				int maxPins = 20;
				for (int pos = 0; (pos < log.positionList.Count) && (pos < maxPins); pos++)
				{
					if (log.positionList[pos].valid)
					{
						// Coordinates go longitude first with seven decimals in the invariant
						// culture, so the decimal separator is always a dot and commas only
						// separate values. Each pin ends with a comma.
						String pin = String.Format("pin-s+cbb106({0},{1}),",
							log.positionList[pos].coords.Longitude.ToString("F7", CultureInfo.InvariantCulture),
							log.positionList[pos].coords.Latitude.ToString("F7", CultureInfo.InvariantCulture));
						pins += pin;
					}
				}

				// Replace the trailing comma with the path separator
				try
				{
					// The last comma is the one after the final pin, so "...(lon,lat)," becomes
					// "...(lon,lat)/" and the overlay is followed by the map area. With no pins
					// LastIndexOf returns -1, the index throws, and pins becomes empty.
					int lastComma = pins.LastIndexOf(',');
					char[] pinChars = pins.ToCharArray();
					pinChars[lastComma] = '/';
					pins = new String(pinChars);
				}
				catch
				{
					pins = "";
				}

				WebClient client = new WebClient();

				string baseMapBoxUrl = "https://api.mapbox.com/styles/v1/mapbox/streets-v11/static/";
				string mapBoxAccessToken = "?access_token=YOUR_MAPBOX_ACCESS_TOKEN";
				string mapImageSize = "/960x540";
				string mapArea;

				// A valid bounding box gives an area of [minLon,minLat,maxLon,maxLat] that the map
				// fits to the image; otherwise the map is centred on the minimum corner at zoom 15
				// with bearing 0, following the Mapbox static URL format.
				if (log.BoundingBoxValid())
				{
					mapArea = String.Format("[{0},{1},{2},{3}]",
						log.longitudeMin.ToString("F7", CultureInfo.InvariantCulture),
						log.latitudeMin.ToString("F7", CultureInfo.InvariantCulture),
						log.longitudeMax.ToString("F7", CultureInfo.InvariantCulture),
						log.latitudeMax.ToString("F7", CultureInfo.InvariantCulture));
				}
				else
				{
					mapArea = String.Format("{0},{1},15.0,0",
						log.longitudeMin.ToString("F7", CultureInfo.InvariantCulture),
						log.latitudeMin.ToString("F7", CultureInfo.InvariantCulture));
				}

				// The URL is the base, the optional pin overlay, the area, the 960x540 size, then
				// the access_token query.
				string mapUrl = baseMapBoxUrl + pins + mapArea + mapImageSize + mapBoxAccessToken;

				// A network or HTTP failure here is caught below and returns null.
				res = await client.DownloadDataTaskAsync(mapUrl);
			}
			catch (Exception)
			{
				res = null;
			}

			return res;
		}

		// #########################################################
		private int first(int low, int high, DateTime key)
		{
			// Binary search for the lowest log index in [low, high] whose header time equals key,
			// or -1 if none; it assumes header times do not decrease as the index grows.
			int val = -1;

			while (low <= high)
			{
				int mid;
				// The midpoint rounds up and cannot overflow; low 0, high 9 gives 5.
				mid = low + (high - low + 1) / 2;
				// Each probe loads one log with getLogs and then reads the header field, so the
				// search depends on header holding log mid after this call.
				getLogs(mid, 1);

				switch (DateTime.Compare(header.GetHeaderDateTime(timeIsUTC), key))
				{
					case -1:
						low = mid + 1;
						break;
					// case 0 returned + found, but as things are in log order, then make sure we have the first one.
					case 0:
						// On a match the index is kept and the search continues left. With times
						// [a,b,b,b,c] at 0..4 and key b: mid 2 matches, mid 1 matches, mid 0 is
						// less, so 1 is returned.
						val = mid;
						high = mid - 1;
						break;
					case 1:
					default:
						high = mid - 1;
						break;
				}
			}
			return val;
		}

		// #########################################################
		private int last(int low, int high, DateTime key)
		{
			// Same search as first, but it returns the highest matching index, or -1.
			int val = -1;

			while (low <= high)
			{
				int mid;

				mid = low + (high - low + 1) / 2;
				getLogs(mid, 1);

				switch (DateTime.Compare(header.GetHeaderDateTime(timeIsUTC), key))
				{
					case -1:
						low = mid + 1;
						break;
					// case 0 returned + found, but as things are in log order, then make sure we have the last one.
					case 0:
						// On a match the search continues right. With [a,b,b,b,c] and key b: mid 2
						// matches, mid 4 is greater, mid 3 matches, giving 3.
						val = mid;
						low = mid + 1;
						break;
					case 1:
					default:
						high = mid - 1;
						break;
				}
			}
			return val;
		}
	}
}
