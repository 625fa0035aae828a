/*
 * Tests the GIS helpers. These are RD to WGS84 projection and back, placement of a local grid from
 * a side file, KML and DXF writing, DXF reading, and the spherical distance, bearing, area and
 * location functions. Douglas-Peucker track reduction and interpolation of GPS fixes into frames
 * are tested as well. Projection goes through ProjectionTransformProvider.Get, which returns a
 * transform for a pair of EPSG values, plus settings for a local grid. The GEOM_DIRTY_ATTRIBUTE
 * decides on the way back: a feature marked false returns to its earlier RD coordinates exactly,
 * and one marked true is recomputed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Core.Layers.Interfaces;
using Core.Utils.Algorithms.GISInterpolation;
using Core.Utils.Gis;
using Core.Utils.Gis.Projections;
using NetTopologySuite.Features;
using NetTopologySuite.Geometries;
using Xunit;

namespace Tests.Views
{
    public class GisTests
    {
        /// <summary>
        /// SRID 28992 is also the SRID the WGS84-to-RD transform sets on its output.
        /// </summary>
        private static Feature RdPoint(double x, double y)
        {
            return new Feature(new Point(x, y) { SRID = 28992 }, new AttributesTable());
        }

        [Fact]
        public void RdIsProjectedToWgs84AndBack()
        {
            var provider = new ProjectionTransformProvider();
            var origin = RdPoint(155000, 463000);
            var north = RdPoint(155000, 473000);

            // Transform returns new features, and the inputs keep their RD coordinates.
            var wgs = provider.Get(EPSG.RD, EPSG.WGS84).Transform(new[] { origin, north }).ToList();

            // Amersfoort is the origin of both series; 10 km north only the dY terms count.
            Assert.Equal(5.38720621, wgs[0].Geometry.Coordinate.X, 8);
            Assert.Equal(52.15517440, wgs[0].Geometry.Coordinate.Y, 8);
            // Here dY is 0.1 and dX is 0, so the terms in dY, dY² and dY³ get 0.1, 0.01 and 0.001.
            // The sums are in arc seconds, hence the division by 3600 to get degrees.
            Assert.Equal(5.38720621 + (0.01199 * 0.1 + 0.00022 * 0.01) / 3600, wgs[1].Geometry.Coordinate.X, 9);
            Assert.Equal(52.15517440 + (3235.65389 * 0.1 - 0.24750 * 0.01 - 0.06550 * 0.001) / 3600, wgs[1].Geometry.Coordinate.Y, 9);
            Assert.Equal(4326, wgs[0].Geometry.SRID);
            // The caller's features are copied, not changed.
            Assert.Equal(155000, origin.Geometry.Coordinate.X);

            // These features carry no dirty attribute. The origin comes back to six decimals, the
            // point 10 km north only to whole metres.
            var rd = provider.Get(EPSG.WGS84, EPSG.RD).Transform(wgs).ToList();
            Assert.Equal(155000, rd[0].Geometry.Coordinate.X, 6);
            Assert.Equal(463000, rd[0].Geometry.Coordinate.Y, 6);
            Assert.Equal(155000, rd[1].Geometry.Coordinate.X, 0);
            Assert.Equal(473000, rd[1].Geometry.Coordinate.Y, 0);
            Assert.Equal(28992, rd[1].Geometry.SRID);
        }

        [Fact]
        public void AnUnchangedFeatureGetsItsRdShadowBackExactly()
        {
            var provider = new ProjectionTransformProvider();
            var wgs = provider.Get(EPSG.RD, EPSG.WGS84).Transform(new[] { RdPoint(100000.123, 500000.456), RdPoint(90000, 400000) }).ToList();
            // The feature marked false is expected back exactly from its stored RD coordinates;
            // the one marked true is projected again.
            wgs[0].Attributes.Add(ProjectionConstants.GEOM_DIRTY_ATTRIBUTE, false);
            wgs[1].Attributes.Add(ProjectionConstants.GEOM_DIRTY_ATTRIBUTE, true);

            var rd = provider.Get(EPSG.WGS84, EPSG.RD).Transform(wgs).ToList();

            // Compared with no precision argument, so the stored value must come back unchanged.
            Assert.Equal(100000.123, rd[0].Geometry.Coordinate.X);
            Assert.Equal(500000.456, rd[0].Geometry.Coordinate.Y);
            // A changed feature is projected by the series, which agree to well within a meter.
            Assert.NotEqual(90000, rd[1].Geometry.Coordinate.X);
            Assert.Equal(90000, rd[1].Geometry.Coordinate.X, 0);
            Assert.Equal(400000, rd[1].Geometry.Coordinate.Y, 0);
        }

        [Fact]
        public void AFeatureWithoutGeometryGoesToWgs84AndBackWithoutGeometry()
        {
            var provider = new ProjectionTransformProvider();
            // A feature with a null geometry goes through both directions beside a normal one and
            // stays null.
            var wgs = provider.Get(EPSG.RD, EPSG.WGS84).Transform(new[] { RdPoint(100000.123, 500000.456), new Feature(null, new AttributesTable()) }).ToList();
            Assert.Null(wgs[1].Geometry);
            wgs[0].Attributes.Add(ProjectionConstants.GEOM_DIRTY_ATTRIBUTE, false);
            wgs[1].Attributes.Add(ProjectionConstants.GEOM_DIRTY_ATTRIBUTE, false);

            var rd = provider.Get(EPSG.WGS84, EPSG.RD).Transform(wgs).ToList();

            Assert.Equal(100000.123, rd[0].Geometry.Coordinate.X);
            Assert.Null(rd[1].Geometry);
        }

        [Fact]
        public void ASecondConversionToWgs84RenewsTheRdShadow()
        {
            var provider = new ProjectionTransformProvider();
            var wgs = provider.Get(EPSG.RD, EPSG.WGS84).Transform(new[] { RdPoint(100000.123, 500000.456) }).ToList();
            var rd = provider.Get(EPSG.WGS84, EPSG.RD).Transform(wgs).ToList();
            // Replacing the RD geometry makes the shadow from the first conversion stale.
            rd[0].Geometry = RdPoint(90000.123, 400000.456).Geometry;

            // The second conversion must store the new RD coordinates, so the not-dirty round trip
            // returns 90000.123 and not 100000.123.
            wgs = provider.Get(EPSG.RD, EPSG.WGS84).Transform(rd).ToList();
            wgs[0].Attributes.Add(ProjectionConstants.GEOM_DIRTY_ATTRIBUTE, false);
            rd = provider.Get(EPSG.WGS84, EPSG.RD).Transform(wgs).ToList();

            Assert.Equal(90000.123, rd[0].Geometry.Coordinate.X);
            Assert.Equal(400000.456, rd[0].Geometry.Coordinate.Y);
        }

        /// <summary>
        /// Minimal ILayerIOSettings for the grid test; only Options is set, with the url pointing
        /// at data.shp, beside which the side file data.gridproj is written.
        /// </summary>
        private class Settings : ILayerIOSettings
        {
            public List<KeyValuePair<string, Type>> AtrributeDefinitions { get; set; }
            public IDictionary<string, string> Options { get; set; }
            public EPSG InputFormat { get; set; }
            public EPSG OutputFormat { get; set; }
            /// <summary>
            /// MemberwiseClone is shallow, so a clone shares the same Options dictionary and
            /// attribute list.
            /// </summary>
            public object Clone() { return MemberwiseClone(); }
        }

        [Fact]
        public void ALocalGridIsPlacedAroundItsReferencePoint()
        {
            // A fresh temporary folder, deleted with all its contents in finally.
            string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(dir);
            try
            {
                // The side file of data.shp: local (1000, 2000) in half meters lies at 52N 5E.
                File.WriteAllLines(Path.Combine(dir, "data.gridproj"), new[]
                {
                    "# survey grid", "GRID_REFERENCE_X 5", "GRID_REFERENCE_Y 52", "GRID_REFERENCE_Z 0",
                    "GRID_LOCAL_X 1000", "GRID_LOCAL_Y 2000", "GRID_LOCAL_Z 0", "GRID_UNITS_IN_METERS 0.5"
                });
                var settings = new Settings { Options = new Dictionary<string, string> { { "url", Path.Combine(dir, "data.shp") } } };
                var features = new[] { new CoordinateZ(1000, 2000, 0), new CoordinateZ(1000, 2200, 0) }
                    .Select(c => new Feature(new Point(c), new AttributesTable())).ToList();

                // With UNKOWN on both sides, the settings are passed along so the grid's side file
                // can place the features.
                var placed = new ProjectionTransformProvider().Get(EPSG.UNKOWN, EPSG.UNKOWN, settings).Transform(features)
                    .Select(f => f.Geometry.Coordinate).ToList();

                // The local reference point (1000, 2000) lands exactly on the reference point at x
                // 5, y 52, z 0.
                Assert.Equal(5, placed[0].X, 9);
                Assert.Equal(52, placed[0].Y, 9);
                Assert.Equal(0, placed[0].Z, 6);
                // 200 grid units north are 100 m north.
                Assert.Equal(5, placed[1].X, 9);
                // 200 grid units at 0.5 m per unit are 100 m, checked by spherical distance within
                // half a metre.
                Assert.InRange(Calculations.GetDistance(52, 5, placed[1].Y, placed[1].X), 99.5, 100.5);
                Assert.True(placed[1].Y > 52);
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }

        private static List<Feature> SomeFeatures()
        {
            // Three features: a 3D point with a name attribute, a 2D line, and a closed triangle
            // whose attributes are null.
            var factory = new GeometryFactory();
            var attributes = new AttributesTable();
            attributes.Add("name", "lamp post");
            return new List<Feature>
            {
                new Feature(factory.CreatePoint(new CoordinateZ(5.1, 52.1, 3)), attributes),
                new Feature(factory.CreateLineString(new Coordinate[] { new Coordinate(5, 52), new Coordinate(5.5, 52.5) }), new AttributesTable()),
                new Feature(factory.CreatePolygon(new Coordinate[] { new Coordinate(0, 0), new Coordinate(1, 0), new Coordinate(1, 1), new Coordinate(0, 0) }), null)
            };
        }

        [Fact]
        public void FeaturesAreWrittenToKml()
        {
            string path = Path.GetTempFileName();
            try
            {
                using (var stream = File.Create(path))
                {
                    new KMLWriter(stream).Write(SomeFeatures());
                }

                // The KML 2.2 namespace; element lookups without it find nothing.
                XNamespace ns = "http://www.opengis.net/kml/2.2";
                var placemarks = XDocument.Load(path).Descendants(ns + "Placemark").ToList();
                Assert.Equal(3, placemarks.Count);
                // Coordinates are written lon,lat,alt, and the point's z of 3 is kept.
                Assert.Equal("5.1,52.1,3", placemarks[0].Element(ns + "Point").Element(ns + "coordinates").Value);
                Assert.Equal("lamp post", placemarks[0].Descendants(ns + "Data").Single(d => (string)d.Attribute("name") == "name").Element(ns + "value").Value);
                // 2D coordinates get altitude 0, with tuples separated by spaces.
                Assert.Equal("5,52,0 5.5,52.5,0", placemarks[1].Element(ns + "LineString").Element(ns + "coordinates").Value);
                Assert.Equal("0,0,0 1,0,0 1,1,0 0,0,0", placemarks[2].Descendants(ns + "coordinates").Single().Value);
                // A feature without attributes gets no ExtendedData.
                Assert.Null(placemarks[2].Element(ns + "ExtendedData"));
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void FeaturesAreWrittenToDxfAndReadBack()
        {
            string path = Path.GetTempFileName();
            try
            {
                using (var stream = File.Create(path))
                {
                    new CADWriter(stream, CADWriter.Format.DXF).Write(SomeFeatures());
                }
                // The DXF text must name the entity types POINT and POLYLINE.
                string text = File.ReadAllText(path);
                Assert.Contains("POINT", text);
                Assert.Contains("POLYLINE", text);

                List<Feature> read;
                using (var stream = File.OpenRead(path))
                {
                    read = new CADReader(stream, CADReader.Format.DWG).ReadAll();
                }
                // Exactly one point comes back, with its z of 3 intact.
                var point = read.Select(f => f.Geometry).OfType<Point>().Single();
                Assert.Equal(new CoordinateZ(5.1, 52.1, 3), point.Coordinate);
                Assert.Equal("POINT", read[0].Attributes["TYPE"]);
                // The triangle (0,0), (1,0), (1,1) has area 1 * 1 / 2 = 0.5, and it must come back
                // as a polygon.
                Assert.Contains(read, f => f.Geometry is Polygon && f.Geometry.Area == 0.5);
                // The line is found by its x values 5 and 5.5.
                Assert.Contains(read, f => f.Geometry.Coordinates.Select(c => c.X).SequenceEqual(new[] { 5.0, 5.5 }));
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void DistancesAndBearingsOnTheSphere()
        {
            // One thousandth of a degree along the equator is R * pi / 180000.
            double step = Calculations.EarthRadius * Math.PI / 180000;
            // 0.001 degree of arc along the equator is R * pi / 180000; checked to six decimals.
            Assert.Equal(step, Calculations.GetDistance(0, 0, 0, 0.001), 6);
            // Azimuths are degrees clockwise from north: east is 90, south 180 and west 270.
            Assert.Equal(90, Calculations.GetAzimuth(0, 0, 0, 1), 9);
            Assert.Equal(180, Calculations.GetAzimuth(1, 5, 0, 5), 9);
            Assert.Equal(270, Calculations.GetAzimuth(0, 0, 0, -1), 9);

            // Going step metres due east from the origin lands 0.001 degree east, with the
            // altitude carried over unchanged.
            var there = Calculations.GetLocation(new Calculations.GisPoint { Lat = 0, Lon = 0, Alt = 7 }, 90, step);
            Assert.Equal(0.001, there.Lon, 9);
            Assert.Equal(0, there.Lat, 9);
            Assert.Equal(7, there.Alt);

            // A right triangle with legs of 100 m east and 100 m north, and the same tilted 100 m up.
            var a = new Calculations.GisPoint { Lat = 0, Lon = 0 };
            var b = Calculations.GetLocation(a, 90, 100);
            var c = Calculations.GetLocation(a, 0, 100);
            // Legs of 100 m give 100 * 100 / 2 = 5000 square metres.
            Assert.Equal(5000, Calculations.GetArea(new List<Calculations.GisPoint> { a, b, c }), 3);
            c.Alt = 100;
            // Raising c by 100 makes leg ac sqrt(100² + 100²) = 100√2 while ab stays perpendicular
            // to it, so the area becomes 5000√2.
            Assert.Equal(5000 * Math.Sqrt(2), new List<Calculations.GisPoint> { a, b, c }.GetArea3D(), 2);
            Assert.Equal(Math.Sqrt(2) * 100, Calculations.GetDistance3D(a, c), 3);

            // b is 100 m east, about 0.0009 degree, so a query at 0.0008 is about 11 m from b and
            // 89 m from a. The same instance must come back, and an empty list gives null.
            Assert.Same(b, Calculations.GetNearest(new Calculations.GisPoint { Lat = 0, Lon = 0.0008 }, new[] { a, b, c }));
            Assert.Null(Calculations.GetNearest(a, new Calculations.GisPoint[0]));
        }

        [Fact]
        public void ATrackThatEndsWhereItBeganKeepsItsShapeWhenReduced()
        {
            // A square of 0.001 degree driven round, back to its first point.
            var track = new[] { 0, 0, 0.001, 0, 0.001, 0.001, 0, 0.001, 0, 0 };
            // Five points, the last equal to the first: (0,0), (0.001,0), (0.001,0.001),
            // (0,0.001), (0,0).
            var points = Enumerable.Range(0, 5).Select(i => new Feature(new Point(track[2 * i], track[2 * i + 1]), new AttributesTable())).ToList();

            // Reduced with tolerance 0.5; the result must be more than one line, and no line may
            // have zero length, even though the start and end points coincide.
            var lines = DouglasPeucker.ReduceFromPointToLine(points, 0.5);

            Assert.True(lines.Count > 1);
            Assert.All(lines, l => Assert.True(l.Geometry.Length > 0));
        }

        [Fact]
        public void GpsFixesAreInterpolatedIntoFrames()
        {
            // Four fixes along the equator, 0.001 degree and one second apart, each covering two
            // frames: the frames lie halfway between the fixes and half a second apart.
            var start = new DateTime(2020, 5, 1, 12, 0, 0);
            // NextFrame gives how many frames a fix covers; the last fix covers none, so there are
            // 3 * 2 = 6 frames.
            var fixes = Enumerable.Range(0, 4).Select(i => new GISInterpolationPoint
            {
                Lat = 0,
                Lon = i * 0.001,
                stamp = start.AddSeconds(i),
                NextFrame = i < 3 ? 2 : 0
            }).ToList();

            var frames = DoubleCatmulRomWithAcceleration.InterPolate(fixes);

            Assert.Equal(6, frames.Length);
            // Frames fall on each fix and halfway between them, so longitude steps by 0.0005 from
            // 0 to 0.0025.
            Assert.Equal(new[] { 0, 0.0005, 0.001, 0.0015, 0.002, 0.0025 }, frames.Select(f => Math.Round(f.Lon, 12)).ToArray());
            Assert.All(frames, f => Assert.Equal(0, f.Lat));
            Assert.All(frames, f => Assert.Equal(90, f.Heading, 9));
            // Frames that fall on a fix are marked Original; the halfway frames are not.
            Assert.Equal(new[] { true, false, true, false }, frames.Take(4).Select(f => f.Original).ToArray());
            // Frame 3 lies halfway between the fixes at 1 s and 2 s, hence 1.5 s.
            Assert.Equal(start.AddMilliseconds(1500), frames[3].stamp);
            // The speed is the distance per second between the fixes.
            double step = Calculations.EarthRadius * Math.PI / 180000;
            // The fixes move at a constant speed in a straight line, so V is one step of 0.001
            // degree per second and A is zero.
            Assert.Equal(step, frames[0].V, 6);
            Assert.Equal(0, frames[0].A, 6);
        }
    }
}
