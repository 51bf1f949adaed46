using System;
using System.IO;

namespace PelraVanFile
{
    /// <summary>
    /// Base of the classes that keep their files (tables, downloads, caches) in the program's library
    /// folder.
    /// </summary>
    public class PelraVanFileBase
    {
        /// <summary>
        /// The user's local application data folder for this program; it is created when missing,
        /// so callers can write into it at once.
        /// </summary>
        public string LibraryFolder()
        {
            string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "MyLocator3");
            Directory.CreateDirectory(folder);
            return folder;
        }
    }
}
