// Stand-in for SharpProj (PROJ for .NET), which NuGet does not serve here. It holds only the members
// the program calls. The systems come from the EPSG definitions below, with their published
// TOWGS84 shifts, and ProjNET does the maths: there are no PROJ grid files, so a grid-based shift
// is only approximated, and nothing is fetched from a network.
using System;
using System.Collections.Generic;
using ProjNet.CoordinateSystems;
using ProjNet.CoordinateSystems.Transformations;

namespace SharpProj
{
    public class ProjContext : IDisposable
    {
        /// <summary>Kept for the caller; this stand-in has no grids to fetch.</summary>
        public bool EnableNetworkConnections { get; set; }

        public void Dispose()
        {
        }
    }

    public class CoordinateReferenceSystem
    {
        private const string Krovak = "PROJCS[\"S-JTSK / Krovak East North\",GEOGCS[\"S-JTSK\",DATUM[\"System_Jednotne_Trigonometricke_Site_Katastralni\",SPHEROID[\"Bessel 1841\",6377397.155,299.1528128],TOWGS84[589,76,480,0,0,0,0]],PRIMEM[\"Greenwich\",0],UNIT[\"degree\",0.0174532925199433]],PROJECTION[\"Krovak\"],PARAMETER[\"latitude_of_center\",49.5],PARAMETER[\"longitude_of_center\",24.83333333333333],PARAMETER[\"azimuth\",30.28813972222222],PARAMETER[\"pseudo_standard_parallel_1\",78.5],PARAMETER[\"scale_factor\",0.9999],PARAMETER[\"false_easting\",0],PARAMETER[\"false_northing\",0],UNIT[\"metre\",1]]";

        /// <summary>
        /// Each system with the order of its EPSG axes. ProjNET's Krovak gives east, north (5514);
        /// 5513 and 2065 (the same grid, its meridian counted from Ferro) run south, west.
        /// </summary>
        private static readonly Dictionary<int, (string wkt, Axes axes)> Epsg = new Dictionary<int, (string, Axes)>
        {
            [4258] = ("GEOGCS[\"ETRS89\",DATUM[\"European_Terrestrial_Reference_System_1989\",SPHEROID[\"GRS 1980\",6378137,298.257222101],TOWGS84[0,0,0,0,0,0,0]],PRIMEM[\"Greenwich\",0],UNIT[\"degree\",0.0174532925199433]]", Axes.LatLon),
            [27700] = ("PROJCS[\"OSGB 1936 / British National Grid\",GEOGCS[\"OSGB 1936\",DATUM[\"OSGB_1936\",SPHEROID[\"Airy 1830\",6377563.396,299.3249646],TOWGS84[446.448,-125.157,542.06,0.15,0.247,0.842,-20.489]],PRIMEM[\"Greenwich\",0],UNIT[\"degree\",0.0174532925199433]],PROJECTION[\"Transverse_Mercator\"],PARAMETER[\"latitude_of_origin\",49],PARAMETER[\"central_meridian\",-2],PARAMETER[\"scale_factor\",0.9996012717],PARAMETER[\"false_easting\",400000],PARAMETER[\"false_northing\",-100000],UNIT[\"metre\",1]]", Axes.EastNorth),
            [5514] = (Krovak, Axes.EastNorth),
            [5513] = (Krovak, Axes.SouthWest),
            [2065] = (Krovak, Axes.SouthWest),
        };

        internal enum Axes { EastNorth, LatLon, SouthWest }

        internal CoordinateSystem System;
        internal Axes Order;

        /// <summary>
        /// Knows WGS 84 (4326) and the systems listed above; any other code throws ArgumentException.
        /// </summary>
        public static CoordinateReferenceSystem CreateFromEpsg(int epsg)
        {
            if (epsg == 4326)
                return new CoordinateReferenceSystem { System = GeographicCoordinateSystem.WGS84, Order = Axes.LatLon };
            if (!Epsg.TryGetValue(epsg, out var known))
                throw new ArgumentException("EPSG:" + epsg + " is not known to this stand-in");
            return new CoordinateReferenceSystem { System = new CoordinateSystemFactory().CreateFromWkt(known.wkt), Order = known.axes };
        }

        /// <summary>
        /// Between EPSG axis order and ProjNET's x, y order; each change is its own inverse.
        /// </summary>
        internal double[] Reorder(double[] point)
        {
            switch (Order)
            {
                case Axes.LatLon:
                    return new[] { point[1], point[0] };
                case Axes.SouthWest:
                    return new[] { -point[1], -point[0] };
            }
            return point;
        }
    }

    public class CoordinateTransform
    {
        private ICoordinateTransformation transformation;
        private CoordinateReferenceSystem source, target;

        public static CoordinateTransform Create(CoordinateReferenceSystem source, CoordinateReferenceSystem target, ProjContext context)
        {
            return new CoordinateTransform
            {
                transformation = new CoordinateTransformationFactory().CreateFromCoordinateSystems(source.System, target.System),
                source = source,
                target = target,
            };
        }

        /// <summary>
        /// Points are in EPSG axis order, as with PROJ: latitude first for a geographic system.
        /// </summary>
        public double[] Apply(double[] point)
        {
            return target.Reorder(transformation.MathTransform.Transform(source.Reorder(point)));
        }
    }
}
