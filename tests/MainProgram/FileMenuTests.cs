using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Core.Models.Types;
using Xunit;

namespace Tests.MainProgram
{
    [Collection("ObneNex"), Trait("Program", "ObneNex")]
    public class FileMenuTests
    {
        private static string TempFile(string extension)
        {
            return Path.Combine(Path.GetTempPath(), "obnenex-" + Guid.NewGuid().ToString("N") + extension);
        }

        private static double HorizontalFov(CameraServerConfiguration config)
        {
            return config.CameraServers[0].CameraWindowConfiguration.CameraWindows[0].HorizontalFov;
        }

        [Fact]
        public void TimeBasedPlaybackWaitsTheRecordedSecondBetweenFrames()
        {
            using (var program = PanoramaTests.Open(PanoramaTests.WriteRecordingWithCamera()))
            {
                var controller = program.Controller;
                var play = RecordingMenuTests.Button((Control)controller.Display, "Play");
                Func<long> playToTheEnd = () =>
                {
                    controller.GotoFrame(0);
                    Assert.True(RunningProgram.WaitFor(() => controller.CurrentFrameIndex == 0));
                    var watch = Stopwatch.StartNew();
                    play.PerformClick();
                    Assert.True(RunningProgram.WaitFor(() => controller.CurrentFrameIndex == 2), "playing did not reach the end");
                    return watch.ElapsedMilliseconds;
                };
                RecordingMenuTests.Click(program, "Options", "Time-based Playback");
                Assert.InRange(playToTheEnd(), 1500, 10000);
                RecordingMenuTests.Click(program, "Options", "Time-based Playback");
                Assert.InRange(playToTheEnd(), 0, 1500);
            }
        }

        [Fact]
        public void SaveViewWritesTheCameraSetupAndLoadViewPutsASavedOneInForce()
        {
            using (var program = PanoramaTests.Open(PanoramaTests.WriteRecordingWithCamera()))
            {
                var view = TempFile(".hsf");
                var shown = RunningProgram.AnswerMessageBoxes(() => RecordingMenuTests.Click(program, "File", "Save View (*.hsf)"),
                    DialogResult.None, RunningProgram.Choose(view));
                Assert.Contains(": Saved view to " + Path.GetFileName(view), shown);
                var saved = CameraServerConfiguration.CreateFromFile(view);
                Assert.Equal(90, HorizontalFov(saved));

                saved.CameraServers[0].CameraWindowConfiguration.CameraWindows[0].HorizontalFov = 120;
                var other = TempFile(".hsf");
                CameraServerConfiguration.SimpleSave(saved, Path.GetDirectoryName(other), Path.GetFileName(other));
                RunningProgram.AnswerMessageBoxes(() => RecordingMenuTests.Click(program, "File", "Load View (*.hsf)"),
                    DialogResult.None, RunningProgram.Choose(other));
                Assert.True(RunningProgram.WaitFor(() => HorizontalFov(program.Controller.CameraServerConfig) == 120), "the view was not loaded");
            }
        }
    }
}
