/*
 * Drives the running program through its Options, File and Modules menus and player buttons, and
 * checks what each action leaves behind: saved pictures, annotation marks, workflow operators,
 * saved configuration and settings files, and files stored by a local upload service. Each test
 * opens a program or a written recording and clicks items. It answers the dialogs and message
 * boxes a click raises through RunningProgram.AnswerMessageBoxes, which returns the texts shown.
 * Work finished elsewhere is polled with RunningProgram.WaitFor and a timeout in milliseconds
 * rather than asserted at once. Tests that change the program's configuration file or an
 * environment variable put the old value back in a finally block.
 */
using System;
using System.Configuration;
using System.Diagnostics;
using System.Net;
using System.Reflection;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Core.Layers.Types;
using Core.Models.Types;
using Core.Utils.Types;
using WorkFlow.Interfaces;
using WorkFlow.Utils.WorkFlowModifier;
using Xunit;

namespace Tests.MainProgram
{
    /// <summary>
    /// Tests in one xUnit collection are not run in parallel with each other, which matters here
    /// because tests rewrite the program's configuration file and a process-wide environment
    /// variable.
    /// </summary>
    [Collection("ObneNex"), Trait("Program", "ObneNex")]
    public class OptionsMenuTests
    {
        /// <summary>
        /// Looks an operator up by id in the controller's image data workflow; the virtual camera
        /// test expects null here once the operator has been taken out.
        /// </summary>
        private static IBaseOperator Operator(RunningProgram program, string id)
        {
            return WorkFlowModifier.GetOperatorBy<IBaseOperator>(program.Controller.ImageDataWorkflow, id);
        }

        /// <summary>
        /// Finds a tool strip item by its text on the player display, reusing the lookup of the
        /// recording menu tests, which needs the display as a Control.
        /// </summary>
        private static ToolStripItem PlayerButton(RunningProgram program, string text)
        {
            return RecordingMenuTests.Button((Control)program.Controller.Display, text);
        }

        /// <summary>The size of a picture once it is written whole; empty before.</summary>
        private static Size SizeOf(string file)
        {
            // The panorama may still be being written when this is called, so any failure to open
            // or decode the file counts as not ready and gives Size.Empty, which the caller's
            // WaitFor keeps polling on.
            try
            {
                // The using disposes the bitmap and so releases the file before the test opens it
                // again; Size is a value, so it stays valid after disposal.
                using (var picture = new Bitmap(file))
                    return picture.Size;
            }
            catch (Exception)
            {
                return Size.Empty;
            }
        }

        /// <summary>Red just left of the picture's middle, blue just right of it.</summary>
        private static void AssertRedLeftBlueRight(Bitmap picture)
        {
            // Samples the middle row one thirty-second of the width either side of the centre; for
            // a width of 640 that is x 300 and x 340, clear of the colour border at x 320.
            Color left = picture.GetPixel(picture.Width / 2 - picture.Width / 32, picture.Height / 2), right = picture.GetPixel(picture.Width / 2 + picture.Width / 32, picture.Height / 2);
            // Both sampled colours go into the message, so a failure shows what was read.
            Assert.True(left.R > 200 && left.B < 60 && right.B > 200 && right.R < 60, "left " + left + ", right " + right);
        }

        /// <summary>
        /// Uses one running program for both capture buttons and then a second recording, so the
        /// first recording's annotation layer can be checked to be left alone.
        /// </summary>
        [Fact]
        public void SnapshotSavesTheViewAndPanoramaSavesTheFrameAsAPanoramaInTheAnnotationLayer()
        {
            // The camera's picture is red on its left and blue on its right.
            string recording = PanoramaTests.WriteRecordingWithCamera(colour: Color.Red, right: Color.Blue);
            // Both saved pictures go into the recording's own folder, and the mark's picture is
            // searched for below it.
            string dir = Path.GetDirectoryName(recording);
            using (var program = PanoramaTests.Open(recording))
            {
                // The player's snapshot button saves the view at the size checked in its list.
                var button = (ToolStripSplitButton)PlayerButton(program, "Take snapshot");
                // Each drop-down item carries its size in Tag and exactly one is checked; Single
                // fails the test if none or several are.
                var size = (Size)button.DropDownItems.OfType<ToolStripMenuItem>().Single(i => i.Checked).Tag;
                string snapshot = Path.Combine(dir, "view.png");
                // PerformButtonClick clicks the button part rather than the drop-down arrow; the
                // save dialog is answered with the snapshot path, and one shown text is expected
                // back.
                var shown = RunningProgram.AnswerMessageBoxes(button.PerformButtonClick, DialogResult.None, RunningProgram.Choose(snapshot));
                Assert.Single(shown);
                using (var picture = new Bitmap(snapshot))
                {
                    // The saved picture must have the checked size exactly, not the size the view
                    // has on screen.
                    Assert.Equal(size, picture.Size);
                    AssertRedLeftBlueRight(picture);
                }

                // Its panorama button saves the frame shown as one equirectangular picture and
                // marks it at the frame's position in the annotation layer.
                string panorama = Path.Combine(dir, "pano.jpeg");
                shown = RunningProgram.AnswerMessageBoxes(() => PlayerButton(program, "Take panorama").PerformClick(),
                    DialogResult.None, RunningProgram.Choose(panorama));
                Size saved = Size.Empty;
                // Polls for up to 10 seconds until the file opens as a picture; if it never does,
                // the message lists the texts that were shown.
                Assert.True(RunningProgram.WaitFor(() => (saved = SizeOf(panorama)) != Size.Empty, 10000), "no panorama: " + string.Join("; ", shown));
                // An equirectangular picture spans 360 degrees across and 180 down, so its width
                // is twice its height, such as 4096 by 2048.
                Assert.Equal(2 * saved.Height, saved.Width);
                // Ahead in its middle, as the view shows it: red left of the middle, blue right.
                using (var picture = new Bitmap(panorama))
                    AssertRedLeftBlueRight(picture);
                // Exactly one annotation layer is expected among the copied layers, the one of the
                // opened recording; it is kept to compare after a second recording is opened.
                var annotation = program.Controller.LayerManager.CopyLayers().OfType<AnnotationLayer>().Single();
                Assert.True(RunningProgram.WaitFor(() => annotation.FeatureCollection.Features.Count == 1, 5000), "no mark");
                var marked = annotation.FeatureCollection.Features.First();
                // The mark's Y coordinate must match the frame's position in the written recording
                // to three decimal places.
                Assert.Equal(52.0, marked.Geometry.Coordinate.Y, 3);
                // The mark's picture is stored under a fixed name somewhere below the recording's
                // folder, so all subfolders are searched.
                Assert.True(RunningProgram.WaitFor(() => Directory.GetFiles(dir, "panorama.jpg", SearchOption.AllDirectories).Any(), 5000), "the mark has no picture");
                // Its icon is one the view draws, from the Icons folder beside the program.
                Assert.True(RunningProgram.WaitFor(() => "panoramic".Equals(marked.Attributes["icon"]), 5000), "the mark has no panorama icon");
                // The icon named by the mark must exist in the Icons folder under the
                // application's base directory.
                Assert.True(File.Exists(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Icons", "panoramic.png")), "no panorama icon");

                // With another recording opened, a panorama is marked in that recording.
                string other = Path.GetDirectoryName(PanoramaTests.WriteRecordingWithCamera());
                // The handler is added before the open so the event cannot fire unseen.
                bool ready = false;
                program.Controller.StorageHasFinishedInitialization += (s, e) => ready = true;
                // Run through AnswerMessageBoxes so that a message box raised while opening does
                // not block the test.
                RunningProgram.AnswerMessageBoxes(() => program.Form.OpenFile(Path.Combine(other, "cam1.dat")));
                Assert.True(RunningProgram.WaitFor(() => ready), "the other recording was not loaded");
                RunningProgram.AnswerMessageBoxes(() => PlayerButton(program, "Take panorama").PerformClick(), DialogResult.None, RunningProgram.Choose(Path.Combine(other, "pano.jpeg")));
                Assert.True(RunningProgram.WaitFor(() => Directory.GetFiles(other, "panorama.jpg", SearchOption.AllDirectories).Any(), 5000), "no mark in the other recording");
                // The first layer object still holds only its one mark, so the new panorama did
                // not go into it.
                Assert.Single(annotation.FeatureCollection.Features);
                // Looking the layer up again now gives the other recording's annotation layer,
                // still only one.
                var second = program.Controller.LayerManager.CopyLayers().OfType<AnnotationLayer>().Single();
                Assert.True(RunningProgram.WaitFor(() => second.FeatureCollection.Features.Count == 1, 5000), "no mark in the other layer");
                // Waits two seconds for an extra mark that must not appear; WaitFor returning
                // false is the pass here.
                Assert.False(RunningProgram.WaitFor(() => second.FeatureCollection.Features.Count > 1, 2000), "a second mark with the first picture");
                // The operator then redraws the view, through the window's messages.
                RunningProgram.Pump();
            }
        }

        /// <summary>
        /// Turns the stream on, reads the converted picture of frame 1 from the workflow, then
        /// turns the stream off and checks the output operator is gone.
        /// </summary>
        [Fact]
        public void StreamToVirtualCameraPlaysEachFrameAsAFullHdPanorama()
        {
            using (var program = PanoramaTests.Open(PanoramaTests.WriteRecordingWithCamera()))
            {
                var item = MainWindowTests.Menu(program.Form, "Options", "Stream to virtual camera device");
                item.PerformClick();
                // Each click toggles the check mark; the second click below turns the stream off.
                Assert.True(item.Checked);

                program.Controller.GotoFrame(1);
                // Frame index and operator result are polled together, since without the wait the
                // result could still be null or belong to frame 0.
                Assert.True(RunningProgram.WaitFor(() => program.Controller.CurrentFrameIndex == 1 && Operator(program, "VCAM_Convert2equirectangular").Result() != null));
                var panorama = (LordeTec)Operator(program, "VCAM_Convert2equirectangular").Result().Data();
                // Unlike the saved panoramas, this one is held to 1920 by 1080, not the 2:1 shape.
                Assert.Equal(new[] { 1920, 1080 }, new[] { panorama.Width, panorama.Height });
                Assert.NotNull(Operator(program, "VCAM_VirtualCam"));

                item.PerformClick();
                Assert.Null(Operator(program, "VCAM_VirtualCam"));
            }
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void NewCameraConfigurationSavesTheCamerasAddedAndOpensTheSetup(bool serverRuns)
        {
            // A folder named by a new GUID keeps runs apart; it is created first so the setup can
            // be saved into it.
            string setup = Path.Combine(Path.GetTempPath(), "obnenex-test-" + Guid.NewGuid().ToString("N"), "setup.hsf");
            Directory.CreateDirectory(Path.GetDirectoryName(setup));
            // A using over null is allowed in C# and disposes nothing, so a server runs only when
            // serverRuns is true.
            using (serverRuns ? new StorageServer.StorageServer("127.0.0.1") : null)
            using (var program = new RunningProgram())
            {
                bool live = false;
                program.Controller.StorageHasFinishedInitialization += (s, e) => live = true;
                // Takes only the camera configuration dialog; returning false for other forms
                // leaves them to the next answer, the setup file path.
                Func<Form, bool> configure = dialog =>
                {
                    if (!(dialog is Core.Utils.Streaming.CameraConfigDialog))
                        return false;
                    var all = Tests.Visualizers.Ui.All(dialog).ToList();
                    // Adding a found camera with none chosen is refused; the address typed is added.
                    all.OfType<Button>().Single(b => b.Name == "btnAddBonjour").PerformClick();
                    all.Single(c => c.Name == "txtIP").Text = "127.0.0.1";
                    all.OfType<Button>().Single(b => b.Name == "btnAdd").PerformClick();
                    all.OfType<Button>().Single(b => b.Name == "btnClose").PerformClick();
                    return true;
                };
                var shown = RunningProgram.AnswerMessageBoxes(() => MainWindowTests.Menu(program.Form, "File", "New Camera Configuration").PerformClick(),
                    DialogResult.None, configure, RunningProgram.Choose(setup));
                // The refused add of a found camera with none chosen shows up as this text.
                Assert.Contains(": No camera selected", shown);
                var saved = CameraServerConfiguration.CreateFromFile(setup);
                // A Mobotix camera, the kind offered first: its two views at the address entered.
                var server = saved.CameraServers.Single();
                Assert.Equal(new[] { "127.0.0.1", "Mobotix" }, new[] { server.Address, server.Type });
                Assert.Equal(2, server.CameraWindowConfiguration.CameraWindows.Count);
                // Then it is opened: with no storage server, from the player's list of views; with
                // one, as its live stream, once the server has given the setup back.
                Assert.True(RunningProgram.WaitFor(() => program.Controller.CameraServerConfig != null && live == serverRuns), string.Join("; ", shown));
                Assert.Equal("Mobotix", program.Controller.CameraServerConfig.CameraServers.Single().Type);
            }
        }

        /// <summary>
        /// Puts a metric units setting into the program's own configuration file before the start,
        /// checks the menu's choice is written there, and restores the shipped text.
        /// </summary>
        [Fact]
        public void UnitsChosenAreSavedInTheProgramsConfigurationForTheNextStart()
        {
            // The units setting as the program's own configuration ships it.
            string file = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None).FilePath;
            string shipped = File.ReadAllText(file);
            // Replace only acts if the shipped file holds a plain <configuration> tag; otherwise
            // the file is written back unchanged.
            File.WriteAllText(file, shipped.Replace("<configuration>", "<configuration><appSettings><add key=\"units\" value=\"metric\" /></appSettings>"));
            try
            {
                using (var program = new RunningProgram())
                {
                    var imperial = MainWindowTests.Menu(program.Form, "Options", "Units", "Imperial");
                    var shown = RunningProgram.AnswerMessageBoxes(imperial.PerformClick);
                    Assert.Equal(new[] { ": You must restart the Telviren MoviePlayer in order to see the unit changes." }, shown);
                    // The unit items behave as a pair: checking Imperial unchecks Metric.
                    Assert.True(imperial.Checked);
                    Assert.False(MainWindowTests.Menu(program.Form, "Options", "Units", "Metric").Checked);
                }
                // The configuration is read from disk again after the program is disposed, so the
                // saved value is checked, not one held in memory.
                Assert.Equal("imperial", ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None).AppSettings.Settings["units"].Value);
            }
            finally
            {
                // Restores the shipped configuration even when an assertion fails, so later tests
                // start from it.
                File.WriteAllText(file, shipped);
            }
        }

        /// <summary>
        /// Checks that the Inmeter knobs show and change the camera setup and the view, and follow
        /// a newly opened recording.
        /// </summary>
        [Fact]
        public void InmeterControlsTurnTheCameraSetupOfTheOpenedRecording()
        {
            using (var program = PanoramaTests.Open(PanoramaTests.WriteRecordingWithCamera(colour: System.Drawing.Color.Red, right: System.Drawing.Color.Blue)))
            {
                // The Inmeter item of the Modules menu needs a licence; its handler docks the controls.
                Assert.False(MainWindowTests.Menu(program.Form, "Modules", "Inmeter").Enabled);
                // SetInmeter is called directly because the menu item is disabled without a
                // licence.
                program.Controller.SetInmeter(true);
                // The docked panel is found among the application's open forms by its title.
                var dock = Application.OpenForms.OfType<WeifenLuo.WinFormsUI.Docking.DockContent>().Single(d => d.Text == "Inmeter Configuration");
                var knobs = Tests.Visualizers.Ui.All(dock).OfType<Core.Utils.UserControls.LabelledKnobControl>().ToList();
                Assert.Equal(new[] { "yaw", "pitch", "roll", "cam height", "time shift" }, knobs.Select(k => k.Label));
                // They show the setup's values as they are.
                Assert.Equal(2.2m, knobs.Single(k => k.Label == "cam height").Value);

                // A frame is shown first so the screen holds a picture; ToArray copies its pixels
                // so the later comparison is against that copy.
                PanoramaTests.Step(program, 1);
                var before = PanoramaTests.Screen(PanoramaTests.View(program)).Data.ToArray();
                knobs.Single(k => k.Label == "yaw").Value = 12m;
                knobs.Single(k => k.Label == "cam height").Value = 3m;
                // Setting a knob's Value writes through to the controller's configuration at once,
                // with no wait.
                Assert.Equal(12m, program.Controller.CameraServerConfig.GlobalYaw);
                // The view is turned with the camera.
                Assert.NotEqual(before, PanoramaTests.Screen(PanoramaTests.View(program)).Data);
                Assert.Equal(3m, program.Controller.CameraServerConfig.CameraHeight);

                // With another recording opened, they show its setup, which showing leaves as it is.
                bool ready = false;
                program.Controller.StorageHasFinishedInitialization += (s, e) => ready = true;
                RunningProgram.AnswerMessageBoxes(() => program.Form.OpenFile(PanoramaTests.WriteRecordingWithCamera()));
                // The event having fired and yaw reading 0 together show the knobs were refreshed
                // from the new setup.
                Assert.True(RunningProgram.WaitFor(() => ready && knobs.Single(k => k.Label == "yaw").Value == 0m), "the knobs kept the first setup");
                Assert.Equal(2.2m, knobs.Single(k => k.Label == "cam height").Value);
                // GlobalYaw stays null in the new setup, so showing it as 0 on the knob did not
                // write it back.
                Assert.Null(program.Controller.CameraServerConfig.GlobalYaw);

                program.Controller.SetInmeter(false);
                // Turning the module off hides the docked panel.
                Assert.False(dock.Visible);
            }
        }

        /// <summary>
        /// A local upload service writes into a fresh folder; the form is answered twice, first
        /// with a server text that is no address, then with the offered one, and the stored files
        /// are checked.
        /// </summary>
        [Fact]
        public void UploadSendsEachFrameOfTheRecordingToTheServerOfTheSettings()
        {
            string folder = Path.Combine(Path.GetTempPath(), "obnenex-test-" + Guid.NewGuid().ToString("N"));
            using (var program = PanoramaTests.Open(PanoramaTests.WriteRecordingWithCamera(colour: Color.Red)))
            using (var service = new UploadWebService.UploadWebService("http://127.0.0.1:8084/geoviewer/", folder))
            {
                string offered = null, log = null;
                bool enabledAgain = false;
                Func<Form, bool> upload = form =>
                {
                    var all = Tests.Visualizers.Ui.All(form).ToList();
                    var server = all.OfType<ComboBox>().Single(c => c.Name == "cmbWebserverUrl");
                    // Records the listed addresses and the preset text as "items | text" for the
                    // assertion after the dialog.
                    offered = string.Join(" ", server.Items.Cast<object>()) + " | " + server.Text;
                    // A server address that is none is told, and the form takes input again.
                    server.Text = "no server";
                    all.OfType<Button>().Single(b => b.Text == "Upload").PerformClick();
                    enabledAgain = form.Enabled;
                    // The last word of offered is the preset text, which is put back as the
                    // server.
                    server.Text = offered.Split(' ').Last();
                    all.OfType<TextBox>().Single(t => t.Name == "txtProjectName").Text = "H-1-2";
                    all.OfType<TextBox>().Single(t => t.Name == "txtFilename").Text = "drive";
                    all.OfType<Button>().Single(b => b.Text == "Upload").PerformClick();
                    log = all.OfType<TextBox>().Single(t => t.Name == "txtLog").Text;
                    form.Close();
                    return true;
                };
                var shown = RunningProgram.AnswerMessageBoxes(() => MainWindowTests.Menu(program.Form, "File", "Upload file...").PerformClick(), DialogResult.None, upload);
                // The service URL is offered without its trailing slash, both in the list and as
                // the preset text.
                Assert.Equal("http://127.0.0.1:8084/geoviewer | http://127.0.0.1:8084/geoviewer", offered);
                // The failed upload yields exactly these two texts, in this order.
                Assert.Equal(2, shown.Length);
                Assert.Equal("UploadFile: ", shown[0]);
                Assert.StartsWith("Invalid URI", shown[1]);
                // Read inside the handler: the form was enabled again after the failed upload.
                Assert.True(enabledAgain);

                // The three frames (111 m apart, more than the 5 m chosen) reach the service as
                // pictures of the red recording.
                Assert.Contains("3 of 3 frames sent", log);
                // Files are stored under folders named after project and file name, one per frame
                // index; they are sorted for the comparison.
                var sent = Directory.GetFiles(Path.Combine(folder, "H-1-2", "drive")).Select(Path.GetFileName).OrderBy(f => f);
                Assert.Equal(new[] { "0.jpg", "1.jpg", "2.jpg" }, sent);
                using (var picture = new Bitmap(Path.Combine(folder, "H-1-2", "drive", "2.jpg")))
                {
                    // The centre pixel of the last frame must be red, the recording's colour.
                    var centre = picture.GetPixel(picture.Width / 2, picture.Height / 2);
                    Assert.True(centre.R > 200 && centre.G < 60 && centre.B < 60, "not the recording's picture: " + centre);
                }
            }
        }

        [Fact]
        public void AutoStartOptionsRefuseAWrongGpsRateAndSaveTheSettingsChosen()
        {
            string data = Path.Combine(Path.GetTempPath(), "obnenex-test-" + Guid.NewGuid().ToString("N"));
            // The old value is kept to restore it in finally, since environment variables are
            // process-wide.
            string before = Environment.GetEnvironmentVariable("XDG_DATA_HOME");
            // The settings file lies in the user's local application data: here a folder of the test's.
            Directory.CreateDirectory(data);
            // On Linux, .NET resolves local application data from XDG_DATA_HOME, so the settings
            // land in the test's folder.
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", data);
            try
            {
                using (var program = new RunningProgram())
                {
                    Func<Form, bool> choose = form =>
                    {
                        var all = Tests.Visualizers.Ui.All(form).ToList();
                        var rate = all.OfType<TextBox>().Single(t => t.Name == "txtGPSRate");
                        rate.Text = "fast";
                        // OnLeave is protected, so it is invoked by reflection to run the check a
                        // focus change would trigger, which rejects the text "fast".
                        typeof(Control).GetMethod("OnLeave", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(rate, new object[] { EventArgs.Empty });
                        all.OfType<CheckBox>().Single(c => c.Text == "Show recorder").Checked = true;
                        all.OfType<Button>().Single(b => b.Text == "OK").PerformClick();
                        return true;
                    };
                    // The item stays hidden and disabled; its handler opens the dialog.
                    Assert.False(MainWindowTests.Menu(program.Form, "Options", "Auto start options").Enabled);
                    // The item is disabled, so its private click handler on BaseApplicationForm is
                    // called by reflection with a null sender.
                    var shown = RunningProgram.AnswerMessageBoxes(() => typeof(BaseApplication.BaseApplicationForm)
                        .GetMethod("autoStartOptiesToolStripMenuItem_Click", BindingFlags.NonPublic | BindingFlags.Instance)
                        .Invoke(program.Form, new object[] { null, EventArgs.Empty }), DialogResult.None, choose);
                    Assert.Contains(": Invalid Baud rate", shown);
                }
                // Loaded from the test's folder after the program is disposed.
                var saved = StartupSettings.Load(Path.Combine(data, "startup.settings"));
                Assert.True(saved.ShowRecorder);
                // The rejected rate left the default baud rate of a new StartupSettings.
                Assert.Equal(new StartupSettings().BaudRate, saved.BaudRate);
            }
            finally
            {
                Environment.SetEnvironmentVariable("XDG_DATA_HOME", before);
            }
        }

        /// <summary>
        /// Checks that the demo view control turns the view, stops it when switched off, and that
        /// switching it on and off quickly still ends.
        /// </summary>
        [Fact]
        public void DemoTurnsTheViewUntilItIsSwitchedOff()
        {
            using (var program = PanoramaTests.Open(PanoramaTests.WriteRecordingWithCamera()))
            {
                var view = PanoramaTests.View(program);
                // The pitch is the second value of the yaw and pitch found at the view's centre.
                Func<double> pitch = () => view.GetYawPitchFromScreenXY(view.Width / 2, view.Height / 2).second;
                double still = pitch();
                // Options > View Control > Demo (the View Control menu is hidden) calls this.
                program.Form.EnableViewControl("cosinechange", true);
                try
                {
                    // The view must turn by more than 10 within 5 seconds.
                    Assert.True(RunningProgram.WaitFor(() => Math.Abs(pitch() - still) > 10, 5000), "the view did not turn");
                }
                finally
                {
                    // In finally, so the demo is switched off even if the assertion fails.
                    program.Form.EnableViewControl("cosinechange", false);
                }
                double stopped = pitch();
                // A condition that never holds makes WaitFor a 500 ms wait.
                RunningProgram.WaitFor(() => false, 500);
                // Exact equality: the view did not move at all once the demo was off.
                Assert.Equal(stopped, pitch());

                // Switched off right after it is switched on, it stops as well.
                var onAndOff = System.Threading.Tasks.Task.Run(() =>
                {
                    for (int i = 0; i < 10; i++)
                    {
                        program.Form.EnableViewControl("cosinechange", true);
                        program.Form.EnableViewControl("cosinechange", false);
                    }
                });
                Assert.True(onAndOff.Wait(10000), "switching off did not end");
            }
        }
    }
}
