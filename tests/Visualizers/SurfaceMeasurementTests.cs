using System.Linq;
using System.Windows.Forms;
using Core.Layers.Interfaces;
using Core.Utils.Gis;
using Core.Visualizers.Interfaces;
using Core.Visualizers.SurfaceMeasurement;
using NetTopologySuite.Geometries;
using Ninject;
using Xunit;

namespace Tests.Visualizers
{
    [Collection("Visualizers")]
    public class SurfaceMeasurementTests : VisualizerTest
    {
        /// <summary>
        /// Distance in metres between the camera's foot and a world point, and the point's height.
        /// </summary>
        private static double Metres(Core.Utils.Gis.Position camera, Coordinate point)
        {
            return Calculations.GetDistance(camera.CurrentLat, camera.CurrentLon, point.Y, point.X);
        }

        [Fact]
        public void MeasuringOnSurfacesHitsTheWallCopiedFromALayer()
        {
            using (var host = new Host(new SurfaceMeasurementModule()))
            {
                // The foot of a wall, level at 0 m, running from 27 m east to 33 m north of the
                // camera.
                var walls = host.AddLayer("walls", new LineString(new[] { new CoordinateZ(6.0004, 52.0, 0), new CoordinateZ(6.0, 52.0003, 0) }));
                var control = (SurfaceMeasurementControl)host.Kernel.Get<IVisualizer>();
                using (var form = Ui.Show(control))
                {
                    control.Init();
                    var surfaces = host.LayerManager.CopyLayers().OfType<ISurfaceMeasurementLayer>().Single();

                    // Apply copies the chosen layer's walls onto the surface layer.
                    var committed = false;
                    surfaces.Committed += (s, e) => committed = true;
                    Ui.Field<ComboBox>(control, "comboBox1").SelectedItem = walls;
                    Ui.Field<Button>(control, "applyButton").PerformClick();
                    Assert.True(Ui.WaitFor(() => committed), "the walls were not copied");
                    Assert.Single(host.Mediator.Progress);
                    Assert.Single(surfaces.QueryAll());
                    // A map's envelope around the wall finds it too.
                    Assert.Single(surfaces.Query(new Envelope(5.9, 6.1, 51.9, 52.1), EPSG.WGS84));

                    // The surface tool bar switches measuring to the surfaces.
                    var button = host.Kernel.Get<ObneNex.Interfaces.IToolBarsManager>().SurfaceModuleToolBar.Items.OfType<ToolStripButton>().Single();
                    button.PerformClick();
                    var transformation = host.Transformations.CurrentTransformation;
                    var camera = new Core.Utils.Gis.Position { CurrentLat = 52.0, CurrentLon = 6.0, CurrentAlt = 2.5, CameraHeight = 2.5, CurrentHeading = 0 };

                    // Looking north-east level, the view ray meets the wall about 21 m away, at
                    // the camera's height.
                    var wall = transformation.YawPitchToWorld(camera, 45, 0, 0);
                    Assert.InRange(Metres(camera, wall.Coordinate), 20.5, 22.5);
                    Assert.InRange(wall.Coordinate.Z, 2.0, 3.0);

                    // Looking down, the ground is nearer than the wall and wins: 2.5 m below at
                    // 30 degrees is 4.3 m away.
                    var ground = transformation.YawPitchToWorld(camera, 45, -30, 0);
                    Assert.InRange(Metres(camera, ground.Coordinate), 4.0, 4.7);
                    Assert.InRange(ground.Coordinate.Z, -0.5, 0.5);

                    // Switching it off goes back to the default transformation.
                    button.PerformClick();
                    Assert.IsType<DefaultScreenToWorldTransformation>(host.Transformations.CurrentTransformation);
                    control.Close();
                    Assert.Empty(host.LayerManager.CopyLayers().OfType<ISurfaceMeasurementLayer>());
                }
            }
        }
    }
}
