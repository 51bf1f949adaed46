// Stand-in for the SharpKml library, which NuGet does not serve here; holds only the members this
// program calls. This file: the value types of SharpKml.Base.
using System;
using System.Globalization;

namespace SharpKml.Base
{
    /// <summary>Namespace URIs that a KML root may declare with a prefix.</summary>
    public static class KmlNamespaces
    {
        public const string GX22Namespace = "http://www.google.com/kml/ext/2.2";
        public const string AtomNamespace = "http://www.w3.org/2005/Atom";
        internal const string Kml22Namespace = "http://www.opengis.net/kml/2.2";
    }

    /// <summary>A position in degrees, with an optional altitude in metres.</summary>
    public sealed class Vector
    {
        public Vector(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public Vector(double latitude, double longitude, double altitude)
            : this(latitude, longitude)
        {
            Altitude = altitude;
        }

        public double Latitude { get; }
        public double Longitude { get; }
        public double? Altitude { get; }

        /// <summary>The KML tuple: longitude,latitude[,altitude].</summary>
        internal string ToKml()
        {
            string text = Format(Longitude) + "," + Format(Latitude);
            return Altitude.HasValue ? text + "," + Format(Altitude.Value) : text;
        }

        internal static string Format(double value)
        {
            return value.ToString("R", CultureInfo.InvariantCulture);
        }
    }

    /// <summary>A KML colour: alpha, blue, green and red bytes, written as eight hex digits.</summary>
    public struct Color32
    {
        private readonly uint abgr;

        private Color32(uint abgr)
        {
            this.abgr = abgr;
        }

        /// <summary>Reads "aabbggrr" hex text, with or without a leading '#'.</summary>
        public static Color32 Parse(string value)
        {
            if (value == null)
            {
                throw new ArgumentNullException(nameof(value));
            }
            return new Color32(uint.Parse(value.Trim().TrimStart('#'), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture));
        }

        public override string ToString()
        {
            return abgr.ToString("x8", CultureInfo.InvariantCulture);
        }
    }
}
