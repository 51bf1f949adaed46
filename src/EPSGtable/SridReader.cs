using System.IO;
using System.Data;

namespace EPSGtable
{
    /// <summary>
    /// The SRID table: after a version line, one coordinate system a line as wkid;name;wkt.
    /// </summary>
    public class SridReader : EPSGFile
    {
        static private string filename = "SRID.csv";

        public SridReader()
        {
            filePath = Path.Combine(LibraryFolder(), filename);
        }

        /// <summary>
        /// The columns WKID, NAME and WKT; the WKT is the rest of the line.
        /// </summary>
        public DataTable read_SRID_file()
        {
            DataTable csvTable = new DataTable("SRID");
            csvTable.Columns.Add("WKID", typeof(string));
            csvTable.Columns.Add("NAME", typeof(string));
            csvTable.Columns.Add("WKT", typeof(string));

            return ReadTable(csvTable);
        }
    }
}
