/*
 * Exports a range of stored data logs to a file or to the cloud, and handles the controls of the
 * export options panel. SaveDatalog gets a start index and a count either from the index spinners
 * or from two binary searches over log timestamps. It then branches on the save dialog's filter
 * index to a writer for that format; when one log type is chosen, that writer's mapping result is
 * turned into a static map image and shown. The option handlers store each choice in application
 * settings and copy it into the matching format property or field. The searches and the binary
 * export both call getLogs and read header, so they replace whatever log header was held before.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.ComponentModel;
using Microsoft.Win32;
using System.Data;
using System.Threading.Tasks;
using System.IO.Compression;
using System.Runtime.CompilerServices;
using System.Security.Policy;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Spreadsheet;

namespace dorriFen
{
    public partial class DataLogTab : TabBase, INotifyPropertyChanged
    {



        /// <summary>
        /// Set only by the cloud checkbox handlers; when true, SaveDatalog uploads and returns
        /// without opening a save dialog.
        /// </summary>
        private bool saveToCloud;


        private DatalogDateFormat dateFormat;

        private DatalogDistanceUnits distanceUnits;

        private DatalogCoordsFormat coordsFormat;

        /// <summary>
        /// Full path of the last file saved, offered as the default name on the next save in place
        /// of the date-and-serial name.
        /// </summary>
        private string datalogFilename;

        /// <summary>
        /// Rows are read by wkidSelectedIndex, an index into wkidCodes, so this table's row order
        /// has to match wkidCodes.
        /// </summary>
        private DataTable SRID_table;
        private DataTable datum_table;

        /// <summary>
        /// Rows are read by cbox_geoid.SelectedIndex, so the combo's items must be in this table's
        /// row order.
        /// </summary>
        private DataTable geotiff_table;

        private string localGeoTiffFilename;
        
        /// <summary>
        /// Inclusive index bounds of the stored logs; the date search runs between them and
        /// out-of-range index choices are clamped to them.
        /// </summary>
        private int logOldest;
        private int logNewest;

        public DatalogCoordsFormat CoordsFormat { get; set; }

        public DatalogHeightFormat HeightFormat { get; set; }
        public DatalogHeightOfFormat HeightOfFormat { get; set; }
        public DatalogDatumFormat DatumFormat { get; set; }
        public DatalogCurrentFormat CurrentFormat { get; set; }
        public DatalogLatLongFormat LatLongFormat { get; set; }
        public DatalogAngularFormat AngularFormat { get; set; }

        /// <summary>
        /// Eight display names for log types, built once from the resources.
        /// </summary>
        static private string[] logTypes = {   Properties.Resources.LogTypeStatic,
                                        Properties.Resources.LogTypeSurvey,
                                        Properties.Resources.LogTypeNonStop,
                                        Properties.Resources.LogTypeDown,
                                        Properties.Resources.LogTypeLever,
                                        Properties.Resources.LogTypeDrag,
                                        Properties.Resources.LogTypeSplit,
                                        Properties.Resources.LogTypeAll };

        // WKID SRID code
        public string myEpsgCodeChoice { get; set; }
        /// <summary>
        /// Index of the chosen code in wkidCodes, or -1 when the code is not in the array; it is
        /// also the SRID_table row used for the tooltip.
        /// </summary>
        int wkidSelectedIndex;
        /// <summary>
        /// Must be non-null before the CRS combo closes or the WKID button is clicked, since both
        /// read it without a null check.
        /// </summary>
        string[] wkidCodes;


        /// <summary>
        /// Binary search for the smallest index in [low, high] whose log time is strictly later
        /// than key, or -1 if none is; it needs log times to rise with index. For times 10, 20, 20,
        /// 30, 40 at indices 0 to 4 and key 20: mid 2 is equal so low becomes 3, mid 4 is later so
        /// found is 4, mid 3 is later so found is 3, and the result is 3.
        /// </summary>
        private int leastgreater(int low, int high, DateTime key)
        {
            int mid, found = -1;
            while (low <= high)
            {
                // Rounds the midpoint up: low 0 and high 9 give mid 5.
                mid = low + ((high - low + 1) / 2);
                // Reads only log mid; the comparison below reads header after this call, so it
                // depends on getLogs leaving that log's header there.
                getLogs(mid, 1);
                int cmp = DateTime.Compare(header.GetHeaderDateTime(timeIsUTC), key);
                if (cmp < 0)
                {
                    // Earlier than key: the answer can only lie above mid.
                    low = mid + 1;
                }
                else if (cmp > 0)
                {
                    // potential candidate
                    found = mid;
                    // Keep the candidate and look lower for an earlier one that is still later
                    // than key.
                    high = mid - 1;
                }
                else if (cmp == 0)
                {
                    // keep looking for next larger value if possible
                    low = mid + 1;
                }
            }
            // -1 means no log after key; SaveDatalog then ends the range at logNewest.
            return found;
        }

        /// <summary>
        /// Mirror of leastgreater: finds the largest index in [low, high] whose log time is
        /// strictly earlier than key, or -1. For times 10, 20, 20, 30, 40 and key 20: mid 2 and mid
        /// 1 are equal so high drops to 0, mid 0 is earlier so found is 0.
        /// </summary>
        private int greatestlesser(int low, int high, DateTime key)
        {
            int mid, found = -1;
            while (low <= high)
            {
                mid = low + ((high - low + 1) / 2);
                getLogs(mid, 1);
                // Equal times are not candidates here, so every log stamped exactly at key stays
                // inside the exported range.
                int cmp = DateTime.Compare(header.GetHeaderDateTime(timeIsUTC), key);
                if (cmp < 0)
                {
                    // potential candidate
                    found = mid;
                    low = mid + 1;
                }
                else if (cmp > 0)
                {
                    high = mid - 1;
                }
                else if (cmp == 0)
                {
                    // keep looking for next earlier value if possible
                    high = mid - 1;
                }
            }
            // -1 means no log before key; SaveDatalog then starts at logOldest.
            return found;
        }

        /// <summary>
        /// Works out the log range, then either uploads it or asks for a file and writes it in the
        /// chosen format. For the times 10, 20, 20, 30, 40 and a date range of 20 to 30, the start
        /// is greatestlesser 0 plus 1 and the end is leastgreater 4 minus 1, so logs 1 to 3 are
        /// exported. Failures are reported in message boxes and are not rethrown.
        /// </summary>
        private async Task SaveDatalog()
        {
            byte[] pngBytes = null;
            int index_start = 0;
            int index_end = 0;

            // A reversed range is refused before any log is read or any setting is saved.
            if ( (rbIndex.IsChecked == true && UpDownFrom.Value > UpDownTo.Value) ||
                (rbDate.IsChecked == true && DateTimeFrom.Value > DateTimeTo.Value) )
            {
                MessageBox.Show(Properties.Resources.InvalidRequest, Properties.Resources.UploadDatalog, MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            if (rbDate.IsChecked == true)
            {
                // Date selection
                index_start = greatestlesser(logOldest, logNewest, DateTimeFrom.Value.Value);
                // No log is before From, so the range starts at the oldest log.
                if (index_start == -1)
                {
                    index_start = logOldest;
                }
                else
                {
                    // found greatest lesser -- bump up by one to get equal-greater
                    index_start += 1;
                }
                // For a range of 21 to 29 over the times above, the start is 3 and the end is 2,
                // so the request count is 0.
                index_end = leastgreater(logOldest, logNewest, DateTimeTo.Value.Value);
                if (index_end == -1)
                {
                    index_end = logNewest;
                }
                else
                {
                    // found least greater -- bump down by one to get equal-lesser
                    index_end -= 1;
                }
            }
            // Index mode takes the spinner values as they are; they are only clamped below.
            if (rbIndex.IsChecked == true)
            {
                // index selection
                index_start = UpDownFrom.Value.Value;
                index_end = UpDownTo.Value.Value;
            }

            // In case RadioButtons both failed to make current selection. A date range with no log
            // in it stays empty, so nothing is exported.
            if (rbDate.IsChecked != true && (index_end > logNewest || index_end < logOldest)) index_end = logNewest;
            // The clamp is skipped in date mode, so an empty date range is not widened to all
            // logs.
            if (rbDate.IsChecked != true && (index_start > logNewest || index_start < logOldest)) index_start = logOldest;

            // Inclusive count: a start of 1 and an end of 3 give 3; an empty date range gives 0 or
            // less.
            int logs_requested = index_end - index_start + 1;

            int logsFound = 0;
            int startIndex = index_start;

            // Stores the UTC choice in effect for this export.
            Properties.Settings.Default.utcSelected = timeIsUTC;

            // Are we saving type csv raw
            bool rawFile = false;
            // Holding Ctrl while saving adds the binary filter as the ninth entry.
            if ((Keyboard.Modifiers & ModifierKeys.Control) > 0)
                rawFile = true;

            // Cloud upload ignores the log type and the Ctrl key; the log type combo is disabled
            // while this is on.
            if (saveToCloud)
            {
                logsFound = await SaveCloudFormat(startIndex, logs_requested);
                string diagMsg = string.Format(Properties.Resources.NumberOfLogs + " {0}", logsFound);
                MessageBox.Show(diagMsg, "Upload to Cloud Server", MessageBoxButton.OK, MessageBoxImage.Information);
                return;
            }

            // Settings, directory and filename are stored before the writer runs, so they are kept
            // even if the write then fails.
            try
            {
                // Open file save dialog
                Microsoft.Win32.SaveFileDialog dlg = new Microsoft.Win32.SaveFileDialog();

                // Default file name
                string filename = DateTime.Now.ToString("yyyy-MM-dd") + "-"
                                    + new string(this.header.serialNumber ?? new char[0]).Split('\0')[0]; // S/N without 0-pad

                // Default (last) file name
                dlg.FileName = (datalogFilename == null) ? filename : datalogFilename;

                // NOTE: filter index starts at 1
                dlg.Filter = "CSV File (*.csv)|*.csv"
                                + "|KML File (*.kml)|*.kml"
                                + "|ESRI Shape File (*.zip)|*.zip"
                                + "|Microsoft Excel (*.xlsx)|*.xlsx"
                                + "|TSV File (*.tsv)|*.tsv"
                                + "|TXT File (*.txt)|*.txt"
                                + "|DXF File (*.dxf)|*.dxf"
                                + "|TRL File (*.trl)|*.trl";
                if (rawFile)
                    dlg.Filter += "|Binary File (*.bin)|*.bin";
                // Restores the filter used last; the branches below rely on the order of the
                // filter entries above.
                dlg.FilterIndex = Properties.Settings.Default.FilterIndexDatalog;

                if (this.browseDirectory != null)
                {
                    dlg.InitialDirectory = this.browseDirectory;
                }

                // After the user selects the filename:
                if (dlg.ShowDialog() == true)
                {
                    // Save the updated directory and filename
                    FileInfo datalogFile = new FileInfo(dlg.FileName);
                    // Remembered for the next save so the dialog opens on the same file and
                    // folder.
                    datalogFilename = dlg.FileName;
                    browseDirectory = datalogFile.DirectoryName;
                    Properties.Settings.Default.browseDirDatalog = browseDirectory;
                    Properties.Settings.Default.FilterIndexDatalog = dlg.FilterIndex;

                    // FilterIndex uses the enumeration pattern with indexes starting at 1.
                    if (dlg.FilterIndex == 1)
                    {
                        // Save to CSV file format type
                        if (cboxLogType.SelectedIndex == (int)LogTypeItem.LogTypeAllLogs)
                        {
                            // With all log types chosen the writer returns a count only and no map
                            // is made; the typed overloads return a datalogMapping that also feeds
                            // getStaticMap.
                            logsFound = SaveCsvFormat(dlg.FileName, startIndex, logs_requested, ',');
                        }
                        else
                        {
                            datalogMapping dlgr = SaveCsvFormat(dlg.FileName, startIndex, logs_requested, (LogTypeItem)cboxLogType.SelectedIndex, ',');
                            logsFound = dlgr.logsFound;
                            // The map request is awaited after the file is written; an empty or
                            // null result falls back to the plain count message.
                            pngBytes = await getStaticMap(dlgr);
                        }
                    }
                    else if (dlg.FilterIndex == 2)
                    {
                        // Save to KML file format type
                        if (cboxLogType.SelectedIndex == (int)LogTypeItem.LogTypeAllLogs)
                        {
                            logsFound = SaveKmlFormat(dlg.FileName, startIndex, logs_requested);
                        }
                        else
                        {
                            datalogMapping dlgr = SaveKmlFormat(dlg.FileName, startIndex, logs_requested, (LogTypeItem)cboxLogType.SelectedIndex);
                            logsFound = dlgr.logsFound;
                            pngBytes = await getStaticMap(dlgr);
                        }
                    }
                    else if (dlg.FilterIndex == 3)
                    {
                        // Save to SHP file format type
                        if (cboxLogType.SelectedIndex == (int)LogTypeItem.LogTypeAllLogs)
                        {
                            logsFound = SaveShpFormat(dlg.FileName, startIndex, logs_requested);
                        }
                        else
                        {
                            datalogMapping dlgr = SaveShpFormat(dlg.FileName, startIndex, logs_requested, (LogTypeItem)cboxLogType.SelectedIndex);
                            logsFound = dlgr.logsFound;
                            pngBytes = await getStaticMap(dlgr);
                        }
                    }
                    else if (dlg.FilterIndex == 4)
                    {
                        // Save to XLSX file format type
                        if (cboxLogType.SelectedIndex == (int)LogTypeItem.LogTypeAllLogs)
                        {
                            logsFound = SaveXlsFormat(dlg.FileName, startIndex, logs_requested);
                        }
                        else
                        {
                            datalogMapping dlgr = SaveXlsFormat(dlg.FileName, startIndex, logs_requested, (LogTypeItem)cboxLogType.SelectedIndex);
                            logsFound = dlgr.logsFound;
                            pngBytes = await getStaticMap(dlgr);
                        }
                     }
                     else if (dlg.FilterIndex == 5)
                     {
                        // Save to TSV file format type
                        if (cboxLogType.SelectedIndex == (int)LogTypeItem.LogTypeAllLogs)
                        {
                            // The TSV and TXT choices reuse the CSV writer with a tab and a
                            // semicolon as the separator.
                            logsFound = SaveCsvFormat(dlg.FileName, startIndex, logs_requested, '\t');
                        }
                        else
                        {
                            datalogMapping dlgr = SaveCsvFormat(dlg.FileName, startIndex, logs_requested, (LogTypeItem)cboxLogType.SelectedIndex, '\t');
                            logsFound = dlgr.logsFound;
                            pngBytes = await getStaticMap(dlgr);
                        }
                    }
                     else if (dlg.FilterIndex == 6)
                     {
                        // Save to TXT file format type
                        if (cboxLogType.SelectedIndex == (int)LogTypeItem.LogTypeAllLogs)
                        {
                            logsFound = SaveCsvFormat(dlg.FileName, startIndex, logs_requested, ';');
                        }
                        else
                        {
                            datalogMapping dlgr = SaveCsvFormat(dlg.FileName, startIndex, logs_requested, (LogTypeItem)cboxLogType.SelectedIndex, ';');
                            logsFound = dlgr.logsFound;
                            pngBytes = await getStaticMap(dlgr);
                        }
                     }
                    else if (dlg.FilterIndex == 7)
                    {
                        // Save to DXF file format type
                        if (cboxLogType.SelectedIndex == (int)LogTypeItem.LogTypeAllLogs)
                        {
                            logsFound = SaveDxfFormat(dlg.FileName, startIndex, logs_requested);
                        }
                        else
                        {
                            datalogMapping dlgr = SaveDxfFormat(dlg.FileName, startIndex, logs_requested, (LogTypeItem)cboxLogType.SelectedIndex);
                            logsFound = dlgr.logsFound;
                            pngBytes = await getStaticMap(dlgr);
                        }
                    }
                    else if (dlg.FilterIndex == 8)
                    {
                        // Save to TRL file format type
                        if (cboxLogType.SelectedIndex == (int)LogTypeItem.LogTypeAllLogs)
                        {
                            // TRL output passes a tab separator to its own writer.
                            logsFound = SaveTrlFormat(dlg.FileName, startIndex, logs_requested, '\t');
                        }
                        else
                        {
                            datalogMapping dlgr = SaveTrlFormat(dlg.FileName, startIndex, logs_requested, (LogTypeItem)cboxLogType.SelectedIndex, '\t');
                            logsFound = dlgr.logsFound;
                            pngBytes = await getStaticMap(dlgr);
                        }
                    }
                    else
                    {
                        // Save to binary file format type
                        using (BinaryWriter bw = new BinaryWriter(datalogFile.Create()))
                        {
                            // A do-while, so one read always happens; each pass reads up to one
                            // buffer of logs from startIndex.
                            do
                            {
                                int num_logs = getLogs(startIndex, logs_requested);
                                logsFound += num_logs;
                                for (int i = 0; i < num_logs; ++i)
                                {
                                    // Each log's header is parsed from its sector so its used size
                                    // is known; header is overwritten on each pass.
                                    header = DatalogHeader.FromByteArray(dataArray, i * bytesPerSector);
                                    // Pads the unused tail of each sector with 0xFF in the buffer:
                                    // with 512 bytes per sector and a size of 300, bytes 300 to
                                    // 511 of that sector are set.
                                    for (int j = (int)header.sizeInBytes; j < bytesPerSector; j++)
                                    {
                                        int index = (i * bytesPerSector + j);
                                        dataArray[index] = 0xFF;
                                    }
                                    bw.Write(dataArray, i * bytesPerSector, bytesPerSector);
                                }
                                // The remaining count drops by a full buffer while the start moves
                                // by the logs actually read: 250 requested with a 100-log buffer
                                // takes three passes.
                                logs_requested -= maxLogsInBuffer;
                                startIndex += num_logs;
                            } while (logs_requested > 0);
                        }
                    }

                    // A map is shown only when a typed export returned image bytes; otherwise only
                    // the log count and type are shown.
                    if (pngBytes == null || pngBytes.Length == 0)
                    {
                        string diagMsg = string.Format(Properties.Resources.NumberOfLogs + " {0}", logsFound);
                        string logtypeMsg = String.Format(Properties.Resources.LogType + " " + cboxLogType.Text);
                        MessageBox.Show(diagMsg, logtypeMsg, MessageBoxButton.OK, MessageBoxImage.Information);
                    }
                    else
                    {
                        DatalogMapDlg datalogMapDlg = new DatalogMapDlg(logsFound, cboxLogType.Text, pngBytes);

                        datalogMapDlg.ShowDialog();
                    }
                }
                return;
            }
            catch (CdnOfflineException)
            {
                // This and the handlers below show a warning and end the save; the file chosen may
                // already be partly written.
                MessageBox.Show(Properties.Resources.ServerOffline, Properties.Resources.DatalogSaveError, MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }   // CdnOfflineException
            catch (FormatException ex)
            {
                // Per its label, this case covers a WKID or format error raised while writing.
                MessageBox.Show(ex.Message, Properties.Resources.DatalogSaveError, MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }   // WKID Exception
            catch (FileLoadException)
            {
                // A local or remote GeoTIFF that could not be loaded while writing ends up here.
                MessageBox.Show(Properties.Resources.GeoTIFFLoadError, Properties.Resources.DatalogSaveError, MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }   // FileLoadException
            catch (Exception)
            {
                // Any other failure is reported as a file that could not be written.
                MessageBox.Show(Properties.Resources.TheFileCouldNotBeWritten, Properties.Resources.DatalogSaveError, MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }

        /// <summary>
        /// Stores the chosen log type only when it changed; SaveDatalog reads the combo directly.
        /// </summary>
        private void cboxLogType_DropDownClosed(object sender, EventArgs e)
        {
            if (Properties.Settings.Default.SelectedIndexDatalog != cboxLogType.SelectedIndex)
            {
                Properties.Settings.Default.SelectedIndexDatalog = cboxLogType.SelectedIndex;
            }
        }

        private void cboxDistance_DropDownClosed(object sender, EventArgs e)
        {
            if (Properties.Settings.Default.distanceUnits != cbox_distance.SelectedIndex)
            {
                Properties.Settings.Default.distanceUnits = cbox_distance.SelectedIndex;
                // The combo's item order must match the enum's values, since the index is cast
                // straight to it.
                DistanceUnits = (DatalogDistanceUnits)((uint)cbox_distance.SelectedIndex);
            }
        }

        private void cboxDate_DropDownClosed(object sender, EventArgs e)
        {
            if (Properties.Settings.Default.dateFormat != cbox_date.SelectedIndex)
            {
                Properties.Settings.Default.dateFormat = cbox_date.SelectedIndex;
                DateFormat = (DatalogDateFormat)((uint)cbox_date.SelectedIndex);
            }
        }

        private void cboxTime_DropDownClosed(object sender, EventArgs e)
        {
            // Item 0 means UTC, any other item means local time.
            bool timeSetting = (cbox_time.SelectedIndex == 0) ? true : false;
            if (Properties.Settings.Default.utcSelected != timeSetting)
            {
                Properties.Settings.Default.utcSelected = timeSetting;
                timeIsUTC = timeSetting;
            }
        }

        /// <summary>
        /// Stores the coordinate format and enables the WKID controls to match.
        /// </summary>
        private void cboxCrs_DropDownClosed(object sender, EventArgs e)
        {
            if (Properties.Settings.Default.coordsFormat != cbox_crs.SelectedIndex)
            {
                Properties.Settings.Default.coordsFormat = cbox_crs.SelectedIndex;
                CoordsFormat = (DatalogCoordsFormat)((uint)cbox_crs.SelectedIndex);
                // The WKID label and picker are enabled only when the WKID coordinate format is
                // selected, the picker only while the SRID table has codes.
                if (CoordsFormat == DatalogCoordsFormat.CoordsWKID)
                {
                    label_wkid_code.IsEnabled = true;
                    // Throws if wkidCodes is null.
                    btnWKID.IsEnabled = wkidCodes.Length > 0;
                }   // coordsFormat
                else
                {
                    label_wkid_code.IsEnabled = false;
                    btnWKID.IsEnabled = false;
                }   // !coordsFormat
            }
        }

        /// <summary>
        /// Checked and unchecked are kept in step: cloud mode disables the log type choice and
        /// SaveDatalog uploads all types.
        /// </summary>
        private void cboxCloudUpload_Checked(object sender, RoutedEventArgs e)
        {
            label_upload_type.IsEnabled = false;
            cboxLogType.IsEnabled = false;
            Properties.Settings.Default.saveToCloud = true;
            saveToCloud = true;
        }

        private void cboxCloudUpload_Unchecked(object sender, RoutedEventArgs e)
        {
            label_upload_type.IsEnabled = true;
            cboxLogType.IsEnabled = true;
            Properties.Settings.Default.saveToCloud = false;
            saveToCloud = false;
        }

        private void cboxHeight_DropDownClosed(object sender, EventArgs e)
        {
            if (Properties.Settings.Default.exportHeight != cbox_height.SelectedIndex)
            {
                Properties.Settings.Default.exportHeight = cbox_height.SelectedIndex;
                HeightFormat = (DatalogHeightFormat)((uint)cbox_height.SelectedIndex);
            }
        }

        private void cboxHeightOf_DropDownClosed(object sender, EventArgs e)
        {
            if (Properties.Settings.Default.exportHeightOf != cbox_height_of.SelectedIndex)
            {
                Properties.Settings.Default.exportHeightOf = cbox_height_of.SelectedIndex;
                HeightOfFormat = (DatalogHeightOfFormat)((uint)cbox_height_of.SelectedIndex);
            }
        }

        private void cboxDatum_DropDownClosed(object sender, EventArgs e)
        {
            if (Properties.Settings.Default.exportDatum != cbox_datum.SelectedIndex)
            {
                Properties.Settings.Default.exportDatum = cbox_datum.SelectedIndex;
                DatumFormat = (DatalogDatumFormat)((uint)cbox_datum.SelectedIndex);
            }
        }

        /// <summary>
        /// The source datum is only stored in settings; no property holds it here.
        /// </summary>
        private void cboxSourceDatum_DropDownClosed(object sender, EventArgs e)
        {
            if (Properties.Settings.Default.exportSourceDatum != cbox_datum2.SelectedIndex)
            {
                Properties.Settings.Default.exportSourceDatum = cbox_datum2.SelectedIndex;
            }
        }


        /// <summary>
        /// Stores the selected GeoTIFF name, which is null if nothing is selected, and refreshes
        /// the tooltip only when an item is selected.
        /// </summary>
        private void cboxGeoTiff_DropDownClosed(object sender, EventArgs e)
        {
            if (Properties.Settings.Default.SelectedItemGeoTiff != (string)cbox_geoid.SelectedItem)
            {
                Properties.Settings.Default.SelectedItemGeoTiff = (string)cbox_geoid.SelectedItem;
            }

            if (cbox_geoid.SelectedIndex >= 0)
            {
                setGeoTiffToolTip();
            }
        }

        /// <summary>
        /// Sets the tooltip for the selection in place when the combo first loads.
        /// </summary>
        private void cboxGeoTiff_Loaded(object sender, RoutedEventArgs e)
        {
            if (cbox_geoid.SelectedIndex >= 0)
                        setGeoTiffToolTip();
        }

        /// <summary>
        /// Shows the table row's BASEFILE and DESCRIPTION on two lines, wrapped at 400 pixels;
        /// geotiff_table must hold a row for the selected index.
        /// </summary>
        private void setGeoTiffToolTip()
        {
            TextBlock tb = new TextBlock();
            tb.MaxWidth = 400;
            tb.TextWrapping = TextWrapping.Wrap;

            string description = (string)geotiff_table.Rows[cbox_geoid.SelectedIndex]["BASEFILE"];
            description += "\n" + (string)geotiff_table.Rows[cbox_geoid.SelectedIndex]["DESCRIPTION"];
            
            tb.Text = description;

            ToolTip tip = new ToolTip();
            tip.Content = tb;
            cbox_geoid.ToolTip = tip;
        }

        /// <summary>
        /// Resets the advanced export settings to their first items and the remote "None" GeoTIFF,
        /// switches back to the remote geoid combo, then reloads the controls from settings through
        /// loadAdvancedOptions.
        /// </summary>
        private void ClickSetDefaultsAdv(object sender, RoutedEventArgs e)
        {
            Properties.Settings.Default.exportDatum = 0;
            Properties.Settings.Default.exportSourceDatum = 0;
            Properties.Settings.Default.exportHeightOf = 0;
            Properties.Settings.Default.exportHeight = 0;

            Properties.Settings.Default.SelectedItemGeoTiff = "None";
            cbox_geoid.SelectedIndex = 0;

            local_geo_file.IsChecked = false;
            using_remote_geo_file();

            loadAdvancedOptions();
        }

        private void cboxCurrent_DropDownClosed(object sender, EventArgs e)
        {
            if (Properties.Settings.Default.exportCurrent != cbox_current.SelectedIndex)
            {
                Properties.Settings.Default.exportCurrent = cbox_current.SelectedIndex;
                CurrentFormat = (DatalogCurrentFormat)((uint)cbox_current.SelectedIndex);
            }
        }

        private void cboxLatLong_DropDownClosed(object sender, EventArgs e)
        {
            if (Properties.Settings.Default.exportLatLong != cbox_lat_long.SelectedIndex)
            {
                Properties.Settings.Default.exportLatLong = cbox_lat_long.SelectedIndex;
                LatLongFormat = (DatalogLatLongFormat)((uint)cbox_lat_long.SelectedIndex);
            }
        }

        private void cboxAngular_DropDownClosed(object sender, EventArgs e)
        {
            if (Properties.Settings.Default.exportAngular != cbox_angular.SelectedIndex)
            {
                Properties.Settings.Default.exportAngular = cbox_angular.SelectedIndex;
                AngularFormat = (DatalogAngularFormat)((uint)cbox_angular.SelectedIndex);
            }
        }

        /// <summary>
        /// The chained assignment sets lat/long, angular and current to 0 before the controls are
        /// reloaded from settings.
        /// </summary>
        private void ClickSetDefaultsMore(object sender, RoutedEventArgs e)
        {
            Properties.Settings.Default.exportLatLong = Properties.Settings.Default.exportAngular = Properties.Settings.Default.exportCurrent = 0;

            loadExportMoreOptions();
        }


        /// <summary>
        /// The local and remote modes show one of the two geoid inputs and hide the other, and
        /// record the mode in settings.
        /// </summary>
        private void using_local_geo_file()
        {
            Properties.Settings.Default.useLocalGeoTiff = true;
            cbox_geoid.Visibility = System.Windows.Visibility.Hidden;
            spLocalGeoFile.Visibility = System.Windows.Visibility.Visible;
        }

        private void using_remote_geo_file()
        {
            Properties.Settings.Default.useLocalGeoTiff = false;
            cbox_geoid.Visibility = System.Windows.Visibility.Visible;
            spLocalGeoFile.Visibility = System.Windows.Visibility.Hidden;
        }

        /// <summary>
        /// Switches on whether the remote combo is visible, not on the checkbox state, so each
        /// click swaps to the other mode.
        /// </summary>
        private void local_geo_file_Click(object sender, RoutedEventArgs e)
        {
            if (cbox_geoid.IsVisible)
            {
                using_local_geo_file();
            }
            else
            {
                using_remote_geo_file();
            }
        }

        /// <summary>
        /// Only remembers the chosen GeoTIFF path and its folder; the file itself is not read here.
        /// </summary>
        private void btnImportLocalGeoTiff_Click(object sender, RoutedEventArgs e)
        {
            string importDir = Properties.Settings.Default.browseDirGeoTiff;

            // Open file load dialog
            Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog();

            // Default files to look for
            if (importDir != null && Directory.Exists(importDir))
            {
                dlg.InitialDirectory = importDir;
            }
            dlg.Filter = "GeoTIFF Files (*.tif;*.tiff;*.gtiff)|*.tif;*.tiff;*.gtiff";

            // After the user selects the filename:
            if (dlg.ShowDialog() == true)
            {
                // (Try to) Import
                try
                {
                    FileInfo geoTiffFile = new FileInfo(dlg.FileName);
                    importDir = geoTiffFile.DirectoryName;
                    Properties.Settings.Default.browseDirGeoTiff = importDir;
                    // Stored both in settings and in the field used during export.
                    Properties.Settings.Default.localGeoTiffFilename = localGeoTiffFilename = dlg.FileName;
                    txtbox_local_geotiff.Text = geoTiffFile.Name;
                }   // try
                catch (ArgumentException)
                {
                    MessageBox.Show(Properties.Resources.TheFileCouldNotBeRead, Properties.Resources.FileOpen, MessageBoxButton.OK, MessageBoxImage.Warning);
                }   // catch (ArgumentException)
            }
        }

        /// <summary>
        /// Opens the code picker and stores the chosen code, its index and its tooltip.
        /// </summary>
        private void btnWKID_Click(object sender, RoutedEventArgs e)
        {
            // With no saved code in the table the picker starts on its first code.
            var wkidSelection = new WkidSelectDlg(wkidCodes, Math.Max(wkidSelectedIndex, 0));

            if (wkidSelection.ShowDialog() == true)
            {
                btnWKID.Content = new TextBlock { Text = wkidSelection.theWkidItem };
                myEpsgCodeChoice = wkidSelection.theWkidItem;
                // -1 if the returned code is not in wkidCodes; the tooltip is then left as it was.
                wkidSelectedIndex = Array.IndexOf(wkidCodes, myEpsgCodeChoice);
                if (Properties.Settings.Default.SelectedItemEpsgCode != myEpsgCodeChoice)
                {
                    Properties.Settings.Default.SelectedItemEpsgCode = myEpsgCodeChoice;
                }

                if (wkidSelectedIndex >= 0)
                {
                    setEpsgToolTip();
                }
            }
        }

        /// <summary>
        /// Sets the tooltip for a restored code when the button first loads.
        /// </summary>
        private void btnWKID_Loaded(object sender, RoutedEventArgs e)
        {
            if (wkidSelectedIndex >= 0)
                setEpsgToolTip();
        }

        /// <summary>
        /// Shows the WKT text from the SRID_table row that matches the selected code, wrapped at
        /// 400 pixels.
        /// </summary>
        private void setEpsgToolTip()
        {
            TextBlock tb = new TextBlock();
            tb.MaxWidth = 400;
            tb.TextWrapping = TextWrapping.Wrap;
            tb.Text = (string)SRID_table.Rows[wkidSelectedIndex]["WKT"];
            ToolTip tip = new ToolTip { Content = tb };
            btnWKID.ToolTip = tip;
        }

        /// <summary>
        /// Stores the range mode and shows only the inputs for that mode.
        /// </summary>
        private void rbIndex_Checked(object sender, RoutedEventArgs e)
        {
            Properties.Settings.Default.rbIndex = true;
            spLogIndex.Visibility = System.Windows.Visibility.Visible;
            spLogDate.Visibility = System.Windows.Visibility.Hidden;
        }

        private void rbDate_Checked(object sender, RoutedEventArgs e)
        {
            Properties.Settings.Default.rbIndex = false;
            spLogIndex.Visibility = System.Windows.Visibility.Hidden;
            spLogDate.Visibility = System.Windows.Visibility.Visible;
        }
        /// <summary>
        /// Builds a spreadsheet cell holding value as text with the given type, e.g.
        /// ConstructCell("12.5", CellValues.Number).
        /// </summary>
        private DocumentFormat.OpenXml.Spreadsheet.Cell ConstructCell(string value, CellValues dataType)
        {
            Cell cell = new Cell();
            cell.CellValue = new CellValue(value);
            cell.DataType = new EnumValue<CellValues>(dataType);
            return cell;
        }

    } // end class
} // end namespace
