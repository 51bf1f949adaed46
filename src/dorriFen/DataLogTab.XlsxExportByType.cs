/*
 * Exports the parsed datalog records of one chosen type to a new single-sheet .xlsx workbook
 * through the Open XML SDK, and returns the GPS entries gathered along the way. SaveXlsFormat
 * first resets the shared parse state (flags, GPS readings, headers) and calls ParseDatalog for
 * the requested range and type. It then builds the workbook and writes one header row, followed by
 * one row per record taken from the list that matches the type. For locate and marker records,
 * gpsPrevious and gpsReading carry state from one record to the next, so rows are written in list
 * order.
 */
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows;
using System.Windows.Controls;

namespace dorriFen
{
    public partial class DataLogTab : TabBase, INotifyPropertyChanged
    {
        private static UInt64 surveyId = 0;
        private static AuthResponseHelper authResponse = null;

        /// <summary>
        /// Values run from LOG_LOCATE = 0 to LOG_DFT = 6, then LOG_ALL_TYPES = 7 and
        /// LOG_NUMBER_OF_TYPES = 8. LogTypeAllLogs is an alias with the same value as
        /// LOG_ALL_TYPES.
        /// </summary>
        public enum LogTypeItem { LOG_LOCATE = 0, LOG_A_FRAME, LOG_MARKER, LOG_DM, LOG_SELFTEST, LOG_WARNINGS, LOG_DFT, LOG_ALL_TYPES, LOG_NUMBER_OF_TYPES, LogTypeAllLogs = LOG_ALL_TYPES }
        /// <summary>
        /// The seven labels are in the same order as LOG_LOCATE through LOG_DFT.
        /// </summary>
        private static List<string> LogTypesList = new List<string>(new string[] { "Locate", "A-Frame", "Marker", "Defect Mapper", "Self-Test", "Warnings", "D.F.T." });

        private static string[] distanceTypes = new string[] { Properties.Resources.Metres, Properties.Resources.Feet, Properties.Resources.USFeet };
        private static string[] dateTypes = new string[] { "DD/MM/YYYY", "MM/DD/YYYY", "YYYY/MM/DD" };
        private static string[] timeTypes = new string[] { Properties.Resources.UTCTime, Properties.Resources.LocalTime };
        private static string[] crsTypes = new string[] { Properties.Resources.None, "UTM", Properties.Resources.WKID, "UTM (DE)" };
        private static string[] heightTypes = new string[] { Properties.Resources.AboveGeoid, Properties.Resources.AboveEllipsoid };
        private static string[] heightOfTypes = new string[] { Properties.Resources.GNSSAntenna, Properties.Resources.LocatorFoot };
        private static string[] datumTypes = new string[] { Properties.Resources.DefaultIfMissing, Properties.Resources.OverrideAlways };
        private static string[] currentTypes = new string[] { Properties.Resources.Amps, Properties.Resources.Milliamps };
        /// <summary>
        /// The second and third labels join resource strings with a comma, giving for example
        /// Degrees,Minutes,Seconds.
        /// </summary>
        private static string[] latLongTypes = new string[] { Properties.Resources.DecimalDegrees, Properties.Resources.Degrees + "," + Properties.Resources.Minutes, Properties.Resources.Degrees + "," + Properties.Resources.Minutes + "," + Properties.Resources.Seconds };
        private static string[] angularTypes = new string[] { Properties.Resources.Radians, Properties.Resources.Degrees, Properties.Resources.Gradians };

        /// <summary>
        /// Holds a survey, its data, an auth token and lock information as settable properties,
        /// with no behaviour of its own.
        /// </summary>
        private class AuthResponseHelper
        {
            public string survey { get; set; }
            public string surveyData { get; set; }
            public string authToken { get; set; }
            public Lock lockStatus { get; set; }
            public string lockMessage { get; set; }
        }

        /// <summary>
        /// start and count select the logs to parse, and type2extract defaults to locate records.
        /// The result carries the GPS entries of locate, marker, A-frame and defect mapper rows,
        /// plus logsFound. For LOG_ALL_TYPES or any unmatched value, the default branch leaves only
        /// an empty sheet and logsFound is 0.
        /// </summary>
        private datalogMapping SaveXlsFormat(string fileName, int start, int count, LogTypeItem type2extract = LogTypeItem.LOG_LOCATE)
        {
            int firstLogNumber = start;
            int numberOfLogs = count;
            int logsFound = 0;
            LocateLog locate = new LocateLog();
            AFrameLog aframe = new AFrameLog();
            MarkerLog marker = new MarkerLog();
            DefectMapperLog dm = new DefectMapperLog();
            DocumentFormat.OpenXml.Spreadsheet.Row rowHeader;
            datalogMapping mapping = new datalogMapping();

            // Clears state left by any earlier export. With fresh GPS readings, the first record's
            // distances are computed against an empty previous reading.
            clearAllFlags();
            gpsPrevious = new GPS_reading();
            gpsReading = new GPS_reading();
            ResetHeaders();
            // The switch below reads only the list that matches type2extract.
            ParseDatalog(firstLogNumber, numberOfLogs, type2extract);

            // Read once and passed to every header and row writer. Its advanced.countOutOfBounds
            // is checked after the file is closed.
            ExportOptions exportOptions = GetExportOptions();
            SpreadsheetDocument spreadsheetDocument = SpreadsheetDocument.Create(fileName, DocumentFormat.OpenXml.SpreadsheetDocumentType.Workbook);
            WorkbookPart workbookpart = spreadsheetDocument.AddWorkbookPart();
            workbookpart.Workbook = new DocumentFormat.OpenXml.Spreadsheet.Workbook();
            WorksheetPart worksheetPart = workbookpart.AddNewPart<WorksheetPart>();
            worksheetPart.Worksheet = new Worksheet();
            Sheets sheets = spreadsheetDocument.WorkbookPart.Workbook.AppendChild<Sheets>(new Sheets());
            // The Sheet links to the worksheet part through the relationship id from GetIdOfPart.
            // Without that id, the workbook would not point at the sheet.
            Sheet sheet = new Sheet() { Id = spreadsheetDocument.WorkbookPart.GetIdOfPart(worksheetPart), SheetId = 1, Name = "PELRAVAN" };
            sheets.Append(sheet);
            workbookpart.Workbook.Save();
            // Every row below is appended here. The first row appended is always the header row.
            SheetData sheetData = worksheetPart.Worksheet.AppendChild(new SheetData());

            switch (type2extract)
            {
                case LogTypeItem.LOG_LOCATE:
                    logsFound = locateList.Count;
                    // The header gets feature columns only if at least one locate log reports
                    // valid feature data.
                    bool surveyValidDataFound = false;
                    List<string> allNames = new List<string>();
                    foreach (LocateLog l in locateList)
                    {
                        List<string> names = l.getAttributeNames();
                        allNames.AddRange(names);
                        surveyValidDataFound = surveyValidDataFound || l.getFeatureValid();
                    }
                    // All attribute names are merged without duplicates. The same list goes to the
                    // header and to every row, so each row shares one column layout.
                    List<string> uniqueList = CamelSpaceExtensions.getUniqueStringList(allNames);
                    rowHeader = locate.GetHeaderXls(surveyValidDataFound, uniqueList, Displacement.getLengthUnitsStr(), GetTimeRefStr(), exportOptions);
                    sheetData.AppendChild(rowHeader);
                    // Log numbers in the first column count from 1. With three records, the rows
                    // are numbered 1, 2 and 3.
                    int logNumber = 1;
                    foreach (LocateLog lg in locateList)
                    {
                        // Distances for this record are measured from gpsPrevious. gpsPrevious
                        // then takes a DeepCopy of gpsReading, so the next record is measured from
                        // this one.
                        calcDistances(gpsPrevious, ref gpsReading, ref lg.gpsLog);
                        gpsPrevious = gpsReading.DeepCopy();
                        Row row = lg.WriteLogXls(logNumber++, uniqueList, exportOptions);
                        sheetData.AppendChild(row);
                        // The GPS log is added after calcDistances has updated it.
                        mapping.Add(lg.gpsLog);
                    }
                    break;
                case LogTypeItem.LOG_MARKER:
                    logsFound = markerList.Count;
                    // Marker rows take no log number, and the header is built with 0.
                    rowHeader = marker.GetHeaderXls(0, Displacement.getLengthUnitsStr(), GetTimeRefStr(), exportOptions);
                    sheetData.AppendChild(rowHeader);
                    foreach (MarkerLog mk in markerList)
                    {
                        calcDistances(gpsPrevious, ref gpsReading, ref mk.gpsLog);
                        gpsPrevious = gpsReading.DeepCopy();
                        Row row = mk.WriteLogXls(exportOptions);
                        sheetData.AppendChild(row);
                        mapping.Add(mk.gpsLog);
                    }
                    break;
                // A-frame rows skip calcDistances, so gpsReading and gpsPrevious are left
                // unchanged.
                case LogTypeItem.LOG_A_FRAME:
                    logsFound = aframeList.Count;
                    rowHeader = aframe.GetHeaderXls(Displacement.getLengthUnitsStr(), GetTimeRefStr(), exportOptions);
                    sheetData.AppendChild(rowHeader);
                    foreach (AFrameLog af in aframeList)
                    {
                        Row row = af.WriteLogXls(exportOptions);
                        sheetData.AppendChild(row);
                        mapping.Add(af.gpsLog);
                    }
                    break;
                case LogTypeItem.LOG_DM:
                    logsFound = dmList.Count;
                    // false and null give a header without feature or attribute columns. Every row
                    // below is passed 1 as its number.
                    rowHeader = dm.GetHeaderXls(false, null, Displacement.getLengthUnitsStr(), GetTimeRefStr(), exportOptions);
                    sheetData.AppendChild(rowHeader);
                    foreach (DefectMapperLog d in dmList)
                    {
                        Row row = d.WriteLogXls(1, null, exportOptions);
                        sheetData.AppendChild(row);
                        mapping.Add(d.gpsLog);
                    }
                    break;
                // Each row joins common log header cells from headerList[r] with the self-test
                // cells from selftestList[r]. headerList must hold at least logsFound entries,
                // index-aligned with the record list.
                case LogTypeItem.LOG_SELFTEST:
                    logsFound = selftestList.Count;
                    rowHeader = new Row();
                    rowHeader.Append(header.GetHeaderXls(logFiles_record_e.SELFTEST, GetTimeRefStr()));
                    rowHeader.Append(SelftestRecordV3.GetHeaderXls());
                    sheetData.AppendChild(rowHeader);

                    // rowHeader is reused as the variable for each data row.
                    for (int r = 0; r < logsFound; r++)
                    {
                        rowHeader = new Row();
                        rowHeader.Append(headerList[r].WriteHeaderXls(DateFormat, timeIsUTC));
                        rowHeader.Append(selftestList[r].WriteLogDataXls());
                        sheetData.AppendChild(rowHeader);
                    }
                    break;
                // Same pattern as self-test, pairing headerList[r] with warningsList[r].
                case LogTypeItem.LOG_WARNINGS:
                    logsFound = warningsList.Count;
                    rowHeader = new Row();
                    rowHeader.Append(header.GetHeaderXls(logFiles_record_e.WARNINGS, GetTimeRefStr()));
                    rowHeader.Append(WarningsRecordV4.GetHeaderXls());
                    sheetData.AppendChild(rowHeader);

                    for (int r = 0; r < logsFound; r++)
                    {
                        rowHeader = new Row();
                        rowHeader.Append(headerList[r].WriteHeaderXls(DateFormat, timeIsUTC));
                        rowHeader.Append(warningsList[r].WriteLogDataXls());
                        sheetData.AppendChild(rowHeader);
                    }
                    break;
                // Same pattern again, pairing headerList[r] with dftList[r]. Self-test, warnings
                // and DFT add nothing to mapping.
                case LogTypeItem.LOG_DFT:
                    logsFound = dftList.Count;
                    rowHeader = new Row();
                    rowHeader.Append(header.GetHeaderXls(logFiles_record_e.DFT, GetTimeRefStr()));
                    rowHeader.Append(DftRecordV1.GetHeaderXls());
                    sheetData.AppendChild(rowHeader);

                    for (int r = 0; r < logsFound; r++)
                    {
                        rowHeader = new Row();
                        rowHeader.Append(headerList[r].WriteHeaderXls(DateFormat, timeIsUTC));
                        rowHeader.Append(dftList[r].WriteLogDataXls());
                        sheetData.AppendChild(rowHeader);
                    }
                    break;
                default:
                    break;
            }

            // The worksheet is saved before Close so that the appended rows are written into the
            // package.
            worksheetPart.Worksheet.Save();
            spreadsheetDocument.Close();
            // The warning appears only after the file is complete, and only if the out-of-bounds
            // count in the shared export options is above zero.
            if (exportOptions.advanced.countOutOfBounds > 0)
            {
                MessageBox.Show(Properties.Resources.SomePointsAreOutsideOfGeoTIFFArea, Properties.Resources.DatalogWarning, MessageBoxButton.OK, MessageBoxImage.Warning);
            }
            // logsFound is the record count of the chosen list. For self-test, warnings and DFT,
            // it can exceed the number of GPS entries in mapping.
            mapping.logsFound = logsFound;
            return mapping;
        }
    }
}
