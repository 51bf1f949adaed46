/*
 * Exports a range of stored log records to a one-sheet Excel workbook using the Open XML SDK.
 * SaveXlsFormat creates the package and writes a leading filter row. It then pulls raw records in
 * batches with getLogs into the shared dataArray buffer. For each record that passes verifyCrc, it
 * parses the common header and uses a switch on the record type to pick the matching parser. The
 * first record of each type also emits a column-title row, tracked in the shared headerDone flags.
 * Each data row is the header's columns followed by the type-specific columns, so title and data
 * rows of one type line up; the worksheet is saved and the package closed only after every batch
 * has been written.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

using System.IO;
using System.Linq;
using Microsoft.Win32;
using CsvHelper;

using System.Data.Common;
using CsvHelper.Configuration;

using System.Runtime.InteropServices;   // for DllImport
using System.Threading;
using System.Windows.Controls.Primitives;

using System.Runtime.InteropServices.ComTypes;
using System.Windows.Media.Animation;

using System.Timers;     // for timer, so we don't interfere with Wpf's Timer
using static dorriFen.DataLogTab;

using System.Xml;           // klm
using System.Xml.Serialization;     // klm

// following for ini file
using System.Runtime.Versioning;
using System.Windows.Markup;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;




namespace dorriFen
{
    public partial class DataLogTab : TabBase, INotifyPropertyChanged
    {
        /// <summary>
        /// Writes the records from index start onward into fileName as an .xlsx file and returns
        /// count exactly as passed in. Records come in batches, and each is located by its slot
        /// position in dataArray. Along the way it reassigns the header field and one instance
        /// field per record class. After it returns, each of those fields holds the last record of
        /// that type that was parsed, if any.
        /// </summary>
        private int SaveXlsFormat(string fileName, int start, int count)
        {
            // Record index passed to getLogs for the next batch; it advances by the number of
            // records each batch actually returned, not by the buffer size.
            int nextStart = start;
            // Counts down by maxLogsInBuffer after every batch; the loop ends as soon as it is
            // zero or below.
            int logsToRead = count;
            // Both resets run before any row is built; the per-type title rows below are emitted
            // only while the matching headerDone entry is false.
            clearAllFlags();
            ResetHeaders();

            // Reused as a variable only: each title or data row gets a fresh Row, is filled, then
            // appended to sheetData, so no Row is changed after it has been appended.
            DocumentFormat.OpenXml.Spreadsheet.Row xlsRow;
            // Position of the record within the current batch; multiplied by bytesPerSector it
            // gives the record's starting byte in dataArray.
            int bufferIndex;

            // Snapshot of the distance unit taken once, before any row is written, and passed to
            // the record formatters that take this local.
            DatalogDistanceUnits distanceUnits = this.DistanceUnits;

            // Create a spreadsheet document by supplying the filepath.
            // By default, AutoSave = true, Editable = true, and Type = xlsx.
            SpreadsheetDocument spreadsheetDocument = SpreadsheetDocument.Create(fileName, DocumentFormat.OpenXml.SpreadsheetDocumentType.Workbook);

            // Add a WorkbookPart to the document.
            WorkbookPart workbookpart = spreadsheetDocument.AddWorkbookPart();
            // The workbook part needs its root Workbook element before the Sheets collection can
            // be appended to it.
            workbookpart.Workbook = new DocumentFormat.OpenXml.Spreadsheet.Workbook();

            // Add a WorksheetPart to the WorkbookPart.
            WorksheetPart worksheetPart = workbookpart.AddNewPart<WorksheetPart>();
            // The Worksheet starts empty; its SheetData is attached after the workbook has been
            // saved, so the row content is written by the Worksheet.Save call at the end.
            worksheetPart.Worksheet = new DocumentFormat.OpenXml.Spreadsheet.Worksheet();

            // Add Sheets to the Workbook.
            DocumentFormat.OpenXml.Spreadsheet.Sheets sheets = spreadsheetDocument.WorkbookPart.Workbook.AppendChild<Sheets>(new DocumentFormat.OpenXml.Spreadsheet.Sheets());

            // Append a new worksheet and associate it with the workbook.
            DocumentFormat.OpenXml.Spreadsheet.Sheet sheet = new Sheet()
            {
                Id = spreadsheetDocument.WorkbookPart.GetIdOfPart(worksheetPart),
                SheetId = 1,
                Name = "PELRAVAN"
            };
            // The workbook has a single sheet: SheetId 1, plus the relationship id from
            // GetIdOfPart, which ties this sheet entry to the worksheet part created above.
            sheets.Append(sheet);

            // Writes the workbook XML with its sheet list now; from here on, only the worksheet
            // content is left to save.
            workbookpart.Workbook.Save();

            // Get the sheetData cell table.
            SheetData sheetData = worksheetPart.Worksheet.AppendChild<SheetData>(new SheetData());

            // First row of the sheet, placed before any title or data row.
            xlsRow = new Row();

            // ConstructCell builds the only cell of this row, as a string cell.
            xlsRow.Append(
                ConstructCell("Filter row", CellValues.String));

            // Rows carry no explicit row index, so the order in which they are appended to
            // sheetData is their order in the sheet; this one becomes row 1.
            sheetData.AppendChild(xlsRow); // Filters row

            // A do-while, so getLogs is called at least once even when count is zero or negative.
            // For example, count 250 with a maxLogsInBuffer of 100 takes logsToRead through 250,
            // 150, 50 and then -50, so three batches are read.
            do
            {
                // getLogs fills dataArray with records from nextStart on and returns how many it
                // placed there. That return value, not logsToRead, bounds the inner loop. The call
                // is passed the whole remaining count, not one buffer's worth.
                int numRecords = getLogs(nextStart, logsToRead);

                // Records are visited in buffer order, so rows appear in the sheet in the order
                // getLogs delivered them.
                for (bufferIndex = 0; bufferIndex < numRecords; bufferIndex++)
                {
                    // A record that fails verifyCrc produces no row and does not set its type's
                    // headerDone flag, so a bad first record does not use up the title row.
                    if (verifyCrc(bufferIndex))
                    {
                        // Each record occupies one sector-sized slot. With a bytesPerSector of
                        // 512, the record at bufferIndex 3 starts at byte 1536. The type-specific
                        // parsers below read from this same offset, not from the byte after the
                        // header.
                        header = DatalogHeader.FromByteArray(dataArray, (bufferIndex * bytesPerSector));

                        // Every case follows the same pattern: a title row the first time its type
                        // is met, then one data row per record. There is no default, so a type
                        // with no case here produces no row. Type names without a version suffix
                        // are decoded with the highest-numbered record class of their family.
                        switch (header.type)
                        {

                            // Oldest locate layout, decoded by DatalogLocateRecordV1.
                            case logFiles_record_e.LOCATE_V1:
                                {
                                    // headerDone is indexed by the numeric value of the record
                                    // type, so each type handled here must have a value inside
                                    // that array's bounds.
                                    if (headerDone[(int)header.type] == false)
                                    {
                                        // Set before the title row is built, so later records of
                                        // this type, in this batch or a later one, go straight to
                                        // their data row.
                                        headerDone[(int)header.type] = true;

                                        xlsRow = new Row();
                                        // Title cells for the common header columns; GetTimeRefStr
                                        // supplies the time-reference text shown in those titles.
                                        xlsRow.Append(header.GetHeaderXls(header.type, GetTimeRefStr()));
                                        // Unlike the other locate versions, the V1 title call
                                        // takes a leading argument, passed as 0, ahead of the
                                        // length-unit text. The titles are built before this
                                        // record is parsed into the LocateRecordV1 field below.
                                        xlsRow.Append(LocateRecordV1.GetHeaderXls(0, Displacement.getLengthUnitsStr()));

                                        // The title row goes in directly before the first data row
                                        // of its type. Because record types interleave, later rows
                                        // of this type can appear below other types' titles and
                                        // rows.
                                        sheetData.AppendChild(xlsRow);

                                    }

                                    xlsRow = new Row();
                                    // Each data row starts with the common header values,
                                    // formatted with the tab's DateFormat and the timeIsUTC
                                    // setting.
                                    xlsRow.Append(header.WriteHeaderXls(this.DateFormat, this.timeIsUTC));

                                    // Parses the whole record from the slot the header came from
                                    // and stores it in the LocateRecordV1 field, replacing the
                                    // previous record of this type.
                                    LocateRecordV1 = DatalogLocateRecordV1.FromByteArray(this.dataArray, (bufferIndex * bytesPerSector));
                                    // Distance values use the unit snapshot taken at the start,
                                    // while the title row's unit text comes from
                                    // Displacement.getLengthUnitsStr.
                                    xlsRow.Append(LocateRecordV1.WriteLogDataXls(distanceUnits));

                                    sheetData.AppendChild(xlsRow);
                                }
                                // Each case appends exactly one data row per record, plus at most
                                // one title row per export.
                                break;

                            // Same steps as LOCATE_V1, except that the title call here takes only
                            // the length-unit text.
                            case logFiles_record_e.LOCATE_V2:
                                {
                                    if (headerDone[(int)header.type] == false)
                                    {
                                        headerDone[(int)header.type] = true;

                                        xlsRow = new Row();
                                        xlsRow.Append(header.GetHeaderXls(header.type, GetTimeRefStr()));
                                        xlsRow.Append(LocateRecordV2.GetHeaderXls(Displacement.getLengthUnitsStr()));

                                        sheetData.AppendChild(xlsRow);

                                    }

                                    xlsRow = new Row();
                                    xlsRow.Append(header.WriteHeaderXls(this.DateFormat, this.timeIsUTC));

                                    // Decoded with the V2 locate class from the same slot offset.
                                    LocateRecordV2 = DatalogLocateRecordV2.FromByteArray(this.dataArray, (bufferIndex * bytesPerSector));
                                    xlsRow.Append(LocateRecordV2.WriteLogDataXls(distanceUnits));

                                    sheetData.AppendChild(xlsRow);
                                }
                                break;

                            // Third locate layout; titles take the length-unit text and values
                            // take the distance snapshot.
                            case logFiles_record_e.LOCATE_V3:
                                {
                                    if (headerDone[(int)header.type] == false)
                                    {
                                        headerDone[(int)header.type] = true;

                                        xlsRow = new Row();
                                        xlsRow.Append(header.GetHeaderXls(header.type, GetTimeRefStr()));
                                        xlsRow.Append(LocateRecordV3.GetHeaderXls(Displacement.getLengthUnitsStr()));

                                        sheetData.AppendChild(xlsRow);

                                    }

                                    xlsRow = new Row();
                                    xlsRow.Append(header.WriteHeaderXls(this.DateFormat, this.timeIsUTC));

                                    LocateRecordV3 = DatalogLocateRecordV3.FromByteArray(this.dataArray, (bufferIndex * bytesPerSector));
                                    xlsRow.Append(LocateRecordV3.WriteLogDataXls(distanceUnits));

                                    sheetData.AppendChild(xlsRow);
                                }
                                break;

                            // Fourth locate layout; its values are formatted with the
                            // DistanceUnits property read at this point rather than the local
                            // snapshot.
                            case logFiles_record_e.LOCATE_V4:
                                {
                                    if (headerDone[(int)header.type] == false)
                                    {
                                        headerDone[(int)header.type] = true;

                                        xlsRow = new Row();
                                        xlsRow.Append(header.GetHeaderXls(header.type, GetTimeRefStr()));
                                        xlsRow.Append(LocateRecordV4.GetHeaderXls(Displacement.getLengthUnitsStr()));
                                        sheetData.AppendChild(xlsRow);

                                    }

                                    xlsRow = new Row();
                                    xlsRow.Append(header.WriteHeaderXls(this.DateFormat, this.timeIsUTC));

                                    LocateRecordV4 = DatalogLocateRecordV4.FromByteArray(this.dataArray, (bufferIndex * bytesPerSector));
                                    // Reads this.DistanceUnits directly, so the unit comes from
                                    // the property at the time this record is written.
                                    xlsRow.Append(LocateRecordV4.WriteLogDataXls(this.DistanceUnits));
                                    sheetData.AppendChild(xlsRow);
                                }
                                break;

                            // The unversioned LOCATE type is decoded with the V5 locate class and,
                            // like LOCATE_V4, formats distances with the DistanceUnits property.
                            case logFiles_record_e.LOCATE:
                                {
                                    if (headerDone[(int)header.type] == false)
                                    {
                                        headerDone[(int)header.type] = true;

                                        xlsRow = new Row();
                                        xlsRow.Append(header.GetHeaderXls(header.type, GetTimeRefStr()));
                                        xlsRow.Append(LocateRecordV5.GetHeaderXls(Displacement.getLengthUnitsStr()));
                                        sheetData.AppendChild(xlsRow);

                                    }
                                    xlsRow = new Row();
                                    xlsRow.Append(header.WriteHeaderXls(this.DateFormat, this.timeIsUTC));

                                    LocateRecordV5 = DatalogLocateRecordV5.FromByteArray(this.dataArray, (bufferIndex * bytesPerSector));
                                    // Same unit source as LOCATE_V4: the property, not the local
                                    // taken at the start.
                                    xlsRow.Append(LocateRecordV5.WriteLogDataXls(this.DistanceUnits));
                                    sheetData.AppendChild(xlsRow);
                                }
                                break;


                            // First A-frame layout; both its titles and values are given length
                            // units.
                            case logFiles_record_e.A_FRAME_V1:
                                {
                                    if (headerDone[(int)header.type] == false)
                                    {
                                        headerDone[(int)header.type] = true;
                                        xlsRow = new Row();

                                        xlsRow.Append(header.GetHeaderXls(header.type, GetTimeRefStr()));
                                        xlsRow.Append(AFrameRecordV1.GetHeaderXls(Displacement.getLengthUnitsStr()));
                                        sheetData.AppendChild(xlsRow);
                                    }

                                    xlsRow = new Row();
                                    xlsRow.Append(header.WriteHeaderXls(this.DateFormat, this.timeIsUTC));

                                    AFrameRecordV1 = DatalogAFrameRecordV1.FromByteArray(this.dataArray, (bufferIndex * bytesPerSector));
                                    // A-frame values are written in the distance unit snapshot.
                                    xlsRow.Append(AFrameRecordV1.WriteLogDataXls(distanceUnits));
                                    sheetData.AppendChild(xlsRow);

                                }
                                break;

                            // The unversioned A_FRAME type is decoded with the V2 A-frame class.
                            case logFiles_record_e.A_FRAME:
                                {
                                    if (headerDone[(int)header.type] == false)
                                    {
                                        headerDone[(int)header.type] = true;
                                        xlsRow = new Row();

                                        xlsRow.Append(header.GetHeaderXls(header.type, GetTimeRefStr()));
                                        xlsRow.Append(AFrameRecordV2.GetHeaderXls(Displacement.getLengthUnitsStr()));
                                        sheetData.AppendChild(xlsRow);
                                    }

                                    xlsRow = new Row();
                                    xlsRow.Append(header.WriteHeaderXls(this.DateFormat, this.timeIsUTC));

                                    AFrameRecordV2 = DatalogAFrameRecordV2.FromByteArray(this.dataArray, (bufferIndex * bytesPerSector));
                                    xlsRow.Append(AFrameRecordV2.WriteLogDataXls(distanceUnits));
                                    sheetData.AppendChild(xlsRow);

                                }
                                break;

                            // First marker layout; titles get the length-unit text and values get
                            // the distance snapshot.
                            case logFiles_record_e.MARKER_V1:
                                {
                                    if (headerDone[(int)header.type] == false)
                                    {
                                        headerDone[(int)header.type] = true;
                                        xlsRow = new Row();

                                        xlsRow.Append(header.GetHeaderXls(header.type, GetTimeRefStr()));
                                        xlsRow.Append(MarkerRecordV1.GetHeaderXls(Displacement.getLengthUnitsStr()));
                                        sheetData.AppendChild(xlsRow);
                                    }

                                    xlsRow = new Row();
                                    xlsRow.Append(header.WriteHeaderXls(this.DateFormat, this.timeIsUTC));

                                    MarkerRecordV1 = DatalogMarkerRecordV1.FromByteArray(this.dataArray, (bufferIndex * bytesPerSector));
                                    xlsRow.Append(MarkerRecordV1.WriteLogDataXls(distanceUnits));
                                    sheetData.AppendChild(xlsRow);

                                }
                                break;

                            // The unversioned MARKER type is decoded with the V2 marker class.
                            case logFiles_record_e.MARKER:
                                {
                                    if (headerDone[(int)header.type] == false)
                                    {
                                        headerDone[(int)header.type] = true;
                                        xlsRow = new Row();

                                        xlsRow.Append(header.GetHeaderXls(header.type, GetTimeRefStr()));
                                        xlsRow.Append(MarkerRecordV2.GetHeaderXls(Displacement.getLengthUnitsStr()));
                                        sheetData.AppendChild(xlsRow);
                                    }

                                    xlsRow = new Row();
                                    xlsRow.Append(header.WriteHeaderXls(this.DateFormat, this.timeIsUTC));

                                    MarkerRecordV2 = DatalogMarkerRecordV2.FromByteArray(this.dataArray, (bufferIndex * bytesPerSector));
                                    xlsRow.Append(MarkerRecordV2.WriteLogDataXls(distanceUnits));
                                    sheetData.AppendChild(xlsRow);

                                }
                                break;

                            // First defect-mapper layout, decoded by DatalogDmRecordV1 and written
                            // with the distance snapshot.
                            case logFiles_record_e.DEFECT_MAPPER_V1:
                                {
                                    if (headerDone[(int)header.type] == false)
                                    {
                                        headerDone[(int)header.type] = true;
                                        xlsRow = new Row();

                                        xlsRow.Append(header.GetHeaderXls(header.type, GetTimeRefStr()));
                                        xlsRow.Append(DmRecordV1.GetHeaderXls(Displacement.getLengthUnitsStr()));
                                        sheetData.AppendChild(xlsRow);
                                    }

                                    xlsRow = new Row();
                                    xlsRow.Append(header.WriteHeaderXls(this.DateFormat, this.timeIsUTC));

                                    DmRecordV1 = DatalogDmRecordV1.FromByteArray(this.dataArray, (bufferIndex * bytesPerSector));
                                    xlsRow.Append(DmRecordV1.WriteLogDataXls(distanceUnits));
                                    sheetData.AppendChild(xlsRow);

                                }
                                break;

                            // The unversioned DEFECT_MAPPER type is decoded with the V2
                            // defect-mapper class.
                            case logFiles_record_e.DEFECT_MAPPER:
                                {
                                    if (headerDone[(int)header.type] == false)
                                    {
                                        headerDone[(int)header.type] = true;
                                        xlsRow = new Row();

                                        xlsRow.Append(header.GetHeaderXls(header.type, GetTimeRefStr()));
                                        xlsRow.Append(DmRecordV2.GetHeaderXls(Displacement.getLengthUnitsStr()));
                                        sheetData.AppendChild(xlsRow);
                                    }

                                    xlsRow = new Row();
                                    xlsRow.Append(header.WriteHeaderXls(this.DateFormat, this.timeIsUTC));

                                    DmRecordV2 = DatalogDmRecordV2.FromByteArray(this.dataArray, (bufferIndex * bytesPerSector));
                                    xlsRow.Append(DmRecordV2.WriteLogDataXls(distanceUnits));
                                    sheetData.AppendChild(xlsRow);

                                }
                                break;

                            // Self-test titles and values take no unit or date argument, so only
                            // the common header columns depend on the date and time settings.
                            case logFiles_record_e.SELFTEST_V1:
                                {
                                    if (headerDone[(int)header.type] == false)
                                    {
                                        headerDone[(int)header.type] = true;
                                        xlsRow = new Row();

                                        xlsRow.Append(header.GetHeaderXls(header.type, GetTimeRefStr()));
                                        xlsRow.Append(SelftestRecordV1.GetHeaderXls());
                                        sheetData.AppendChild(xlsRow);
                                    }

                                    xlsRow = new Row();
                                    xlsRow.Append(header.WriteHeaderXls(this.DateFormat, this.timeIsUTC));

                                    SelftestRecordV1 = DatalogSelftestRecordV1.FromByteArray(this.dataArray, (bufferIndex * bytesPerSector));
                                    xlsRow.Append(SelftestRecordV1.WriteLogDataXls());
                                    sheetData.AppendChild(xlsRow);

                                }
                                break;

                            // Second self-test layout; same argument-free title and value calls as
                            // V1.
                            case logFiles_record_e.SELFTEST_V2:
                                {
                                    if (headerDone[(int)header.type] == false)
                                    {
                                        headerDone[(int)header.type] = true;
                                        xlsRow = new Row();

                                        xlsRow.Append(header.GetHeaderXls(header.type, GetTimeRefStr()));
                                        xlsRow.Append(SelftestRecordV2.GetHeaderXls());
                                        sheetData.AppendChild(xlsRow);
                                    }

                                    xlsRow = new Row();
                                    xlsRow.Append(header.WriteHeaderXls(this.DateFormat, this.timeIsUTC));

                                    SelftestRecordV2 = DatalogSelftestRecordV2.FromByteArray(this.dataArray, (bufferIndex * bytesPerSector));
                                    xlsRow.Append(SelftestRecordV2.WriteLogDataXls());
                                    sheetData.AppendChild(xlsRow);

                                }
                                break;

                            // The unversioned SELFTEST type is decoded with the V3 self-test
                            // class.
                            case logFiles_record_e.SELFTEST:
                                {
                                    if (headerDone[(int)header.type] == false)
                                    {
                                        headerDone[(int)header.type] = true;
                                        xlsRow = new Row();

                                        xlsRow.Append(header.GetHeaderXls(header.type, GetTimeRefStr()));
                                        xlsRow.Append(SelftestRecordV3.GetHeaderXls());
                                        sheetData.AppendChild(xlsRow);
                                    }

                                    xlsRow = new Row();
                                    xlsRow.Append(header.WriteHeaderXls(this.DateFormat, this.timeIsUTC));

                                    SelftestRecordV3 = DatalogSelftestRecordV3.FromByteArray(this.dataArray, (bufferIndex * bytesPerSector));
                                    xlsRow.Append(SelftestRecordV3.WriteLogDataXls());
                                    sheetData.AppendChild(xlsRow);

                                }
                                break;

                            // First GPS layout; GPS titles take no argument.
                            case logFiles_record_e.GPS_V1:
                                {
                                    if (headerDone[(int)header.type] == false)
                                    {
                                        headerDone[(int)header.type] = true;
                                        xlsRow = new Row();

                                        xlsRow.Append(header.GetHeaderXls(header.type, GetTimeRefStr()));
                                        xlsRow.Append(GpsRecordV1.GetHeaderXls());
                                        sheetData.AppendChild(xlsRow);
                                    }

                                    xlsRow = new Row();
                                    xlsRow.Append(header.WriteHeaderXls(this.DateFormat, this.timeIsUTC));

                                    GpsRecordV1 = DatalogGpsRecordV1.FromByteArray(this.dataArray, (bufferIndex * bytesPerSector));
                                    // GPS values receive DateFormat for their own columns as well,
                                    // so the record's dates and the header's dates follow the same
                                    // format setting.
                                    xlsRow.Append(GpsRecordV1.WriteLogDataXls(DateFormat));
                                    sheetData.AppendChild(xlsRow);

                                }
                                break;

                            // Second GPS layout, same calls as GPS_V1 with the V2 class.
                            case logFiles_record_e.GPS_V2:
                                {
                                    if (headerDone[(int)header.type] == false)
                                    {
                                        headerDone[(int)header.type] = true;
                                        xlsRow = new Row();

                                        xlsRow.Append(header.GetHeaderXls(header.type, GetTimeRefStr()));
                                        xlsRow.Append(GpsRecordV2.GetHeaderXls());
                                        sheetData.AppendChild(xlsRow);
                                    }

                                    xlsRow = new Row();
                                    xlsRow.Append(header.WriteHeaderXls(this.DateFormat, this.timeIsUTC));

                                    GpsRecordV2 = DatalogGpsRecordV2.FromByteArray(this.dataArray, (bufferIndex * bytesPerSector));
                                    xlsRow.Append(GpsRecordV2.WriteLogDataXls(DateFormat));
                                    sheetData.AppendChild(xlsRow);

                                }
                                break;

                            // Third GPS layout, decoded by DatalogGpsRecordV3.
                            case logFiles_record_e.GPS_V3:
                                {
                                    if (headerDone[(int)header.type] == false)
                                    {
                                        headerDone[(int)header.type] = true;
                                        xlsRow = new Row();

                                        xlsRow.Append(header.GetHeaderXls(header.type, GetTimeRefStr()));
                                        xlsRow.Append(GpsRecordV3.GetHeaderXls());
                                        sheetData.AppendChild(xlsRow);
                                    }

                                    xlsRow = new Row();
                                    xlsRow.Append(header.WriteHeaderXls(this.DateFormat, this.timeIsUTC));

                                    GpsRecordV3 = DatalogGpsRecordV3.FromByteArray(this.dataArray, (bufferIndex * bytesPerSector));
                                    xlsRow.Append(GpsRecordV3.WriteLogDataXls(DateFormat));
                                    sheetData.AppendChild(xlsRow);

                                }
                                break;

                            // Fourth GPS layout, decoded by DatalogGpsRecordV4.
                            case logFiles_record_e.GPS_V4:
                                {
                                    if (headerDone[(int)header.type] == false)
                                    {
                                        headerDone[(int)header.type] = true;
                                        xlsRow = new Row();

                                        xlsRow.Append(header.GetHeaderXls(header.type, GetTimeRefStr()));
                                        xlsRow.Append(GpsRecordV4.GetHeaderXls());
                                        sheetData.AppendChild(xlsRow);
                                    }

                                    xlsRow = new Row();
                                    xlsRow.Append(header.WriteHeaderXls(this.DateFormat, this.timeIsUTC));

                                    GpsRecordV4 = DatalogGpsRecordV4.FromByteArray(this.dataArray, (bufferIndex * bytesPerSector));
                                    xlsRow.Append(GpsRecordV4.WriteLogDataXls(DateFormat));
                                    sheetData.AppendChild(xlsRow);

                                }
                                break;

                            // The unversioned GPS type is decoded with the V5 GPS class.
                            case logFiles_record_e.GPS:
                                {
                                    if (headerDone[(int)header.type] == false)
                                    {
                                        headerDone[(int)header.type] = true;
                                        xlsRow = new Row();

                                        xlsRow.Append(header.GetHeaderXls(header.type, GetTimeRefStr()));
                                        xlsRow.Append(GpsRecordV5.GetHeaderXls());
                                        sheetData.AppendChild(xlsRow);
                                    }

                                    xlsRow = new Row();
                                    xlsRow.Append(header.WriteHeaderXls(this.DateFormat, this.timeIsUTC));

                                    GpsRecordV5 = DatalogGpsRecordV5.FromByteArray(this.dataArray, (bufferIndex * bytesPerSector));
                                    xlsRow.Append(GpsRecordV5.WriteLogDataXls(DateFormat));
                                    sheetData.AppendChild(xlsRow);

                                }
                                break;

                            // Warnings records take no unit or date argument for either their
                            // titles or their values.
                            case logFiles_record_e.WARNINGS_V1:
                                {
                                    if (headerDone[(int)header.type] == false)
                                    {
                                        headerDone[(int)header.type] = true;
                                        xlsRow = new Row();

                                        xlsRow.Append(header.GetHeaderXls(header.type, GetTimeRefStr()));
                                        xlsRow.Append(WarningsRecordV1.GetHeaderXls());
                                        sheetData.AppendChild(xlsRow);
                                    }

                                    xlsRow = new Row();
                                    xlsRow.Append(header.WriteHeaderXls(this.DateFormat, this.timeIsUTC));

                                    WarningsRecordV1 = DatalogWarningsRecordV1.FromByteArray(this.dataArray, (bufferIndex * bytesPerSector));
                                    xlsRow.Append(WarningsRecordV1.WriteLogDataXls());
                                    sheetData.AppendChild(xlsRow);

                                }
                                break;

                            // Second warnings layout, decoded by DatalogWarningsRecordV2.
                            case logFiles_record_e.WARNINGS_V2:
                                {
                                    if (headerDone[(int)header.type] == false)
                                    {
                                        headerDone[(int)header.type] = true;
                                        xlsRow = new Row();

                                        xlsRow.Append(header.GetHeaderXls(header.type, GetTimeRefStr()));
                                        xlsRow.Append(WarningsRecordV2.GetHeaderXls());
                                        sheetData.AppendChild(xlsRow);
                                    }

                                    xlsRow = new Row();
                                    xlsRow.Append(header.WriteHeaderXls(this.DateFormat, this.timeIsUTC));

                                    WarningsRecordV2 = DatalogWarningsRecordV2.FromByteArray(this.dataArray, (bufferIndex * bytesPerSector));
                                    xlsRow.Append(WarningsRecordV2.WriteLogDataXls());
                                    sheetData.AppendChild(xlsRow);

                                }
                                break;

                            // Third warnings layout, decoded by DatalogWarningsRecordV3.
                            case logFiles_record_e.WARNINGS_V3:
                                {
                                    if (headerDone[(int)header.type] == false)
                                    {
                                        headerDone[(int)header.type] = true;
                                        xlsRow = new Row();

                                        xlsRow.Append(header.GetHeaderXls(header.type, GetTimeRefStr()));
                                        xlsRow.Append(WarningsRecordV3.GetHeaderXls());
                                        sheetData.AppendChild(xlsRow);
                                    }

                                    xlsRow = new Row();
                                    xlsRow.Append(header.WriteHeaderXls(this.DateFormat, this.timeIsUTC));

                                    WarningsRecordV3 = DatalogWarningsRecordV3.FromByteArray(this.dataArray, (bufferIndex * bytesPerSector));
                                    xlsRow.Append(WarningsRecordV3.WriteLogDataXls());
                                    sheetData.AppendChild(xlsRow);

                                }
                                break;

                            // The unversioned WARNINGS type is decoded with the V4 warnings class.
                            case logFiles_record_e.WARNINGS:
                                {
                                    if (headerDone[(int)header.type] == false)
                                    {
                                        headerDone[(int)header.type] = true;
                                        xlsRow = new Row();

                                        xlsRow.Append(header.GetHeaderXls(header.type, GetTimeRefStr()));
                                        xlsRow.Append(WarningsRecordV4.GetHeaderXls());
                                        sheetData.AppendChild(xlsRow);
                                    }

                                    xlsRow = new Row();
                                    xlsRow.Append(header.WriteHeaderXls(this.DateFormat, this.timeIsUTC));

                                    WarningsRecordV4 = DatalogWarningsRecordV4.FromByteArray(this.dataArray, (bufferIndex * bytesPerSector));
                                    xlsRow.Append(WarningsRecordV4.WriteLogDataXls());
                                    sheetData.AppendChild(xlsRow);

                                }
                                break;

                            // USE has a single layout, handled by the V1 class; its titles carry
                            // the length-unit text and its values use the distance snapshot.
                            case logFiles_record_e.USE:
                                {
                                    if (headerDone[(int)header.type] == false)
                                    {
                                        headerDone[(int)header.type] = true;

                                        xlsRow = new Row();
                                        xlsRow.Append(header.GetHeaderXls(header.type, GetTimeRefStr()));
                                        xlsRow.Append(UseRecordV1.GetHeaderXls(Displacement.getLengthUnitsStr()));
                                        sheetData.AppendChild(xlsRow);
                                    }

                                    xlsRow = new Row();
                                    xlsRow.Append(header.WriteHeaderXls(this.DateFormat, this.timeIsUTC));

                                    UseRecordV1 = DatalogUseRecordV1.FromByteArray(this.dataArray, (bufferIndex * bytesPerSector));
                                    xlsRow.Append(UseRecordV1.WriteLogDataXls(distanceUnits));
                                    sheetData.AppendChild(xlsRow);
                                }
                                break;

                            // The unversioned NEW_SURVEY type is decoded with the V2 class and
                            // takes no arguments for its titles or values.
                            case logFiles_record_e.NEW_SURVEY:
                                {
                                    if (headerDone[(int)header.type] == false)
                                    {
                                        headerDone[(int)header.type] = true;

                                        xlsRow = new Row();
                                        xlsRow.Append(header.GetHeaderXls(header.type, GetTimeRefStr()));
                                        xlsRow.Append(NewSurveyRecordV2.GetHeaderXls());
                                        sheetData.AppendChild(xlsRow);

                                    }

                                    xlsRow = new Row();
                                    xlsRow.Append(header.WriteHeaderXls(this.DateFormat, this.timeIsUTC));

                                    NewSurveyRecordV2 = DatalogNewSurveyRecordV2.FromByteArray(this.dataArray, (bufferIndex * bytesPerSector));
                                    xlsRow.Append(NewSurveyRecordV2.WriteLogDataXls());
                                    sheetData.AppendChild(xlsRow);

                                }
                                break;

                            // Listed after the unversioned case; a switch matches by value, so
                            // this order does not affect which case runs.
                            case logFiles_record_e.NEW_SURVEY_V1:
                                {
                                    if (headerDone[(int)header.type] == false)
                                    {
                                        headerDone[(int)header.type] = true;

                                        xlsRow = new Row();
                                        xlsRow.Append(header.GetHeaderXls(header.type, GetTimeRefStr()));
                                        xlsRow.Append(NewSurveyRecordV1.GetHeaderXls());
                                        sheetData.AppendChild(xlsRow);

                                    }

                                    xlsRow = new Row();
                                    xlsRow.Append(header.WriteHeaderXls(this.DateFormat, this.timeIsUTC));

                                    NewSurveyRecordV1 = DatalogNewSurveyRecordV1.FromByteArray(this.dataArray, (bufferIndex * bytesPerSector));
                                    xlsRow.Append(NewSurveyRecordV1.WriteLogDataXls());
                                    sheetData.AppendChild(xlsRow);

                                }
                                break;

                            // A deleted entry is still exported as a row when its CRC passes.
                            // DatalogLogDeletedRecord parses it into the LogDeletedRecordV1 field.
                            case logFiles_record_e.DELETED:
                                {
                                    if (headerDone[(int)header.type] == false)
                                    {
                                        headerDone[(int)header.type] = true;

                                        xlsRow = new Row();
                                        xlsRow.Append(header.GetHeaderXls(header.type, GetTimeRefStr()));
                                        xlsRow.Append(LogDeletedRecordV1.GetHeaderXls());
                                        sheetData.AppendChild(xlsRow);

                                    }

                                    xlsRow = new Row();
                                    xlsRow.Append(header.WriteHeaderXls(this.DateFormat, this.timeIsUTC));

                                    LogDeletedRecordV1 = DatalogLogDeletedRecord.FromByteArray(this.dataArray, (bufferIndex * bytesPerSector));
                                    xlsRow.Append(LogDeletedRecordV1.WriteLogDataXls());
                                    sheetData.AppendChild(xlsRow);
                                }
                                break;

                            // DFT has a single layout, decoded by DatalogDftRecordV1, with
                            // argument-free title and value calls.
                            case logFiles_record_e.DFT:
                                {
                                    if (headerDone[(int)header.type] == false)
                                    {
                                        headerDone[(int)header.type] = true;

                                        xlsRow = new Row();
                                        xlsRow.Append(header.GetHeaderXls(header.type, GetTimeRefStr()));
                                        xlsRow.Append(DftRecordV1.GetHeaderXls());
                                        sheetData.AppendChild(xlsRow);

                                    }

                                    xlsRow = new Row();
                                    xlsRow.Append(header.WriteHeaderXls(this.DateFormat, this.timeIsUTC));

                                    DftRecordV1 = DatalogDftRecordV1.FromByteArray(this.dataArray, (bufferIndex * bytesPerSector));
                                    xlsRow.Append(DftRecordV1.WriteLogDataXls());
                                    sheetData.AppendChild(xlsRow);
                                }
                                break;

                            // First walk-back layout, with no unit or date argument.
                            case logFiles_record_e.WALK_BACK_V1:
                                {
                                    if (headerDone[(int)header.type] == false)
                                    {
                                        headerDone[(int)header.type] = true;

                                        xlsRow = new Row();
                                        xlsRow.Append(header.GetHeaderXls(header.type, GetTimeRefStr()));
                                        xlsRow.Append(WalkBackRecordV1.GetHeaderXls());
                                        sheetData.AppendChild(xlsRow);

                                    }

                                    xlsRow = new Row();
                                    xlsRow.Append(header.WriteHeaderXls(this.DateFormat, this.timeIsUTC));

                                    WalkBackRecordV1 = DatalogWalkBackRecordV1.FromByteArray(this.dataArray, (bufferIndex * bytesPerSector));
                                    xlsRow.Append(WalkBackRecordV1.WriteLogDataXls());
                                    sheetData.AppendChild(xlsRow);
                                }
                                break;

                            // The unversioned WALK_BACK type is decoded with the V2 walk-back
                            // class.
                            case logFiles_record_e.WALK_BACK:
                                {
                                    if (headerDone[(int)header.type] == false)
                                    {
                                        headerDone[(int)header.type] = true;

                                        xlsRow = new Row();
                                        xlsRow.Append(header.GetHeaderXls(header.type, GetTimeRefStr()));
                                        xlsRow.Append(WalkBackRecordV2.GetHeaderXls());
                                        sheetData.AppendChild(xlsRow);

                                    }

                                    xlsRow = new Row();
                                    xlsRow.Append(header.WriteHeaderXls(this.DateFormat, this.timeIsUTC));

                                    WalkBackRecordV2 = DatalogWalkBackRecordV2.FromByteArray(this.dataArray, (bufferIndex * bytesPerSector));
                                    xlsRow.Append(WalkBackRecordV2.WriteLogDataXls());
                                    sheetData.AppendChild(xlsRow);
                                }
                                break;

                            // FEATURE has a single layout, decoded by DatalogFeatureRecordV1; it
                            // is the last handled type, and any other type falls through the
                            // switch without a row.
                            case logFiles_record_e.FEATURE:
                                {
                                    if (headerDone[(int)header.type] == false)
                                    {
                                        headerDone[(int)header.type] = true;

                                        xlsRow = new Row();
                                        xlsRow.Append(header.GetHeaderXls(header.type, GetTimeRefStr()));
                                        xlsRow.Append(FeatureRecordV1.GetHeaderXls());
                                        sheetData.AppendChild(xlsRow);

                                    }

                                    xlsRow = new Row();
                                    xlsRow.Append(header.WriteHeaderXls(this.DateFormat, this.timeIsUTC));

                                    FeatureRecordV1 = DatalogFeatureRecordV1.FromByteArray(this.dataArray, (bufferIndex * bytesPerSector));
                                    xlsRow.Append(FeatureRecordV1.WriteLogDataXls());
                                    sheetData.AppendChild(xlsRow);
                                }
                                break;



                        } // end of switch
                    }
                }

                // Always subtracts a full buffer's worth, whatever getLogs returned. The number of
                // batches is therefore count divided by maxLogsInBuffer, rounded up, and at least
                // one.
                logsToRead = logsToRead - maxLogsInBuffer;
                // The next batch starts right after the last record returned. For example, start
                // 40 with a first batch of 100 records gives nextStart 140 for the second call.
                nextStart = nextStart + numRecords;

            } while (logsToRead > 0);

            // Writes the rows built above into the worksheet part; the workbook XML was saved
            // earlier.
            worksheetPart.Worksheet.Save();
            // Close writes the package out to fileName and releases it; until then the file is not
            // a complete workbook.
            spreadsheetDocument.Close();

            // Returns count as passed in. Records skipped for a failed CRC or an unhandled type
            // are not reflected in this value.
            return count;
        }



    }
}
