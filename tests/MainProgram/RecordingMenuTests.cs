/*
 * UI tests that drive the main program's File and Options menus and the player's buttons against
 * recordings written to temporary folders. WriteLegacyRecording builds a legacy-format recording
 * by binary-serializing objects into one stream file per device, indexed by an index.hrs entry per
 * object. WaitForReady wraps any open action, and TravelPathLatitudes reads back the single travel
 * path layer as the check of what got loaded. Each test clicks a menu or button, answers the
 * dialogs that pop up, then waits for the controller to reach the expected frame or state.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;
using Core.Layers.Types;
using Core.Models.Types;
using Core.Storage;
using Core.Utils.Types;
using Xunit;

namespace Tests.MainProgram
{
    [Collection("ObneNex"), Trait("Program", "ObneNex")]
    public class RecordingMenuTests
    {
        /// <summary>The first tool strip button whose text starts so, anywhere in the control tree.</summary>
        internal static ToolStripItem Button(Control root, string text)
        {
            // Only this control's own tool strips are searched here. The null check is needed
            // because StartsWith on a null Text would throw. Matching is by prefix, so "Play" also
            // matches any longer text that begins with it.
            var item = root.Controls.OfType<ToolStrip>().SelectMany(s => s.Items.Cast<ToolStripItem>()).FirstOrDefault(i => i.Text != null && i.Text.StartsWith(text));
            // Recurses depth-first into the children in their order; Select is lazy, so the search
            // stops at the first match. The result is null when nothing in the tree matches.
            return item ?? root.Controls.Cast<Control>().Select(c => Button(c, text)).FirstOrDefault(i => i != null);
        }

        /// <summary>
        /// The menu arguments are item texts from the top menu downward, resolved by
        /// MainWindowTests.Menu; PerformClick raises the item's Click as a user click would.
        /// </summary>
        internal static void Click(RunningProgram program, params string[] menu)
        {
            MainWindowTests.Menu(program.Form, menu).PerformClick();
        }

        /// <summary>
        /// A recording of the legacy format in its own folder under <paramref name="parent"/>:
        /// one stream file per device and index.hrs with an entry (device, offset, time) per
        /// object; GPS fixes every half second and a camera triggered at each whole second, so
        /// three frames at <paramref name="latitude"/> + 0, 0.002 and 0.004; the image of the trigger
        /// <paramref name="withoutImageAt"/> is unreadable (another object stands at its offset).
        /// </summary>
        internal static string WriteLegacyRecording(string parent, string name, double latitude, int withoutImageAt = -1)
        {
            // CreateDirectory returns the existing folder if there is one; FullName makes the
            // returned path absolute.
            var dir = Directory.CreateDirectory(Path.Combine(parent, name)).FullName;
            // A fixed UTC start keeps every stamp, and so the frame times, the same on each run.
            var t0 = new DateTime(2020, 5, 1, 12, 0, 0, DateTimeKind.Utc);
            byte[] jpeg;
            // One blank 16x16 bitmap, encoded as JPEG once and shared by every image object.
            using (var picture = new System.Drawing.Bitmap(16, 16))
            using (var bytes = new MemoryStream())
            {
                picture.Save(bytes, System.Drawing.Imaging.ImageFormat.Jpeg);
                jpeg = bytes.ToArray();
            }
            var objects = new List<KeyValuePair<string, TelvirenObject>>();
            // Six fixes at 0, 0.5 … 2.5 s with latitude rising 0.001 per fix. For example, k = 4
            // gives t0 + 2 s and latitude + 0.004. The NMEA time field for k = 3 becomes
            // "120001.50".
            for (int k = 0; k < 6; k++)
                objects.Add(new KeyValuePair<string, TelvirenObject>("GPS", new SerializebleGPSInfo { stamp = t0.AddSeconds(k * 0.5), lattitude = latitude + 0.001 * k, longtitude = 6.0, NMEA = "$GPGGA,1200" + (k * 0.5).ToString("00.00", System.Globalization.CultureInfo.InvariantCulture) + ",5200.000,N,00600.000,E,1,08,1.0,0.0,M,0.0,M,,*00" }));
            // At each whole second k = 0..2 there is a trigger event, followed by the camera
            // object 20 ms later.
            for (int k = 0; k < 3; k++)
            {
                objects.Add(new KeyValuePair<string, TelvirenObject>("RawGPS", new SerializebleRawGPS { stamp = t0.AddSeconds(k), NMEA = "$EVT,1".ToCharArray() }));
                var stamp = t0.AddSeconds(k).AddMilliseconds(20);
                // For the chosen trigger, a RawGPS object with an empty sentence stands in the
                // cam1 stream where the image would be, so that frame's image can't be read. The
                // default of -1 matches no k.
                objects.Add(new KeyValuePair<string, TelvirenObject>("cam1", k == withoutImageAt ? (TelvirenObject)new SerializebleRawGPS { stamp = stamp, NMEA = new char[0] }
                    : new SerializebleImage { stamp = stamp, cam = 1, imageData = jpeg }));
            }
            var formatter = new BinaryFormatter();
            var streams = new Dictionary<string, FileStream>();
            // Entries are written in list order, so the index holds all GPS fixes first and then
            // the trigger/camera pairs, rather than being sorted by time.
            using (var index = File.Create(Path.Combine(dir, "index.hrs")))
            {
                foreach (var item in objects)
                {
                    FileStream stream;
                    // A device's stream file is created on its first object and named by the
                    // device key, without an extension.
                    if (!streams.TryGetValue(item.Key, out stream))
                        streams[item.Key] = stream = File.Create(Path.Combine(dir, item.Key));
                    // The offset is read before the object is serialized, so it points at the
                    // object's start; swapping these two lines would shift every offset.
                    formatter.Serialize(index, new SerializebleIndexEntry { device = item.Key, offset = stream.Position, stamp = item.Value.stamp });
                    formatter.Serialize(stream, item.Value);
                }
            }
            foreach (var stream in streams.Values)
                stream.Close();
            // A default camera server configuration is saved as setup.hsf beside the streams; the
            // merge test passes this file as the merged recording's setup.
            CameraServerConfiguration.Save(new CameraServerConfiguration(), dir, "setup.hsf");
            return dir;
        }

        /// <summary>
        /// The handler is attached before open runs so a quick initialization isn't missed, and
        /// detached afterwards so later opens in the same test don't touch this local. Returns
        /// WaitFor's result.
        /// </summary>
        private static bool WaitForReady(RunningProgram program, Action open)
        {
            bool ready = false;
            EventHandler handler = (s, e) => ready = true;
            program.Controller.StorageHasFinishedInitialization += handler;
            open();
            bool loaded = RunningProgram.WaitFor(() => ready);
            program.Controller.StorageHasFinishedInitialization -= handler;
            return loaded;
        }

        private static IList<double> TravelPathLatitudes(RunningProgram program)
        {
            // Single throws unless there is exactly one travel path layer. Rounding to 6 decimals
            // lets 52.0 + 0.002 compare equal to 52.002.
            return program.Controller.LayerManager.CopyLayers().OfType<TravelPath>().Single()
                .FeatureCollection.Features.Select(f => Math.Round(f.Geometry.Coordinate.Y, 6)).ToList();
        }

        [Fact]
        public void OpenFileGoToFrameAndThePlayerButtonsMoveThroughTheRecording()
        {
            string recording = PlayerTests.WriteRecording();
            using (var program = new RunningProgram())
            {
                var controller = program.Controller;
                var player = (Control)controller.Display;
                // The Open file dialog is answered with the recording path, and the whole click is
                // wrapped in WaitForReady so the assertions below see loaded storage.
                Assert.True(WaitForReady(program, () => RunningProgram.AnswerMessageBoxes(() => Click(program, "File", "Open file..."),
                    DialogResult.None, RunningProgram.Choose(recording))), "the recording was not loaded");
                Assert.Equal(recording, controller.CurrentFile);
                Assert.Equal(new[] { 52.0, 52.001, 52.002 }, TravelPathLatitudes(program));

                // The number typed over the box's text, and Enter.
                RunningProgram.AnswerMessageBoxes(() => Click(program, "File", "Go to frame"), DialogResult.None, f =>
                {
                    var number = f.Controls.OfType<NumericUpDown>().Single();
                    // Selecting all of the box's text makes the typed "2" replace it rather than
                    // append to it.
                    number.Select(0, number.Text.Length);
                    // The carriage return acts as Enter, which accepts the dialog.
                    RunningProgram.Type(Tests.Visualizers.Ui.All(number).OfType<TextBox>().Single(), "2\r");
                    return true;
                });
                Assert.True(RunningProgram.WaitFor(() => controller.CurrentFrameIndex == 2), "no frame 2");
                Button(player, "Step backward").PerformClick();
                Assert.True(RunningProgram.WaitFor(() => controller.CurrentFrameIndex == 1), "no step back");
                // The play direction reaches the mediator, whose listeners feed it on (Frame Feed).
                var directions = new List<IPlayDirection>();
                // Subscribed before the click so the direction it sends is caught; exactly one
                // PlayReverse is expected.
                controller.Mediator.NewPlayDirection += (s, e) => directions.Add(e.Direction);
                Button(player, "Reverse play").PerformClick();
                Assert.True(RunningProgram.WaitFor(() => controller.CurrentFrameIndex == 0), "no reverse play");
                Assert.Equal(new[] { IPlayDirection.PlayReverse }, directions.ToArray());
            }
        }

        [Fact]
        public void OpenDirectoryPlaysTheRecordingsInItAsOneAndAddFileAddsAnotherOneToTheTravelPath()
        {
            // A unique temp folder per run keeps runs from seeing each other's recordings.
            var parent = Path.Combine(Path.GetTempPath(), "obnenex-test-" + Guid.NewGuid().ToString("N"));
            var first = new[] { WriteLegacyRecording(parent, "day1", 52.0), WriteLegacyRecording(parent, "day3", 54.0) };
            // day2 goes into a sibling folder so Open directory on parent doesn't find it. Its
            // index.hrs path is what Add file is given.
            var other = Path.Combine(WriteLegacyRecording(parent + "-more", "day2", 53.0), "index.hrs");
            using (var program = new RunningProgram())
            {
                // Two recordings never opened before (the added one's frames list is built from
                // its index), then again while they play (a few times: the second is added while
                // the reader may still be loading the first).
                for (int i = 0; i < 3; i++)
                {
                    Assert.True(WaitForReady(program, () => RunningProgram.AnswerMessageBoxes(() => Click(program, "File", "Open directory..."),
                        DialogResult.None, RunningProgram.Choose(parent))), "the directory was not opened");
                    // day1 and day3 each give three frames at 0, 1 and 2 s, whose fixes lie at +0,
                    // +0.002 and +0.004. The order across recordings isn't asserted, hence
                    // OrderBy.
                    Assert.Equal(new[] { 52.0, 52.002, 52.004, 54.0, 54.002, 54.004 }, TravelPathLatitudes(program).OrderBy(l => l));
                }
                // The current file must lie in one of the two opened folders.
                Assert.Contains(Path.GetDirectoryName(program.Controller.CurrentFile), first);

                Assert.True(WaitForReady(program, () => RunningProgram.AnswerMessageBoxes(() => Click(program, "File", "Add file..."),
                    DialogResult.None, RunningProgram.Choose(other))), "the recording was not added");
                // After the add, day2's three latitudes join the other six, giving nine.
                Assert.Equal(new[] { 52.0, 52.002, 52.004, 53.0, 53.002, 53.004, 54.0, 54.002, 54.004 }, TravelPathLatitudes(program).OrderBy(l => l));
            }
        }

        [Fact]
        public void TwoRecordingsMergedByTheirGpsSentencesOpenAndPlayFromTheMergedFramesList()
        {
            var root = Path.Combine(Path.GetTempPath(), "obnenex-test-" + Guid.NewGuid().ToString("N"));
            var master = WriteLegacyRecording(root, "front", 52.0);
            var slave = WriteLegacyRecording(root, "back", 53.0);
            using (var program = new RunningProgram())
            {
                // The merger reads the frames list that playing each recording once has saved.
                foreach (var recording in new[] { master, slave })
                    Assert.True(WaitForReady(program, () => program.Form.OpenFile(Path.Combine(recording, "index.hrs"))));
                // What the Recording Merger's Merge button runs, into the output folder "merged" with
                // the front recording's setup.
                var merged = new DirectoryInfo(Path.Combine(root, "merged", "front"));
                // AS_IS merge of front (master) with back (slave), into merged/front, with the
                // master's setup.hsf.
                new Core.Visualizers.RecordingMerger.FramesDatasetMerger(merged, new DirectoryInfo(master), new DirectoryInfo(slave),
                    Core.Visualizers.RecordingMerger.FramesDatasetMerger.MergeStyle.AS_IS, new FileInfo(Path.Combine(master, "setup.hsf"))).Merge();
                // The merge must produce exactly these four files and no others.
                Assert.Equal(new[] { "frames.xml", "merged.dat", "merged.idx", "setup.hsf" }, merged.GetFiles().Select(f => f.Name).OrderBy(n => n));

                Assert.True(WaitForReady(program, () => program.Form.OpenFile(Path.Combine(merged.FullName, "frames.xml"))), "the merged recording was not loaded");
                // The merged travel path carries only the master's latitudes.
                Assert.Equal(new[] { 52.0, 52.002, 52.004 }, TravelPathLatitudes(program));
                // Each frame brings the images of both recordings.
                var frames = new System.Collections.Concurrent.ConcurrentQueue<List<TelvirenObject>>();
                // Subscribed before GotoFrame so the frame it delivers is queued; a concurrent
                // queue is used because the event is not assumed to arrive on the test thread.
                program.Controller.StorageClient.NewFrameEvent += frames.Enqueue;
                program.Controller.GotoFrame(2);
                // Passes once any delivered frame holds two SerializebleImage objects, one per
                // merged recording.
                Assert.True(RunningProgram.WaitFor(() => frames.Any(f => f.OfType<SerializebleImage>().Count() == 2)), "no frame with both images");
            }
        }

        [Fact]
        public void OpenStreamRefusesANonAddressAndConnectsToTheServerEntered()
        {
            using (var program = new RunningProgram())
            {
                // Builds a dialog answer that types the address into the form's only text box and
                // presses its accept button. It returns false when the form has no text box.
                Func<string, Func<Form, bool>> enter = address => f =>
                {
                    var box = f.Controls.OfType<TextBox>().SingleOrDefault();
                    if (box == null)
                        return false;
                    box.Text = address;
                    f.AcceptButton.PerformClick();
                    return true;
                };
                var shown = RunningProgram.AnswerMessageBoxes(() => Click(program, "File", "Open stream..."), DialogResult.None,
                    enter("not an address"), enter("127.0.0.1"));
                // The shown list holds the captured message boxes as "caption: text".
                Assert.Contains("Open stream: Please enter a valid IP address.", shown);

                // No storage server runs here: the player is in stream mode, without its play buttons.
                Assert.IsType<StorageServerClient>(program.Controller.StorageClient);
                Assert.False(Button((Control)program.Controller.Display, "Play").Enabled);
            }
        }

        [Fact]
        public void SessionSavedWithItsRecordingAndFrameIsOpenedAgain()
        {
            string recording;
            // A unique session file in the temp folder.
            var session = Path.Combine(Path.GetTempPath(), "obnenex-" + Guid.NewGuid().ToString("N") + ".hmpproj");
            using (var program = MainWindowTests.OpenRecording(out recording))
            {
                var controller = program.Controller;
                controller.GotoFrame(2);
                Assert.True(RunningProgram.WaitFor(() => controller.CurrentFrameIndex == 2));
                RunningProgram.AnswerMessageBoxes(() => Click(program, "File", "Save Session As"), DialogResult.None, RunningProgram.Choose(session));
                // The saved session must name the recording's path.
                Assert.Contains(recording, File.ReadAllText(session));

                // The current frame is moved away first, so that reaching frame 2 again can only
                // come from the session.
                controller.GotoFrame(0);
                Assert.True(RunningProgram.WaitFor(() => controller.CurrentFrameIndex == 0));
                RunningProgram.AnswerMessageBoxes(() => Click(program, "File", "Open Session"), DialogResult.None, RunningProgram.Choose(session));
                Assert.True(RunningProgram.WaitFor(() => controller.CurrentFrameIndex == 2), "the session's frame was not restored");

                // Save Session writes to the session's own file, asking nothing.
                File.Delete(session);
                // With no answers given, any dialog would appear in shown, which must stay empty.
                var shown = RunningProgram.AnswerMessageBoxes(() => Click(program, "File", "Save Session"));
                Assert.Empty(shown);
                Assert.Contains(recording, File.ReadAllText(session));
            }
        }

        [Fact]
        public void LayerAsStorageClientStepsFromFeatureToFeatureOfTheSelectedLayer()
        {
            string recording;
            using (var program = MainWindowTests.OpenRecording(out recording))
            {
                var controller = program.Controller;
                var travelPath = controller.LayerManager.CopyLayers().OfType<TravelPath>().Single();
                controller.LayerManager.Select(travelPath);
                Click(program, "Options", "Beta", "Layer as StorageClient");
                // The menu item swaps the storage client for one that reads the selected layer's
                // features as frames.
                Assert.IsType<LayerStorageReaderClient>(controller.StorageClient);

                var forward = Button((Control)controller.Display, "Step forward");
                forward.PerformClick();
                Assert.True(RunningProgram.WaitFor(() => controller.CurrentFrameIndex == 1), "no step to the second feature");
                forward.PerformClick();
                Assert.True(RunningProgram.WaitFor(() => controller.CurrentFrameIndex == 2), "no step to the third feature");

                // A frame asked for by its number, as the start of a recording asks for the first.
                controller.StorageClient.GotoFrame(GotoFrameModes.FirstFrame, 0);
                Assert.True(RunningProgram.WaitFor(() => controller.CurrentFrameIndex == 0), "no jump to the first feature");
            }
        }

        [Fact]
        public void SkipOnErrorSkipsAFrameWithoutImagesUntilSwitchedOff()
        {
            // withoutImageAt: 1 makes the frame at one second the one whose image can't be read.
            string recording = Path.Combine(WriteLegacyRecording(Path.GetTempPath(), "obnenex-test-" + Guid.NewGuid().ToString("N"), 52.0, withoutImageAt: 1), "index.hrs");
            using (var program = new RunningProgram())
            {
                var controller = program.Controller;
                // Any message box raised while opening is answered rather than left to block the
                // test.
                Assert.True(WaitForReady(program, () => RunningProgram.AnswerMessageBoxes(() => program.Form.OpenFile(recording))));
                controller.GotoFrame(1);
                // Skip on error is on at start, so asking for frame 1 ends on frame 2.
                Assert.True(RunningProgram.WaitFor(() => controller.CurrentFrameIndex == 2), "the empty frame was not skipped");

                // Clicking the menu item switches the option off, which the next assertion checks.
                Click(program, "Options", "Skip On Error");
                Assert.False(controller.SkipOnError);
                controller.GotoFrame(1);
                // With skipping off, the frame without an image is kept as the current one.
                Assert.True(RunningProgram.WaitFor(() => controller.CurrentFrameIndex == 1), "the empty frame was skipped");
            }
        }
    }
}
