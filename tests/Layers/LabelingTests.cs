/*
 * Checks how features become label text. The measurement layer's labeler gives area for a flat
 * polygon, sloped area plus height for a tilted one, length for a line and nothing for a point.
 * The composite labeler joins its parts' labels and skips those that give none. At builds
 * coordinates in metres around a fixed origin, and Polygon wraps a ring in a feature. Each test
 * runs under the invariant culture, which the constructor sets and Dispose restores, because
 * labels are formatted in the current culture.
 */
using System.Globalization;
using System.Threading;
using Core.Layers.FeatureLabeling;
using Core.Layers.Interfaces;
using Core.Layers.Types;
using Core.Utils.Gis;
using NetTopologySuite.Features;
using NetTopologySuite.Geometries;
using Xunit;

namespace Tests.Layers
{
    public class LabelingTests : System.IDisposable
    {
        /// <summary>
        /// Read when xUnit creates the class for a test, before the constructor switches the thread
        /// to the invariant culture, so that Dispose can put the caller's culture back.
        /// </summary>
        private readonly CultureInfo _culture = Thread.CurrentThread.CurrentCulture;

        // The labels are formatted in the current culture.
        public LabelingTests()
        {
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
        }

        public void Dispose()
        {
            Thread.CurrentThread.CurrentCulture = _culture;
        }

        /// <summary>
        /// Metres north and east of (52 N, 5 E) in degrees, with a height.
        /// </summary>
        private static Coordinate At(double north, double east, double z = double.NaN)
        {
            // Metres per degree of latitude on a sphere of radius 6371 km, about 111195. A degree
            // of longitude is shorter by cos 52°, about 0.616, so 10 m east is about 0.000146° and
            // 10 m north is about 0.0000899°.
            double metresPerDegree = 6371000 * System.Math.PI / 180;
            return new CoordinateZ(5 + east / (metresPerDegree * System.Math.Cos(52 * System.Math.PI / 180)), 52 + north / metresPerDegree, z);
        }

        private static Feature Polygon(params Coordinate[] ring)
        {
            return new Feature(new Polygon(new LinearRing(ring)), new AttributesTable());
        }

        [Fact]
        public void MeasurementLabelsGiveAreaLengthAndHeightByGeometry()
        {
            var labeler = new MeasurementLayer("measure").FeatureLabeler;

            // A flat 10 m square: only its area.
            var flat = Polygon(At(0, 0, 0), At(0, 10, 0), At(10, 10, 0), At(10, 0, 0), At(0, 0, 0));
            // With every height 0 the square is flat, so the label carries one value and its unit,
            // and no height line.
            string area = labeler.GetLabelForFeature(flat);
            Assert.EndsWith(" m²", area);
            Assert.Equal(100.0, double.Parse(area.Split(' ')[0], CultureInfo.InvariantCulture), 0);

            // A square rising 3 m to the north: its area along the slope and its height.
            var sloped = Polygon(At(0, 0, 0), At(0, 10, 0), At(10, 10, 3), At(10, 0, 3), At(0, 0, 0));
            string[] labels = labeler.GetLabelForFeature(sloped).Split(new[] { System.Environment.NewLine }, System.StringSplitOptions.None);
            Assert.Equal(2, labels.Length);
            // The slope over 10 m of ground rising 3 m is √(100+9) ≈ 10.44 m. Times the 10 m width
            // that gives 104.4 m², which is checked to one decimal.
            Assert.Equal(104.4, double.Parse(labels[0].Split(' ')[0], CultureInfo.InvariantCulture), 1);
            Assert.StartsWith("3.00 m", labels[1]);

            // A line: its length; a point: nothing.
            var line = new Feature(new LineString(new[] { At(0, 0), At(30, 40) }), new AttributesTable());
            // 30 m north and 40 m east is about 50 m. The expected text is computed with
            // Calculations.GetDistance and the invariant N format, which gives two decimals, so
            // the labeler has to agree with that function to those two decimals.
            Assert.Equal(string.Format(CultureInfo.InvariantCulture, "{0:N}m", Calculations.GetDistance(52, 5, line.Geometry.Coordinates[1].Y, line.Geometry.Coordinates[1].X)), labeler.GetLabelForFeature(line));
            Assert.Equal("", labeler.GetLabelForFeature(new Feature(new Point(5, 52), new AttributesTable())));
        }

        [Fact]
        public void CompositeLabelerDropsMissingLabelsAndJoinsWithItsSeparator()
        {
            var attributes = new AttributesTable();
            attributes.Add("title", "Pole");
            attributes.Add("height", null);
            var feature = new Feature(new Point(new CoordinateZ(5, 52, 2.5)), attributes);

            // The null "height" attribute and the absent "missing" attribute give no label, and no
            // separator is left behind for either of them.
            var composite = new CompositeFeatureLabeler("c", new[] { new AttributeFeatureLabeler("title"), new AttributeFeatureLabeler("height"), new AttributeFeatureLabeler("missing") }) { Separator = " | " };
            Assert.Equal("Pole", composite.GetLabelForFeature(feature));
            var both = new CompositeFeatureLabeler("c", new IFeatureLabeler[] { new AttributeFeatureLabeler("title"), new ZAxisFeatureLabeler() }) { Separator = " | " };
            // The z value of 2.5 is printed with two decimals and joined to the title by the
            // composite's separator.
            Assert.Equal("Pole | 2.50 m(↑)", both.GetLabelForFeature(feature));
        }
    }
}
