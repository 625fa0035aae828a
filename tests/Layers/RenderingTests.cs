using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Core.Layers.Interfaces;
using Core.Layers.Types;
using Core.Utils.Gis;
using Core.Views.OpenGL;
using Core.Views.OpenGL.LayerRenderers;
using NetTopologySuite.Geometries;
using ObneNex.Interfaces;
using Xunit;
using Position = Core.Utils.Gis.Position;

namespace Tests.Layers
{
    public class RenderingTests
    {
        /// <summary>
        /// Metres north and east of (52 N, 5 E).
        /// </summary>
        private static Coordinate At(double north, double east)
        {
            double metresPerDegree = 6371000 * System.Math.PI / 180;
            return new Coordinate(5 + east / (metresPerDegree * System.Math.Cos(52 * System.Math.PI / 180)), 52 + north / metresPerDegree);
        }

        /// <summary>
        /// The program's tools manager, whose default tool leaves drags to the view: the view reads
        /// it on every mouse move (one that throws makes Mono close every open window).
        /// </summary>
        private static IToolsManager Tools()
        {
            var tool = new Fake<ITool>().Object;
            return new Fake<IToolsManager>().On("get_ActiveTool", a => tool).Object;
        }

        [Fact]
        public void LayerRenderersDrawAFeatureLayerIntoThePanoramaView()
        {
            // The camera stands 2.5 m high at (52 N, 5 E) heading north; the view looks north.
            var position = new Position { CurrentLat = 52, CurrentLon = 5, CameraHeight = 2.5 };
            var positions = new Fake<IPositionProvider>().On("get_CurrentPosition", a => position);
            var layer = new AnnotationLayer(new FileInfo(Path.Combine(FeatureLayerTests.TempDir(), "recording.pgr")), null);
            layer.New(new Polygon(new LinearRing(new[] { At(5, -3), At(5, 3), At(15, 3), At(15, -3), At(5, -3) }))).Save();

            using (var form = new Form { ClientSize = new Size(320, 240) })
            {
                var view = new GenericView(null, null, null, new DefaultScreenToWorldTransformation(), Tools(), positions.Object, null);
                form.Controls.Add(view);
                form.Show();
                Application.DoEvents();

                // As the program joins it: the layer resolver, the renderer update and a manager
                // that hands the view the renderers of its provider.
                var provider = (OpenGlRendererProvider)view.RendererProvider;
                provider.Resolver = new LayerResolver();
                provider.UpdateLayerRenderer = r => r.UpdateRenderParameters();
                var renderers = provider.Create(layer).ToList();
                var entry = new Fake<ILayerRenderProviderEntry>().Object;
                provider.Manager = new Fake<ILayerRendererManager>().On("Get", a =>
                {
                    var collection = new LockedLayerRendererCollection();
                    collection.Add(entry, renderers);
                    return collection;
                }).Object;
                view.RenderDisplay();

                // Bottom row first, BGR, rows padded to four bytes; the background is grey 178.
                var screen = view.GetScreenBuffer();
                int rowBytes = (screen.Width * 3 + 3) / 4 * 4;
                int x = screen.Width / 2;
                var greenish = Enumerable.Range(0, screen.Height).Where(y =>
                {
                    int i = y * rowBytes + x * 3;
                    return screen.Data[i + 1] > screen.Data[i + 2] + 10;
                }).ToList();
                Assert.NotEmpty(greenish);
                Assert.All(greenish, y => Assert.True(y < screen.Height / 2));

                var renderer = (GLFeatureLayerRenderer)Assert.Single(renderers);
                int top = screen.Height - 1 - greenish.Max(), bottom = screen.Height - 1 - greenish.Min();
                Assert.Equal(layer.FeatureCollection.Features, renderer.GetFeaturesUnderPoint(new System.Drawing.Point(x, (top + bottom) / 2)));
                Assert.Empty(renderer.GetFeaturesUnderPoint(new System.Drawing.Point(x, top / 2)));
            }
        }

        [Fact]
        public void RendererProviderGivesEachKindOfLayerItsRenderers()
        {
            using (var form = new Form { ClientSize = new Size(160, 120) })
            {
                var view = new GenericView(null, null, null, null, Tools(), null, null);
                form.Controls.Add(view);
                form.Show();
                Application.DoEvents();
                var provider = (OpenGlRendererProvider)view.RendererProvider;
                provider.Resolver = new LayerResolver();

                // A recording's travel path gives the renderer that turns the view along the
                // recorded poses; its simplified copy the compass and the axes, both hidden.
                var path = new TravelPath(null);
                var pose = Assert.IsType<CameraPoseLayerRenderer>(Assert.Single(provider.Create(path)));
                // Destroyed, it no longer takes the positions.
                provider.Destroy(pose);
                Assert.Null(typeof(OpenGlRendererProvider).GetField("GPSInfoEvent", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(provider));
                var overlays = provider.Create(new SimplyfiedTravelPath(path)).ToList();
                Assert.Equal(new[] { typeof(CompassLayerRenderer), typeof(AxisLayerRenderer) }, overlays.Select(r => r.GetType()));
                Assert.All(overlays, r => Assert.False(r.Visible));
                Assert.Empty(provider.Create(new FlightPathLayer("flight")));
            }
        }
    }
}
