/*
 * Runs data-table updates through UpdateEpsg against a local UpdateServer and checks the SRID file
 * in the library folder afterwards. Each test first writes version 1.0 of the table; Run starts
 * the update and polls until it is no longer in progress. The cases cover a newer table replacing
 * the file, damaged or unreachable downloads leaving it as it was, and how the GeoTiff table
 * parses its lines.
 */
using System;
using System.IO;
using System.Text;
using System.Threading;
using dorriFen;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace MyLocator3.Tests
{
    /// <summary>
    /// A data-table update through Webupdate against the stand-in update server on 127.0.0.1; the
    /// program's library folder is pointed at a temporary folder.
    /// </summary>
    [TestClass]
    public class UpdateTests
    {
        private const string OldTable = "SRID;1.0\n4326;WGS 84;GEOGCS[\"WGS 84\"]\n";
        private const string NewTable = "SRID;2.0\n4326;WGS 84;GEOGCS[\"WGS 84\"]\n27700;OSGB 1936;PROJCS[\"OSGB 1936\"]\n";
        private string tablePath;

        [TestInitialize]
        public void OldTableInLibrary()
        {
            // A new GUID-named folder for each test keeps the tables of separate tests apart;
            // SridReader is built only after the variable is set.
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString()));
            tablePath = new EPSGtable.SridReader().filePath;
            File.WriteAllText(tablePath, OldTable);
        }

        private static void Run(string serverUri)
        {
            UpdateEpsg update = new UpdateEpsg { MyLocatorUri = serverUri };
            update.WebAppUpdateStart();
            DateTime end = DateTime.Now.AddSeconds(30);
            // Polls every 50 ms for up to 30 s; the assert below catches an update that is still
            // running.
            while (update.inProgress && DateTime.Now < end)
                Thread.Sleep(50);
            Assert.IsFalse(update.inProgress, "update hung");
        }

        [TestMethod]
        public void NewerTable_IsFetchedAndReplacesTheLocalFile()
        {
            using (var server = new UpdateServer.UpdateServer())
            {
                // The server offers 2.0 against the local 1.0, so the update is expected to fetch
                // it.
                server.Add("SRID", "csv", "2.0", Encoding.ASCII.GetBytes(NewTable));
                Run(server.Uri);
            }
            Assert.AreEqual(NewTable, File.ReadAllText(tablePath));
            Assert.AreEqual(new Version(2, 0), new EPSGtable.SridReader().get_file_version());
            // Rows[1] is the OSGB line: the first line of the file holds the version, and row 0 is
            // 4326.
            Assert.AreEqual("27700", new EPSGtable.SridReader().read_SRID_file().Rows[1]["WKID"]);
        }

        [TestMethod]
        public void DamagedOrFailedDownload_LeavesTheOldFile()
        {
            using (var server = new UpdateServer.UpdateServer())
            {
                server.Add("SRID", "csv", "2.0", Encoding.ASCII.GetBytes(NewTable));
                server.DamageDownloads = true;
                Run(server.Uri);
            }
            Assert.AreEqual(OldTable, File.ReadAllText(tablePath));
            // A rejected download must leave no .tmp file beside the table.
            Assert.IsFalse(File.Exists(tablePath + ".tmp"));

            // With the server gone the check fails and the table stays as it was.
            string gone;
            using (var server = new UpdateServer.UpdateServer())
                gone = server.Uri;
            Run(gone);
            Assert.AreEqual(OldTable, File.ReadAllText(tablePath));
        }

        [TestMethod]
        public void GeoTiffTable_ReadsWholeLinesAndDropsShortOnes()
        {
            File.WriteAllText(new EPSGtable.GeoTiffTable().filePath,
                "COUNTRY;AGENCY;BASEFILE;DESCRIPTION\nfr;ign;RAF18b;France\nuk;os;OSGM15_GB\n");
            System.Data.DataTable table = new EPSGtable.GeoTiffTable().read_GeoTiff_file();
            // The uk line has three fields against the header's four and is dropped; LABEL joins
            // BASEFILE and DESCRIPTION with a space.
            Assert.AreEqual(1, table.Rows.Count);
            Assert.AreEqual("RAF18b France", table.Rows[0]["LABEL"]);
        }
    }
}
