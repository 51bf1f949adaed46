using System;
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
        /// semicolons. Lines with fewer than two semicolons are dropped, and a missing file gives an
        /// empty table.
        /// </summary>
        public DataTable read_Datum_file()
        {
            DataTable csvTable = new DataTable("Datum");
            csvTable.Columns.Add("NAME", typeof(string));
            csvTable.Columns.Add("WKID", typeof(uint));
            csvTable.Columns.Add("WKT", typeof(string));

            if (File.Exists(filePath))
            {
                string[] lines = File.ReadAllLines(filePath);
                for (int i = 1; i < lines.Length; i++)
                {
                    string[] fields = lines[i].Split(new[] { ';' }, 3);
                    if (fields.Length == 3)
                    {
                        csvTable.Rows.Add(new object[] { fields[0], uint.Parse(fields[1]), fields[2] });
                    }
                }
            }
            return csvTable;
        }
    }
}
