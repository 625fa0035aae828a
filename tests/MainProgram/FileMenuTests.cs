/*
 * Drives the running program's File menu and related items end to end. It covers opening a live
 * stream from a storage server, showing live frames, time-based playback, saving and loading
 * camera views, building a frames database, downloading map tiles, importing mark files, the
 * summary builder, project export and video export. Each test starts the program through
 * RunningProgram or a helper that opens a written recording. It then clicks menu items and answers
 * the dialogs they show with handlers passed in order to AnswerMessageBoxes. Finally it checks the
 * files written, the controller's state or the log lines of an in-process storage server.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;
using Core.Layers.Types;
using Core.Models.Types;
using Core.Utils.Types;
using Xunit;

namespace Tests.MainProgram
{
    /// <summary>
    /// The ObneNex collection keeps these tests from running in parallel with others in that
    /// collection, and the trait lets them be selected by program.
    /// </summary>
    [Collection("ObneNex"), Trait("Program", "ObneNex")]
    public class FileMenuTests
    {
        private static string TempFile(string extension)
        {
            // A GUID in N format gives 32 hex digits, so each call returns a fresh path in the
            // temp folder.
            return Path.Combine(Path.GetTempPath(), "obnenex-" + Guid.NewGuid().ToString("N") + extension);
        }

        private static double HorizontalFov(CameraServerConfiguration config)
        {
            // The horizontal field of view of the first window of the first camera server, which
            // is the one camera the written recordings have.
            return config.CameraServers[0].CameraWindowConfiguration.CameraWindows[0].HorizontalFov;
        }

        [Fact]
        public void OpenStreamConnectsToTheStorageServerAtTheAddressEnteredAndTheSetupOpenedAfterIsItsLiveView()
        {
            // Collects the storage server's log lines, which the test waits on with timeouts.
            var told = new System.Collections.Concurrent.BlockingCollection<string>();
            string setup = Path.Combine(Path.GetDirectoryName(PanoramaTests.WriteRecordingWithCamera()), "setup.hsf");
            // Not the StorageServerAddress setting's 127.0.0.1.
            using (new StorageServer.StorageServer("127.0.0.2") { Log = told.Add })
            using (var program = new RunningProgram())
            {
                // Answers the address dialog: the one text box gets the server's address and OK is
                // clicked.
                Func<Form, bool> address = form =>
                {
                    Tests.Visualizers.Ui.All(form).OfType<TextBox>().Single().Text = "127.0.0.2";
                    Tests.Visualizers.Ui.All(form).OfType<Button>().Single(b => b.Text == "OK").PerformClick();
                    return true;
                };
                RunningProgram.AnswerMessageBoxes(() => MainWindowTests.Menu(program.Form, "File", "Open stream...").PerformClick(), DialogResult.None, address);

                // After OK, the controller's storage client is a StorageServerClient whose
                // connection is open.
                var client = Assert.IsType<Core.Storage.StorageServerClient>(program.Controller.StorageClient);
                Assert.False(client.ConnectionIsClosed());
                string line;
                // Waits up to ten seconds for the server's first log line, which must report the
                // new client.
                Assert.True(told.TryTake(out line, 10000) && line.StartsWith("client connected from"), "the server saw no client");

                // The setup opened next is the live view of that server.
                RunningProgram.AnswerMessageBoxes(() => program.Form.OpenFile(setup));
                Assert.True(RunningProgram.WaitFor(() => told.Contains("received SetIDAsViewer")), "the live stream was not opened on the server entered");
                Assert.DoesNotContain("client left", told);
            }
        }

        [Fact]
        public void SetupOpenedWithTheStorageServerRunningShowsTheLiveFramesItHandsOn()
        {
            // A recording's setup: one camera looking ahead, on stream 1.
            string setup = Path.Combine(Path.GetDirectoryName(PanoramaTests.WriteRecordingWithCamera()), "setup.hsf");
            // A 16×16 red JPEG sent below as the camera's picture. JPEG coding can shift the
            // colour slightly, so the check only asks for a red channel above 200.
            byte[] jpeg;
            using (var picture = new System.Drawing.Bitmap(16, 16))
            using (var graphics = System.Drawing.Graphics.FromImage(picture))
            using (var bytes = new MemoryStream())
            {
                graphics.Clear(System.Drawing.Color.Red);
                picture.Save(bytes, System.Drawing.Imaging.ImageFormat.Jpeg);
                jpeg = bytes.ToArray();
            }
            var told = new System.Collections.Concurrent.BlockingCollection<string>();
            using (new StorageServer.StorageServer("127.0.0.1") { Log = told.Add })
            using (var program = new RunningProgram())
            {
                var controller = program.Controller;
                bool ready = false;
                // Set once the storage has loaded; the wait below needs this and the viewer
                // registration.
                controller.StorageHasFinishedInitialization += (s, e) => ready = true;
                RunningProgram.AnswerMessageBoxes(() => program.Form.OpenFile(setup));
                // The live stream starts with the server's empty travel path; the program registers as a viewer.
                Assert.True(RunningProgram.WaitFor(() => ready && told.Contains("received SetIDAsViewer")), "the live stream was not opened");
                Assert.Empty(controller.LayerManager.CopyLayers().OfType<TravelPath>().Single().FeatureCollection.Features);

                // A camera server's frame, handed on by the server, is shown.
                var camera = new Core.Storage.StorageServerClient();
                try
                {
                    camera.SendMessage(new FrameObject { FrameObjects = new List<TelvirenObject> { new SerializebleGPSInfo { index = 5, lattitude = 52, longtitude = 6 }, new SerializebleImage { cam = 1, index = 5, imageData = jpeg } } });
                    // The frame counts as shown once the controller is on index 5 and the middle
                    // of the panorama view is red.
                    Assert.True(RunningProgram.WaitFor(() => controller.CurrentFrameIndex == 5 && PanoramaTests.Middle(PanoramaTests.Screen(PanoramaTests.View(program))).R > 200), "the frame was not shown");
                }
                finally
                {
                    // Closed in finally so the connection ends even when the wait fails.
                    camera.Close();
                }
            }
        }

        [Fact]
        public void TimeBasedPlaybackWaitsTheRecordedSecondBetweenFrames()
        {
            using (var program = PanoramaTests.Open(PanoramaTests.WriteRecordingWithCamera()))
            {
                var controller = program.Controller;
                var play = RecordingMenuTests.Button((Control)controller.Display, "Play");
                // Timed from the second frame to the third: the reader counts the time it spent
                // on a frame against the wait before the next one.
                Func<long> playToTheEnd = () =>
                {
                    // Each run starts from frame 0 and waits for it, so the measured interval is
                    // always the step from the second frame to the third.
                    controller.GotoFrame(0);
                    Assert.True(RunningProgram.WaitFor(() => controller.CurrentFrameIndex == 0));
                    play.PerformClick();
                    Assert.True(RunningProgram.WaitFor(() => controller.CurrentFrameIndex >= 1), "playing did not start");
                    // Timing starts once frame 1 is reached and stops at frame 2, the last.
                    var watch = Stopwatch.StartNew();
                    Assert.True(RunningProgram.WaitFor(() => controller.CurrentFrameIndex == 2), "playing did not reach the end");
                    return watch.ElapsedMilliseconds;
                };
                // The menu item toggles: this first click turns time-based playback on, and the
                // second click below turns it off.
                RecordingMenuTests.Click(program, "Options", "Time-based Playback");
                // The lower bound is half a second, not the full recorded second, to allow for the
                // time the reader counts against the wait. The upper bound catches a stall.
                Assert.InRange(playToTheEnd(), 500, 10000);
                RecordingMenuTests.Click(program, "Options", "Time-based Playback");
                // With it off, frames follow as fast as they are read, in under half a second.
                Assert.InRange(playToTheEnd(), 0, 500);
            }
        }

        [Fact]
        public void SaveViewWritesTheCameraSetupAndLoadViewPutsASavedOneInForce()
        {
            using (var program = PanoramaTests.Open(PanoramaTests.WriteRecordingWithCamera()))
            {
                var view = TempFile(".hsf");
                // The returned message texts must include the save notice naming the chosen file.
                var shown = RunningProgram.AnswerMessageBoxes(() => RecordingMenuTests.Click(program, "File", "Save View (*.hsf)"),
                    DialogResult.None, RunningProgram.Choose(view));
                Assert.Contains(": Saved view to " + Path.GetFileName(view), shown);
                var saved = CameraServerConfiguration.CreateFromFile(view);
                // The written recording's camera has a 90° horizontal field of view.
                Assert.Equal(90, HorizontalFov(saved));

                // Changed to 120 and saved under another name, so a view that is loaded can only
                // have come from this file.
                saved.CameraServers[0].CameraWindowConfiguration.CameraWindows[0].HorizontalFov = 120;
                var other = TempFile(".hsf");
                CameraServerConfiguration.SimpleSave(saved, Path.GetDirectoryName(other), Path.GetFileName(other));
                RunningProgram.AnswerMessageBoxes(() => RecordingMenuTests.Click(program, "File", "Load View (*.hsf)"),
                    DialogResult.None, RunningProgram.Choose(other));
                // The test waits until the controller's configuration shows 120.
                Assert.True(RunningProgram.WaitFor(() => HorizontalFov(program.Controller.CameraServerConfig) == 120), "the view was not loaded");
            }
        }

        [Fact]
        public void GenerateFramesDatabaseStoresEachFrameOfTheOpenRecording()
        {
            string recording;
            using (var program = MainWindowTests.OpenRecording(out recording))
            {
                // Options > Beta > Data (the Beta menu is hidden).
                Assert.Empty(RunningProgram.AnswerMessageBoxes(() => RecordingMenuTests.Click(program, "Options", "Beta", "Data", "Generate Frames Database")));
                // The database is written beside the recording as frames.sqlite.
                var database = Path.Combine(Path.GetDirectoryName(recording), "frames.sqlite");
                using (var connection = new System.Data.SQLite.SQLiteConnection("Data Source=" + database))
                {
                    connection.Open();
                    Func<string, object> query = sql =>
                    {
                        using (var command = connection.CreateCommand())
                        {
                            command.CommandText = sql;
                            return command.ExecuteScalar();
                        }
                    };
                    // Finds the first table whose name contains the given word and counts its
                    // rows. LIKE matches the names loosely, so only part of each table name is
                    // fixed.
                    Func<string, long> count = table => Convert.ToInt64(query("SELECT COUNT(*) FROM " +
                        query("SELECT name FROM sqlite_master WHERE type = 'table' AND name LIKE '%" + table + "%'")));
                    // One location row and one image row for each of the three frames.
                    Assert.Equal(3, count("Location"));
                    Assert.Equal(3, count("Image"));
                }
            }
        }

        [Fact]
        public void DownloadMapTilesFetchesTheTilesAroundTheTravelPathIntoTheRecordingsFolder()
        {
            string recording;
            using (var program = MainWindowTests.OpenRecording(out recording))
            {
                // The map's base layer, as an opened session sets it; its tile cache (in the temp
                // folder here) holds the zoom 15 tile under 52 N 6 E, no other tile is to be had.
                program.Controller.Map.BaseLayer = "Openstreet Map";
                // The tile path is zoom, then x, then y, as the cache stores it. The file's three
                // bytes only need to be recognisable later.
                string tile = Path.Combine("15", "16930", "10823.png");
                string cached = Path.Combine(Path.GetTempPath(), "Openstreet Map", tile);
                Directory.CreateDirectory(Path.GetDirectoryName(cached));
                File.WriteAllBytes(cached, new byte[] { 1, 2, 3 });
                try
                {
                    // Each tick of the answering timer takes one step: start the download of zoom
                    // levels 14 and 15, then close the dialog once it has run to its end.
                    var steps = new List<string>();
                    // Called on each tick with the open dialog. The form's direct children are
                    // flattened one level so that the buttons and spinners inside its containers
                    // can be found.
                    Func<Form, bool> step = f =>
                    {
                        var controls = f.Controls.Cast<Control>().SelectMany(c => c.Controls.Cast<Control>()).ToList();
                        var download = controls.OfType<Button>().Single(b => b.Text == "Download");
                        // First tick: record the title, set the first spinner to 14 and the last
                        // to 15, and start the download.
                        if (steps.Count == 0)
                        {
                            steps.Add(f.Text);
                            controls.OfType<NumericUpDown>().First().Value = 14;
                            controls.OfType<NumericUpDown>().Last().Value = 15;
                            download.PerformClick();
                        }
                        else if (download.Enabled)
                        {
                            // Later ticks wait until Download is enabled again after the run, then
                            // record the progress bar and close the dialog.
                            steps.Add(f.Controls.OfType<ProgressBar>().Single().Value + "%");
                            f.Close();
                        }
                        return true;
                    };
                    RunningProgram.AnswerMessageBoxes(() => RecordingMenuTests.Click(program, "File", "Download map tiles"),
                        DialogResult.None, Enumerable.Repeat(step, 100).ToArray());
                    Assert.Equal(new[] { "Download map tiles (Openstreet Map)", "100%" }, steps);

                    // No network: only the tile at hand is stored, in the recording's tile cache; the
                    // one of zoom 14 is reported failed.
                    var folder = Path.Combine(Path.GetDirectoryName(recording), "Tiles", "Openstreet Map");
                    // The recording's tile folder holds exactly one file, under the same zoom, x
                    // and y path, and it has the cached bytes.
                    Assert.Equal(new[] { Path.Combine(folder, tile) }, Directory.GetFiles(folder, "*", SearchOption.AllDirectories));
                    Assert.Equal(new byte[] { 1, 2, 3 }, File.ReadAllBytes(Path.Combine(folder, tile)));

                    // The map reads it from there when it is nowhere else.
                    File.Delete(cached);
                    var layer = ((Core.Maps.SMap.SharpMapControl)program.Controller.Map).Map.Layers["Openstreet Map"];
                    // The layer is reached as a SharpMap layer, so its TileSource property is read
                    // by reflection.
                    var source = (BruTile.ITileSource)layer.GetType().GetProperty("TileSource").GetValue(layer);
                    // With the temp cache copy gone, the provider still returns the bytes, which
                    // are read from the recording's tile folder.
                    Assert.Equal(new byte[] { 1, 2, 3 }, source.Provider.GetTile(new BruTile.TileInfo { Index = new BruTile.TileIndex(16930, 10823, 15) }));
                }
                finally
                {
                    // Deleted again in finally so the fake tile does not stay in the shared temp
                    // cache when an assertion fails.
                    File.Delete(cached);
                }
            }
        }

        [Fact]
        public void ImportTelvirenMarkFilePutsEachMarkIntoTheAnnotationLayerAtTheFrameOfItsTime()
        {
            string recording;
            using (var program = MainWindowTests.OpenRecording(out recording))
            {
                var marks = TempFile(".hmf");
                var t0 = new DateTime(2020, 5, 1, 12, 0, 0, DateTimeKind.Utc);
                // Two marks, at one and two seconds after t0, serialized one after the other into
                // the same file.
                using (var file = File.Create(marks))
                    foreach (int second in new[] { 1, 2 })
                        new BinaryFormatter().Serialize(file, new SerializebleMarkInfo { stamp = t0.AddSeconds(second), iconName = "mark.icon" });
                var annotation = program.Controller.LayerManager.CopyLayers().OfType<AnnotationLayer>().Single();
                // The annotation layer already holds features; counting them first means only the
                // imported ones, appended after these, are compared.
                int before = annotation.FeatureCollection.Features.Count;

                RunningProgram.AnswerMessageBoxes(() => RecordingMenuTests.Click(program, "File", "Import", "Telviren Mark File"),
                    DialogResult.None, RunningProgram.Choose(marks));
                var added = annotation.FeatureCollection.Features.Skip(before).ToList();
                // Each mark is placed at the frame recorded at its time, and in this recording
                // those frames' latitudes are 52.001 and 52.002. Rounding to six decimals drops
                // floating-point noise.
                Assert.Equal(new[] { 52.001, 52.002 }, added.Select(f => Math.Round(f.Geometry.Coordinate.Y, 6)));
                // The mark's icon name "mark.icon" is not carried over: every imported feature
                // gets pin_orange.
                Assert.All(added, f => Assert.Equal("pin_orange", f.Attributes["icon"]));
            }
        }

        [Fact]
        public void SummaryBuilderSavesTheSummaryEnteredAndOpensASavedOneToEdit()
        {
            using (var program = new RunningProgram())
            {
                var summary = TempFile(".info");
                // Finds a text box by control name anywhere in the form.
                Func<Form, string, TextBox> field = (f, name) => (TextBox)f.Controls.Find(name, true).Single();
                // Looks for buttons one level down, among the children of the form's direct
                // controls.
                Func<Form, string, Button> button = (f, text) => f.Controls.Cast<Control>().SelectMany(c => c.Controls.OfType<Button>()).Single(b => b.Text == text);
                string reopened = null;
                // Four answers, in order: fill the fields and click Save, choose the file, clear
                // the car field and click Open, then choose the same file.
                RunningProgram.AnswerMessageBoxes(() => RecordingMenuTests.Click(program, "File", "Summary Builder"), DialogResult.None,
                    f =>
                    {
                        field(f, "tbCar").Text = "car 7";
                        field(f, "tbClient").Text = "city works";
                        button(f, "Save...").PerformClick();
                        return true;
                    },
                    RunningProgram.Choose(summary),
                    f =>
                    {
                        // Clearing tbCar first means the reopened text can only have come from the
                        // saved file. The fields are read once Open has returned.
                        field(f, "tbCar").Text = "";
                        button(f, "Open...").PerformClick();
                        reopened = field(f, "tbCar").Text + ", " + field(f, "tbClient").Text;
                        f.Close();
                        return true;
                    },
                    RunningProgram.Choose(summary));

                // The saved file is XML for RecordingSummaryConfiguration, read back with
                // XmlSerializer.
                var saved = (RecordingSummaryConfiguration)new System.Xml.Serialization.XmlSerializer(typeof(RecordingSummaryConfiguration))
                    .Deserialize(new StringReader(File.ReadAllText(summary)));
                Assert.Equal("car 7", saved.Car);
                Assert.Equal("city works", saved.Client);
                Assert.Equal("car 7, city works", reopened);
            }
        }

        [Fact]
        public void TelvirenProjectHoldsTheTravelPathOfEachRecordingAddedAndNamesTheOnesWithout()
        {
            var parent = Path.Combine(Path.GetTempPath(), "obnenex-test-" + Guid.NewGuid().ToString("N"));
            // A legacy recording named day1, and beside it an empty folder that holds no
            // recording.
            var played = RecordingMenuTests.WriteLegacyRecording(parent, "day1", 52.0);
            var unplayed = Directory.CreateDirectory(Path.Combine(parent, "empty")).FullName;
            var project = TempFile(".kml");
            using (var program = new RunningProgram())
            {
                // A recording has its travel path once it has been opened: that saves its frames.
                bool ready = false;
                program.Controller.StorageHasFinishedInitialization += (s, e) => ready = true;
                program.Form.OpenFile(Path.Combine(played, "index.hrs"));
                Assert.True(RunningProgram.WaitFor(() => ready), "the recording was not loaded");

                // Clicks Add recording... in the project dialog's button panel. The Choose that
                // follows answers the folder dialog it opens.
                Func<string, Func<Form, bool>> add = folder => f =>
                {
                    f.Controls.OfType<FlowLayoutPanel>().Single().Controls.OfType<Button>().Single(b => b.Text == "Add recording...").PerformClick();
                    return true;
                };
                // Answers in order: add and choose each folder, then save the project and choose
                // its file.
                var shown = RunningProgram.AnswerMessageBoxes(() => RecordingMenuTests.Click(program, "File", "Telviren Project"), DialogResult.None,
                    add(played), RunningProgram.Choose(played), add(unplayed), RunningProgram.Choose(unplayed),
                    f =>
                    {
                        f.Controls.OfType<FlowLayoutPanel>().Single().Controls.OfType<Button>().Single(b => b.Text == "Save project...").PerformClick();
                        return true;
                    },
                    RunningProgram.Choose(project));
                // The empty folder is reported as having no readable travel path.
                Assert.Contains("Telviren Project: These recordings have no readable travel path:\n" + unplayed + Environment.NewLine, shown);

                var kml = System.Xml.Linq.XDocument.Load(project).Root;
                // Only day1 is named in the KML; the recording without a path is left out.
                Assert.Equal(new[] { "day1" }, kml.Descendants().Where(e => e.Name.LocalName == "name").Select(e => e.Value));
                // The played recording's folder is stored in the single value element.
                Assert.Equal(played, kml.Descendants().Single(e => e.Name.LocalName == "value").Value);
                // Three space-separated coordinate tuples, one for each frame of the recording.
                Assert.Equal(3, kml.Descendants().Single(e => e.Name.LocalName == "coordinates").Value.Split(' ').Length);
            }
        }

        [Fact]
        public void ExportVideoWritesEachFrameShownIntoTheVideoChosen()
        {
            using (var program = PanoramaTests.Open(PanoramaTests.WriteRecordingWithCamera()))
            {
                // The Export Video item stays hidden and disabled: its handler is called as the item does.
                var video = TempFile(".avi");
                var controller = program.Controller;
                // Switching export on asks for the video file, and the answer is the temporary
                // path.
                RunningProgram.AnswerMessageBoxes(() => controller.SetVideoExport(true), DialogResult.None, RunningProgram.Choose(video));
                foreach (int frame in new[] { 1, 2 })
                {
                    // The export writes each frame on the workflow's thread: the file grows.
                    long written = File.Exists(video) ? new FileInfo(video).Length : 0;
                    controller.GotoFrame(frame);
                    Assert.True(RunningProgram.WaitFor(() => controller.CurrentFrameIndex == frame && File.Exists(video) && new FileInfo(video).Length > written));
                    RunningProgram.Pump();
                }
                // Switching export off shows no message.
                Assert.Empty(RunningProgram.AnswerMessageBoxes(() => controller.SetVideoExport(false)));

                // A Motion-JPEG AVI, complete once export is switched off: its main header holds
                // the frames written (the two stepped to; the one shown may come again) and the
                // size of the equirectangular panorama.
                var bytes = File.ReadAllBytes(video);
                // RIFF at offset 0 and the form type "AVI " at offset 8 mark an AVI file.
                Assert.Equal("RIFF", System.Text.Encoding.ASCII.GetString(bytes, 0, 4));
                Assert.Equal("AVI ", System.Text.Encoding.ASCII.GetString(bytes, 8, 4));
                // A 12-byte RIFF header and the 12-byte header of the hdrl list come first, then
                // the avih chunk's 8-byte header, so the main header starts at 32. Total frames
                // sit at 48, width at 64 and height at 68.
                Assert.InRange(BitConverter.ToInt32(bytes, 48), 2, 3);
                // 2048×1024, the 2:1 shape of an equirectangular panorama.
                Assert.Equal(new[] { 2048, 1024 }, new[] { BitConverter.ToInt32(bytes, 64), BitConverter.ToInt32(bytes, 68) });
            }
        }
    }
}
