/*
 * Holds the advanced export settings: vertical height, height reference and datum choices with an
 * optional source WKT, plus GeoTIFF source settings and an out-of-bounds counter.
 */
namespace dorriFen
{
    using static dorriFen.GTI;

    public class ExportOptionsAdvanced
    {
        //Advanced (vertical datum)
        public DatalogHeightFormat height_fmt;
        public DatalogHeightOfFormat heightOf_fmt;
        public DatalogDatumFormat datum_fmt;
        public string sourceDatumWkt;

        //Export (vertical datum)
        public GeoTiffItem geoTiffInfo;
        public bool cdnOnline;
        public bool localGeoTiffFile;
        public string localGeoTiffFilename;
        public int countOutOfBounds;

        /// <summary>
        /// Defaults give height above geoid at the GNSS antenna, with the CDN and the local GeoTIFF
        /// both off and the counter at zero.
        /// </summary>
        public ExportOptionsAdvanced()
        {
            height_fmt = DatalogHeightFormat.AboveGeoid;
            heightOf_fmt = DatalogHeightOfFormat.GnssAntenna;
            datum_fmt = DatalogDatumFormat.DefaultIfMissing;
            sourceDatumWkt = "";

            geoTiffInfo = new GeoTiffItem();
            cdnOnline = false;
            localGeoTiffFile = false;
            localGeoTiffFilename = "";
            countOutOfBounds = 0;
        }
    }
}
