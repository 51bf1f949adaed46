/*
 * Holds the basic export settings, which default to latitude/longitude coordinates, UK date
 * format, no WKID selection and an empty WKT.
 */
namespace dorriFen
{
    public class ExportOptionsBasic
    {
        //Basic
        public bool WKID_selected;
        public DatalogCoordsFormat coords_fmt;
        public DatalogDateFormat date_fmt;
        public bool isGCS;
        public string wkt;

        public ExportOptionsBasic()
        {
            WKID_selected = false;
            coords_fmt = DatalogCoordsFormat.CoordsLatLong;
            date_fmt = DatalogDateFormat.UkDate;
            isGCS = false;
            wkt = "";
        }
    }
}
