/*
 * Checks for and downloads an application setup archive through the inherited web-update
 * machinery, then offers to quit the application. The constructor reads assembly attributes and
 * resources into display strings and restores the last save folder from user settings.
 * WebAppUpdateStart sets the document name and extension, then starts the base check.
 * WebDownloadFileStart asks for a save path, disables the parent tab's buttons and starts an
 * asynchronous download. WebDownloadFileCompleted validates the file, re-enables the buttons, and
 * either offers shutdown or deletes the file.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Windows;

namespace dorriFen {
    public class UpdateApp : Webupdate {
        /// <summary>
        /// Display strings built once in the constructor; the titles combine the company and
        /// product attributes with resource text.
        /// </summary>
        public string titleStr;
        public string copyrightStr;
        public string versionStr;
        public string buildStr;
        public string appTitleStr;
        /// <summary>
        /// Last folder the user saved to, seeded from user settings; null leaves the save dialog at
        /// its default folder.
        /// </summary>
        private String browseDirectory;

        /// <summary>
        /// Owning tab; it must be assigned before a download starts, because both download handlers
        /// call its enableButtons.
        /// </summary>
        public DownloadTab parent;

        public UpdateApp() : base() {
            //get the version
            Assembly assembly = Assembly.GetExecutingAssembly();

            //extract info from the assembly
            AssemblyCompanyAttribute companyAttribute = (AssemblyCompanyAttribute)assembly.GetCustomAttributes(typeof(AssemblyCompanyAttribute), false)[0];
            string company = companyAttribute.Company;

            AssemblyProductAttribute productAttribute = (AssemblyProductAttribute)assembly.GetCustomAttributes(typeof(AssemblyProductAttribute), false)[0];
            string product = productAttribute.Product;

            AssemblyCopyrightAttribute copyrightAttribute = (AssemblyCopyrightAttribute)assembly.GetCustomAttributes(typeof(AssemblyCopyrightAttribute), false)[0];
            string copyright = copyrightAttribute.Copyright;

            Version av = assembly.GetName().Version;
            Version av2 = new Version(av.Major, av.Minor);
            currentVersion = av2;
            
            DateTime dtb;         
            // After trimming, the build date resource must match dd/MM/yyyy exactly; any other
            // text falls back to a fixed default date.
            if(!DateTime.TryParseExact(Properties.Resources.BuildDate.Trim(), "dd/MM/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out dtb)) {
                dtb = new DateTime(2021, 01, 01);
            }

            titleStr = company + " " + product;
            copyrightStr = copyright;
            appTitleStr = product + " " + Properties.Resources.Application;
            versionStr = Properties.Resources.Version + " " + av2;
            // Formatted as day without a leading zero, abbreviated month name and four-digit year.
            buildStr = Properties.Resources.Released + " " + dtb.ToString("d MMM yyyy");

            browseDirectory = Properties.Settings.Default.browseDirUpdateApp;
        }

        public void WebAppUpdateStart() {
            // The previous result is cleared and the target document set before
            // WebUpdateStartChecking runs.
            updateAvailable = false;
            documentName = "MyLocator3-Setup";
            documentExt = "zip";
            WebUpdateStartChecking();
        }

        public override void WebDownloadFileStart() {
            // documentRecord must already hold a record here, since its download-name and id
            // entries are read and cast to strings.
            String tmpName = (String)documentRecord["download-name"];

            var fileDialog = new Microsoft.Win32.SaveFileDialog();

            if(browseDirectory != null) {
                fileDialog.InitialDirectory = browseDirectory;
            }
            fileDialog.FileName = tmpName;

            bool? result = fileDialog.ShowDialog();
            // A cancelled dialog gives false or null, so nothing is downloaded and the buttons are
            // left unchanged.
            if(result == true) {
                //save directory name 
                FileInfo savedFile = new FileInfo(fileDialog.FileName);
                browseDirectory = savedFile.DirectoryName;
                // Only the in-memory setting is updated here; this class never calls Save.
                Properties.Settings.Default.browseDirUpdateApp = browseDirectory;

                // Buttons stay disabled until the download ends.
                parent.enableButtons(false);

                filePath = fileDialog.FileName;

                //download the file
                String url = MyLocatorUri + "documents/";
                String id = (String)documentRecord["id"];
                url = url + id + "/download";

                // Returns at once; the file is written in the background to filePath.
                webClient.DownloadFileAsync(new Uri(url), filePath);
            }
        }

        /* Show the MessageBox - and if Yes clicked, quit the application*/
        public override void WebDownloadFileCompleted(object sender, AsyncCompletedEventArgs e) {            
            // A transport error skips validation, so fileOK stays false and the failure branch
            // runs.
            bool fileOK = false;
            if(e.Error == null) {
                fileOK = ValidateDownloadFile();
            }

            if(fileOK) {
                WebUpdateComplete("Saving complete");
                parent.enableButtons(true);
                string messageBoxText = string.Format(Properties.Resources.QuitApplication) + "\n" +
                      string.Format(Properties.Resources.QuitNow);                
                // Yes is the default button, and choosing it shuts down the whole application.
                if(MessageBoxResult.Yes == MessageBox.Show(messageBoxText, Properties.Resources.DownloadComplete, MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.Yes)) {
                    Application.Current.Shutdown();
                }
            } else {
                // The downloaded file is removed before the failure is reported.
                File.Delete(filePath);
                WebUpdateFailed("Saving failed");
                parent.enableButtons(true);
            }
        }

        public override void webCompleteTimer_Elapsed(object sender, System.EventArgs e) {
            // Disabling the timer makes this handler run once per operation and marks it as no
            // longer in progress.
            webCompleteTimer.Enabled = false;
            inProgress = false;
        }

    }
}
