/*
 * Exports logged survey sectors as a zipped point shapefile, and builds the attribute column
 * layouts used for shapefile export of each log type. SaveShpFormat writes a WGS 84 .prj file and
 * then opens a shapefile writer in a temporary "ShpFiles" folder. It reads the log in buffer-sized
 * batches and decodes each sector whose CRC passes. Each time a data sector and a GPS sector have
 * both been seen, it writes one point. It then zips the folder into the requested file and deletes
 * the folder. GetFieldDescriptors returns the dBase column list for one log type and reports
 * attribute and feature counts through ref parameters.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;

namespace dorriFen
{
    public partial class DataLogTab : TabBase, INotifyPropertyChanged
    {
        /// <summary>
        /// Exports count log entries, starting at entry start, to fileName as a zip holding one
        /// point shapefile, and returns count unchanged whatever number of points was written.
        /// Attribute strings and the coordinate are not reset between sectors. A point combines the
        /// latest decoded data sector with the latest GPS position, so the order of sectors in the
        /// log decides what each exported row contains.
        /// </summary>
        private int SaveShpFormat(string fileName, int start, int count)
        {
            // current is the index passed to getLogs for the next batch, and it advances by the
            // number of entries each batch returned.
            int current = start;
            // records counts down by the buffer size after each batch. It ends the do-while when
            // it reaches zero or below.
            int records = count;

            // These nine strings hold the attribute columns of the next point. They are declared
            // outside the loops so they survive from a data sector to the later GPS sector that
            // triggers the write.
            string strLogDate = "";
            string strTime = "";
            string strDistance = "";
            string strSignal ="";
            string strDepth = "";
            string strCurrent = "";
            string strFrequency = "";
            string strDirection = "";
            string strMode = "";
            // One point object receives every GPS position. It keeps the last decoded longitude
            // and latitude until another GPS sector overwrites it.
            EGIS.ShapeFileLib.PointD latLng = new  EGIS.ShapeFileLib.PointD();
            // logNumber counts written points, not scanned sectors. The first point gets 1 because
            // it is incremented before use.
            int logNumber = 0;

            // The distance unit is read once, so every depth in this export is converted with the
            // same unit even if DistanceUnits changes while the export runs.
            DatalogDistanceUnits distanceUnit = DistanceUnits;
            // clearAllFlags runs before any sector is read. The pairing test further down expects
            // the new...Found flags to start this export unset; otherwise a data flag left over
            // from earlier work could pair with the first GPS sector here.
            clearAllFlags();


            PelraVanFile.PelraVanFileBase vbFile = new PelraVanFile.PelraVanFileBase();
            // The shapefile set is built in a "ShpFiles" subfolder of the library folder. The
            // whole folder is zipped and then deleted at the end, so anything else placed there
            // goes into the archive and is removed too.
            string resultPath = Path.Combine(vbFile.LibraryFolder(), "ShpFiles");
            if (!Directory.Exists(resultPath))
            {
                Directory.CreateDirectory(resultPath);
            }

            // The shapefile base name comes from the output name without its extension. For
            // example, "job7.zip" yields job7.shp, job7.shx, job7.dbf and job7.prj inside the
            // archive.
            string coordFile = Path.GetFileNameWithoutExtension(fileName);
            string prjFileName = coordFile + ".prj";
            // The .prj file is written and closed before the shapefile writer is created, so it
            // already sits in the folder when the folder is zipped.
            StreamWriter prjFile = new StreamWriter(Path.Combine(resultPath, prjFileName));
            // This is the WKT for geographic WGS 84 coordinates in degrees, matching the
            // longitude/latitude values stored as X/Y below.
            string projectionWkt = "GEOGCS[\"WGS 84\",DATUM[\"WGS_1984\",SPHEROID[\"WGS 84\",6378137,298.257223563]],PRIMEM[\"Greenwich\",0],UNIT[\"degree\",0.0174532925199433]]";
            prjFile.WriteLine(projectionWkt);
            prjFile.Close();

            // create a list of DBF fields 
            List<EGIS.ShapeFileLib.DbfFieldDesc> dbfFields = new List<EGIS.ShapeFileLib.DbfFieldDesc>();
            // This counter is used as RecordOffset here, so the ten fields get the values 0 to 9.
            // The Fields array built for each point must keep this exact column order.
            int i = 0; // index used to track the position of each field definition in a dbf record
            // add the logFileNumber field
            dbfFields.Add(new EGIS.ShapeFileLib.DbfFieldDesc { FieldName = "LogNumber", FieldType = EGIS.ShapeFileLib.DbfFieldType.Number, FieldLength = 6, RecordOffset = i++ });
            // add date field 
            dbfFields.Add(new EGIS.ShapeFileLib.DbfFieldDesc { FieldName = "Date", FieldType = EGIS.ShapeFileLib.DbfFieldType.Character, FieldLength = 16, RecordOffset = i++ });
            // add time field
            dbfFields.Add(new EGIS.ShapeFileLib.DbfFieldDesc { FieldName = "Time", FieldType = EGIS.ShapeFileLib.DbfFieldType.Character, FieldLength = 16, RecordOffset = i++ });
            // add distance field
            dbfFields.Add(new EGIS.ShapeFileLib.DbfFieldDesc { FieldName = "Distance", FieldType = EGIS.ShapeFileLib.DbfFieldType.Float, FieldLength = 10, RecordOffset = i++ });
            // add signal field
            dbfFields.Add(new EGIS.ShapeFileLib.DbfFieldDesc { FieldName = "Signal", FieldType = EGIS.ShapeFileLib.DbfFieldType.Float, FieldLength = 10, RecordOffset = i++ });
            // add depth field
            dbfFields.Add(new EGIS.ShapeFileLib.DbfFieldDesc { FieldName = "Depth", FieldType = EGIS.ShapeFileLib.DbfFieldType.Float, FieldLength = 10, RecordOffset = i++ });
            // add current field
            dbfFields.Add(new EGIS.ShapeFileLib.DbfFieldDesc { FieldName = "Current", FieldType = EGIS.ShapeFileLib.DbfFieldType.Float, FieldLength = 10, RecordOffset = i++ });
            // add frequency field
            dbfFields.Add(new EGIS.ShapeFileLib.DbfFieldDesc { FieldName = "Frequency", FieldType = EGIS.ShapeFileLib.DbfFieldType.Number, FieldLength = 6, RecordOffset = i++ });
            // add mode field
            dbfFields.Add(new EGIS.ShapeFileLib.DbfFieldDesc { FieldName = "Mode", FieldType = EGIS.ShapeFileLib.DbfFieldType.Character, FieldLength = 16, RecordOffset = i++ });
            // add direction field
            dbfFields.Add(new EGIS.ShapeFileLib.DbfFieldDesc { FieldName = "Direction", FieldType = EGIS.ShapeFileLib.DbfFieldType.Character, FieldLength = 16, RecordOffset = i++ });

            // open shape file for writing 
            EGIS.ShapeFileLib.DbfFieldDesc[] dbfFieldsArray = dbfFields.ToArray();
            // The writer creates the .shp, .shx and .dbf files named coordFile in resultPath for
            // Point geometry with the ten columns above. Everything after this runs inside try so
            // the writer is closed even when decoding or writing throws.
            EGIS.ShapeFileLib.ShapeFileWriter shapeFile = EGIS.ShapeFileLib.ShapeFileWriter.CreateWriter(resultPath, coordFile, EGIS.ShapeFileLib.ShapeType.Point, dbfFieldsArray);
            // write all records to the file
            try
            {
                // This is a do-while, so getLogs is called at least once even when count is zero
                // or negative.
                do
                {
                    // The returned value is used as the number of sectors to scan in dataArray for
                    // this batch. Sector idx starts at byte idx * bytesPerSector.
                    int logs = getLogs(current, records);
                    // Sectors are visited in stored order. That order matters because a point is
                    // emitted at the sector that completes a data/GPS pair.
                    for (Int32 idx = 0; idx < logs; idx++)
                    {
                        // A sector that fails verifyCrc is skipped entirely. It sets no flag and
                        // changes neither the strings nor the coordinate.
                        if (verifyCrc(idx) == true)
                        {
                            //convert data in to array structure
                            header = DatalogHeader.FromByteArray(dataArray, idx * bytesPerSector);
                            // Header types with no case here leave the flags, strings and
                            // coordinate untouched. They can still reach the pairing test, but
                            // cannot change its outcome.
                            switch (header.type)
                            {
                                // Every data case (locate, A-frame, marker, defect mapper) assigns
                                // all nine attribute strings. So a point never carries a value
                                // left behind by a different record type, only values from the
                                // most recent data sector.
                                case logFiles_record_e.LOCATE_V1:
                                    {
                                        newLocateLogFound = true;
                                        LocateRecordV1 = DatalogLocateRecordV1.FromByteArray(dataArray, idx * bytesPerSector);
                                        // The header time is whole seconds since 1970-01-01, and
                                        // it is scaled to 100-nanosecond ticks. For example, 90061
                                        // s becomes 900,610,000,000 ticks, which after the epoch
                                        // offset gives 1970-01-02 01:01:01.
                                        Int64 timedate = header.timeDate * 10000000L;
                                        DateTime epocDate = new DateTime(1970, 1, 1);
                                        DateTime logTime = new DateTime(timedate + epocDate.Ticks);
                                        DataLogDate logDateTime = new DataLogDate(DateFormat);
                                        strLogDate = logDateTime.getDateStr(logTime);
                                        // TimeOfDay of a whole-second time prints as "hh:mm:ss",
                                        // for example "01:01:01". The date part goes through
                                        // DataLogDate using the DateFormat setting.
                                        strTime = logTime.TimeOfDay.ToString();
                                        strSignal = "N/A";
                                        // The Distance column is always written as "0" for every
                                        // record type in this export.
                                        strDistance = string.Format("{0}", 0);
                                        // Depth is stored in metres and converted to the unit
                                        // captured at the start, then printed with two decimals.
                                        // Current is printed with four.
                                        strDepth = Displacement.convertLength(LocateRecordV1.depthMetres, distanceUnit).ToString("F2");
                                        strCurrent = LocateRecordV1.currentAmperes.ToString("F4");
                                        strFrequency = LocateRecordV1.frequencyHz.ToString();
                                        strMode = LocateRecordV1.barGraphMode.ToString();
                                        strDirection = LocateRecordV1.direction.ToString();
                                    }
                                    break;
                                // This uses the same column mapping as LOCATE_V1. Only the record
                                // layout used to decode the sector differs.
                                case logFiles_record_e.LOCATE_V2:
                                    {
                                        newLocateLogFound = true;
                                        LocateRecordV2 = DatalogLocateRecordV2.FromByteArray(dataArray, idx * bytesPerSector);
                                        Int64 timedate = header.timeDate * 10000000L;
                                        DateTime epocDate = new DateTime(1970, 1, 1);
                                        DateTime logTime = new DateTime(timedate + epocDate.Ticks);
                                        DataLogDate logDateTime = new DataLogDate(DateFormat);
                                        strLogDate = logDateTime.getDateStr(logTime);
                                        strTime = logTime.TimeOfDay.ToString();
                                        strSignal = "N/A";
                                        strDistance = string.Format("{0}", 0);
                                        strDepth = Displacement.convertLength(LocateRecordV2.depthMetres, distanceUnit).ToString("F2");
                                        strCurrent = LocateRecordV2.currentAmperes.ToString("F4");
                                        strFrequency = LocateRecordV2.frequencyHz.ToString();
                                        strMode = LocateRecordV2.barGraphMode.ToString();
                                        strDirection = LocateRecordV2.direction.ToString();
                                    }
                                    break;
                                // This uses the same column mapping as LOCATE_V1, decoded with the
                                // V3 layout.
                                case logFiles_record_e.LOCATE_V3:
                                    {
                                        newLocateLogFound = true;
                                        LocateRecordV3 = DatalogLocateRecordV3.FromByteArray(dataArray, idx * bytesPerSector);
                                        Int64 timedate = header.timeDate * 10000000L;
                                        DateTime epocDate = new DateTime(1970, 1, 1);
                                        DateTime logTime = new DateTime(timedate + epocDate.Ticks);
                                        DataLogDate logDateTime = new DataLogDate(DateFormat);
                                        strLogDate = logDateTime.getDateStr(logTime);
                                        strTime = logTime.TimeOfDay.ToString();
                                        strSignal = "N/A";
                                        strDistance = string.Format("{0}", 0);
                                        strDepth = Displacement.convertLength(LocateRecordV3.depthMetres, distanceUnit).ToString("F2");
                                        strCurrent = LocateRecordV3.currentAmperes.ToString("F4");
                                        strFrequency = LocateRecordV3.frequencyHz.ToString();
                                        strMode = LocateRecordV3.barGraphMode.ToString();
                                        strDirection = LocateRecordV3.direction.ToString();
                                    }
                                    break;
                                // This uses the same column mapping as LOCATE_V1, decoded with the
                                // V4 layout.
                                case logFiles_record_e.LOCATE_V4:
                                    {
                                        newLocateLogFound = true;
                                        LocateRecordV4 = DatalogLocateRecordV4.FromByteArray(dataArray, idx * bytesPerSector);
                                        Int64 timedate = header.timeDate * 10000000L;
                                        DateTime epocDate = new DateTime(1970, 1, 1);
                                        DateTime logTime = new DateTime(timedate + epocDate.Ticks);
                                        DataLogDate logDateTime = new DataLogDate(DateFormat);
                                        strLogDate = logDateTime.getDateStr(logTime);
                                        strTime = logTime.TimeOfDay.ToString();
                                        strSignal = "N/A";
                                        strDistance = string.Format("{0}", 0);
                                        strDepth = Displacement.convertLength(LocateRecordV4.depthMetres, distanceUnit).ToString("F2");
                                        strCurrent = LocateRecordV4.currentAmperes.ToString("F4");
                                        strFrequency = LocateRecordV4.frequencyHz.ToString();
                                        strMode = LocateRecordV4.barGraphMode.ToString();
                                        strDirection = LocateRecordV4.direction.ToString();
                                    }
                                    break;
                                // The current LOCATE type is decoded with the V5 layout and uses
                                // the same column mapping as the older locate versions.
                                case logFiles_record_e.LOCATE:
                                    {
                                        newLocateLogFound = true;
                                        LocateRecordV5 = DatalogLocateRecordV5.FromByteArray(dataArray, idx * bytesPerSector);
                                        Int64 timedate = header.timeDate * 10000000L;
                                        DateTime epocDate = new DateTime(1970, 1, 1);
                                        DateTime logTime = new DateTime(timedate + epocDate.Ticks);
                                        DataLogDate logDateTime = new DataLogDate(DateFormat);
                                        strLogDate = logDateTime.getDateStr(logTime);
                                        strTime = logTime.TimeOfDay.ToString();
                                        strSignal = "N/A";
                                        strDistance = string.Format("{0}", 0);
                                        strDepth = Displacement.convertLength(LocateRecordV5.depthMetres, distanceUnit).ToString("F2");
                                        strCurrent = LocateRecordV5.currentAmperes.ToString("F4");
                                        strFrequency = LocateRecordV5.frequencyHz.ToString();
                                        strMode = LocateRecordV5.barGraphMode.ToString();
                                        strDirection = LocateRecordV5.direction.ToString();
                                    }
                                    break;
                                // GPS cases change only the coordinate and the GPS flag. They
                                // leave the attribute strings as the last data sector set them,
                                // which is what gets paired with this position.
                                case logFiles_record_e.GPS_V1:
                                    {
                                        newGpsLogFound = true;
                                        GpsRecordV1 = DatalogGpsRecordV1.FromByteArray(dataArray, idx * bytesPerSector);
                                        // When the GPS record is flagged invalid, the point is
                                        // placed at longitude 0, latitude 0 instead of keeping the
                                        // previous position.
                                        if (GpsRecordV1.gpsDataValid == true)
                                        {
                                            // Shapefile points use X for longitude and Y for
                                            // latitude, matching the axis order of the geographic
                                            // WKT in the .prj.
                                            latLng.X = GpsRecordV1.longitude;
                                            latLng.Y = GpsRecordV1.latitude;
                                        }
                                        else
                                        {
                                            latLng.X = 0;
                                            latLng.Y = 0;
                                        }
                                    }
                                    break;
                                case logFiles_record_e.GPS_V2:
                                    {
                                        newGpsLogFound = true;
                                        GpsRecordV2 = DatalogGpsRecordV2.FromByteArray(dataArray, idx * bytesPerSector);
                                        if (GpsRecordV2.gpsDataValid == true)
                                        {
                                            latLng.X = GpsRecordV2.longitude;
                                            latLng.Y = GpsRecordV2.latitude;
                                        }
                                        else
                                        {
                                            latLng.X = 0;
                                            latLng.Y = 0;
                                        }
                                    }
                                    break;
                                case logFiles_record_e.GPS_V3:
                                    {
                                        newGpsLogFound = true;
                                        GpsRecordV3 = DatalogGpsRecordV3.FromByteArray(dataArray, idx * bytesPerSector);
                                        if (GpsRecordV3.gpsDataValid == true)
                                        {
                                            latLng.X = GpsRecordV3.longitude;
                                            latLng.Y = GpsRecordV3.latitude;
                                        }
                                        else
                                        {
                                            latLng.X = 0;
                                            latLng.Y = 0;
                                        }
                                    }
                                    break;
                                // GPS_V4 and the current GPS type share the V4 layout and are
                                // handled identically.
                                case logFiles_record_e.GPS_V4:
                                case logFiles_record_e.GPS:
                                    {
                                        newGpsLogFound = true;
                                        GpsRecordV4 = DatalogGpsRecordV4.FromByteArray(dataArray, idx * bytesPerSector);
                                        if (GpsRecordV4.gpsDataValid == true)
                                        {
                                            latLng.X = GpsRecordV4.longitude;
                                            latLng.Y = GpsRecordV4.latitude;
                                        }
                                        else
                                        {
                                            latLng.X = 0;
                                            latLng.Y = 0;
                                        }
                                    }
                                    break;
                                // A-frame records carry a signal level but no depth or current.
                                // Signal is printed with four decimals, Depth and Current become
                                // "N/A", and Mode is the fixed text "A-Frame".
                                case logFiles_record_e.A_FRAME_V1:
                                    {
                                        newAFrameLogFound = true;
                                        AFrameRecordV1 = DatalogAFrameRecordV1.FromByteArray(dataArray, idx * bytesPerSector);
                                        Int64 timedate = header.timeDate * 10000000L;
                                        DateTime epocDate = new DateTime(1970, 1, 1);
                                        DateTime logTime = new DateTime(timedate + epocDate.Ticks);
                                        DataLogDate logDateTime = new DataLogDate(DateFormat);
                                        strLogDate = logDateTime.getDateStr(logTime);
                                        strTime = logTime.TimeOfDay.ToString();
                                        strSignal = AFrameRecordV1.dBuV.ToString("F4");
                                        strDistance = string.Format("{0}", 0);
                                        strFrequency = AFrameRecordV1.frequencyHz.ToString();
                                        strDirection = AFrameRecordV1.direction.ToString();
                                        // This chained assignment sets both strDepth and
                                        // strCurrent to "N/A".
                                        strDepth = strCurrent = "N/A";
                                        strMode = "A-Frame";
                                    }
                                    break;
                                // The current A_FRAME type is decoded with the V2 layout and fills
                                // the columns the same way as A_FRAME_V1.
                                case logFiles_record_e.A_FRAME:
                                    {
                                        newAFrameLogFound = true;
                                        AFrameRecordV2 = DatalogAFrameRecordV2.FromByteArray(dataArray, idx * bytesPerSector);
                                        Int64 timedate = header.timeDate * 10000000L;
                                        DateTime epocDate = new DateTime(1970, 1, 1);
                                        DateTime logTime = new DateTime(timedate + epocDate.Ticks);
                                        DataLogDate logDateTime = new DataLogDate(DateFormat);
                                        strLogDate = logDateTime.getDateStr(logTime);
                                        strTime = logTime.TimeOfDay.ToString();
                                        strSignal = AFrameRecordV2.dBuV.ToString("F4");
                                        strDistance = string.Format("{0}", 0);
                                        strFrequency = AFrameRecordV2.frequencyHz.ToString();
                                        strDirection = AFrameRecordV2.direction.ToString();
                                        strDepth = strCurrent = "N/A";
                                        strMode = "A-Frame";
                                    }
                                    break;
                                // Marker records reuse the shared columns differently. The
                                // Frequency column receives the marker type and Mode receives the
                                // marker mode, while Current, Direction and Signal are "N/A".
                                case logFiles_record_e.MARKER_V1:
                                    {
                                        newMarkerLogFound = true;
                                        MarkerRecordV1 = DatalogMarkerRecordV1.FromByteArray(dataArray, idx * bytesPerSector);
                                        Int64 timedate = header.timeDate * 10000000L;
                                        DateTime epocDate = new DateTime(1970, 1, 1);
                                        DateTime logTime = new DateTime(timedate + epocDate.Ticks);
                                        DataLogDate logDateTime = new DataLogDate(DateFormat);
                                        strLogDate = logDateTime.getDateStr(logTime);
                                        strTime = logTime.TimeOfDay.ToString();
                                        strDistance = string.Format("{0}", 0);
                                        // Because the shapefile has a single fixed column set, the
                                        // marker type is stored in the Frequency column.
                                        strFrequency = MarkerRecordV1.markerType.ToString();
                                        strDepth = Displacement.convertLength(MarkerRecordV1.depthMetres, distanceUnit).ToString("F2");
                                        strCurrent = strDirection = strSignal = "N/A";
                                        strMode = MarkerRecordV1.markerMode.ToString();
                                    }
                                    break;
                                // The current MARKER type is decoded with the V2 layout and mapped
                                // exactly like MARKER_V1.
                                case logFiles_record_e.MARKER:
                                    {
                                        newMarkerLogFound = true;
                                        MarkerRecordV2 = DatalogMarkerRecordV2.FromByteArray(dataArray, idx * bytesPerSector);
                                        Int64 timedate = header.timeDate * 10000000L;
                                        DateTime epocDate = new DateTime(1970, 1, 1);
                                        DateTime logTime = new DateTime(timedate + epocDate.Ticks);
                                        DataLogDate logDateTime = new DataLogDate(DateFormat);
                                        strLogDate = logDateTime.getDateStr(logTime);
                                        strTime = logTime.TimeOfDay.ToString();
                                        strDistance = string.Format("{0}", 0);
                                        strFrequency = MarkerRecordV2.markerType.ToString();
                                        strDepth = Displacement.convertLength(MarkerRecordV2.depthMetres, distanceUnit).ToString("F2");
                                        strCurrent = strDirection = strSignal = "N/A";
                                        strMode = MarkerRecordV2.markerMode.ToString();
                                    }
                                    break;
                                // Defect-mapper sectors fill the columns like locate sectors,
                                // except that Direction comes from dmDirection.
                                case logFiles_record_e.DEFECT_MAPPER_V1:
                                    {
                                        newDmLogFound = true;
                                        DmRecordV1 = DatalogDmRecordV1.FromByteArray(dataArray, idx * bytesPerSector);
                                        Int64 timedate = header.timeDate * 10000000L;
                                        DateTime epocDate = new DateTime(1970, 1, 1);
                                        DateTime logTime = new DateTime(timedate + epocDate.Ticks);
                                        DataLogDate logDateTime = new DataLogDate(DateFormat);
                                        strLogDate = logDateTime.getDateStr(logTime);
                                        strTime = logTime.TimeOfDay.ToString();
                                        strSignal = "N/A";
                                        strDistance = string.Format("{0}", 0);
                                        strDepth = Displacement.convertLength(DmRecordV1.depthMetres, distanceUnit).ToString("F2");
                                        strCurrent = DmRecordV1.currentAmperes.ToString("F4");
                                        strFrequency = DmRecordV1.frequencyHz.ToString();
                                        strMode = DmRecordV1.barGraphMode.ToString();
                                        strDirection = DmRecordV1.dmDirection.ToString();
                                    }
                                    break;
                                // The current DEFECT_MAPPER type is decoded with the V2 layout and
                                // mapped exactly like DEFECT_MAPPER_V1.
                                case logFiles_record_e.DEFECT_MAPPER:
                                    {
                                        newDmLogFound = true;
                                        DmRecordV2 = DatalogDmRecordV2.FromByteArray(dataArray, idx * bytesPerSector);
                                        Int64 timedate = header.timeDate * 10000000L;
                                        DateTime epocDate = new DateTime(1970, 1, 1);
                                        DateTime logTime = new DateTime(timedate + epocDate.Ticks);
                                        DataLogDate logDateTime = new DataLogDate(DateFormat);
                                        strLogDate = logDateTime.getDateStr(logTime);
                                        strTime = logTime.TimeOfDay.ToString();
                                        strSignal = "N/A";
                                        strDistance = string.Format("{0}", 0);
                                        strDepth = Displacement.convertLength(DmRecordV2.depthMetres, distanceUnit).ToString("F2");
                                        strCurrent = DmRecordV2.currentAmperes.ToString("F4");
                                        strFrequency = DmRecordV2.frequencyHz.ToString();
                                        strMode = DmRecordV2.barGraphMode.ToString();
                                        strDirection = DmRecordV2.dmDirection.ToString();
                                    }
                                    break;
                            }

                            // A point is written only once a GPS sector and some data sector have
                            // both been seen since the last write, in either order. For example,
                            // the sector sequence locate, GPS, locate, locate, GPS writes two
                            // points: at the second and fifth sectors. The second point carries
                            // the fourth sector's attributes.
                            if ((newLocateLogFound && newGpsLogFound)
                                || (newAFrameLogFound && newGpsLogFound)
                                || (newDmLogFound && newGpsLogFound)
                                || (newMarkerLogFound && newGpsLogFound))
                            {
                                // The pairs are tested in order, and the first match also clears
                                // newGpsLogFound. If two data flags are set at once, only the
                                // first matching one is cleared, and the other stays set to wait
                                // for the next GPS sector.
                                if (newLocateLogFound && newGpsLogFound)
                                {
                                    newLocateLogFound = newGpsLogFound = false;
                                }
                                if (newAFrameLogFound && newGpsLogFound)
                                {
                                    newAFrameLogFound = newGpsLogFound = false;
                                }
                                if (newMarkerLogFound && newGpsLogFound)
                                {
                                    newMarkerLogFound =  newGpsLogFound = false;
                                }
                                if (newDmLogFound && newGpsLogFound)
                                {
                                    newDmLogFound = newGpsLogFound = false;
                                }

                                // The counter is incremented before it is written, so point
                                // numbers run 1, 2, 3 in write order across all batches.
                                logNumber++;
                                // Each point record holds exactly one vertex, the most recent GPS
                                // position.
                                EGIS.ShapeFileLib.PointD[] points = new EGIS.ShapeFileLib.PointD[] { latLng };

                                // The ten strings must follow the order of the dbfFields columns.
                                // Moving one here without moving its descriptor would put values
                                // under the wrong column names.
                                string[] Fields = new string[10] { logNumber.ToString(), strLogDate, strTime, strDistance, strSignal, strDepth, strCurrent, strFrequency, strMode, strDirection };

                                // The point count passed in is points.Length, which is always 1
                                // here.
                                shapeFile.AddRecord(points, points.Length, Fields);
                            }
                        }
                    }
                    // records drops by the full buffer size even when getLogs returned fewer
                    // entries. For example, count 250 with maxLogsInBuffer 100 leaves 150, then
                    // 50, then -50, giving three batches.
                    records -= maxLogsInBuffer;
                    current += logs;
                } while (records > 0);
            }
            finally
            {
                // The writer is closed whether or not an exception escaped the loop. The zip and
                // folder cleanup below run only when the loop completed without throwing.
                shapeFile.Close();
            }
            // An existing archive at fileName is deleted first, because
            // ZipFile.CreateFromDirectory throws an IOException when the destination file already
            // exists.
            if (File.Exists(fileName))
            {
                File.Delete(fileName);
            }
            // Every file in resultPath goes into the archive: the .prj written above plus the
            // .shp, .shx and .dbf files produced by the writer.
            System.IO.Compression.ZipFile.CreateFromDirectory(resultPath, fileName);
            // The folder is removed recursively after zipping, so the zip at fileName is the only
            // output left.
            Directory.Delete(resultPath, true);

            // The caller gets back the requested count, not the number of points written or
            // sectors read.
            return count;
        }

        /// <summary>
        /// Returns the dBase column layout for one log type, with RecordOffset holding each
        /// column's byte offset within a record. It also sets maxAttributes and containsFeatures
        /// through the ref parameters. Only the locate branch computes them, and only the RTK
        /// locate layout adds columns based on containsFeatures. LOG_SELFTEST, LOG_WARNINGS and any
        /// type without a case return an empty array.
        /// </summary>
        private EGIS.ShapeFileLib.DbfFieldDesc[] GetFieldDescriptors (LogTypeItem type2extract, bool RTKvariant, ref int maxAttributes, ref bool containsFeatures)
        {
            List<EGIS.ShapeFileLib.DbfFieldDesc> descList = new List<EGIS.ShapeFileLib.DbfFieldDesc>();
            // Unlike SaveShpFormat, offset here accumulates byte widths. Each descriptor's
            // RecordOffset is the sum of the FieldLengths before it, so each offset line must
            // follow its own descriptor and use the same width.
            int offset = 0;
            // Both ref outputs are reset first, so the caller gets 0 and false for every type
            // except LOG_LOCATE, which recomputes them below.
            maxAttributes = 0;
            containsFeatures = false;
            switch (type2extract)
            {
                case LogTypeItem.LOG_LOCATE:
                    // Iterate through all the locate records to find the highest attribute count and whether any record holds a feature.
                    bool contains = false;
                    // This scans every entry in locateList to find the largest getAttributeCount
                    // value and whether getFeatureValid returns true for any entry. With an empty
                    // list, maxAttributes stays 0 and containsFeatures stays false.
                    foreach (LocateLog loc in this.locateList)
                    {
                        int temp = loc.getAttributeCount ();
                        if (temp > maxAttributes)
                            maxAttributes = temp;
                        contains = contains || loc.getFeatureValid ();
                    }
                    containsFeatures = contains;

                    // The RTK layout adds three leading columns. SurveyNo, Utility and LogEvent
                    // take offsets 0, 6 and 22, which moves LogNumber to offset 38 instead of 0.
                    if (RTKvariant)
                    {
                        descList.Add (new EGIS.ShapeFileLib.DbfFieldDesc () { FieldName = "SurveyNo", FieldType = EGIS.ShapeFileLib.DbfFieldType.Number, FieldLength = 6, RecordOffset = offset });
                        offset = (offset + 6);
                        descList.Add (new EGIS.ShapeFileLib.DbfFieldDesc () { FieldName = "Utility", FieldType = EGIS.ShapeFileLib.DbfFieldType.Character, FieldLength = 16, RecordOffset = offset });
                        offset = (offset + 16);
                        descList.Add (new EGIS.ShapeFileLib.DbfFieldDesc () { FieldName = "LogEvent", FieldType = EGIS.ShapeFileLib.DbfFieldType.Character, FieldLength = 16, RecordOffset = offset });
                        offset = (offset + 16);
                    }
                    // These shared locate columns come in both variants. Without RTK their offsets
                    // are LogNumber 0, Date 6, Time 22, IncDist 38, AccDist 48, Current 58,
                    // Direction 68, Depth 84, Frequency 94, LocateView 100 and Mode 116.
                    descList.Add (new EGIS.ShapeFileLib.DbfFieldDesc () { FieldName = "LogNumber", FieldType = EGIS.ShapeFileLib.DbfFieldType.Number, FieldLength = 6, RecordOffset = offset });
                    offset = (offset + 6);
                    descList.Add (new EGIS.ShapeFileLib.DbfFieldDesc () { FieldName = "Date", FieldType = EGIS.ShapeFileLib.DbfFieldType.Character, FieldLength = 16, RecordOffset = offset });
                    offset = (offset + 16);
                    descList.Add (new EGIS.ShapeFileLib.DbfFieldDesc () { FieldName = "Time", FieldType = EGIS.ShapeFileLib.DbfFieldType.Character, FieldLength = 16, RecordOffset = offset });
                    offset = (offset + 16);
                    // Float columns in this method are 10 wide with 3 decimals. Number columns are
                    // 6 wide with no decimals, and Character columns are 16 wide, except GPStime.
                    descList.Add (new EGIS.ShapeFileLib.DbfFieldDesc () { FieldName = "IncDist", FieldType = EGIS.ShapeFileLib.DbfFieldType.Float, FieldLength = 10, DecimalCount = 3, RecordOffset = offset });
                    offset = (offset + 10);
                    descList.Add (new EGIS.ShapeFileLib.DbfFieldDesc () { FieldName = "AccDist", FieldType = EGIS.ShapeFileLib.DbfFieldType.Float, FieldLength = 10, DecimalCount = 3, RecordOffset = offset });
                    offset = (offset + 10);
                    descList.Add (new EGIS.ShapeFileLib.DbfFieldDesc () { FieldName = "Current", FieldType = EGIS.ShapeFileLib.DbfFieldType.Float, FieldLength = 10, DecimalCount = 3, RecordOffset = offset });
                    offset = (offset + 10);
                    descList.Add (new EGIS.ShapeFileLib.DbfFieldDesc () { FieldName = "Direction", FieldType = EGIS.ShapeFileLib.DbfFieldType.Character, FieldLength = 16, RecordOffset = offset });
                    offset = (offset + 16);
                    descList.Add (new EGIS.ShapeFileLib.DbfFieldDesc () { FieldName = "Depth", FieldType = EGIS.ShapeFileLib.DbfFieldType.Float, FieldLength = 10, DecimalCount = 3, RecordOffset = offset });
                    offset = (offset + 10);
                    descList.Add (new EGIS.ShapeFileLib.DbfFieldDesc () { FieldName = "Frequency", FieldType = EGIS.ShapeFileLib.DbfFieldType.Number, FieldLength = 6, RecordOffset = offset });
                    offset = (offset + 6);
                    descList.Add (new EGIS.ShapeFileLib.DbfFieldDesc () { FieldName = "LocateView", FieldType = EGIS.ShapeFileLib.DbfFieldType.Character, FieldLength = 16, RecordOffset = offset });
                    offset = (offset + 16);
                    descList.Add (new EGIS.ShapeFileLib.DbfFieldDesc () { FieldName = "Mode", FieldType = EGIS.ShapeFileLib.DbfFieldType.Character, FieldLength = 16, RecordOffset = offset });
                    offset = (offset + 16);
                    // Without RTK, the layout ends with Altitude at offset 132, for a total of 142
                    // bytes. The RTK layout instead appends the long GPS and instrument block
                    // below, with its own Altitude column inside it.
                    if (!RTKvariant)
                    {
                        descList.Add (new EGIS.ShapeFileLib.DbfFieldDesc () { FieldName = "Altitude", FieldType = EGIS.ShapeFileLib.DbfFieldType.Float, FieldLength = 10, DecimalCount = 3, RecordOffset = offset });
                        offset = (offset + 10);
                    }
                    else
                    {
                        // The RTK block starts at offset 170, where the shared columns end after
                        // the 38-byte prefix. Its fields run through 2DRMS and add 280 bytes, so
                        // offset is 450 after 2DRMS.
                        descList.Add (new EGIS.ShapeFileLib.DbfFieldDesc () { FieldName = "Gain", FieldType = EGIS.ShapeFileLib.DbfFieldType.Number, FieldLength = 6, RecordOffset = offset });
                        offset = (offset + 6);
                        descList.Add (new EGIS.ShapeFileLib.DbfFieldDesc () { FieldName = "Bargraph", FieldType = EGIS.ShapeFileLib.DbfFieldType.Number, FieldLength = 6, RecordOffset = offset });
                        offset = (offset + 6);
                        descList.Add (new EGIS.ShapeFileLib.DbfFieldDesc () { FieldName = "Battery", FieldType = EGIS.ShapeFileLib.DbfFieldType.Number, FieldLength = 6, RecordOffset = offset });
                        offset = (offset + 6);
                        descList.Add (new EGIS.ShapeFileLib.DbfFieldDesc () { FieldName = "Offset", FieldType = EGIS.ShapeFileLib.DbfFieldType.Float, FieldLength = 10, DecimalCount = 3, RecordOffset = offset });
                        offset = (offset + 10);
                        descList.Add (new EGIS.ShapeFileLib.DbfFieldDesc () { FieldName = "ErrorFact", FieldType = EGIS.ShapeFileLib.DbfFieldType.Float, FieldLength = 10, DecimalCount = 3, RecordOffset = offset });
                        offset = (offset + 10);
                        descList.Add (new EGIS.ShapeFileLib.DbfFieldDesc () { FieldName = "Pitch", FieldType = EGIS.ShapeFileLib.DbfFieldType.Float, FieldLength = 10, DecimalCount = 3, RecordOffset = offset });
                        offset = (offset + 10);
                        descList.Add (new EGIS.ShapeFileLib.DbfFieldDesc () { FieldName = "Roll", FieldType = EGIS.ShapeFileLib.DbfFieldType.Float, FieldLength = 10, DecimalCount = 3, RecordOffset = offset });
                        offset = (offset + 10);
                        descList.Add (new EGIS.ShapeFileLib.DbfFieldDesc () { FieldName = "Compass", FieldType = EGIS.ShapeFileLib.DbfFieldType.Float, FieldLength = 10, DecimalCount = 3, RecordOffset = offset });
                        offset = (offset + 10);
                        descList.Add (new EGIS.ShapeFileLib.DbfFieldDesc () { FieldName = "GPSvalid", FieldType = EGIS.ShapeFileLib.DbfFieldType.Character, FieldLength = 16, RecordOffset = offset });
                        offset = (offset + 16);
                        // GPStime is the only column given 24 characters, wider than the usual 16
                        // for text.
                        descList.Add (new EGIS.ShapeFileLib.DbfFieldDesc () { FieldName = "GPStime", FieldType = EGIS.ShapeFileLib.DbfFieldType.Character, FieldLength = 24, RecordOffset = offset });
                        offset = (offset + 24);
                        descList.Add (new EGIS.ShapeFileLib.DbfFieldDesc () { FieldName = "GPSfix", FieldType = EGIS.ShapeFileLib.DbfFieldType.Character, FieldLength = 16, RecordOffset = offset });
                        offset = (offset + 16);
                        descList.Add (new EGIS.ShapeFileLib.DbfFieldDesc () { FieldName = "Satellites", FieldType = EGIS.ShapeFileLib.DbfFieldType.Number, FieldLength = 6, RecordOffset = offset });
                        offset = (offset + 6);
                        descList.Add (new EGIS.ShapeFileLib.DbfFieldDesc () { FieldName = "PDOP", FieldType = EGIS.ShapeFileLib.DbfFieldType.Float, FieldLength = 10, DecimalCount = 3, RecordOffset = offset });
                        offset = (offset + 10);
                        descList.Add (new EGIS.ShapeFileLib.DbfFieldDesc () { FieldName = "HDOP", FieldType = EGIS.ShapeFileLib.DbfFieldType.Float, FieldLength = 10, DecimalCount = 3, RecordOffset = offset });
                        offset = (offset + 10);
                        descList.Add (new EGIS.ShapeFileLib.DbfFieldDesc () { FieldName = "VDOP", FieldType = EGIS.ShapeFileLib.DbfFieldType.Float, FieldLength = 10, DecimalCount = 3, RecordOffset = offset });
                        offset = (offset + 10);
                        // In the RTK layout, Altitude sits among the GPS quality columns instead
                        // of at the end as in the non-RTK layout.
                        descList.Add (new EGIS.ShapeFileLib.DbfFieldDesc () { FieldName = "Altitude", FieldType = EGIS.ShapeFileLib.DbfFieldType.Float, FieldLength = 10, DecimalCount = 3, RecordOffset = offset });
                        offset = (offset + 10);
                        descList.Add (new EGIS.ShapeFileLib.DbfFieldDesc () { FieldName = "GEOIDsep", FieldType = EGIS.ShapeFileLib.DbfFieldType.Float, FieldLength = 10, DecimalCount = 3, RecordOffset = offset });
                        offset = (offset + 10);
                        descList.Add (new EGIS.ShapeFileLib.DbfFieldDesc () { FieldName = "AutoMode", FieldType = EGIS.ShapeFileLib.DbfFieldType.Character, FieldLength = 16, RecordOffset = offset });
                        offset = (offset + 16);
                        descList.Add (new EGIS.ShapeFileLib.DbfFieldDesc () { FieldName = "GPSmode", FieldType = EGIS.ShapeFileLib.DbfFieldType.Character, FieldLength = 16, RecordOffset = offset });
                        offset = (offset + 16);
                        descList.Add (new EGIS.ShapeFileLib.DbfFieldDesc () { FieldName = "FixDimen", FieldType = EGIS.ShapeFileLib.DbfFieldType.Character, FieldLength = 16, RecordOffset = offset });
                        offset = (offset + 16);
                        descList.Add (new EGIS.ShapeFileLib.DbfFieldDesc () { FieldName = "AgeDiff", FieldType = EGIS.ShapeFileLib.DbfFieldType.Number, FieldLength = 6, RecordOffset = offset });
                        offset = (offset + 6);
                        descList.Add (new EGIS.ShapeFileLib.DbfFieldDesc () { FieldName = "RefStation", FieldType = EGIS.ShapeFileLib.DbfFieldType.Number, FieldLength = 6, RecordOffset = offset });
                        offset = (offset + 6);
                        descList.Add (new EGIS.ShapeFileLib.DbfFieldDesc () { FieldName = "SDlat", FieldType = EGIS.ShapeFileLib.DbfFieldType.Float, FieldLength = 10, DecimalCount = 3, RecordOffset = offset });
                        offset = (offset + 10);
                        descList.Add (new EGIS.ShapeFileLib.DbfFieldDesc () { FieldName = "SDlong", FieldType = EGIS.ShapeFileLib.DbfFieldType.Float, FieldLength = 10, DecimalCount = 3, RecordOffset = offset });
                        offset = (offset + 10);
                        descList.Add (new EGIS.ShapeFileLib.DbfFieldDesc () { FieldName = "SDalti", FieldType = EGIS.ShapeFileLib.DbfFieldType.Float, FieldLength = 10, DecimalCount = 3, RecordOffset = offset });
                        offset = (offset + 10);
                        descList.Add (new EGIS.ShapeFileLib.DbfFieldDesc () { FieldName = "2DRMS", FieldType = EGIS.ShapeFileLib.DbfFieldType.Float, FieldLength = 10, DecimalCount = 3, RecordOffset = offset });
                        offset = (offset + 10);
                        // The two feature columns are added only in the RTK layout and only when
                        // some locate entry reported a valid feature. They take offsets 450 and
                        // 466, giving 482 bytes in total.
                        if (contains)
                        {
                            descList.Add (new EGIS.ShapeFileLib.DbfFieldDesc () { FieldName = "Feat.Name", FieldType = EGIS.ShapeFileLib.DbfFieldType.Character, FieldLength = 16, RecordOffset = offset });
                            offset = (offset + 16);
                            descList.Add (new EGIS.ShapeFileLib.DbfFieldDesc () { FieldName = "Feat.Code", FieldType = EGIS.ShapeFileLib.DbfFieldType.Character, FieldLength = 16, RecordOffset = offset });
                            offset = (offset + 16);
                        }
                    }

                    // containsFeatures is still reported for the non-RTK layout even though no
                    // feature columns are added there.
                    break;

                // The A-frame layout uses offsets LogNumber 0, Date 6, Time 22, Signal 38,
                // Frequency 48, Mode 54, Direction 70 and Altitude 86.
                case LogTypeItem.LOG_A_FRAME:
                    descList.Add (new EGIS.ShapeFileLib.DbfFieldDesc () { FieldName = "LogNumber", FieldType = EGIS.ShapeFileLib.DbfFieldType.Number, FieldLength = 6, RecordOffset = offset });
                    offset = (offset + 6);
                    descList.Add (new EGIS.ShapeFileLib.DbfFieldDesc () { FieldName = "Date", FieldType = EGIS.ShapeFileLib.DbfFieldType.Character, FieldLength = 16, RecordOffset = offset });
                    offset = (offset + 16);
                    descList.Add (new EGIS.ShapeFileLib.DbfFieldDesc () { FieldName = "Time", FieldType = EGIS.ShapeFileLib.DbfFieldType.Character, FieldLength = 16, RecordOffset = offset });
                    offset = (offset + 16);
                    descList.Add (new EGIS.ShapeFileLib.DbfFieldDesc () { FieldName = "Signal", FieldType = EGIS.ShapeFileLib.DbfFieldType.Float, FieldLength = 10, DecimalCount = 3, RecordOffset = offset });
                    offset = (offset + 10);
                    descList.Add (new EGIS.ShapeFileLib.DbfFieldDesc () { FieldName = "Frequency", FieldType = EGIS.ShapeFileLib.DbfFieldType.Number, FieldLength = 6, RecordOffset = offset });
                    offset = (offset + 6);
                    descList.Add (new EGIS.ShapeFileLib.DbfFieldDesc () { FieldName = "Mode", FieldType = EGIS.ShapeFileLib.DbfFieldType.Character, FieldLength = 16, RecordOffset = offset });
                    offset = (offset + 16);
                    descList.Add (new EGIS.ShapeFileLib.DbfFieldDesc () { FieldName = "Direction", FieldType = EGIS.ShapeFileLib.DbfFieldType.Character, FieldLength = 16, RecordOffset = offset });
                    offset = (offset + 16);
                    // Altitude is the last column of this layout, so offset is not advanced after
                    // it. A column appended after it would need the advance added first, or it
                    // would overlap Altitude at 86.
                    descList.Add (new EGIS.ShapeFileLib.DbfFieldDesc () { FieldName = "Altitude", FieldType = EGIS.ShapeFileLib.DbfFieldType.Float, FieldLength = 10, DecimalCount = 3, RecordOffset = offset });
                    break;

                // The marker layout uses offsets LogNumber 0, Date 6, Time 22, Distance 38, Depth
                // 48, Mode 58, Type 74 and Altitude 90.
                case LogTypeItem.LOG_MARKER:
                    descList.Add (new EGIS.ShapeFileLib.DbfFieldDesc () { FieldName = "LogNumber", FieldType = EGIS.ShapeFileLib.DbfFieldType.Number, FieldLength = 6, RecordOffset = offset });
                    offset = (offset + 6);
                    descList.Add (new EGIS.ShapeFileLib.DbfFieldDesc () { FieldName = "Date", FieldType = EGIS.ShapeFileLib.DbfFieldType.Character, FieldLength = 16, RecordOffset = offset });
                    offset = (offset + 16);
                    descList.Add (new EGIS.ShapeFileLib.DbfFieldDesc () { FieldName = "Time", FieldType = EGIS.ShapeFileLib.DbfFieldType.Character, FieldLength = 16, RecordOffset = offset });
                    offset = (offset + 16);
                    descList.Add (new EGIS.ShapeFileLib.DbfFieldDesc () { FieldName = "Distance", FieldType = EGIS.ShapeFileLib.DbfFieldType.Float, FieldLength = 10, DecimalCount = 3, RecordOffset = offset });
                    offset = (offset + 10);
                    descList.Add (new EGIS.ShapeFileLib.DbfFieldDesc () { FieldName = "Depth", FieldType = EGIS.ShapeFileLib.DbfFieldType.Float, FieldLength = 10, DecimalCount = 3, RecordOffset = offset });
                    offset = (offset + 10);
                    descList.Add (new EGIS.ShapeFileLib.DbfFieldDesc () { FieldName = "Mode", FieldType = EGIS.ShapeFileLib.DbfFieldType.Character, FieldLength = 16, RecordOffset = offset });
                    offset = (offset + 16);
                    descList.Add (new EGIS.ShapeFileLib.DbfFieldDesc () { FieldName = "Type", FieldType = EGIS.ShapeFileLib.DbfFieldType.Character, FieldLength = 16, RecordOffset = offset });
                    offset = (offset + 16);
                    // As with the A-frame layout, offset is not advanced after the final Altitude
                    // column.
                    descList.Add (new EGIS.ShapeFileLib.DbfFieldDesc () { FieldName = "Altitude", FieldType = EGIS.ShapeFileLib.DbfFieldType.Float, FieldLength = 10, DecimalCount = 3, RecordOffset = offset });
                    break;

                // The defect-mapper layout extends the locate-style columns with DM_Current,
                // DM_Dir, DM_Freq and Pipe_Dia. DM_Current starts at 106, and Altitude ends the
                // layout at offset 158.
                case LogTypeItem.LOG_DM:
                    descList.Add (new EGIS.ShapeFileLib.DbfFieldDesc () { FieldName = "LogNumber", FieldType = EGIS.ShapeFileLib.DbfFieldType.Number, FieldLength = 6, RecordOffset = offset });
                    offset = (offset + 6);
                    descList.Add (new EGIS.ShapeFileLib.DbfFieldDesc () { FieldName = "Date", FieldType = EGIS.ShapeFileLib.DbfFieldType.Character, FieldLength = 16, RecordOffset = offset });
                    offset = (offset + 16);
                    descList.Add (new EGIS.ShapeFileLib.DbfFieldDesc () { FieldName = "Time", FieldType = EGIS.ShapeFileLib.DbfFieldType.Character, FieldLength = 16, RecordOffset = offset });
                    offset = (offset + 16);
                    descList.Add (new EGIS.ShapeFileLib.DbfFieldDesc () { FieldName = "Distance", FieldType = EGIS.ShapeFileLib.DbfFieldType.Float, FieldLength = 10, DecimalCount = 3, RecordOffset = offset });
                    offset = (offset + 10);
                    descList.Add (new EGIS.ShapeFileLib.DbfFieldDesc () { FieldName = "Depth", FieldType = EGIS.ShapeFileLib.DbfFieldType.Float, FieldLength = 10, DecimalCount = 3, RecordOffset = offset });
                    offset = (offset + 10);
                    descList.Add (new EGIS.ShapeFileLib.DbfFieldDesc () { FieldName = "Current", FieldType = EGIS.ShapeFileLib.DbfFieldType.Float, FieldLength = 10, DecimalCount = 3, RecordOffset = offset });
                    offset = (offset + 10);
                    descList.Add (new EGIS.ShapeFileLib.DbfFieldDesc () { FieldName = "Frequency", FieldType = EGIS.ShapeFileLib.DbfFieldType.Number, FieldLength = 6, RecordOffset = offset });
                    offset = (offset + 6);
                    descList.Add (new EGIS.ShapeFileLib.DbfFieldDesc () { FieldName = "Mode", FieldType = EGIS.ShapeFileLib.DbfFieldType.Character, FieldLength = 16, RecordOffset = offset });
                    offset = (offset + 16);
                    descList.Add (new EGIS.ShapeFileLib.DbfFieldDesc () { FieldName = "Direction", FieldType = EGIS.ShapeFileLib.DbfFieldType.Character, FieldLength = 16, RecordOffset = offset });
                    offset = (offset + 16);
                    descList.Add (new EGIS.ShapeFileLib.DbfFieldDesc () { FieldName = "DM_Current", FieldType = EGIS.ShapeFileLib.DbfFieldType.Float, FieldLength = 10, DecimalCount = 3, RecordOffset = offset });
                    offset = (offset + 10);
                    descList.Add (new EGIS.ShapeFileLib.DbfFieldDesc () { FieldName = "DM_Dir", FieldType = EGIS.ShapeFileLib.DbfFieldType.Character, FieldLength = 16, RecordOffset = offset });
                    offset = (offset + 16);
                    // DM_Freq is declared as a 16-character text column, not a numeric one like
                    // Frequency.
                    descList.Add (new EGIS.ShapeFileLib.DbfFieldDesc () { FieldName = "DM_Freq", FieldType = EGIS.ShapeFileLib.DbfFieldType.Character, FieldLength = 16, RecordOffset = offset });
                    offset = (offset + 16);
                    descList.Add (new EGIS.ShapeFileLib.DbfFieldDesc () { FieldName = "Pipe_Dia", FieldType = EGIS.ShapeFileLib.DbfFieldType.Float, FieldLength = 10, DecimalCount = 3, RecordOffset = offset });
                    offset = (offset + 10);
                    descList.Add (new EGIS.ShapeFileLib.DbfFieldDesc () { FieldName = "Altitude", FieldType = EGIS.ShapeFileLib.DbfFieldType.Float, FieldLength = 10, DecimalCount = 3, RecordOffset = offset });
                    break;
                // Self-test and warning logs define no columns, so these types produce an empty
                // array and both ref outputs keep their reset values.
                case LogTypeItem.LOG_SELFTEST:
                    break;
                case LogTypeItem.LOG_WARNINGS:
                    break;

            }
            // The array keeps insertion order, which is the column order in the .dbf. Any values
            // written against these descriptors must follow the same order.
            return (descList.ToArray ());
        }
    }
}
