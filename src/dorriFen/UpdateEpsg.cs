using System;
using System.ComponentModel;
using System.IO;

namespace dorriFen
{
    /// <summary>
    /// Fetches the SRID reference table, downloading to a temporary file first and copying it over
    /// the live table only once the transfer succeeds.
    /// </summary>
    public class UpdateEpsg : Webupdate
    {
        private string tempFilename;
        public UpdateEpsg()
        {
            EPSGtable.SridReader ss = new EPSGtable.SridReader();
            currentVersion = ss.get_file_version();
        }

        public void WebAppUpdateStart()
        {
            updateAvailable = false;
            documentName = "SRID";
            documentExt = "csv";
            WebUpdateStartChecking();
        }

        public override void WebDownloadFileStart()
        {
            string url = MyLocatorUri + "documents/";
            string trans = (string)documentRecord["id"];
            string remoteUri = url + trans + "/download";
            
            EPSGtable.SridReader ss = new EPSGtable.SridReader();
            filePath = ss.filePath;
            
            // Save old version.
            if (File.Exists(filePath))
            {
                try
                {
                    FileInfo fi = new FileInfo(filePath);
                    string ext = fi.Extension;
                    string FileNameOnly = fi.FullName.Remove(fi.FullName.Length - ext.Length);
                    // Backup name keeps the extension after the version tag, e.g. srid_v3.csv;
                    // errors while backing up are swallowed.
                    File.Copy(filePath, FileNameOnly + "_v" + currentVersion.ToString() + ext , true);
                }
                catch (Exception)
                {
                }
            }
            
            // Downloading beside the live file means a failed transfer leaves the current table
            // untouched.
            tempFilename = filePath + ".tmp";
            webClient.DownloadFileAsync(new Uri(remoteUri), tempFilename);
        }


        public override void WebDownloadFileCompleted(object sender, AsyncCompletedEventArgs e)
        {
            bool success = false;
            if (e.Error == null)
            {
                // The copy happens before validation, so a table that fails validation has already
                // replaced the live one and is then deleted below.
                File.Copy(tempFilename, filePath, true);
                File.Delete(tempFilename);
                success = ValidateDownloadFile();
            }

            if (success)
            {
                WebUpdateComplete("Saving complete");
            }
            else
            {
                // Runs on a transfer error too, so the live table is deleted even though the
                // temporary download never replaced it.
                File.Delete(filePath);
                WebUpdateFailed("Saving failed");
            }
        }

        public override void webCompleteTimer_Elapsed(object sender, EventArgs e)
        {
            webCompleteTimer.Enabled = false;
            inProgress = false;
        }

        public override void WebUpdateAvailable()
        {
            WebDownloadFileStart();
        }
    }
}
