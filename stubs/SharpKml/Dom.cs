// Stand-in for the SharpKml library, which NuGet does not serve here; holds only the members this
// program calls. This file: the KML elements of SharpKml.Dom, each writing itself as KML 2.2.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml;
using SharpKml.Base;

namespace SharpKml.Dom
{
    /// <summary>A KML element that writes itself to an XmlWriter.</summary>
    public abstract class Element
    {
        internal abstract void Write(XmlWriter writer);

        internal static void StartElement(XmlWriter writer, string name)
        {
            writer.WriteStartElement(name, KmlNamespaces.Kml22Namespace);
        }

        internal static void WriteValue(XmlWriter writer, string name, string value)
        {
            if (value != null)
            {
                writer.WriteElementString(name, KmlNamespaces.Kml22Namespace, value);
            }
        }

        internal static void WriteValue(XmlWriter writer, string name, double? value)
        {
            WriteValue(writer, name, value.HasValue ? Vector.Format(value.Value) : null);
        }
    }

    /// <summary>The kml root: one feature, and the namespace prefixes it declares.</summary>
    public sealed class Kml : Element
    {
        private readonly Dictionary<string, string> prefixes = new Dictionary<string, string>();

        public Feature Feature { get; set; }

        public void AddNamespacePrefix(string prefix, string uri)
        {
            prefixes[prefix] = uri;
        }

        internal override void Write(XmlWriter writer)
        {
            StartElement(writer, "kml");
            foreach (KeyValuePair<string, string> pair in prefixes)
            {
                writer.WriteAttributeString("xmlns", pair.Key, "http://www.w3.org/2000/xmlns/", pair.Value);
            }
            Feature?.Write(writer);
            writer.WriteEndElement();
        }
    }

    /// <summary>What Document and Placemark share: name, description, style URL and inline styles.</summary>
    public abstract class Feature : Element
    {
        private readonly List<Style> styles = new List<Style>();

        public string Name { get; set; }
        public Description Description { get; set; }
        public Uri StyleUrl { get; set; }

        internal IEnumerable<Style> Styles => styles;

        public void AddStyle(Style style)
        {
            styles.Add(style);
        }

        /// <summary>The features below this one, for the id check in KmlFile.</summary>
        internal virtual IEnumerable<Feature> Children => Enumerable.Empty<Feature>();

        /// <summary>Writes the element's own content after the shared fields, in schema order.</summary>
        internal abstract void WriteContent(XmlWriter writer);

        internal override void Write(XmlWriter writer)
        {
            StartElement(writer, GetType().Name);
            WriteValue(writer, "name", Name);
            WriteValue(writer, "description", Description?.Text);
            WriteValue(writer, "styleUrl", StyleUrl?.OriginalString);
            foreach (Style style in styles)
            {
                style.Write(writer);
            }
            WriteContent(writer);
            writer.WriteEndElement();
        }
    }

    /// <summary>A container of features.</summary>
    public sealed class Document : Feature
    {
        private readonly List<Feature> features = new List<Feature>();

        internal override IEnumerable<Feature> Children => features;

        public void AddFeature(Feature feature)
        {
            features.Add(feature);
        }

        internal override void WriteContent(XmlWriter writer)
        {
            foreach (Feature feature in features)
            {
                feature.Write(writer);
            }
        }
    }

    /// <summary>A feature with a geometry.</summary>
    public sealed class Placemark : Feature
    {
        public Geometry Geometry { get; set; }

        internal override void WriteContent(XmlWriter writer)
        {
            Geometry?.Write(writer);
        }
    }

    /// <summary>The description text of a feature.</summary>
    public sealed class Description
    {
        public string Text { get; set; }
    }

    /// <summary>How altitudes are read.</summary>
    public enum AltitudeMode
    {
        /// <summary>Metres above sea level; written "absolute".</summary>
        Absolute,
    }

    /// <summary>A geometry, with an optional altitude mode and its coordinates.</summary>
    public abstract class Geometry : Element
    {
        public AltitudeMode? AltitudeMode { get; set; }

        internal abstract IEnumerable<Vector> Points { get; }

        internal override void Write(XmlWriter writer)
        {
            StartElement(writer, GetType().Name);
            WriteValue(writer, "altitudeMode", AltitudeMode.HasValue ? "absolute" : null);
            WriteValue(writer, "coordinates", string.Join(" ", Points.Select(p => p.ToKml())));
            writer.WriteEndElement();
        }
    }

    /// <summary>One position.</summary>
    public sealed class Point : Geometry
    {
        public Vector Coordinate { get; set; }

        internal override IEnumerable<Vector> Points => Coordinate == null ? Enumerable.Empty<Vector>() : new[] { Coordinate };
    }

    /// <summary>A line through its coordinates, in order.</summary>
    public sealed class LineString : Geometry
    {
        public CoordinateCollection Coordinates { get; set; }

        internal override IEnumerable<Vector> Points => Coordinates ?? Enumerable.Empty<Vector>();
    }

    /// <summary>The ordered positions of a line.</summary>
    public sealed class CoordinateCollection : Collection<Vector>
    {
    }

    /// <summary>A style that features refer to by "#id", or hold inline.</summary>
    public sealed class Style : Element
    {
        public string Id { get; set; }
        public IconStyle Icon { get; set; }
        public LineStyle Line { get; set; }

        internal override void Write(XmlWriter writer)
        {
            StartElement(writer, "Style");
            if (Id != null)
            {
                writer.WriteAttributeString("id", Id);
            }
            Icon?.Write(writer);
            Line?.Write(writer);
            writer.WriteEndElement();
        }
    }

    /// <summary>The colour shared by icon and line styles.</summary>
    public abstract class ColorStyle : Element
    {
        public Color32? Color { get; set; }

        internal abstract void WriteContent(XmlWriter writer);

        internal override void Write(XmlWriter writer)
        {
            StartElement(writer, GetType().Name);
            WriteValue(writer, "color", Color?.ToString());
            WriteContent(writer);
            writer.WriteEndElement();
        }
    }

    /// <summary>How point placemarks are drawn: colour, scale and icon image.</summary>
    public sealed class IconStyle : ColorStyle
    {
        public double? Scale { get; set; }
        public IconLink Icon { get; set; }

        internal override void WriteContent(XmlWriter writer)
        {
            WriteValue(writer, "scale", Scale);
            if (Icon != null)
            {
                StartElement(writer, "Icon");
                WriteValue(writer, "href", Icon.Href.OriginalString);
                writer.WriteEndElement();
            }
        }

        /// <summary>The address of the icon image.</summary>
        public sealed class IconLink
        {
            public IconLink(Uri href)
            {
                Href = href ?? throw new ArgumentNullException(nameof(href));
            }

            internal Uri Href { get; }
        }
    }

    /// <summary>How lines are drawn: colour and width in pixels.</summary>
    public sealed class LineStyle : ColorStyle
    {
        public double? Width { get; set; }

        internal override void WriteContent(XmlWriter writer)
        {
            WriteValue(writer, "width", Width);
        }
    }

    /// <summary>
    /// Named only by a using alias in DataLogTab.KmlExport.cs, which makes none; it exists so that
    /// file compiles unchanged.
    /// </summary>
    public sealed class Image
    {
    }
}
