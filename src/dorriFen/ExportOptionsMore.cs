/*
 * Holds the remaining export format settings, which default to amps for current, DD for
 * latitude/longitude and radians for angles.
 */
namespace dorriFen
{
    public class ExportOptionsMore
    {
        //Misc
        public DatalogCurrentFormat current_fmt;
        public DatalogLatLongFormat lat_long_fmt;
        public DatalogAngularFormat angular_fmt;

        public ExportOptionsMore()
        {
            current_fmt = DatalogCurrentFormat.Amps;
            lat_long_fmt = DatalogLatLongFormat.DD;
            angular_fmt = DatalogAngularFormat.Radians;
        }
    }
}
