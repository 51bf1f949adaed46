/*
 * Lets the user pick one code string from a list box and narrow the list by typing in a filter
 * box. The constructor keeps the full array in wkidFullList and sets the starting selection. Each
 * filter edit rebuilds WkidCodes from that full array. OK or a double-click sets DialogResult and
 * copies the selected entry of the filtered array into theWkidItem.
 */
using Xceed.Wpf.Toolkit;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace dorriFen
{
    public static class Extensions
    {
        /// <summary>
        /// Uses a culture-aware, case-ignoring substring test by default. An empty value matches
        /// every text, so an empty filter shows the whole list.
        /// </summary>
        public static bool CaseInsensitiveContains(this string text, string value,
            System.StringComparison stringComparison = System.StringComparison.CurrentCultureIgnoreCase)
        {
            return text.IndexOf(value, stringComparison) >= 0;
        }
    }
    /// <summary>
    /// Interaction logic for WkidSelectDlg.xaml
    /// </summary>
    public partial class WkidSelectDlg : Window
    {
        public string theWkidItem { get; set; }
        public string[] WkidCodes { get; set; }
        string[] wkidFullList;

        public WkidSelectDlg(string[] codes, int index)
        {
            InitializeComponent();
            // collection bindings
            this.DataContext = this;

            wkidFullList = codes;
            WkidCodes = codes;
            lbWkid.SelectedItem = theWkidItem= codes[index];  // set up initial selection, by index number as code is possibe duplicated,for this case, gavp block appear coordinate, Projcetion, Geoid group
            lbWkid.SelectedIndex = index;

            lbWkid.ItemsSource = WkidCodes;
            lbWkid.Focus();                         // set focus to the list box
            lbWkid.ScrollIntoView(theWkidItem);     // bring the selection into view
        }

        private void btnDialogOk_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
            if (lbWkid.SelectedIndex >= 0)
            {
                // This indexes WkidCodes rather than wkidFullList because the list box shows the
                // filtered array. For example, with filter "43", index 0 is the first code that
                // contains "43".
                theWkidItem = WkidCodes[lbWkid.SelectedIndex];
            }
        }

        private void btnDialogCancel_Click(object sender, RoutedEventArgs e)
        {
        }

        private void lbWkid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }

        private void tbWkidFilter_TextChanged(object sender, TextChangedEventArgs e)
        {
            // The list is rebuilt from the full array on every edit, so deleting characters widens
            // it again. The list box keeps the old array until ItemsSource is set again.
            WkidCodes = wkidFullList.Where(m =>m.CaseInsensitiveContains(tbWkidFilter.Text)).ToArray();
            lbWkid.ItemsSource = WkidCodes;
        }

        private void lbWkid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // This behaves like OK. Setting DialogResult closes the window, and the handler still
            // goes on to record the selection.
            DialogResult = true;
            if (lbWkid.SelectedIndex >= 0)
            {
                theWkidItem = WkidCodes[lbWkid.SelectedIndex];
            }
        }
    }
}
