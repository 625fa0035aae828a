/*
 * Checks vector layers. Annotation layers store features beside a recording file, commit them and
 * roll back edits, and a translator drags a point over the ground. A travel path is built from
 * recorded GPS rows, and a resolver names the kind of each layer. Each layer works on a FileInfo
 * in its own folder from TempDir, and a second AnnotationLayer on the same file sees only what was
 * committed. Screen input for dragging comes from ScreenAngles, which maps screen coordinates
 * straight to angles.
 */
using System;
using System.IO;
using System.Linq;
using Core.Layers.GenericOverlay;
using Core.Layers.GeometryEditing;
using Core.Layers.Interfaces;
using Core.Layers.Types;
using Core.Models;
using Core.Utils.Gis;
using Core.Utils.Types;
using Core.Views.Interfaces;
using NetTopologySuite.Geometries;
using Xunit;
using Position = Core.Utils.Gis.Position;

namespace Tests.Layers
{
    public class FeatureLayerTests
    {
        /// <summary>
        /// Screen x is the yaw and screen y the pitch below the horizon, in degrees.
        /// </summary>
        private class ScreenAngles : ICanProvideYawPitch
        {
            public Pair<double, double> GetYawPitchFromScreenXY(int x, int y)
            {
                // Negating y turns a positive screen y into a pitch below the horizon.
                return new Pair<double, double>(x, -y);
            }
        }

        internal static string TempDir()
        {
            // A GUID name gives each caller its own folder; ExportTests uses it too.
            string dir = Path.Combine(Path.GetTempPath(), "layers-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        [Fact]
        public void AnnotationLayerTakesFeaturesAndEditsDeletesAndRestoresThem()
        {
            var recording = new FileInfo(Path.Combine(TempDir(), "recording.pgr"));
            var layer = new AnnotationLayer(recording, null);
            var polygon = new Polygon(new LinearRing(new[] { new Coordinate(5, 52), new Coordinate(5.001, 52), new Coordinate(5.001, 52.001), new Coordinate(5, 52) }));
            var line = new LineString(new[] { new Coordinate(5, 52), new Coordinate(5.002, 52.001) });
            foreach (Geometry geometry in new Geometry[] { new Point(5, 52), line, polygon })
            {
                // Save adds each new feature to the layer; Commit then writes them all to the
                // file.
                layer.New(geometry).Save();
            }
            layer.Commit();

            // Reread from the committed file: feature order, SRID 4326 and the line's coordinates
            // survive.
            var reread = new AnnotationLayer(recording, null);
            Assert.Equal(new[] { "Point", "LineString", "Polygon" }, reread.FeatureCollection.Features.Select(f => f.Geometry.GeometryType));
            Assert.Equal(4326, reread.FeatureCollection.Features[1].Geometry.SRID);
            Assert.Equal(line.Coordinates, reread.FeatureCollection.Features[1].Geometry.Coordinates);

            // The point is dragged over the ground: 45 degrees down from a camera 2 m high hits
            // the ground 2 m away, 60 degrees down 1.15 m away, both straight ahead (north).
            var point = layer.FeatureCollection.Features[0];
            var position = new Position { CurrentLat = 52, CurrentLon = 5, CameraHeight = 2 };
            // Drags on the horizontal plane with a height of 2 and ScreenAngles for the
            // screen-to-angle lookup.
            var translator = new GeometryTranslator(GeometryTranslator.TranslationPlane.HORIZONTAL, layer, point, 2, new ScreenAngles(), new DefaultScreenToWorldTransformation());
            // The first update fixes the starting ground point, so the point stays at 52 degrees
            // latitude.
            translator.Update(0, 45, position);
            Assert.Equal(52, point.Geometry.Coordinate.Y, 9);
            // Ground distance is height / tan(pitch): 2 / tan 45 = 2 m and 2 / tan 60 = 1.1547 m.
            // The point moves by the difference, -0.8453 m north, which at 111195 m per degree is
            // about -7.6e-6 degrees of latitude. Yaw 0 leaves the longitude at 5.
            translator.Update(0, 60, position);
            Assert.Equal(5, point.Geometry.Coordinate.X, 9);
            Assert.Equal((1.1547 - 2) / 111195.0, point.Geometry.Coordinate.Y - 52, 7);
            // Rollback undoes every update since the drag began.
            translator.Rollback();
            Assert.Equal(new Coordinate(5, 52), point.Geometry.Coordinate);

            // A deleted feature comes back from the committed file on rollback.
            layer.Delete(layer.FeatureCollection.Features[1]);
            Assert.Equal(2, layer.FeatureCollection.Features.Count);
            // Rollback reloads the committed state, which brings the deleted line back.
            layer.Rollback();
            Assert.Equal(3, layer.FeatureCollection.Features.Count);
            Assert.Contains(layer.FeatureCollection.Features, f => f.Geometry.EqualsExact(line));
        }

        [Fact]
        public void CancellingANewFeatureRemovesItAndCancellingAnEditRestoresTheGeometry()
        {
            var layer = new AnnotationLayer(new FileInfo(Path.Combine(TempDir(), "recording.pgr")), null);
            // Cancelling a new feature leaves the layer empty.
            layer.New(new Point(1, 2)).Cancel();
            Assert.Empty(layer.FeatureCollection.Features);

            layer.New(new Point(1, 2)).Save();
            var feature = layer.FeatureCollection.Features[0];
            var edit = layer.Edit(feature);
            edit.Geometry = new Point(3, 4);
            // Cancel puts back the geometry the feature had before Edit.
            edit.Cancel();
            Assert.Equal(new Coordinate(1, 2), feature.Geometry.Coordinate);
        }

        [Fact]
        public void CancellingAnEditRestoresAnAttributeChangedInPlace()
        {
            var layer = new AnnotationLayer(new FileInfo(Path.Combine(TempDir(), "recording.pgr")), null);
            layer.New(new Point(1, 2)).Save();
            var feature = layer.FeatureCollection.Features[0];
            var edit = layer.Edit(feature);
            // Cancel must restore the text even when the attribute is changed directly.
            edit.Attributes[AnnotationLayer.FIELD_TEXT] = "changed";
            edit.Cancel();
            // "Feature #0" is the text a new feature gets.
            Assert.Equal("Feature #0", feature.Attributes[AnnotationLayer.FIELD_TEXT]);
        }

        [Fact]
        public void TravelPathFindsTheRecordedPositionNearestAPoint()
        {
            var locations = new FramesDataSet.LocationDataTable();
            var frames = new[] { Guid.NewGuid(), Guid.NewGuid(), Guid.NewGuid() };
            for (int i = 0; i < frames.Length; i++)
            {
                var row = (FramesDataSet.LocationRow)locations.NewRow();
                row.GUID = frames[i];
                // Locations at latitude 52, 52.001 and 52.002 along longitude 5, with altitudes
                // 10, 11 and 12.
                row.Lattitude = 52 + i * 0.001;
                row.Longtitude = 5;
                row.Altitude = 10 + i;
                locations.Rows.Add(row);
            }

            var path = new TravelPath(locations);
            var near = new Envelope(new Coordinate(5.0001, 52.0011));
            // The box spans 4.9997 to 5.0005 and 52.0007 to 52.0015, so only the second location,
            // at 52.001, falls inside.
            near.ExpandBy(0.0004);
            var found = path.FeatureCollection.QueryFeaturesByExtent(near);

            Assert.Equal(frames[1], Assert.Single(found).Attributes["GUID"]);
            // The row's altitude becomes the point's Z.
            Assert.Equal(11, found[0].Geometry.Coordinate.Z);
            Assert.Equal(new Envelope(5, 5, 52, 52.002), path.FeatureCollection.Extent);
            Assert.Contains(path.AttributeDefinitions, d => d.Key == "Lattitude" && d.Value == typeof(double));
        }

        [Fact]
        public void LayerResolverNamesTheKindOfEachLayer()
        {
            var resolver = new LayerResolver();
            Assert.Equal(LayerType.ANNOTATIONLAYER, resolver.Resolve(new AnnotationLayer(new FileInfo(Path.Combine(TempDir(), "r.pgr")), null)));
            Assert.Equal(LayerType.MEASUREMENTLAYER, resolver.Resolve(new MeasurementLayer("m")));
            Assert.Equal(LayerType.ORTHONORMALIZATIONLAYER, resolver.Resolve(new OrthoNormalizationLayer()));
            // A travel path built from null rows can still be resolved.
            Assert.Equal(LayerType.TRAVELPATH, resolver.Resolve(new TravelPath(null)));
            // A name check comes before the type check.
            Assert.Equal(LayerType.CURSORLAYER, resolver.Resolve(new FlightPathLayer("cursor layer")));
            Assert.Equal(LayerType.NCLICKLAYER, resolver.Resolve(new NClickLayer()));
            // A layer of no listed type and with no matching name resolves as unknown.
            Assert.Equal(LayerType.UNKNOWN, resolver.Resolve(new MyGeometryLayer("other")));
        }
    }
}
