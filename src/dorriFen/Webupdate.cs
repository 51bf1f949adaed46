using System;
using System.ComponentModel;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Threading;
using System.Threading.Tasks;
using ApplicationLogger;
using Newtonsoft.Json.Linq;
using PelraVanFile;

namespace dorriFen
{
    /// <summary>
    /// Base of the web updaters. The update server lists its documents at
    /// {MyLocatorUri}documents?name=..&amp;ext=.. as a JSON array of records (id, version,
    /// description, download-name, size, md5) and serves each at documents/{id}/download.
    /// WebUpdateStartChecking picks the newest record; when it is newer than currentVersion the
    /// update is available. Each check or download ends with webCompleteTimer, whose handler
    /// the subclass gives.
    /// </summary>
    public class Webupdate : PelraVanFileBase
    {
        public bool updateAvailable;
        public bool inProgress;
        public bool serverOnline;
        public string documentName;
        public string documentExt;
        public string filePath;
        public string versionDescription;
        public Version currentVersion;
        public JObject documentRecord;
        public WebClient webClient = new WebClient();
        public System.Timers.Timer webCompleteTimer = new System.Timers.Timer(500) { AutoReset = false };

        /// <summary>The update server, from the UpdateServerUri app setting.</summary>
        public string MyLocatorUri = ConfigurationManager.AppSettings["UpdateServerUri"];

        public Webupdate()
        {
            webClient.DownloadFileCompleted += (s, e) => OnDispatcher(() => WebDownloadFileCompleted(s, e));
            webCompleteTimer.Elapsed += (s, e) => OnDispatcher(() => webCompleteTimer_Elapsed(s, e));
        }

        /// <summary>The thread that made the updater: the program's UI thread.</summary>
        private readonly SynchronizationContext uiContext = SynchronizationContext.Current;

        /// <summary>Runs the action on the thread that made the updater, where it has a context.</summary>
        private void OnDispatcher(Action action)
        {
            if (uiContext != null)
                uiContext.Send(_ => action(), null);
            else
                action();
        }

        /// <summary>Asks the server for documentName.documentExt and compares its newest version.</summary>
        public async void WebUpdateStartChecking()
        {
            inProgress = true;
            try
            {
                JObject newest = await FindNewest(documentName, documentExt);
                if (newest != null && new Version((string)newest["version"]) > currentVersion)
                {
                    documentRecord = newest;
                    versionDescription = (string)newest["description"];
                    updateAvailable = true;
                    OnDispatcher(WebUpdateAvailable);
                }
                else
                {
                    WebUpdateComplete("No update for " + documentName);
                }
            }
            catch (Exception ex)
            {
                serverOnline = !(ex is WebException);
                WebUpdateFailed(ex.Message);
            }
        }

        /// <summary>The server's newest record of name.ext, or null when it has none.</summary>
        protected async Task<JObject> FindNewest(string name, string ext)
        {
            string query = MyLocatorUri + "documents?name=" + Uri.EscapeDataString(name) + "&ext=" + Uri.EscapeDataString(ext);
            string reply = await new WebClient().DownloadStringTaskAsync(new Uri(query));
            serverOnline = true;
            return JArray.Parse(reply).Children<JObject>().OrderByDescending(r => new Version((string)r["version"])).FirstOrDefault();
        }

        /// <summary>The address that serves a document's file.</summary>
        protected string DownloadUri(JObject record)
        {
            return MyLocatorUri + "documents/" + (string)record["id"] + "/download";
        }

        /// <summary>True when filePath holds the document's size and MD5.</summary>
        public bool ValidateDownloadFile()
        {
            return ValidateDownloadFile(filePath, documentRecord);
        }

        /// <summary>True when path holds the size and MD5 of the server's record.</summary>
        public bool ValidateDownloadFile(string path, JObject record)
        {
            if (record == null || !File.Exists(path))
                return false;
            byte[] data = File.ReadAllBytes(path);
            string md5;
            using (MD5 hash = MD5.Create())
                md5 = BitConverter.ToString(hash.ComputeHash(data)).Replace("-", "");
            return data.Length == (long)record["size"] && string.Equals(md5, (string)record["md5"], StringComparison.OrdinalIgnoreCase);
        }

        public void WebUpdateComplete(string message)
        {
            AppLogger.LogInfo(documentName + ": " + message);
            webCompleteTimer.Enabled = true;
        }

        public void WebUpdateFailed(string message)
        {
            AppLogger.LogError(documentName + ": " + message);
            updateAvailable = false;
            webCompleteTimer.Enabled = true;
        }

        /// <summary>Starts the download of documentRecord; each updater gives its own.</summary>
        public virtual void WebDownloadFileStart()
        {
        }

        /// <summary>The download started by webClient ended; each updater gives its own.</summary>
        public virtual void WebDownloadFileCompleted(object sender, AsyncCompletedEventArgs e)
        {
        }

        public virtual void webCompleteTimer_Elapsed(object sender, EventArgs e)
        {
            webCompleteTimer.Enabled = false;
            inProgress = false;
        }

        /// <summary>An update was found; by default it waits for the user to start it.</summary>
        public virtual void WebUpdateAvailable()
        {
        }
    }
}
