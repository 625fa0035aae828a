// Stand-in for SharpMap 1.x: moves geometries and boxes through a ProjNET transform.
using NetTopologySuite.Geometries;

namespace SharpMap.Layers
{
    internal static class GeometryTransform
    {
        /// <summary>
        /// The box spanned by the transformed corners; the whole plane when a corner leaves the
        /// transform's domain.
        /// </summary>
        internal static Envelope TransformBox(Envelope box, IMathTransform transform)
        {
            if (box == null || box.IsNull)
            {
                return box;
            }
            var result = new Envelope();
            foreach (var c in new[] { new Coordinate(box.MinX, box.MinY), new Coordinate(box.MaxX, box.MaxY),
                new Coordinate(box.MinX, box.MaxY), new Coordinate(box.MaxX, box.MinY) })
            {
                double x = c.X, y = c.Y;
                transform.Transform(ref x, ref y);
                if (double.IsNaN(x) || double.IsNaN(y))
                {
                    return new Envelope(double.NegativeInfinity, double.PositiveInfinity, double.NegativeInfinity, double.PositiveInfinity);
                }
                result.ExpandToInclude(x, y);
            }
            return result;
        }

        /// <summary>A transformed copy of the geometry.</summary>
        internal static IGeometry TransformGeometry(IGeometry geometry, IMathTransform transform)
        {
            if (geometry == null)
            {
                return null;
            }
            var copy = geometry.Copy();
            copy.Apply(new Mover(transform));
            return copy;
        }

        private sealed class Mover : ICoordinateSequenceFilter
        {
            private readonly IMathTransform _transform;

            public Mover(IMathTransform transform)
            {
                _transform = transform;
            }

            public bool Done
            {
                get { return false; }
            }

            public bool GeometryChanged
            {
                get { return true; }
            }

            public void Filter(CoordinateSequence seq, int i)
            {
                double x = seq.GetX(i), y = seq.GetY(i);
                _transform.Transform(ref x, ref y);
                seq.SetX(i, x);
                seq.SetY(i, y);
            }
        }
    }
}
