// Stand-in for the netDxf library, which NuGet does not serve here; holds only the members this
// program calls. This file: the entities, table entries and blocks, each writing its own R12 groups.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using netDxf.Blocks;
using netDxf.Entities;
using netDxf.Tables;

namespace netDxf.Entities
{
    /// <summary>A drawing entity on a layer; layer "0" unless set.</summary>
    public abstract class EntityObject
    {
        public Layer Layer { get; set; } = new Layer("0");

        internal abstract void Write(DxfWriter dxf);

        /// <summary>Writes the entity type and its layer.</summary>
        internal void Start(DxfWriter dxf, string type)
        {
            dxf.Write(0, type);
            dxf.Write(8, Layer.Name);
        }
    }

    /// <summary>A point.</summary>
    public sealed class Point : EntityObject
    {
        private readonly Vector3 position;

        public Point(Vector3 position)
        {
            this.position = position;
        }

        internal override void Write(DxfWriter dxf)
        {
            Start(dxf, "POINT");
            dxf.Write(10, position);
        }
    }

    /// <summary>
    /// A 3D polyline through its vertexes. R12 has no line weights, so Lineweight is kept on the
    /// object but not written.
    /// </summary>
    public sealed class Polyline3D : EntityObject
    {
        private readonly List<Vector3> vertexes;

        public Polyline3D(IEnumerable<Vector3> vertexes)
        {
            this.vertexes = vertexes.ToList();
        }

        public Lineweight Lineweight { get; set; }

        internal override void Write(DxfWriter dxf)
        {
            Start(dxf, "POLYLINE");
            dxf.Write(66, "1");
            dxf.Write(10, Vector3.Zero);
            dxf.Write(70, "8");
            foreach (Vector3 vertex in vertexes)
            {
                Start(dxf, "VERTEX");
                dxf.Write(10, vertex);
                dxf.Write(70, "32");
            }
            Start(dxf, "SEQEND");
        }
    }

    /// <summary>A single line of text.</summary>
    public sealed class Text : EntityObject
    {
        private readonly string value;
        private readonly Vector3 position;
        private readonly double height;

        public Text(string text, Vector3 position, double height, TextStyle style)
        {
            value = text;
            this.position = position;
            this.height = height;
            Style = style;
        }

        internal TextStyle Style { get; }

        internal override void Write(DxfWriter dxf)
        {
            Start(dxf, "TEXT");
            dxf.Write(10, position);
            dxf.Write(40, height);
            dxf.Write(1, value);
            dxf.Write(7, Style.Name);
        }
    }

    /// <summary>A reference to a block, placed at a position.</summary>
    public sealed class Insert : EntityObject
    {
        private readonly Vector3 position;

        public Insert(Block block, Vector3 position)
        {
            Block = block;
            this.position = position;
        }

        internal Block Block { get; }

        internal override void Write(DxfWriter dxf)
        {
            Start(dxf, "INSERT");
            dxf.Write(2, Block.Name);
            dxf.Write(10, position);
        }
    }
}

namespace netDxf.Tables
{
    /// <summary>A layer, white unless its colour is set.</summary>
    public sealed class Layer
    {
        public Layer(string name)
        {
            Name = name;
        }

        public AciColor Color { get; set; } = AciColor.White;

        internal string Name { get; }

        internal void Write(DxfWriter dxf)
        {
            dxf.Write(0, "LAYER");
            dxf.Write(2, Name);
            dxf.Write(70, "0");
            dxf.Write(62, Color.Index.ToString(CultureInfo.InvariantCulture));
            dxf.Write(6, "CONTINUOUS");
        }
    }

    /// <summary>A text style: a name and the font file it draws with.</summary>
    public sealed class TextStyle
    {
        private readonly string font;

        public TextStyle(string name, string font)
        {
            Name = name;
            this.font = font;
        }

        internal string Name { get; }

        internal void Write(DxfWriter dxf)
        {
            dxf.Write(0, "STYLE");
            dxf.Write(2, Name);
            dxf.Write(70, "0");
            dxf.Write(40, 0.0);
            dxf.Write(41, 1.0);
            dxf.Write(50, 0.0);
            dxf.Write(71, "0");
            dxf.Write(42, 2.5);
            dxf.Write(3, font);
            dxf.Write(4, "");
        }
    }
}

namespace netDxf.Blocks
{
    /// <summary>A named group of entities, drawn wherever an Insert refers to it.</summary>
    public sealed class Block
    {
        public Block(string name)
        {
            Name = name;
        }

        public List<EntityObject> Entities { get; } = new List<EntityObject>();

        internal string Name { get; }

        internal void Write(DxfWriter dxf)
        {
            dxf.Write(0, "BLOCK");
            dxf.Write(8, "0");
            dxf.Write(2, Name);
            dxf.Write(70, "0");
            dxf.Write(10, Vector3.Zero);
            dxf.Write(3, Name);
            foreach (EntityObject entity in Entities)
            {
                entity.Write(dxf);
            }
            dxf.Write(0, "ENDBLK");
            dxf.Write(8, "0");
        }
    }
}
