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
        /// The columns WKID, NAME and WKT; the WKT is the rest of the line. Lines with fewer than
        /// two semicolons are dropped, and a missing file gives an empty table.
        /// </summary>
        public DataTable read_SRID_file()
        {
            DataTable csvTable = new DataTable("SRID");
            csvTable.Columns.Add("WKID", typeof(string));
            csvTable.Columns.Add("NAME", typeof(string));
            csvTable.Columns.Add("WKT", typeof(string));

            if (File.Exists(filePath))
            {
                string[] lines = File.ReadAllLines(filePath);
                for (int i = 1; i < lines.Length; i++)
                {
                    string[] fields = lines[i].Split(new[] { ';' }, 3);
                    if (fields.Length == 3)
                    {
                        csvTable.Rows.Add(new object[] { fields[0], fields[1], fields[2] });
                    }
                }
            }
            return csvTable;
        }
    }
}
