using System.Linq;
using Core.Visualizers.Interfaces;
using Core.Visualizers.MasterMind;
using NetTopologySuite.Geometries;
using Ninject;
using OxyPlot;
using OxyPlot.Series;
using Xunit;

namespace Tests.Visualizers
{
    [Collection("Visualizers")]
    public class MasterMindTests : VisualizerTest
    {
        [Fact]
        public void LineOfSightPlotsShowHowFarAheadTheRoadIsInView()
        {
            using (var host = new Host(new MasterMindModule()))
            {
                // Ten frames 20 m apart going north on flat ground at 10 m, with a 30 m hill at
                // the sixth frame: from the first frame the hill top is the last frame in view.
                var heights = new[] { 10.0, 10, 10, 10, 10, 30, 10, 10, 10, 10 };
                host.AddLayer("travelpath", heights.Select((h, i) => (IGeometry)new Point(6, 52 + i * 0.00018, h)).ToArray());

                var control = (MasterMindControl)host.Kernel.Get<IVisualizer>();
                using (var form = Ui.Show(control))
                {
                    control.Init();
                    host.Mediator.PlayFrame(0);

                    var model = Ui.Field<OxyPlot.WindowsForms.Plot>(control, "plotView1").Model;
                    var series = model.Series.Cast<LineSeries>().ToList();
                    Assert.Equal(heights, series[0].Points.Select(p => p.Y));
                    // The observer stands on frame 0 and the target sits on frame 5.
                    Assert.Equal(new[] { 0.0, 0.0 }, series[1].Points.Select(p => p.X));
                    Assert.Equal(new[] { 5.0, 5.0 }, series[3].Points.Select(p => p.X));
                    Assert.Equal(new[] { 0.0, 5.0 }, series[2].Points.Select(p => p.X));
                    // 120 m of view is below 0.9 times the 274 m wanted, so the sight line is red.
                    Assert.Equal(OxyColors.Red, series[2].Color);

                    // Behind the hill the view reaches the end of the road.
                    host.Mediator.PlayFrame(6);
                    Assert.Equal(9.0, series[3].Points[0].X);
                    control.Close();
                }
            }
        }
    }
}
