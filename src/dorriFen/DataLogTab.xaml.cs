    /*
     * Writes datalog records, stored one per 512-byte sector in dataArray, to a delimited text
     * file through CsvHelper. The first SaveCsvFormat overload fetches sectors in batches of up to
     * 128 with getLogs, checks each with verifyCrc, and dispatches on the record type in the
     * sector header. Each type gets its column-title row once, the first time it appears, and then
     * one data row per record. The second overload has ParseDatalog fill typed lists for one
     * chosen log type, writes one title row and a row per list entry, chains GPS readings across
     * locate and marker logs to accumulate distance, and returns the collected GPS data. Both
     * overloads call clearAllFlags and ResetHeaders before producing rows, and both share the
     * headerDone flags, the record fields and the GPS reading fields.
     */
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.IO;
    using System.Windows;
    using System.Windows.Controls;
    using CsvHelper;

    namespace dorriFen
    {
        public partial class DataLogTab : TabBase, INotifyPropertyChanged
        {
            /// <summary>
            /// Header decoded from the sector being processed, reassigned for every sector that
            /// passes the CRC check; in the typed export it is only used to produce the title text
            /// for the selftest, warnings and DFT title rows.
            /// </summary>
            DatalogHeader header;
            /// <summary>
            /// The fields from here to UseRecordV1 hold the most recent decoded record of each
            /// format version; the per-type export reads each one's title text through
            /// GetHeaderText before overwriting it with the current sector's record.
            /// </summary>
            DatalogLocateRecordV1 LocateRecordV1;
            DatalogLocateRecordV2 LocateRecordV2;
            DatalogLocateRecordV3 LocateRecordV3;
            DatalogLocateRecordV4 LocateRecordV4;
            DatalogLocateRecordV5 LocateRecordV5;
            DatalogSelftestRecordV1 SelftestRecordV1;
            DatalogSelftestRecordV2 SelftestRecordV2;
            DatalogSelftestRecordV3 SelftestRecordV3;
            DatalogGpsRecordV1 GpsRecordV1;
            DatalogGpsRecordV2 GpsRecordV2;
            DatalogGpsRecordV3 GpsRecordV3;
            DatalogGpsRecordV4 GpsRecordV4;
            DatalogGpsRecordV5 GpsRecordV5;
            DatalogWarningsRecordV1 WarningsRecordV1;
            DatalogWarningsRecordV2 WarningsRecordV2;
            DatalogWarningsRecordV3 WarningsRecordV3;
            DatalogWarningsRecordV4 WarningsRecordV4;
            DatalogAFrameRecordV1 AFrameRecordV1;
            DatalogAFrameRecordV2 AFrameRecordV2;
            DatalogMarkerRecordV1 MarkerRecordV1;
            DatalogMarkerRecordV2 MarkerRecordV2;
            DatalogDmRecordV1 DmRecordV1;
            DatalogDmRecordV2 DmRecordV2;
            DatalogNewSurveyRecordV1 NewSurveyRecordV1;
            DatalogNewSurveyRecordV2 NewSurveyRecordV2;
            DatalogWalkBackRecordV1 WalkBackRecordV1;
            DatalogWalkBackRecordV2 WalkBackRecordV2;
            DatalogFeatureRecordV1 FeatureRecordV1;
            DatalogLogDeletedRecord LogDeletedRecordV1;
            DatalogDftRecordV1 DftRecordV1;
            DatalogUseRecordV1 UseRecordV1;

            /// <summary>
            /// Reading carried over from the previous log, so calcDistances can measure the step
            /// between consecutive logs; the typed export replaces it with a fresh instance at the
            /// start of every call.
            /// </summary>
            GPS_reading gpsPrevious;
            /// <summary>
            /// Running reading that calcDistances updates by ref for each locate or marker log;
            /// after each step a deep copy of it becomes gpsPrevious.
            /// </summary>
            GPS_reading gpsReading;

            /// <summary>
            /// One flag per record type, indexed by the numeric value of logFiles_record_e, set
            /// once that type's title row has been written so titles appear only once per type in a
            /// file; the array must be longer than the largest type value handled in the switch, or
            /// indexing throws IndexOutOfRangeException.
            /// </summary>
            bool[] headerDone;

            /// <summary>
            /// These four fields share their names with locals in the typed export, so inside that
            /// method they are hidden and the locals are used instead.
            /// </summary>
            LocateLog locateLog;
            AFrameLog aframeLog;
            MarkerLog markerLog;
            DefectMapperLog dmLog;

            /// <summary>
            /// Lists read by the typed export after ParseDatalog runs; headerList is indexed in
            /// step with selftestList, warningsList and dftList, so entry i of each must describe
            /// the same record.
            /// </summary>
            IList<LocateLog> locateList;
            IList<AFrameLog> aframeList;
            IList<MarkerLog> markerList;
            IList<DefectMapperLog> dmList;
            IList<DatalogSelftestRecordV3> selftestList;
            IList<DatalogWarningsRecordV4> warningsList;
            IList<DatalogDftRecordV1> dftList;
            IList<DatalogHeader> headerList;

            /// <summary>
            /// Sector buffer that getLogs loads; record i starts at byte i * bytesPerSector and its
            /// header and body are both decoded from that same offset.
            /// </summary>
            public override byte[] dataArray { get; set; }

            /// <summary>
            /// Every record occupies exactly one sector, so the third record in a batch (i = 2) is
            /// read from offset 1024.
            /// </summary>
            const int bytesPerSector = 512;
            /// <summary>
            /// Batch size used to count down the records still to export; each pass of the export
            /// loop subtracts this amount, whatever getLogs actually returned.
            /// </summary>
            const int maxLogsInBuffer = 128;

            /// <summary>
            /// Passed to every header WriteHeader call together with DateFormat, so all timestamp
            /// columns in a file use the same time reference.
            /// </summary>
            bool timeIsUTC { get; set; }
            public DatalogDateFormat DateFormat { get; set; }
            public DatalogDistanceUnits DistanceUnits { get; set; }

            /// <summary>
            /// Exports every record type in the range [start, start + count) into one file, with a
            /// separate title row for each type the first time it appears; returns count unchanged,
            /// even when sectors were skipped for a bad CRC.
            /// </summary>
            private int SaveCsvFormat(string fileName, int start, int count, char delimiter)
            {
                // Cursor into the log store; it advances by the number of sectors actually loaded
                // in each batch.
                int currentLogToStart = start;
                // Remaining budget that controls the do-while loop; it can go negative on the last
                // batch, which ends the loop.
                int countLogsToSave = count;

                clearAllFlags();

                // Distance units captured once; the older locate formats write with this copy,
                // while the later cases read the DistanceUnits property directly, which gives the
                // same value unless the property changes mid-export.
                DatalogDistanceUnits distUnits = this.DistanceUnits;

                // File.CreateText creates the file or truncates an existing one, and disposing the
                // writer at the end of the block flushes and closes it, including when an
                // exception leaves the method.
                using (TextWriter writer = File.CreateText(fileName))
                {
                    // InvariantCulture fixes number formatting, for example 1.5 rather than 1,5,
                    // so the output does not depend on the machine's regional settings.
                    var csv = new CsvWriter(writer, System.Globalization.CultureInfo.InvariantCulture);
                    // CsvHelper takes the delimiter as a string, so the char chosen by the caller
                    // is converted; a semicolon or tab gives the same layout as a comma.
                    csv.Configuration.Delimiter = delimiter.ToString();

                    //Take care of filename filter lines
                    csv.WriteField("Filter row", false);
                    // Ends the filter row so the first title row starts on a line of its own.
                    csv.NextRecord();

                    // Runs before any record is written so each file starts with no title rows
                    // marked as already written.
                    ResetHeaders();

                    // A do-while runs its body at least once, so getLogs is called even when count
                    // is zero or negative; after that, the loop runs once for every 128 records
                    // requested, for example three passes for a count of 300 (300, 172, 44, then
                    // -84 stops).
                    do
                    {
                        // The count returned bounds the loop over sectors in dataArray, so only
                        // sectors loaded in this batch are decoded.
                        int numLogsInBuffer = getLogs(currentLogToStart, countLogsToSave);

                        for (int i = 0; i < numLogsInBuffer; i++)
                        {
                            // A sector that fails the CRC check is skipped completely: continue
                            // also bypasses the NextRecord at the end of the loop body, so it
                            // produces no row at all, not even a blank one.
                            if (!verifyCrc(i))
                                continue;

                            // The common header is decoded first because its type field decides
                            // which record layout the rest of the sector is read with.
                            header = DatalogHeader.FromByteArray(dataArray, (i * bytesPerSector));

                            // Each case follows the same pattern: write the title row if this type
                            // has not had one yet, write the header fields, then decode the
                            // type-specific body from the same sector and append its fields to the
                            // same row.
                            switch (header.type)
                            {
                                case logFiles_record_e.LOCATE_V1:

                                    // Checked per exact type value, so different versions of the
                                    // same kind of log, such as LOCATE_V1 and LOCATE, each get
                                    // their own title row because their column sets differ.
                                    if (headerDone[(int)header.type] == false)
                                    {
                                        // Set before the titles are written, so each type is
                                        // titled once per file no matter how many of its records
                                        // follow.
                                        headerDone[(int)header.type] = true;
                                        // Header titles and record titles go out as two unquoted
                                        // fields; ChangeCsvDelimiter adapts the embedded
                                        // separators to the chosen delimiter, and because the
                                        // fields are not quoted those separators split the text
                                        // into one column per title.
                                        csv.WriteField(ChangeCsvDelimiter(header.GetHeaderText(header.type, GetTimeRefStr()), delimiter), false);
                                        // The length-unit string is passed so distance column
                                        // titles show the unit the data rows are written in.
                                        csv.WriteField(ChangeCsvDelimiter(LocateRecordV1.GetHeaderText(Displacement.getLengthUnitsStr()), delimiter), false);
                                        // Ends the title row; the first data row of this type
                                        // follows directly below it.
                                        csv.NextRecord();
                                    }
                                    // Header columns start the data row, matching the order of the
                                    // title row above, where header titles come before record
                                    // titles.
                                    header.WriteHeader(csv, DateFormat, timeIsUTC);

                                    // Decoded from the same sector offset as the header, so the
                                    // record type's own layout covers the header bytes as well.
                                    LocateRecordV1 = DatalogLocateRecordV1.FromByteArray(dataArray, (i * bytesPerSector));
                                    // Appends the record's fields to the row that WriteHeader
                                    // started; the row ends at the NextRecord after the switch.
                                    LocateRecordV1.WriteLogData(csv, distUnits);
                                    break;

                                case logFiles_record_e.LOCATE_V2:
                                    if (headerDone[(int)header.type] == false)
                                    {
                                        headerDone[(int)header.type] = true;
                                        csv.WriteField(ChangeCsvDelimiter(header.GetHeaderText(header.type, GetTimeRefStr()), delimiter), false);
                                        csv.WriteField(ChangeCsvDelimiter(LocateRecordV2.GetHeaderText(Displacement.getLengthUnitsStr()), delimiter), false);
                                        csv.NextRecord();
                                    }
                                    header.WriteHeader(csv, DateFormat, timeIsUTC);

                                    LocateRecordV2 = DatalogLocateRecordV2.FromByteArray(dataArray, (i * bytesPerSector));
                                    LocateRecordV2.WriteLogData(csv, distUnits);
                                    break;

                                case logFiles_record_e.LOCATE_V3:
                                    if (headerDone[(int)header.type] == false)
                                    {
                                        headerDone[(int)header.type] = true;
                                        csv.WriteField(ChangeCsvDelimiter(header.GetHeaderText(header.type, GetTimeRefStr()), delimiter), false);
                                        csv.WriteField(ChangeCsvDelimiter(LocateRecordV3.GetHeaderText(Displacement.getLengthUnitsStr()), delimiter), false);
                                        csv.NextRecord();
                                    }
                                    header.WriteHeader(csv, DateFormat, timeIsUTC);

                                    LocateRecordV3 = DatalogLocateRecordV3.FromByteArray(dataArray, (i * bytesPerSector));
                                    LocateRecordV3.WriteLogData(csv, distUnits);
                                    break;

                                case logFiles_record_e.LOCATE_V4:
                                    if (headerDone[(int)header.type] == false)
                                    {
                                        headerDone[(int)header.type] = true;
                                        csv.WriteField(ChangeCsvDelimiter(header.GetHeaderText(header.type, GetTimeRefStr()), delimiter), false);
                                        csv.WriteField(ChangeCsvDelimiter(LocateRecordV4.GetHeaderText(Displacement.getLengthUnitsStr()), delimiter), false);
                                        csv.NextRecord();
                                    }
                                    header.WriteHeader(csv, DateFormat, timeIsUTC);

                                    LocateRecordV4 = DatalogLocateRecordV4.FromByteArray(dataArray, (i * bytesPerSector));
                                    // From this case on, locate and other distance-bearing records
                                    // read the DistanceUnits property directly rather than the
                                    // copy taken at the start.
                                    LocateRecordV4.WriteLogData(csv, this.DistanceUnits);
                                    break;

                                case logFiles_record_e.LOCATE:
                                    if (headerDone[(int)header.type] == false)
                                    {
                                        headerDone[(int)header.type] = true;
                                        csv.WriteField(ChangeCsvDelimiter(header.GetHeaderText(header.type, GetTimeRefStr()), delimiter), false);
                                        csv.WriteField(ChangeCsvDelimiter(LocateRecordV5.GetHeaderText(Displacement.getLengthUnitsStr()), delimiter), false);
                                        csv.NextRecord();
                                    }
                                    header.WriteHeader(csv, DateFormat, timeIsUTC);

                                    LocateRecordV5 = DatalogLocateRecordV5.FromByteArray(dataArray, (i * bytesPerSector));
                                    LocateRecordV5.WriteLogData(csv, this.DistanceUnits);
                                    break;

                                case logFiles_record_e.A_FRAME_V1:
                                    if (headerDone[(int)header.type] == false)
                                    {
                                        headerDone[(int)header.type] = true;
                                        csv.WriteField(ChangeCsvDelimiter(header.GetHeaderText(header.type, GetTimeRefStr()), delimiter), false);
                                        // A-frame titles take no unit argument, and the data
                                        // writer below receives no distance units either.
                                        csv.WriteField(ChangeCsvDelimiter(AFrameRecordV1.GetHeaderText(), delimiter), false);
                                        csv.NextRecord();
                                    }
                                    header.WriteHeader(csv, DateFormat, timeIsUTC);

                                    AFrameRecordV1 = DatalogAFrameRecordV1.FromByteArray(dataArray, (i * bytesPerSector));
                                    AFrameRecordV1.WriteLogData(csv);
                                    break;

                                case logFiles_record_e.A_FRAME:
                                    if (headerDone[(int)header.type] == false)
                                    {
                                        headerDone[(int)header.type] = true;
                                        csv.WriteField(ChangeCsvDelimiter(header.GetHeaderText(header.type, GetTimeRefStr()), delimiter), false);
                                        csv.WriteField(ChangeCsvDelimiter(AFrameRecordV2.GetHeaderText(), delimiter), false);
                                        csv.NextRecord();
                                    }
                                    header.WriteHeader(csv, DateFormat, timeIsUTC);

                                    AFrameRecordV2 = DatalogAFrameRecordV2.FromByteArray(dataArray, (i * bytesPerSector));
                                    AFrameRecordV2.WriteLogData(csv);
                                    break;

                                case logFiles_record_e.MARKER_V1:
                                    if (headerDone[(int)header.type] == false)
                                    {
                                        headerDone[(int)header.type] = true;
                                        csv.WriteField(ChangeCsvDelimiter(header.GetHeaderText(header.type, GetTimeRefStr()), delimiter), false);
                                        // Marker titles and rows use the length-unit string and
                                        // the distance setting, like the locate records.
                                        csv.WriteField(ChangeCsvDelimiter(MarkerRecordV1.GetHeaderText(Displacement.getLengthUnitsStr()), delimiter), false);
                                        csv.NextRecord();
                                    }
                                    header.WriteHeader(csv, DateFormat, timeIsUTC);

                                    MarkerRecordV1 = DatalogMarkerRecordV1.FromByteArray(dataArray, (i * bytesPerSector));
                                    MarkerRecordV1.WriteLogData(csv, this.DistanceUnits);
                                    break;

                                case logFiles_record_e.MARKER:
                                    if (headerDone[(int)header.type] == false)
                                    {
                                        headerDone[(int)header.type] = true;
                                        csv.WriteField(ChangeCsvDelimiter(header.GetHeaderText(header.type, GetTimeRefStr()), delimiter), false);
                                        csv.WriteField(ChangeCsvDelimiter(MarkerRecordV2.GetHeaderText(Displacement.getLengthUnitsStr()), delimiter), false);
                                        csv.NextRecord();
                                    }
                                    header.WriteHeader(csv, DateFormat, timeIsUTC);

                                    MarkerRecordV2 = DatalogMarkerRecordV2.FromByteArray(dataArray, (i * bytesPerSector));
                                    MarkerRecordV2.WriteLogData(csv, this.DistanceUnits);
                                    break;

                                case logFiles_record_e.DEFECT_MAPPER_V1:
                                    if (headerDone[(int)header.type] == false)
                                    {
                                        headerDone[(int)header.type] = true;
                                        csv.WriteField(ChangeCsvDelimiter(header.GetHeaderText(header.type, GetTimeRefStr()), delimiter), false);
                                        // The older defect mapper format is titled and written the
                                        // same way as the current one; only the record layout used
                                        // to decode the sector differs.
                                        csv.WriteField(ChangeCsvDelimiter(DmRecordV1.GetHeaderText(Displacement.getLengthUnitsStr()), delimiter), false);
                                        csv.NextRecord();
                                    }
                                    header.WriteHeader(csv, DateFormat, timeIsUTC);

                                    DmRecordV1 = DatalogDmRecordV1.FromByteArray(dataArray, (i * bytesPerSector));
                                    DmRecordV1.WriteLogData(csv, this.DistanceUnits);
                                    break;

                                case logFiles_record_e.DEFECT_MAPPER:
                                    if (headerDone[(int)header.type] == false)
                                    {
                                        headerDone[(int)header.type] = true;
                                        csv.WriteField(ChangeCsvDelimiter(header.GetHeaderText(header.type, GetTimeRefStr()), delimiter), false);
                                        csv.WriteField(ChangeCsvDelimiter(DmRecordV2.GetHeaderText(Displacement.getLengthUnitsStr()), delimiter), false);
                                        csv.NextRecord();
                                    }
                                    header.WriteHeader(csv, DateFormat, timeIsUTC);

                                    DmRecordV2 = DatalogDmRecordV2.FromByteArray(dataArray, (i * bytesPerSector));
                                    DmRecordV2.WriteLogData(csv, this.DistanceUnits);
                                    break;

                                case logFiles_record_e.SELFTEST_V1:
                                    if (headerDone[(int)header.type] == false)
                                    {
                                        headerDone[(int)header.type] = true;
                                        csv.WriteField(ChangeCsvDelimiter(header.GetHeaderText(header.type, GetTimeRefStr()), delimiter), false);
                                        // Self-test records take no unit argument for either
                                        // titles or data.
                                        csv.WriteField(ChangeCsvDelimiter(SelftestRecordV1.GetHeaderText(), delimiter), false);
                                        csv.NextRecord();
                                    }
                                    header.WriteHeader(csv, DateFormat, timeIsUTC);

                                    SelftestRecordV1 = DatalogSelftestRecordV1.FromByteArray(dataArray, (i * bytesPerSector));
                                    SelftestRecordV1.WriteLogData(csv);
                                    break;

                                case logFiles_record_e.SELFTEST_V2:
                                    if (headerDone[(int)header.type] == false)
                                    {
                                        headerDone[(int)header.type] = true;
                                        csv.WriteField(ChangeCsvDelimiter(header.GetHeaderText(header.type, GetTimeRefStr()), delimiter), false);
                                        csv.WriteField(ChangeCsvDelimiter(SelftestRecordV2.GetHeaderText(), delimiter), false);
                                        csv.NextRecord();
                                    }
                                    header.WriteHeader(csv, DateFormat, timeIsUTC);

                                    SelftestRecordV2 = DatalogSelftestRecordV2.FromByteArray(dataArray, (i * bytesPerSector));
                                    SelftestRecordV2.WriteLogData(csv);
                                    break;

                                case logFiles_record_e.SELFTEST:
                                    if (headerDone[(int)header.type] == false)
                                    {
                                        headerDone[(int)header.type] = true;
                                        csv.WriteField(ChangeCsvDelimiter(header.GetHeaderText(header.type, GetTimeRefStr()), delimiter), false);
                                        csv.WriteField(ChangeCsvDelimiter(SelftestRecordV3.GetHeaderText(), delimiter), false);
                                        csv.NextRecord();
                                    }
                                    header.WriteHeader(csv, DateFormat, timeIsUTC);

                                    SelftestRecordV3 = DatalogSelftestRecordV3.FromByteArray(dataArray, (i * bytesPerSector));
                                    SelftestRecordV3.WriteLogData(csv);
                                    break;

                                case logFiles_record_e.GPS_V1:
                                    if (headerDone[(int)header.type] == false)
                                    {
                                        headerDone[(int)header.type] = true;
                                        csv.WriteField(ChangeCsvDelimiter(header.GetHeaderText(header.type, GetTimeRefStr()), delimiter), false);
                                        // The oldest GPS format is the only GPS title call that
                                        // takes an argument, here zero; the later GPS versions
                                        // call GetHeaderText with none.
                                        csv.WriteField(ChangeCsvDelimiter(GpsRecordV1.GetHeaderText(0), delimiter), false);
                                        csv.NextRecord();
                                    }
                                    header.WriteHeader(csv, DateFormat, timeIsUTC);

                                    GpsRecordV1 = DatalogGpsRecordV1.FromByteArray(dataArray, (i * bytesPerSector));
                                    // GPS rows receive the date format, so any timestamps inside
                                    // the GPS record follow the same setting as the header
                                    // timestamps.
                                    GpsRecordV1.WriteLogData(csv, this.DateFormat);
                                    break;

                                case logFiles_record_e.GPS_V2:
                                    if (headerDone[(int)header.type] == false)
                                    {
                                        headerDone[(int)header.type] = true;
                                        csv.WriteField(ChangeCsvDelimiter(header.GetHeaderText(header.type, GetTimeRefStr()), delimiter), false);
                                        csv.WriteField(ChangeCsvDelimiter(GpsRecordV2.GetHeaderText(), delimiter), false);
                                        csv.NextRecord();
                                    }
                                    header.WriteHeader(csv, DateFormat, timeIsUTC);

                                    GpsRecordV2 = DatalogGpsRecordV2.FromByteArray(dataArray, (i * bytesPerSector));
                                    GpsRecordV2.WriteLogData(csv, this.DateFormat);
                                    break;

                                case logFiles_record_e.GPS_V3:
                                    if (headerDone[(int)header.type] == false)
                                    {
                                        headerDone[(int)header.type] = true;
                                        csv.WriteField(ChangeCsvDelimiter(header.GetHeaderText(header.type, GetTimeRefStr()), delimiter), false);
                                        csv.WriteField(ChangeCsvDelimiter(GpsRecordV3.GetHeaderText(), delimiter), false);
                                        csv.NextRecord();
                                    }
                                    header.WriteHeader(csv, DateFormat, timeIsUTC);

                                    GpsRecordV3 = DatalogGpsRecordV3.FromByteArray(dataArray, (i * bytesPerSector));
                                    GpsRecordV3.WriteLogData(csv, this.DateFormat);
                                    break;

                                case logFiles_record_e.GPS_V4:
                                    if (headerDone[(int)header.type] == false)
                                    {
                                        headerDone[(int)header.type] = true;
                                        csv.WriteField(ChangeCsvDelimiter(header.GetHeaderText(header.type, GetTimeRefStr()), delimiter), false);
                                        csv.WriteField(ChangeCsvDelimiter(GpsRecordV4.GetHeaderText(), delimiter), false);
                                        csv.NextRecord();
                                    }
                                    header.WriteHeader(csv, DateFormat, timeIsUTC);

                                    GpsRecordV4 = DatalogGpsRecordV4.FromByteArray(dataArray, (i * bytesPerSector));
                                    GpsRecordV4.WriteLogData(csv, this.DateFormat);
                                    break;

                                case logFiles_record_e.GPS:
                                    if (headerDone[(int)header.type] == false)
                                    {
                                        headerDone[(int)header.type] = true;
                                        csv.WriteField(ChangeCsvDelimiter(header.GetHeaderText(header.type, GetTimeRefStr()), delimiter), false);
                                        csv.WriteField(ChangeCsvDelimiter(GpsRecordV5.GetHeaderText(), delimiter), false);
                                        csv.NextRecord();
                                    }
                                    header.WriteHeader(csv, DateFormat, timeIsUTC);

                                    GpsRecordV5 = DatalogGpsRecordV5.FromByteArray(dataArray, (i * bytesPerSector));
                                    GpsRecordV5.WriteLogData(csv, this.DateFormat);
                                    break;

                                case logFiles_record_e.WARNINGS_V1:
                                    if (headerDone[(int)header.type] == false)
                                    {
                                        headerDone[(int)header.type] = true;
                                        csv.WriteField(ChangeCsvDelimiter(header.GetHeaderText(header.type, GetTimeRefStr()), delimiter), false);
                                        // Warning records of every version are titled and written
                                        // without units or date settings of their own.
                                        csv.WriteField(ChangeCsvDelimiter(WarningsRecordV1.GetHeaderText(), delimiter), false);
                                        csv.NextRecord();
                                    }
                                    header.WriteHeader(csv, DateFormat, timeIsUTC);

                                    WarningsRecordV1 = DatalogWarningsRecordV1.FromByteArray(dataArray, (i * bytesPerSector));
                                    WarningsRecordV1.WriteLogData(csv);
                                    break;

                                case logFiles_record_e.WARNINGS_V2:
                                    if (headerDone[(int)header.type] == false)
                                    {
                                        headerDone[(int)header.type] = true;
                                        csv.WriteField(ChangeCsvDelimiter(header.GetHeaderText(header.type, GetTimeRefStr()), delimiter), false);
                                        csv.WriteField(ChangeCsvDelimiter(WarningsRecordV2.GetHeaderText(), delimiter), false);
                                        csv.NextRecord();
                                    }
                                    header.WriteHeader(csv, DateFormat, timeIsUTC);

                                    WarningsRecordV2 = DatalogWarningsRecordV2.FromByteArray(dataArray, (i * bytesPerSector));
                                    WarningsRecordV2.WriteLogData(csv);
                                    break;

                                case logFiles_record_e.WARNINGS_V3:
                                    if (headerDone[(int)header.type] == false)
                                    {
                                        headerDone[(int)header.type] = true;
                                        csv.WriteField(ChangeCsvDelimiter(header.GetHeaderText(header.type, GetTimeRefStr()), delimiter), false);
                                        csv.WriteField(ChangeCsvDelimiter(WarningsRecordV3.GetHeaderText(), delimiter), false);
                                        csv.NextRecord();
                                    }
                                    header.WriteHeader(csv, DateFormat, timeIsUTC);

                                    WarningsRecordV3 = DatalogWarningsRecordV3.FromByteArray(dataArray, (i * bytesPerSector));
                                    WarningsRecordV3.WriteLogData(csv);
                                    break;

                                case logFiles_record_e.WARNINGS:
                                    if (headerDone[(int)header.type] == false)
                                    {
                                        headerDone[(int)header.type] = true;
                                        csv.WriteField(ChangeCsvDelimiter(header.GetHeaderText(header.type, GetTimeRefStr()), delimiter), false);
                                        csv.WriteField(ChangeCsvDelimiter(WarningsRecordV4.GetHeaderText(), delimiter), false);
                                        csv.NextRecord();
                                    }
                                    header.WriteHeader(csv, DateFormat, timeIsUTC);

                                    WarningsRecordV4 = DatalogWarningsRecordV4.FromByteArray(dataArray, (i * bytesPerSector));
                                    WarningsRecordV4.WriteLogData(csv);
                                    break;

                                case logFiles_record_e.USE:
                                    if (headerDone[(int)header.type] == false)
                                    {
                                        headerDone[(int)header.type] = true;
                                        csv.WriteField(ChangeCsvDelimiter(header.GetHeaderText(header.type, GetTimeRefStr()), delimiter), false);
                                        // Usage records are titled with the length-unit string and
                                        // written with the current distance setting.
                                        csv.WriteField(ChangeCsvDelimiter(UseRecordV1.GetHeaderText(Displacement.getLengthUnitsStr()), delimiter), false);
                                        csv.NextRecord();
                                    }
                                    header.WriteHeader(csv, DateFormat, timeIsUTC);

                                    UseRecordV1 = DatalogUseRecordV1.FromByteArray(dataArray, (i * bytesPerSector));
                                    UseRecordV1.WriteLogData(csv, this.DistanceUnits);
                                    break;

                                case logFiles_record_e.NEW_SURVEY_V1:
                                    if (headerDone[(int)header.type] == false)
                                    {
                                        headerDone[(int)header.type] = true;
                                        csv.WriteField(ChangeCsvDelimiter(header.GetHeaderText(header.type, GetTimeRefStr()), delimiter), false);
                                        // New-survey records carry no unit or date settings of
                                        // their own.
                                        csv.WriteField(ChangeCsvDelimiter(NewSurveyRecordV1.GetHeaderText(), delimiter), false);
                                        csv.NextRecord();
                                    }
                                    header.WriteHeader(csv, DateFormat, timeIsUTC);

                                    NewSurveyRecordV1 = DatalogNewSurveyRecordV1.FromByteArray(dataArray, (i * bytesPerSector));
                                    NewSurveyRecordV1.WriteLogData(csv);
                                    break;

                                case logFiles_record_e.NEW_SURVEY:
                                    if (headerDone[(int)header.type] == false)
                                    {
                                        headerDone[(int)header.type] = true;
                                        csv.WriteField(ChangeCsvDelimiter(header.GetHeaderText(header.type, GetTimeRefStr()), delimiter), false);
                                        csv.WriteField(ChangeCsvDelimiter(NewSurveyRecordV2.GetHeaderText(), delimiter), false);
                                        csv.NextRecord();
                                    }
                                    header.WriteHeader(csv, DateFormat, timeIsUTC);

                                    NewSurveyRecordV2 = DatalogNewSurveyRecordV2.FromByteArray(dataArray, (i * bytesPerSector));
                                    NewSurveyRecordV2.WriteLogData(csv);
                                    break;

                                case logFiles_record_e.DELETED:
                                    if (headerDone[(int)header.type] == false)
                                    {
                                        headerDone[(int)header.type] = true;
                                        csv.WriteField(ChangeCsvDelimiter(header.GetHeaderText(header.type, GetTimeRefStr()), delimiter), false);
                                        // Deleted-log records still get a row with their header
                                        // fields and their own record fields, so deleted entries
                                        // appear in the export.
                                        csv.WriteField(ChangeCsvDelimiter(LogDeletedRecordV1.GetHeaderText(), delimiter), false);
                                        csv.NextRecord();
                                    }
                                    header.WriteHeader(csv, DateFormat, timeIsUTC);

                                    LogDeletedRecordV1 = DatalogLogDeletedRecord.FromByteArray(dataArray, (i * bytesPerSector));
                                    LogDeletedRecordV1.WriteLogData(csv);
                                    break;

                                case logFiles_record_e.DFT:
                                    if (headerDone[(int)header.type] == false)
                                    {
                                        headerDone[(int)header.type] = true;
                                        csv.WriteField(ChangeCsvDelimiter(header.GetHeaderText(header.type, GetTimeRefStr()), delimiter), false);
                                        // DFT records are titled and written without any unit
                                        // setting.
                                        csv.WriteField(ChangeCsvDelimiter(DftRecordV1.GetHeaderText(), delimiter), false);
                                        csv.NextRecord();
                                    }
                                    header.WriteHeader(csv, DateFormat, timeIsUTC);

                                    DftRecordV1 = DatalogDftRecordV1.FromByteArray(dataArray, (i * bytesPerSector));
                                    DftRecordV1.WriteLogData(csv);
                                    break;

                                case logFiles_record_e.WALK_BACK_V1:
                                    if (headerDone[(int)header.type] == false)
                                    {
                                        headerDone[(int)header.type] = true;
                                        csv.WriteField(ChangeCsvDelimiter(header.GetHeaderText(header.type, GetTimeRefStr()), delimiter), false);
                                        // Walk-back records of both versions carry no unit or date
                                        // settings of their own.
                                        csv.WriteField(ChangeCsvDelimiter(WalkBackRecordV1.GetHeaderText(), delimiter), false);
                                        csv.NextRecord();
                                    }
                                    header.WriteHeader(csv, DateFormat, timeIsUTC);

                                    WalkBackRecordV1 = DatalogWalkBackRecordV1.FromByteArray(dataArray, (i * bytesPerSector));
                                    WalkBackRecordV1.WriteLogData(csv);
                                    break;

                                case logFiles_record_e.WALK_BACK:
                                    if (headerDone[(int)header.type] == false)
                                    {
                                        headerDone[(int)header.type] = true;
                                        csv.WriteField(ChangeCsvDelimiter(header.GetHeaderText(header.type, GetTimeRefStr()), delimiter), false);
                                        csv.WriteField(ChangeCsvDelimiter(WalkBackRecordV2.GetHeaderText(), delimiter), false);
                                        csv.NextRecord();
                                    }
                                    header.WriteHeader(csv, DateFormat, timeIsUTC);

                                    WalkBackRecordV2 = DatalogWalkBackRecordV2.FromByteArray(dataArray, (i * bytesPerSector));
                                    WalkBackRecordV2.WriteLogData(csv);
                                    break;

                                case logFiles_record_e.FEATURE:
                                    if (headerDone[(int)header.type] == false)
                                    {
                                        headerDone[(int)header.type] = true;
                                        csv.WriteField(ChangeCsvDelimiter(header.GetHeaderText(header.type, GetTimeRefStr()), delimiter), false);
                                        // Feature records are titled and written without any unit
                                        // setting.
                                        csv.WriteField(ChangeCsvDelimiter(FeatureRecordV1.GetHeaderText(), delimiter), false);
                                        csv.NextRecord();
                                    }
                                    header.WriteHeader(csv, DateFormat, timeIsUTC);

                                    FeatureRecordV1 = DatalogFeatureRecordV1.FromByteArray(dataArray, (i * bytesPerSector));
                                    FeatureRecordV1.WriteLogData(csv);
                                    break;


                                // A sector whose type matches no case writes no fields, but the
                                // NextRecord below still runs, so it leaves an empty line in the
                                // file.
                                default:
                                    break;
                            }
                            // Ends the row for this sector; keeping it after the switch means
                            // every record written above shares this single row terminator.
                            csv.NextRecord();
                        }


                        // The budget shrinks by the full batch size while the cursor advances only
                        // by the sectors actually loaded, so a short batch still counts as a full
                        // one.
                        countLogsToSave -= maxLogsInBuffer;
                        // Moves the start of the next getLogs call past the sectors just
                        // processed.
                        currentLogToStart += numLogsInBuffer;


                    } while (countLogsToSave > 0);

                    // Returns the requested count, not the number of rows written.
                    return count;
                }
            }

            /// <summary>
            /// Exports one chosen log type as a single table with one title row, and returns the
            /// GPS data of each exported log; logsFound on the result is the size of the parsed
            /// list for that type, or zero when type2extract matches no case.
            /// </summary>
            private datalogMapping SaveCsvFormat(string fileName, int start, int count, LogTypeItem type2extract, char delimiter)
            {
                int currentLogToStart = start;
                int countLogsToSave = count;
                // Stays zero for any type2extract that the switch does not handle.
                int logsFound = 0;

                // Fresh local instances used only to produce title text; the parsed logs
                // themselves come from the lists that ParseDatalog fills.
                LocateLog locateLog = new LocateLog();
                AFrameLog aframeLog = new AFrameLog();
                MarkerLog markerLog = new MarkerLog();
                DefectMapperLog dmLog = new DefectMapperLog();

                // Collects the GPS data of every locate, marker, A-frame and defect-mapper log in
                // output order; the self-test, warnings and DFT cases add nothing to it.
                datalogMapping dataMapping = new datalogMapping();

                clearAllFlags();

                // New readings at the start of every call keep distance accumulation from carrying
                // over from an earlier export.
                gpsPrevious = new GPS_reading();
                gpsReading = new GPS_reading();

                using (TextWriter writer = File.CreateText(fileName))
                {
                    var csv = new CsvWriter(writer, System.Globalization.CultureInfo.InvariantCulture);
                    csv.Configuration.Delimiter = delimiter.ToString();

                    // Runs before parsing and writing, as in the per-type export.
                    ResetHeaders();

                    // Parses the requested range for the chosen type; the switch below only reads
                    // the lists afterwards, so this call must come before it.
                    ParseDatalog(currentLogToStart, countLogsToSave, type2extract);

                    // The same options object is passed to the title and row writers, and its
                    // out-of-bounds counter is checked once all rows are written.
                    ExportOptions options = GetExportOptions();

                    switch (type2extract)
                    {
                        case LogTypeItem.LOG_LOCATE:

                            // Locate logs may each carry different attribute names, so all logs
                            // are scanned before the title row is written.
                            logsFound = locateList.Count;
                            bool singleDesign = false;
                            List<string> locating_attributes = new List<string>();

                            foreach (LocateLog ll in locateList)
                            {
                                List<string> attribList = ll.getAttributeNames();
                                locating_attributes.AddRange(attribList);
                                // Becomes true if any log has a valid feature, and then stays
                                // true; the title row layout depends on this single flag for the
                                // whole file.
                                singleDesign = singleDesign || ll.getFeatureValid();
                            }

                            // The de-duplicated attribute list goes both to the title row and to
                            // every data row, so each attribute sits in the same column on every
                            // line.
                            List<string> uniqueStringList = CamelSpaceExtensions.getUniqueStringList(locating_attributes);

                            csv.WriteField(ChangeCsvDelimiter(locateLog.GetHeaderText(singleDesign, uniqueStringList, Displacement.getLengthUnitsStr(), GetTimeRefStr(), options), delimiter), false);
                            csv.NextRecord();

                            // Row numbers start at 1 and increase only for locate logs written in
                            // this loop.
                            int index = 1;
                            foreach (LocateLog log in locateList)
                            {
                                // Calculate the cumulative distance along the GPS track
                                calcDistances(gpsPrevious, ref gpsReading, ref log.gpsLog);
                                // A deep copy, rather than the same reference, keeps the next
                                // calcDistances call from changing the saved previous reading when
                                // it updates gpsReading.
                                gpsPrevious = gpsReading.DeepCopy();
                                // Rows are written with the same attribute list and options as the
                                // title row, so the column count matches.
                                log.WriteLogData(csv, index++, uniqueStringList, options);

                                csv.NextRecord();

                                // Added after calcDistances, so the returned mapping holds the
                                // same GPS data, including the accumulated distance, as the row
                                // just written.
                                dataMapping.Add(log.gpsLog);
                            }
                            break;

                        case LogTypeItem.LOG_MARKER:

                            // Marker logs have a fixed column set, so the title row needs no scan
                            // of the logs first.
                            logsFound = markerList.Count;
                            csv.WriteField(ChangeCsvDelimiter(markerLog.GetHeaderText(Displacement.getLengthUnitsStr(), GetTimeRefStr(), options), delimiter), false);
                            csv.NextRecord();

                            foreach (MarkerLog log in markerList)
                            {
                                // Calculate the cumulative distance along the GPS track
                                calcDistances(gpsPrevious, ref gpsReading, ref log.gpsLog);
                                gpsPrevious = gpsReading.DeepCopy();

                                log.WriteLogData(csv, options);

                                csv.NextRecord();

                                dataMapping.Add(log.gpsLog);
                            }
                            break;

                        case LogTypeItem.LOG_A_FRAME:

                            // A-frame logs are written without calcDistances, so their GPS data
                            // goes into the mapping exactly as ParseDatalog produced it.
                            logsFound = aframeList.Count;
                            csv.WriteField(ChangeCsvDelimiter(aframeLog.GetHeaderText(Displacement.getLengthUnitsStr(), GetTimeRefStr(), options), delimiter), false);
                            csv.NextRecord();

                            foreach (AFrameLog log in aframeList)
                            {
                                log.WriteLogData(csv, options);

                                csv.NextRecord();

                                dataMapping.Add(log.gpsLog);
                            }
                            break;

                        case LogTypeItem.LOG_DM:

                            logsFound = dmList.Count;
                            // The defect-mapper title row is built with no design flag and no
                            // attribute list, and each row below gets a constant index of 1 and a
                            // null attribute list to match.
                            csv.WriteField(ChangeCsvDelimiter(dmLog.GetHeaderText(false, null, Displacement.getLengthUnitsStr(), GetTimeRefStr(), options), delimiter), false);
                            csv.NextRecord();

                            foreach (DefectMapperLog log in dmList)
                            {
                                // Every defect-mapper row receives index 1, unlike locate rows,
                                // which are numbered in sequence.
                                log.WriteLogData(csv, 1, null, options);
                                csv.NextRecord();

                                // Defect-mapper GPS data is added without distance accumulation.
                                dataMapping.Add(log.gpsLog);
                            }
                            break;

                        case LogTypeItem.LOG_SELFTEST:

                            // Self-test export builds its title row from the header field and the
                            // current-format record field, so only the latest self-test layout is
                            // titled.
                            logsFound = selftestList.Count;
                            // The type is passed explicitly, so the title text does not depend on
                            // which header was decoded last.
                            csv.WriteField(ChangeCsvDelimiter(header.GetHeaderText(logFiles_record_e.SELFTEST, GetTimeRefStr()), delimiter), false);
                            csv.WriteField(ChangeCsvDelimiter(SelftestRecordV3.GetHeaderText(), delimiter), false);
                            csv.NextRecord();

                            for (int i = 0; i < logsFound; i++)
                            {
                                // headerList[i] is paired with selftestList[i]; if ParseDatalog
                                // left headerList shorter than selftestList, this throws
                                // ArgumentOutOfRangeException.
                                headerList[i].WriteHeader(csv, DateFormat, timeIsUTC);
                                selftestList[i].WriteLogData(csv);

                                csv.NextRecord();
                            }
                            break;

                        case LogTypeItem.LOG_WARNINGS:

                            // Warnings follow the self-test pattern: one title row for the current
                            // warnings format, then header and record fields paired by index.
                            logsFound = warningsList.Count;
                            csv.WriteField(ChangeCsvDelimiter(header.GetHeaderText(logFiles_record_e.WARNINGS, GetTimeRefStr()), delimiter), false);
                            csv.WriteField(ChangeCsvDelimiter(WarningsRecordV4.GetHeaderText(), delimiter), false);
                            csv.NextRecord();

                            for (int i = 0; i < logsFound; i++)
                            {
                                // Same index pairing with headerList as the self-test case, here
                                // matched against warningsList.
                                headerList[i].WriteHeader(csv, DateFormat, timeIsUTC);
                                warningsList[i].WriteLogData(csv);

                                csv.NextRecord();
                            }
                            break;

                        case LogTypeItem.LOG_DFT:

                            // DFT export uses the same title-and-paired-rows pattern, with
                            // DftRecordV1 supplying the record titles.
                            logsFound = dftList.Count;
                            csv.WriteField(ChangeCsvDelimiter(header.GetHeaderText(logFiles_record_e.DFT, GetTimeRefStr()), delimiter), false);
                            csv.WriteField(ChangeCsvDelimiter(DftRecordV1.GetHeaderText(), delimiter), false);
                            csv.NextRecord();

                            for (int i = 0; i < logsFound; i++)
                            {
                                // Same index pairing with headerList, here matched against
                                // dftList.
                                headerList[i].WriteHeader(csv, DateFormat, timeIsUTC);
                                dftList[i].WriteLogData(csv);

                                csv.NextRecord();
                            }
                            break;
                    }

                    // Checked after all rows are written, so the warning appears at most once per
                    // export no matter how many points were counted, and it shows while the output
                    // file is still open.
                    if (options.advanced.countOutOfBounds > 0)
                    {
                        MessageBox.Show(Properties.Resources.SomePointsAreOutsideOfGeoTIFFArea, Properties.Resources.DatalogWarning, MessageBoxButton.OK, MessageBoxImage.Warning);
                    }
                }
                // Set after the using block, so the file is already flushed and closed when the
                // mapping is returned.
                dataMapping.logsFound = logsFound;
                return dataMapping;
            }
        }
    }
