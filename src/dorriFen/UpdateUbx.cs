/*
 * Checks the update server for a UBX.bin document newer than the given version and downloads it
 * into the library folder. It verifies the file's size and MD5, then passes its path to the owning
 * dialog; the dialog is also told whether an update exists. `parent` must be set before
 * WebAppUpdateStart, because every callback uses it.
 */
using System;
using System.ComponentModel;
using System.IO;

namespace dorriFen
{
    /// <summary>
    /// Checks for and fetches the GNSS module's firmware, and hands the file to the update dialog,
    /// which writes it to the module.
    /// </summary>
    public class UpdateUbx : Webupdate
    {
        public UpdateUbxDlg parent;

        public void WebAppUpdateStart(Version version)
        {
            // Cleared first, so that the timer handler reports "not available" unless this check
            // finds a newer version.
            updateAvailable = false;
            documentName = "UBX";
            documentExt = "bin";
            currentVersion = version;
            WebUpdateStartChecking();
        }

        public override void WebUpdateAvailable()
        {
            parent.updateAvailable(true);
        }

        public override void WebDownloadFileStart()
        {
            // GetFileName keeps only the last part of the server's download-name.
            filePath = Path.Combine(LibraryFolder(), Path.GetFileName((string)documentRecord["download-name"]));
            webClient.DownloadFileAsync(new Uri(DownloadUri(documentRecord)), filePath);
        }

        public override void WebDownloadFileCompleted(object sender, AsyncCompletedEventArgs e)
        {
            // A transfer error or a size/MD5 mismatch deletes the file and clears updateAvailable.
            if (e.Error == null && ValidateDownloadFile())
            {
                WebUpdateComplete("Saving complete");
                parent.downloadUbx(filePath);
            }
            else
            {
                File.Delete(filePath);
                WebUpdateFailed("Saving failed");
            }
        }

        public override void webCompleteTimer_Elapsed(object sender, EventArgs e)
        {
            base.webCompleteTimer_Elapsed(sender, e);
            // False after a check that found nothing or after any failure.
            if (!updateAvailable)
                parent.updateNotAvailable();
        }
    }
}
