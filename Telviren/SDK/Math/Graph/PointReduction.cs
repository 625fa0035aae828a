/*
 * Thins a polyline of tagged points by marking which ones to keep. The public Reduce marks both
 * end points, and the private Reduce recursively splits each span at its farthest interior point
 * while that point lies beyond the tolerance. The marks then filter the input, so the kept points
 * stay in their original order.
 */
using System.Collections.Generic;
using System.Linq;

namespace Telviren.SDK.Data.Types.Mathematics
{
    /// <summary>
    /// A plane point that carries an object of the caller's.
    /// </summary>
    public class Point
    {
        public double X { get; set; }

        public double Y { get; set; }

        public object Tag { get; set; }

        public Point(double x, double y, object tag)
        {
            X = x;
            Y = y;
            Tag = tag;
        }
    }
}

namespace Telviren.SDK.Math.Graph
{
    using Telviren.SDK.Data.Types.Mathematics;

    public static class PointReduction
    {
        /// <summary>
        /// Ramer-Douglas-Peucker reduction of a polyline.
        /// </summary>
        public static class RamerDouglasPeuker
        {
            /// <summary>
            /// Returns the points, in their order, that keep the line within tolerance of the
            /// original; the first and last points are always kept.
            /// </summary>
            public static List<Point> Reduce(List<Point> points, double tolerance)
            {
                // Null gives an empty list and fewer than three points gives a copy, so the caller
                // never gets its own list back.
                if (points == null || points.Count < 3) return points == null ? new List<Point>() : points.ToList();
                var keep = new bool[points.Count];
                keep[0] = keep[points.Count - 1] = true;
                Reduce(points, 0, points.Count - 1, tolerance, keep);
                return points.Where((p, i) => keep[i]).ToList();
            }

            private static void Reduce(List<Point> points, int first, int last, double tolerance, bool[] keep)
            {
                var maxDistance = 0.0;
                var index = first;
                for (var i = first + 1; i < last; i++)
                {
                    var distance = Distance(points[i], points[first], points[last]);
                    if (distance > maxDistance)
                    {
                        maxDistance = distance;
                        index = i;
                    }
                }

                // The test is strictly greater, so a point exactly at the tolerance is dropped; a
                // span with no such point keeps nothing between its ends.
                if (maxDistance > tolerance)
                {
                    keep[index] = true;
                    // The split point is the end of the first half and the start of the second,
                    // and it is already marked, so every span recursed into has both ends kept.
                    Reduce(points, first, index, tolerance, keep);
                    Reduce(points, index, last, tolerance, keep);
                }
            }

            private static double Distance(Point p, Point a, Point b)
            {
                var dx = b.X - a.X;
                var dy = b.Y - a.Y;
                var length = System.Math.Sqrt(dx * dx + dy * dy);
                // When the ends coincide, as in a closed ring, there is no line, so the distance
                // to the end point is used instead.
                if (length == 0) return System.Math.Sqrt((p.X - a.X) * (p.X - a.X) + (p.Y - a.Y) * (p.Y - a.Y));
                // This is the cross product divided by the chord length, which gives the distance
                // to the infinite line through a and b. For a=(0,0), b=(4,0), p=(2,3): |0·2 − 4·3
                // + 4·0 − 0·0| / 4 = 3.
                return System.Math.Abs(dy * p.X - dx * p.Y + b.X * a.Y - b.Y * a.X) / length;
            }
        }
    }
}
