// Stand-in for the UTMconverter library (LatLngUTMConverter), which NuGet does not serve. It holds
// only the members the program calls; the projection is ProjNET's WGS 84 / UTM zone.
using System;
using ProjNet.CoordinateSystems;
using ProjNet.CoordinateSystems.Transformations;

namespace UTMconverter
{
    public class LatLngUTMConverter
    {
        public class LatLng
        {
            public double Lat { get; set; }
            public double Lng { get; set; }
        }

        public class UTMResult
        {
            public double Easting;
            public double Northing;
            public int ZoneNumber;
            /// <summary>Zone number and latitude band, e.g. "30U".</summary>
            public string Zona;
            /// <summary>"N" or "S".</summary>
            public string Hemisphere;
        }

        /// <summary>
        /// The program names only "WGS 84", the one datum this stand-in projects on.
        /// </summary>
        public LatLngUTMConverter(string datumName)
        {
        }

        public UTMResult convertLatLngToUtm(double latitude, double longitude)
        {
            int zone = (int)Math.Floor((longitude + 180) / 6) % 60 + 1;
            // The standard exceptions: south-west Norway is in 32V, Svalbard in 31X, 33X, 35X and 37X.
            if (latitude >= 56 && latitude < 64 && longitude >= 3 && longitude < 12)
                zone = 32;
            if (latitude >= 72 && latitude < 84 && longitude >= 0 && longitude < 42)
                zone = longitude < 9 ? 31 : longitude < 21 ? 33 : longitude < 33 ? 35 : 37;
            bool north = latitude >= 0;
            ICoordinateTransformation toUtm = new CoordinateTransformationFactory().CreateFromCoordinateSystems(
                GeographicCoordinateSystem.WGS84, ProjectedCoordinateSystem.WGS84_UTM(zone, north));
            double[] en = toUtm.MathTransform.Transform(new[] { longitude, latitude });
            string band = (latitude >= -80 && latitude <= 84) ? "CDEFGHJKLMNPQRSTUVWXX"[(int)((latitude + 80) / 8)].ToString() : "Z";
            return new UTMResult { Easting = en[0], Northing = en[1], ZoneNumber = zone, Zona = zone + band, Hemisphere = north ? "N" : "S" };
        }
    }
}
