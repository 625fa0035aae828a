/*
 * Tests the overlay renderers that put a geometry layer on the map. After Init each renderer hands
 * a layer to the layer manager, which is faked so that every Add is recorded. For the icon
 * overlay, a SharpMap vector layer is built from the layer's features and queried, so the
 * overlay's theme styles a feature as the map would.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Core.Layers.GenericOverlay;
using Core.Layers.Interfaces;
using NetTopologySuite.Features;
using NetTopologySuite.Geometries;
using SharpMap.Data;
using SharpMap.Data.Providers;
using SharpMap.Layers;
using SharpMap.Styles;
using Xunit;
using ILayer = Core.Layers.Interfaces.ILayer;
using Point = NetTopologySuite.Geometries.Point;

namespace Tests.Layers
{
    public class OverlayTests
    {
        [Fact]
        public void IconOverlayRegistersItsLayerAndStylesEveryFeatureWithTheIcon()
        {
            var layer = new GeometryLayer("poles", new List<Feature>
            {
                new Feature(new Point(5, 52), new AttributesTable()),
                new Feature(new Point(5.01, 52.01), new AttributesTable()),
            });
            var added = new List<ILayer>();
            // The fake answers Add by keeping the layer, so the test can see what Init registered.
            var manager = new Fake<ILayerManager>().On("Add", a => { added.Add((ILayer)a[0]); return null; });
            using (var icon = new Bitmap(24, 32))
            {
                var renderer = new IconLayerMapRenderer { Layer = layer };
                renderer.SetOptions("icon", icon);
                renderer.SetOptions("layermanager", manager.Object);
                renderer.Init();
                // Init must register exactly one layer, the very object the renderer was given.
                Assert.Same(layer, Assert.Single(added));

                // The map's layer of the overlay: the layer's features under the overlay's theme.
                var table = new FeatureDataTable();
                foreach (var feature in layer.FeatureCollection.Features)
                {
                    var row = table.NewRow();
                    row.Geometry = feature.Geometry;
                    table.AddRow(row);
                }
                var mapLayer = new VectorLayer(layer.Name, new GeometryFeatureProvider(table)) { Theme = (SharpMap.Rendering.Thematics.ITheme)renderer.CreateTheme() };
                var found = new FeatureDataSet();
                // NetTopologySuite's Envelope takes x1, x2, y1, y2, so this box spans 5.005-5.02 E
                // and 52.005-52.02 N and holds only the second point, (5.01, 52.01).
                mapLayer.ExecuteIntersectionQuery(new Envelope(5.005, 5.02, 52.005, 52.02), found);

                var style = (VectorStyle)mapLayer.Theme.GetStyle(Assert.Single(found.Tables[0].Rows.Cast<FeatureDataRow>()));
                Assert.Same(icon, style.Symbol);
                // The icon stands on the point: its offset lifts it by half its height.
                Assert.Equal(-16f, style.SymbolOffset.Y);
                // Styling the first row directly gives the same icon, so the theme and
                // CreateFeatureStyle agree.
                Assert.Same(icon, ((VectorStyle)renderer.CreateFeatureStyle(table[0])).Symbol);
            }
        }

        [Fact]
        public void GeometryOverlayRegistersACopyOfItsLayerWithTheLayerManager()
        {
            var layer = new GeometryLayer("route", new List<Feature> { new Feature(new Point(5, 52), new AttributesTable()) });
            var added = new List<ILayer>();
            var manager = new Fake<ILayerManager>().On("Add", a => { added.Add((ILayer)a[0]); return null; });
            var renderer = new GeometryLayerMapRenderer { Layer = layer };
            renderer.SetOptions("layermanager", manager.Object);
            renderer.Init();

            // Assert.Equal compares the two feature lists item by item, so the copy must keep the
            // name and the same features in the same order.
            var copy = Assert.Single(added);
            Assert.Equal("route", copy.Name);
            Assert.Equal(layer.FeatureCollection.Features, copy.FeatureCollection.Features);
        }
    }
}
