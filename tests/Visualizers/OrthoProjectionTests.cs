/*
 * Checks the ortho projection visualizer, which, while running, turns each new player frame into a
 * GeoTIFF of a ground rectangle ahead of the vehicle. The first test covers the lifetime of the
 * visualizer's layer and the refusal of a missing output folder. The second builds a real panorama
 * view with a fixed position and GPS fix, and types the rectangle into the control. It then starts
 * a run, plays one frame through the test mediator and measures the written file's pixel size and
 * tie points.
 */
using System;
using System.IO;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;
using Core.Layers.Types;
using Core.Utils.Types;
using Core.Views.OpenGL;
using Core.Views.OpenGL.LayerRenderers;
using Core.Visualizers.Interfaces;
using Core.Visualizers.OrthoProjection;
using Ninject;
using Xunit;

namespace Tests.Visualizers
{
    [Collection("Visualizers")]
    public class OrthoProjectionTests : VisualizerTest
    {
        [Fact]
        public void OrthoProjectionOpensWithItsLayerAndRefusesAMissingOutputFolder()
        {
            // The module is looked up by its full name in the control's assembly and loaded into
            // the host, which then resolves the control as the IVisualizer.
            using (var host = new Host(Host.Module(typeof(OrthoProjectionControl), "Core.Visualizers.OrthoProjection.OrthoProjectionModule")))
            {
                var control = (OrthoProjectionControl)host.Kernel.Get<IVisualizer>();
                using (var form = Ui.Show(control))
                {
                    control.Init();
                    // Init adds exactly one OrthoNormalizationLayer to the manager, and Close
                    // takes it away again, as the last assertion checks.
                    Assert.Single(host.LayerManager.CopyLayers().OfType<OrthoNormalizationLayer>());

                    // A fresh GUID in the folder name makes sure the folder does not exist.
                    Ui.Find<TextBox>(control, "output").Text = Path.Combine(Path.GetTempPath(), "missing-" + Guid.NewGuid().ToString("N"));
                    Ui.Find<Button>(control, "startStop").PerformClick();
                    Assert.Equal("The output folder does not exist.", Ui.Find<Label>(control, "status").Text);
                    // The button text staying "Start" shows that the run never began.
                    Assert.Equal("Start", Ui.Find<Button>(control, "startStop").Text);

                    control.Close();
                    Assert.Empty(host.LayerManager.CopyLayers().OfType<OrthoNormalizationLayer>());
                }
            }
        }

        /// <summary>
        /// Running, each new frame puts the capture rectangle on the ground ahead of the vehicle,
        /// renders the panorama view off-screen and writes the rectangle, straightened, as a
        /// GeoTIFF in the output folder.
        /// </summary>
        [Fact]
        public void EachNewFrameWhileRunningWritesTheGroundAheadAsAGeoTiff()
        {
            // A uniquely named folder, so the single-file assertion below sees only this test's
            // output.
            var folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "ortho-" + Guid.NewGuid().ToString("N")));
            var positions = new Positions { CurrentPosition = new Core.Utils.Gis.Position { CurrentLat = 52, CurrentLon = 5, CurrentAlt = 2, CameraHeight = 2 } };
            using (var viewForm = new Form { ClientSize = new Size(600, 400) })
            {
                // The panorama view, looking ahead and down, with its renderers in the manager.
                var view = new GenericView(null, null, null, new Core.Utils.Gis.DefaultScreenToWorldTransformation(), new Tools(), positions, null) { Dock = DockStyle.Fill };
                viewForm.Controls.Add(view);
                viewForm.Show();
                // Lets the form process its pending window messages after Show, before the view's
                // direction is set and the view is used for rendering.
                Application.DoEvents();
                view.SetViewDirection(0, -40);
                var provider = (OpenGlRendererProvider)view.RendererProvider;
                provider.UpdateLayerRenderer = renderer => renderer.UpdateRenderParameters();
                using (var host = new Host(provider, Host.Module(typeof(OrthoProjectionControl), "Core.Visualizers.OrthoProjection.OrthoProjectionModule")))
                {
                    // The mediator offers for off-screen rendering the same view whose renderers
                    // the host manages.
                    host.Mediator.OffscreenRenderer = view;
                    // Heading 0 faces north, so "ahead" means more latitude and "east" means more
                    // longitude in the checks below.
                    host.Mediator.Gps = new SerializebleGPSInfo { lattitude = 52, longtitude = 5, altitude = 0, heading = 0 };
                    var control = (OrthoProjectionControl)host.Kernel.Get<IVisualizer>();
                    using (var form = Ui.Show(control))
                    {
                        control.Init();
                        // 3 m ahead, 4 m wide and 2 m long, at 50 pixels a metre.
                        Ui.Find<TextBox>(control, "distance").Text = "3";
                        Ui.Find<TextBox>(control, "shift").Text = "0";
                        Ui.Find<TextBox>(control, "width").Text = "4";
                        Ui.Find<TextBox>(control, "height").Text = "2";
                        Ui.Find<CheckBox>(control, "dynamic").Checked = false;
                        Ui.Find<NumericUpDown>(control, "scale").Value = 50;
                        Ui.Find<TextBox>(control, "output").Text = folder.FullName;
                        Ui.Find<Button>(control, "startStop").PerformClick();
                        Assert.Equal("Running", Ui.Find<Label>(control, "status").Text);

                        // NewFrame is raised synchronously, and the file is expected as soon as
                        // PlayFrame returns, with no waiting.
                        host.Mediator.PlayFrame(1);
                        // At 50 pixels a metre, the 4 m width gives 200 pixels and the 2 m length
                        // gives 100.
                        var tiff = Assert.Single(folder.GetFiles("*.tif"));
                        // The top row lies 5 m ahead, the bottom row 3 m, the sides 2 m to the
                        // west and east.
                        using (var image = new Bitmap(tiff.FullName))
                            Assert.Equal(new Size(200, 100), image.Size);
                        // Metres per degree of latitude on a sphere of the mean Earth radius,
                        // about 111195. A degree of longitude at 52° is shorter by cos 52°, about
                        // 0.616, which the east check applies.
                        const double metresPerDegree = 6371000 * Math.PI / 180;
                        // Going by the checks, each tie point holds pixel column, pixel row,
                        // longitude and latitude, in that order.
                        foreach (var tie in Telviren.SDK.GIS.GeoTiff.ReadTiepoints(tiff.FullName))
                        {
                            // Row 0 must lie 4.9 to 5.1 m north of the fix and any other row 2.9
                            // to 3.1 m. Column 0 must lie about 2 m west and any other column
                            // about 2 m east, each within 0.1 m.
                            Assert.InRange((tie[3] - 52) * metresPerDegree, tie[1] == 0 ? 4.9 : 2.9, tie[1] == 0 ? 5.1 : 3.1);
                            Assert.InRange((tie[2] - 5) * metresPerDegree * Math.Cos(52 * Math.PI / 180), tie[0] == 0 ? -2.1 : 1.9, tie[0] == 0 ? -1.9 : 2.1);
                        }
                        control.Close();
                    }
                }
            }
            // The folder is deleted recursively only after the host and the view are disposed.
            folder.Delete(true);
        }
    }
}
