/*
 * Drives the whole ObneNex program through its main window. A RunningProgram opens the form, menus
 * are found by their texts and clicked, and dialogs are answered by handlers given to
 * AnswerMessageBoxes, which returns the message texts it saw. The tests cover opening a recording,
 * drawing and deleting a point, and the handler of exceptions in window messages, whose Abort case
 * runs in a child process. They also cover the NMEA point colours, the licence and help menus, and
 * the update check against a local HTTP feed.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Core.Layers.Interfaces;
using Core.Layers.Types;
using Core.Maps.SMap;
using NetTopologySuite.Geometries;
using ObneNex.Interfaces;
using Xunit;

namespace Tests.MainProgram
{
    /// <summary>
    /// Tests in one xUnit collection never run in parallel with each other.
    /// </summary>
    [Collection("ObneNex"), Trait("Program", "ObneNex")]
    public class MainWindowTests
    {
        internal static RunningProgram OpenRecording(out string recording)
        {
            recording = PlayerTests.WriteRecording();
            var program = new RunningProgram();
            bool ready = false;
            // The handler is attached before the file is opened, so a load that finishes at once
            // still sets the flag.
            program.Controller.StorageHasFinishedInitialization += (s, e) => ready = true;
            string file = recording;
            // OpenFile runs inside AnswerMessageBoxes so that a message box it raises is answered
            // instead of waiting for a user.
            RunningProgram.AnswerMessageBoxes(() => program.Form.OpenFile(file));
            Assert.True(RunningProgram.WaitFor(() => ready), "the recording was not loaded");
            return program;
        }

        internal static ToolStripMenuItem Menu(Form form, params string[] path)
        {
            // Each step picks the item with exactly that text among the current items and descends
            // into its drop-down; Single fails on a missing or repeated text, and an empty path
            // returns null.
            ToolStripItemCollection items = form.Controls.OfType<MenuStrip>().Single().Items;
            ToolStripMenuItem item = null;
            foreach (string text in path)
            {
                item = items.OfType<ToolStripMenuItem>().Single(i => i.Text == text);
                items = item.DropDownItems;
            }
            return item;
        }

        [Fact]
        public void OpenedRecordingIsListedUnderRecentFiles()
        {
            string recording;
            using (var program = OpenRecording(out recording))
            {
                var recent = Menu(program.Form, "File", "Recent Files");
                Assert.Equal(recording, recent.DropDownItems[0].Text);
            }
        }

        [Fact]
        public void PointToolPutsAClickOnTheMapIntoTheAnnotationLayerAndDeleteTakesItOut()
        {
            string recording;
            using (var program = OpenRecording(out recording))
            {
                var controller = program.Controller;
                var annotation = (IEditLayer)controller.LayerManager.CopyLayers().OfType<AnnotationLayer>().Single();
                int before = annotation.FeatureCollection.Features.Count;
                controller.LayerManager.Select(annotation);
                controller.ToolsManager.ActiveTool = controller.ToolsManager.FindTool("Draw point");

                // A click on the map at 6.0005 E, 52.001 N, given in the map's spherical mercator.
                double x = 6.0005 * 20037508.34 / 180;
                // Spherical mercator: x = 6.0005 * 20037508.34 / 180, about 667973 m, and y takes
                // ln(tan((90 + 52.001) / 2 degrees)) in degrees scaled the same way; the 4-decimal
                // checks below show the tool turns this back into degrees.
                double y = Math.Log(Math.Tan((90 + 52.001) * Math.PI / 360)) / (Math.PI / 180) * 20037508.34 / 180;
                ((SharpMapControl)controller.Map).MapMouseDown(new Coordinate(x, y), new MouseEventArgs(MouseButtons.Left, 1, 10, 10, 0));

                var added = annotation.FeatureCollection.Features.Skip(before).Single();
                Assert.Equal(6.0005, added.Geometry.Coordinate.X, 4);
                Assert.Equal(52.001, added.Geometry.Coordinate.Y, 4);

                controller.Mediator.SelectionManager.SetSelection(annotation, new[] { added });
                // Deleting asks for confirmation; OK is given, and the count must return to what
                // it was before the click.
                RunningProgram.AnswerMessageBoxes(controller.DeleteSelectedFeatures, DialogResult.OK);
                Assert.Equal(before, annotation.FeatureCollection.Features.Count);
            }
        }

        [Fact]
        public void AMistakeRefusedWithAnExceptionIsShownAndTheProgramGoesOn()
        {
            using (var program = new RunningProgram())
            {
                // Program.Main's handler of exceptions in the window messages.
                var handler = (System.Threading.ThreadExceptionEventHandler)Delegate.CreateDelegate(typeof(System.Threading.ThreadExceptionEventHandler),
                    typeof(ObneNex.Program).GetMethod("ShowThreadException", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static));
                // The private handler is taken by reflection and attached to
                // Application.ThreadException, and it is removed in finally so no later test runs
                // with it.
                Application.ThreadException += handler;
                try
                {
                    // File > Upload file... with no recording open is no mistake: it offers the upload.
                    Assert.Equal(new[] { "UploadFile: " }, RunningProgram.AnswerMessageBoxes(() => Menu(program.Form, "File", "Upload file...").PerformClick()));

                    // Summary Builder > Open... clicked with the mouse on a file that is no summary:
                    // the message told, the dialog tells the exception; Ignore goes on.
                    var wrong = Path.GetTempFileName();
                    File.WriteAllText(wrong, "no summary");
                    string shown = null;
                    // Handlers answer the forms in the order they open: ClickOpen on the builder,
                    // the wrong file chosen in the file dialog, OK on the message, then the
                    // exception dialog, whose type name is kept and which gets Ignore.
                    RunningProgram.AnswerMessageBoxes(() => RecordingMenuTests.Click(program, "File", "Summary Builder"), DialogResult.None,
                        ClickOpen, RunningProgram.Choose(wrong), Answer(DialogResult.OK), f =>
                        {
                            shown = f.GetType().Name;
                            f.DialogResult = DialogResult.Ignore;
                            return true;
                        });
                    Assert.Equal("ThreadExceptionDialog", shown);
                    // The licence menu still answering after Ignore shows the program carried on.
                    Assert.Equal(new[] { "License: " }, RunningProgram.AnswerMessageBoxes(() => Menu(program.Form, "Help", "License information").PerformClick()));
                }
                finally
                {
                    Application.ThreadException -= handler;
                }
            }
        }

        [Fact]
        public void AbortAfterAnExceptionInADialogEndsTheProcess()
        {
            // Without the variable this is the parent run: it starts just this test again in a
            // child mono process with the variable set, so the child runs the second half.
            if (Environment.GetEnvironmentVariable("OBNENEX_ABORT_TEST") == null)
            {
                // The program is this test run again in a process of its own, which Abort must end.
                var run = new System.Diagnostics.ProcessStartInfo("mono", string.Format("\"{0}\" \"{1}\" -noshadow -method {2}.{3}",
                    Environment.GetCommandLineArgs()[0], typeof(MainWindowTests).Assembly.Location, typeof(MainWindowTests).FullName,
                    nameof(AbortAfterAnExceptionInADialogEndsTheProcess))) { UseShellExecute = false, RedirectStandardOutput = true };
                run.EnvironmentVariables["OBNENEX_ABORT_TEST"] = "1";
                using (var child = System.Diagnostics.Process.Start(run))
                {
                    // Output is read to its end before waiting, so the child cannot block on a
                    // full output pipe; the wait allows two minutes.
                    string output = child.StandardOutput.ReadToEnd();
                    Assert.True(child.WaitForExit(120000), "the program did not end");
                    // No 'Finished:' in the runner's output, together with exit code 0, shows the
                    // process ended during the test rather than by completing the run.
                    Assert.DoesNotContain("Finished:", output);
                    Assert.Equal(0, child.ExitCode);
                }
                return;
            }
            var wrong = Path.GetTempFileName();
            File.WriteAllText(wrong, "no summary");
            using (var program = new RunningProgram())
            {
                // The handler stays attached here; Abort in its dialog is what ends this child
                // process.
                Application.ThreadException += (System.Threading.ThreadExceptionEventHandler)Delegate.CreateDelegate(typeof(System.Threading.ThreadExceptionEventHandler),
                    typeof(ObneNex.Program).GetMethod("ShowThreadException", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static));
                // Summary Builder > Open... clicked with the mouse on a file that is no summary, the
                // message told, then Abort in the exception dialog.
                RunningProgram.AnswerMessageBoxes(() => RecordingMenuTests.Click(program, "File", "Summary Builder"), DialogResult.None,
                    ClickOpen, RunningProgram.Choose(wrong), Answer(DialogResult.OK), Answer(DialogResult.Abort));
            }
        }

        /// <summary>Clicks the summary builder's Open... button with the mouse.</summary>
        private static bool ClickOpen(Form builder)
        {
            // The Open... button is looked for one level below the builder's own controls.
            var open = builder.Controls.Cast<Control>().SelectMany(c => c.Controls.OfType<Button>()).Single(b => b.Text == "Open...");
            // 0x201 and 0x202 are the Windows left-button down and up messages; wParam 1 marks the
            // left button as held, and lParam packs y in the high and x in the low 16 bits, here
            // the point (5, 5) inside the button.
            RunningProgram.Post(open, 0x201, (IntPtr)1, (IntPtr)(5 << 16 | 5));
            RunningProgram.Post(open, 0x202, IntPtr.Zero, (IntPtr)(5 << 16 | 5));
            return true;
        }

        private static Func<Form, bool> Answer(DialogResult answer)
        {
            // Setting DialogResult on a modal form closes it with that answer.
            return f =>
            {
                f.DialogResult = answer;
                return true;
            };
        }

        [Fact]
        public void NmeaPointsTakeTheSelectionColourOnlyWhenSelected()
        {
            var table = new SharpMap.Data.FeatureDataTable();
            foreach (var column in new[] { "GUID", "SELECTED", "COLOR_A", "COLOR_R", "COLOR_G", "COLOR_B", "SELECTED_COLOR_A", "SELECTED_COLOR_R", "SELECTED_COLOR_G", "SELECTED_COLOR_B" })
                table.Columns.Add(column, typeof(string));
            var row = table.NewRow();
            // Colours are ARGB parts as strings: the normal 255, 0, 0, 255 is blue and the
            // selected 255, 255, 255, 0 is yellow, so only SELECTED decides which one the fill
            // takes.
            row.ItemArray = new object[] { "point", "True", "255", "0", "0", "255", "255", "255", "255", "0" };
            var renderer = new ObneNex.Renderer.Sharpmap.NMEAPointRenderer(new Tests.Layers.Fake<Core.Layers.Interfaces.ILayer>().Object, "NMEA");

            Assert.Equal(System.Drawing.Color.Yellow.ToArgb(), ((System.Drawing.SolidBrush)renderer.PointStyle(row).Fill).Color.ToArgb());
            row["SELECTED"] = "False";
            Assert.Equal(System.Drawing.Color.Blue.ToArgb(), ((System.Drawing.SolidBrush)renderer.PointStyle(row).Fill).Color.ToArgb());
        }

        [Fact]
        public void LicenceInformationOpensTheLicenceFormWithNoModulesListed()
        {
            using (var program = new RunningProgram())
            {
                var shown = RunningProgram.AnswerMessageBoxes(() => Menu(program.Form, "Help", "License information").PerformClick());
                Assert.Equal(new[] { "License: " }, shown);
            }
        }

        [Fact]
        public void UserHelpStartsTheShippedHelpPageOfItsSetting()
        {
            const string page = "Help.html"; // the HelpfileURL setting
            // The page named by the setting must ship next to the test binaries.
            Assert.True(File.Exists(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, page)), "no help page ships");

            // Mono's shell execute never reaches xdg-open (README), but it starts an executable
            // file directly: the page here is a script that records its start.
            string dir = Path.Combine(Path.GetTempPath(), "obnenex-test-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            string started = Path.Combine(dir, "started.txt");
            // A shell script takes the page's name and writes its working directory to
            // started.txt; chmod makes it executable so that it can be started directly.
            File.WriteAllText(Path.Combine(dir, page), "#!/bin/sh\npwd > " + started + "\n");
            System.Diagnostics.Process.Start("chmod", "+x " + Path.Combine(dir, page)).WaitForExit();
            string current = Environment.CurrentDirectory;
            // With the current directory switched, the relative page name resolves to the script;
            // the old directory is restored in finally.
            Environment.CurrentDirectory = dir;
            try
            {
                using (var program = new RunningProgram())
                {
                    Menu(program.Form, "Help", "User Help").PerformClick();
                    Assert.True(RunningProgram.WaitFor(() => File.Exists(started) && File.ReadAllText(started).Length > 0, 10000), "the help page was not started");
                }
            }
            finally
            {
                Environment.CurrentDirectory = current;
            }
        }

        [Fact]
        public void UpdateCheckReadsTheFeedOfTheSettingAndTellsANewerVersion()
        {
            // Binding to port 0 lets the system pick a free port, which is read and released so
            // that the HTTP feed can listen on it.
            var free = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            free.Start();
            int port = ((System.Net.IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            string version = "99.1";
            var feed = new System.Net.HttpListener();
            feed.Prefixes.Add("http://127.0.0.1:" + port + "/");
            feed.Start();
            new System.Threading.Thread(() =>
            {
                try
                {
                    while (true)
                    {
                        // Each request gets an item with the version as it stands when the request
                        // comes, so setting version below changes the next answer; GetContext
                        // throws once the feed is closed, which ends the thread.
                        var context = feed.GetContext();
                        var xml = System.Text.Encoding.UTF8.GetBytes("<item><version>" + version + "</version><url>http://127.0.0.1/ObneNex.zip</url></item>");
                        context.Response.OutputStream.Write(xml, 0, xml.Length);
                        context.Response.Close();
                    }
                }
                catch (Exception)
                {
                    // The feed was closed.
                }
            }) { IsBackground = true }.Start();
            using (var program = new RunningProgram())
            {
                var settings = typeof(BaseApplication.BaseApplicationForm).Assembly.GetType("BaseApplication.Properties.Settings");
                ((System.Configuration.ApplicationSettingsBase)settings.GetProperty("Default").GetValue(null))["UpdateURL"] = "http://127.0.0.1:" + port + "/update/";
                Func<string[]> check = () => RunningProgram.AnswerMessageBoxes(() =>
                {
                    Menu(program.Form, "Help", "Check for updates").PerformClick();
                    // Waits up to five seconds for the checking form to close, then pumps messages
                    // so that the result box opens while AnswerMessageBoxes still collects it.
                    RunningProgram.WaitFor(() => !System.Windows.Forms.Application.OpenForms.OfType<BaseApplication.CheckingForUpdateForm>().Any(), 5000);
                    RunningProgram.Pump();
                });
                Assert.Equal(new[] { "Update available: Version 99.1 is available at http://127.0.0.1/ObneNex.zip" }, check());
                Assert.True(Telviren.AutoUpdater.AutoUpdater.UpdateIsAvailable);
                // 0.0 is older than the program, so the second check must report no update and
                // clear the flag.
                version = "0.0";
                Assert.Equal(new[] { "No update available: No update available" }, check());
                Assert.False(Telviren.AutoUpdater.AutoUpdater.UpdateIsAvailable);
            }
            feed.Close();
        }
    }
}
