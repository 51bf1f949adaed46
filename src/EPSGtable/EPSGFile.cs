using System;
using System.Data;
using System.IO;
using PelraVanFile;

namespace EPSGtable
{
    public class EPSGFile : PelraVanFileBase
    {
        public string filePath;
        /// <summary>
        /// An empty file gives a null first line, so IndexOf throws before the version parse is
        /// reached.
        /// </summary>
        public Version get_file_version() {
            Version result;
            if (File.Exists(filePath))
            {
                using (StreamReader sr = File.OpenText(filePath))
                {
                    string line = sr.ReadLine();
                    // Everything after the first semicolon on the first line is taken as the
                    // version text; with no semicolon, IndexOf gives -1 and the whole line is
                    // parsed.
                    int semicolon = line.IndexOf(";");
                    string version_string = line.Substring(semicolon + 1);
                    try
                    {
                        result = new Version(version_string);
                    }
                    catch (Exception)
                    {
                        // Unparsable version text reads as 0.0, the same as a missing file.
                        result = new Version(0, 0);
                    }

                    sr.Close();
                }

            }
            else {
                result = new Version(0, 0);
            }
            return result;
        }

        /// <summary>
        /// Fills table from the lines after the version line, each three ';'-separated fields whose
        /// last is the rest of the line. Lines with fewer than two semicolons are dropped, and a
        /// missing file leaves the table empty.
        /// </summary>
        protected DataTable ReadTable(DataTable table)
        {
            if (File.Exists(filePath))
            {
                string[] lines = File.ReadAllLines(filePath);
                for (int i = 1; i < lines.Length; i++)
                {
                    string[] fields = lines[i].Split(new[] { ';' }, 3);
                    if (fields.Length == 3)
                    {
                        table.Rows.Add(fields);
                    }
                }
            }
            return table;
        }
    }
}
