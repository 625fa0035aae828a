/*
 * Drives the sensor-data view end to end. The test writes two sensor files into a fresh folder,
 * points a proxy mediator at a path in that folder and shows the view in a form. While the form is
 * open it copies out the list names, axis scale, curve counts, curve points and one screen pixel.
 * It installs its own synchronization context for the run, and finally restores the earlier
 * context and the auto-install flag. All assertions run after the form is disposed, on those
 * copied values.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Threading;
using System.Windows.Forms;
using Core.Layers.Interfaces;
using Core.Visualizers.SensorData;
using Telviren.SDK.Data.FileFormat;
using Telviren.SDK.Interfaces.Enumerations;
using Xunit;
using Message = Telviren.SDK.Data.FileFormat.Message;
using ZedGraph;

namespace Tests.Storage
{
    public class SensorDataTests
    {
        /// <summary>
        /// Time origin of every reading; Reading offsets it by seconds, and the expected chart x
        /// values are those same offsets.
        /// </summary>
        private static readonly DateTime T0 = new DateTime(2021, 6, 1, 9, 0, 0, DateTimeKind.Utc);

        /// <summary>
        /// The mediator as the sensor view uses it: the open file, and events it subscribes to.
        /// </summary>
        private class Mediator : RealProxy
        {
            /// <summary>
            /// Only the folder of this path holds data; the test writes no cam1.idx itself.
            /// </summary>
            public string CurrentFile;

            public Mediator() : base(typeof(IMediator))
            {
            }

            /// <summary>
            /// Every interface call arrives here as a message. The CurrentFile getter returns the
            /// field, and every other member, including event add and remove, returns null, so the
            /// view's subscriptions are accepted and go nowhere.
            /// </summary>
            public override IMessage Invoke(IMessage msg)
            {
                var call = (IMethodCallMessage)msg;
                return new ReturnMessage(call.MethodName == "get_CurrentFile" ? CurrentFile : null, null, 0, call.LogicalCallContext, call);
            }
        }

        /// <summary>
        /// The context of the test's window thread, as the program's one window thread has it.
        /// Mono's WindowsFormsSynchronizationContext posts to a control of the first thread that
        /// made one, which under the test runner may be another thread, no longer handling messages.
        /// </summary>
        private class WindowThreadContext : SynchronizationContext, IDisposable
        {
            private readonly Control _control = new Control();

            public WindowThreadContext()
            {
                // Reading Handle creates the window handle on the constructing thread, which
                // BeginInvoke needs, and ties every Post to this thread.
                var handle = _control.Handle;
            }

            public override void Post(SendOrPostCallback d, object state)
            {
                // Queues the callback on the control's thread, where it runs only when that thread
                // pumps messages, as Show and DoEvents do here.
                _control.BeginInvoke(d, new[] { state });
            }

            public void Dispose()
            {
                _control.Dispose();
            }
        }

        private static Message Reading(double seconds, string source, params Sensor[] sensors)
        {
            return new Message { SourceId = source, UtcTime = new UtcTimeCoordinate { Ticks = T0.AddSeconds(seconds).Ticks }, SensorList = sensors.ToList() };
        }

        private static IEnumerable<Control> All(Control control)
        {
            // Depth-first walk that yields each descendant before its own children; the root
            // control itself is not included.
            return control.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(All(c)));
        }

        [Fact]
        public void SensorReadingsOfARecordingBecomeTimeSeries()
        {
            var dir = StorageFiles.NewFolder();
            // Three readings one second apart from source "box". Speed is 0, 10 and 20 in
            // percentage units, and Acc is a three-component vector (k, 2k, 3k).
            StorageFiles.WriteStream(Path.Combine(dir, "sensors.dat"), Enumerable.Range(0, 3).Select(k => Reading(k, "box",
                new Sensor { Name = "Speed", Units = Units.PERCENTAGE, DoubleValue = new[] { 10.0 * k } },
                new Sensor { Name = "Acc", DoubleValue = new[] { k, 2.0 * k, 3.0 * k }, Dimension = new[] { 3 } })).ToArray());
            // An unnamed sensor is named after its message's source.
            StorageFiles.WriteStream(Path.Combine(dir, "compass.dat"), Reading(1.5, "Compass", new Sensor { DoubleValue = new[] { 90.0 } }));
            var mediator = new Mediator { CurrentFile = Path.Combine(dir, "cam1.idx") };

            string[] names = null;
            double[][] accCurves = null;
            int curvesWithSpeed = 0;
            double speedAxisMax = 0;
            bool chartOnScreen = false;
            // Saved so finally can put the thread's earlier context back.
            var context = SynchronizationContext.Current;
            // Kept through the modal loops, which would otherwise install Mono's.
            var windowThread = new WindowThreadContext();
            // Turned off so creating controls does not replace windowThread with the default
            // Windows Forms context; set back to true in finally.
            WindowsFormsSynchronizationContext.AutoInstall = false;
            SynchronizationContext.SetSynchronizationContext(windowThread);
            try
            {
                using (var form = new Form { ClientSize = new System.Drawing.Size(768, 433) })
                {
                    var control = new SensorDataControl((IMediator)mediator.GetTransparentProxy(), null);
                    form.Controls.Add(control);
                    // Showing the view loads the sensor data of the recording's folder.
                    form.Show();
                    var list = All(control).OfType<ListView>().Single();
                    var pane = All(control).OfType<ZedGraphControl>().Single().GraphPane;
                    names = list.Items.Cast<ListViewItem>().Select(i => i.Text).ToArray();

                    // Checking an item adds its curves to the pane; with Speed alone, the y axis
                    // maximum is expected to be 100.
                    list.Items.Cast<ListViewItem>().Single(i => i.Text == "Speed").Checked = true;
                    speedAxisMax = pane.YAxis.Scale.Max;
                    // The chart is drawn on the screen: its white pane where it stands.
                    var chart = All(control).OfType<ZedGraphControl>().Single();
                    // Lets queued paint messages and posted callbacks run, so the chart is drawn
                    // before the screen is copied.
                    Application.DoEvents();
                    using (var shot = new System.Drawing.Bitmap(chart.Width, chart.Height))
                    {
                        using (var graphics = System.Drawing.Graphics.FromImage(shot))
                            graphics.CopyFromScreen(chart.PointToScreen(System.Drawing.Point.Empty), System.Drawing.Point.Empty, chart.Size);
                        // The centre pixel of the copied screen region must be white; this fails
                        // if the chart was never painted or something covers it.
                        chartOnScreen = shot.GetPixel(chart.Width / 2, chart.Height / 2).ToArgb() == System.Drawing.Color.White.ToArgb();
                    }
                    list.Items.Cast<ListViewItem>().Single(i => i.Text == "Acc").Checked = true;
                    // Speed's one curve plus Acc's three components make 4.
                    curvesWithSpeed = pane.CurveList.Count;
                    list.Items.Cast<ListViewItem>().Single(i => i.Text == "Speed").Checked = false;
                    // Unchecking Speed leaves only Acc's three curves. Each curve is flattened to
                    // x0, y0, x1, y1, ... so the curves can be compared as plain arrays.
                    accCurves = pane.CurveList.Select(c => Enumerable.Range(0, c.Points.Count).SelectMany(p => new[] { c.Points[p].X, c.Points[p].Y }).ToArray()).ToArray();
                }
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(context);
                WindowsFormsSynchronizationContext.AutoInstall = true;
                windowThread.Dispose();
            }

            // Sorted first, because the order of the list items is not part of the check.
            Assert.Equal(new[] { "Acc", "Compass", "Speed" }, names.OrderBy(n => n));
            Assert.Equal(100, speedAxisMax);
            Assert.True(chartOnScreen, "the chart is not on the screen");
            // For reading k, component j of Acc has y = (j + 1) * k at x = k. The second curve is
            // therefore (0,0), (1,2), (2,4). The compass reading at 1.5 s does not move the
            // origin, since box starts at 0 s.
            Assert.Equal(4, curvesWithSpeed);
            // One curve per component, x in seconds from the first reading of the folder.
            Assert.Equal(new[]
            {
                new[] { 0.0, 0, 1, 1, 2, 2 },
                new[] { 0.0, 0, 1, 2, 2, 4 },
                new[] { 0.0, 0, 1, 3, 2, 6 }
            }, accCurves);
        }
    }
}
