// Stand-in for System.Device.Location.GeoCoordinate, used by the tests under Mono, which has no
// System.Device. It holds only the members the program calls; the program itself is built
// against the framework's own assembly.
namespace System.Device.Location
{
    public class GeoCoordinate
    {
        private const double EarthRadiusMetres = 6371000.0;

        public GeoCoordinate()
        {
            Latitude = double.NaN;
            Longitude = double.NaN;
        }

        public GeoCoordinate(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; set; }
        public double Longitude { get; set; }

        /// <summary>Great-circle distance in metres (haversine).</summary>
        public double GetDistanceTo(GeoCoordinate other)
        {
            double lat1 = Latitude * Math.PI / 180.0, lat2 = other.Latitude * Math.PI / 180.0;
            double dLat = lat2 - lat1, dLon = (other.Longitude - Longitude) * Math.PI / 180.0;
            double a = Math.Sin(dLat / 2) * Math.Sin(dLat / 2) + Math.Cos(lat1) * Math.Cos(lat2) * Math.Sin(dLon / 2) * Math.Sin(dLon / 2);
            return 2 * EarthRadiusMetres * Math.Asin(Math.Min(1.0, Math.Sqrt(a)));
        }
    }
}
