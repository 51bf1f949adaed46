// Stand-in for the EGIS.ShapeFileLib library, which NuGet does not serve here; holds only the
// members this program calls. The .shp, .shx and .dbf files are written by
// NetTopologySuite.IO.Esri.Shapefile.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using NetTopologySuite.IO.Esri;
using NetTopologySuite.IO.Esri.Dbf.Fields;
using NetTopologySuite.IO.Esri.Shapefiles.Writers;
using NtsPoint = NetTopologySuite.Geometries.Point;
using NtsShapeType = NetTopologySuite.IO.Esri.ShapeType;

namespace EGIS.ShapeFileLib
{
    /// <summary>A point with double coordinates: X is easting or longitude, Y northing or latitude.</summary>
    public struct PointD
    {
        public double X { get; set; }
        public double Y { get; set; }
    }

    /// <summary>Shape types, numbered as in the shapefile header.</summary>
    public enum ShapeType
    {
        Point = 1,
    }

    /// <summary>dBase field types, valued by their type letters.</summary>
    public enum DbfFieldType
    {
        Character = 'C',
        Number = 'N',
        Float = 'F',
    }

    /// <summary>One dBase column. Columns are written in array order; RecordOffset is kept only for the caller.</summary>
    public class DbfFieldDesc
    {
        public string FieldName { get; set; }
        public DbfFieldType FieldType { get; set; }
        public int FieldLength { get; set; }
        public int DecimalCount { get; set; }
        public int RecordOffset { get; set; }
    }

    /// <summary>Writes a shapefile (.shp, .shx, .dbf) one record at a time.</summary>
    public sealed class ShapeFileWriter
    {
        private readonly ShapefileWriter writer;
        private readonly DbfFieldDesc[] fields;

        private ShapeFileWriter(ShapefileWriter writer, DbfFieldDesc[] fields)
        {
            this.writer = writer;
            this.fields = fields;
        }

        /// <summary>Creates baseDir/shapeFileName.shp, .shx and .dbf with the given columns.</summary>
        public static ShapeFileWriter CreateWriter(string baseDir, string shapeFileName, ShapeType shapeType, DbfFieldDesc[] dataFieldDescs)
        {
            if (shapeType != ShapeType.Point)
            {
                throw new NotSupportedException("Only point shapefiles are written.");
            }
            DbfField[] dbfFields = dataFieldDescs.Select(ToDbfField).ToArray();
            var options = new ShapefileWriterOptions(NtsShapeType.Point, dbfFields);
            string shpPath = Path.Combine(baseDir, shapeFileName + ".shp");
            return new ShapeFileWriter(Shapefile.OpenWrite(shpPath, options), dataFieldDescs);
        }

        /// <summary>
        /// Adds one point record. fieldData holds the column values as text, in column order; a
        /// value that is empty, or that does not parse in a numeric column, is written as null.
        /// </summary>
        public void AddRecord(PointD[] points, int numPoints, string[] fieldData)
        {
            if (numPoints < 1)
            {
                throw new ArgumentException("A point record needs a point.", nameof(numPoints));
            }
            writer.Geometry = new NtsPoint(points[0].X, points[0].Y);
            for (int i = 0; i < fields.Length; i++)
            {
                string text = i < fieldData.Length ? fieldData[i] : null;
                writer.Fields[i].Value = FieldValue(fields[i], text);
            }
            writer.Write();
        }

        /// <summary>Finishes the headers and closes the files.</summary>
        public void Close()
        {
            writer.Dispose();
        }

        private static DbfField ToDbfField(DbfFieldDesc desc)
        {
            switch (desc.FieldType)
            {
                case DbfFieldType.Character:
                    return new DbfCharacterField(desc.FieldName, desc.FieldLength);
                case DbfFieldType.Number:
                    return new DbfNumericDoubleField(desc.FieldName, desc.FieldLength, desc.DecimalCount);
                default:
                    return new FloatField(desc.FieldName, desc.FieldLength, desc.DecimalCount);
            }
        }

        private static object FieldValue(DbfFieldDesc desc, string text)
        {
            if (string.IsNullOrWhiteSpace(text))
            {
                return null;
            }
            if (desc.FieldType == DbfFieldType.Character)
            {
                return text;
            }
            // The callers format numbers in the current culture; the invariant one is the fallback.
            double number;
            if (double.TryParse(text, NumberStyles.Float, CultureInfo.CurrentCulture, out number)
                || double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
            {
                return number;
            }
            return null;
        }

        /// <summary>
        /// A float column written in fixed-point form: with its declared decimals, or, where it
        /// declares none, with as many as the value needs. A value too wide for that keeps the
        /// package's exponent form.
        /// </summary>
        private sealed class FloatField : DbfFloatField
        {
            public FloatField(string name, int length, int decimals)
                : base(name, length, decimals)
            {
            }

            protected override string NumberToString(double number)
            {
                string text = number.ToString(NumericScale > 0 ? "F" + NumericScale : "R", CultureInfo.InvariantCulture);
                return text.Length <= Length ? text : base.NumberToString(number);
            }
        }
    }
}
