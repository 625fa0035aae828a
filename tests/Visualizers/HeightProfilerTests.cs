using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using Core.Layers.Types;
using Core.Utils.Types;
using Core.Visualizers.HeightProfiler;
using Core.Visualizers.Interfaces;
using NetTopologySuite.Geometries;
using Ninject;
using Xunit;

namespace Tests.Visualizers
{
    [Collection("Visualizers")]
    public class HeightProfilerTests : VisualizerTest
    {
        /// <summary>
        /// A travel path of the given number of frames 10 m apart (0.00009 degrees of latitude),
        /// each 1 m higher than the one before, starting at 0 m.
        /// </summary>
        private static void AddClimb(Host host, int frames)
        {
            host.AddLayer("travelpath", Enumerable.Range(0, frames).Select(i => (IGeometry)new NetTopologySuite.Geometries.Point(6, Latitude(i), i)).ToArray());
        }

        private static double Latitude(int frame)
        {
            return 52 + frame * 0.00009;
        }

        private static void Fix(HeightProfilerControl control, int frame)
        {
            control.SetGPSInfo(new SerializebleGPSInfo { lattitude = Latitude(frame), longtitude = 6, heading = 90 });
        }

        [Fact]
        public void ProfileOfTheTravelPathShowsItsHeightsAndSlopeAndWhereTheFixIs()
        {
            using (var host = new Host(new HeightProfilerModule()))
            {
                AddClimb(host, 61);
                var control = (HeightProfilerControl)host.Kernel.Get<IVisualizer>();
                using (var form = Ui.Show(control))
                {
                    control.Init();
                    var chart = Ui.Field<Chart>(control, "HeightChart");

                    // Without Start and Finish annotations the path runs from its second frame;
                    // every 25th frame is charted.
                    var heights = chart.Series["HeightSeries"].Points;
                    Assert.Equal(new[] { 1.0, 26, 51 }, heights.Select(p => p.YValues[0]));
                    Assert.Equal(new[] { 0.0, 250, 500 }, heights.Select(p => Math.Round(p.XValue)));
                    // Rising 25 m over 250 m is a slope of 10%, which turns the slope red.
                    var slopes = chart.Series["SlopeSeries"].Points;
                    Assert.Equal(new[] { 0.0, 10, 10 }, slopes.Select(p => Math.Round(p.YValues[0])));
                    Assert.Equal(new[] { Color.LightGreen, Color.Red, Color.Red }, slopes.Select(p => p.Color));
                    // The height axis pads the heights 0 to 60 by 5 m, in steps of 5.
                    Assert.Equal(-5, chart.ChartAreas["HeightArea"].AxisY.Minimum);
                    Assert.Equal(65, chart.ChartAreas["HeightArea"].AxisY.Maximum);

                    // A GPS fix on a frame of the path tells how far it is from start and finish.
                    Fix(control, 26);
                    Assert.Equal("0.25 km", Ui.Field<Label>(control, "StartLabel").Text);
                    Assert.Equal("0.34 km", Ui.Field<Label>(control, "FinishLabel").Text);
                    Assert.Equal("10%", Ui.Field<Label>(control, "SlopeLabel").Text);

                    // The marker goes to the charted point of the next fix and leaves the last.
                    Fix(control, 51);
                    Assert.Equal(new[] { "", "", "marker" }, heights.Select(p => p.MarkerImage));
                    Fix(control, 26);
                    Assert.Equal(new[] { "", "marker", "" }, heights.Select(p => p.MarkerImage));
                    Assert.Equal("0.25 km", Ui.Field<Label>(control, "StartLabel").Text);
                    control.Close();
                }
            }
        }

        [Fact]
        public void StartAndFinishAnnotationsCutTheProfileButNotItsHeightRange()
        {
            var recording = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "profiled-" + Guid.NewGuid().ToString("N")));
            using (var host = new Host(new HeightProfilerModule()))
            {
                AddClimb(host, 61);
                var annotations = new AnnotationLayer(new FileInfo(Path.Combine(recording.FullName, "index.hrs")), host.Mediator);
                host.LayerManager.Add(annotations);
                foreach (var mark in new[] { Tuple.Create("Start", 10), Tuple.Create("Finish", 40) })
                {
                    var edit = annotations.New(new SerializebleGPSInfo { lattitude = Latitude(mark.Item2), longtitude = 6 });
                    edit.Attributes[AnnotationLayer.FIELD_TITLE] = mark.Item1;
                    edit.Save();
                }

                var control = (HeightProfilerControl)host.Kernel.Get<IVisualizer>();
                using (var form = Ui.Show(control))
                {
                    control.Init();
                    var chart = Ui.Field<Chart>(control, "HeightChart");

                    // The profile runs from the frame after the start to the finish: frames 11 to
                    // 40, of which 11 and 36 are charted.
                    Assert.Equal(new[] { 11.0, 36 }, chart.Series["HeightSeries"].Points.Select(p => p.YValues[0]));
                    Assert.Equal(-5, chart.ChartAreas["HeightArea"].AxisY.Minimum);
                    Assert.Equal(65, chart.ChartAreas["HeightArea"].AxisY.Maximum);
                    Assert.Equal(291, chart.ChartAreas["HeightArea"].AxisX.Maximum);

                    // A fix on a frame before the start is not on the profile.
                    Fix(control, 5);
                    Assert.Equal("Distance from Start", Ui.Field<Label>(control, "StartLabel").Text);
                    control.Close();
                }
            }
        }

        [Fact]
        public void TravelPathOfOneFrameGivesNoProfile()
        {
            using (var host = new Host(new HeightProfilerModule()))
            {
                AddClimb(host, 1);
                var control = (HeightProfilerControl)host.Kernel.Get<IVisualizer>();
                using (var form = Ui.Show(control))
                {
                    control.Init();
                    var chart = Ui.Field<Chart>(control, "HeightChart");

                    // The only frame is dropped as the start, so nothing is charted and a fix on
                    // it is not shown.
                    Assert.Empty(chart.Series["HeightSeries"].Points);
                    Assert.Empty(chart.Series["SlopeSeries"].Points);
                    Fix(control, 0);
                    Assert.Equal("Distance from Start", Ui.Field<Label>(control, "StartLabel").Text);
                    control.Close();
                }
            }
        }

        [Fact]
        public void TravelPathWithoutFramesGivesNoProfile()
        {
            using (var host = new Host(new HeightProfilerModule()))
            {
                AddClimb(host, 0);
                var control = (HeightProfilerControl)host.Kernel.Get<IVisualizer>();
                using (var form = Ui.Show(control))
                {
                    control.Init();
                    Assert.Empty(Ui.Field<Chart>(control, "HeightChart").Series["HeightSeries"].Points);
                    control.Close();
                }
            }
        }

        [Fact]
        public void ZoomedProfileFollowsTheMarkerUntilTheZoomIsReset()
        {
            using (var host = new Host(new HeightProfilerModule()))
            {
                AddClimb(host, 61);
                var control = (HeightProfilerControl)host.Kernel.Get<IVisualizer>();
                using (var form = Ui.Show(control))
                {
                    control.Init();
                    var chart = Ui.Field<Chart>(control, "HeightChart");
                    var area = chart.ChartAreas["HeightArea"];
                    Fix(control, 1);

                    // The user zooms to the first 100 m of the profile; the next fix 250 m on
                    // shifts the view by as much, so the marker stays in view.
                    area.AxisX.ScaleView.Zoom(0, 100);
                    area.AxisY.ScaleView.Zoom(0, 20);
                    Fix(control, 26);
                    Assert.Equal(250, Math.Round(area.AxisX.ScaleView.Position));
                    Assert.Equal(25, area.AxisY.ScaleView.Position);

                    Ui.Field<Button>(control, "ResetZoomButton").PerformClick();
                    Assert.False(area.AxisX.ScaleView.IsZoomed);
                    Assert.False(area.AxisY.ScaleView.IsZoomed);
                    control.Close();
                }
            }
        }
    }
}
