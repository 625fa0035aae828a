/*
 * Builds a SharpMapControl with stub managers and checks how its SharpMapRendererProvider turns a
 * travel path, provider layers and raster features into renderers and SharpMap layers. Most tests
 * set the provider's Resolver, call Create for a layer, then ask a renderer that implements
 * ICanProvideSharpLayer for its SharpMap layer and inspect feature counts, styles and themes.
 * Other tests drive the control itself: extent and centre changes, the tile downloader and tile
 * cache folders of the "Openstreet Map" base layer, and the map's layer list after a layer over
 * the base layer changes. The nested Selection, Tools, Positions and CursorManager classes only
 * satisfy the control's constructor with empty or fixed answers.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using Core.Layers.DataProviders;
using Core.Layers.Interfaces;
using Core.Layers.Types;
using Core.Maps.SMap;
using Core.Maps.SMap.LayerRenderers;
using Core.Utils.Types;
using NetTopologySuite.Features;
using NetTopologySuite.Geometries;
using ObneNex.Interfaces;
using SharpMap.Layers;
using Xunit;

namespace Tests.GisData
{
    /// <summary>
    /// The map control shows a recording's travel path and a feature layer.
    /// </summary>
    public class MapControlTests
    {
        /// <summary>
        /// The travel path of a recording with three GPS positions.
        /// </summary>
        private static TravelPath TravelPath()
        {
            var path = new TravelPath(null);
            // Three 3D points at z 2, each 0.01 degrees north and east of the last, from (4.5,
            // 52.1) to (4.52, 52.12), stamped one second apart starting at today's midnight.
            for (var i = 0; i < 3; i++)
            {
                var attributes = new AttributesTable();
                attributes.Add("Stamp", DateTime.Today.AddSeconds(i));
                path.FeatureCollection.Features.Add(new Feature(new Point(4.5 + i * 0.01, 52.1 + i * 0.01, 2) { SRID = 4326 }, attributes));
            }
            // The extent is recomputed once, after all three adds, so it spans the whole path.
            path.FeatureCollection.RefreshExtent();
            return path;
        }

        private static ProviderLayer FeatureLayer()
        {
            // A static provider named "points" in WGS 84 serves the two shared test features;
            // after Refresh the layer holds them, as the feature counts in the tests show.
            var layer = new ProviderLayer(new StaticLayerDataProvider("points", EPSG.WGS84.ToString(), GisTestData.Features()));
            layer.Refresh();
            return layer;
        }

        [Fact]
        public void MapControlBuildsItsLayersAndZoomsAndPans()
        {
            using (var control = new SharpMapControl(new Selection(), new Tools(), new Positions(), new CursorManager()) { Width = 400, Height = 300 })
            {
                var provider = (SharpMapRendererProvider)control.RendererProvider;
                // The resolver is set before Create is called, as in every test here that creates
                // renderers.
                provider.Resolver = new LayerResolver();

                var travel = provider.Create(TravelPath()).ToList();
                var points = provider.Create(FeatureLayer()).ToList();

                // A travel path yields exactly two renderers, the point renderer first and the
                // label renderer second.
                Assert.Equal(new[] { typeof(TravelPointRenderer), typeof(TravelLabelRenderer) }, travel.Select(x => x.GetType()));
                // The provider layer's renderer is matched by its type name only.
                Assert.Contains(points, x => x.GetType().Name == "ProviderLayerRenderer");
                // Each renderer builds its SharpMap layer for this control; both are vector layers
                // whose data sources hold 3 path points and 2 test features.
                var travelLayer = Assert.IsAssignableFrom<VectorLayer>(((ICanProvideSharpLayer)travel[0]).GetSharpMapLayer(control));
                var pointLayer = Assert.IsAssignableFrom<VectorLayer>(((ICanProvideSharpLayer)points[0]).GetSharpMapLayer(control));
                Assert.Equal(3, travelLayer.DataSource.GetFeatureCount());
                Assert.Equal(2, pointLayer.DataSource.GetFeatureCount());
                // Features are styled one by one through the renderer's theme.
                Assert.NotNull(pointLayer.Theme);

                // Envelope takes x1, x2, y1, y2, so this asks for x 4.0 to 5.0 and y 51.5 to 52.5,
                // one degree each way.
                control.Extent = new Envelope(4.0, 5.0, 51.5, 52.5);
                var wide = control.Extent;
                // The requested zoom is 0.3 degrees wide against 1.0; the control may adjust the
                // extent it keeps, so the assert below only requires less than half the wide
                // width.
                control.Extent = new Envelope(4.4, 4.7, 52.0, 52.3);
                var zoomed = control.Extent;
                // Centring on x 4.8 moves the view east of the zoomed centre, which is near 4.55,
                // without zooming.
                control.Center = new Point(4.8, 52.15);
                var panned = control.Extent;

                // The extent reads in map units: zooming in narrows it, panning east keeps its size.
                Assert.True(zoomed.Width < wide.Width / 2);
                Assert.True(panned.Centre.X > zoomed.Centre.X);
                // The centre's y may shift by at most one hundredth of the zoomed height, and the
                // width must match to three decimals.
                Assert.InRange(panned.Centre.Y, zoomed.Centre.Y - zoomed.Height / 100, zoomed.Centre.Y + zoomed.Height / 100);
                Assert.Equal(zoomed.Width, panned.Width, 3);
            }
        }

        [Fact]
        public void TileDownloadOfTheBaseLayerRunsToTheTileSource()
        {
            using (var control = new SharpMapControl(new Selection(), new Tools(), new Positions(), new CursorManager()) { Width = 400, Height = 300 })
            {
                control.BaseLayer = "Openstreet Map";
                // A separate GisTestData only supplies a folder for the tiles; the finally block
                // disposes it even when an assert fails.
                var folder = new GisTestData();
                try
                {
                    // The downloader covers the zoomed envelope, and after Initialize(0, 1) the
                    // test expects five tiles to remain.
                    var downloader = control.GetTileDownloader(new Envelope(4.4, 4.7, 52.0, 52.3));
                    downloader.Initialize(0, 1);
                    Assert.Equal(5, downloader.TilesRemaining);

                    // The tiles are written to the test folder, and the downloader must not end up
                    // cancelled.
                    downloader.DownloadTo(folder.Folder);

                    Assert.False(downloader.Cancelled);
                }
                finally
                {
                    folder.Dispose();
                }
            }
        }

        [Fact]
        public void MapLayerOfAFeatureLayerFollowsTheLayerWhenItChanges()
        {
            using (var control = new SharpMapControl(new Selection(), new Tools(), new Positions(), new CursorManager()) { Width = 400, Height = 300 })
            {
                var provider = (SharpMapRendererProvider)control.RendererProvider;
                provider.Resolver = new LayerResolver();
                var layer = FeatureLayer();
                // The first renderer created for the layer is the one that supplies its SharpMap
                // layer.
                var renderer = (ICanProvideSharpLayer)provider.Create(layer).First();
                Assert.Equal(2, ((VectorLayer)renderer.GetSharpMapLayer(control)).DataSource.GetFeatureCount());

                // The layer is cleared after its SharpMap layer exists; asking the same renderer
                // again must give a data source with zero features.
                layer.Clear();

                Assert.Equal(0, ((VectorLayer)renderer.GetSharpMapLayer(control)).DataSource.GetFeatureCount());
            }
        }

        [Fact]
        public void SldPointSymbolWithoutSizeStillStylesTheLinesAndTheSelection()
        {
            // The style has a blue line stroke and a red square point mark with no Size element.
            var sld = new XmlDocument();
            sld.LoadXml("<StyledLayerDescriptor xmlns='http://www.opengis.net/sld'><NamedLayer><UserStyle><FeatureTypeStyle><Rule>" +
                "<LineSymbolizer><Stroke><CssParameter name='stroke'>#0000FF</CssParameter></Stroke></LineSymbolizer>" +
                "<PointSymbolizer><Graphic><Mark><WellKnownName>square</WellKnownName><Fill><CssParameter name='fill'>#FF0000</CssParameter></Fill></Mark></Graphic></PointSymbolizer>" +
                "</Rule></FeatureTypeStyle></UserStyle></NamedLayer></StyledLayerDescriptor>");
            // A fake data provider answers only the Name and StyledLayerDescriptor getters,
            // stubbed by their accessor names.
            var data = new Tests.Layers.Fake<ILayerDataProvider>().On("get_Name", a => "points").On("get_StyledLayerDescriptor", a => sld);
            var layer = new ProviderLayer(data.Object);
            // The fake stubs no feature source, so the features are put in directly instead of
            // through Refresh.
            layer.ReplaceFeatures(GisTestData.Features());
            using (var control = new SharpMapControl(new Selection(), new Tools(), new Positions(), new CursorManager()) { Width = 400, Height = 300 })
            {
                var provider = (SharpMapRendererProvider)control.RendererProvider;
                provider.Resolver = new LayerResolver();
                var pointLayer = (VectorLayer)((ICanProvideSharpLayer)provider.Create(layer).First()).GetSharpMapLayer(control);

                // The line colour comes from the SLD stroke even though the point mark has no
                // size, and a theme is still built.
                Assert.Equal(System.Drawing.Color.Blue.ToArgb(), pointLayer.Style.Line.Color.ToArgb());
                Assert.NotNull(pointLayer.Theme);
            }
        }

        [Fact]
        public void RasterLayerGivesEveryFeatureWithFileAndNoDataColourItsRenderer()
        {
            var features = new List<Feature>();
            // Three features point at a.tif, b.tif and c.tif; only b.tif gets no NoData colour.
            foreach (var file in new[] { "a.tif", "b.tif", "c.tif" })
            {
                var attributes = new AttributesTable();
                attributes.Add("GeoTiff", file);
                if (file != "b.tif")
                {
                    attributes.Add("NoData", System.Drawing.Color.White);
                }
                features.Add(new Feature(new Point(4.5, 52.1), attributes));
            }

            var renderers = RasterRenderer.Renderers(new Core.Layers.GenericOverlay.GeometryLayer("GEOTIFF::area", features));

            // Only features with both a GeoTiff file and a NoData colour get a renderer, so b.tif
            // is left out and a.tif and c.tif keep their order.
            Assert.Equal(new[] { "a.tif", "c.tif" }, renderers.Select(x => x.LayerName));
        }

        [Fact]
        public void TifLayerOverTheBaseLayerIsRebuiltInItsPlace()
        {
            using (var control = new SharpMapControl(new Selection(), new Tools(), new Positions(), new CursorManager()) { Width = 400, Height = 300 })
            {
                var provider = (SharpMapRendererProvider)control.RendererProvider;
                provider.Resolver = new LayerResolver();
                // The layer's name ends in .tif, and the map's layer names asserted below are
                // built from it.
                var layer = new ProviderLayer(new StaticLayerDataProvider("ortho.tif", EPSG.WGS84.ToString(), GisTestData.Features()));
                layer.Refresh();
                var renderers = provider.Create(layer).ToList();
                // Each call to the fake manager's Get returns a new collection that holds the
                // renderers just created under a fake entry.
                var entry = new Tests.Layers.Fake<ILayerRenderProviderEntry>().Object;
                provider.Manager = new Tests.Layers.Fake<ILayerRendererManager>().On("Get", a =>
                {
                    var collection = new LockedLayerRendererCollection();
                    collection.Add(entry, renderers);
                    return collection;
                }).Object;
                // The manager is assigned before the base layer is set; the layer list checked
                // below holds both the base layer and the renderers' layers.
                control.BaseLayer = "Openstreet Map";

                // The map holds the base layer, the tif layer and its labels, named after the tif.
                layer.Clear();

                Assert.Equal(new[] { "Openstreet Map", "ortho.tif", "provider-label-ortho.tif" }, control.Map.Layers.Select(x => x.LayerName));
                // Index 1 is the tif's vector layer, and after Clear it holds no features, so it
                // follows the layer's current content.
                Assert.Equal(0, ((VectorLayer)control.Map.Layers[1]).DataSource.GetFeatureCount());
            }
        }

        [Fact]
        public void TileCacheFolderAddedToTheBaseLayerIsRemovedAgain()
        {
            using (var control = new SharpMapControl(new Selection(), new Tools(), new Positions(), new CursorManager()) { Width = 400, Height = 300 })
            {
                control.BaseLayer = "Openstreet Map";
                var folder = new GisTestData();
                try
                {
                    // Adding the folder gives the base layer a second tile cache next to its own.
                    control.AddPathToCache(folder.Folder);
                    Assert.Equal(2, TileCaches(control).Count());

                    // Removing the same path brings the base layer back to a single cache.
                    control.RemovePathFromCache(folder.Folder);

                    Assert.Single(TileCaches(control));
                }
                finally
                {
                    folder.Dispose();
                }
            }
        }

        /// <summary>
        /// The tile caches of the base layer; the map's tile types are its own, so they are read
        /// by name.
        /// </summary>
        private static IEnumerable<object> TileCaches(SharpMapControl control)
        {
            // The base layer is looked up among the map's layers by the name the control holds.
            object value = control.Map.Layers[control.BaseLayer];
            // Each name is read as a property of the previous value; GetProperty returns null for
            // an unknown name, so a renamed property ends here in a NullReferenceException.
            foreach (var property in new[] { "TileSource", "TelvirenWebTileProvider", "Cache", "Caches" })
            {
                value = value.GetType().GetProperty(property).GetValue(value);
            }
            // The last property read, Caches, is cast to a sequence of objects.
            return (IEnumerable<object>)value;
        }

        /// <summary>
        /// Nothing is ever selected: every query returns an empty array or false, every change is
        /// ignored, and the event drops its handlers.
        /// </summary>
        private class Selection : IFeatureSelectionManager
        {
            public event EventHandler<SelectedFeaturesChangedEventArgs> SelectedFeaturesChanged { add { } remove { } }

            public IEnumerable<ISelectedFeature> SelectedFeatures { get { return new ISelectedFeature[0]; } }

            public void AddToSelection(Core.Layers.Interfaces.ILayer layer, Feature feature) { }

            public void RemoveFromSelection(params Feature[] features) { }

            public void RemoveFromSelection(IEnumerable<Feature> features) { }

            public void RemoveFromSelection(IEnumerable<ISelectedFeature> features) { }

            public void SetSelection(Core.Layers.Interfaces.ILayer layer, IEnumerable<Feature> features) { }

            public void SetSelection(IEnumerable<ILayerFeature> features) { }

            public bool IsSelected(Feature feature) { return false; }

            public void ClearSelection() { }

            public IEnumerable<Feature> GetSelectedFeaturesForLayer(Core.Layers.Interfaces.ILayer Layer) { return new Feature[0]; }

            public IEnumerable<Feature> GetSelectedFeatures() { return new Feature[0]; }

            public void ToggleSelection(IEnumerable<ILayerFeature> features) { }
        }

        /// <summary>
        /// No tools exist: both lists are empty, FindTool returns null and ActiveTool is a plain
        /// property.
        /// </summary>
        private class Tools : IToolsManager
        {
            public event EventHandler ActiveToolChanged { add { } remove { } }

            public ReadOnlyCollection<ITool> AllTools { get { return new List<ITool>().AsReadOnly(); } }

            public ReadOnlyCollection<ITool> EventProcessingTools { get { return AllTools; } }

            public ITool ActiveTool { get; set; }

            public void SetInteractionControl(Control interactionControl) { }

            public void SetMapControl(IMap map) { }

            public ITool FindTool(string toolName) { return null; }

            public void Deactivate() { }

            public void Deactivate(ITool tool) { }
        }

        /// <summary>
        /// Both values are plain properties that stay null unless set.
        /// </summary>
        private class Positions : IPositionProvider
        {
            public IPosition CurrentPosition { get; set; }

            public SerializebleGPSInfo GPSInfo { get; set; }
        }

        /// <summary>
        /// Cursor changes are ignored and the current cursor is always the default one.
        /// </summary>
        private class CursorManager : ICursorManager
        {
            public void PushCursor(Cursor cursor) { }

            public void PopCursor(Cursor cursor) { }

            public void AddCursorControl(Control control) { }

            public Cursor CurrentCursor { get { return System.Windows.Forms.Cursors.Default; } }
        }
    }
}
