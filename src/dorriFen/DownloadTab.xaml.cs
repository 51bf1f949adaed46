/*
 * Runs a tab that loads firmware images into an attached device, starts web updates of the app and
 * the device, shows the app and device clocks, and lets the user edit the device serial and
 * display language. A file picked from disc is parsed into an LdrImage, as binary or text, and
 * handed to a Downloader background worker. The worker's completion event goes through
 * downloadFinished onto the UI thread, where finishUp restores the progress bar, cursor, buttons
 * and Busy flag and reports the outcome. Web downloads report progress through the same
 * progress-bar handler, and a one-second DispatcherTimer refreshes both clock labels.
 * browseAvailable gates the disc, clock and serial controls.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows.Navigation;
using System.Net;

namespace dorriFen
{
    /// <summary>
    /// Interaction logic for DownloadTab.xaml
    /// </summary>
    public partial class DownloadTab : TabBase
    {
        /// <summary>
        /// When false, enableButtons keeps the browse and set-time buttons disabled, and
        /// double-clicks on the serial box and the update area are ignored.
        /// </summary>
        public bool browseAvailable;

        private LdrImage BlackfinImage;
        private Downloader DownloadController;
        public UpdateApp appUpdate;
        public UpdateLdr ldrUpdate;
        /// <summary>
        /// Becomes true once a correct access code is entered; after that the extras panel stays
        /// visible and the code prompt is no longer offered.
        /// </summary>
        bool showBootloaderCheckbox;

        /// <summary>
        /// Added to the current UTC time on each timer tick to display the device's clock.
        /// </summary>
        public TimeSpan rtcDelta;
        public BitmapImage rtcImage;
        /// <summary>
        /// Counts timer ticks; on reaching 3 it resets and flips showUtc, so the app clock
        /// alternates between UTC and local time.
        /// </summary>
        private int tickTock;
        private bool showUtc;

        public DownloadTab() : base()
        {
            InitializeComponent();
            DownloadController = new Downloader();
            BlackfinImage = new LdrImage();
            ldrUpdate = new UpdateLdr();
            ldrUpdate.parent = this;
            // Both web clients feed the same handler, so whichever update is running drives the
            // main window's progress bar.
            ldrUpdate.webClient.DownloadProgressChanged += WebDownloadProgress;
            appUpdate = new UpdateApp();
            appUpdate.parent = this;
            appUpdate.webClient.DownloadProgressChanged += WebDownloadProgress;
            this.label_title_app.Content = appUpdate.appTitleStr;
            this.label_version_app.Content = appUpdate.versionStr;
            this.label_build_date_app.Content = appUpdate.buildStr;
            this.label_title.Content = appUpdate.titleStr;
            this.label_copyright.Content = appUpdate.copyrightStr;
            btnUpdate_app.Visibility = label_update_app.Visibility = System.Windows.Visibility.Hidden;
            btnUpdate_loc.Visibility = label_update_loc.Visibility = System.Windows.Visibility.Hidden;

            this.label_language.Content = dorriFen.Properties.Resources.Language + ": ";
            this.cboxLanguage.Visibility = System.Windows.Visibility.Visible;
            this.label_language.Visibility = System.Windows.Visibility.Visible;


            label_update_from_disc.Content = dorriFen.Properties.Resources.UpdateFromDisc + ": ";
            label_serial_loc.Content = dorriFen.Properties.Resources.Serial + ": ";
            btnUpdateBrowse.Content = dorriFen.Properties.Resources.Browse;



            // Completion is how the busy state ends for disc downloads; without this handler the
            // wait cursor, disabled buttons and Busy flag would stay after a transfer.
            DownloadController.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.download_RunWorkerCompleted);
            DownloadController.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.download_ProgressChanged);

            browseAvailable = false;

            imageDefault = new BitmapImage(new Uri("pack://application:,,,/MyLocator3;component/Images/icons8-Available Updates-32.png"));
            rtcImage = new BitmapImage(new Uri("pack://application:,,,/MyLocator3;component/Images/icons8-present-32.png"));
            btnUpdateRTC.ToolTip = dorriFen.Properties.Resources.SetTime;

            SecurityLevelEdit = 0;
            SecurityLevelWrite = 0;
            browseDirectory = Properties.Settings.Default.browseDirDownload;



            spExtras.Visibility = System.Windows.Visibility.Hidden;
            showBootloaderCheckbox = false;

            // Restores the saved auto-load choice; setting IsChecked here can raise the Checked
            // handler, which writes the same value back.
            cboxLoadConfig.IsChecked = Properties.Settings.Default.autoLoadConfig;
            stackpanelLoadConfig.IsEnabled = false;

            // A DispatcherTimer ticks on the UI dispatcher, so the tick handler can set labels
            // directly.
            System.Windows.Threading.DispatcherTimer dispatcherTimer = new System.Windows.Threading.DispatcherTimer();
            dispatcherTimer.Tick += dispatcherTimer_Tick;
            dispatcherTimer.Interval = new TimeSpan(0, 0, 1);
            dispatcherTimer.Start();

            tickTock = 0;
            showUtc = true;
        }

        private void dispatcherTimer_Tick(object sender, EventArgs e)
        {
            // One UTC reading serves both labels, so the app and device clocks are computed from
            // the same instant.
            System.DateTime dto = System.DateTime.UtcNow;
            string format = "d MMM yyyy HH:mm:ss";
            tickTock++;
            // Traced from the start: ticks 1 and 2 show UTC, tick 3 flips to local, ticks 4 and 5
            // stay local, and tick 6 flips back.
            if (tickTock >= 3)
            {
                tickTock = 0;
                showUtc = !showUtc;
            }
            if (showUtc)
            {
                label_app_time.Content = dorriFen.Properties.Resources.UTCTime + " " + dto.ToString(format);
            }
            else
            {
                label_app_time.Content = dorriFen.Properties.Resources.LocalTime + " " + dto.ToLocalTime().ToString(format);
            }


            if (AppManager.CallatoDeviceInstance.isDeviceAttached)
            {
                // The device clock is estimated by offsetting host UTC; with rtcDelta of -5
                // seconds and a host time of 12:00:10, the label shows 12:00:05.
                DateTime locTime = dto + rtcDelta;
                locTime.ToUniversalTime();
                label_loc_time.Content = dorriFen.Properties.Resources.UTCTime + " " + locTime.ToString(format);
            }
            else
            {
                // With no device attached, only the caption remains.
                label_loc_time.Content = dorriFen.Properties.Resources.UTCTime;
            }
        }

        public void enableButtons( bool enable)
        {
            btnUpdate_app.IsEnabled = btnUpdate_loc.IsEnabled = enable;
            // Disc browse and clock setting need both the general enable and browseAvailable; the
            // two update buttons follow enable alone.
            btnUpdateBrowse.IsEnabled = enable? browseAvailable:false;
            btnUpdateRTC.IsEnabled = enable ? browseAvailable : false;
        }

        private void download_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            // The short-circuit matters: when the worker failed, e.Result is never read, because
            // reading it while an error is set throws.
            downloadFinished(e.Error == null && (bool)e.Result);
        }

        internal void downloadFinished(bool downloaded)
        {
            // Completion may arrive off the UI thread; the call is then queued on the application
            // dispatcher and this method returns at once, so finishUp touches controls only on the
            // UI thread.
            if (!this.Dispatcher.CheckAccess())
            {
                Application.Current.Dispatcher.BeginInvoke(
                        (Action)delegate
                        {
                            finishUp(downloaded);
                        }
                    );
                return;
            }
            finishUp(downloaded);
        }

        /// <summary>
        /// Undoes what btnUpdateLoc_Click and btnFileBrowse set before a transfer: progress bar
        /// mode and value, wait cursor, disabled buttons and Busy. It then tells the user to reboot
        /// the device on success.
        /// </summary>
        private void finishUp(bool downloaded)
        {
            (Application.Current.MainWindow as MainWindow).progBar.IsIndeterminate = false;
            (Application.Current.MainWindow as MainWindow).progBar.Value = 0;
            Mouse.OverrideCursor = null;
            enableButtons(true);
            Busy = false;
            // Only a download that went through is reported complete; a failed transfer says so.
            if (!downloaded)
            {
                MessageBox.Show(dorriFen.Properties.Resources.ErrorCheckConnection, dorriFen.Properties.Resources.FileError, MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }
            MessageBox.Show(dorriFen.Properties.Resources.RebootLocator,
                        dorriFen.Properties.Resources.DownloadComplete,
                        MessageBoxButton.OK,
                        MessageBoxImage.Asterisk,
                        MessageBoxResult.OK);
        }

        private void download_ProgressChanged(object sender, System.ComponentModel.ProgressChangedEventArgs e)
        {
        }

        private void Hyperlink_RequestNavigate(object sender, System.Windows.Navigation.RequestNavigateEventArgs e)
        {
            Process.Start(new ProcessStartInfo(e.Uri.AbsoluteUri));
            e.Handled = true;
        }

        private void btnUpdateLoc_Click(object sender, RoutedEventArgs e)
        {
            (Application.Current.MainWindow as MainWindow).progBar.IsIndeterminate = true;
            // The wait cursor and disabled buttons stay until finishUp runs.
            Mouse.OverrideCursor = Cursors.Wait;
            enableButtons(false);
            ldrUpdate.WebDownloadFileStart();
        }

        private void btnUpdateApp_Click(object sender, RoutedEventArgs e)
        {
            // Unlike the device update, this starts without switching the cursor or disabling
            // buttons; progress still reaches the bar through WebDownloadProgress.
            appUpdate.WebDownloadFileStart();
        }

        private void UpdateRTC(object sender, RoutedEventArgs e)
        {
            // The device takes the time as whole seconds since the Unix epoch.
            DateTime baseTime = new DateTime(1970, 1, 1);
            DateTime now = DateTime.UtcNow;
            // Subtracting the epoch's ticks leaves elapsed ticks; dividing by TicksPerSecond then
            // truncates to whole seconds.
            DateTime nowSeconds = new DateTime(now.Ticks - baseTime.Ticks);

            uint tmptime = (uint)(nowSeconds.Ticks / TimeSpan.TicksPerSecond);

            AppManager.CallatoDeviceInstance.outputBuffer[0] = 0x00;
            byte cmdByte = 3;
            // The 32-bit count is written least significant byte first into bytes 3 to 6, so
            // 0x12345678 becomes 78 56 34 12. Byte 0 is cleared, and bytes 1 and 2 are left as
            // they are.
            AppManager.CallatoDeviceInstance.outputBuffer[cmdByte++] = (byte)(tmptime & 0xFF);
            AppManager.CallatoDeviceInstance.outputBuffer[cmdByte++] = (byte)((tmptime>>8)  & 0xFF);
            AppManager.CallatoDeviceInstance.outputBuffer[cmdByte++] = (byte)((tmptime >> 16)& 0xFF);
            AppManager.CallatoDeviceInstance.outputBuffer[cmdByte++] = (byte)((tmptime >> 24)& 0xFF);

            // The device clock is re-read only when the reply matches the expected response; on
            // any other reply nothing is shown.
            if (AppManager.CallatoDeviceInstance.HidUniversalCommand(cmdTable.command("REQ_SET_RTC"), 3000) == cmdTable.response("REQ_SET_RTC"))
            {

                ((Application.Current.MainWindow as MainWindow)).GetLocatorRTC();
            }
        }

        private void btnFileBrowse(object sender, RoutedEventArgs e)
        {
            Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog();

            // Falls back to the dialog's default folder when no folder was remembered or the
            // remembered one no longer exists.
            if ((browseDirectory != null) && (System.IO.Directory.Exists(browseDirectory)))
            {
                dlg.InitialDirectory = browseDirectory;
            }

            // Set filter for file extension and default file extension
            dlg.Filter = "Software Update Files (*.ldr)|*.ldr";

            // Display OpenFileDialog by calling ShowDialog method
            Nullable<bool> result = dlg.ShowDialog();

            // Download file, if OK
            if (result == true)
            {
                string filePath = dlg.FileName;
                System.IO.FileInfo file = new System.IO.FileInfo(filePath);

                //Check that the file is suitable for the whatever version of Locator.
                if (AppManager.locatorInstance.IsBootloader)
                {
                    MainWindow mw = (Application.Current.MainWindow as MainWindow);
                    Version testVersion = new Version(0, 16);
                    if ((mw.locatorVersion == testVersion) && (file.Length > 4096000 + 500040))
                    {
                        MessageBox.Show("File too big for this bootloader version.\nV1.6 is suitable.",
                        dorriFen.Properties.Resources.FileError,
                        MessageBoxButton.OK,
                        MessageBoxImage.Asterisk,
                        MessageBoxResult.OK);
                        return;
                    }
                }

                // The folder is remembered only after the file has passed the size check.
                browseDirectory = file.DirectoryName;
                Properties.Settings.Default.browseDirDownload = browseDirectory;
                enableButtons(false);

                (Application.Current.MainWindow as MainWindow).progBar.IsIndeterminate = true;
                Mouse.OverrideCursor = Cursors.Wait;
                // IsChecked is a bool?, so comparing it with true treats an indeterminate box as
                // unchecked.
                downloadLdr(filePath, (cboxBootloader.IsChecked == true),( cboxBinary.IsChecked == true));
            }
        }

        /// <summary>
        /// Parses the file into BlackfinImage, as binary or text, passing the device variant flag.
        /// The background download starts only when parsing succeeded.
        /// </summary>
        public void downloadLdr(string filePath, bool doBootloader, bool binaryFile)
        {
            bool go = false;
            if (binaryFile)
            {
                BinaryReader sr = new BinaryReader(new System.IO.FileStream(filePath, System.IO.FileMode.Open, System.IO.FileAccess.Read));
                go = BlackfinImage.ReadBinary(sr, AppManager.locatorInstance.IsCamVariant);
                sr.Close();

            }
            else
            {
                FileInfo file = new System.IO.FileInfo(filePath);
                StreamReader sr = file.OpenText();
                go = BlackfinImage.ReadFromStream(sr, AppManager.locatorInstance.IsCamVariant);
                sr.Close();

            }
            if (go)
            {
                // Busy is set only on this path; finishUp clears it when the worker completes.
                Busy = true;
                DownloadController.Download(BlackfinImage, doBootloader);
            }
            else
            {
                MessageBox.Show(dorriFen.Properties.Resources.FileMayBeCorrupted, dorriFen.Properties.Resources.FileError, MessageBoxButton.OK, MessageBoxImage.Asterisk, MessageBoxResult.OK);
                // Restores the UI as after a failed transfer, so the user sees the corruption
                // notice followed by the connection error from finishUp.
                downloadFinished(false);
            }
        }

        private void WebDownloadProgress(object sender, DownloadProgressChangedEventArgs e)
        {
            (Application.Current.MainWindow as MainWindow).progBar.Value = e.ProgressPercentage;
        }

        private void updateLdr_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // The access-code prompt needs browse access, a still-hidden extras panel, and Ctrl
            // held during the double-click.
            if ( browseAvailable && !showBootloaderCheckbox )
            {
                //prompt user for activation code.
                if ((Keyboard.Modifiers & ModifierKeys.Control) > 0)
                {

                    AccessCodeDlg dlg = new AccessCodeDlg();
                    Nullable<bool> result = dlg.ShowDialog();
                    if (result == true)
                    {
                        if (dlg.goodCodeEntered())
                        {
                            showBootloaderCheckbox = true;
                            spExtras.Visibility = System.Windows.Visibility.Visible;
                        }
                    }
                    }
            }
        }

        private void serialBox_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if ( browseAvailable)
            {
                // A double-click toggles between read-only display and editing, with a visible
                // border only while editing.
                if (serialBox.IsReadOnly)
                {
                    serialBox_StartEdit();
                }
                else
                {
                    serialBox_EndEdit();
                }
            }
        }

        private void serialBox_MouseLeave(object sender, MouseEventArgs e)
        {
            // Moving the mouse off the box commits any edit, the same as a second double-click.
            if (!serialBox.IsReadOnly)
            {
                serialBox_EndEdit();
            }
        }

        private void serialBox_StartEdit()
        {
            serialBox.IsReadOnly = false;
            serialBox.BorderThickness = new Thickness(1);
        }

        private void serialBox_EndEdit()
        {
            serialBox.IsReadOnly = true;
            serialBox.BorderThickness = new Thickness(0);
            MainWindow mw = Application.Current.MainWindow as MainWindow;
            // The new serial is sent only when it differs from the main window's stored value, so
            // an unchanged commit makes no device call.
            if (mw.locatorSerial != serialBox.Text)
            {
                mw.locatorSerial = serialBox.Text;
                mw.SetSerialNumber(serialBox.Text);
            }
        }

        private void cboxLanguage_DropDownClosed(object sender, EventArgs e)
        {
            // Only a changed selection is stored; the new language applies after a restart, and
            // answering Yes shuts the app down at once.
            if (Properties.Settings.Default.DisplayLanguage != cboxLanguage.SelectedIndex)
            {
                Properties.Settings.Default.DisplayLanguage = cboxLanguage.SelectedIndex;
                string msg = string.Format("MyLocator3 language has been changed.  Restart MyLocator3 for the change to take effect.")+ "\n";
                msg += string.Format(dorriFen.Properties.Resources.QuitNow);
                if (MessageBoxResult.Yes == MessageBox.Show(msg, "Attention!", MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.Yes))
                {
                    Application.Current.Shutdown();
                }
            }
        }

        private void rtc_MouseEnter(object sender, MouseEventArgs e)
        {
            // The app clock label shows only while the pointer is over the clock area.
            label_app_time.Visibility = System.Windows.Visibility.Visible;
        }
        private void rtc_MouseLeave(object sender, MouseEventArgs e)
        {
            label_app_time.Visibility = System.Windows.Visibility.Hidden;
        }

        private void cboxLoadConfig_Checked(object sender, RoutedEventArgs e)
        {
            // Each toggle writes the setting immediately, so the next start restores it in the
            // constructor.
            Properties.Settings.Default.autoLoadConfig = true;
        }

        private void cboxLoadConfig_Unchecked(object sender, RoutedEventArgs e)
        {
            Properties.Settings.Default.autoLoadConfig = false;
        }
    }
}
