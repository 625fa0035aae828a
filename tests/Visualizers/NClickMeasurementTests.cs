using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Core.Layers.Interfaces;
using Core.Layers.Types;
using Core.Utils.Gis;
using Core.Utils.Types;
using Core.Views.OpenGL;
using Core.Views.OpenGL.LayerRenderers;
using Core.Visualizers.Interfaces;
using Core.Visualizers.NClickMeasurement;
using Ninject;
using ObneNex.Interfaces;
using Xunit;
using Position = Core.Utils.Gis.Position;

namespace Tests.Visualizers
{
    /// <summary>
    /// The multi-click measurement takes its clicks from the panorama view in spherical mode, the
    /// program's GenericView, whose layer renderers it finds in the renderer manager. Under Mono
    /// the Shift state that the visualizer reads (Control.ModifierKeys) comes only from key events
    /// of the X server, which the tests do not fake: they set the point mode that the visualizer
    /// sets on a Shift+move, press the mouse on the view, and step to the next click with the
    /// visualizer's click list, as a user may.
    /// </summary>
    [Collection("Visualizers")]
    public class NClickMeasurementTests : VisualizerTest
    {
        private const double MetresPerDegree = 6371000 * Math.PI / 180;

        /// <summary>
        /// The camera 2 m above the ground at east/north metres from (52 N, 5 E), heading 30.
        /// </summary>
        private static Position Camera(double east, double north)
        {
            return new Position
            {
                CurrentLat = 52 + north / MetresPerDegree,
                CurrentLon = 5 + east / (MetresPerDegree * Math.Cos(52 * Math.PI / 180)),
                CurrentAlt = 2,
                CameraHeight = 2,
                CurrentHeading = 30
            };
        }

        private static void Raise(Control control, string handler, MouseEventArgs args)
        {
            control.GetType().GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { args });
        }

        private sealed class Measurement : IDisposable
        {
            public readonly Positions Positions = new Positions();
            public readonly Form ViewForm = new Form { ClientSize = new Size(600, 400) };
            public readonly GenericView View;
            public readonly Host Host;
            public readonly IEditLayer Points;
            public readonly NClickMeasurement Control;
            public readonly Form Form;

            public Measurement(bool annotations = false)
            {
                // The panorama view, spherical, with its renderer provider in the renderer manager
                // as the program's controller puts it there.
                Positions.CurrentPosition = Camera(0, 0);
                View = new GenericView(null, null, null, new DefaultScreenToWorldTransformation(), new Tools(), Positions, null) { Dock = DockStyle.Fill };
                ViewForm.Controls.Add(View);
                ViewForm.Show();
                Application.DoEvents();
                var provider = (OpenGlRendererProvider)View.RendererProvider;
                provider.UpdateLayerRenderer = renderer => renderer.UpdateRenderParameters();

                Host = new Host(provider, new NClickMeasurementModule());
                // The measured points go to the layer selected: a sketch layer or a recording's
                // annotation layer.
                Points = annotations ? new AnnotationLayer(new FileInfo(Path.Combine(Tests.Layers.FeatureLayerTests.TempDir(), "recording.pgr")), Host.Mediator) : Host.AddLayer("points");
                if (annotations)
                    Host.LayerManager.Add(Points);
                Host.LayerManager.Select(Points);
                Control = (NClickMeasurement)Host.Kernel.Get<IVisualizer>();
                Form = Ui.Show(Control);
                Control.Init();
            }

            public NClickInMeterLayerRenderer Renderer
            {
                get { return Host.Renderers.Renderers.OfType<NClickInMeterLayerRenderer>().Single(); }
            }

            /// <summary>
            /// From the camera at east/north metres, turns the view to the target and presses the
            /// mouse on the middle of the view in point mode.
            /// </summary>
            public void Click(double east, double north, double targetEast, double targetNorth)
            {
                Positions.CurrentPosition = Camera(east, north);
                double de = targetEast - east, dn = targetNorth - north;
                double yaw = Math.Atan2(de, dn) * 180 / Math.PI - 30;
                double pitch = Math.Atan2(-2, Math.Sqrt(de * de + dn * dn)) * 180 / Math.PI;
                // The view turns the other way round from the yaw and pitch of a click, as the
                // renderer's own replay of a click does.
                View.SetViewDirection(-yaw, -pitch);
                View.RenderDisplay();

                Renderer.MeasurementMode = MeasurementMode.Point;
                var args = new MouseEventArgs(MouseButtons.Left, 1, View.Width / 2, View.Height / 2, 0);
                Raise(View, "OnMouseDown", args);
                Raise(View, "OnMouseUp", args);
                Application.DoEvents();
            }

            public void Dispose()
            {
                Control.Close();
                Form.Dispose();
                Host.Dispose();
                ViewForm.Dispose();
            }
        }

        [Theory, InlineData(false), InlineData(true)]
        public void ThreeClicksFromThreeFramesMeasureThePointTheirRaysMeetAt(bool annotations)
        {
            using (var m = new Measurement(annotations))
            {
                // 3-Click with one point: one point seen from three frames.
                Ui.Field<ComboBox>(m.Control, "NClickTypeComboBox").SelectedIndex = 1;
                Ui.All(Ui.Field<NumericUpDown>(m.Control, "NumberOfPoints")).OfType<TextBox>().Single().Text = "1";
                Ui.Field<Button>(m.Control, "StartButton").PerformClick();
                var clicks = Ui.Field<ComboBox>(m.Control, "comboBoxSelectN");
                var calculate = Ui.Field<Button>(m.Control, "CalculateDoneButton");
                Assert.Equal(new object[] { 1, 2, 3 }, clicks.Items.Cast<object>());

                // Driving along the heading of 30 degrees, the camera sees the foot of a post 12 m
                // east and 16 m north of the first stop from three stops 4 m apart.
                double stepEast = 4 * Math.Sin(Math.PI / 6), stepNorth = 4 * Math.Cos(Math.PI / 6);
                for (int click = 0; click < 3; click++)
                {
                    clicks.SelectedIndex = click;
                    Assert.False(calculate.Enabled, "calculated with too few clicks");
                    m.Click(click * stepEast, click * stepNorth, 12, 16);
                }
                Assert.True(calculate.Enabled);
                var before = DateTime.Now;
                calculate.PerformClick();

                // The rays meet at the post's foot: by hand, sqrt(12^2 + 16^2) = 20 m from the first
                // stop, on the ground.
                var point = m.Points.FeatureCollection.Features.Single().Geometry.Coordinate;
                Assert.InRange(Calculations.GetDistance(52, 5, point.Y, point.X), 19.8, 20.2);
                Assert.InRange(point.Z, -0.1, 0.1);
                if (!annotations)
                    return;
                // In the annotation layer it carries what the measurement made it with: title, text, icon, the time of the
                // measurement and its position as gpsinfo (latitude its y, longitude its x).
                var attributes = m.Points.FeatureCollection.Features.Single().Attributes;
                Assert.Equal(new object[] { "NCLICK", "NCLICK", "up" }, new[] { attributes["title"], attributes["text"], attributes["icon"] });
                Assert.InRange((DateTime)attributes["stamp"], before, DateTime.Now);
                var gps = (SerializebleGPSInfo)attributes["gpsinfo"];
                Assert.Equal(new[] { point.Y, point.X }, new[] { gps.lattitude, gps.longtitude });
                // It keeps its own folder in the layer: a delete removes only that.
                Assert.NotEqual("", attributes["directory"]);
            }
        }

        [Fact]
        public void StartWithoutANumberOfPointsIsRefused()
        {
            using (var m = new Measurement())
            {
                // The number of points is cleared in the box, and Start is pressed.
                var points = Ui.Field<NumericUpDown>(m.Control, "NumberOfPoints");
                Ui.All(points).OfType<TextBox>().Single().Text = "";
                var texts = new List<string>();
                Ui.AnswerMessageBox(DialogResult.OK, texts);
                var start = Ui.Field<Button>(m.Control, "StartButton");
                start.PerformClick();
                Assert.True(Ui.WaitFor(() => texts.Count == 1), "no message");
                Assert.Contains("(  ) is not a valid number.", texts[0]);
                Assert.Equal("Start", start.Text);
                Assert.False(Ui.Field<ComboBox>(m.Control, "comboBoxSelectN").Enabled);
            }
        }
    }
}
