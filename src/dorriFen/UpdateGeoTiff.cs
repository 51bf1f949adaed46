/*
 * Keeps the local GeoTiff table up to date from the web. The constructor records the installed
 * table's version. WebAppUpdateStart names the "GeoTiff" csv document and starts the base class's
 * check, and WebUpdateAvailable goes straight to WebDownloadFileStart. That method keeps a
 * versioned backup and downloads to a .tmp file next to the live one, and WebDownloadFileCompleted
 * replaces the live file only when the download validates.
 */
using System;
using System.ComponentModel;
using System.IO;

namespace dorriFen
{
    public class UpdateGeoTiff : Webupdate
    {
        public UpdateGeoTiff()
        {
            EPSGtable.GeoTiffTable ss = new EPSGtable.GeoTiffTable();
            // The same version is put into the backup file name before each download.
            currentVersion = ss.get_file_version();
        }

        public void WebAppUpdateStart()
        {
            updateAvailable = false;
            documentName = "GeoTiff";
            documentExt = "csv";
            WebUpdateStartChecking();
        }

        public override void WebDownloadFileStart()
        {
            // Download address: MyLocatorUri + "documents/" + the document record's id +
            // "/download".
            string url = MyLocatorUri + "documents/";
            string documentId = (string)documentRecord["id"];
            string remoteUri = url + documentId + "/download";
            
            EPSGtable.GeoTiffTable ss = new EPSGtable.GeoTiffTable();
            filePath = ss.filePath;
            
            // Save old version.
            if (File.Exists(filePath))
            {
                try
                {
                    // For version 1.2 the file geotiff.csv is copied to geotiff_v1.2.csv,
                    // replacing any earlier copy with that name; errors are ignored so the
                    // download still starts.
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
            // The live path is kept here while filePath briefly names the temporary file.
            string livePath = filePath;
            if (e.Error == null)
            {
                // The download is validated where it landed; only a good table replaces the live one.
                filePath = filePath + ".tmp";
                success = ValidateDownloadFile();
                // With filePath restored, the copy and the delete both use the live path plus
                // ".tmp".
                filePath = livePath;
                if (success)
                {
                    File.Copy(filePath + ".tmp", filePath, true);
                }
            }
            // The temporary file is always removed; File.Delete does not throw when it is missing,
            // as after a failed download.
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
        /// Stops the timer and marks the run as no longer in progress.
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
