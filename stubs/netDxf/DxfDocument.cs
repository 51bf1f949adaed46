// Stand-in for the netDxf library, which NuGet does not serve here; holds only the members this
// program calls. This file: the document, which saves an ASCII DXF of AutoCAD R12 (AC1009), and
// the value types of the netDxf namespace.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using netDxf.Blocks;
using netDxf.Entities;
using netDxf.Tables;

namespace netDxf
{
    /// <summary>A drawing: the entities of model space, saved with the layers, text styles and blocks they use.</summary>
    public sealed class DxfDocument
    {
        public List<EntityObject> Entities { get; } = new List<EntityObject>();

        /// <summary>Writes the drawing to path as ASCII DXF R12: HEADER, TABLES, BLOCKS, ENTITIES and EOF.</summary>
        public void Save(string path)
        {
            List<Block> blocks = Distinct(Entities.OfType<Insert>().Select(i => i.Block), b => b.Name);
            List<EntityObject> all = Entities.Concat(blocks.SelectMany(b => b.Entities)).ToList();
            List<Layer> layers = Distinct(new[] { new Layer("0") }.Concat(all.Select(e => e.Layer)), l => l.Name);
            List<TextStyle> styles = Distinct(all.OfType<Text>().Select(t => t.Style), s => s.Name);

            using (var dxf = new DxfWriter(path))
            {
                dxf.StartSection("HEADER");
                dxf.Write(9, "$ACADVER");
                dxf.Write(1, "AC1009");
                dxf.Write(0, "ENDSEC");

                dxf.StartSection("TABLES");
                dxf.StartTable("LTYPE", 1);
                dxf.Write(0, "LTYPE");
                dxf.Write(2, "CONTINUOUS");
                dxf.Write(70, "0");
                dxf.Write(3, "Solid line");
                dxf.Write(72, "65");
                dxf.Write(73, "0");
                dxf.Write(40, 0.0);
                dxf.Write(0, "ENDTAB");
                dxf.StartTable("LAYER", layers.Count);
                foreach (Layer layer in layers)
                {
                    layer.Write(dxf);
                }
                dxf.Write(0, "ENDTAB");
                dxf.StartTable("STYLE", styles.Count);
                foreach (TextStyle style in styles)
                {
                    style.Write(dxf);
                }
                dxf.Write(0, "ENDTAB");
                dxf.Write(0, "ENDSEC");

                dxf.StartSection("BLOCKS");
                foreach (Block block in blocks)
                {
                    block.Write(dxf);
                }
                dxf.Write(0, "ENDSEC");

                dxf.StartSection("ENTITIES");
                foreach (EntityObject entity in Entities)
                {
                    entity.Write(dxf);
                }
                dxf.Write(0, "ENDSEC");
                dxf.Write(0, "EOF");
            }
        }

        /// <summary>The first item of each name; DXF table and block names ignore case.</summary>
        private static List<T> Distinct<T>(IEnumerable<T> items, Func<T, string> name)
        {
            return items.GroupBy(name, StringComparer.OrdinalIgnoreCase).Select(g => g.First()).ToList();
        }
    }

    /// <summary>A point or offset in drawing units.</summary>
    public struct Vector3
    {
        public Vector3(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public static Vector3 Zero => new Vector3(0, 0, 0);

        public double X { get; set; }
        public double Y { get; set; }
        public double Z { get; set; }
    }

    /// <summary>Line weights in hundredths of a millimetre.</summary>
    public enum Lineweight
    {
        W90 = 90,
    }

    /// <summary>
    /// An AutoCAD Color Index colour. A colour given as red, green and blue takes the nearest
    /// index, since R12 files hold indexes only.
    /// </summary>
    public sealed class AciColor
    {
        private static readonly double[] Brightness = { 1.0, 0.65, 0.5, 0.3, 0.15 };

        private AciColor(short index)
        {
            Index = index;
        }

        public AciColor(byte r, byte g, byte b)
        {
            Index = Enumerable.Range(1, 249)
                .OrderBy(i => Distance(Rgb(i), r, g, b))
                .Select(i => (short)i)
                .First();
        }

        public static AciColor Magenta => new AciColor(6);
        public static AciColor DarkGray => new AciColor(8);
        public static AciColor LightGray => new AciColor(9);
        internal static AciColor White => new AciColor(7);

        internal short Index { get; }

        private static double Distance(double[] rgb, byte r, byte g, byte b)
        {
            return Math.Pow(rgb[0] - r, 2) + Math.Pow(rgb[1] - g, 2) + Math.Pow(rgb[2] - b, 2);
        }

        /// <summary>
        /// The standard palette: 1-6 are the pure hues, 7 white, 8 and 9 greys; 10-249 go round
        /// the hues in 15-degree steps, ten to a hue, falling through five brightnesses, the odd
        /// entries half saturated.
        /// </summary>
        private static double[] Rgb(int index)
        {
            if (index >= 7 && index <= 9)
            {
                double grey = index == 7 ? 255 : index == 8 ? 128 : 192;
                return new[] { grey, grey, grey };
            }
            double hue = index < 7 ? (index - 1) * 60 : (index / 10 - 1) * 15;
            int shade = index < 7 ? 0 : index % 10;
            double h = hue / 60;
            double x = 1 - Math.Abs(h % 2 - 1);
            double[] rgb;
            switch ((int)h)
            {
                case 0: rgb = new[] { 1, x, 0 }; break;
                case 1: rgb = new[] { x, 1, 0 }; break;
                case 2: rgb = new[] { 0, 1, x }; break;
                case 3: rgb = new[] { 0, x, 1 }; break;
                case 4: rgb = new[] { x, 0, 1 }; break;
                default: rgb = new[] { 1, 0, x }; break;
            }
            double value = Brightness[shade / 2] * 255;
            return rgb.Select(c => (shade % 2 == 1 ? 0.5 + c / 2 : c) * value).ToArray();
        }
    }

    /// <summary>Writes group code and value pairs, one to a line, in ASCII.</summary>
    internal sealed class DxfWriter : IDisposable
    {
        private readonly StreamWriter writer;

        public DxfWriter(string path)
        {
            writer = new StreamWriter(path, false, Encoding.ASCII) { NewLine = "\r\n" };
        }

        /// <summary>Writes a pair; characters outside ASCII become \U+XXXX, as DXF escapes them.</summary>
        public void Write(int code, string value)
        {
            var text = new StringBuilder();
            foreach (char c in value ?? "")
            {
                text.Append(c < 127 ? c.ToString() : "\\U+" + ((int)c).ToString("X4", CultureInfo.InvariantCulture));
            }
            writer.WriteLine(code.ToString(CultureInfo.InvariantCulture).PadLeft(3));
            writer.WriteLine(text.ToString());
        }

        public void Write(int code, double value)
        {
            Write(code, value.ToString("0.0###############", CultureInfo.InvariantCulture));
        }

        /// <summary>Writes X, Y and Z with codes first, first + 10 and first + 20.</summary>
        public void Write(int first, Vector3 point)
        {
            Write(first, point.X);
            Write(first + 10, point.Y);
            Write(first + 20, point.Z);
        }

        public void StartSection(string name)
        {
            Write(0, "SECTION");
            Write(2, name);
        }

        public void StartTable(string name, int count)
        {
            Write(0, "TABLE");
            Write(2, name);
            Write(70, count.ToString(CultureInfo.InvariantCulture));
        }

        public void Dispose()
        {
            writer.Dispose();
        }
    }
}
