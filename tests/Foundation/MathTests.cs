/*
 * Checks unit conversion, linear interpolation and the least-squares intersection of 3D lines,
 * each on inputs whose answers are known exactly.
 */
using System.Collections.Generic;
using Core.Utils.Math.Geometry;
using Core.Utils.Math.Interpolation;
using Core.Utils.Types;
using Core.Utils.Units;
using Xunit;

namespace Tests.Foundation
{
    public class MathTests
    {
        [Fact]
        public void UnitsConvertBetweenMetresAndFeet()
        {
            var imperial = UnitDisplayProvider.Imperial();
            // One metre is 1 / 0.3048 = 3.280839895 feet, and converting 10 there and back must
            // return 10 to nine places.
            Assert.Equal(3.280839895, imperial.Transform(1), 9);
            Assert.Equal(10.0, imperial.ToMetric(imperial.Transform(10)), 9);
            Assert.Equal("3.280839895 ft", imperial.ValueWithSymbol(1, " "));
            Assert.Equal(2.5, UnitDisplayProvider.Metric().Transform(2.5));
            Assert.Equal("m", UnitDisplayProvider.Default().SISymbol);
        }

        [Fact]
        public void LinearInterpolationLeavesOutTheEnd()
        {
            // Four points start at x 0 and step by 10 / 4 = 2.5, stopping before the end point. y
            // follows the slope 2, so the fourth point has y 7.5 * 2 = 15.
            var points = Linear.Interpolate(new Pair<double, double>(0, 0), new Pair<double, double>(10, 20), 4);
            Assert.Equal(new[] { 0, 2.5, 5, 7.5 }, points.ConvertAll(p => p.first).ToArray());
            Assert.Equal(15, points[3].second);
        }

        [Fact]
        public void LinesIntersectWhereTheyCross()
        {
            var lines = new List<Line3d>
            {
                new Line3d(new Vector3d(0, 0, 0), new Vector3d(1, 0, 0)),
                new Line3d(new Vector3d(2, -1, 0), new Vector3d(0, 1, 0)),
                new Line3d(new Vector3d(2, 0, 5), new Vector3d(0, 0, 2)),
            };
            // Read as a point and a direction, all three lines pass through (2, 0, 0), so the best
            // fit is that point and its standard error is 0.
            var p = Intersect.lsmLinesIntersection(lines);
            Assert.Equal(2, p.X, 9);
            Assert.Equal(0, p.Y, 9);
            Assert.Equal(0, p.Z, 9);
            Assert.Equal(0, Intersect.lsmStdError(lines, p), 9);
        }
    }
}
