using System;
using System.Linq;
using System.Windows.Forms;
using Core.Utils.Types;
using Core.Utils.UserControls;
using Core.Visualizers.Recorder;
using Ninject;
using Ninject.Modules;
using Xunit;

namespace Tests.Visualizers
{
    /// <summary>
    /// The recorder talks to the storage server on 127.0.0.1:4603 (the StorageServerAddress
    /// setting and the client's fixed port), here the stand-in of stubs/StorageServer.
    /// </summary>
    [Collection("Visualizers")]
    public class RecorderTests : VisualizerTest
    {
        [Fact]
        public void RecorderStartsAndStopsARecordingIntoTheChosenFolder()
        {
            var folder = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "recording-" + Guid.NewGuid().ToString("N"));
            var told = new System.Collections.Concurrent.BlockingCollection<string>();
            using (new StorageServer.StorageServer("127.0.0.1") { Log = told.Add })
            {
                var kernel = new StandardKernel(new NinjectSettings { LoadExtensions = true });
                kernel.Load((INinjectModule)Activator.CreateInstance(typeof(RecorderControl).Assembly.GetType("Core.Visualizers.Recorder.RecorderModule"), true));
                // The control connects to the storage server as it is made.
                var control = kernel.Get<RecorderControl>();
                control.SetRecordingPath(folder);
                // The start-up settings' summary, as the program hands it on.
                control.SetDefaultRecordingSummary(new RecordingSummaryConfiguration { FilePrefix = "north_", Car = "van 2" });
                // Shown, it asks the server for the mode, after the path (the server takes a
                // connection's messages on threads of its own, in any order).
                using (var form = Ui.Show(control))
                {
                    var startStop = Ui.Field<Button>(control, "btnStartStopRecording");

                    // The button's text and the mark button change in two calls of the storage
                    // client's thread, once the server reports the mode it switched to.
                    startStop.PerformClick();
                    var mark = Ui.Field<Button>(control, "btnMark");
                    Assert.True(Ui.WaitFor(() => startStop.Text == "Stop" && mark.Enabled), "the recorder did not follow the server into recording");
                    // The new recording's folder takes the summary's prefix and gets the summary.
                    var recording = Assert.Single(System.IO.Directory.GetDirectories(folder));
                    Assert.StartsWith("north_", System.IO.Path.GetFileName(recording));
                    var summary = System.IO.Path.Combine(recording, "defaultRecordingSummary.info");
                    Assert.True(Ui.WaitFor(() => told.Any(m => m.StartsWith("recording summary saved"))) && System.IO.File.Exists(summary), "no summary in the recording");
                    Assert.Equal("north_", RecordingSummary.GetFilePrefix(summary));

                    // The I/O board's marker button (bit 4 low) sends a marker; the connection stays.
                    typeof(RecorderControl).GetMethod("HandleButtons", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(control, new object[] { 3 });
                    Assert.True(Ui.WaitFor(() => told.Contains("received EventMarker")), "the marker did not reach the server");

                    startStop.PerformClick();
                    Assert.True(Ui.WaitFor(() => startStop.Text == "Start" && !mark.Enabled), "the recorder did not follow the server out of recording");
                    control.Close();
                }
            }
        }
    }
}
