/*
 * Builds a nested tab control that holds a TestCommsTab and a TestCalTab, each in its own TabItem.
 * Each header is a 32-pixel icon taken from the page's TabIcon(0), with a tooltip carrying the
 * tab's name. The constructor must run createTabs before UpdateTabs, because UpdateTabs adds the
 * TabItems that createTabs fills. TabText, FormArray, TabArray, ImageArray and ToolTipArray are
 * parallel arrays indexed 0 to NumTabs-1.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.ComponentModel.Design;

namespace dorriFen
{
    /// <summary>
    /// Interaction logic for TestTabControlTab.xaml
    /// </summary>
    
    public partial class TestTabControlTab : TabBase
    {
        TestCommsTab testCommsTab;
        TestCalTab testCalTab;

        /// <summary>
        /// Must equal the number of entries in TabText and FormArray; a larger value indexes past
        /// them in createTabs.
        /// </summary>
        private const int NumTabs = 2;
        private TabBase[] FormArray;
        private TabItem[] TabArray;
        private Image[] ImageArray;
        private ToolTip[] ToolTipArray;
        private string[] TabText;

        public TestTabControlTab()
        {
            InitializeComponent();
            imageDefault = new BitmapImage(new Uri("pack://application:,,,/MyLocator3;component/Images/icons8-anonymous-mask-32.png"));
            SecurityLevelEdit = 4;
            
            createTabs();
            UpdateTabs();
        }

        public void createTabs()
        {
            testCommsTab = new TestCommsTab();
            testCalTab = new TestCalTab(); 
            TabText = new string[] { "Test Comms", "Test Cal" };
            FormArray = new TabBase[] { testCommsTab, testCalTab };
            TabArray = new TabItem[NumTabs];
            ImageArray = new Image[NumTabs];
            ToolTipArray = new ToolTip[NumTabs];
            
            for (int i = 0; i < NumTabs; i++)
            {
                TabArray[i] = new TabItem();
                // Gives the names "tab0" and "tab1".
                TabArray[i].Name = "tab" + i.ToString();
                 
                ToolTipArray[i] = new ToolTip();
                ImageArray[i] = new Image();
                ImageArray[i].Width = ImageArray[i].Height = 32;
                 
                TabArray[i].Header = ImageArray[i];
                FormArray[i].Visibility = System.Windows.Visibility.Visible;
                TabArray[i].Content = FormArray[i];
                ImageArray[i].Source = FormArray[i].TabIcon(0); //(0) not connected icon
                ToolTipArray[i].Content = TabText[i];
                ImageArray[i].ToolTip = ToolTipArray[i];
            }
        }

        void UpdateTabs()
        {
            // Clearing first means repeated calls replace the tabs instead of adding duplicates.
            tabControl1.Items.Clear();
            for (int i = 0; i < NumTabs; i++)
            {
                tabControl1.Items.Add(TabArray[i]);
            }
        }

        private void TabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if(sender is TabControl tC) { tC.Items.Count.ToString(); }
        }

        private void tabControl1_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
        }
    }
}
