using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Core.Layers.Types;
using Core.Models.Types;
using Core.Utils.Types;
using Core.Views.OpenGL;
using Core.Views.OpenGL.LayerRenderers;
using WorkFlow.Interfaces;
using WorkFlow.Utils.WorkFlowModifier;
using Xunit;

namespace Tests.MainProgram
{
    [Collection("ObneNex"), Trait("Program", "ObneNex")]
    public class PanoramaTests
    {
        /// <summary>
        /// The recording of <see cref="PlayerTests.WriteRecording"/> with a setup (<paramref name="config"/>,
        /// else one 2.2 m above the ground) that holds its camera (stream 1) on the sphere, looking
        /// ahead with a 90 x 60 degree field of view.
        /// </summary>
        internal static string WriteRecordingWithCamera(bool renderExternally = false, System.Drawing.Color? colour = null, System.Drawing.Color? right = null, CameraServerConfiguration config = null)
        {
            var window = CameraWindow.CreateSpherical(16, 16, 8, 8, 0, 0, 0, 90, 60, 0, 0, false, false, 0, 0, 0, 0);
            window.StreamIndex = 1;
            window.RenderOnExternalWindow = renderExternally;
            var windows = new CameraWindowConfiguration();
            windows.CameraWindows.Add(window);
            config = config ?? new CameraServerConfiguration { Name = "rig", CameraHeight = 2.2m };
            config.CameraServers.Add(new CameraServer { CameraWindowConfiguration = windows });
            return PlayerTests.WriteRecording(setup: config, colour: colour, right: right);
        }

        /// <summary>
        /// Starts the program and opens the file from the File menu's handler; returns once the
        /// panorama view stands at the first frame's position (52 N, 6 E).
        /// </summary>
        internal static RunningProgram Open(string file)
        {
            var program = new RunningProgram();
            bool ready = false;
            program.Controller.StorageHasFinishedInitialization += (s, e) => ready = true;
            RunningProgram.AnswerMessageBoxes(() => program.Form.OpenFile(file));
            Assert.True(RunningProgram.WaitFor(() => ready && program.Controller.PositionProvider.CurrentPosition.CurrentLat > 51), "the recording was not loaded");
            RunningProgram.Pump();
            return program;
        }

        internal static GenericView View(RunningProgram program)
        {
            return (GenericView)program.Controller.Display.View;
        }

        /// <summary>Raises a mouse event on a control, as the window system does.</summary>
        internal static void Mouse(Control control, string name, MouseButtons button, int x, int y)
        {
            typeof(Control).GetMethod("On" + name, BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(control, new object[] { new MouseEventArgs(button, 1, x, y, 0) });
        }

        /// <summary>A press and release at one place of the panorama view.</summary>
        internal static void Click(RunningProgram program, MouseButtons button, int x, int y)
        {
            Mouse(View(program), "MouseDown", button, x, y);
            Mouse(View(program), "MouseUp", button, x, y);
        }

        /// <summary>The view drawn anew; bottom row first, BGR, rows padded to four bytes.</summary>
        internal static LordeTec Screen(GenericView view)
        {
            view.RenderDisplay();
            return view.GetScreenBuffer();
        }

        private static System.Collections.Generic.List<System.Drawing.Point> Changed(LordeTec before, LordeTec after)
        {
            int rowBytes = (after.Width * 3 + 3) / 4 * 4;
            var changed = new System.Collections.Generic.List<System.Drawing.Point>();
            for (int y = 0; y < after.Height; y++)
                for (int x = 0; x < after.Width; x++)
                {
                    int i = y * rowBytes + x * 3;
                    if (before.Data[i] != after.Data[i] || before.Data[i + 1] != after.Data[i + 1] || before.Data[i + 2] != after.Data[i + 2])
                        changed.Add(new System.Drawing.Point(x, after.Height - 1 - y));
                }
            return changed;
        }

        [Fact]
        public void APointDrawnWithTheToolIsDrawnInThePanoramaViewWhereItWasClicked()
        {
            using (var program = Open(WriteRecordingWithCamera()))
            {
                var view = View(program);
                var before = Screen(view);

                // The point tool's button, then a click on the road ahead, below the view's centre.
                var button = program.Controller.ToolBarsManager.AnnotationsToolBar.Items.Cast<ToolStripItem>().Single(b => b.Text == "Add point");
                Assert.True(button.Enabled);
                button.PerformClick();
                int x = view.Width / 2, y = view.Height * 3 / 4;
                Click(program, MouseButtons.Left, x, y);
                var annotation = program.Controller.LayerManager.CopyLayers().OfType<AnnotationLayer>().Single();
                var point = Assert.Single(annotation.FeatureCollection.Features).Geometry;
                Assert.True(point.Coordinate.Y > 52.0 && point.Coordinate.Y < 52.002, "not ahead: " + point);

                // The layer's renderer draws it there: a small marker round the click, and the
                // point's icon (pin_orange, shipped beside the program) standing on it.
                var changed = Changed(before, Screen(view));
                Assert.NotEmpty(changed);
                Assert.True(changed.Min(p => p.Y) < y - 15, "no icon above the point");
                Assert.All(changed, p => Assert.True(Math.Abs(p.X - x) < 12 && p.Y - y < 8 && y - p.Y < 30, "drawn at " + p));
            }
        }

        [Fact]
        public void APointLayerImportedInTheLayerManagerIsDrawnInThePanoramaViewAlongTheTrack()
        {
            string recording = WriteRecordingWithCamera();
            string points = Path.Combine(Path.GetDirectoryName(recording), "points.csv");
            // A sign 10 m ahead of the first frame, 3 m to the right and 1.5 m high; a manhole
            // 10 m ahead of the second frame, 3 m to the left, on the ground (the camera is 2.2 m up).
            File.WriteAllText(points, "X,Y,Z,Name,Height:d\n6.00004,52.00009,1.5,sign,1.5\n5.99996,52.00109,-2.2,manhole,0\n");
            using (var program = Open(recording))
            {
                ModuleTests.GiveTheDomainAnEntryAssembly();
                // The Layer Manager, docked beside the view (its menu item needs a licence).
                program.Controller.VisualizersManager.ShowHideVisualizer(typeof(Core.Visualizers.LayerManager.LayerManagerControl), "Telviren.MoviePlayer.LayerManager", true);
                var control = program.Controller.VisualizersManager.Visualizers.OfType<Core.Visualizers.LayerManager.LayerManagerControl>().Single();
                var view = View(program);
                Step(program, 1);
                var second = Screen(view);
                Step(program, 0);
                var first = Screen(view);

                // Imported as a new layer.
                Visualizers.Ui.Answer<Core.Layers.DataProviders.Controls.ConnectionDialog>(dialog =>
                {
                    Visualizers.Ui.All(dialog).OfType<TextBox>().Single().Text = points;
                    Visualizers.Ui.Find<Button>(dialog, "okButton").PerformClick();
                    return true;
                });
                Visualizers.Ui.Field<ToolStripButton>(control, "addLayerButton").PerformClick();
                var changed = Changed(first, Screen(view));
                Assert.NotEmpty(changed);
                Assert.All(changed, p => Assert.True(p.X > view.Width / 2 && p.Y < view.Height / 2, "sign drawn at " + p));

                // At the next frame the points near it are drawn.
                Step(program, 1);
                changed = Changed(second, Screen(view));
                Assert.NotEmpty(changed);
                Assert.All(changed, p => Assert.True(p.X < view.Width / 2 && p.Y > view.Height / 2, "manhole drawn at " + p));
            }
        }

        /// <summary>Drags the panorama view with the left button down, in small steps.</summary>
        private static void Drag(RunningProgram program, int x, int y, int dy)
        {
            Mouse(View(program), "MouseDown", MouseButtons.Left, x, y);
            for (int step = 10; step <= Math.Abs(dy); step += 10)
                Mouse(View(program), "MouseMove", MouseButtons.Left, x, y + Math.Sign(dy) * step);
            Mouse(View(program), "MouseUp", MouseButtons.Left, x, y + dy);
        }

        [Fact]
        public void ViewLockKeepsThePanoramaUprightWhenItIsDraggedOverThePole()
        {
            using (var program = Open(WriteRecordingWithCamera()))
            {
                var view = View(program);
                int x = view.Width / 2;
                Func<bool> upright = () => view.GetYawPitchFromScreenXY(x, 5).second > view.GetYawPitchFromScreenXY(x, view.Height - 5).second;
                var viewLock = MainWindowTests.Menu(program.Form, "Options", "View lock");
                Assert.True(viewLock.Checked && upright());

                // Dragged over the pole, the locked view comes down on the other side upright.
                Drag(program, x, 5, view.Height * 5 / 4);
                Assert.True(upright(), "upside down with the view locked");

                // Unlocked, going back over the pole turns the picture over.
                viewLock.PerformClick();
                Assert.False(viewLock.Checked);
                Drag(program, x, view.Height - 5, -view.Height * 5 / 4);
                Assert.False(upright(), "upright with the view unlocked");
            }
        }

        [Fact]
        public void CompassButtonOfTheModulesBarShowsAndHidesTheCompassInThePanoramaView()
        {
            using (var program = Open(WriteRecordingWithCamera()))
            {
                var view = View(program);
                var compass = program.Controller.ToolBarsManager.ModulesToolBar.Items.Cast<ToolStripItem>().Single(b => b.Text == "Compass");
                // The compass lies on the ground round the camera: the view looks down at it.
                Drag(program, view.Width / 2, view.Height - 5, -view.Height / 2);
                var without = Screen(view);

                compass.PerformClick();
                using (var renderers = program.Controller.LayerRendererManager.Get(view.RendererProvider))
                    Assert.True(renderers.Renderers.OfType<CompassLayerRenderer>().Single().Visible);
                Assert.NotEmpty(Changed(without, Screen(view)));

                compass.PerformClick();
                Assert.Empty(Changed(without, Screen(view)));
            }
        }

        private static System.Collections.Generic.IEnumerable<Control> All(Control parent)
        {
            return parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(All(c)));
        }

        private static IBaseOperator Operator(RunningProgram program, string id)
        {
            return WorkFlowModifier.GetOperatorBy<IBaseOperator>(program.Controller.ImageDataWorkflow, id);
        }

        internal static void Step(RunningProgram program, int frame)
        {
            program.Controller.GotoFrame(frame);
            Assert.True(RunningProgram.WaitFor(() => program.Controller.CurrentFrameIndex == frame), "no frame " + frame);
            RunningProgram.Pump();
        }

        [Fact]
        public void CameraOptionsOfTheImmersiveViewBuilderUndoAChangeAndSaveTheSetupThatIsOpen()
        {
            string setup = Path.Combine(Path.GetDirectoryName(WriteRecordingWithCamera()), "setup.hsf");
            using (var program = new RunningProgram())
            {
                // A setup opened on its own: no storage server answers, its views list loads it.
                RunningProgram.AnswerMessageBoxes(() => program.Form.OpenFile(setup));
                Assert.True(RunningProgram.WaitFor(() => program.Controller.CameraServerConfig != null, 5000), "the setup was not loaded");

                // The immersive view builder's handler (its menu item and module button need a
                // licence) docks the camera configuration panels.
                program.Controller.SetCameraConfigControl(true);
                var panels = All(program.Form).OfType<Core.Utils.UserControls.CollapsiblePanel>().ToList();
                Func<string, Control> panel = header =>
                {
                    // Opened by its header, as a user unfolds it.
                    var folded = panels.Single(p => p.HeaderText == header);
                    if (folded.PanelState == Core.Utils.UserControls.PanelState.Collapsed)
                        All(folded).OfType<Button>().Single(b => b.Text == header).PerformClick();
                    return folded;
                };
                var horizontalFov = All(panel("camera size")).OfType<Core.Utils.UserControls.LabelledKnobControl>().Single(k => k.Label == "h fov");
                Func<string, Button> option = text => All(panel("camera options")).OfType<Button>().Single(b => b.Text == text);
                All(panel("camera selection")).OfType<CheckBox>().Single(c => c.Text == "Stream 1").Checked = true;
                Assert.Equal(90m, horizontalFov.Value);

                // Turned and undone, the knob shows the camera's field of view again.
                horizontalFov.Value = 100m;
                option("Undo").PerformClick();
                Assert.Equal(90m, horizontalFov.Value);

                horizontalFov.Value = 120m;
                var shown = RunningProgram.AnswerMessageBoxes(() => option("Save").PerformClick());
                Assert.Equal(new[] { ": Succesfully Saved" }, shown);
                Assert.Equal(120, CameraServerConfiguration.CreateFromFile(setup).CameraServers[0].CameraWindowConfiguration.CameraWindows[0].HorizontalFov);
            }
        }

        /// <summary>The colour at the middle of a screen buffer (bottom row first, BGR, rows padded to four bytes).</summary>
        internal static System.Drawing.Color Middle(LordeTec screen)
        {
            int i = screen.Height / 2 * ((screen.Width * 3 + 3) / 4 * 4) + screen.Width / 2 * 3;
            return System.Drawing.Color.FromArgb(screen.Data[i + 2], screen.Data[i + 1], screen.Data[i]);
        }

        [Fact]
        public void TheDecodedPictureOfAFrameIsShownInThePanoramaViewAndTheThumbnails()
        {
            using (var program = Open(WriteRecordingWithCamera(colour: System.Drawing.Color.Red)))
            {
                Step(program, 1);
                // The camera looks ahead: the middle of the view shows its red picture.
                var shown = Middle(Screen(View(program)));
                Assert.True(shown.R > 200 && shown.G < 60 && shown.B < 60, "panorama view shows " + shown);

                // The view mode box's multi-camera mode docks the thumbnails, which get the next frame.
                ((ObneNex.ObneNexDisplay)program.Controller.Display).externalChangeActiveDisplay("MULTI_CAM");
                Step(program, 2);
                program.Controller.ThumbnailDisplay.RenderDisplay();
                var thumbnails = program.Controller.ThumbnailDisplay.GetScreenBuffer();
                Assert.Contains(thumbnails.Data.Select((b, i) => i % 3 == 2 && b > 200 && thumbnails.Data[i - 1] < 60 && thumbnails.Data[i - 2] < 60), red => red);
            }
        }

        [Fact]
        public void RenderExternalCameraDrawsTheFramesIntoAPanoramaWithTheCameraLayout()
        {
            using (var program = Open(WriteRecordingWithCamera(renderExternally: true)))
            {
                var external = MainWindowTests.Menu(program.Form, "Options", "Render External Camera");
                Assert.Empty(RunningProgram.AnswerMessageBoxes(() => external.PerformClick()));
                Assert.True(external.Checked);

                // The decoded frame goes through the camera layout into one equirectangular image,
                // shown in a window of its own.
                Step(program, 1);
                var window = Application.OpenForms.OfType<Core.Utils.GenericHelpForms.ExternalRenderWindow>().Single(f => f.CameraWindow == null);
                Assert.True(RunningProgram.WaitFor(() => All(window).OfType<PictureBox>().Single().Image != null), "the window shows nothing");
                Assert.Equal(new System.Drawing.Size(2048, 1024), All(window).OfType<PictureBox>().Single().Image.Size);

                external.PerformClick();
                Assert.Null(Operator(program, "ExternalWindow"));
                Assert.True(window.IsDisposed);
            }
        }

        [Fact]
        public void ChessboardCalibrationShowsItsWindowAndHandsItTheFramesOfTheRecording()
        {
            string recording = WriteRecordingWithCamera();
            using (var program = Open(recording))
            {
                // Options > Beta > Calibration > ChessBoard (the Beta menu is hidden) calls this.
                Assert.Empty(RunningProgram.AnswerMessageBoxes(() => program.Form.EnableCameraCalibChessBoard(null, true)));
                var calibration = (WorkFlow.Operators.Vision.ChessBoardCalibration)Operator(program, "ChessBoardCalibration");
                Assert.Equal("rig", calibration.CameraServerConfig.Name);
                Assert.Equal(Path.GetDirectoryName(recording), calibration.RecordingLocation);
                var window = Application.OpenForms.OfType<WorkFlow.Operators.Vision.ChessBoardCalibrationForm>().Single();

                // The next frame's camera is offered and its picture shown for calibration.
                Step(program, 1);
                Assert.Equal(new object[] { 1 }, All(window).OfType<ComboBox>().Single().Items.Cast<object>());
                Assert.NotNull(All(window).OfType<PictureBox>().Single().Image);

                program.Form.EnableCameraCalibChessBoard(null, false);
                Assert.Null(Operator(program, "ChessBoardCalibration"));
                window.Close();
            }
        }

        [Fact]
        public void ReconstructionToolboxStoresTheFeaturesOfTheRecordingInItsFramesDatabase()
        {
            string recording = WriteRecordingWithCamera();
            using (var program = Open(recording))
            {
                // Options > Beta > 3D Reconstruction > 3D Toolbox (the Beta menu is hidden).
                Assert.Empty(RunningProgram.AnswerMessageBoxes(() => program.Form.EnableSiftExtraction(null, true)));
                Assert.True(File.Exists(Path.Combine(Path.GetDirectoryName(recording), "frames.sqlite")));
                var matching = Application.OpenForms.OfType<Telviren.Vision.FeatureMatching.FeatureMatchingForm>().Single();
                Assert.Equal(Path.GetDirectoryName(recording), matching.CurrentRecordingPath);
                Assert.NotNull(Operator(program, "FeatureExtraction"));
                Assert.NotNull(Operator(program, "SaveFeatures"));

                program.Form.EnableSiftExtraction(null, false);
                Assert.Null(Operator(program, "FeatureExtraction"));
                matching.Close();
            }
        }
    }
}
