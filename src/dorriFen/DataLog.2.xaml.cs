using CsvHelper;
using CsvHelper.Configuration;
using EGIS.ShapeFileLib;
using GeoAPI.CoordinateSystems.Transformations;
using ProjNet.CoordinateSystems.Transformations;
using Newtonsoft.Json;
using ProjNet.CoordinateSystems;
using ProjNet.Converters.WellKnownText;
using SharpKml.Base;
using SharpKml.Dom;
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

namespace dorriFen
{
    public partial class DataLogTab : TabBase, INotifyPropertyChanged
    {
        private const string wgsDatum = "wgs84";
        private const string etrsDatum = "etrs89";
        private DatalogHeader header;
        private DatalogSelftestRecordV3 SelftestRecordV3;
        private DatalogWarningsRecordV4 WarningsRecordV4;
        private DatalogDftRecordV1 DftRecordV1;
        private IList<LocateLog> locateList;
        private IList<AFrameLog> aframeList;
        private IList<MarkerLog> markerList;
        private IList<DefectMapperLog> dmList;
        private IList<DatalogSelftestRecordV3> selftestList;
        private IList<DatalogWarningsRecordV4> warningsList;
        private IList<DatalogDftRecordV1> dftList;
        private IList<DatalogHeader> headerList;
        private GPS_reading gpsPrevious;
        private GPS_reading gpsReading;

        private PbLog2 pbLog2;
        private PbLog2.Warnings warnings;
        private PbLog2.Gps gps;
        private PbFeature pbFeature;
        private PbAFrame pbAFrame;
        private PbML pbML;
        private PbST pbSelfTest;
        private PbDM pbDM;
        private PbDelete pbDelete;
        private PbDft pbDft;
        private PbWalkBack pbWalkBack;
        private PbChange pbChange;
        private static AuthResponseHelper authResponse = null;

        bool timeIsUTC { get; set; }
        public DatalogDateFormat DateFormat { get; set; }
        public DatalogDistanceUnits DistanceUnits { get; set; }

        /// <summary>
        /// Writes one log type from the range [start, start + count) as a delimited file and
        /// returns the GPS points for mapping. logsFound is 0 when nothing of that type was found,
        /// and the file then stays empty.
        /// </summary>
        private datalogMapping SaveTrlFormat(string fileName, int start, int count, LogTypeItem type2extract, char delimiter)
        {
            var index = start;
            var length = count;
            var recordsFound = 0;
            var dispUnits = DistanceUnits;

            datalogMapping mapping = new datalogMapping();
            
            // Flags and GPS state are reset so distances and flags from a previous export do not
            // carry into this one.
            clearAllFlags();
            gpsPrevious = new GPS_reading();
            gpsReading = new GPS_reading();

            using (TextWriter writer = File.CreateText(fileName))
            {
                var csv = new CsvWriter(writer, CultureInfo.InvariantCulture);
                csv.Configuration.Delimiter = delimiter.ToString();

                // ParseDatalog fills the per-type lists that the switch below reads, so it must
                // run before the switch.
                long newLogsFoundCount = ParseDatalog(index, length, type2extract);

                ExportOptions exportOptions = GetExportOptions();
                int trlLogNum = 1;
                switch (type2extract)
                {
                    case LogTypeItem.LOG_LOCATE:
                        recordsFound = (int)locateList.Count;
                        if (recordsFound > 0)
                        {
                            // The header's datum and zone come from the first record only. Records
                            // in another UTM zone still go under that zone's header.
                            csv.WriteField(ChangeCsvDelimiter(GetTrlHeaderText(locateList[0].gpsLog, exportOptions), delimiter), false);
                            csv.NextRecord();
                            foreach (LocateLog locate in locateList)
                            {
                                // Each locate's distance is measured from the previous reading.
                                // gpsPrevious is deep-copied so the next calcDistances call cannot
                                // change it through gpsReading.
                                calcDistances(gpsPrevious, ref gpsReading, ref locate.gpsLog);
                                gpsPrevious = gpsReading.DeepCopy();
                                locate.WriteTrlLogData(csv, trlLogNum++, exportOptions);
                                csv.NextRecord();
                                mapping.Add(locate.gpsLog);
                            }
                        }
                        break;

                    case LogTypeItem.LOG_MARKER:
                        recordsFound = (int)markerList.Count;
                        if (recordsFound > 0)
                        {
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
                        recordsFound = (int)aframeList.Count;
                        if (recordsFound > 0)
                        {
                            csv.WriteField(ChangeCsvDelimiter(GetTrlHeaderText(aframeList[0].gpsLog, exportOptions), delimiter), false);
                            csv.NextRecord();
                            foreach (AFrameLog aframe in aframeList)
                            {
                                // A-frame and defect-mapper rows skip calcDistances, so they carry
                                // no running distances.
                                aframe.WriteTrlLogData(csv, trlLogNum++, exportOptions);
                                csv.NextRecord();
                                mapping.Add(aframe.gpsLog);
                            }
                        }
                        break;

                    case LogTypeItem.LOG_DM:
                        recordsFound = (int)dmList.Count;
                        if (recordsFound > 0)
                        {
                            csv.WriteField(ChangeCsvDelimiter(GetTrlHeaderText(dmList[0].gpsLog, exportOptions), delimiter), false);
                            csv.NextRecord();
                            foreach (DefectMapperLog dm in dmList)
                            {
                                dm.WriteTrlLogData(csv, trlLogNum++, exportOptions);
                                csv.NextRecord();
                                mapping.Add(dm.gpsLog);
                            }
                        }
                        break;

                    case LogTypeItem.LOG_SELFTEST:
                        recordsFound = (int)selftestList.Count;
                        if (recordsFound > 0)
                        {
                            // Header columns and record columns are written as two fields on one
                            // header row, and each data row below follows the same split.
                            // headerList is indexed in step with the record list, so both must
                            // have come from the same parse.
                            csv.WriteField(ChangeCsvDelimiter(header.GetHeaderText(logFiles_record_e.SELFTEST, GetTimeRefStr()), delimiter), false);
                            csv.WriteField(ChangeCsvDelimiter(SelftestRecordV3.GetHeaderText(), delimiter), false);
                            csv.NextRecord();

                            for (int i = 0; i < recordsFound; i++)
                            {
                                headerList[i].WriteHeader(csv, DateFormat, timeIsUTC);
                                selftestList[i].WriteLogData(csv);
                                csv.NextRecord();
                            }
                        }
                        break;

                    case LogTypeItem.LOG_WARNINGS:
                        recordsFound = (int)warningsList.Count;
                        if (recordsFound > 0)
                        {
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
                        recordsFound = (int)dftList.Count;
                        if (recordsFound > 0)
                        {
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
                // Warns once after the file is written if any point fell outside the GeoTIFF area.
                // The export still completes.
                if (exportOptions.advanced.countOutOfBounds > 0)
                {
                    MessageBox.Show(Properties.Resources.SomePointsAreOutsideOfGeoTIFFArea, Properties.Resources.DatalogWarning, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                }
            }

            mapping.logsFound = recordsFound;

            return mapping;
        }
        /// <summary>
        /// Returns the digits after the first "zone" in the name, case-insensitively, or "" if
        /// there are none. For example "WGS 84 / UTM zone 33N" gives "33", because the scan stops
        /// at 'N'.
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
            for (int i = startPos; i < tmp.Length; i++)
            {
                char c = tmp[i];
                // Spaces are allowed in the scan so "zone 33" works. A run of spaces only fails
                // int.TryParse and gives "".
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

            if (!int.TryParse(zone, out var zoneNo))
            {
                zone = string.Empty;
            }

            return zone.Trim();
        }
        /// <summary>
        /// Builds a lower-case token from a datum name and an optional zone. For example "ETRS89"
        /// with "UTM zone 32N" gives "etrs89_32". Punctuation and spaces become '_', and trailing
        /// '_' is trimmed.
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

            result = result.Replace('.', '_');
            result = result.Replace('-', '_');
            result = result.Replace('(', '_');
            result = result.Replace(')', '_');
            result = result.Replace(' ', '_');
            // This is a single pass, so a run of three underscores still leaves "__".
            result = result.Replace("__", "_");

            result = result.TrimEnd('_');
            return result.ToLower();
        }
        /// <summary>
        /// Builds the first header line as "&lt;language&gt;_&lt;datum&gt;[_&lt;zone&gt;],m". For
        /// example "en_wgs84_31,m" for English UTM output. Decimal degrees always give the plain
        /// WGS84 datum.
        /// </summary>
        private string GetTrlHeaderText(GpsLog gpsLog, ExportOptions options)
        {
            MainWindow mainWindow = Application.Current.MainWindow as MainWindow;
            var lang = mainWindow.languages.languageTag;
            string datum;
            if (options.basic.coords_fmt == DatalogCoordsFormat.CoordsDecDeg)
            {
                datum = wgsDatum;
            }
            else
            {
                if (options.basic.WKID_selected)
                {
                    if (options.basic.isGCS)
                    {
                        // If the WKT does not describe the expected kind of system, the as-cast
                        // gives null and reading .Name throws.
                        var crs = CoordinateSystemWktReader.Parse(options.basic.wkt, Encoding.UTF8) as GeoAPI.CoordinateSystems.IGeographicCoordinateSystem;
                        datum = createTrlHeader(crs.Name);
                    }
                    else
                    {
                        var crs = CoordinateSystemWktReader.Parse(options.basic.wkt, Encoding.UTF8) as GeoAPI.CoordinateSystems.IProjectedCoordinateSystem;
                        datum = createTrlHeader(crs.GeographicCoordinateSystem.Name, crs.Name);
                    }
                }
                else
                {
                    LatLngUTMConverter.UTMResult utmResult;
                    switch (options.basic.coords_fmt)
                    {
                        case DatalogCoordsFormat.CoordsLatLong:
                        case DatalogCoordsFormat.CoordsUTM:
                        case DatalogCoordsFormat.CoordsEN:
                        default:
                            // German-language exports label the datum ETRS89, but the zone is
                            // still computed from WGS84 coordinates.
                            if (mainWindow.languages.languageTag == "de")
                                datum = etrsDatum;
                            else
                                datum = wgsDatum;
                            LatLngUTMConverter converter = new LatLngUTMConverter("WGS 84");
                            utmResult = converter.convertLatLngToUtm(gpsLog.latitude, gpsLog.longitude);
                            datum += "_" + utmResult.ZoneNumber.ToString();
                            break;
                    }
                }
            }
            
            return lang + "_" + datum + ",m";
        }
        private static void readFully(Stream stream, byte[] buffer)
        {
            int offset = 0;
            int read;
            // Loops because Stream.Read may return fewer bytes than asked. It stops early at end
            // of stream, so a short reply leaves the rest of the buffer zeroed and no error is
            // raised.
            while (offset < buffer.Length && (read = stream.Read(buffer, offset, buffer.Length - offset)) > 0)
            {
                offset += read;
            }
        }
        /// <summary>
        /// Serializes one record, POSTs it to the survey-data URL from the last authentication, and
        /// returns the server's SurveyDataId. It returns 0 on a non-OK status or any exception, so
        /// 0 means failure. authResponse must be non-null before calling; otherwise the null access
        /// is caught and 0 is returned.
        /// </summary>
        private static async Task<ulong> uploadSomeData<T>(T record) where T : class
        {
            try
            {
                byte[] byteBuf = ProtobufSerializer.ProtoSerialize<T>(record);
            
                var httpRecordRequest = WebRequest.CreateHttp(authResponse.surveyData);
                httpRecordRequest.Method = "POST";
                httpRecordRequest.ContentType = "application/octet-stream";
                httpRecordRequest.ContentLength = byteBuf.Length;
                httpRecordRequest.Headers.Add(HttpRequestHeader.Authorization, authResponse.authToken);
                Stream postStream = httpRecordRequest.GetRequestStream();
                postStream.Write(byteBuf, 0, byteBuf.Length);
                postStream.Close();
            
                HttpWebResponse reply = (HttpWebResponse)await httpRecordRequest.GetResponseAsync();
                if (reply.StatusCode == HttpStatusCode.OK)
                {
                    postStream = reply.GetResponseStream();
                    // The reply buffer is sized from ContentLength. A reply with no Content-Length
                    // header reports -1, and then this allocation throws into the catch below, so
                    // the call returns 0.
                    byte[] replyByteStream = new byte[reply.ContentLength];
                    readFully(postStream, replyByteStream);
                    SurveyDataResponse sdr = ProtobufSerializer.ProtoDeserialize<SurveyDataResponse>(replyByteStream);
                    return sdr.SurveyDataId;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }

            return 0;
        }
        
        /// <summary>
        /// Creates a cloud survey for a log and returns its SurveyId, or 0 on failure. Its UUID
        /// must match the other overloads so the same survey maps to the same cloud record.
        /// </summary>
        private static async Task<ulong> createSurvey(string serialNo, LogDetails log)
        {
            try
            {
                SurveyCreate survey = new SurveyCreate();
                survey.SerialNumber = serialNo;
                survey.SenderType = RequestSenderType.RstMylocator3;
                survey.UtilityType = ConvertPb.utilityToUtilType(log.utility);
                // The survey number is cast to 16 bits before formatting, so values above 0xFFFF
                // keep only their low 16 bits and always give four hex digits.
                string surveyNoHex = ((UInt16)log.survey).ToString("X4");
                string surveyDateHex = log.surveyTimeDate.ToString("X8");
                // Only the low 40 bits of surveyTicks go into the survey UUID, which is exactly
                // what ten hex digits hold. Larger tick counts wrap, so two surveys whose ticks
                // differ only above bit 40 get the same UUID suffix.
                string surveyTickHex = (log.surveyTicks & 0xFFFFFFFFFF).ToString("X10");
                // UUID layout is serial-SSSS-DDDDDDDD-TTTTTTTTTT. For example serial "A1", survey
                // 5, date 0x5F000000 and ticks 0x1234 give "A1-0005-5F000000-0000001234".
                survey.SurveyUuid = serialNo + "-" + surveyNoHex + "-" + surveyDateHex + "-" + surveyTickHex;
                // surveyTimeDate is scaled by 1000, which turns a value in seconds into
                // milliseconds. For example 1600000000 becomes 1600000000000.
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
            
                HttpWebResponse reply = (HttpWebResponse)await httpSurveyRequest.GetResponseAsync();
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
        /// Same as the LogDetails overload, but takes the fields from a V1 new-survey record.
        /// header is not used.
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

                HttpWebResponse reply = (HttpWebResponse)await httpSurveyRequest.GetResponseAsync();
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
        /// V2 new-survey records also carry ticket, employee, locate and customer fields, copied
        /// here as trimmed strings.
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
                // ticketNumber is a fixed char buffer that may be NUL-terminated. With no NUL, 31
                // characters are taken, so the array must hold at least 31 chars or the string
                // constructor throws.
                var len = Array.IndexOf(log.ticketNumber, '\0');
                if (len < 0)
                {
                    len = 31;
                }
                survey.TicketNumber = new string(log.ticketNumber, 0, len);
                // With no NUL in employeeId, 11 characters are taken, so the buffer must hold at
                // least that many.
                len = Array.IndexOf(log.employeeId, '\0');
                if (len < 0)
                {
                    len = 11;
                }
                survey.EmployeeId = new string(log.employeeId, 0, len);
                survey.LocateId = log.locateId;
                // With no NUL in locateName, 61 characters are taken.
                len = Array.IndexOf(log.locateName, '\0');
                if (len < 0)
                {
                    len = 61;
                }
                survey.LocateName = new string(log.locateName, 0, len);
                // With no NUL in customerCode, 51 characters are taken.
                len = Array.IndexOf(log.customerCode, '\0');
                if (len < 0)
                {
                    len = 51;
                }
                survey.CustomerCode = new string(log.customerCode, 0, len);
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

                HttpWebResponse reply = (HttpWebResponse)await httpSurveyRequest.GetResponseAsync();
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
            
                HttpWebResponse reply = (HttpWebResponse)await httpAuthenticateRequest.GetResponseAsync();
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
        /// Asks the fixed dispatcher which region's authentication endpoint serves this serial
        /// number. An empty string signals failure.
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
            
                HttpWebResponse reply = (HttpWebResponse)await httpDispatchRequest.GetResponseAsync();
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
        /// Replaces the shared static authResponse on success. On failure the previous value is
        /// kept only if deviceAuthenticate was never reached; a failed deviceAuthenticate sets it
        /// to null.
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
        /// A failed authentication reports unlocked, and that value is still written to the locator
        /// instance.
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
        /// Throws NullReferenceException if no authentication has succeeded yet, or if the last one
        /// failed.
        /// </summary>
        public string authLockedMessage
        {
            get { return authResponse.lockMessage; }
        }
        /// <summary>
        /// Attaches the shared gps and warnings messages to the record for this log type and
        /// uploads it. The return value says only whether the type was recognised; an upload
        /// failure still returns true because the 0 from uploadSomeData is ignored.
        /// </summary>
        private async Task<bool> updateProtocolBuffers(PbHeader.LogType cloudLogToEncode)
        {
            bool bufferSent = true;

            switch (cloudLogToEncode)
            {
                case PbHeader.LogType.LogVloc3LocateMk2:
                case PbHeader.LogType.LogVloc3LocateMk2Rtk:
                case PbHeader.LogType.LogVloc3LocateMk2Merged:
                    pbLog2.gps = gps;
                    pbLog2.warnings = warnings;
                    // The feature is attached only when it shares the locate's Created stamp, so a
                    // feature left over from an earlier locate is not sent with this one.
                    if (pbLog2.Created == pbFeature.Created)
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
