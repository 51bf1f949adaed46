/*
 * Reads datalog sectors from the device buffer in batches, converts each record into a
 * protocol-buffer message and uploads the messages to a cloud server, grouped into surveys.
 * SaveCloudFormat authenticates, then for each batch checks each sector's CRC and header, decodes
 * the record by type and version, and builds the matching message in a class field. It sends the
 * pending message through updateProtocolBuffers whenever the header's timeDate or event changes,
 * and once more at the end. Every message is stamped with the shared surveyId field, which
 * createSurvey replaces when a NEW_SURVEY record appears. The ExtractGps helpers copy GPS records
 * of five layouts into one GpsLog, writing defaults when the fix is invalid. calcDistances then
 * builds running distances from consecutive readings.
 */
using System;
using System.Windows;
using System.Windows.Input;
using MyLocator3;

namespace dorriFen
{
    public partial class DataLogTab
    {
        #region Methods to save as Cloud format (protocol buffers)

        /// <summary>
        /// Creates a temporary survey and sends to the cloud server as protocol buffers
        /// The request is asynchronous (so needs to be called with an 'await')
        /// </summary>
        /// <param name="start"></param>
        /// <param name="count"></param>
        /// <returns></returns>
        private async System.Threading.Tasks.Task<int> SaveCloudFormat(int start, int count)
        {
            // startLog is the absolute index of the next batch to read, and logsToGet counts down
            // the logs still wanted. logsFound counts flushes that updateProtocolBuffers reports
            // as successful, and it is the value returned.
            int startLog = start;
            int logsToGet = count;
            int logsFound = 0;

            // Clear the flags of logs still waiting for their GPS record
            clearAllFlags();

            // Any DistanceUnits value not listed takes the default label, which shares the metres
            // branch. That gives 100 for metres and 10 for either kind of feet.
            int distanceScale;
            switch (DistanceUnits)
            {
                default:
                case DatalogDistanceUnits.metres:
                    distanceScale = 100;
                    break;
                case DatalogDistanceUnits.ukFeet:
                    distanceScale = 10;
                    break;
                case DatalogDistanceUnits.usFeet:
                    distanceScale = 10;
                    break;
            }
            // cloudLogToEncode names the kind of message waiting to be sent, and LogUnknown means
            // none is waiting. The message itself lives in a field such as pbLog2 or pbDM, because
            // updateProtocolBuffers receives only this type.
            PbHeader.LogType cloudLogToEncode = PbHeader.LogType.LogUnknown;
            // Starting at 0 and at an event value that matches no entry makes the first accepted
            // sector always count as a change of event. The first flush therefore runs while
            // nothing is pending.
            uint previousTimeDate = 0;
            logFiles_event_e previousEvent = (logFiles_event_e)65535;   // 65535 doesn't have a logFiles_event_e entry so is an invalid event type

            // The try covers authentication, reading and every upload. Any exception ends the
            // whole run, clears the busy UI and returns the count reached so far.
            try
            {
                // The locator serial read from the main window is used both to authenticate and
                // for every createSurvey call below.
                string serialNum = ((MainWindow)Application.Current.MainWindow).locatorSerial;
                bool authenticated = await authenticate(serialNum);

                // When authentication fails, no logs are read, a warning is shown and 0 is
                // returned.
                if (authenticated)
                {
                    // These are declared outside the loop so they persist across batches.
                    // logDetails is only used for the temporary survey.
                    bool newSurveyNeeded;
                    LogDetails logDetails;
                    // As a do-while, at least one batch is read even when count is 0 or negative.
                    do
                    {
                        // getLogs fills dataArray with up to one buffer of sectors starting at
                        // startLog and returns how many it read. Sector i of the batch starts at
                        // byte i * bytesPerSector, which every FromByteArray call below relies on.
                        int LogsRead = getLogs(startLog, logsToGet);
                        ((MainWindow)Application.Current.MainWindow).PanelLoading = true;
                        ((MainWindow)Application.Current.MainWindow).progBar.IsIndeterminate = true;
                        // The wait cursor and indeterminate progress bar are set for each batch
                        // and cleared at the end of it. An exception clears them in the catch
                        // block instead.
                        Mouse.OverrideCursor = Cursors.Wait;

                        for (int log = 0; log < LogsRead; log++)
                        {
                            // A sector that fails its CRC is skipped completely, so it changes
                            // neither the survey grouping nor the pending message.
                            if (verifyCrc(log) == false)
                                continue;

                            // The header is stored in a class field because each MakePBLog and
                            // createSurvey call in the switch below is passed it along with the
                            // record.
                            header = DatalogHeader.FromByteArray(this.dataArray, log * bytesPerSector);

                            // is this log to be shared (uploaded to the server)?
                            if (header.dontSendToCloud)
                                continue;

                            // A surveyId of 0 means no survey exists yet. The first shareable
                            // sector then creates a temporary survey from its peeked details, so
                            // records before any NEW_SURVEY record still get an id. This method
                            // never resets surveyId, so a nonzero value already in the field skips
                            // this step.
                            if (surveyId == 0)
                            {
                                logDetails = PeekLogDetails(header.type, log);

                                //create a temporary survey
                                surveyId = await createSurvey(serialNum, logDetails);
                            }

                            // The flag is cleared for every sector and set by either of the two
                            // change checks below.
                            newSurveyNeeded = false;

                            // Sectors are grouped by header timeDate. For timeDates 100, 100, 205,
                            // only the third sector triggers a flush, besides the first sector of
                            // the run.
                            if (previousTimeDate != header.timeDate)
                            {
                                //Group all datalog entries into surveys by their timedate
                                previousTimeDate = header.timeDate;

                                //If time date are not the same, then start a new survey on the server with a new surveyId
                                newSurveyNeeded = true;
                            }

                            // The event is peeked from the sector before the switch decodes it. An
                            // event change forces a flush even when timeDate is unchanged.
                            logFiles_event_e thisEvent = PeekLogEvent(header.type, log);
                            if (previousEvent != thisEvent)
                            {
                                //If event are not the same, then start a new survey on the server with a new surveyId
                                previousEvent = thisEvent;
                                newSurveyNeeded = true;
                            }

                            // The flush happens before the switch so the pending message is sent
                            // with its existing contents before this sector overwrites the pb
                            // fields. Resetting the type afterwards stops the same message being
                            // sent twice.
                            if (newSurveyNeeded)
                            {
                                //Before making a new survey, encode any outstanding data
                                if (await updateProtocolBuffers(cloudLogToEncode))
                                    logsFound++;

                                //and make a new survey
                                cloudLogToEncode = PbHeader.LogType.LogUnknown;
                            }

                            // Each case parses the sector with its version-specific layout and,
                            // for most types, builds the message and marks its type as pending.
                            // Copying surveyId into the message ties it to whichever survey is
                            // current at this sector.
                            switch (header.type)
                            {
                                // Survey records send nothing themselves. They replace surveyId
                                // with a real survey built from the header and record, so every
                                // later message carries the new id.
                                case logFiles_record_e.NEW_SURVEY_V1:
                                    //create a real survey
                                    NewSurveyRecordV1 = DatalogNewSurveyRecordV1.FromByteArray(this.dataArray, log * bytesPerSector);
                                    surveyId = await createSurvey(serialNum, header, NewSurveyRecordV1);
                                    break;
                                // Same as the V1 case, but using the V2 record layout and its
                                // createSurvey overload.
                                case logFiles_record_e.NEW_SURVEY:
                                    //create a real survey
                                    NewSurveyRecordV2 = DatalogNewSurveyRecordV2.FromByteArray(this.dataArray, log * bytesPerSector);
                                    surveyId = await createSurvey(serialNum, header, NewSurveyRecordV2);
                                    break;
                                // A USE record becomes a change message.
                                case logFiles_record_e.USE:
                                    UseRecordV1 = DatalogUseRecordV1.FromByteArray(this.dataArray, log * bytesPerSector);
                                    pbChange = DatalogUseRecordV1.MakePBLog(UseRecordV1, header);
                                    cloudLogToEncode = PbHeader.LogType.LogVloc3Change;
                                    pbChange.SurveyId = surveyId;
                                    break;
                                // LOCATE_V1 and LOCATE_V2 always produce the LocateMk2 type.
                                case logFiles_record_e.LOCATE_V1:
                                    LocateRecordV1 = DatalogLocateRecordV1.FromByteArray(this.dataArray, log * bytesPerSector);
                                    pbLog2 = DatalogLocateRecordV1.MakePBLog(LocateRecordV1, header);
                                    cloudLogToEncode = PbHeader.LogType.LogVloc3LocateMk2;
                                    pbLog2.SurveyId = surveyId;
                                    break;
                                case logFiles_record_e.LOCATE_V2:
                                    LocateRecordV2 = DatalogLocateRecordV2.FromByteArray(this.dataArray, log * bytesPerSector);
                                    pbLog2 = DatalogLocateRecordV2.MakePBLog(LocateRecordV2, header);
                                    cloudLogToEncode = PbHeader.LogType.LogVloc3LocateMk2;
                                    pbLog2.SurveyId = surveyId;
                                    break;
                                // From LOCATE_V3 onward the pending type is read back from the
                                // built message. This lets MakePBLog decide the kind of locate log
                                // for each record.
                                case logFiles_record_e.LOCATE_V3:
                                    LocateRecordV3 = DatalogLocateRecordV3.FromByteArray(this.dataArray, log * bytesPerSector);
                                    pbLog2 = DatalogLocateRecordV3.MakePBLog(LocateRecordV3, header);
                                    cloudLogToEncode = pbLog2.LogType;
                                    pbLog2.SurveyId = surveyId;
                                    break;
                                case logFiles_record_e.LOCATE_V4:
                                    LocateRecordV4 = DatalogLocateRecordV4.FromByteArray(this.dataArray, log * bytesPerSector);
                                    pbLog2 = DatalogLocateRecordV4.MakePBLog(LocateRecordV4, header);
                                    cloudLogToEncode = pbLog2.LogType;
                                    pbLog2.SurveyId = surveyId;
                                    break;
                                case logFiles_record_e.LOCATE:
                                    LocateRecordV5 = DatalogLocateRecordV5.FromByteArray(this.dataArray, log * bytesPerSector);
                                    pbLog2 = DatalogLocateRecordV5.MakePBLog(LocateRecordV5, header);
                                    cloudLogToEncode = pbLog2.LogType;
                                    pbLog2.SurveyId = surveyId;
                                    break;
                                // Both A-frame record versions produce the same A-frame message
                                // type and share the pbAFrame field.
                                case logFiles_record_e.A_FRAME_V1:
                                    AFrameRecordV1 = DatalogAFrameRecordV1.FromByteArray(this.dataArray, log * bytesPerSector);
                                    pbAFrame = DatalogAFrameRecordV1.MakePBLog(AFrameRecordV1, header);
                                    cloudLogToEncode = PbHeader.LogType.LogVloc3AFrame;
                                    pbAFrame.SurveyId = surveyId;
                                    break;
                                case logFiles_record_e.A_FRAME:
                                    AFrameRecordV2 = DatalogAFrameRecordV2.FromByteArray(this.dataArray, log * bytesPerSector);
                                    pbAFrame = DatalogAFrameRecordV2.MakePBLog(AFrameRecordV2, header);
                                    cloudLogToEncode = PbHeader.LogType.LogVloc3AFrame;
                                    pbAFrame.SurveyId = surveyId;
                                    break;
                                // Both marker versions build into pbML with the same log type.
                                case logFiles_record_e.MARKER_V1:
                                    MarkerRecordV1 = DatalogMarkerRecordV1.FromByteArray(this.dataArray, log * bytesPerSector);
                                    pbML = DatalogMarkerRecordV1.MakePBLog(MarkerRecordV1, header);
                                    cloudLogToEncode = PbHeader.LogType.LogVloc3Ml;
                                    pbML.SurveyId = surveyId;
                                    break;
                                case logFiles_record_e.MARKER:
                                    MarkerRecordV2 = DatalogMarkerRecordV2.FromByteArray(this.dataArray, log * bytesPerSector);
                                    pbML = DatalogMarkerRecordV2.MakePBLog(MarkerRecordV2, header);
                                    cloudLogToEncode = PbHeader.LogType.LogVloc3Ml;
                                    pbML.SurveyId = surveyId;
                                    break;
                                // Both defect-mapper versions build into pbDM.
                                case logFiles_record_e.DEFECT_MAPPER_V1:
                                    DmRecordV1 = DatalogDmRecordV1.FromByteArray(this.dataArray, log * bytesPerSector);
                                    pbDM = DatalogDmRecordV1.MakePBLog(DmRecordV1, header);
                                    cloudLogToEncode = PbHeader.LogType.LogVloc3Dm;
                                    pbDM.SurveyId = surveyId;
                                    break;
                                case logFiles_record_e.DEFECT_MAPPER:
                                    DmRecordV2 = DatalogDmRecordV2.FromByteArray(this.dataArray, log * bytesPerSector);
                                    pbDM = DatalogDmRecordV2.MakePBLog(DmRecordV2, header);
                                    cloudLogToEncode = PbHeader.LogType.LogVloc3Dm;
                                    pbDM.SurveyId = surveyId;

                                    break;
                                // All three self-test versions build into pbSelfTest with one
                                // shared log type.
                                case logFiles_record_e.SELFTEST_V1:
                                    SelftestRecordV1 = DatalogSelftestRecordV1.FromByteArray(this.dataArray, log * bytesPerSector);
                                    pbSelfTest = DatalogSelftestRecordV1.MakePBLog(SelftestRecordV1, header);
                                    cloudLogToEncode = PbHeader.LogType.LogVloc3SelfTest;
                                    pbSelfTest.SurveyId = surveyId;
                                    break;
                                case logFiles_record_e.SELFTEST_V2:
                                    SelftestRecordV2 = DatalogSelftestRecordV2.FromByteArray(this.dataArray, log * bytesPerSector);
                                    pbSelfTest = DatalogSelftestRecordV2.MakePBLog(SelftestRecordV2, header);
                                    cloudLogToEncode = PbHeader.LogType.LogVloc3SelfTest;
                                    pbSelfTest.SurveyId = surveyId;
                                    break;
                                case logFiles_record_e.SELFTEST:
                                    SelftestRecordV3 = DatalogSelftestRecordV3.FromByteArray(this.dataArray, log * bytesPerSector);
                                    pbSelfTest = DatalogSelftestRecordV3.MakePBLog(SelftestRecordV3, header);
                                    cloudLogToEncode = PbHeader.LogType.LogVloc3SelfTest;
                                    pbSelfTest.SurveyId = surveyId;
                                    break;
                                // GPS records fill the gps field only. They do not set a pending
                                // type or a SurveyId, so whatever message is already pending stays
                                // pending.
                                case logFiles_record_e.GPS_V1:
                                    GpsRecordV1 = DatalogGpsRecordV1.FromByteArray(this.dataArray, log * bytesPerSector);
                                    gps = DatalogGpsRecordV1.MakePBLog(GpsRecordV1, header);
                                    // Want to keep this data but also encode other pending protocol buffer data
                                    break;
                                case logFiles_record_e.GPS_V2:
                                    GpsRecordV2 = DatalogGpsRecordV2.FromByteArray(this.dataArray, log * bytesPerSector);
                                    gps = DatalogGpsRecordV2.MakePBLog(GpsRecordV2, header);
                                    break;
                                case logFiles_record_e.GPS_V3:
                                    GpsRecordV3 = DatalogGpsRecordV3.FromByteArray(this.dataArray, log * bytesPerSector);
                                    gps = DatalogGpsRecordV3.MakePBLog(GpsRecordV3, header);
                                    break;
                                case logFiles_record_e.GPS_V4:
                                    GpsRecordV4 = DatalogGpsRecordV4.FromByteArray(this.dataArray, log * bytesPerSector);
                                    gps = DatalogGpsRecordV4.MakePBLog(GpsRecordV4, header);
                                    break;
                                case logFiles_record_e.GPS:
                                    GpsRecordV5 = DatalogGpsRecordV5.FromByteArray(this.dataArray, log * bytesPerSector);
                                    gps = DatalogGpsRecordV5.MakePBLog(GpsRecordV5, header);
                                    break;
                                // Warnings records, like GPS records, only refresh the warnings
                                // field and leave the pending message untouched.
                                case logFiles_record_e.WARNINGS_V1:
                                    WarningsRecordV1 = DatalogWarningsRecordV1.FromByteArray(this.dataArray, log * bytesPerSector);
                                    warnings = DatalogWarningsRecordV1.MakePBLog(WarningsRecordV1, header);
                                    break;
                                case logFiles_record_e.WARNINGS_V2:
                                    WarningsRecordV2 = DatalogWarningsRecordV2.FromByteArray(this.dataArray, log * bytesPerSector);
                                    warnings = DatalogWarningsRecordV2.MakePBLog(WarningsRecordV2, header);
                                    break;
                                case logFiles_record_e.WARNINGS_V3:
                                    WarningsRecordV3 = DatalogWarningsRecordV3.FromByteArray(this.dataArray, log * bytesPerSector);
                                    warnings = DatalogWarningsRecordV3.MakePBLog(WarningsRecordV3, header);
                                    break;
                                case logFiles_record_e.WARNINGS:
                                    WarningsRecordV4 = DatalogWarningsRecordV4.FromByteArray(this.dataArray, log * bytesPerSector);
                                    warnings = DatalogWarningsRecordV4.MakePBLog(WarningsRecordV4, header);
                                    break;
                                // A deleted-log record becomes its own delete message with the
                                // current surveyId.
                                case logFiles_record_e.DELETED:
                                    LogDeletedRecordV1 = DatalogLogDeletedRecord.FromByteArray(this.dataArray, log * bytesPerSector);
                                    pbDelete = DatalogLogDeletedRecord.MakePBLog(LogDeletedRecordV1, header);
                                    cloudLogToEncode = PbHeader.LogType.LogVloc3Delete;
                                    pbDelete.SurveyId = surveyId;
                                    break;
                                // One DFT line segment spans several sectors. The sector numbered
                                // 0 starts a fresh pbDft and marks it pending, and each later
                                // sector is merged into the same message by reference.
                                case logFiles_record_e.DFT:
                                    DftRecordV1 = DatalogDftRecordV1.FromByteArray(this.dataArray, log * bytesPerSector);
                                    // Check whether this is the first log in a line segment. If so, a new protocol buffer must be used.
                                    if (DftRecordV1.thisLogNumber == 0)
                                    {
                                        pbDft = DatalogDftRecordV1.MakePBLog(DftRecordV1, header);
                                        cloudLogToEncode = PbHeader.LogType.LogVloc3Dft;
                                        pbDft.SurveyId = surveyId;
                                    }
                                    else
                                    {
                                        DatalogDftRecordV1.JoinPBLog(DftRecordV1, header, ref pbDft);
                                    }
                                    break;
                                // Both walk-back versions build into pbWalkBack.
                                case logFiles_record_e.WALK_BACK_V1:
                                    WalkBackRecordV1 = DatalogWalkBackRecordV1.FromByteArray(this.dataArray, log * bytesPerSector);
                                    pbWalkBack = DatalogWalkBackRecordV1.MakePBLog(WalkBackRecordV1, header);
                                    cloudLogToEncode = PbHeader.LogType.LogVloc3WalkBack;
                                    pbWalkBack.SurveyId = surveyId;
                                    break;
                                case logFiles_record_e.WALK_BACK:
                                    WalkBackRecordV2 = DatalogWalkBackRecordV2.FromByteArray(this.dataArray, log * bytesPerSector);
                                    pbWalkBack = DatalogWalkBackRecordV2.MakePBLog(WalkBackRecordV2, header);
                                    cloudLogToEncode = PbHeader.LogType.LogVloc3WalkBack;
                                    pbWalkBack.SurveyId = surveyId;
                                    break;
                                // Feature segments also span sectors, with the sector numbered 0
                                // starting a new message.
                                case logFiles_record_e.FEATURE:
                                    FeatureRecordV1 = DatalogFeatureRecordV1.FromByteArray(this.dataArray, log * bytesPerSector);
                                    // Check whether this is the first log in a line segment. If so, a new protocol buffer must be used.
                                    if (FeatureRecordV1.thisLogNumber == 0)
                                    {
                                        pbFeature = DatalogFeatureRecordV1.MakePBLog(FeatureRecordV1, header);
                                        // A new feature message claims the pending slot only when
                                        // nothing else is pending. Otherwise pbFeature is built,
                                        // but the other type stays pending and this message gets
                                        // no SurveyId here.
                                        if (cloudLogToEncode == PbHeader.LogType.LogUnknown)
                                        {
                                            cloudLogToEncode = PbHeader.LogType.LogVloc3Feature;
                                            pbFeature.SurveyId = surveyId;
                                        }
                                    }
                                    else
                                    {
                                        // Continuation sectors are joined into pbFeature whether
                                        // or not the feature is the pending message.
                                        DatalogFeatureRecordV1.JoinPBLog(FeatureRecordV1, header, ref pbFeature);
                                    }
                                    break;
                                // An unlisted record type clears the pending type. Any message
                                // pending from an earlier sector is then no longer sent by the
                                // next flush.
                                default:
                                    cloudLogToEncode = PbHeader.LogType.LogUnknown;
                                    break;
                            }
                        }
                        // logsToGet drops by a full buffer each pass, while startLog advances by
                        // the number actually read. For example, count 250 with a 100-log buffer
                        // gives passes at 250, 150 and 50, stopping at -50.
                        logsToGet -= maxLogsInBuffer;
                        startLog += LogsRead;

                        // stop progressbar
                        ((MainWindow)Application.Current.MainWindow).progBar.IsIndeterminate = false;
                        ((MainWindow)Application.Current.MainWindow).PanelLoading = false;
                        // The cursor is cleared after every batch, so it returns to normal briefly
                        // between batches.
                        Mouse.OverrideCursor = null;
                    } while (logsToGet > 0);

                    // The last group never meets a following change, so this final flush sends it.
                    if (await updateProtocolBuffers(cloudLogToEncode))
                        logsFound++;
                }
                else
                {
                    // A failed authentication is reported with the authentication-error caption.
                    MessageBox.Show(Properties.Resources.ErrorUploadingToCloudServer, Properties.Resources.AuthenticationError, MessageBoxButton.OK, MessageBoxImage.Warning);

                }
            }
            catch (Exception)
            {
                // stop progressbar
                ((MainWindow)Application.Current.MainWindow).progBar.IsIndeterminate = false;
                ((MainWindow)Application.Current.MainWindow).PanelLoading = false;
                Mouse.OverrideCursor = null;
                // The exception is not rethrown. The caller gets logsFound as it stood when the
                // failure happened.
                MessageBox.Show(Properties.Resources.ErrorUploadingToCloudServer, Properties.Resources.CloudUploadError, MessageBoxButton.OK, MessageBoxImage.Warning);

            }

            // The result counts successful flushes, one per survey group, not the number of
            // sectors read.
            return logsFound;
        }

        /// <summary>
        /// Every comma in the input is replaced, including any inside field text. For example,
        /// "1,2,3" with ';' becomes "1;2;3".
        /// </summary>
        private string ChangeCsvDelimiter(string input, char delimiter)
        {
            return input.Replace(',', delimiter);
        }

        /// <summary>
        /// Each record type's column header is written before its first row in a new file.
        /// This resets the flags so the headers are written again.
        /// </summary>
        private void ResetHeaders()
        {
            // be sure to clear the flags that signify if a line is complete
            for (int i = 0; i < headerDone.Length; i++)
                headerDone[i] = false;
        }

        /// <summary>
        /// Extracts GPS V1 data from the log.
        /// </summary>
        /// <param name="gpsLog"></param> reference to the GpsLog structure
        /// <param name="log"></param> the current log number
        private void ExtractGpsV1Data(ref GpsLog gpsLog, int log)
        {
            // The record is parsed at this sector's offset into the GpsRecordV1 field, which keeps
            // the last parsed V1 record after the call.
            GpsRecordV1 = DatalogGpsRecordV1.FromByteArray(this.dataArray, log * bytesPerSector);
            // Validity is copied first so callers can test it whichever branch runs.
            gpsLog.gpsDataValid = GpsRecordV1.gpsDataValid;

            // When the fix is invalid, the else branch writes zero and no-fix values. This keeps
            // values from a previous log in the caller's GpsLog out of this one.
            if (GpsRecordV1.gpsDataValid)
            {
                gpsLog.longitude = GpsRecordV1.longitude;
                gpsLog.latitude = GpsRecordV1.latitude;
                gpsLog.dateTime = GpsRecordV1.dateTime;
                gpsLog.fix = GpsRecordV1.fix;
                gpsLog.satellitesUsed = GpsRecordV1.satellitesUsed;
                gpsLog.PDOP = GpsRecordV1.PDOP;
                gpsLog.HDOP = GpsRecordV1.HDOP;
                gpsLog.VDOP = GpsRecordV1.VDOP;
                gpsLog.altitudeMSLMetres = GpsRecordV1.altitudeMSLMetres;
                gpsLog.geoidSeparationMetres = GpsRecordV1.geoidSeparationMetres;
                gpsLog.autoMode = GpsRecordV1.autoMode;
                gpsLog.mode = GpsRecordV1.mode;
                gpsLog.fixDimension = GpsRecordV1.fixDimension;
            }
            else
            {
                // Coordinates become 0, 0 and dateTime becomes a default GPSdatetime, so invalid
                // logs still produce complete output.
                gpsLog.longitude = 0;
                gpsLog.latitude = 0;
                gpsLog.dateTime = new GPSdatetime();
                gpsLog.fix = gps_fixIndicator_e.NO_GPS_FIX;
                gpsLog.satellitesUsed = 0;
                gpsLog.PDOP = 0;
                gpsLog.HDOP = 0;
                gpsLog.VDOP = 0;
                gpsLog.altitudeMSLMetres = 0;
                gpsLog.geoidSeparationMetres = 0;
                gpsLog.autoMode = false;
                gpsLog.mode = gps_mode_e.NO_FIX;
                gpsLog.fixDimension = gps_fixD_e.GPS_FIXD_NOT_AVAILABLE;
            }

            // V1 records carry no differential or accuracy data, so these fields are zeroed
            // whatever the validity. datumWkid and gpsAntennaHeightMetres are not touched and keep
            // the caller's values.
            gpsLog.ageDiffDataSeconds = 0;
            gpsLog.diffRefStationId = 0;
            gpsLog.sdLatitudeMetres = 0;
            gpsLog.sdLongitudeMetres = 0;
            gpsLog.sdAltitudeMetres = 0;
            gpsLog._2drms = 0;
        }

        /// <summary>
        /// Extracts GPS V2 data from the log.
        /// </summary>
        /// <param name="gpsLog"></param> reference to the GpsLog structure
        /// <param name="log"></param> the current log number
        private void ExtractGpsV2Data(ref GpsLog gpsLog, int log)
        {
            // The V2 layout provides the same fields as V1 and is mapped the same way.
            GpsRecordV2 = DatalogGpsRecordV2.FromByteArray(this.dataArray, log * bytesPerSector);
            gpsLog.gpsDataValid = GpsRecordV2.gpsDataValid;

            if (GpsRecordV2.gpsDataValid)
            {
                gpsLog.longitude = GpsRecordV2.longitude;
                gpsLog.latitude = GpsRecordV2.latitude;
                gpsLog.dateTime = GpsRecordV2.dateTime;
                gpsLog.fix = GpsRecordV2.fix;
                gpsLog.satellitesUsed = GpsRecordV2.satellitesUsed;
                gpsLog.PDOP = GpsRecordV2.PDOP;
                gpsLog.HDOP = GpsRecordV2.HDOP;
                gpsLog.VDOP = GpsRecordV2.VDOP;
                gpsLog.altitudeMSLMetres = GpsRecordV2.altitudeMSLMetres;
                gpsLog.geoidSeparationMetres = GpsRecordV2.geoidSeparationMetres;
                gpsLog.autoMode = GpsRecordV2.autoMode;
                gpsLog.mode = GpsRecordV2.mode;
                gpsLog.fixDimension = GpsRecordV2.fixDimension;
            }
            else
            {
                gpsLog.longitude = 0;
                gpsLog.latitude = 0;
                gpsLog.dateTime = new GPSdatetime();
                gpsLog.fix = gps_fixIndicator_e.NO_GPS_FIX;
                gpsLog.satellitesUsed = 0;
                gpsLog.PDOP = 0;
                gpsLog.HDOP = 0;
                gpsLog.VDOP = 0;
                gpsLog.altitudeMSLMetres = 0;
                gpsLog.geoidSeparationMetres = 0;
                gpsLog.autoMode = false;
                gpsLog.mode = gps_mode_e.NO_FIX;
                gpsLog.fixDimension = gps_fixD_e.GPS_FIXD_NOT_AVAILABLE;
            }

            // As with V1, the accuracy fields are zeroed, and datum and antenna height are left as
            // the caller set them.
            gpsLog.ageDiffDataSeconds = 0;
            gpsLog.diffRefStationId = 0;
            gpsLog.sdLatitudeMetres = 0;
            gpsLog.sdLongitudeMetres = 0;
            gpsLog.sdAltitudeMetres = 0;
            gpsLog._2drms = 0;
        }

        /// <summary>
        /// Extracts GPS V3 data from the log.
        /// </summary>
        /// <param name="gpsLog"></param> reference to the GpsLog structure
        /// <param name="log"></param> the current log number
        private void ExtractGpsV3Data(ref GpsLog gpsLog, int log)
        {
            // V3 adds differential age, reference station and per-axis standard deviations to the
            // V1 fields.
            GpsRecordV3 = DatalogGpsRecordV3.FromByteArray(this.dataArray, log * bytesPerSector);
            gpsLog.gpsDataValid = GpsRecordV3.gpsDataValid;

            if (GpsRecordV3.gpsDataValid)
            {
                gpsLog.longitude = GpsRecordV3.longitude;
                gpsLog.latitude = GpsRecordV3.latitude;
                gpsLog.dateTime = GpsRecordV3.dateTime;
                gpsLog.fix = GpsRecordV3.fix;
                gpsLog.satellitesUsed = GpsRecordV3.satellitesUsed;
                gpsLog.PDOP = GpsRecordV3.PDOP;
                gpsLog.HDOP = GpsRecordV3.HDOP;
                gpsLog.VDOP = GpsRecordV3.VDOP;
                gpsLog.altitudeMSLMetres = GpsRecordV3.altitudeMSLMetres;
                gpsLog.geoidSeparationMetres = GpsRecordV3.geoidSeparationMetres;
                gpsLog.autoMode = GpsRecordV3.autoMode;
                gpsLog.mode = GpsRecordV3.mode;
                gpsLog.fixDimension = GpsRecordV3.fixDimension;
                gpsLog.ageDiffDataSeconds = GpsRecordV3.ageDiffDataSeconds;
                gpsLog.diffRefStationId = GpsRecordV3.diffRefStationId;
                gpsLog.sdLatitudeMetres = GpsRecordV3.sdLatitudeMetres;
                gpsLog.sdLongitudeMetres = GpsRecordV3.sdLongitudeMetres;
                gpsLog.sdAltitudeMetres = GpsRecordV3.sdAltitudeMetres;
                // 2DRMS isn't stored in these logs, so calculate them using sdLat and sdLong
                double xMetres, yMetres;
                // 2DRMS is twice the root of the sum of the squared latitude and longitude
                // deviations. For example, sdLat 3 and sdLon 4 give 2 × 5 = 10, cast to float.
                xMetres = gpsLog.sdLatitudeMetres;
                yMetres = gpsLog.sdLongitudeMetres;
                double sumOfSquares = xMetres * xMetres + yMetres * yMetres;
                gpsLog._2drms = (float)(Math.Sqrt(sumOfSquares) * 2.0);
            }
            else
            {
                // The invalid branch zeroes the accuracy fields as well, including _2drms.
                gpsLog.longitude = 0;
                gpsLog.latitude = 0;
                gpsLog.dateTime = new GPSdatetime();
                gpsLog.fix = gps_fixIndicator_e.NO_GPS_FIX;
                gpsLog.satellitesUsed = 0;
                gpsLog.PDOP = 0;
                gpsLog.HDOP = 0;
                gpsLog.VDOP = 0;
                gpsLog.altitudeMSLMetres = 0;
                gpsLog.geoidSeparationMetres = 0;
                gpsLog.autoMode = false;
                gpsLog.mode = gps_mode_e.NO_FIX;
                gpsLog.fixDimension = gps_fixD_e.GPS_FIXD_NOT_AVAILABLE;
                gpsLog.ageDiffDataSeconds = 0;
                gpsLog.diffRefStationId = 0;
                gpsLog.sdLatitudeMetres = 0;
                gpsLog.sdLongitudeMetres = 0;
                gpsLog.sdAltitudeMetres = 0;
                gpsLog._2drms = 0;
            }
        }

        /// <summary>
        /// Extracts GPS V4 data from the log.
        /// </summary>
        /// <param name="gpsLog"></param> reference to the GpsLog structure
        /// <param name="log"></param> the current log number
        private void ExtractGpsV4Data(ref GpsLog gpsLog, int log)
        {
            // V4 adds the datum WKID and the antenna height to the V3 fields.
            GpsRecordV4 = DatalogGpsRecordV4.FromByteArray(this.dataArray, log * bytesPerSector);
            gpsLog.gpsDataValid = GpsRecordV4.gpsDataValid;

            if (GpsRecordV4.gpsDataValid)
            {
                gpsLog.longitude = GpsRecordV4.longitude;
                gpsLog.latitude = GpsRecordV4.latitude;
                gpsLog.dateTime = GpsRecordV4.dateTime;
                gpsLog.fix = GpsRecordV4.fix;
                gpsLog.satellitesUsed = GpsRecordV4.satellitesUsed;
                gpsLog.PDOP = GpsRecordV4.PDOP;
                gpsLog.HDOP = GpsRecordV4.HDOP;
                gpsLog.VDOP = GpsRecordV4.VDOP;
                gpsLog.altitudeMSLMetres = GpsRecordV4.altitudeMSLMetres;
                gpsLog.geoidSeparationMetres = GpsRecordV4.geoidSeparationMetres;
                gpsLog.autoMode = GpsRecordV4.autoMode;
                gpsLog.mode = GpsRecordV4.mode;
                gpsLog.fixDimension = GpsRecordV4.fixDimension;
                gpsLog.ageDiffDataSeconds = GpsRecordV4.ageDiffDataSeconds;
                gpsLog.diffRefStationId = GpsRecordV4.diffRefStationId;
                gpsLog.sdLatitudeMetres = GpsRecordV4.sdLatitudeMetres;
                gpsLog.sdLongitudeMetres = GpsRecordV4.sdLongitudeMetres;
                gpsLog.sdAltitudeMetres = GpsRecordV4.sdAltitudeMetres;
                // Unlike V1 to V3, both datum and antenna height are written on both branches, so
                // nothing carries over from the caller.
                gpsLog.datumWkid = GpsRecordV4.datumWkid;
                gpsLog.gpsAntennaHeightMetres = GpsRecordV4.gpsAntennaHeightMetres;
                // 2DRMS isn't stored in these logs, so calculate them using sdLat and sdLong
                double xMetres, yMetres;
                xMetres = gpsLog.sdLatitudeMetres;
                yMetres = gpsLog.sdLongitudeMetres;
                double sumOfSquares = xMetres * xMetres + yMetres * yMetres;
                // This is the same computation as V3, because V4 records store no 2DRMS either.
                gpsLog._2drms = (float)(Math.Sqrt(sumOfSquares) * 2.0);
            }
            else
            {
                gpsLog.longitude = 0;
                gpsLog.latitude = 0;
                gpsLog.dateTime = new GPSdatetime();
                gpsLog.fix = gps_fixIndicator_e.NO_GPS_FIX;
                gpsLog.satellitesUsed = 0;
                gpsLog.PDOP = 0;
                gpsLog.HDOP = 0;
                gpsLog.VDOP = 0;
                gpsLog.altitudeMSLMetres = 0;
                gpsLog.geoidSeparationMetres = 0;
                gpsLog.autoMode = false;
                gpsLog.mode = gps_mode_e.NO_FIX;
                gpsLog.fixDimension = gps_fixD_e.GPS_FIXD_NOT_AVAILABLE;
                gpsLog.ageDiffDataSeconds = 0;
                gpsLog.diffRefStationId = 0;
                gpsLog.sdLatitudeMetres = 0;
                gpsLog.sdLongitudeMetres = 0;
                gpsLog.sdAltitudeMetres = 0;
                gpsLog.datumWkid = 0;
                // For an invalid fix, the antenna height takes the record type's default constant
                // rather than 0, while the other numeric fields are zeroed.
                gpsLog.gpsAntennaHeightMetres = DatalogGpsRecordV4.defaultAntennaHeight;  // default to Hawkeye height
                gpsLog._2drms = 0;
            }
        }

        /// <summary>
        /// Extracts GPS V5 data from the log.
        /// </summary>
        /// <param name="gpsLog"></param> reference to the GpsLog structure
        /// <param name="log"></param> the current log number
        private void ExtractGpsV5Data(ref GpsLog gpsLog, int log)
        {
            // V5 has the V4 fields and stores 2DRMS itself, so no value is derived here.
            GpsRecordV5 = DatalogGpsRecordV5.FromByteArray(this.dataArray, log * bytesPerSector);
            gpsLog.gpsDataValid = GpsRecordV5.gpsDataValid;

            if (GpsRecordV5.gpsDataValid)
            {
                gpsLog.longitude = GpsRecordV5.longitude;
                gpsLog.latitude = GpsRecordV5.latitude;
                gpsLog.dateTime = GpsRecordV5.dateTime;
                gpsLog.fix = GpsRecordV5.fix;
                gpsLog.satellitesUsed = GpsRecordV5.satellitesUsed;
                gpsLog.PDOP = GpsRecordV5.PDOP;
                gpsLog.HDOP = GpsRecordV5.HDOP;
                gpsLog.VDOP = GpsRecordV5.VDOP;
                gpsLog.altitudeMSLMetres = GpsRecordV5.altitudeMSLMetres;
                gpsLog.geoidSeparationMetres = GpsRecordV5.geoidSeparationMetres;
                gpsLog.autoMode = GpsRecordV5.autoMode;
                gpsLog.mode = GpsRecordV5.mode;
                gpsLog.fixDimension = GpsRecordV5.fixDimension;
                gpsLog.ageDiffDataSeconds = GpsRecordV5.ageDiffDataSeconds;
                gpsLog.diffRefStationId = GpsRecordV5.diffRefStationId;
                gpsLog.sdLatitudeMetres = GpsRecordV5.sdLatitudeMetres;
                gpsLog.sdLongitudeMetres = GpsRecordV5.sdLongitudeMetres;
                gpsLog.sdAltitudeMetres = GpsRecordV5.sdAltitudeMetres;
                gpsLog.datumWkid = GpsRecordV5.datumWkid;
                gpsLog.gpsAntennaHeightMetres = GpsRecordV5.gpsAntennaHeightMetres;
                // The stored twoDrmsMetres is copied directly instead of being computed from the
                // deviations.
                gpsLog._2drms = GpsRecordV5.twoDrmsMetres;
            }
            else
            {
                gpsLog.longitude = 0;
                gpsLog.latitude = 0;
                gpsLog.dateTime = new GPSdatetime();
                gpsLog.fix = gps_fixIndicator_e.NO_GPS_FIX;
                gpsLog.satellitesUsed = 0;
                gpsLog.PDOP = 0;
                gpsLog.HDOP = 0;
                gpsLog.VDOP = 0;
                gpsLog.altitudeMSLMetres = 0;
                gpsLog.geoidSeparationMetres = 0;
                gpsLog.autoMode = false;
                gpsLog.mode = gps_mode_e.NO_FIX;
                gpsLog.fixDimension = gps_fixD_e.GPS_FIXD_NOT_AVAILABLE;
                gpsLog.ageDiffDataSeconds = 0;
                gpsLog.diffRefStationId = 0;
                gpsLog.sdLatitudeMetres = 0;
                gpsLog.sdLongitudeMetres = 0;
                gpsLog.sdAltitudeMetres = 0;
                gpsLog.datumWkid = 0;
                // As in V4, an invalid V5 fix gets the record type's default antenna height.
                gpsLog.gpsAntennaHeightMetres = DatalogGpsRecordV5.defaultAntennaHeight;  // default to Hawkeye height
                gpsLog._2drms = 0;
            }
        }

        /// <summary>
        /// Calculates incremental and accumulated distances
        /// </summary>
        /// <param name="gpsPrevious"></param> the reading from the previous log
        /// <param name="gps"></param> reference to the reading for this log
        /// <param name="gpsLog"></param> reference to the GpsLog structure
        private void calcDistances(GPS_reading gpsPrevious, ref GPS_reading gps, ref GpsLog gpsLog)
        {
            // populate for use by next log
            gps.valid = gpsLog.gpsDataValid;
            // Coordinates are copied even when the fix is invalid, in which case the Extract
            // helpers have set them to 0. The valid flag set above marks whether they can be used
            // next time.
            gps.coords.Latitude = gpsLog.latitude;
            gps.coords.Longitude = gpsLog.longitude;

            // A real distance is measured only when both readings are valid and this log does not
            // start a survey.
            if (gpsPrevious.valid && gps.valid && !gpsLog.newSurveyStart)
            {
                // This is the distance from the previous coordinates to the current ones, as
                // returned by GetDistanceTo, narrowed to float.
                gps.incDistance = (float)gpsPrevious.coords.GetDistanceTo(gps.coords);
                // The running total is added onto gps's own accDistance, not the previous
                // reading's. The caller must therefore pass the same gps value, carrying its
                // total, from log to log.
                gps.accDistance += gps.incDistance;
            }
            else if (gpsLog.newSurveyStart)
            {
                // A survey start zeroes both distances, even when both readings are valid, so each
                // survey's total starts from 0.
                gps.incDistance = 0;
                gps.accDistance = 0;
            }
            else
            {
                // When either reading is invalid and no survey is starting, a fixed increment of
                // 10 is added. For example, a total of 42.5 becomes 52.5.
                gps.incDistance = 10;
                gps.accDistance += gps.incDistance;
            }
            // The results are copied into gpsLog, so the output row and the reading carried to the
            // next log agree.
            gpsLog.incDistance = gps.incDistance;
            gpsLog.accDistance = gps.accDistance;
        }

        #endregion
    }
}
