/*
 * Shows a window where the user edits seven cloud and caster settings, then hands the edited
 * values back to the caller. The caller passes in a CloudSettingsStructure, and the constructor
 * copies each field into its matching text box. When OK is clicked, the handler writes each box's
 * text back into the dialog's own copy. The caller should read the properties after ShowDialog
 * returns true, because until then they give back only the values that were passed in.
 */
using System.Windows;
using System.Windows.Controls;

namespace dorriFen
{
    /// <summary>
    /// This is a value type, so passing it in or assigning it copies every field, and the caller's
    /// variable never sees the dialog's edits directly.
    /// </summary>
    public struct CloudSettingsStructure
    {
        public string emailAddress;
        public string locatorName;
        public string apn;
        public string casterAddress;
        public string casterPort;
        public string casterUsername;
        public string casterPassword;

        public CloudSettingsStructure(string email, string name, string apn, string casterAddr,
            string casterPort, string username, string password)
        {
            this.emailAddress = email;
            this.locatorName = name;
            this.apn = apn;
            this.casterAddress = casterAddr;
            this.casterPort = casterPort;
            this.casterUsername = username;
            this.casterPassword = password;
        }
    }

    /// <summary>
    /// Interaction logic for cloudsettings.xaml
    /// </summary>
    public partial class CloudSettingsDlg : Window
    {
        /// <summary>
        /// This is the dialog's private copy of the settings. Only the OK handler changes it, so
        /// closing any other way leaves it exactly as it was passed in.
        /// </summary>
        CloudSettingsStructure dlgSettings;

        public CloudSettingsDlg(CloudSettingsStructure settings)
        {
            InitializeComponent();

            this.dlgSettings = settings;
            this.txtEmail.Text = this.dlgSettings.emailAddress;
            this.txtName.Text = this.dlgSettings.locatorName;
            this.txtApn.Text = this.dlgSettings.apn;
            this.txtCasterAddr.Text = this.dlgSettings.casterAddress;
            this.numCasterPort.Text = this.dlgSettings.casterPort;
            this.txtUsername.Text = this.dlgSettings.casterUsername;
            this.txtPassword.Text = this.dlgSettings.casterPassword;
        }

        public string EmailAddress
        {
            get { return dlgSettings.emailAddress; }
        }

        public string LocatorName
        {
            get { return dlgSettings.locatorName; }
        }

        public string AccessPointName
        {
            get { return dlgSettings.apn; }
        }

        public string NtripCasterAddress
        {
            get { return dlgSettings.casterAddress; }
        }

        public string NtripCasterPort
        {
            get { return dlgSettings.casterPort; }
        }

        public string NtripCasterUsername
        {
            get { return dlgSettings.casterUsername; }
        }

        public string NtripCasterPassword
        {
            get { return dlgSettings.casterPassword; }
        }

        /// <summary>
        /// The port is copied as raw text, so nothing here checks that it is numeric or in range.
        /// </summary>
        private void btnDialogOk_Click(object sender, RoutedEventArgs e)
        {
            this.dlgSettings.emailAddress = this.txtEmail.Text;
            this.dlgSettings.locatorName = this.txtName.Text;
            this.dlgSettings.apn = this.txtApn.Text;
            this.dlgSettings.casterAddress = this.txtCasterAddr.Text;
            this.dlgSettings.casterPort = this.numCasterPort.Text;
            this.dlgSettings.casterUsername = this.txtUsername.Text;
            this.dlgSettings.casterPassword = this.txtPassword.Text;
            // Setting DialogResult to true closes a window shown with ShowDialog, and that call
            // then returns true.
            this.DialogResult = true;
        }
    }
}
