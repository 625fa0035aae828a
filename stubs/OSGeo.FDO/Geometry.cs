// Stand-in for OSGeo FDO: geometries and the FGF geometry factory. FGF bytes are WKB here,
// written and read by NetTopologySuite; the FDO geometry interfaces wrap NTS geometries.
using System;
using System.Collections.ObjectModel;
using System.Linq;
using NetTopologySuite.IO;
using Nts = NetTopologySuite.Geometries;
using FdoException = OSGeo.FDO.Common.Exception;

namespace OSGeo.FDO.Geometry
{
    /// <summary>
    /// A geometry.
    /// </summary>
    public interface IGeometry : IDisposable
    {
        /// <summary>
        /// The bounding box.
        /// </summary>
        IEnvelope Envelope { get; }
    }

    /// <summary>
    /// A bounding box.
    /// </summary>
    public interface IEnvelope : IDisposable
    {
        /// <summary>Lower X.</summary>
        double MinX { get; }

        /// <summary>Lower Y.</summary>
        double MinY { get; }

        /// <summary>Upper X.</summary>
        double MaxX { get; }

        /// <summary>Upper Y.</summary>
        double MaxY { get; }
    }

    /// <summary>
    /// A position; Z is NaN for 2D data.
    /// </summary>
    public interface IDirectPosition
    {
        /// <summary>X.</summary>
        double X { get; }

        /// <summary>Y.</summary>
        double Y { get; }

        /// <summary>Z (NaN for 2D data).</summary>
        double Z { get; }
    }

    /// <summary>
    /// The positions of a line or ring.
    /// </summary>
    public class DirectPositionCollection : Collection<IDirectPosition>
    {
    }

    /// <summary>
    /// A point.
    /// </summary>
    public interface IPoint : IGeometry
    {
        /// <summary>The position.</summary>
        IDirectPosition Position { get; }
    }

    /// <summary>
    /// A line string.
    /// </summary>
    public interface ILineString : IGeometry
    {
        /// <summary>The positions.</summary>
        DirectPositionCollection Positions { get; }
    }

    /// <summary>
    /// A closed ring of a polygon.
    /// </summary>
    public interface ILinearRing : IDisposable
    {
        /// <summary>The positions.</summary>
        DirectPositionCollection Positions { get; }
    }

    /// <summary>
    /// A polygon: one exterior ring and any interior rings.
    /// </summary>
    public interface IPolygon : IGeometry
    {
        /// <summary>The outer ring.</summary>
        ILinearRing ExteriorRing { get; }

        /// <summary>Number of holes.</summary>
        int InteriorRingCount { get; }

        /// <summary>A hole.</summary>
        ILinearRing GetInteriorRing(int index);
    }

    /// <summary>
    /// A set of line strings.
    /// </summary>
    public interface IMultiLineString : IGeometry
    {
        /// <summary>Number of parts.</summary>
        int Count { get; }

        /// <summary>A part.</summary>
        ILineString this[int index] { get; }
    }

    /// <summary>
    /// A set of polygons.
    /// </summary>
    public interface IMultiPolygon : IGeometry
    {
        /// <summary>Number of parts.</summary>
        int Count { get; }

        /// <summary>A part.</summary>
        IPolygon this[int index] { get; }
    }

    /// <summary>
    /// Turns FGF bytes into geometries and back (WKB in this stand-in).
    /// </summary>
    public class FgfGeometryFactory : IDisposable
    {
        /// <summary>
        /// Reads a geometry from FGF bytes; throws <see cref="FdoException"/> for bad bytes.
        /// </summary>
        public IGeometry CreateGeometryFromFgf(byte[] fgf)
        {
            try
            {
                return Wrap(new WKBReader().Read(fgf));
            }
            catch (System.Exception ex)
            {
                throw new FdoException("Invalid FGF geometry.", ex);
            }
        }

        /// <summary>
        /// Parses geometry text (WKT).
        /// </summary>
        public IGeometry CreateGeometry(string text)
        {
            try
            {
                return Wrap(new WKTReader().Read(text));
            }
            catch (System.Exception ex)
            {
                throw new FdoException("Invalid geometry text.", ex);
            }
        }

        /// <summary>
        /// The FGF bytes of a geometry made by this factory.
        /// </summary>
        public byte[] GetFgf(IGeometry geometry)
        {
            return ToFgf(((Geom)geometry).Inner);
        }

        /// <summary>
        /// Releases the factory.
        /// </summary>
        public void Dispose()
        {
        }

        internal static byte[] ToFgf(Nts.Geometry g)
        {
            bool hasZ = g.Coordinates.Any(c => !double.IsNaN(c.Z));
            return new WKBWriter(ByteOrder.LittleEndian, false, hasZ).Write(g);
        }

        private static IGeometry Wrap(Nts.Geometry g)
        {
            if (g is Nts.Point)
            {
                return new Point((Nts.Point)g);
            }
            if (g is Nts.LineString)
            {
                return new LineString((Nts.LineString)g);
            }
            if (g is Nts.Polygon)
            {
                return new Polygon((Nts.Polygon)g);
            }
            if (g is Nts.MultiLineString)
            {
                return new MultiLineString((Nts.MultiLineString)g);
            }
            if (g is Nts.MultiPolygon)
            {
                return new MultiPolygon((Nts.MultiPolygon)g);
            }
            return new Geom(g);
        }

        private static DirectPositionCollection Positions(Nts.Geometry g)
        {
            var positions = new DirectPositionCollection();
            foreach (Nts.Coordinate c in g.Coordinates)
            {
                positions.Add(new Position(c));
            }
            return positions;
        }

        private class Position : IDirectPosition
        {
            public Position(Nts.Coordinate c)
            {
                X = c.X;
                Y = c.Y;
                Z = c.Z;
            }

            public double X { get; private set; }

            public double Y { get; private set; }

            public double Z { get; private set; }
        }

        private class Envelope : IEnvelope
        {
            private readonly Nts.Envelope _e;

            public Envelope(Nts.Envelope e)
            {
                _e = e;
            }

            public double MinX { get { return _e.MinX; } }

            public double MinY { get { return _e.MinY; } }

            public double MaxX { get { return _e.MaxX; } }

            public double MaxY { get { return _e.MaxY; } }

            public void Dispose()
            {
            }
        }

        private class Geom : IGeometry
        {
            public Geom(Nts.Geometry g)
            {
                Inner = g;
            }

            public Nts.Geometry Inner { get; private set; }

            public IEnvelope Envelope
            {
                get { return new Envelope(Inner.EnvelopeInternal); }
            }

            public void Dispose()
            {
            }
        }

        private class Point : Geom, IPoint
        {
            public Point(Nts.Point g) : base(g) { }

            public IDirectPosition Position
            {
                get { return new Position(Inner.Coordinate); }
            }
        }

        private class LineString : Geom, ILineString, ILinearRing
        {
            public LineString(Nts.LineString g) : base(g) { }

            public DirectPositionCollection Positions
            {
                get { return FgfGeometryFactory.Positions(Inner); }
            }
        }

        private class Polygon : Geom, IPolygon
        {
            private readonly Nts.Polygon _p;

            public Polygon(Nts.Polygon g) : base(g) { _p = g; }

            public ILinearRing ExteriorRing
            {
                get { return new LineString(_p.ExteriorRing); }
            }

            public int InteriorRingCount
            {
                get { return _p.NumInteriorRings; }
            }

            public ILinearRing GetInteriorRing(int index)
            {
                return new LineString(_p.GetInteriorRingN(index));
            }
        }

        private class MultiLineString : Geom, IMultiLineString
        {
            public MultiLineString(Nts.MultiLineString g) : base(g) { }

            public int Count
            {
                get { return Inner.NumGeometries; }
            }

            public ILineString this[int index]
            {
                get { return new LineString((Nts.LineString)Inner.GetGeometryN(index)); }
            }
        }

        private class MultiPolygon : Geom, IMultiPolygon
        {
            public MultiPolygon(Nts.MultiPolygon g) : base(g) { }

            public int Count
            {
                get { return Inner.NumGeometries; }
            }

            public IPolygon this[int index]
            {
                get { return new Polygon((Nts.Polygon)Inner.GetGeometryN(index)); }
            }
        }
    }
}
