/*
 * Builds a five-column DataTable of GeoTiff entries, either from GeoTiff.csv in the library folder
 * or, when that file does not exist, from a built-in list. The constructor fixes filePath once.
 * read_GeoTiff_file then parses every line after the first into country, agency, base file and
 * description. It adds a LABEL column that joins the base file and the description with a space. A
 * file that exists but holds only its first line gives an empty table, not the defaults.
 */
using System;
using System.IO;
using System.Data;
using ApplicationLogger;
using dorriFen;

namespace EPSGtable
{
    public class GeoTiffTable : EPSGFile
    {
        static private string filename = "GeoTiff.csv";
        /// <summary>
        /// Fallback rows, used only when the CSV is absent; the first entry has an empty
        /// description, so its label is "None " with a trailing space.
        /// </summary>
        static GTI.GeoTiffItem[] defaultGeoTiffTable = new GTI.GeoTiffItem[]
            {
                new GTI.GeoTiffItem("None", "None", "None", ""),
                new GTI.GeoTiffItem("uk", "os", "OSGM15_GB", "Great Britain mainland onshore - ETRS89 (EPSG:4937) to ODN height (EPSG:5701)"),
                new GTI.GeoTiffItem("fr", "ign", "RAF18b", "France - RGF93 (EPSG:4965) to NGF-IGN69 height (EPSG:5720)"),
                new GTI.GeoTiffItem("us", "noaa", "g2018u0", "USA - Conterminous - NAD83(2011) (EPSG:6319) to NAVD88 height (EPSG:5703)"),
                new GTI.GeoTiffItem("us", "nga", "egm08_25", "World - WGS 84 (EPSG:4979) to EGM2008 height (EPSG:3855)")
            };

        public GeoTiffTable()
        {
            filePath = Path.Combine(LibraryFolder(), filename);
        }

        public DataTable read_GeoTiff_file() {
            DataTable csvTable = new DataTable("GeoTiff");
            csvTable.Columns.Add("COUNTRY", typeof(string));
            csvTable.Columns.Add("AGENCY", typeof(string));
            csvTable.Columns.Add("BASEFILE", typeof(string));
            csvTable.Columns.Add("DESCRIPTION", typeof(string));
            csvTable.Columns.Add("LABEL", typeof(string));

            if (File.Exists(filePath))
            {
                // The first line is read and discarded, so it never becomes a row.
                using (StreamReader sr = File.OpenText(filePath))
                {
                    //Read the first line of text
                    String line = sr.ReadLine();
                    //Continue to read until you reach end of file
                    while (sr.EndOfStream == false)
                    {
                        //Read the next line
                        line = sr.ReadLine();
                        int first_semicolon = line.IndexOf(";");
                        int second_semicolon = line.IndexOf(";", first_semicolon + 1);
                        // Cutting at the first two semicolons and the last one keeps any extra
                        // semicolons in the base file: "a;b;c;d;e" gives base file "c;d" and
                        // description "e".
                        int last_semicolon = line.LastIndexOf(";");
                        // Lines with fewer than three semicolons are dropped without notice.
                        if (first_semicolon > -1 && second_semicolon > -1 && last_semicolon > second_semicolon)
                        {
                            string country = line.Substring(0, first_semicolon);
                            string agency = line.Substring(first_semicolon + 1, second_semicolon - (first_semicolon + 1));
                            string baseFile = line.Substring(second_semicolon + 1, last_semicolon - (second_semicolon + 1));
                            string description = line.Substring(last_semicolon + 1);
                            // For "uk;os;OSGM15_GB;Great Britain" the label becomes "OSGM15_GB
                            // Great Britain".
                            string label = baseFile + " " + description;

                            csvTable.Rows.Add(new object[] { country, agency, baseFile, description, label });
                        }
                    }

                    //close the file
                    sr.Close();
                }
            }
            else  // if the CSV file doesn't exist
            {
                for(int i = 0 ; i < defaultGeoTiffTable.Length ; i++)
                {
                    string label = defaultGeoTiffTable[i].baseName + " " + defaultGeoTiffTable[i].description;
                    csvTable.Rows.Add(new object[] { defaultGeoTiffTable[i].countryCode, defaultGeoTiffTable[i].agency, defaultGeoTiffTable[i].baseName, defaultGeoTiffTable[i].description, label  });
                }
            }
            return csvTable;
        }
    }
}
