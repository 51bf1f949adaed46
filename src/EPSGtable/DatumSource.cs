using System.IO;
using System.Data;

namespace EPSGtable
{
    /// <summary>
    /// The datum table: after a version line, one datum a line as name;wkid;wkt.
    /// </summary>
    public class DatumSource : EPSGFile
    {
        static private string filename = "Datum.csv";

        public DatumSource()
        {
            filePath = Path.Combine(LibraryFolder(), filename);
        }

        /// <summary>
        /// The columns NAME, WKID (uint) and WKT; the WKT is the rest of the line, so it may hold
        /// semicolons.
        /// </summary>
        public DataTable read_Datum_file()
        {
            DataTable csvTable = new DataTable("Datum");
            csvTable.Columns.Add("NAME", typeof(string));
            csvTable.Columns.Add("WKID", typeof(uint));
            csvTable.Columns.Add("WKT", typeof(string));

            return ReadTable(csvTable);
        }
    }
}
