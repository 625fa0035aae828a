using System.Collections.Generic;
using Telviren.SDK.Data.Types;

namespace Telviren.SDK.Math.Geometries
{
    /// <summary>
    /// Builds shapes as point matrices (one row x, y, z per point) in a local metric frame
    /// (east, north, up) around a reference point (a 1 x 3 row).
    /// </summary>
    public static class MatrixtGeometryProvider
    {
        /// <summary>
        /// A width (east) by height (north) rectangle centred on the reference, as a closed ring.
        /// </summary>
        public static GeneralMatrix Tile(GeneralMatrix reference, double height, double width)
        {
            double w = width / 2, h = height / 2;
            return Points(reference, new[] { new[] { -w, -h }, new[] { w, -h }, new[] { w, h }, new[] { -w, h }, new[] { -w, -h } });
        }

        /// <summary>
        /// The arc of the given radius from startAngle to stopAngle (degrees, counter-clockwise
        /// from east) in segments pieces, as a closed ring; toCenter makes it a sector through
        /// the reference.
        /// </summary>
        public static GeneralMatrix Arc(GeneralMatrix reference, double radius, double startAngle, double stopAngle, int segments, bool toCenter)
        {
            var points = new List<double[]>();
            if (toCenter) points.Add(new[] { 0.0, 0.0 });
            for (var i = 0; i <= segments; i++)
            {
                var angle = (startAngle + (stopAngle - startAngle) * i / segments) * System.Math.PI / 180.0;
                points.Add(new[] { radius * System.Math.Cos(angle), radius * System.Math.Sin(angle) });
            }
            points.Add(points[0]);
            return Points(reference, points);
        }

        /// <summary>
        /// The lines of a grid over a width (east) by height (north) rectangle from the
        /// reference, spaced step apart: pairs of rows, each pair the two ends of one line.
        /// </summary>
        public static GeneralMatrix Grid(GeneralMatrix reference, double width, double height, double step)
        {
            var points = new List<double[]>();
            for (var x = 0.0; x <= width + 1e-9; x += step)
            {
                points.Add(new[] { x, 0.0 });
                points.Add(new[] { x, height });
            }
            for (var y = 0.0; y <= height + 1e-9; y += step)
            {
                points.Add(new[] { 0.0, y });
                points.Add(new[] { width, y });
            }
            return Points(reference, points);
        }

        private static GeneralMatrix Points(GeneralMatrix reference, IList<double[]> offsets)
        {
            var result = new GeneralMatrix(offsets.Count, 3);
            for (var i = 0; i < offsets.Count; i++)
            {
                result.SetElement(i, 0, reference.GetElement(0, 0) + offsets[i][0]);
                result.SetElement(i, 1, reference.GetElement(0, 1) + offsets[i][1]);
                result.SetElement(i, 2, reference.GetElement(0, 2));
            }
            return result;
        }
    }
}
