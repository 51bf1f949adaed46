/*
 * Keeps the local SRID table up to date from the web. The constructor takes the installed table's
 * version. WebAppUpdateStart names the "SRID" csv document and starts the base class's check, and
 * WebUpdateAvailable starts the download. The download goes to a temporary file named in
 * tempFilename, and the completion handler copies it over the live table only after it validates.
 */
using System;
using System.ComponentModel;
using System.IO;

namespace dorriFen
{
    public class UpdateEpsg : Webupdate
    {
        /// <summary>
        /// Set in WebDownloadFileStart, so WebDownloadFileCompleted relies on that method having
        /// run first in the same update.
        /// </summary>
        private string tempFilename;
        public UpdateEpsg()
        {
            EPSGtable.SridReader ss = new EPSGtable.SridReader();
            // currentVersion also names the backup copy made before each download.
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
            // The address is MyLocatorUri + "documents/" + the record's id + "/download".
            string url = MyLocatorUri + "documents/";
            string documentId = (string)documentRecord["id"];
            string remoteUri = url + documentId + "/download";
            
            EPSGtable.SridReader ss = new EPSGtable.SridReader();
            filePath = ss.filePath;
            
            // Save old version.
            if (File.Exists(filePath))
            {
                try
                {
                    // With version 1.2, srid.csv is backed up as srid_v1.2.csv, overwriting an
                    // older copy of that name; any error is swallowed and the download goes ahead.
                    FileInfo fi = new FileInfo(filePath);
                    string ext = fi.Extension;
                    string pathWithoutExtension = fi.FullName.Remove(fi.FullName.Length - ext.Length);
                    File.Copy(filePath, pathWithoutExtension + "_v" + currentVersion.ToString() + ext , true);
                }
                catch (Exception)
                {
                }
            }
            
            tempFilename = filePath + ".tmp";
            // The live table stays in use until the downloaded copy has validated.
            webClient.DownloadFileAsync(new Uri(remoteUri), tempFilename);
        }


        public override void WebDownloadFileCompleted(object sender, AsyncCompletedEventArgs e)
        {
            bool success = false;
            // The live path is saved so filePath can point at the temporary file just for
            // ValidateDownloadFile and then be put back.
            string livePath = filePath;
            if (e.Error == null)
            {
                // The download is validated where it landed; only a good table replaces the live one.
                filePath = tempFilename;
                success = ValidateDownloadFile();
                filePath = livePath;
                if (success)
                {
                    // Overwrites the live table only after validation succeeded.
                    File.Copy(tempFilename, filePath, true);
                }
            }
            // Removed whether the download or the validation failed or succeeded.
            File.Delete(tempFilename);

            if (success)
            {
                WebUpdateComplete("Saving complete");
            }
            else
            {
                WebUpdateFailed("Saving failed");
            }
        }

        /// <summary>
        /// Stops the timer and clears inProgress; nothing else follows.
        /// </summary>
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
