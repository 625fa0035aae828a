using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Core.Layers.Types;
using Core.Models.Types;
using Core.Utils.Types;
using ProtoBuf;
using Telviren.SDK.Data.FileFormat;
using Xunit;

namespace Tests.MainProgram
{
    [Collection("ObneNex"), Trait("Program", "ObneNex")]
    public class PlayerTests
    {
        private static readonly DateTime T0 = new DateTime(2020, 5, 1, 12, 0, 0, DateTimeKind.Utc);

        /// <summary>
        /// A protobuf recording (cam1.dat) of three frames of one camera along a short track, with its
        /// setup (empty unless given); the frame <paramref name="withoutVideoAt"/> has no image.
        /// </summary>
        internal static string WriteRecording(int withoutVideoAt = -1, CameraServerConfiguration setup = null, System.Drawing.Color? colour = null, System.Drawing.Color? right = null)
        {
            var dir = Path.Combine(Path.GetTempPath(), "obnenex-test-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            var file = Path.Combine(dir, "cam1.dat");
            byte[] jpeg;
            using (var picture = new System.Drawing.Bitmap(16, 16))
            using (var bytes = new MemoryStream())
            {
                if (colour != null)
                    using (var graphics = System.Drawing.Graphics.FromImage(picture))
                    {
                        graphics.Clear(colour.Value);
                        // The picture's right half in another colour, if given.
                        if (right != null)
                            using (var brush = new System.Drawing.SolidBrush(right.Value))
                                graphics.FillRectangle(brush, 8, 0, 8, 16);
                    }
                picture.Save(bytes, System.Drawing.Imaging.ImageFormat.Jpeg);
                jpeg = bytes.ToArray();
            }
            using (var stream = File.Create(file))
            {
                for (int i = 0; i < 3; i++)
                {
                    Serializer.SerializeWithLengthPrefix(stream, new Message
                    {
                        SourceId = "camera",
                        UtcTime = new UtcTimeCoordinate { Ticks = T0.AddSeconds(i).Ticks },
                        Position = new GeographicCoordinate { Latitude = 52.0 + 0.001 * i, Longitude = 6.0 },
                        Videos = i == withoutVideoAt ? new List<Video>() : new List<Video> { new Video { Data = jpeg, VideoCodec = new VideoCodec { Codec = CodecID.MJPEG } } }
                    }, PrefixStyle.Fixed32);
                }
            }
            // The program takes a .dat as a recording when the index beside it is named .IDX.
            File.WriteAllBytes(Path.ChangeExtension(file, ".IDX"), new byte[0]);
            CameraServerConfiguration.Save(setup ?? new CameraServerConfiguration(), dir, "setup.hsf");
            return file;
        }

        [Fact]
        public void OpenedRecordingShowsItsTravelPathAndStepsThroughItsFrames()
        {
            string recording = WriteRecording();
            using (var program = new RunningProgram())
            {
                var controller = program.Controller;
                bool ready = false;
                controller.StorageHasFinishedInitialization += (s, e) => ready = true;

                bool opened = false;
                var messages = RunningProgram.AnswerMessageBoxes(() => opened = controller.OpenFile(recording));
                Assert.True(opened, string.Join("; ", messages));
                Assert.True(RunningProgram.WaitFor(() => ready), "the recording was not loaded");

                var travelPath = controller.LayerManager.CopyLayers().OfType<TravelPath>().Single();
                Assert.Equal(3, travelPath.FeatureCollection.Features.Count);
                Assert.Equal(recording, controller.CurrentFile);

                // Go to frame, step back and forward, as the player's buttons do.
                controller.GotoFrame(2);
                Assert.True(RunningProgram.WaitFor(() => controller.CurrentFrameIndex == 2), "no frame 2");
                controller.display_StepBackEvent();
                Assert.True(RunningProgram.WaitFor(() => controller.CurrentFrameIndex == 1), "no step back");
                controller.display_StepForwardEvent();
                Assert.True(RunningProgram.WaitFor(() => controller.CurrentFrameIndex == 2), "no step forward");

                // Play runs to the end of the recording.
                controller.GotoFrame(0);
                Assert.True(RunningProgram.WaitFor(() => controller.CurrentFrameIndex == 0));
                controller.display_PlayEvent();
                Assert.True(RunningProgram.WaitFor(() => controller.CurrentFrameIndex == 2), "playing did not reach the end");
            }
        }

        [Fact]
        public void SettingsDropDownShowsItsSlidersAndLeverArmZMovesTheCameraSetup()
        {
            var setup = new CameraServerConfiguration { Name = "rig", GlobalYaw = 12.345m, LeverArmX = 0.1234m, LeverArmY = -0.0005m, LeverArmZ = 0.4567m };
            using (var program = PanoramaTests.Open(PanoramaTests.WriteRecordingWithCamera(config: setup)))
            {
                // The cog on the player's tool bar drops down its sliders, laid out as it shows them, each at its size.
                var settings = (System.Windows.Forms.ToolStripDropDownButton)RecordingMenuTests.Button((System.Windows.Forms.Control)program.Controller.Display, "Settings");
                settings.DropDown.PerformLayout();
                var sliders = settings.DropDownItems.OfType<System.Windows.Forms.ToolStripControlHost>().Where(h => h.Control is Core.Utils.UserControls.LabelledTrackBar).ToList();
                Assert.Equal(8, sliders.Count);
                Assert.All(sliders, h => Assert.Equal(new System.Drawing.Size(240, 30), h.Control.Size));

                // Showing the setup in the sliders leaves it as loaded: no camera height, nothing rounded to the sliders' steps.
                var config = program.Controller.CameraServerConfig;
                Assert.Equal(0.457m, ((Core.Utils.UserControls.LabelledTrackBar)sliders.Last().Control).Value);
                Assert.Null(config.CameraHeight);
                Assert.Equal(new decimal?[] { 12.345m, 0.1234m, -0.0005m, 0.4567m }, new[] { config.GlobalYaw, config.LeverArmX, config.LeverArmY, config.LeverArmZ });

                // Moving lev.arm Z to its end (the End key) moves the camera in the setup, and the position the view draws from.
                double altitude = program.Controller.PositionProvider.CurrentPosition.CurrentAlt;
                var trackBar = sliders.Last().Control.Controls.OfType<System.Windows.Forms.TrackBar>().Single();
                typeof(System.Windows.Forms.Control).GetMethod("OnKeyDown", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(trackBar, new object[] { new System.Windows.Forms.KeyEventArgs(System.Windows.Forms.Keys.End) });
                Assert.Equal(5m, config.LeverArmZ);
                Assert.Equal(altitude + 5 - 0.4567, program.Controller.PositionProvider.CurrentPosition.CurrentAlt, 6);
            }
        }
    }
}
