using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using ApplicationLogger;
using USBLibrary;
using usbGenericHidCommunications;

namespace dorriFen
{
    /// <summary>
    /// The main window: holds the program's tabs and the progress bar, follows the locator and the
    /// transmitter as they arrive and leave, and shows the unsaved state in its title.
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>Security key level; no code detects a dongle, so it stays 0.</summary>
        public int dongleLevel = 0;

        /// <summary>True when the super key (Shift) was held as the program started.</summary>
        public bool superKeyPressedAtStartup;

        /// <summary>The display language, applied to this thread at start.</summary>
        public Language languages;

        /// <summary>The bootloader of the attached transmitter, or null.</summary>
        public HIDBootloader txBootloader;

        /// <summary>Firmware version of the attached locator; null when unknown.</summary>
        public Version locatorVersion;

        /// <summary>Serial number of the attached locator.</summary>
        public string locatorSerial;

        /// <summary>Locator clock less the PC's UTC clock, read by GetLocatorRTC.</summary>
        public TimeSpan rtcDelta;

        /// <summary>While true the tabs are disabled and the wait cursor shows.</summary>
        public bool PanelLoading
        {
            get { return !mainTabControl.IsEnabled; }
            set
            {
                mainTabControl.IsEnabled = !value;
                Cursor = value ? Cursors.Wait : null;
            }
        }

        private readonly string baseTitle;

        /// <summary>The download and update tab, the transmitter tab and the test tab.</summary>
        public DownloadTab dlTab;
        public TransmitterTab txTab;
        private TestTabControlTab testTab;
        /// <summary>The configuration tab: its pages are read from each locator that arrives.</summary>
        public ConfigTabControlTab configTab;

        public MainWindow()
        {
            superKeyPressedAtStartup = Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift);
            languages = new Language();
            InitializeComponent();
            baseTitle = Title;
            dlTab = new DownloadTab();
            txTab = new TransmitterTab();
            testTab = new TestTabControlTab();
            configTab = new ConfigTabControlTab(dongleLevel);
            AddTab(configTab, "Configuration");
            AddTab(new DataLogTab(), "Datalog");
            AddTab(dlTab, Properties.Resources.UpdateFromDisc);
            AddTab(txTab, Properties.Resources.TxControl);
            AddTab(testTab, Properties.Resources.Diagnostics);
            AppLogger.SetConfiguration(true, null, false);
            dlTab.cboxLanguage.ItemsSource = languages.languageChoice;
            dlTab.cboxLanguage.SelectedIndex = AppManager.langIndex;
            AppManager.FileDirty = false;
        }

        /// <summary>Shows a tab when this key's level is high enough to use it.</summary>
        private void AddTab(TabBase tab, string title)
        {
            if (dongleLevel < tab.SecurityLevelEdit)
                return;
            StackPanel header = new StackPanel { Orientation = Orientation.Horizontal };
            header.Children.Add(new Image { Source = tab.TabIcon(dongleLevel), Width = 24, Height = 24 });
            header.Children.Add(new TextBlock { Text = title, Margin = new Thickness(4, 0, 0, 0), VerticalAlignment = VerticalAlignment.Center });
            mainTabControl.Items.Add(new TabItem { Header = header, Content = tab });
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            dlTab.appUpdate.WebAppUpdateStart();
            DispatcherTimer screenTimer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(1) };
            screenTimer.Tick += (s, a) => UpdateScreenState();
            screenTimer.Start();
            AppManager.CallatoDeviceInstance.usbEvent += (s, a) => Dispatcher.Invoke(LocatorUsbEvent);
            AppManager.TxDeviceInstance.usbEvent += (s, a) => Dispatcher.Invoke(TransmitterUsbEvent);
            TransmitterUsbEvent();
            AppManager.CallatoDeviceInstance.findTargetDevice();
            AppManager.TxDeviceInstance.findTargetDevice();
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            Properties.Settings.Default.Save();
        }

        /// <summary>Shows the update buttons when the update checks have found something, and the server state.</summary>
        private void UpdateScreenState()
        {
            dlTab.btnUpdate_loc.Visibility = dlTab.label_update_loc.Visibility = dlTab.ldrUpdate.updateAvailable && !dlTab.IsBusy ? Visibility.Visible : Visibility.Hidden;
            dlTab.label_update_loc.Content = Properties.Resources.NewVersion + ": " + dlTab.ldrUpdate.versionDescription;
            dlTab.btnUpdate_app.Visibility = dlTab.label_update_app.Visibility = dlTab.appUpdate.updateAvailable ? Visibility.Visible : Visibility.Hidden;
            dlTab.label_update_app.Content = Properties.Resources.NewVersion + ": " + dlTab.appUpdate.versionDescription;
            dlTab.label_server.Content = dlTab.appUpdate.serverOnline ? Properties.Resources.ServerOnline : Properties.Resources.ServerOffline;
        }

        private void Settings_Click(object sender, RoutedEventArgs e)
        {
            SettingsDlg dlg = new SettingsDlg(dongleLevel, locatorSerial) { Owner = this };
            if (dlg.ShowDialog() == true && dlg.Serial != (locatorSerial ?? "") && AppManager.CallatoDeviceInstance.isDeviceAttached)
            {
                locatorSerial = dlg.Serial;
                dlTab.serialBox.Text = locatorSerial;
                SetSerialNumber(locatorSerial);
            }
        }

        private void WriteAllPages_Click(object sender, RoutedEventArgs e)
        {
            if (AppManager.locatorInstance.IsConfigurable)
                DownloadAllPages();
        }

        private void UpdateUbx_Click(object sender, RoutedEventArgs e)
        {
            new UpdateUbxDlg { Owner = this }.ShowDialog();
        }

        private void Information_Click(object sender, RoutedEventArgs e)
        {
            new Information2Dlg { Owner = this }.ShowDialog();
        }

        /// <summary>Shows the unsaved state: the title carries a '*' while changes are unsaved.</summary>
        public void FileDirtyChanged()
        {
            Title = AppManager.FileDirty ? baseTitle + " *" : baseTitle;
        }

        #region USB
        /// <summary>
        /// A locator arrived or left. On arrival the locator object is connected, then its
        /// version, serial number, variant, protobuf support and clock are read.
        /// </summary>
        private void LocatorUsbEvent()
        {
            usbCallatoDevice device = AppManager.CallatoDeviceInstance;
            if (device.isDeviceAttached)
            {
                AppManager.locatorInstance.Connect((ProductID)device.productId);
                AppLogger.LogInfo("Locator attached: " + device.devicePath);
                GetLocatorVersion();
                AppManager.locatorInstance.Variant = LocatorVariant.Unknown;
                AppManager.protocolBufferConfig.SetLocatorPBstatus(0);
                if (device.HidUniversalCommand(cmdTable.command("REQ_READ_SERIALNO"), 3000) == cmdTable.response("REQ_READ_SERIALNO"))
                    locatorSerial = ReplyText();
                if (device.HidUniversalCommand(cmdTable.command("REQ_READ_VARIANT_TYPE"), 3000) == cmdTable.response("REQ_READ_VARIANT_TYPE"))
                    AppManager.locatorInstance.Variant = (LocatorVariant)device.inputBuffer[3];
                if (device.HidUniversalCommand(cmdTable.command("REQ_GET_CFG_PB_STATUS"), 3000) == cmdTable.response("REQ_GET_CFG_PB_STATUS"))
                    AppManager.protocolBufferConfig.SetLocatorPBstatus(BitConverter.ToUInt32(device.inputBuffer, 3));
                GetLocatorRTC();
                statusText.Text = AppManager.locatorInstance.VariantName + "  " + locatorSerial + "  " + locatorVersion;
                dlTab.browseAvailable = true;
                dlTab.label_title_variant.Content = AppManager.locatorInstance.VariantName;
                dlTab.label_version_loc.Content = Properties.Resources.Version + " " + locatorVersion;
                dlTab.serialBox.Text = locatorSerial;
                dlTab.stackpanelLoadConfig.IsEnabled = AppManager.locatorInstance.IsConfigurable;
                dlTab.enableButtons(true);
                dlTab.ldrUpdate.WebLdrUpdateStart();
                if (Properties.Settings.Default.autoLoadConfig)
                    UploadConfigPages();
            }
            else
            {
                AppManager.locatorInstance.Disconnect();
                AppLogger.LogInfo("Locator removed");
                locatorVersion = null;
                locatorSerial = null;
                statusText.Text = Properties.Resources.NotAttached;
                dlTab.browseAvailable = false;
                dlTab.label_title_variant.Content = dlTab.label_version_loc.Content = dlTab.serialBox.Text = null;
                dlTab.ldrUpdate.updateAvailable = false;
                dlTab.enableButtons(true);
            }
        }

        /// <summary>The NUL-terminated ASCII text of the last reply, from byte 3.</summary>
        private static string ReplyText()
        {
            byte[] reply = AppManager.CallatoDeviceInstance.inputBuffer;
            return Encoding.ASCII.GetString(reply, 3, reply.Length - 3).Split('\0')[0];
        }

        /// <summary>Reads the locator's firmware version into locatorVersion (null when it can't be read).</summary>
        public void GetLocatorVersion()
        {
            Version version = null;
            if (AppManager.CallatoDeviceInstance.HidUniversalCommand(cmdTable.command("REQ_SOFTWARE_VER"), 3000) == cmdTable.response("REQ_SOFTWARE_VER"))
                Version.TryParse(ReplyText(), out version);
            locatorVersion = version;
        }

        /// <summary>Reads the locator's clock (Unix seconds, bytes 3 to 6) into rtcDelta.</summary>
        public void GetLocatorRTC()
        {
            if (AppManager.CallatoDeviceInstance.HidUniversalCommand(cmdTable.command("REQ_GET_RTC"), 3000) == cmdTable.response("REQ_GET_RTC"))
            {
                DateTime locatorTime = new DateTime(1970, 1, 1).AddSeconds(BitConverter.ToUInt32(AppManager.CallatoDeviceInstance.inputBuffer, 3));
                rtcDelta = locatorTime - DateTime.UtcNow;
                dlTab.rtcDelta = rtcDelta;
            }
        }

        /// <summary>Writes a new serial number (ASCII, NUL-terminated, from byte 3) to the locator.</summary>
        public void SetSerialNumber(string serial)
        {
            byte[] output = AppManager.CallatoDeviceInstance.outputBuffer;
            Array.Clear(output, 3, output.Length - 3);
            byte[] text = Encoding.ASCII.GetBytes(serial);
            Array.Copy(text, 0, output, 3, Math.Min(text.Length, output.Length - 4));
            if (AppManager.CallatoDeviceInstance.HidUniversalCommand(cmdTable.command("REQ_WRITE_SERIALNO"), 3000) == cmdTable.response("REQ_WRITE_SERIALNO"))
                MessageBox.Show(Properties.Resources.SerialNumberUpdated, Properties.Resources.Serial);
            else
                MessageBox.Show(Properties.Resources.ErrorCheckConnection, Properties.Resources.Serial);
        }

        /// <summary>
        /// Writes one configuration page to the locator, unless the locator holds that page under
        /// a supervisor lock above this key's level.
        /// </summary>
        public void DownloadPage(TabBase page)
        {
            if (page.IsLocatorLocked(dongleLevel))
            {
                MessageBox.Show("This page is locked on the locator.", page.DownloadTarget.ToString());
                return;
            }
            bool asPB = page.LocatorSupportsPBformat();
            page.PackData(asPB);
            if (!asPB)
                page.PackLockStatus();
            Downloader downloader = StartTransfer(page.dataArray.Length, null);
            downloader.Download(page.dataArray, page.DownloadTarget);
        }

        /// <summary>
        /// Reads one configuration page from the locator into the page's dataArray and unpacks
        /// it; a page the locator has never been configured with is cleared instead.
        /// </summary>
        /// <param name="then">Runs once the page is read or the read has failed.</param>
        public void UploadPage(TabBase page, Action then = null)
        {
            if (!page.LocatorPageIsConfigured())
            {
                page.ClearPage();
                page.dataLoaded = true;
                then?.Invoke();
                return;
            }
            Downloader downloader = StartTransfer(page.dataArray.Length, () =>
            {
                if (!page.LocatorSupportsPBformat())
                    page.UnpackLockStatus();
                page.UnpackData();
                page.dataLoaded = true;
            });
            if (then != null)
                downloader.RunWorkerCompleted += (s, e) => then();
            page.ClearData();
            downloader.Upload(page.dataArray, page.DownloadTarget);
        }

        /// <summary>
        /// Writes every configuration page in one transfer: the ConfigImage of the configuration
        /// tab (DOWNLOAD_TARGET.AllConfig).
        /// </summary>
        public void DownloadAllPages()
        {
            ConfigImage image = configTab.BuildConfigImage(dongleLevel);
            if (image.Length > 0)
                StartTransfer(image.Length, null).Download(image);
        }

        /// <summary>A Downloader that shows its progress (of total bytes) on progBar and reports its end.</summary>
        private Downloader StartTransfer(int total, Action done)
        {
            Downloader downloader = new Downloader();
            PanelLoading = true;
            downloader.ProgressChanged += (s, e) =>
            {
                if (e.UserState is int bytes)
                    progBar.Value = Math.Min(100, bytes * 100 / total);
                else
                    statusText.Text = e.UserState as string;
            };
            downloader.RunWorkerCompleted += (s, e) =>
            {
                PanelLoading = false;
                progBar.Value = 0;
                bool ok = e.Error == null && (bool)e.Result;
                statusText.Text = ok ? Properties.Resources.DownloadComplete : Properties.Resources.ErrorCheckConnection;
                if (ok)
                    done?.Invoke();
            };
            return downloader;
        }

        /// <summary>
        /// Reads the configuration pages from the locator one after another, since they share one
        /// HID device and a Downloader takes one transfer at a time; then shows the pages that this
        /// key and the locator's variant allow. The pages then hold what the locator holds, so
        /// nothing is left unsaved.
        /// </summary>
        private void UploadConfigPages()
        {
            if (!AppManager.locatorInstance.IsConfigurable)
                return;
            IEnumerator<TabBase> pages = ((IEnumerable<TabBase>)configTab.FormArray).GetEnumerator();
            Action next = null;
            next = () =>
            {
                if (AppManager.CallatoDeviceInstance.isDeviceAttached && pages.MoveNext())
                {
                    UploadPage(pages.Current, next);
                    return;
                }
                configTab.UpdateCfgTabs(dongleLevel);
                configTab.UpdateLockIcons(dongleLevel);
                AppManager.FileDirty = false;
            };
            next();
        }

        /// <summary>A transmitter arrived or left: build its bootloader, start its query and give it to the transmitter tab.</summary>
        private void TransmitterUsbEvent()
        {
            if (AppManager.TxDeviceInstance.isDeviceAttached)
            {
                txBootloader = new HIDBootloader(AppManager.TxDeviceInstance.devicePath);
                txBootloader.DeviceAttached();
                txTab._hidboot = txBootloader;
                txTab.transmitterOnDockpanel.Visibility = txTab.lblTxSerial.Visibility = Visibility.Visible;
                txTab.transmitterOffDockpanel.Visibility = Visibility.Collapsed;
            }
            else
            {
                txBootloader?.DeviceRemoved();
                txBootloader = null;
                txTab._hidboot = null;
                txTab.transmitterOnDockpanel.Visibility = txTab.lblTxSerial.Visibility = Visibility.Collapsed;
                txTab.transmitterOffDockpanel.Visibility = Visibility.Visible;
            }
        }
        #endregion
    }
}
