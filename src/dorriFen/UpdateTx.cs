using System;
using System.IO;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace dorriFen
{
    /// <summary>
    /// Checks for and fetches transmitter firmware: the .vmpf package named by the product's server
    /// file, and the .fdf configuration of the transmitter's configuration name. Both are handed
    /// to the transmitter tab for programming.
    /// </summary>
    public class UpdateTx : Webupdate
    {
        public TransmitterTab parent;
        private string configurationName;

        public void WebTxUpdateStart(string configName, string serverFile, Version version)
        {
            updateAvailable = false;
            configurationName = configName;
            documentName = serverFile;
            documentExt = "vmpf";
            currentVersion = version;
            WebUpdateStartChecking();
        }

        public override void WebUpdateAvailable()
        {
            parent.ShowUpdateAvailable(new Version((string)documentRecord["version"]));
            parent._btnUpdateNowRestore = true;
            parent.EnableButtons();
        }

        /// <summary>Downloads the package and its configuration, then starts the programming.</summary>
        public async Task WebDownloadGetFiles()
        {
            try
            {
                if (!updateAvailable)
                {
                    WebUpdateFailed("No update to download");
                    return;
                }
                string vmpfFile = await Fetch(documentRecord);
                JObject fdf = await FindNewest(configurationName, "fdf");
                if (fdf == null)
                {
                    WebUpdateFailed("No configuration file " + configurationName);
                    return;
                }
                string fdfFile = await Fetch(fdf);
                WebUpdateComplete("Saving complete");
                parent.transmitterDownload(vmpfFile, fdfFile);
            }
            catch (Exception ex)
            {
                WebUpdateFailed(ex.Message);
            }
            finally
            {
                parent.SetProgressBarIndeterminate(false);
            }
        }

        /// <summary>Downloads one document into the library folder; one that fails its size and MD5 is deleted.</summary>
        private async Task<string> Fetch(JObject record)
        {
            string path = Path.Combine(LibraryFolder(), Path.GetFileName((string)record["download-name"]));
            await webClient.DownloadFileTaskAsync(new Uri(DownloadUri(record)), path);
            if (!ValidateDownloadFile(path, record))
            {
                File.Delete(path);
                throw new InvalidDataException("Download failed validation: " + Path.GetFileName(path));
            }
            return path;
        }
    }
}
