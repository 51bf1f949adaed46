/*
 * Builds the configuration tab control that holds nine settings pages and shows or hides those
 * pages by the key level passed in. The constructor creates the pages once. It fills three arrays
 * in the same index order as FormArray: tab items, header images and tooltips. UpdateCfgTabs
 * rebuilds the visible tab list on each call and tries to keep the current selection. A
 * double-click on a tab cycles that page's supervisor lock, which refreshes the header icons
 * through UpdateLockIcons. BuildConfigImage packs every writable, loaded page into one
 * ConfigImage.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace dorriFen
{
    /// <summary>
    /// Interaction logic for ConfigTabControlTab.xaml
    /// </summary>
    public partial class ConfigTabControlTab : TabBase
    {
        public HardwareTab hwTab;
        public FeaturesTab featTab;
        public FrequencyTab freqTab;
        public ProfileFreqTab profileFreqTab;
        public ProfileMenuTab profileMenuTab;
        public SplashScreenTab splashScreenTab;
        public GeographicOptionsTab geogOptionsTab;
        public CloudSettingsTab cloudSettingsTab;
        public FeatureLogTab featureLogTab;

        /// <summary>
        /// Page i here matches TabText[i], TabArray[i], ImageArray[i] and ToolTipArray[i], so the
        /// order set in createCfgTabs must be the same across all of them.
        /// </summary>
        public TabBase[] FormArray = new TabBase[NumTabs];

        const int NumTabs = 9;
        /// <summary>
        /// Created once and never rebuilt; UpdateCfgTabs only adds or removes these items from
        /// tabControl1.
        /// </summary>
        TabItem[] TabArray;
        Image[] ImageArray;
        ToolTip[] ToolTipArray;
        public string[] TabText;

        /// <summary>
        /// Highest supervisor lock value the double-click cycle reaches before it wraps to 0.
        /// </summary>
        const int maxLockCount = 2;

        public ConfigTabControlTab(int dongleLevel)
        {
            InitializeComponent();
            imageDefault = new BitmapImage(new Uri(@"pack://application:,,,/MyLocator3;component/Images/icons8-compose-32.png"));
            // Edit and write levels of 0 apply to this container page itself, not to the nine
            // child pages.
            SecurityLevelEdit = 0;
            SecurityLevelWrite = 0;

            // The pages must exist first, because UpdateCfgTabs reads FormArray and
            // profileMenuTab.
            createCfgTabs();
            UpdateCfgTabs(dongleLevel);
        }
        public void createCfgTabs()
        {
            // create individual secondary tabs
            hwTab = new HardwareTab();
            featTab = new FeaturesTab();
            geogOptionsTab = new GeographicOptionsTab();
            freqTab = new FrequencyTab();
            // freqTab must be built before this line, because the profile page is given its
            // valueOptions.
            profileFreqTab = new ProfileFreqTab(freqTab.valueOptions);
            profileMenuTab = new ProfileMenuTab();
            splashScreenTab = new SplashScreenTab();
            cloudSettingsTab = new CloudSettingsTab();
            featureLogTab = new FeatureLogTab();

            #region texts
            // populate tab arrays
            int tabIndex = 0;
            TabText = new string[NumTabs];
            TabText[tabIndex++] = Properties.Resources.Hardware;            // 0
            TabText[tabIndex++] = Properties.Resources.Features;            // 1
            TabText[tabIndex++] = Properties.Resources.FrequencyTable;      // 2
            // Index 3 is the geographic options page, so its text is Options; index 5
            // (Frequencies) is the profile frequency page.
            TabText[tabIndex++] = Properties.Resources.Options;        // 3
            TabText[tabIndex++] = Properties.Resources.MenuSettings;           // 4
            TabText[tabIndex++] = Properties.Resources.Frequencies;         // 5
            TabText[tabIndex++] = Properties.Resources.SplashScreen;        // 6
            TabText[tabIndex++] = Properties.Resources.CloudSettings;        // 7
            TabText[tabIndex++] = Properties.Resources.FeatureLogging;        // 8
            #endregion

            tabIndex = 0;
            FormArray[tabIndex++] = hwTab;                                  // 0
            FormArray[tabIndex++] = featTab;                                // 1
            FormArray[tabIndex++] = freqTab;                                // 2
            FormArray[tabIndex++] = geogOptionsTab;                    // 3
            FormArray[tabIndex++] = profileMenuTab;                         // 4
            FormArray[tabIndex++] = profileFreqTab;                         // 5
            FormArray[tabIndex++] = splashScreenTab;                        // 6
            FormArray[tabIndex++] = cloudSettingsTab;                        // 7
            FormArray[tabIndex++] = featureLogTab;                        // 8

            TabArray = new TabItem[NumTabs];
            ImageArray = new Image[NumTabs];
            ToolTipArray = new ToolTip[NumTabs];
            for (int i = 0; i < NumTabs; i++)
            {
                TabArray[i] = new TabItem();
                TabArray[i].Name = "tab" + i.ToString();
                ToolTipArray[i] = new ToolTip();
                ImageArray[i] = new Image();
                ImageArray[i].Width = ImageArray[i].Height = 32;
                TabArray[i].Header = ImageArray[i];
                FormArray[i].Visibility = Visibility.Visible;
                TabArray[i].Content = FormArray[i];
                // TabIcon(0) gives the starting icon; UpdateLockIcons later swaps it for one that
                // depends on the key level.
                ImageArray[i].Source = FormArray[i].TabIcon(0);
                ToolTipArray[i].Content = TabText[i];
                ImageArray[i].ToolTip = ToolTipArray[i];
            }
        }
        public TabBase SelectedCfgForm             // index on hi-level form array
        {
            get
            {
                TabBase ret = null;
                if (tabControl1.Items.Count > 0)
                {
                    // Maps the selected TabItem back to its page through the shared index; a null
                    // or unknown item gives -1, and the getter then returns null.
                    int cfgSelection = Array.IndexOf(TabArray, tabControl1.SelectedItem as TabItem);
                    if (cfgSelection >= 0)
                    {
                        ret = this.FormArray[cfgSelection];
                    }
                }
                return ret;
            }
            set
            {
                if (value != null)
                {
                    // Selects the page's own TabItem. If nothing ends up selected (SelectedIndex <
                    // 0), the first visible tab is chosen as a fallback.
                    int indx = Array.IndexOf(FormArray, value);
                    if (indx >= 0)
                    {
                        TabArray[indx].IsSelected = true;
                    }
                    if (tabControl1.SelectedIndex < 0)
                    {
                        tabControl1.SelectedIndex = 0;
                    }
                }
            }
        }
        public void UpdateCfgTabs(int dongleLevel)
        {
            // The current page is saved before Items.Clear, so it can be selected again after
            // filtering.
            TabBase tab2show = SelectedCfgForm;
            tabControl1.Items.Clear();
            TabBase ctb;
            // set super user access status before filtering tab list
            MainWindow mainSelf = Application.Current.MainWindow as MainWindow;
            // Superuser access needs both the startup key press recorded by the main window and a
            // key level of at least 3. It is set before secureMenu and before filtering, so both
            // see the new value.
            profileMenuTab.superuserAccessGranted = ( mainSelf.superKeyPressedAtStartup && dongleLevel >= 3);

            // show special buttons that give more security options
            profileMenuTab.secureMenu(dongleLevel);

            // filter tabs to keep, based on current security profile allowing editing
            for (int i = 0; i < NumTabs; i++)
            {
                ctb = this.FormArray[i];
                // check additional selection criteria
                bool showIt = (dongleLevel >= ctb.SecurityLevelEdit) && (dongleLevel >= ctb.SupervisorLock);
                if (showIt && ctb.IsConfigPage)
                {
                    // On config pages, cloud settings and feature logging need one more condition:
                    // an RTK variant locator or any key level above 0.
                    if ((ctb == cloudSettingsTab) || (ctb == featureLogTab))
                    {   showIt = AppManager.locatorInstance.IsRTKVariant || (dongleLevel>0);
                    }
                }
                if (showIt) tabControl1.Items.Add(this.TabArray[i]);
            }
            // hide tab control if no tabs to show
            if (tabControl1.Items.Count == 0)
            {   this.configOnDockpanel.Visibility = Visibility.Collapsed;
                this.configOffDockpanel.Visibility = Visibility.Visible;
            }
            else
            {
                this.configOnDockpanel.Visibility = Visibility.Visible;
                this.configOffDockpanel.Visibility = Visibility.Collapsed;
            }

            // With no earlier selection (tab2show null, as on the first call), the setter does
            // nothing.
            SelectedCfgForm = tab2show;
        }
        /// <summary>
        /// Same index lookup and selection fallback as SelectedCfgForm.
        /// </summary>
        private TabBase SelectedForm             // index on hi-level form array
        {
            get
            {
                TabBase ret = null;
                if (tabControl1.Items.Count > 0)
                {
                    int formSelection = Array.IndexOf(TabArray, tabControl1.SelectedItem as TabItem);
                    if (formSelection >= 0)
                    {
                        ret = this.FormArray[formSelection];
                    }
                }
                return ret;
            }
            set
            {
                if (value != null)
                {
                    int indx = Array.IndexOf(FormArray, value);
                    if (indx >= 0)
                    {
                        TabArray[indx].IsSelected = true;
                    }
                    if (tabControl1.SelectedIndex < 0)
                    {
                        tabControl1.SelectedIndex = 0;
                    }
                }
            }
        }
        private void TabControl_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // SelectionChanged is a routed event, so selection changes inside a page's own lists
            // bubble up to here. This check acts only on the tab control's own changes.
            if (Object.Equals(sender, e.OriginalSource))
            {
                if ((sender as TabControl).Items.Count > 0)
                {
                    if (SelectedCfgForm == profileFreqTab)
                    {
                        // The profile frequency list is refreshed on entry, so it shows items
                        // added on other pages.
                        profileFreqTab.Itemlist.Refresh();  // in case new items added
                    }
                }
            }
            // Marked handled in every case, so the event does not bubble further.
            e.Handled = true;
        }
        private void tabControl1_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            int dongleLevel = (Application.Current.MainWindow as MainWindow).dongleLevel;
            // SelectedCfgForm can be null when no tab is selected. The double-click setter on each
            // TabItem normally guarantees one is.
            int curLockCount = SelectedCfgForm.SupervisorLock;
            // Negative lock values are left unchanged, and a key level of 0 cannot change locks.
            if (dongleLevel > 0 && curLockCount >= 0)
            {
                curLockCount++;
                // The lock cycles 0→1→2→0 when dongleLevel ≥ 2. For dongleLevel 1 it goes 0→1,
                // then 2 exceeds the level and it wraps to 0.
                if ((curLockCount > dongleLevel) || (curLockCount > maxLockCount)) curLockCount = 0;
                SelectedCfgForm.SupervisorLock = curLockCount;
                // A lock change marks the file as changed, so it is saved with the configuration.
                AppManager.FileDirty = true;
                UpdateLockIcons(dongleLevel);
            }
        }
        /// <summary>
        /// All pages in one image for Downloader.Download(ConfigImage), which writes them in one
        /// transfer (DOWNLOAD_TARGET.AllConfig): every page that holds the locator's data, that
        /// this key may write and that the locator does not hold locked above the key, packed as
        /// MainWindow.DownloadPage packs a single page.
        /// </summary>
        public ConfigImage BuildConfigImage(int dongleLevel)
        {
            ConfigImage image = new ConfigImage();
            // Pages are packed in FormArray order; when every page is skipped, the image returned
            // is empty.
            foreach (TabBase page in FormArray)
            {
                if (!page.dataLoaded || dongleLevel < page.SecurityLevelWrite || page.IsLocatorLocked(dongleLevel))
                    continue;
                bool asPB = page.LocatorSupportsPBformat();
                page.PackData(asPB);
                // The lock status is packed on its own only for the older format; with PB format
                // PackData alone is called.
                if (!asPB)
                    page.PackLockStatus();
                image.Add(page);
            }
            return image;
        }
        public void UpdateLockIcons(int dongleLevel)
        {
            for (int i = 0; i < NumTabs; i++)
            {
                BitmapImage bmpImage = FormArray[i].TabIcon(dongleLevel);
                // A null icon leaves the header image that is already shown.
                if (bmpImage != null)
                { 
                    ImageArray[i].Source = bmpImage;
                }
            }
        }
    }
}
