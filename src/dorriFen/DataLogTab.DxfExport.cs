/*
 * Exports data-log records to DXF drawings. Each export turns GPS positions tied to logged feature
 * records into point entities, joins them with a 3D polyline, and saves the document to a file.
 * The first SaveDxfFormat reads sectors batch by batch itself and pairs a feature record with a
 * GPS record through shared flag fields, which clearAllFlags resets. The second lets ParseDatalog
 * run, then converts coordinates by the export options and adds log-number and depth labels as
 * block inserts. Both overloads write a (0, 0, 0) vertex where GPS data is invalid.
 * placemarkerStyle builds a KML icon style and takes no part in the DXF path.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using MyLocator3;
using UTMconverter;
using netDxf;
using PointD = EGIS.ShapeFileLib.PointD;

namespace dorriFen
{
    /// <summary>
    /// Interaction logic for DataLogTab.xaml
    /// </summary>
    public partial class DataLogTab : TabBase, INotifyPropertyChanged
    {
        /// <summary>
        /// Reads count sectors from start. Each time a locate, A-frame, marker or defect-mapper
        /// record and a GPS record have both been seen since the last pairing, it adds one vertex
        /// from the current gpsLog as longitude, latitude and altitude above MSL, with no
        /// coordinate conversion. Returns count as given, not the number of vertices written.
        /// </summary>
        int SaveDxfFormat(string fileName, int start, int count)
        {
            int numLogs;
            int nextStart = start;
            int logsRemaining = count;
            // gpsLog lives across all batches, so a vertex always uses whichever GPS record was
            // decoded last, which may have come before or after its feature record.
            GpsLog gpsLog = new GpsLog();

            DxfDocument dxfDoc = new DxfDocument();
            // The pairing flags are fields, so clearing them keeps a half-made pair from an
            // earlier export from producing an extra vertex here.
            clearAllFlags();
            List<Vector3> verticesArray = new List<Vector3>();

            do
            {
                // getLogs returns how many sectors it read into dataArray, and each record is
                // found at iLog * bytesPerSector. Because this is a do-while, one read is made
                // even when count is zero.
                numLogs = getLogs(nextStart, logsRemaining);

                for (int iLog = 0; iLog < numLogs; iLog++)
                {
                    // Records that fail the CRC check are skipped entirely: they set no flags and
                    // add no vertices.
                    if (verifyCrc(iLog))
                    {
                        header = DatalogHeader.FromByteArray(dataArray, iLog * bytesPerSector);
                        // Feature cases only store the decoded record and raise a flag, while GPS
                        // cases decode into gpsLog. GPS_V4 and GPS share one decoder. USE,
                        // NEW_SURVEY, VBAR and any type without a case are read past with no
                        // effect.
                        switch (header.type)
                        {
                            case logFiles_record_e.LOCATE_V1:
                                LocateRecordV1 = DatalogLocateRecordV1.FromByteArray(dataArray, iLog * bytesPerSector);
                                newLocateLogFound = true;
                                break;

                            case logFiles_record_e.LOCATE_V2:
                                LocateRecordV2 = DatalogLocateRecordV2.FromByteArray(dataArray, iLog * bytesPerSector);
                                newLocateLogFound = true;
                                break;

                            case logFiles_record_e.LOCATE_V3:
                                LocateRecordV3 = DatalogLocateRecordV3.FromByteArray(dataArray, iLog * bytesPerSector);
                                newLocateLogFound = true;
                                break;

                            case logFiles_record_e.LOCATE_V4:
                                LocateRecordV4 = DatalogLocateRecordV4.FromByteArray(dataArray, iLog * bytesPerSector);
                                newLocateLogFound = true;
                                break;

                            case logFiles_record_e.LOCATE:
                                LocateRecordV5 = DatalogLocateRecordV5.FromByteArray(dataArray, iLog * bytesPerSector);
                                newLocateLogFound = true;
                                break;

                            case logFiles_record_e.GPS_V1:
                                newGpsLogFound = true;
                                ExtractGpsV1Data(ref gpsLog, iLog);
                                break;

                            case logFiles_record_e.GPS_V2:
                                newGpsLogFound = true;
                                ExtractGpsV2Data(ref gpsLog, iLog);
                                break;

                            case logFiles_record_e.GPS_V3:
                                newGpsLogFound = true;
                                ExtractGpsV3Data(ref gpsLog, iLog);
                                break;

                            case logFiles_record_e.GPS_V4:
                            case logFiles_record_e.GPS:
                                newGpsLogFound = true;
                                ExtractGpsV4Data(ref gpsLog, iLog);
                                break;

                            case logFiles_record_e.A_FRAME_V1:
                                newAFrameLogFound = true;
                                AFrameRecordV1 = DatalogAFrameRecordV1.FromByteArray(dataArray, iLog * bytesPerSector);
                                break;

                            case logFiles_record_e.A_FRAME:
                                newAFrameLogFound = true;
                                AFrameRecordV2 = DatalogAFrameRecordV2.FromByteArray(dataArray, iLog * bytesPerSector);
                                break;

                            case logFiles_record_e.MARKER_V1:
                                newMarkerLogFound = true;
                                MarkerRecordV1 = DatalogMarkerRecordV1.FromByteArray(dataArray, iLog * bytesPerSector);
                                break;

                            case logFiles_record_e.MARKER:
                                newMarkerLogFound = true;
                                MarkerRecordV2 = DatalogMarkerRecordV2.FromByteArray(dataArray, iLog * bytesPerSector);
                                break;

                            case logFiles_record_e.DEFECT_MAPPER_V1:
                                newDmLogFound = true;
                                DmRecordV1 = DatalogDmRecordV1.FromByteArray(dataArray, iLog * bytesPerSector);
                                break;

                            case logFiles_record_e.DEFECT_MAPPER:
                                newDmLogFound = true;
                                DmRecordV2 = DatalogDmRecordV2.FromByteArray(dataArray, iLog * bytesPerSector);
                                break;

                            case logFiles_record_e.USE:
                                break;
                            case logFiles_record_e.NEW_SURVEY:
                                break;
                            case logFiles_record_e.VBAR:
                                break;
                        }

 
                        // Only one pair is cleared per GPS record. The checks run in the order
                        // locate, A-frame, marker, defect mapper, and the first match clears
                        // newGpsLogFound, so the later checks fail. If a locate and a marker are
                        // both pending when GPS arrives, the locate pair yields this vertex and
                        // the marker waits for the next GPS record.
                        if ((newLocateLogFound && newGpsLogFound) || (newAFrameLogFound && newGpsLogFound) || (newDmLogFound && newGpsLogFound) || (newMarkerLogFound && newGpsLogFound))
                        {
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
                                newMarkerLogFound = newGpsLogFound = false;
                            }

                            if (newDmLogFound && newGpsLogFound)
                            {
                                newDmLogFound = newGpsLogFound = false;
                            }

                            Vector3 v3;
                            // An invalid fix still adds a vertex, at the origin, so the polyline
                            // runs to (0, 0, 0) for that record.
                            if (gpsLog.gpsDataValid)
                            {
                                v3 = new Vector3(gpsLog.longitude, gpsLog.latitude, gpsLog.altitudeMSLMetres);
                            }
                            else
                            {
                                v3 = new Vector3(0, 0, 0);
                            }

                            verticesArray.Add(v3);
                        }
                    }
                }
                // logsRemaining falls by a whole buffer each pass while nextStart advances by
                // what was actually read. With count 250 and a buffer of 100, the loop runs three
                // times.
                logsRemaining -= maxLogsInBuffer;
                nextStart += numLogs;                
            }
            while (logsRemaining > 0);

            // Every vertex is written twice: once as a standalone point and once as part of the
            // single polyline below, in record order.
            foreach (Vector3 v in verticesArray)
            {
                dxfDoc.Entities.Add(new netDxf.Entities.Point(v));
            }

            // The track is one 3D polyline through all vertices on a layer named polyline, drawn
            // magenta at lineweight W90, which is 0.90 mm.
            netDxf.Entities.Polyline3D poly3d = new netDxf.Entities.Polyline3D(verticesArray);
            poly3d.Layer = new netDxf.Tables.Layer("polyline")
            {
                Color = netDxf.AciColor.Magenta,
            };
            poly3d.Lineweight = netDxf.Lineweight.W90;
            dxfDoc.Entities.Add(poly3d);

            dxfDoc.Save(fileName);

            return count;
        }

        /// <summary>
        /// Builds the DXF from the list for one log type, converting each valid fix through
        /// doCoordinateConversion with the export options, then labels each vertex with its log
        /// number. The returned mapping holds each record's GPS data in vertex order, plus
        /// logsFound, the size of the chosen list.
        /// </summary>
        datalogMapping SaveDxfFormat(string fileName, int start, int count, LogTypeItem type2extract)
        {
            int totalRecords = 0;
            datalogMapping DlFileMapping = new datalogMapping();

            clearAllFlags();
            // Fresh GPS readings and cleared flags are set before ParseDatalog runs, so it sees
            // nothing left in these fields by an earlier run.
            gpsPrevious = new GPS_reading();
            gpsReading = new GPS_reading();
            DxfDocument dxfDoc = new DxfDocument();
            List<Vector3> verticesArray = new List<Vector3>();
            // verticesArray, DlFileMapping and logsNumArray are filled in lockstep, one entry per
            // list item, so index i refers to the same record in each. The label loops below rely
            // on this.
            List <UInt32>  logsNumArray = new List<UInt32>();

            ParseDatalog(start, count, type2extract);

            // The export options decide the output coordinate format and the altitude used. They
            // are read once and applied to every record.
            ExportOptions expOptions = GetExportOptions();

            // Each case runs the same steps over a different list. A type outside these four cases
            // leaves all three collections empty, giving a file with an empty polyline and a
            // logsFound of 0.
            switch (type2extract)
            {
                case LogTypeItem.LOG_LOCATE:
                    totalRecords = locateList.Count;
                    foreach (LocateLog l in locateList)
                    {
                        Vector3 dxf_vector;
                        if (l.gpsLog.gpsDataValid)
                        {
                            LatLngUTMConverter.LatLng LatLngPoint = new LatLngUTMConverter.LatLng()
                            {
                                Lat = l.gpsLog.latitude,
                                Lng = l.gpsLog.longitude,
                            };
                            // The point is converted from the datum recorded with the fix (its
                            // WKID) into the format chosen in the options. X and Y come from the
                            // converted point, while Z is the exported altitude passed through
                            // Displacement.convertLength, the same conversion used for the depth
                            // labels.
                            PointD dxf_pt = doCoordinateConversion(LatLngPoint, l.gpsLog.datumWkid, expOptions);
                            dxf_vector = new Vector3(dxf_pt.X, dxf_pt.Y, Displacement.convertLength(expOptions.exportAltitudeMetres(l.gpsLog)));
                        }
                        else
                        {
                            // An invalid fix still gets a vertex at the origin and a mapping
                            // entry, which keeps indices aligned with the log numbers.
                            dxf_vector = new Vector3(0, 0, 0);
                        }
                        verticesArray.Add(dxf_vector);
                        DlFileMapping.Add(l.gpsLog);
                        logsNumArray.Add(l.logCount);
                    }
                    break;

                case LogTypeItem.LOG_MARKER:
                    totalRecords = markerList.Count;
                    foreach (MarkerLog m in markerList)
                    {
                        Vector3 dxf_vector;
                        if (m.gpsLog.gpsDataValid)
                        {
                            LatLngUTMConverter.LatLng LatLngPoint = new LatLngUTMConverter.LatLng()
                            {
                                Lat = m.gpsLog.latitude,
                                Lng = m.gpsLog.longitude,
                            };
                            PointD dxf_pt = doCoordinateConversion(LatLngPoint, m.gpsLog.datumWkid, expOptions);
                            dxf_vector = new Vector3(dxf_pt.X, dxf_pt.Y, Displacement.convertLength(expOptions.exportAltitudeMetres(m.gpsLog)));
                        }
                        else
                        {
                            dxf_vector = new Vector3(0, 0, 0);
                        }
                        verticesArray.Add(dxf_vector);
                        DlFileMapping.Add(m.gpsLog);
                        logsNumArray.Add(m.logCount);
                    }
                    break;

                case LogTypeItem.LOG_A_FRAME:
                    totalRecords = aframeList.Count;
                    foreach (AFrameLog a in aframeList)
                    {
                        Vector3 dxf_vector;
                        if (a.gpsLog.gpsDataValid)
                        {
                            LatLngUTMConverter.LatLng LatLngPoint = new LatLngUTMConverter.LatLng()
                            {
                                Lat = a.gpsLog.latitude,
                                Lng = a.gpsLog.longitude,
                            };
                            PointD dxf_pt = doCoordinateConversion(LatLngPoint, a.gpsLog.datumWkid, expOptions);
                            dxf_vector = new Vector3(dxf_pt.X, dxf_pt.Y, Displacement.convertLength(expOptions.exportAltitudeMetres(a.gpsLog)));
                        }
                        else
                        {
                            dxf_vector = new Vector3(0, 0, 0);
                        }
                        verticesArray.Add(dxf_vector);
                        DlFileMapping.Add(a.gpsLog);
                        logsNumArray.Add(a.logCount);
                    }
                    break;


                case LogTypeItem.LOG_DM:
                    totalRecords = dmList.Count;
                    foreach (DefectMapperLog d in dmList)
                    {
                        Vector3 dxf_vector;
                        if (d.gpsLog.gpsDataValid)
                        {
                            LatLngUTMConverter.LatLng LatLngPoint = new LatLngUTMConverter.LatLng()
                            {
                                Lat = d.gpsLog.latitude,
                                Lng = d.gpsLog.longitude,
                            };
                            PointD dxf_pt = doCoordinateConversion(LatLngPoint, d.gpsLog.datumWkid, expOptions);
                            dxf_vector = new Vector3(dxf_pt.X, dxf_pt.Y, Displacement.convertLength(expOptions.exportAltitudeMetres(d.gpsLog)));
                         }
                        else
                        {
                            dxf_vector = new Vector3(0, 0, 0);
                        }
                        verticesArray.Add(dxf_vector);
                        DlFileMapping.Add(d.gpsLog);
                        logsNumArray.Add(d.logCount);
                    }
                    break;
            }

            foreach (Vector3 v in verticesArray)
            {
                dxfDoc.Entities.Add(new netDxf.Entities.Point(v));
            }

            // This is the same track polyline as in the other overload, but colored with an RGB
            // true color instead of an indexed color.
            netDxf.Entities.Polyline3D poly3d = new netDxf.Entities.Polyline3D(verticesArray);
            poly3d.Layer = new netDxf.Tables.Layer("polyline")
            {
                Color = new netDxf.AciColor(247, 121, 2),  // brataTix Orange
            };
            poly3d.Lineweight = netDxf.Lineweight.W90;
            dxfDoc.Entities.Add(poly3d);

            // Text height is in drawing units, and 1.0 suits projected coordinates. For
            // latitude/longitude or a geographic system the units are degrees, and one degree of
            // latitude spans about 111 km, so 0.00001 gives text roughly 1.1 m tall.
            double textHeight = 1.0;

            if (expOptions.basic.coords_fmt == DatalogCoordsFormat.CoordsLatLong || expOptions.basic.isGCS)
            {
                textHeight = 0.00001;
            }
            
            for (int i = 0; i < logsNumArray.Count; i++)
            {
                // Each label is a block named after the log number text, holding that text at the
                // block origin. The block is inserted at the vertex with the same index, so the
                // number sits on its point.
                string logStr = logsNumArray[i].ToString();
                netDxf.Blocks.Block block = new netDxf.Blocks.Block(logStr);
                netDxf.Tables.TextStyle style = new netDxf.Tables.TextStyle("True type font", "Arial.ttf");
                block.Entities.Add(new netDxf.Entities.Text(logStr, Vector3.Zero, textHeight, style));
                netDxf.Entities.Insert insert = new netDxf.Entities.Insert(block, verticesArray[i])
                {
                    Layer = new netDxf.Tables.Layer("log numbers")
                    {
                        Color = netDxf.AciColor.DarkGray,
                    },
                };
                dxfDoc.Entities.Add(insert);
            }

            // A fixed en-US culture makes depth values use a period as the decimal separator,
            // whatever the machine's regional settings.
            CultureInfo enUS = new CultureInfo("en-us", true);

            // Depth labels come from locateList and place locate entry i at vertex i, which
            // matches the vertex order built by the LOG_LOCATE case.
            for (int i = 0; i < locateList.Count; i++)
            {
                // The depth is converted by Displacement.convertLength, formatted to
                // Displacement.exportResolution, and suffixed with the unit text from
                // getLengthUnitsStr.
                string depthStr = Displacement.convertLength(locateList[i].depthMetres).ToString(Displacement.exportResolution, enUS) + Displacement.getLengthUnitsStr();
                netDxf.Blocks.Block block = new netDxf.Blocks.Block(depthStr);
                netDxf.Tables.TextStyle style = new netDxf.Tables.TextStyle("True type font", "Arial.ttf");
                block.Entities.Add(new netDxf.Entities.Text(depthStr, Vector3.Zero, textHeight, style));
                Vector3 textPos = verticesArray[i];
                // Moving the anchor down by 1.2 text heights puts the depth under the log number.
                // With a height of 1.0 it starts 1.2 units lower; with 0.00001 it is 0.000012
                // degrees lower.
                textPos.Y -= textHeight * 1.2;
                netDxf.Entities.Insert insert = new netDxf.Entities.Insert(block, textPos)
                {
                    Layer = new netDxf.Tables.Layer("depth info")
                    {
                        Color = netDxf.AciColor.LightGray,
                    },
                };
                dxfDoc.Entities.Add(insert);
            }

            dxfDoc.Save(fileName);
            // logsFound is the size of the chosen list, which equals the number of vertices and
            // mapping entries.
            DlFileMapping.logsFound = totalRecords;
            return DlFileMapping;
        }

        /// <summary>
        /// Builds a named KML style whose icon is a circular placemark image, tinted by colorStr as
        /// parsed by SharpKml's Color32.Parse and drawn at 0.8 scale. identStr becomes the style Id
        /// that placemarks can reference.
        /// </summary>
        SharpKml.Dom.Style placemarkerStyle(string identStr, string colorStr)
        {
            SharpKml.Dom.Style style = new SharpKml.Dom.Style();
            SharpKml.Dom.IconStyle icon = new SharpKml.Dom.IconStyle();
            icon.Color = SharpKml.Base.Color32.Parse(colorStr);
            icon.Scale = 0.8;
            Uri iconURI = new Uri(@"http://maps.google.com/mapfiles/kml/shapes/placemark_circle.png");
            icon.Icon = new SharpKml.Dom.IconStyle.IconLink(iconURI);
            style.Id = identStr;
            style.Icon = icon;
            return style;
        }
        /// <summary>
        /// Resets all six record-found flags used to pair feature records with GPS records. Each
        /// export calls this before reading.
        /// </summary>
        void clearAllFlags()
        {
            newLocateLogFound = false;
            newAFrameLogFound = false;
            newMarkerLogFound = false;
            newDmLogFound = false;
            newGpsLogFound = false;
            newFeatureLogFound = false;
        }
    }

}
