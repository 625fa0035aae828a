// Stand-in for BruTile 0.x: extents, tile indexes, tile sources and tile schemas.
using System;
using System.Collections.Generic;

namespace BruTile
{
    /// <summary>A box in world coordinates.</summary>
    [Serializable]
    public struct Extent
    {
        /// <summary>Creates the box.</summary>
        public Extent(double minX, double minY, double maxX, double maxY)
        {
            MinX = minX;
            MinY = minY;
            MaxX = maxX;
            MaxY = maxY;
        }

        public double MinX { get; private set; }

        public double MinY { get; private set; }

        public double MaxX { get; private set; }

        public double MaxY { get; private set; }

        public double Width
        {
            get { return MaxX - MinX; }
        }

        public double Height
        {
            get { return MaxY - MinY; }
        }

        /// <summary>The overlap of the two boxes (negative size when they do not meet).</summary>
        public Extent Intersect(Extent other)
        {
            return new Extent(Math.Max(MinX, other.MinX), Math.Max(MinY, other.MinY),
                Math.Min(MaxX, other.MaxX), Math.Min(MaxY, other.MaxY));
        }

        public override string ToString()
        {
            return string.Format("{0},{1},{2},{3}", MinX, MinY, MaxX, MaxY);
        }
    }

    /// <summary>Position of a tile: column, row and zoom level.</summary>
    [Serializable]
    public struct TileIndex
    {
        /// <summary>Creates the index.</summary>
        public TileIndex(int col, int row, int level)
        {
            Col = col;
            Row = row;
            Level = level;
        }

        public int Col { get; private set; }

        public int Row { get; private set; }

        public int Level { get; private set; }

        public override string ToString()
        {
            return string.Format("level {0}, col {1}, row {2}", Level, Col, Row);
        }
    }

    /// <summary>A tile: its index and its extent.</summary>
    [Serializable]
    public class TileInfo
    {
        public TileIndex Index { get; set; }

        public Extent Extent { get; set; }

        public override string ToString()
        {
            return Index.ToString();
        }
    }

    /// <summary>Gives the image data of a tile.</summary>
    public interface ITileProvider
    {
        /// <summary>The tile's image data, or null when there is none.</summary>
        byte[] GetTile(TileInfo tileInfo);
    }

    /// <summary>A provider with the schema of its tiles.</summary>
    public interface ITileSource
    {
        ITileProvider Provider { get; }

        ITileSchema Schema { get; }
    }

    /// <summary>How the world is cut into tiles at each level.</summary>
    public interface ITileSchema
    {
        /// <summary>The area the tiles cover.</summary>
        Extent Extent { get; }

        /// <summary>The tiles of a level that cover the extent.</summary>
        IEnumerable<TileInfo> GetTilesInView(Extent extent, int level);
    }

    /// <summary>Whether rows count up from the origin (Normal) or down from it (InvertedY).</summary>
    public enum AxisDirection
    {
        Normal,
        InvertedY
    }

    /// <summary>A tile schema given by origin, tile size and one resolution per level.</summary>
    [Serializable]
    public class TileSchema : ITileSchema
    {
        public TileSchema()
        {
            Resolutions = new List<double>();
            Width = 256;
            Height = 256;
        }

        public Extent Extent { get; set; }

        public double OriginX { get; set; }

        public double OriginY { get; set; }

        /// <summary>Tile width in pixels.</summary>
        public int Width { get; set; }

        /// <summary>Tile height in pixels.</summary>
        public int Height { get; set; }

        /// <summary>World units per pixel, by level.</summary>
        public IList<double> Resolutions { get; private set; }

        public AxisDirection Axis { get; set; }

        /// <summary>Image format of the tiles.</summary>
        public string Format { get; set; }

        public IEnumerable<TileInfo> GetTilesInView(Extent extent, int level)
        {
            var view = extent.Intersect(Extent);
            if (view.Width < 0 || view.Height < 0)
            {
                yield break;
            }
            var tileWidth = Width * Resolutions[level];
            var tileHeight = Height * Resolutions[level];
            var minCol = (int)Math.Floor((view.MinX - OriginX) / tileWidth);
            var maxCol = Math.Max(minCol, (int)Math.Ceiling((view.MaxX - OriginX) / tileWidth) - 1);
            var inverted = Axis == AxisDirection.InvertedY;
            var minRow = (int)Math.Floor((inverted ? OriginY - view.MaxY : view.MinY - OriginY) / tileHeight);
            var maxRow = Math.Max(minRow, (int)Math.Ceiling((inverted ? OriginY - view.MinY : view.MaxY - OriginY) / tileHeight) - 1);
            for (var row = minRow; row <= maxRow; row++)
            {
                for (var col = minCol; col <= maxCol; col++)
                {
                    var minX = OriginX + col * tileWidth;
                    var minY = inverted ? OriginY - (row + 1) * tileHeight : OriginY + row * tileHeight;
                    yield return new TileInfo
                    {
                        Index = new TileIndex(col, row, level),
                        Extent = new Extent(minX, minY, minX + tileWidth, minY + tileHeight)
                    };
                }
            }
        }
    }
}

namespace BruTile.PreDefined
{
    /// <summary>Spherical Mercator (EPSG:3857) world, 256 px tiles, rows counted down from the top, levels 0 to 19.</summary>
    [Serializable]
    public class SphericalMercatorInvertedWorldSchema : TileSchema
    {
        private const double Half = 20037508.342789;

        public SphericalMercatorInvertedWorldSchema()
        {
            Extent = new Extent(-Half, -Half, Half, Half);
            OriginX = -Half;
            OriginY = Half;
            Axis = AxisDirection.InvertedY;
            Format = "png";
            for (var level = 0; level < 20; level++)
            {
                Resolutions.Add(2 * Half / 256 / Math.Pow(2, level));
            }
        }
    }
}
