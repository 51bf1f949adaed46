/*
 * Keeps the local datum table up to date from the web. The constructor reads the installed table's
 * version. WebAppUpdateStart names the "Datum" csv document and starts the base class's check, and
 * WebUpdateAvailable runs WebDownloadFileStart. That method backs up the live file and downloads a
 * .tmp copy, and WebDownloadFileCompleted puts the new table in place only if it validates.
 */
using System;
using System.ComponentModel;
using System.IO;

namespace dorriFen
{
    public class UpdateDatum : Webupdate
    {
        public UpdateDatum()
        {
            EPSGtable.DatumSource ss = new EPSGtable.DatumSource();
            // currentVersion also names the backup copy made before each download.
            currentVersion = ss.get_file_version();
        }

        public void WebAppUpdateStart()
        {
            updateAvailable = false;
            documentName = "Datum";
            documentExt = "csv";
            WebUpdateStartChecking();
        }

        public override void WebDownloadFileStart()
        {
            // The address is MyLocatorUri + "documents/" + the record's id + "/download"; an id of
            // "42" gives ".../documents/42/download".
            string url = MyLocatorUri + "documents/";
            string documentId = (string)documentRecord["id"];
            string remoteUri = url + documentId + "/download";

            EPSGtable.DatumSource ss = new EPSGtable.DatumSource();
            filePath = ss.filePath;
            
            // Save old version.
            if (File.Exists(filePath))
            {
                try
                {
                    // The backup inserts _v and the version before the extension: with version
                    // 1.2, datum.csv is copied to datum_v1.2.csv, overwriting an earlier copy of
                    // that name. Any failure here is ignored and the download still starts.
                    FileInfo fi = new FileInfo(filePath);
                    string ext = fi.Extension;
                    string pathWithoutExtension = fi.FullName.Remove(fi.FullName.Length - ext.Length);
                    File.Copy(filePath, pathWithoutExtension + "_v" + currentVersion.ToString() + ext , true);
                }
                catch (Exception)
                {
                }
            }

            // The download goes beside the live file, which is replaced only once it validates.
            webClient.DownloadFileAsync(new Uri(remoteUri), filePath + ".tmp");
        }

        public override void WebDownloadFileCompleted(object sender, AsyncCompletedEventArgs e)
        {
            bool success = false;
            // livePath keeps the real table path across the temporary switch below.
            string livePath = filePath;
            if (e.Error == null)
            {
                // The download is validated where it landed; only a good table replaces the live one.
                filePath = filePath + ".tmp";
                success = ValidateDownloadFile();
                // Restoring filePath first makes the copy and the delete both use the live path
                // plus ".tmp".
                filePath = livePath;
                if (success)
                {
                    File.Copy(filePath + ".tmp", filePath, true);
                }
            }
            // The temporary file is removed in every case, including a failed download;
            // File.Delete does not throw when the file is absent.
            File.Delete(filePath + ".tmp");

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
        /// Ends the run: the timer stops and inProgress is cleared, with no further action.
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
