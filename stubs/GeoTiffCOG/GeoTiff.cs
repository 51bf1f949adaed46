// Stand-in for the GeoTiffCOG library, which NuGet does not serve. It holds only the members the
// program calls and reads a geoid grid (one 32-bit float sample per pixel, georeferenced by its
// pixel scale and tie point) with BitMiracle.LibTiff.NET. It downloads nothing: a remote grid must
// already be in the cache folder, else the program's CdnOfflineException is thrown.
using System;
using System.IO;
using BitMiracle.LibTiff.Classic;
using dorriFen;

namespace GeoTiffCOG
{
    public class GeoTiff
    {
        private readonly string path;
        private static readonly Tiff.TiffExtendProc parentExtender;

        /// <summary>
        /// LibTiff.NET does not know the two GeoTIFF georeferencing tags; they are made known here.
        /// </summary>
        static GeoTiff()
        {
            parentExtender = Tiff.SetTagExtender(tif =>
            {
                tif.MergeFieldInfo(new[]
                {
                    new TiffFieldInfo(TiffTag.GEOTIFF_MODELPIXELSCALETAG, -1, -1, TiffType.DOUBLE, FieldBit.Custom, false, true, "ModelPixelScale"),
                    new TiffFieldInfo(TiffTag.GEOTIFF_MODELTIEPOINTTAG, -1, -1, TiffType.DOUBLE, FieldBit.Custom, false, true, "ModelTiepoint"),
                }, 2);
                parentExtender?.Invoke(tif);
            });
        }

        public GeoTiff(string path)
        {
            this.path = path;
        }

        public GeoTiff(Uri url, string cacheFolder)
        {
            path = url.IsFile ? url.LocalPath : Path.Combine(cacheFolder, Path.GetFileName(url.LocalPath));
            if (!File.Exists(path))
                throw new CdnOfflineException();
        }

        /// <summary>
        /// The value of the pixel that covers the position. A position outside the grid throws
        /// ArgumentOutOfRangeException; a grid of another sample type throws FormatException.
        /// </summary>
        public float GetElevationAtLatLon(double latitude, double longitude)
        {
            using (Tiff tif = Tiff.Open(path, "r") ?? throw new FileNotFoundException(path))
            {
                if (tif.GetField(TiffTag.BITSPERSAMPLE)[0].ToInt() != 32 || tif.GetField(TiffTag.SAMPLEFORMAT)?[0].ToInt() != (int)SampleFormat.IEEEFP)
                    throw new FormatException("not a 32-bit float grid: " + path);
                double[] scale = tif.GetField(TiffTag.GEOTIFF_MODELPIXELSCALETAG)[1].ToDoubleArray();
                double[] tie = tif.GetField(TiffTag.GEOTIFF_MODELTIEPOINTTAG)[1].ToDoubleArray();
                int x = (int)Math.Floor((longitude - tie[3]) / scale[0] + tie[0]);
                int y = (int)Math.Floor((tie[4] - latitude) / scale[1] + tie[1]);
                int width = tif.GetField(TiffTag.IMAGEWIDTH)[0].ToInt(), height = tif.GetField(TiffTag.IMAGELENGTH)[0].ToInt();
                if (x < 0 || y < 0 || x >= width || y >= height)
                    throw new ArgumentOutOfRangeException(nameof(latitude), "position outside the grid");

                byte[] buffer;
                int offset;
                if (tif.IsTiled())
                {
                    int tileWidth = tif.GetField(TiffTag.TILEWIDTH)[0].ToInt(), tileHeight = tif.GetField(TiffTag.TILELENGTH)[0].ToInt();
                    buffer = new byte[tif.TileSize()];
                    tif.ReadEncodedTile(tif.ComputeTile(x, y, 0, 0), buffer, 0, buffer.Length);
                    offset = ((y % tileHeight) * tileWidth + x % tileWidth) * 4;
                }
                else
                {
                    buffer = new byte[tif.ScanlineSize()];
                    tif.ReadScanline(buffer, y);
                    offset = x * 4;
                }
                return BitConverter.ToSingle(buffer, offset);
            }
        }
    }
}
