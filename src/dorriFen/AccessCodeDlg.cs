using System.Windows;
using System.Windows.Controls;

namespace dorriFen
{
    /// <summary>
    /// Interaction logic for the Access Code window 
    /// </summary>
    public partial class AccessCodeDlg : Window
    {
        // The exepected access code
        private const string accessCode = "10661966";

        /// <summary>
        /// Construct the dialog window and set focus to the access code password
        /// box so the user can enter the access code
        /// </summary>
        public AccessCodeDlg()
        {
            // The password box must exist before Focus() can be called on it, so
            // InitializeComponent has to run first.
            InitializeComponent();
            // Set focus on the password box.
            accessCodeBox.Focus();
        }

        /// <summary>
        /// Only closes the dialog with a true result. The code is checked afterwards by the caller
        /// through goodCodeEntered().
        /// </summary>
        private void btnDialogOk_Click(object sender, RoutedEventArgs e)
        {
            // Assigning DialogResult closes a window opened with ShowDialog and makes ShowDialog
            // return true.
            DialogResult = true;
        }

        /// <summary>
        /// Determine if the correct access code was entered 
        /// NOTE: does not call up the relevant test menu (driven by caller)
        /// </summary>
        /// <returns>true is correct access code was entered</returns>
        public bool goodCodeEntered()
        {
            // return info re whether the correct (hard-coded) access code was entered 
            return (accessCodeBox.Password == accessCode);
        }
    }
}
