/*
 * Reads data-log records from the SD card in batches and writes them as a KML document: one
 * numbered placemark for each measurement paired with a GPS fix, plus one line joining every
 * placemark in order. SaveKmlFormat drives the loop. getLogs fills dataArray, and each record that
 * passes its CRC check is decoded by its header type. Measurement records build a description text
 * and a pin colour, while GPS records update a shared GpsLog. The new*LogFound fields hold the
 * pairing state between records and across batches, so a measurement and its GPS fix can arrive in
 * either order. After the last batch the line placemark is added and the whole document is saved
 * to the chosen file.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using CsvHelper;
using CsvHelper.Configuration.Attributes;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using SharpKml.Dom;
using dorriFen.Properties;
using ColorStyle = SharpKml.Dom.ColorStyle;
using Point = SharpKml.Dom.Point;
using Style = SharpKml.Dom.Style;
using Image = SharpKml.Dom.Image;

namespace dorriFen
{
    public partial class DataLogTab : TabBase, INotifyPropertyChanged
    {
        // KML Format
        private bool newLocateLogFound = false;
        /// <summary>
        /// Each flag is raised when a record of its kind is decoded and lowered only when that
        /// record is paired with a GPS fix. Because the flags are fields rather than locals, a
        /// pending pairing survives a batch reload within one export.
        /// </summary>
        private bool newAFrameLogFound = false;
        private bool newMarkerLogFound = false;
        private bool newDmLogFound = false;
        /// <summary>
        /// One GPS flag is shared by all four measurement flags, so a single GPS record completes
        /// at most one pairing even if several measurement kinds are pending.
        /// </summary>
        private bool newGpsLogFound = false;
        private bool newFeatureLogFound = false;



        /// <summary>
        /// Exports count logs, starting at index start, into fileName as KML. It returns count
        /// exactly as passed in, whatever number of placemarks was written. A record that fails its
        /// CRC check, or never meets a GPS fix, produces no placemark. The file is opened only
        /// after every batch has been processed, so an exception while reading leaves any existing
        /// file untouched.
        /// </summary>
        private int SaveKmlFormat (string fileName, int start, int count)
        {
            // Advanced by the number of logs actually received in each batch, so the next getLogs
            // call continues where the last one stopped.
            int nextLogIndex = start; // index of the next log to read
            // Reduced by maxLogsInBuffer after each batch rather than by the received count. The
            // do-while exits once this value reaches zero or below.
            int logsRemaining = count; // logs still to read from SD Card..
            // Incremented only when a placemark is written, so names run 1, 2, 3 in file order.
            // Unpaired or CRC-failed records do not use up a number.
            int logCount = 0; // counts logs written to file so they can be numbered
            // Passed by ref to the GPS extract methods and read each time a placemark is built. A
            // placemark therefore uses whatever fix was decoded most recently.
            GpsLog gpsLog = new GpsLog();
            // Read once before the loop, so every depth in this export is converted with the same
            // unit setting.
            DatalogDistanceUnits logUnits = DistanceUnits;

            // Runs before the first record is decoded. The pairing flags are fields and would
            // otherwise still hold whatever the previous export left in them.
            clearAllFlags();
            // Collects the pin styles, every placemark and the final line. It becomes the single
            // top-level feature of the saved file.
            Document kml = new Document();

            // Create a collection of color styles
            Style markerStyle;
            // Gathers each placemark's coordinate in write order and becomes the path of the
            // joining line after the loop. A placemark placed at 0,0 for an invalid fix is
            // therefore also a vertex of that line.
            CoordinateCollection lineLocationCollection = new CoordinateCollection();

            // Replaced with a fresh Point for each placemark, so no two placemarks share a
            // geometry object.
            Point point = new Point();
            Placemark placemark;
            Description placemarkDescription;
            // Overwritten at the start of each measurement case and read only when a pairing
            // completes. A placemark therefore shows the text of the latest measurement record
            // decoded before it.
            string markerDescription = "";
            // Names one of the six styles below. Each measurement case resets it to blue before
            // choosing, so no colour carries over from an earlier record.
            string pinColor = "blue";

            // Create a style for the placemarker
            markerStyle = placemarkerStyle("red", "ff0000ff");
            kml.AddStyle(markerStyle);
            markerStyle = placemarkerStyle("green", "ff00ff00");
            kml.AddStyle(markerStyle);
            markerStyle = placemarkerStyle("blue", "ffff0000");
            kml.AddStyle(markerStyle);
            markerStyle = placemarkerStyle("yellow", "ff00ffff");
            kml.AddStyle(markerStyle);
            markerStyle = placemarkerStyle("orange", "ff00a5ff");
            kml.AddStyle(markerStyle);
            markerStyle = placemarkerStyle("purple", "ff800080");
            kml.AddStyle(markerStyle);

            // One pass per batch. getLogs is asked for all remaining logs and returns how many it
            // loaded into dataArray. Because this is a do-while, a count of zero still makes one
            // getLogs call.
            do
            {
                // load some Logs buffer
                int logsReceived = getLogs(nextLogIndex, logsRemaining);

                // Record i starts at byte offset i * bytesPerSector in dataArray, and every
                // decoder below reads from that offset.
                for (int i = 0; i < logsReceived; i++)
                {
                    // A record that fails its CRC check is skipped whole: no flag changes, no
                    // description and no placemark.
                    if (verifyCrc(i))
                    {
                        // The header is decoded first because its type selects the record layout
                        // and its timeDate supplies the date and time. A record type with no case
                        // below leaves the flags and description unchanged, but it still reaches
                        // the pairing check.
                        header = DatalogHeader.FromByteArray(dataArray, i * bytesPerSector);

                        switch (header.type)
                        {
                            // Every Locate version builds the same description: date, time, a
                            // distance fixed at 0, depth, current, frequency, bar graph mode and
                            // direction. Only the decoder differs between versions.
                            case (logFiles_record_e.LOCATE_V1):
                                newLocateLogFound = true;
                                pinColor = "blue";

                                // The decoded record is stored in the LocateRecordV1 member rather
                                // than a local, so it remains set after the export finishes.
                                LocateRecordV1 = DatalogLocateRecordV1.FromByteArray(dataArray, i * bytesPerSector);

                                // timeDate counts seconds since 1970-01-01. Multiplying by
                                // TicksPerSecond (10,000,000) and adding the epoch's ticks gives
                                // the DateTime, so 86,400 seconds becomes 1970-01-02 00:00:00. No
                                // time-zone shift is applied.
                                long dateTicks = header.timeDate * TimeSpan.TicksPerSecond;
                                DateTime initializeDateTimeTo = new DateTime(1970, 1, 1, 0, 0, 0, 0);
                                DateTime date = new DateTime(dateTicks + initializeDateTimeTo.Ticks);

                                DataLogDate dateFormat = new DataLogDate(DateFormat);

                                // The date text comes from DataLogDate using the DateFormat
                                // setting. The time is TimeOfDay's hh:mm:ss form, for example
                                // 14:05:09. Every line ends in a newline so each value sits on its
                                // own line of the description.
                                markerDescription = string.Format("Date= {0}\n", dateFormat.getDateStr(date));
                                markerDescription += string.Format("Time= {0}\n", date.TimeOfDay.ToString());
                                // The distance value is always the constant 0, followed by the
                                // current length unit label.
                                markerDescription += string.Format("Distance= {0} {1}\n", 0, Displacement.getLengthUnitsStr()); // Z-Axis not support yet.
                                // Depth is stored in metres, converted with logUnits and printed
                                // with two decimals; for example, 1.234 becomes 1.23 before the
                                // unit label.
                                markerDescription += string.Format("Depth= {0} {1}\n", Displacement.convertLength(LocateRecordV1.depthMetres, logUnits).ToString("F2"), Displacement.getLengthUnitsStr());
                                // Current is printed with four decimals, so 0.05 becomes 0.0500.
                                markerDescription += string.Format("Current= {0} A\n", LocateRecordV1.currentAmperes.ToString("F4"));
                                markerDescription += string.Format("Frequency= {0} Hz\n", LocateRecordV1.frequencyHz);
                                markerDescription += string.Format("Mode= {0}\n", LocateRecordV1.barGraphMode);
                                markerDescription += string.Format("SD= {0}\n", LocateRecordV1.direction);

                                // Pin color
                                if (LocateRecordV1.direction == direction_e.FORWARD)
                                {
                                    // A forward direction gives a green pin and a backward one
                                    // gives red. Any other direction keeps the blue set at the
                                    // start of the case.
                                    pinColor = "green";
                                }
                                else if (LocateRecordV1.direction == direction_e.BACKWARD)
                                {
                                    pinColor = "red";
                                }
                                break;

                            // Same description and pin rule as version 1; only the decoder and the
                            // record member differ.
                            case (logFiles_record_e.LOCATE_V2):
                                newLocateLogFound = true;
                                pinColor = "blue";

                                LocateRecordV2 = DatalogLocateRecordV2.FromByteArray(dataArray, i * bytesPerSector);

                                long dateTicks2 = header.timeDate * TimeSpan.TicksPerSecond;
                                DateTime initializeDateTimeTo2 = new DateTime(1970, 1, 1, 0, 0, 0, 0);
                                DateTime date2 = new DateTime(dateTicks2 + initializeDateTimeTo2.Ticks);

                                DataLogDate dateFormat2 = new DataLogDate(DateFormat);

                                markerDescription = string.Format("Date= {0}\n", dateFormat2.getDateStr(date2));
                                markerDescription += string.Format("Time= {0}\n", date2.TimeOfDay.ToString());
                                markerDescription += string.Format("Distance= {0} {1}\n", 0, Displacement.getLengthUnitsStr()); // Z-Axis not support yet.
                                markerDescription += string.Format("Depth= {0} {1}\n", Displacement.convertLength(LocateRecordV2.depthMetres, logUnits).ToString("F2"), Displacement.getLengthUnitsStr());
                                markerDescription += string.Format("Current= {0} A\n", LocateRecordV2.currentAmperes.ToString("F4"));
                                markerDescription += string.Format("Frequency= {0} Hz\n", LocateRecordV2.frequencyHz);
                                markerDescription += string.Format("Mode= {0}\n", LocateRecordV2.barGraphMode);
                                markerDescription += string.Format("SD= {0}\n", LocateRecordV2.direction);

                                // Pin color
                                if (LocateRecordV2.direction == direction_e.FORWARD)
                                {
                                    pinColor = "green";
                                }
                                else if (LocateRecordV2.direction == direction_e.BACKWARD)
                                {
                                    pinColor = "red";
                                }
                                break;

                            // Version 3 repeats the pattern. Any change to the description format
                            // has to be repeated in every Locate, A-Frame, Marker and Defect
                            // Mapper case for the output to stay uniform.
                            case (logFiles_record_e.LOCATE_V3):
                                newLocateLogFound = true;
                                pinColor = "blue";

                                LocateRecordV3 = DatalogLocateRecordV3.FromByteArray(dataArray, i * bytesPerSector);

                                long dateTicks3 = header.timeDate * TimeSpan.TicksPerSecond;
                                DateTime initializeDateTimeTo3 = new DateTime(1970, 1, 1, 0, 0, 0, 0);
                                DateTime date3 = new DateTime(dateTicks3 + initializeDateTimeTo3.Ticks);

                                DataLogDate dateFormat3 = new DataLogDate(DateFormat);

                                markerDescription = string.Format("Date= {0}\n", dateFormat3.getDateStr(date3));
                                markerDescription += string.Format("Time= {0}\n", date3.TimeOfDay.ToString());
                                markerDescription += string.Format("Distance= {0} {1}\n", 0, Displacement.getLengthUnitsStr()); // Z-Axis not support yet.
                                markerDescription += string.Format("Depth= {0} {1}\n", Displacement.convertLength(LocateRecordV3.depthMetres, logUnits).ToString("F2"), Displacement.getLengthUnitsStr());
                                markerDescription += string.Format("Current= {0} A\n", LocateRecordV3.currentAmperes.ToString("F4"));
                                markerDescription += string.Format("Frequency= {0} Hz\n", LocateRecordV3.frequencyHz);
                                markerDescription += string.Format("Mode= {0}\n", LocateRecordV3.barGraphMode);
                                markerDescription += string.Format("SD= {0}\n", LocateRecordV3.direction);

                                // Pin color
                                if (LocateRecordV3.direction == direction_e.FORWARD)
                                {
                                    pinColor = "green";
                                }
                                else if (LocateRecordV3.direction == direction_e.BACKWARD)
                                {
                                    pinColor = "red";
                                }
                                break;

                            // Version 4 of Locate gives output identical to the versions above.
                            case (logFiles_record_e.LOCATE_V4):
                                newLocateLogFound = true;
                                pinColor = "blue";

                                LocateRecordV4 = DatalogLocateRecordV4.FromByteArray(dataArray, i * bytesPerSector);

                                long dateTicks4 = header.timeDate * TimeSpan.TicksPerSecond;
                                DateTime initializeDateTimeTo4 = new DateTime(1970, 1, 1, 0, 0, 0, 0);
                                DateTime date4 = new DateTime(dateTicks4 + initializeDateTimeTo4.Ticks);

                                DataLogDate dateFormat4 = new DataLogDate(DateFormat);

                                markerDescription = string.Format("Date= {0}\n", dateFormat4.getDateStr(date4));
                                markerDescription += string.Format("Time= {0}\n", date4.TimeOfDay.ToString());
                                markerDescription += string.Format("Distance= {0} {1}\n", 0, Displacement.getLengthUnitsStr()); // Z-Axis not support yet.
                                markerDescription += string.Format("Depth= {0} {1}\n", Displacement.convertLength(LocateRecordV4.depthMetres, logUnits).ToString("F2"), Displacement.getLengthUnitsStr());
                                markerDescription += string.Format("Current= {0} A\n", LocateRecordV4.currentAmperes.ToString("F4"));
                                markerDescription += string.Format("Frequency= {0} Hz\n", LocateRecordV4.frequencyHz);
                                markerDescription += string.Format("Mode= {0}\n", LocateRecordV4.barGraphMode);
                                markerDescription += string.Format("SD= {0}\n", LocateRecordV4.direction);

                                // Pin color
                                if (LocateRecordV4.direction == direction_e.FORWARD)
                                {
                                    pinColor = "green";
                                }
                                else if (LocateRecordV4.direction == direction_e.BACKWARD)
                                {
                                    pinColor = "red";
                                }
                                break;

                            // The unversioned LOCATE type is decoded with the version 5 layout.
                            case logFiles_record_e.LOCATE:
                                newLocateLogFound = true;
                                pinColor = "blue";

                                LocateRecordV5 = DatalogLocateRecordV5.FromByteArray (dataArray, i * bytesPerSector);

                                long dateTicks5 = header.timeDate * TimeSpan.TicksPerSecond;
                                DateTime initializeDateTimeTo5 = new DateTime (1970, 1, 1, 0, 0, 0, 0);
                                DateTime date5 = new DateTime (dateTicks5 + initializeDateTimeTo5.Ticks);

                                DataLogDate dateFormat5 = new DataLogDate (DateFormat);

                                markerDescription = string.Format ("Date= {0}\n", dateFormat5.getDateStr (date5));
                                markerDescription += string.Format ("Time= {0}\n", date5.TimeOfDay.ToString ());
                                markerDescription += string.Format ("Distance= {0} {1}\n", 0, Displacement.getLengthUnitsStr ()); // Z-Axis not support yet.
                                markerDescription += string.Format ("Depth= {0} {1}\n", Displacement.convertLength (LocateRecordV5.depthMetres, logUnits).ToString ("F2"), Displacement.getLengthUnitsStr ());
                                markerDescription += string.Format ("Current= {0} A\n", LocateRecordV5.currentAmperes.ToString ("F4"));
                                markerDescription += string.Format ("Frequency= {0} Hz\n", LocateRecordV5.frequencyHz);
                                markerDescription += string.Format ("Mode= {0}\n", LocateRecordV5.barGraphMode);
                                markerDescription += string.Format ("SD= {0}\n", LocateRecordV5.direction);

                                // Pin color
                                if (LocateRecordV5.direction == direction_e.FORWARD) {
                                    pinColor = "green";
                                } else if (LocateRecordV5.direction == direction_e.BACKWARD) {
                                    pinColor = "red";
                                }
                                break;

                            // GPS records only update gpsLog and raise the GPS flag. They never
                            // touch markerDescription or pinColor, so a pending measurement keeps
                            // its text and colour until its fix arrives.
                            case (logFiles_record_e.GPS_V1):
                                newGpsLogFound = true;
                                // The GPS decoders receive the record index i rather than a byte
                                // offset.
                                ExtractGpsV1Data(ref gpsLog, i);
                                break;

                            case (logFiles_record_e.GPS_V2):
                                newGpsLogFound = true;
                                ExtractGpsV2Data(ref gpsLog, i);
                                break;

                            case (logFiles_record_e.GPS_V3):
                                newGpsLogFound = true;
                                ExtractGpsV3Data(ref gpsLog, i);
                                break;

                            case (logFiles_record_e.GPS_V4):
                            // GPS_V4 and the unversioned GPS type share one layout and one
                            // decoder.
                            case (logFiles_record_e.GPS):
                                newGpsLogFound = true;
                                ExtractGpsV4Data(ref gpsLog, i);
                                break;

                            // A-Frame records report signal level in dBuV in place of depth and
                            // current. Their Mode line is always the literal text A-Frame.
                            case logFiles_record_e.A_FRAME_V1:
                                newAFrameLogFound = true;
                                pinColor = "blue";

                                AFrameRecordV1 = DatalogAFrameRecordV1.FromByteArray(dataArray, i * bytesPerSector);

                                long dateTicks2A = header.timeDate * TimeSpan.TicksPerSecond;
                                DateTime initializeDateTimeTo2A = new DateTime(1970, 1, 1, 0, 0, 0, 0);
                                DateTime date2A = new DateTime(dateTicks2A + initializeDateTimeTo2A.Ticks);

                                DataLogDate dateFormat2A = new DataLogDate(DateFormat);

                                markerDescription = string.Format("Date= {0}\n", dateFormat2A.getDateStr(date2A));
                                markerDescription += string.Format("Time= {0}\n", date2A.TimeOfDay.ToString());
                                markerDescription += string.Format("Distance= {0} {1}\n", 0, Displacement.getLengthUnitsStr()); // Z-Axis not support yet.
                                // Signal is printed with four decimals.
                                markerDescription += string.Format("Signal= {0} dBuV\n", AFrameRecordV1.dBuV.ToString("F4"));
                                markerDescription += string.Format("Frequency= {0} Hz\n", AFrameRecordV1.frequencyHz);
                                markerDescription += string.Format("Mode= {0}\n", "A-Frame");
                                markerDescription += string.Format("SD= {0}\n", AFrameRecordV1.direction);

                                // Pin color
                                if (AFrameRecordV1.direction == direction_e.FORWARD)
                                {
                                    pinColor = "green";
                                }
                                else if (AFrameRecordV1.direction == direction_e.BACKWARD)
                                {
                                    pinColor = "red";
                                }
                                break;

                            // The unversioned A_FRAME type uses the version 2 layout, with the
                            // same description and colour rules as version 1.
                            case logFiles_record_e.A_FRAME:
                                newAFrameLogFound = true;
                                pinColor = "blue";

                                AFrameRecordV2 = DatalogAFrameRecordV2.FromByteArray(dataArray, i * bytesPerSector);

                                long dateTicks2B = header.timeDate * TimeSpan.TicksPerSecond;
                                DateTime initializeDateTimeTo2B = new DateTime(1970, 1, 1, 0, 0, 0, 0);
                                DateTime date2B = new DateTime(dateTicks2B + initializeDateTimeTo2B.Ticks);

                                DataLogDate dateFormat2B = new DataLogDate(DateFormat);

                                markerDescription = string.Format("Date= {0}\n", dateFormat2B.getDateStr(date2B));
                                markerDescription += string.Format("Time= {0}\n", date2B.TimeOfDay.ToString());
                                markerDescription += string.Format("Distance= {0} {1}\n", 0, Displacement.getLengthUnitsStr()); // Z-Axis not support yet.
                                markerDescription += string.Format("Signal= {0} dBuV\n", AFrameRecordV2.dBuV.ToString("F4"));
                                markerDescription += string.Format("Frequency= {0} Hz\n", AFrameRecordV2.frequencyHz);
                                markerDescription += string.Format("Mode= {0}\n", "A-Frame");
                                markerDescription += string.Format("SD= {0}\n", AFrameRecordV2.direction);

                                // Pin color
                                if (AFrameRecordV2.direction == direction_e.FORWARD)
                                {
                                    pinColor = "green";
                                }
                                else if (AFrameRecordV2.direction == direction_e.BACKWARD)
                                {
                                    pinColor = "red";
                                }
                                break;

                            // Marker records carry depth, marker type and mode. Their pin colour
                            // comes from the marker type rather than from a direction.
                            case (logFiles_record_e.MARKER_V1):
                                newMarkerLogFound = true;
                                pinColor = "blue";

                                MarkerRecordV1 = DatalogMarkerRecordV1.FromByteArray(dataArray, i * bytesPerSector);

                                long dateTicks3A = header.timeDate * TimeSpan.TicksPerSecond;
                                DateTime initializeDateTimeTo3A = new DateTime(1970, 1, 1, 0, 0, 0, 0);
                                DateTime date3A = new DateTime(dateTicks3A + initializeDateTimeTo3A.Ticks);

                                DataLogDate dateFormat3A = new DataLogDate(DateFormat);

                                markerDescription = string.Format("Date= {0}\n", dateFormat3A.getDateStr(date3A));
                                markerDescription += string.Format("Time= {0}\n", date3A.TimeOfDay.ToString());
                                markerDescription += string.Format("Distance= {0} {1}\n", 0, Displacement.getLengthUnitsStr()); // Z-Axis not support yet.
                                markerDescription += string.Format("Depth= {0} {1}\n", Displacement.convertLength(MarkerRecordV1.depthMetres, logUnits).ToString("F2"), Displacement.getLengthUnitsStr());
                                markerDescription += string.Format("Marker= {0}\n", MarkerRecordV1.markerType);
                                markerDescription += string.Format("Mode= {0}\n", MarkerRecordV1.markerMode);

                                // Pin color
                                switch (MarkerRecordV1.markerType)
                                {
                                    // Two pairs of types share a colour. A marker type not listed
                                    // here keeps the blue set at the start of the case, the same
                                    // colour as Water.
                                    case (markerType_e.Power):
                                    case (markerType_e.Power_Europe):
                                        pinColor = "red";
                                        break;

                                    case (markerType_e.Gas):
                                        pinColor = "yellow";
                                        break;

                                    case (markerType_e.Non_Potable):
                                        pinColor = "purple";
                                        break;

                                    case (markerType_e.Sewage):
                                        pinColor = "green";
                                        break;

                                    case (markerType_e.Telecoms):
                                    case (markerType_e.CATV):
                                        pinColor = "orange";
                                        break;

                                    case (markerType_e.Water):
                                        pinColor = "blue";
                                        break;
                                }
                                break;

                            // The unversioned MARKER type uses the version 2 layout. Its colour
                            // table matches the version 1 table, so pins look the same across
                            // record versions.
                            case logFiles_record_e.MARKER:
                                newMarkerLogFound = true;
                                pinColor = "blue";

                                MarkerRecordV2 = DatalogMarkerRecordV2.FromByteArray(dataArray, i * bytesPerSector);

                                long dateTicks3B = header.timeDate * TimeSpan.TicksPerSecond;
                                DateTime initializeDateTimeTo3B = new DateTime(1970, 1, 1, 0, 0, 0, 0);
                                DateTime date3B = new DateTime(dateTicks3B + initializeDateTimeTo3B.Ticks);

                                DataLogDate dateFormat3B = new DataLogDate(DateFormat);

                                markerDescription = string.Format("Date= {0}\n", dateFormat3B.getDateStr(date3B));
                                markerDescription += string.Format("Time= {0}\n", date3B.TimeOfDay.ToString());
                                markerDescription += string.Format("Distance= {0} {1}\n", 0, Displacement.getLengthUnitsStr()); // Z-Axis not support yet.
                                markerDescription += string.Format("Depth= {0} {1}\n", Displacement.convertLength(MarkerRecordV2.depthMetres, logUnits).ToString("F2"), Displacement.getLengthUnitsStr());
                                markerDescription += string.Format("Marker= {0}\n", MarkerRecordV2.markerType);
                                markerDescription += string.Format("Mode= {0}\n", MarkerRecordV2.markerMode);

                                // Pin color
                                switch (MarkerRecordV2.markerType)
                                {
                                    case (markerType_e.Power):
                                    case (markerType_e.Power_Europe):
                                        pinColor = "red";
                                        break;

                                    case (markerType_e.Gas):
                                        pinColor = "yellow";
                                        break;

                                    case (markerType_e.Non_Potable):
                                        pinColor = "purple";
                                        break;

                                    case (markerType_e.Sewage):
                                        pinColor = "green";
                                        break;

                                    case (markerType_e.Telecoms):
                                    case (markerType_e.CATV):
                                        pinColor = "orange";
                                        break;

                                    case (markerType_e.Water):
                                        pinColor = "blue";
                                        break;
                                }
                                break;

                            // Defect Mapper records add the DM current, direction and frequency to
                            // the Locate fields. The pin colour follows dmDirection, not the
                            // locate direction.
                            case logFiles_record_e.DEFECT_MAPPER_V1:
                                newDmLogFound = true;
                                pinColor = "blue";

                                DmRecordV1 = DatalogDmRecordV1.FromByteArray(dataArray, i * bytesPerSector);

                                long dateTicks4B = header.timeDate * TimeSpan.TicksPerSecond;
                                DateTime initializeDateTimeTo4B = new DateTime(1970, 1, 1, 0, 0, 0, 0);
                                DateTime date4B = new DateTime(dateTicks4B + initializeDateTimeTo4B.Ticks);

                                DataLogDate dateFormat4B = new DataLogDate(DateFormat);

                                markerDescription = string.Format("Date= {0}\n", dateFormat4B.getDateStr(date4B));
                                markerDescription += string.Format("Time= {0}\n", date4B.TimeOfDay.ToString());
                                markerDescription += string.Format("Distance= {0} {1}\n", 0, Displacement.getLengthUnitsStr()); // Z-Axis not support yet.
                                markerDescription += string.Format("Depth= {0} {1}\n", Displacement.convertLength(DmRecordV1.depthMetres, logUnits).ToString("F2"), Displacement.getLengthUnitsStr());
                                markerDescription += string.Format("Current= {0} A\n", DmRecordV1.currentAmperes.ToString("F4"));
                                markerDescription += string.Format("Frequency= {0} Hz\n", DmRecordV1.frequencyHz);
                                markerDescription += string.Format("Mode= {0}\n", DmRecordV1.barGraphMode);
                                markerDescription += string.Format("DM Current= {0} A\n", DmRecordV1.dmCurrent.ToString("F4"));
                                markerDescription += string.Format("DM Direction= {0}\n", DmRecordV1.dmDirection);
                                // The DM frequency is formatted by
                                // DefectMapperLog.getDmFrequencyString rather than printed as the
                                // raw stored value.
                                markerDescription += string.Format("DM Frequency= {0}\n", DefectMapperLog.getDmFrequencyString(DmRecordV1.dmFrequency));

                                // Pin color
                                if (DmRecordV1.dmDirection == direction_e.FORWARD)
                                {
                                    // A FORWARD dmDirection gives green, BACKWARD gives red, and
                                    // any other value keeps the default blue.
                                    pinColor = "green";
                                }
                                else if (DmRecordV1.dmDirection == direction_e.BACKWARD)
                                {
                                    pinColor = "red";
                                }
                                break;

                            // The unversioned DEFECT_MAPPER type uses the version 2 layout and
                            // produces the same output as version 1.
                            case logFiles_record_e.DEFECT_MAPPER:
                                newDmLogFound = true;
                                pinColor = "blue";

                                DmRecordV2 = DatalogDmRecordV2.FromByteArray(dataArray, i * bytesPerSector);

                                long dateTicks4C = header.timeDate * TimeSpan.TicksPerSecond;
                                DateTime initializeDateTimeTo4C = new DateTime(1970, 1, 1, 0, 0, 0, 0);
                                DateTime date4C = new DateTime(dateTicks4C + initializeDateTimeTo4C.Ticks);

                                DataLogDate dateFormat4C = new DataLogDate(DateFormat);

                                markerDescription = string.Format("Date= {0}\n", dateFormat4C.getDateStr(date4C));
                                markerDescription += string.Format("Time= {0}\n", date4C.TimeOfDay.ToString());
                                markerDescription += string.Format("Distance= {0} {1}\n", 0, Displacement.getLengthUnitsStr()); // Z-Axis not support yet.
                                markerDescription += string.Format("Depth= {0} {1}\n", Displacement.convertLength(DmRecordV2.depthMetres, logUnits).ToString("F2"), Displacement.getLengthUnitsStr());
                                markerDescription += string.Format("Current= {0} A\n", DmRecordV2.currentAmperes.ToString("F4"));
                                markerDescription += string.Format("Frequency= {0} Hz\n", DmRecordV2.frequencyHz);
                                markerDescription += string.Format("Mode= {0}\n", DmRecordV2.barGraphMode);
                                markerDescription += string.Format("DM Current= {0} A\n", DmRecordV2.dmCurrent.ToString("F4"));
                                markerDescription += string.Format("DM Direction= {0}\n", DmRecordV2.dmDirection);
                                markerDescription += string.Format("DM Frequency= {0}\n", DefectMapperLog.getDmFrequencyString(DmRecordV2.dmFrequency));

                                // Pin color
                                if (DmRecordV2.dmDirection == direction_e.FORWARD)
                                {
                                    pinColor = "green";
                                }
                                else if (DmRecordV2.dmDirection == direction_e.BACKWARD)
                                {
                                    pinColor = "red";
                                }
                                break;
                        }

                        // if Logfile and GPS log have been extracted ...
                        if ((newLocateLogFound == true && newGpsLogFound == true)
                            || (newAFrameLogFound == true && newGpsLogFound == true)
                            || (newDmLogFound == true && newGpsLogFound == true)
                            || (newMarkerLogFound == true && newGpsLogFound == true))
                        {
                            // Clear flag
                            if (newLocateLogFound == true && newGpsLogFound == true)
                            {
                                // The checks run in the order Locate, A-Frame, Marker, Defect
                                // Mapper, and each one lowers the shared GPS flag, so only the
                                // first pending kind is cleared. For example, if Locate and Marker
                                // are both pending when a GPS record arrives, Locate is cleared
                                // and Marker waits for the next fix. The single placemark written
                                // here uses the latest description either way.
                                newLocateLogFound = newGpsLogFound = false;
                            }
                            if (newAFrameLogFound == true && newGpsLogFound == true)
                            {
                                newAFrameLogFound = newGpsLogFound = false;
                            }
                            if (newMarkerLogFound == true && newGpsLogFound == true)
                            {
                                newMarkerLogFound = newGpsLogFound = false;
                            }
                            if (newDmLogFound == true && newGpsLogFound == true)
                            {
                                newDmLogFound = newGpsLogFound = false;
                            }

                            // Create new point to place the placemark
                            point = new Point();
                            // An invalid fix still produces a placemark, placed at 0,0, so
                            // numbering and the line stay in step with the paired records.
                            if(gpsLog.gpsDataValid)
                            {
                                // The Vector takes latitude first and longitude second, the order
                                // of SharpKml's two-argument constructor.
                                point.Coordinate = new SharpKml.Base.Vector(gpsLog.latitude, gpsLog.longitude);
                            }
                            else
                            {
                                point.Coordinate = new SharpKml.Base.Vector(0, 0);
                            }

                            // Create a new placemarker to add description 
                            placemark = new Placemark();
                            placemarkDescription = new Description();
                            // Incremented before use, so the first placemark is named 1.
                            logCount++;
                            // Names are numbers in write order, so they match the vertex order of
                            // the joining line.
                            placemark.Name = logCount.ToString();

                            // Add description
                            placemarkDescription.Text = markerDescription;
                            // The text comes from the last measurement record decoded before this
                            // pairing completed.
                            placemark.Description = placemarkDescription;
                            placemark.Geometry = point;

                            // Build the lines up.
                            lineLocationCollection.Add(point.Coordinate);

                            // Select Pin color
                            string styleUrl = string.Format("#{0}", pinColor);
                            // A relative URI such as #green points at the style of that name added
                            // at the top of the method.
                            placemark.StyleUrl = new Uri(styleUrl, UriKind.Relative);

                            // Add the placemarker to the Document object
                            kml.AddFeature(placemark);
                        }
                    }
                }

                // start of next run...
                logsRemaining -= maxLogsInBuffer;
                // For example, with count 250 and maxLogsInBuffer 100, logsRemaining goes 250,
                // 150, 50, -50, giving three batches. Meanwhile nextLogIndex moves by however many
                // logs each batch returned.
                nextLogIndex += logsReceived;
            } while (logsRemaining > 0);

            // Join the points with a line.
             placemark = new Placemark();

            // Create a stle for the line.

            // Create a style and set its properties
            Style style = new Style();
            // The joining line gets its own inline style on its placemark rather than one of the
            // shared pin styles.
            LineStyle lineStyle = new LineStyle();
            // In KML's aabbggrr order this value is opaque blue.
            lineStyle.Color = SharpKml.Base.Color32.Parse("ffff0000");
            // KML line width is measured in pixels.
            lineStyle.Width = 3;
            style.Line = lineStyle;

            // Add the style to the placemarker
            placemark.AddStyle(style);

            // Create a LineString and add some coordinates
            LineString lineString = new LineString();
            // Holds every placemark coordinate in write order. With no placemarks written, the
            // line has no coordinates.
            lineString.Coordinates = lineLocationCollection;

            // Set the placemark's geometry
            placemark.Geometry = lineString;

            // Add the placemark to the document
            kml.AddFeature(placemark);


            // Create a KmlFile with the document
            // and add the namespace prefixes we'll use
            SharpKml.Dom.Kml kmlCode = new SharpKml.Dom.Kml();
            // Declares the gx extension and Atom namespaces on the root element under these
            // prefixes.
            kmlCode.AddNamespacePrefix("gx", SharpKml.Base.KmlNamespaces.GX22Namespace);
            kmlCode.AddNamespacePrefix("atom", SharpKml.Base.KmlNamespaces.AtomNamespace);
            // The Document built above becomes the root's only feature.
            kmlCode.Feature = kml;
            // KmlFile.Create wraps the root element so it can be written out with Save.
            SharpKml.Engine.KmlFile kmlFile = SharpKml.Engine.KmlFile.Create(kmlCode, false);

            // Save to a file
            using (var stream = File.Open(fileName, FileMode.Create))
            {
                // FileMode.Create truncates an existing file of that name or creates a new one.
                // The using block closes the stream even if Save throws.
                kmlFile.Save(stream);
            }

            // Returns the requested count, not logCount or the number of logs actually read.
            return count;
        }
    }
}
