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
        private static readonly Dictionary<int, string> EpsgWkt = new Dictionary<int, string>
        {
            [4258] = "GEOGCS[\"ETRS89\",DATUM[\"European_Terrestrial_Reference_System_1989\",SPHEROID[\"GRS 1980\",6378137,298.257222101],TOWGS84[0,0,0,0,0,0,0]],PRIMEM[\"Greenwich\",0],UNIT[\"degree\",0.0174532925199433],AUTHORITY[\"EPSG\",\"4258\"]]",
            [27700] = "PROJCS[\"OSGB 1936 / British National Grid\",GEOGCS[\"OSGB 1936\",DATUM[\"OSGB_1936\",SPHEROID[\"Airy 1830\",6377563.396,299.3249646],TOWGS84[446.448,-125.157,542.06,0.15,0.247,0.842,-20.489]],PRIMEM[\"Greenwich\",0],UNIT[\"degree\",0.0174532925199433]],PROJECTION[\"Transverse_Mercator\"],PARAMETER[\"latitude_of_origin\",49],PARAMETER[\"central_meridian\",-2],PARAMETER[\"scale_factor\",0.9996012717],PARAMETER[\"false_easting\",400000],PARAMETER[\"false_northing\",-100000],UNIT[\"metre\",1],AUTHORITY[\"EPSG\",\"27700\"]]",
        };

        internal CoordinateSystem System;

        /// <summary>
        /// Knows WGS 84 (4326) and the systems listed above; any other code throws ArgumentException.
        /// </summary>
        public static CoordinateReferenceSystem CreateFromEpsg(int epsg)
        {
            if (epsg == 4326)
                return new CoordinateReferenceSystem { System = GeographicCoordinateSystem.WGS84 };
            if (!EpsgWkt.TryGetValue(epsg, out string wkt))
                throw new ArgumentException("EPSG:" + epsg + " is not known to this stand-in");
            return new CoordinateReferenceSystem { System = new CoordinateSystemFactory().CreateFromWkt(wkt) };
        }
    }

    public class CoordinateTransform
    {
        private ICoordinateTransformation transformation;
        private bool sourceLatFirst, targetLatFirst;

        public static CoordinateTransform Create(CoordinateReferenceSystem source, CoordinateReferenceSystem target, ProjContext context)
        {
            return new CoordinateTransform
            {
                transformation = new CoordinateTransformationFactory().CreateFromCoordinateSystems(source.System, target.System),
                sourceLatFirst = source.System is GeographicCoordinateSystem,
                targetLatFirst = target.System is GeographicCoordinateSystem,
            };
        }

        /// <summary>
        /// Points are in EPSG axis order, as with PROJ: latitude first for a geographic system,
        /// easting first for the grids above. ProjNET works in x, y order.
        /// </summary>
        public double[] Apply(double[] point)
        {
            double[] xy = sourceLatFirst ? new[] { point[1], point[0] } : point;
            double[] result = transformation.MathTransform.Transform(xy);
            return targetLatFirst ? new[] { result[1], result[0] } : result;
        }
    }
}
