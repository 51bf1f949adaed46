// Stand-in for the SharpKml library, which NuGet does not serve here; holds only the members this
// program calls. This file: KmlFile of SharpKml.Engine, which saves a KML 2.2 document.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using SharpKml.Dom;

namespace SharpKml.Engine
{
    /// <summary>A KML document ready to be saved.</summary>
    public sealed class KmlFile
    {
        private readonly Element root;

        private KmlFile(Element root)
        {
            this.root = root;
        }

        /// <summary>
        /// Wraps root for saving. Unless duplicates is true, a style id used twice throws
        /// InvalidOperationException, since "#id" references would then be ambiguous.
        /// </summary>
        public static KmlFile Create(Element root, bool duplicates)
        {
            if (root == null)
            {
                throw new ArgumentNullException(nameof(root));
            }
            if (!duplicates)
            {
                Feature top = root is Kml kml ? kml.Feature : root as Feature;
                string repeated = StyleIds(top).GroupBy(id => id).FirstOrDefault(g => g.Count() > 1)?.Key;
                if (repeated != null)
                {
                    throw new InvalidOperationException("Duplicate id: " + repeated);
                }
            }
            return new KmlFile(root);
        }

        /// <summary>Writes the document as UTF-8 XML; the stream is left open.</summary>
        public void Save(Stream stream)
        {
            var settings = new XmlWriterSettings { Encoding = new UTF8Encoding(false), Indent = true, CloseOutput = false };
            using (XmlWriter writer = XmlWriter.Create(stream, settings))
            {
                writer.WriteStartDocument();
                root.Write(writer);
                writer.WriteEndDocument();
            }
        }

        private static IEnumerable<string> StyleIds(Feature feature)
        {
            if (feature == null)
            {
                return Enumerable.Empty<string>();
            }
            return feature.Styles.Select(s => s.Id).Where(id => id != null).Concat(feature.Children.SelectMany(StyleIds));
        }
    }
}
