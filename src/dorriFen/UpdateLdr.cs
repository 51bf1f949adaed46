/*
 * Fetches the .ldr file for the attached locator and hands it to the owning DownloadTab.
 * WebLdrUpdateStart picks the document from the locator's variant, records the locator version and
 * starts the base class's check. WebDownloadFileStart reuses a valid file already in the library
 * folder or downloads into it. After completion the timer passes the file to parent.downloadLdr,
 * and failures reach the parent through downloadFinished(false).
 */
using System;
using System.ComponentModel;
using System.IO;

namespace dorriFen
{
    public class UpdateLdr : Webupdate
    {
        /// <summary>
        /// Must be set before an update runs, since the download start, the completion handler and
        /// the timer all call into it.
        /// </summary>
        public DownloadTab parent;

        public void WebLdrUpdateStart()
        {
            updateAvailable = false;
            documentName = AppManager.locatorInstance.VariantName;
            documentExt = "ldr";

            //Read locator version.
            MainWindow mw = System.Windows.Application.Current.MainWindow as MainWindow;
            // GetLocatorVersion fills mw.locatorVersion; a null value ends the run as failed
            // before any web check.
            mw.GetLocatorVersion();
            if (mw.locatorVersion == null)
            {
                WebUpdateFailed("Can not get locator version");
                return;
            }
            else
            {
                // A locator in its bootloader gets version 0.0, the lowest Version; when
                // IsCamVariant is set, the document name also switches to the VAR_23AC variant's
                // name.
                if (!AppManager.locatorInstance.IsBootloader)
                {
                    currentVersion = mw.locatorVersion;
                }
                else
                {
                    // No application yet, hence ignore bootloader version completely.
                    currentVersion = new Version(0, 0);
                    if (AppManager.locatorInstance.IsCamVariant)
                    {
                        documentName = Locator.VariantNames[(int)var_t.VAR_23AC];
                    }
                }
            }

            // Continue with web update
            if (!AppManager.locatorInstance.SupportsWebUpdate)
                return;

            // A locator without SupportsWebUpdate stops after the version read, with no check and
            // no failure reported.
            WebUpdateStartChecking();
        }

        public override void WebDownloadFileStart()
        {
            // Only the file-name part of download-name is kept, and empty, "." and ".." are
            // refused, so the file lands directly in LibraryFolder(): "../x/a.ldr" becomes
            // "a.ldr".
            string targetName = Path.GetFileName((string)documentRecord["download-name"]);
            if (string.IsNullOrEmpty(targetName) || targetName == "." || targetName == "..")
            {
                WebUpdateFailed("Invalid download name");
                parent.downloadFinished(false);
                return;
            }
            filePath = Path.Combine(LibraryFolder(), targetName);

            // A file of that name that already validates is used without downloading it again.
            if (ValidateDownloadFile())
            {
                WebUpdateComplete("Found update file");
            }
            else
            {
                string url = MyLocatorUri + "documents/";
                string documentId = (string)documentRecord["id"];
                string remoteUri = url + documentId + "/download";

                // There is no temporary file here; the download writes straight to filePath, and a
                // bad result is deleted in WebDownloadFileCompleted.
                webClient.DownloadFileAsync(new Uri(remoteUri), filePath);
            }
        }

        public override void webCompleteTimer_Elapsed(object sender, EventArgs e)
        {
            webCompleteTimer.Enabled = false;
            // The file goes to the parent only when updateAvailable is set; the run ends in either
            // case.
            if (updateAvailable)
            {
                parent.downloadLdr(filePath, false, false);
            }
            inProgress = false;
        }

        public override void WebDownloadFileCompleted(object sender, AsyncCompletedEventArgs e)
        {
            bool success = false;
            if (e.Error == null)
            {
                success = ValidateDownloadFile();
            }

            if (success)
            {
                WebUpdateComplete("Saving complete");
            }
            else
            {
                // The failed file is removed so the validation step at the next start cannot pick
                // it up.
                File.Delete(filePath);
                WebUpdateFailed("Saving failed");
                parent.downloadFinished(false);
            }
        }
    }
}
