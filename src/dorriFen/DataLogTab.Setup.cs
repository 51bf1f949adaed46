/*
 * Runs the datalog tab from construction to shapefile export. The constructor sizes the sector
 * buffer and record lists, reads the SRID, GeoTIFF and datum tables, restores saved choices into
 * the controls through ShowChoice, and starts three table updates from the server. getLogs fills
 * dataArray from the locator on a worker task and blocks until the download finishes; verifyCrc
 * and the two peek helpers then address log n at n * bytesPerSector in that buffer. An export goes
 * from btnSave_Click through a cloud lock check to SaveDatalog. SaveShpFormat parses a log range
 * into the shared lists, takes the control state through GetExportOptions, writes one point per
 * log and zips the result.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using EGIS.ShapeFileLib;
using ProjNet.CoordinateSystems;
using ProjNet.IO.CoordinateSystems;
using UTMconverter;

namespace dorriFen
{
    /// <summary>
    /// The datalog tab's start-up, its reads from the locator and the helpers the exports share.
    /// </summary>
    public partial class DataLogTab
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Created and started at the end of the constructor, after the three tables below have
        /// been read.
        /// </summary>
        public UpdateEpsg epsgUpdate;
        public UpdateDatum datumUpdate;
        public UpdateGeoTiff geotiffUpdate;

        /// <summary>Record types whose event count and event can be peeked without a full parse.</summary>
        private static readonly Dictionary<logFiles_record_e, (Func<byte[], int, uint> count, Func<byte[], int, logFiles_event_e> type)> peekers =
            new Dictionary<logFiles_record_e, (Func<byte[], int, uint>, Func<byte[], int, logFiles_event_e>)>
        {
            { logFiles_record_e.LOCATE_V2, (DatalogLocateRecordV2.PeekEventCount, DatalogLocateRecordV2.PeekEventType) },
            { logFiles_record_e.LOCATE_V3, (DatalogLocateRecordV3.PeekEventCount, DatalogLocateRecordV3.PeekEventType) },
            { logFiles_record_e.LOCATE_V4, (DatalogLocateRecordV4.PeekEventCount, DatalogLocateRecordV4.PeekEventType) },
            { logFiles_record_e.LOCATE, (DatalogLocateRecordV5.PeekEventCount, DatalogLocateRecordV5.PeekEventType) },
            { logFiles_record_e.SELFTEST_V2, (DatalogSelftestRecordV2.PeekEventCount, DatalogSelftestRecordV2.PeekEventType) },
            { logFiles_record_e.SELFTEST, (DatalogSelftestRecordV3.PeekEventCount, DatalogSelftestRecordV3.PeekEventType) },
            { logFiles_record_e.GPS_V2, (DatalogGpsRecordV2.PeekEventCount, DatalogGpsRecordV2.PeekEventType) },
            { logFiles_record_e.GPS_V3, (DatalogGpsRecordV3.PeekEventCount, DatalogGpsRecordV3.PeekEventType) },
            { logFiles_record_e.GPS_V4, (DatalogGpsRecordV4.PeekEventCount, DatalogGpsRecordV4.PeekEventType) },
            { logFiles_record_e.GPS, (DatalogGpsRecordV5.PeekEventCount, DatalogGpsRecordV5.PeekEventType) },
            { logFiles_record_e.WARNINGS_V3, (DatalogWarningsRecordV3.PeekEventCount, DatalogWarningsRecordV3.PeekEventType) },
            { logFiles_record_e.WARNINGS, (DatalogWarningsRecordV4.PeekEventCount, DatalogWarningsRecordV4.PeekEventType) },
            { logFiles_record_e.A_FRAME_V1, (DatalogAFrameRecordV1.PeekEventCount, DatalogAFrameRecordV1.PeekEventType) },
            { logFiles_record_e.A_FRAME, (DatalogAFrameRecordV2.PeekEventCount, DatalogAFrameRecordV2.PeekEventType) },
            { logFiles_record_e.MARKER_V1, (DatalogMarkerRecordV1.PeekEventCount, DatalogMarkerRecordV1.PeekEventType) },
            { logFiles_record_e.MARKER, (DatalogMarkerRecordV2.PeekEventCount, DatalogMarkerRecordV2.PeekEventType) },
            { logFiles_record_e.DEFECT_MAPPER_V1, (DatalogDmRecordV1.PeekEventCount, DatalogDmRecordV1.PeekEventType) },
            { logFiles_record_e.DEFECT_MAPPER, (DatalogDmRecordV2.PeekEventCount, DatalogDmRecordV2.PeekEventType) },
            { logFiles_record_e.NEW_SURVEY_V1, (DatalogNewSurveyRecordV1.PeekEventCount, DatalogNewSurveyRecordV1.PeekEventType) },
            { logFiles_record_e.NEW_SURVEY, (DatalogNewSurveyRecordV2.PeekEventCount, DatalogNewSurveyRecordV2.PeekEventType) },
            { logFiles_record_e.DELETED, (DatalogLogDeletedRecord.PeekEventCount, DatalogLogDeletedRecord.PeekEventType) },
            { logFiles_record_e.DFT, (DatalogDftRecordV1.PeekEventCount, DatalogDftRecordV1.PeekEventType) },
            { logFiles_record_e.WALK_BACK_V1, (DatalogWalkBackRecordV1.PeekEventCount, DatalogWalkBackRecordV1.PeekEventType) },
            { logFiles_record_e.WALK_BACK, (DatalogWalkBackRecordV2.PeekEventCount, DatalogWalkBackRecordV2.PeekEventType) },
            { logFiles_record_e.FEATURE, (DatalogFeatureRecordV1.PeekEventCount, DatalogFeatureRecordV1.PeekEventType) },
            { logFiles_record_e.USE, (DatalogUseRecordV1.PeekEventCount, DatalogUseRecordV1.PeekEventType) },
            { logFiles_record_e.VBAR, (DatalogVBarRecordV1.PeekEventCount, DatalogVBarRecordV1.PeekEventType) },
        };

        /// <summary>
        /// Reads the tables and the saved choices into the controls. No command reads how many logs
        /// the locator holds, so the range offered is sector 0 up to 65535; sectors past the written
        /// flash read erased and fail their CRC.
        /// </summary>
        public DataLogTab()
        {
            // Must come first, because it creates the named controls (UpDownFrom, btnWKID, the
            // cbox_ combos) that every later step sets.
            InitializeComponent();
            // 0 is AccessLevel.Blank, so the tab can be edited with no security key present.
            SecurityLevelEdit = 0;
            // Holds maxLogsInBuffer sectors; getLogs never reads more than that, so log n of a
            // read starts at n * bytesPerSector.
            dataArray = new byte[maxLogsInBuffer * bytesPerSector];
            // One flag for each record type whose enum value is below UNKNOWN, indexed by that
            // value.
            headerDone = new bool[(int)logFiles_record_e.UNKNOWN];
            locateList = new List<LocateLog>();
            aframeList = new List<AFrameLog>();
            markerList = new List<MarkerLog>();
            dmList = new List<DefectMapperLog>();
            selftestList = new List<DatalogSelftestRecordV3>();
            warningsList = new List<DatalogWarningsRecordV4>();
            dftList = new List<DatalogDftRecordV1>();
            headerList = new List<DatalogHeader>();
            // Working logs for the parser, kept apart from the lists above that collect the
            // finished logs.
            locateLog = new LocateLog();
            aframeLog = new AFrameLog();
            markerLog = new MarkerLog();
            dmLog = new DefectMapperLog();
            // Reset again in SaveShpFormat before each parse, so distances do not carry over from
            // one export to the next.
            gpsPrevious = new GPS_reading();
            gpsReading = new GPS_reading();

            // These three tables are read once here. SRID rows supply wkidCodes and the WKT of a
            // picked code, datum rows fill cbox_datum2, and GeoTIFF rows fill cbox_geoid.
            SRID_table = new EPSGtable.SridReader().read_SRID_file();
            geotiff_table = new EPSGtable.GeoTiffTable().read_GeoTiff_file();
            datum_table = new EPSGtable.DatumSource().read_Datum_file();
            // Entry i is row i joined as "WKID NAME", so a row with WKID "1234" and NAME "Foo"
            // gives "1234 Foo". GetExportOptions relies on this when it reads
            // SRID_table.Rows[wkidSelectedIndex].
            wkidCodes = SRID_table.Rows.Cast<DataRow>().Select(r => r["WKID"] + " " + r["NAME"]).ToArray();
            logOldest = 0;
            logNewest = ushort.MaxValue;

            Properties.Settings settings = Properties.Settings.Default;
            browseDirectory = settings.browseDirDatalog;
            localGeoTiffFilename = settings.localGeoTiffFilename;
            myEpsgCodeChoice = settings.SelectedItemEpsgCode;
            // -1 when the saved text is not among the codes, for example while the SRID table is
            // still empty. GetExportOptions then exports latitude and longitude in place of the
            // WKID.
            wkidSelectedIndex = Array.IndexOf(wkidCodes, myEpsgCodeChoice);
            // The button shows the saved text even when no code matches it.
            btnWKID.Content = myEpsgCodeChoice;

            UpDownFrom.Minimum = UpDownTo.Minimum = logOldest;
            UpDownFrom.Maximum = UpDownTo.Maximum = logNewest;
            // Both spinners start at sector 0 inside the 0 to 65535 range.
            UpDownFrom.Value = UpDownTo.Value = logOldest;
            DateTimeFrom.Value = DateTimeTo.Value = DateTime.Now;
            rbIndex.IsChecked = settings.rbIndex;
            rbDate.IsChecked = !settings.rbIndex;
            cboxCloudUpload.IsChecked = settings.saveToCloud;

            // "All" is appended after the real log types, so it takes the index
            // LogTypesList.Count. The saved index is only shown here and is not stored in a field.
            ShowChoice(cboxLogType, LogTypesList.Concat(new[] { Properties.Resources.LogTypeAll }).ToList(), settings.SelectedIndexDatalog);
            // ShowChoice hands back the saved index unchanged, so each enum cast holds only while
            // the enum values follow the order of their item list.
            DistanceUnits = (DatalogDistanceUnits)ShowChoice(cbox_distance, distanceTypes, settings.distanceUnits);
            DateFormat = (DatalogDateFormat)ShowChoice(cbox_date, dateTypes, settings.dateFormat);
            // Item 0 is UTC and item 1 is local time. timeIsUTC is taken from the setting, not
            // from the combo.
            ShowChoice(cbox_time, timeTypes, settings.utcSelected ? 0 : 1);
            timeIsUTC = settings.utcSelected;
            CoordsFormat = (DatalogCoordsFormat)ShowChoice(cbox_crs, crsTypes, settings.coordsFormat);
            // The code label is usable only when the coordinate format is WKID.
            label_wkid_code.IsEnabled = CoordsFormat == DatalogCoordsFormat.CoordsWKID;
            // The picker needs the SRID table, which is empty until SRID.csv has come from the server.
            btnWKID.IsEnabled = label_wkid_code.IsEnabled && wkidCodes.Length > 0;

            // Must follow the table reads above, because it fills two combos from datum_table and
            // geotiff_table.
            loadAdvancedOptions();
            loadExportMoreOptions();

            // The SRID, datum and GeoTIFF tables are brought up to date from the update server.
            epsgUpdate = new UpdateEpsg();
            epsgUpdate.WebAppUpdateStart();
            datumUpdate = new UpdateDatum();
            datumUpdate.WebAppUpdateStart();
            geotiffUpdate = new UpdateGeoTiff();
            geotiffUpdate.WebAppUpdateStart();
        }

        /// <summary>Shows the saved height, datum and geoid choices and takes them into the export options.</summary>
        private void loadAdvancedOptions()
        {
            // Same pattern as the constructor: each saved index is shown and then cast into its
            // format property.
            Properties.Settings settings = Properties.Settings.Default;
            HeightFormat = (DatalogHeightFormat)ShowChoice(cbox_height, heightTypes, settings.exportHeight);
            HeightOfFormat = (DatalogHeightOfFormat)ShowChoice(cbox_height_of, heightOfTypes, settings.exportHeightOf);
            DatumFormat = (DatalogDatumFormat)ShowChoice(cbox_datum, datumTypes, settings.exportDatum);
            // Combo position equals row index in datum_table, which GetExportOptions uses to fetch
            // the source datum WKT.
            ShowChoice(cbox_datum2, datum_table.Rows.Cast<DataRow>().Select(r => (string)r["NAME"]).ToList(), settings.exportSourceDatum);
            // Combo position equals row index in geotiff_table. GetExportOptions takes a geoid
            // only for a position above 0.
            cbox_geoid.ItemsSource = geotiff_table.Rows.Cast<DataRow>().Select(r => (string)r["BASEFILE"]).ToList();
            // Selected by name, so a saved name missing from the table leaves the combo with no
            // selection.
            cbox_geoid.SelectedItem = settings.SelectedItemGeoTiff;
            txtbox_local_geotiff.Text = Path.GetFileName(localGeoTiffFilename);
            local_geo_file.IsChecked = settings.useLocalGeoTiff;
            // The saved setting decides which of the two geoid sources the controls present.
            if (settings.useLocalGeoTiff)
                using_local_geo_file();
            else
                using_remote_geo_file();
        }

        /// <summary>Shows the saved current, latitude/longitude and angle formats.</summary>
        private void loadExportMoreOptions()
        {
            Properties.Settings settings = Properties.Settings.Default;
            // These casts depend on currentTypes, latLongTypes and angularTypes keeping the order
            // of their enums.
            CurrentFormat = (DatalogCurrentFormat)ShowChoice(cbox_current, currentTypes, settings.exportCurrent);
            LatLongFormat = (DatalogLatLongFormat)ShowChoice(cbox_lat_long, latLongTypes, settings.exportLatLong);
            AngularFormat = (DatalogAngularFormat)ShowChoice(cbox_angular, angularTypes, settings.exportAngular);
        }

        /// <summary>Fills a combo and selects the saved index, which it returns.</summary>
        private static int ShowChoice(ComboBox box, IEnumerable<string> items, int index)
        {
            // The items must be set before the index so that the index refers to the new list. The
            // index is returned even when the box could not select it.
            box.ItemsSource = items;
            box.SelectedIndex = index;
            return index;
        }

        /// <summary>Exports the chosen logs, unless the cloud holds this locator locked.</summary>
        private async void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // The serial comes from the main window. A locked locator gets a warning and no export
            // is written.
            if (await isLocatorLocked(((MainWindow)Application.Current.MainWindow).locatorSerial))
            {
                MessageBox.Show(authLockedMessage, Properties.Resources.UploadDatalog, MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }
            await SaveDatalog();
        }

        /// <summary>
        /// Reads up to maxLogsInBuffer sectors from start into dataArray, one log a sector, and
        /// leaves the first log's header in header. Returns the number of sectors read, 0 when the
        /// read failed. The read runs on a worker without this thread's dispatcher, so waiting for
        /// it here cannot block its completion.
        /// </summary>
        private int getLogs(int start, int count)
        {
            // The read is capped at the buffer size, so with maxLogsInBuffer at 100 a request for
            // 250 reads 100 sectors.
            int sectors = Math.Min(count, maxLogsInBuffer);
            bool read = false;
            // Wait blocks the calling thread until the worker has seen the download finish. read
            // is written inside the handler and read only after Wait returns.
            Task.Run(() =>
            {
                ManualResetEvent done = new ManualResetEvent(false);
                Downloader downloader = new Downloader();
                // && checks Error before Result, because the completed arguments throw if Result
                // is read after a failed download. A failure or a false result both leave read
                // false.
                downloader.RunWorkerCompleted += (s, e) => { read = e.Error == null && (bool)e.Result; done.Set(); };
                downloader.Upload(dataArray, start, sectors);
                // Keeps the task alive until the completed handler signals, so Wait above covers
                // the whole download.
                done.WaitOne();
            }).Wait();
            if (!read)
                return 0;
            // Only the first sector's header is decoded here; the other logs stay raw in
            // dataArray.
            header = DatalogHeader.FromByteArray(dataArray, 0);
            return sectors;
        }

        /// <summary>True when log number log of dataArray holds its record CRC.</summary>
        private bool verifyCrc(int log)
        {
            // Log 3 is checked at offset 3 * bytesPerSector, the same layout that getLogs filled.
            return DatalogHeader.CrcValid(dataArray, log * bytesPerSector);
        }

        /// <summary>The time reference named in the column headers.</summary>
        private string GetTimeRefStr()
        {
            return timeIsUTC ? Properties.Resources.UTCTime : Properties.Resources.LocalTime;
        }

        /// <summary>A fresh survey starts at distance 0 and steps 10 a log until GPS gives distances.</summary>
        private void ResetDistances(ref float accDistance, ref float incDistance)
        {
            accDistance = 0.0f;
            incDistance = 10.0f;
        }

        /// <summary>
        /// Looks the record type up in peekers; a type with no entry counts 0 events.
        /// </summary>
        private uint PeekEventCount(logFiles_record_e type, int log)
        {
            return peekers.TryGetValue(type, out var peek) ? peek.count(dataArray, log * bytesPerSector) : 0;
        }

        /// <summary>
        /// A record type not in peekers gives value 0 of logFiles_event_e.
        /// </summary>
        private logFiles_event_e PeekLogEvent(logFiles_record_e type, int log)
        {
            return peekers.TryGetValue(type, out var peek) ? peek.type(dataArray, log * bytesPerSector) : default;
        }

        /// <summary>The export options as the controls now show them.</summary>
        private ExportOptions GetExportOptions()
        {
            // Built fresh on each call, so it always reflects the controls as they are at export
            // time.
            ExportOptions options = new ExportOptions();
            options.basic.date_fmt = DateFormat;
            // True only when the WKID format is chosen and a code was actually found in the table.
            options.basic.WKID_selected = CoordsFormat == DatalogCoordsFormat.CoordsWKID && wkidSelectedIndex >= 0;
            // WKID with no code picked is exported as latitude and longitude.
            options.basic.coords_fmt = CoordsFormat == DatalogCoordsFormat.CoordsWKID && !options.basic.WKID_selected ? DatalogCoordsFormat.CoordsLatLong : CoordsFormat;
            // The WKT is copied only for a selected code; isGCS then marks a geographic WKT (one
            // starting with GEOGCS).
            if (options.basic.WKID_selected)
                options.basic.wkt = (string)SRID_table.Rows[wkidSelectedIndex]["WKT"];
            options.basic.isGCS = options.basic.wkt.StartsWith("GEOGCS");

            options.advanced.height_fmt = HeightFormat;
            options.advanced.heightOf_fmt = HeightOfFormat;
            options.advanced.datum_fmt = DatumFormat;
            // -1 means no datum is chosen, and sourceDatumWkt keeps its default.
            if (cbox_datum2.SelectedIndex >= 0)
                options.advanced.sourceDatumWkt = (string)datum_table.Rows[cbox_datum2.SelectedIndex]["WKT"];
            options.advanced.geoTiffInfo = null;
            // Position 0 of the geoid combo never yields geoTiffInfo, so it exports with no geoid.
            if (cbox_geoid.SelectedIndex > 0)
            {
                DataRow geoid = geotiff_table.Rows[cbox_geoid.SelectedIndex];
                options.advanced.geoTiffInfo = new GTI.GeoTiffItem((string)geoid["COUNTRY"], (string)geoid["AGENCY"], (string)geoid["BASEFILE"], (string)geoid["DESCRIPTION"]);
            }
            // Network state is sampled once per export and passed to the coordinate transform as
            // cdnOnline.
            options.advanced.cdnOnline = NetworkInterface.GetIsNetworkAvailable();
            // Read from the saved setting, not from the checkbox.
            options.advanced.localGeoTiffFile = Properties.Settings.Default.useLocalGeoTiff;
            options.advanced.localGeoTiffFilename = localGeoTiffFilename;

            options.more.current_fmt = CurrentFormat;
            options.more.lat_long_fmt = LatLongFormat;
            options.more.angular_fmt = AngularFormat;
            return options;
        }

        /// <summary>
        /// A GPS position in the export's coordinates: longitude and latitude, or easting and
        /// northing in the export's length unit.
        /// </summary>
        private PointD doCoordinateConversion(LatLngUTMConverter.LatLng point, uint datumWkid, ExportOptions options)
        {
            // Three paths: the picked WKID system, plain longitude and latitude, or WGS 84 UTM for
            // every other format.
            if (options.basic.WKID_selected)
            {
                GPSConvert.GPSConverter converter = new GPSConvert.GPSConverter();
                // The WKT is parsed again on every point.
                CoordinateSystem target = CoordinateSystemWktReader.Parse(options.basic.wkt) as CoordinateSystem;
                // The point goes in as longitude then latitude, x before y, and the source system
                // depends on the log's datum WKID.
                double[] xy = converter.transformPoint(converter.getSourceCs(datumWkid, options), target, new double[] { point.Lng, point.Lat }, options.advanced.cdnOnline);
                // A geographic target returns degrees, which must not pass through the length
                // conversion that a projected target gets.
                if (options.basic.isGCS)
                    return new PointD { X = xy[0], Y = xy[1] };
                return new PointD { X = Displacement.convertLength(xy[0]), Y = Displacement.convertLength(xy[1]) };
            }
            if (options.basic.coords_fmt == DatalogCoordsFormat.CoordsLatLong)
                return new PointD { X = point.Lng, Y = point.Lat };
            // UTM easting and northing are in metres before convertLength changes them to the
            // export's unit.
            LatLngUTMConverter.UTMResult utm = new LatLngUTMConverter("WGS 84").convertLatLngToUtm(point.Lat, point.Lng);
            return new PointD { X = Displacement.convertLength(utm.Easting), Y = Displacement.convertLength(utm.Northing) };
        }

        /// <summary>
        /// Writes one log type as a zipped point shapefile (WGS 84 longitude and latitude) whose
        /// columns are those of GetFieldDescriptors, and returns the GPS points for mapping.
        /// </summary>
        private datalogMapping SaveShpFormat(string fileName, int start, int count, LogTypeItem type2extract)
        {
            datalogMapping mapping = new datalogMapping();
            CultureInfo ci = CultureInfo.InvariantCulture;
            // Three decimals in the invariant culture, so 1.23456 becomes "1.235" whatever the
            // user's locale. len converts a length to the export unit first.
            Func<double, string> num = v => v.ToString("F3", ci);
            Func<float, string> len = v => num(Displacement.convertLength(v));
            DataLogDate logDate = new DataLogDate(DateFormat);

            // Clears parse flags and GPS state so this export's distances start fresh.
            clearAllFlags();
            gpsPrevious = new GPS_reading();
            gpsReading = new GPS_reading();
            // Fills locateList, dmList, markerList or aframeList for the range and type; the loops
            // below read only those lists.
            ParseDatalog(start, count, type2extract);
            ExportOptions options = GetExportOptions();
            bool rtk = AppManager.locatorInstance.IsRTKVariant;
            int maxAttributes = 0;
            bool containsFeatures = false;
            // The columns depend on the type and the RTK variant. The values built below must
            // match them in order and count.
            DbfFieldDesc[] fields = GetFieldDescriptors(type2extract, rtk, ref maxAttributes, ref containsFeatures);

            // Temporary folder under the library folder. It is zipped and then deleted, so
            // leftovers from an earlier run would go into the zip.
            string resultPath = Path.Combine(new PelraVanFile.PelraVanFileBase().LibraryFolder(), "ShpFiles");
            Directory.CreateDirectory(resultPath);
            string coordFile = Path.GetFileNameWithoutExtension(fileName);
            // The .prj declares WGS 84 because AddShpRecord writes raw longitude and latitude, not
            // the converted export coordinates.
            File.WriteAllText(Path.Combine(resultPath, coordFile + ".prj"), GeographicCoordinateSystem.WGS84.WKT);
            ShapeFileWriter shapeFile = ShapeFileWriter.CreateWriter(resultPath, coordFile, ShapeType.Point, fields);
            // The finally closes the writer even when a row fails, before anything is zipped.
            try
            {
                // Locate, marker, A-frame and defect-mapper logs carry a GPS log; the others have no point.
                IEnumerable<LocateLog> locates = type2extract == LogTypeItem.LOG_LOCATE ? locateList : type2extract == LogTypeItem.LOG_DM ? dmList : Enumerable.Empty<LocateLog>();
                foreach (LocateLog l in locates)
                {
                    // Only locate logs get distances recomputed here; defect-mapper rows use the
                    // accDistance they already hold.
                    if (type2extract == LogTypeItem.LOG_LOCATE)
                    {
                        // Updates gpsReading and the log's own GPS log. The deep copy gives the
                        // next call a snapshot that later writes to gpsReading cannot change.
                        calcDistances(gpsPrevious, ref gpsReading, ref l.gpsLog);
                        gpsPrevious = gpsReading.DeepCopy();
                    }
                    GpsLog g = l.gpsLog;
                    List<string> v = new List<string>();
                    // RTK locate rows start with survey, utility and event, ahead of the columns
                    // every row shares.
                    if (rtk && type2extract == LogTypeItem.LOG_LOCATE)
                        v.AddRange(new[] { l.survey.ToString(ci), l.utility.ToString(), EnumDescription.GetDescription(l.logEvent) });
                    v.AddRange(new[] { l.logCount.ToString(ci), logDate.getDateStr(l.locatorDateTime), l.locatorDateTime.TimeOfDay.ToString() });
                    if (type2extract == LogTypeItem.LOG_DM)
                    {
                        DefectMapperLog d = (DefectMapperLog)l;
                        v.AddRange(new[] { len(g.accDistance), len(d.depthMetres), num(options.exportCurrent(d.currentAmperes)), d.frequencyHz.ToString(ci), d.bargraphMode.ToString(), d.direction.ToString(),
                            num(options.exportCurrent(d.dmCurrent)), d.dmDirection.ToString(), d.dmFrequency.ToString(), len(d.pipeDiameterMetres), len(g.altitudeMSLMetres) });
                    }
                    else
                    {
                        // Non-RTK rows end with altitude alone, while RTK rows carry the full
                        // sensor and fix detail.
                        v.AddRange(new[] { len(g.incDistance), len(g.accDistance), num(options.exportCurrent(l.currentAmperes)), l.direction.ToString(), len(l.depthMetres), l.frequencyHz.ToString(ci), l.locateView.ToString(), l.bargraphMode.ToString() });
                        if (!rtk)
                            v.Add(len(g.altitudeMSLMetres));
                        else
                        {
                            v.AddRange(new[] { l.gainDecibel.ToString(ci), l.barGraphPercent.ToString("F1", ci), l.batteryPercent.ToString(ci), len(l.offsetMetres), len(l.vectorSeparationMetres),
                                num(options.exportAngular(l.pitchRadians)), num(options.exportAngular(l.rollRadians)), num(options.exportAngular(l.compassRadians)), g.gpsDataValid.ToString(),
                                $"{g.dateTime.tm_hour}:{g.dateTime.tm_min}:{g.dateTime.tm_sec}", g.fix.ToString(), g.satellitesUsed.ToString(ci), num(g.PDOP), num(g.HDOP), num(g.VDOP),
                                len(options.exportAltitudeMetres(g)), len(g.geoidSeparationMetres), g.autoMode.ToString(), g.mode.ToString(), EnumDescription.GetDescription(g.fixDimension),
                                g.ageDiffDataSeconds.ToString("F0", ci), g.diffRefStationId.ToString(ci), len(g.sdLatitudeMetres), len(g.sdLongitudeMetres), len(g.sdAltitudeMetres), len(g._2drms) });
                            // Feature name and code are added only when GetFieldDescriptors
                            // reported feature columns.
                            if (containsFeatures)
                                v.AddRange(new[] { l.featureLog.featureName, l.featureLog.featureCode });
                        }
                    }
                    AddShpRecord(shapeFile, g, v.ToArray(), mapping);
                }
                // Marker rows use the same running GPS state as locate rows, so their distances
                // chain log after log.
                if (type2extract == LogTypeItem.LOG_MARKER)
                    foreach (MarkerLog m in markerList)
                    {
                        calcDistances(gpsPrevious, ref gpsReading, ref m.gpsLog);
                        gpsPrevious = gpsReading.DeepCopy();
                        AddShpRecord(shapeFile, m.gpsLog, new[] { m.logCount.ToString(ci), logDate.getDateStr(m.locatorDateTime), m.locatorDateTime.TimeOfDay.ToString(),
                            len(m.gpsLog.accDistance), len(m.markerDepthMetres), m.markerMode.ToString(), m.markerType.ToString(), len(m.gpsLog.altitudeMSLMetres) }, mapping);
                    }
                // A-frame rows get no distance calculation, and one of their eight values is left
                // empty.
                if (type2extract == LogTypeItem.LOG_A_FRAME)
                    foreach (AFrameLog a in aframeList)
                        AddShpRecord(shapeFile, a.gpsLog, new[] { a.logCount.ToString(ci), logDate.getDateStr(a.locatorDateTime), a.locatorDateTime.TimeOfDay.ToString(),
                            num(a.signaldBuV), a.frequencyHz.ToString(ci), "", a.direction.ToString(), len(a.gpsLog.altitudeMSLMetres) }, mapping);
            }
            finally
            {
                // The writer must be closed before zipping so its files are complete on disk.
                shapeFile.Close();
            }
            // ZipFile.CreateFromDirectory throws if the zip already exists, so an earlier file of
            // that name is removed first.
            if (File.Exists(fileName))
                File.Delete(fileName);
            System.IO.Compression.ZipFile.CreateFromDirectory(resultPath, fileName);
            // Recursive, so the temporary folder and all its shapefile parts go.
            Directory.Delete(resultPath, true);

            // A nonzero out-of-bounds count recorded in the options gives a single warning for the
            // whole export.
            if (options.advanced.countOutOfBounds > 0)
                MessageBox.Show(Properties.Resources.SomePointsAreOutsideOfGeoTIFFArea, Properties.Resources.DatalogWarning, MessageBoxButton.OK, MessageBoxImage.Warning);
            return mapping;
        }

        /// <summary>One shapefile point at the log's position (0,0 without a fix), counted in mapping.</summary>
        private static void AddShpRecord(ShapeFileWriter shapeFile, GpsLog gps, string[] values, datalogMapping mapping)
        {
            // A log with no valid fix is still written, as a point at 0,0.
            PointD point = gps.gpsDataValid ? new PointD { X = gps.longitude, Y = gps.latitude } : new PointD();
            shapeFile.AddRecord(new[] { point }, 1, values);
            // Every written log is added to the mapping, including ones without a fix, so
            // logsFound equals the number of shapefile records.
            mapping.Add(gps);
            mapping.logsFound++;
        }
    }
}
