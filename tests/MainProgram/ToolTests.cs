using System;
using System.Linq;
using System.Windows.Forms;
using Core.Layers.Types;
using Core.Utils.UserControls;
using NetTopologySuite.Geometries;
using Xunit;

namespace Tests.MainProgram
{
    /// <summary>
    /// The drawing and editing tools of the annotations tool bar, used on the panorama view of an
    /// opened recording as a user does: a tool button, then clicks and moves on the view.
    /// </summary>
    [Collection("ObneNex"), Trait("Program", "ObneNex")]
    public class ToolTests
    {
        private static ToolStripItem Button(RunningProgram program, string text)
        {
            return program.Controller.ToolBarsManager.AnnotationsToolBar.Items.Cast<ToolStripItem>().Single(b => b.Text == text);
        }

        private static AnnotationLayer Annotations(RunningProgram program)
        {
            return program.Controller.LayerManager.CopyLayers().OfType<AnnotationLayer>().Single();
        }

        private static void Move(RunningProgram program, int x, int y)
        {
            PanoramaTests.Mouse(PanoramaTests.View(program), "MouseMove", MouseButtons.None, x, y);
        }

        /// <summary>
        /// Presses the tool's button, runs the clicks (x, y, button) with a move to each place
        /// first, and returns the geometry the tool finished; the tool has let go by then.
        /// </summary>
        private static Geometry Draw(RunningProgram program, string tool, params Tuple<int, int, MouseButtons>[] clicks)
        {
            var annotations = Annotations(program);
            int before = annotations.FeatureCollection.Features.Count;
            var button = Button(program, tool);
            Assert.True(button.Enabled, tool);
            button.PerformClick();
            Assert.NotNull(program.Controller.ToolsManager.ActiveTool);
            foreach (var click in clicks)
            {
                Move(program, click.Item1, click.Item2);
                PanoramaTests.Click(program, click.Item3, click.Item1, click.Item2);
            }
            Assert.IsType<ObneNex.Tools.SelectionTool>(program.Controller.ToolsManager.ActiveTool);
            return annotations.FeatureCollection.Features.Skip(before).Single().Geometry;
        }

        private static Tuple<int, int, MouseButtons> At(int x, int y, MouseButtons button = MouseButtons.Left)
        {
            return Tuple.Create(x, y, button);
        }

        [Fact]
        public void LineMultilinePolygonAndHeightLineToolsDrawTheirShapesOnTheRoadAhead()
        {
            using (var program = PanoramaTests.Open(PanoramaTests.WriteRecordingWithCamera()))
            {
                var view = PanoramaTests.View(program);
                int x = view.Width / 2, y = view.Height * 3 / 4;

                // A line: two clicks on the road, both ahead of the camera (north of 52 N).
                var line = Assert.IsType<LineString>(Draw(program, "Add line", At(x - 40, y), At(x + 40, y)));
                Assert.Equal(2, line.NumPoints);
                Assert.All(line.Coordinates, c => Assert.True(c.Y > 52.0 && c.Y < 52.001, "not ahead: " + c));
                Assert.True(line.Coordinates[0].X < 6.0 && line.Coordinates[1].X > 6.0, "left to right: " + line);

                // A multiline takes left clicks until a right click ends it.
                var multiline = Assert.IsType<LineString>(Draw(program, "Add multiline",
                    At(x - 40, y), At(x, y + 20), At(x + 40, y), At(x + 40, y, MouseButtons.Right)));
                Assert.True(multiline.NumPoints >= 3, multiline.ToString());

                // A polygon of three corners, closed on the first.
                var polygon = Assert.IsType<Polygon>(Draw(program, "Add polygon",
                    At(x - 40, y), At(x + 40, y), At(x, y + 30), At(x, y + 30, MouseButtons.Right)));
                Assert.True(polygon.Area > 0);
                Assert.Equal(polygon.Coordinates.First(), polygon.Coordinates.Last());

                // A height line stands on its foot: the pointer raised above it lifts the top.
                var button = Button(program, "Add height line");
                button.PerformClick();
                Move(program, x, y);
                PanoramaTests.Click(program, MouseButtons.Left, x, y);
                Move(program, x, y - 60);
                PanoramaTests.Click(program, MouseButtons.Right, x, y - 60);
                var heightLine = Assert.IsType<LineString>(Annotations(program).FeatureCollection.Features.Last().Geometry);
                Assert.Equal(heightLine.Coordinates[0].X, heightLine.Coordinates.Last().X, 9);
                Assert.True(heightLine.Coordinates.Last().Z > heightLine.Coordinates[0].Z + 0.5, heightLine.ToString());
                Assert.Equal(4, Annotations(program).FeatureCollection.Features.Count);
            }
        }

        [Fact]
        public void ALineColourChosenInTheAddLineOptionsIsTheColourTheViewDrawsLinesIn()
        {
            using (var program = PanoramaTests.Open(PanoramaTests.WriteRecordingWithCamera()))
            {
                var view = PanoramaTests.View(program);
                int x = view.Width / 2, y = view.Height * 3 / 4;
                Draw(program, "Add line", At(x - 40, y), At(x + 40, y));

                // The line colour of the Add line options (on the bar of a licence without the
                // layer manager), chosen blue.
                var options = Visualizers.Ui.Field<ToolStripDropDownButton>(program.Controller, "tsbAddLineOptions");
                var lineColour = (LabelledColorComboBox)((ToolStripControlHost)options.DropDownItems[0]).Control;
                // Laid out as the drop-down shows it, at its size.
                options.DropDown.PerformLayout();
                Assert.Equal(new System.Drawing.Size(220, 26), lineColour.Size);
                Visualizers.Ui.All(lineColour).OfType<ComboBox>().Single().SelectedItem = "Blue";
                // The line, left of its middle, is drawn blue (the screen's bottom row first, BGR).
                var screen = PanoramaTests.Screen(view);
                int rowBytes = (screen.Width * 3 + 3) / 4 * 4;
                Assert.Contains(Enumerable.Range(y - 3, 7).Select(row => (screen.Height - 1 - row) * rowBytes + (x - 20) * 3),
                    i => screen.Data[i] > 200 && screen.Data[i + 1] < 50 && screen.Data[i + 2] < 50);
            }
        }

        [Fact]
        public void RectangleArcAndGridToolsBuildTheirShapesFromTheirClicks()
        {
            using (var program = PanoramaTests.Open(PanoramaTests.WriteRecordingWithCamera()))
            {
                var view = PanoramaTests.View(program);
                int x = view.Width / 2, y = view.Height * 3 / 4;

                // A rectangle: a side, then the width across it, then a click to finish.
                var rectangle = Assert.IsType<Polygon>(Draw(program, "Add rectangle", At(x - 40, y), At(x + 40, y), At(x + 40, y + 30)));
                Assert.Equal(5, rectangle.NumPoints);
                Assert.True(rectangle.Area > 0, rectangle.ToString());

                // An arc: the centre, the radius, then the start and end of the arc.
                var arc = Assert.IsType<Polygon>(Draw(program, "Add arc / circle", At(x, y), At(x + 40, y), At(x + 60, y), At(x + 80, y)));
                Assert.True(arc.NumPoints > 10 && arc.Area > 0, arc.ToString());

                // A grid: its rectangle, then lines across it at the grid size.
                var grid = Assert.IsType<MultiLineString>(Draw(program, "Add grid", At(x - 40, y), At(x + 40, y), At(x + 40, y + 30)));
                Assert.True(grid.NumGeometries > 1, grid.ToString());
            }
        }

        [Fact]
        public void AClickedFeatureIsSelectedListedEditedClonedAndDeletedFromTheToolBar()
        {
            // The attributes of an annotation come from the entity definition beside the recording.
            string recording = PanoramaTests.WriteRecordingWithCamera();
            var entity = new Core.Utils.Types.EntityDescription { DisplayName = "Sign", Attributes = new System.Collections.Generic.List<Core.Utils.Types.AttributeDescription>() };
            entity.Attributes.Add(new Core.Utils.Types.AttributeDescription { DisplayName = "kind", Type = Core.Utils.Types.AttributeType.String, DefaultValue = "stop" });
            using (var writer = new System.IO.StreamWriter(System.IO.Path.Combine(System.IO.Path.GetDirectoryName(recording), "entity.xml")))
                new System.Xml.Serialization.XmlSerializer(typeof(Core.Utils.Types.EntityDescription)).Serialize(writer, entity);
            using (var program = PanoramaTests.Open(recording))
            {
                var view = PanoramaTests.View(program);
                var annotations = Annotations(program);
                int x = view.Width / 2, y = view.Height * 3 / 4;
                Draw(program, "Add point", At(x, y));
                var point = annotations.FeatureCollection.Features.Single();

                // With no drawing tool, a click on the point as drawn selects it.
                view.RenderDisplay();
                PanoramaTests.Mouse(view, "MouseClick", MouseButtons.Left, x, y);
                var selection = program.Controller.Mediator.SelectionManager;
                Assert.Same(point, selection.SelectedFeatures.Single().Feature);
                RunningProgram.Pump();

                // The selection button lists what is selected.
                var listed = new System.Collections.Generic.List<string>();
                RunningProgram.AnswerMessageBoxes(() => Button(program, "Show feature selection (F6)").PerformClick(), DialogResult.None, dialog =>
                {
                    listed.AddRange(Tests.Visualizers.Ui.All(dialog).OfType<ListBox>().Single().Items.Cast<object>().Select(i => i.ToString()));
                    dialog.Close();
                    return true;
                });
                Assert.Equal(new[] { "annotation: Point" }, listed);

                // A double click opens its attributes form.
                PanoramaTests.Mouse(view, "MouseDoubleClick", MouseButtons.Left, x, y);
                var form = Application.OpenForms.OfType<ConfigurableGUIForm>().Single();
                Assert.Same(point, form.Feature);
                Assert.Equal("Sign", form.Text);
                form.Close();

                // Edit of several features asks for the layer's entity file, which this layer
                // has none of; clone copies the point.
                var shown = RunningProgram.AnswerMessageBoxes(() => Button(program, "Edit multible features from the same layer/entity").PerformClick());
                Assert.Equal(new[] { ": Multiple edit sessions are not allowed without the propper entity file." }, shown);
                Assert.True(Button(program, "Clone feature").Enabled);
                Button(program, "Clone feature").PerformClick();
                Assert.Equal(2, annotations.FeatureCollection.Features.Count);
                Assert.True(annotations.FeatureCollection.Features.Last().Geometry.EqualsExact(point.Geometry));

                // Delete, once confirmed, takes the selected one out; this layer has no trash to
                // undo it from.
                shown = RunningProgram.AnswerMessageBoxes(() => Button(program, "Delete geometry").PerformClick(), DialogResult.OK);
                Assert.Equal(new[] { "Confirm: Delete 1 feature(s)?" }, shown);
                Assert.DoesNotContain(point, annotations.FeatureCollection.Features);
                shown = RunningProgram.AnswerMessageBoxes(() => Button(program, "Try Undo Delete").PerformClick());
                Assert.Equal(new[] { ": This Layer has no associated trash-layer." }, shown);
            }
        }
    
        [Fact]
        public void FeaturesDeletedFromASketchLayerGoToItsTrashAndComeBackByUndoAndRestore()
        {
            using (var program = PanoramaTests.Open(PanoramaTests.WriteRecordingWithCamera()))
            {
                // Ctrl+N asks for a sketch layer's name and hands the layer to the layer manager
                // (shown here as its licensed menu item does); the new layer has a trash.
                ModuleTests.GiveTheDomainAnEntryAssembly();
                var layers = program.Controller.LayerManager;
                program.Controller.VisualizersManager.ShowHideVisualizer(typeof(Core.Visualizers.LayerManager.LayerManagerControl), "Telviren.MoviePlayer.LayerManager", true);
                var keys = Ninject.ResolutionExtensions.Get<ObneNex.Interfaces.IKeyboardManager>(program.Kernel);
                RunningProgram.AnswerMessageBoxes(() => keys.ProcessKeyDown(new KeyEventArgs(Keys.Control | Keys.N)), DialogResult.None, form =>
                {
                    Tests.Visualizers.Ui.All(form).OfType<Button>().Single(b => b.Text == "OK").PerformClick();
                    return true;
                });
                var layer = layers.CopyLayers().OfType<Core.Layers.Interfaces.IEditLayer>().Single(l => l.Name == "Sketches");
                var trash = layers.CopyLayers().OfType<Core.Layers.Interfaces.ITrashProviderLayer>().Single(t => t.IsObserving(layer));
                layers.Select(layer);
                RunningProgram.Pump();

                // Two points drawn into it with the point tool.
                var view = PanoramaTests.View(program);
                int x = view.Width / 2, y = view.Height * 3 / 4;
                foreach (int dx in new[] { -40, 40 })
                {
                    Button(program, "Add point").PerformClick();
                    PanoramaTests.Click(program, MouseButtons.Left, x + dx, y);
                }
                var left = layer.FeatureCollection.Features.First();
                var right = layer.FeatureCollection.Features.Last();
                Func<double[]> drawn = () => layer.FeatureCollection.Features.Select(f => f.Geometry.Coordinate.X).OrderBy(v => v).ToArray();
                double[] both = drawn();
                Assert.Equal(2, both.Length);
                var selection = program.Controller.Mediator.SelectionManager;

                // Deleted, the left one lies in the layer's trash; undo brings it back.
                selection.SetSelection(layer, new[] { left });
                RunningProgram.Pump();
                RunningProgram.AnswerMessageBoxes(() => Button(program, "Delete geometry").PerformClick(), DialogResult.OK);
                Assert.Equal(new[] { both[1] }, drawn());
                Assert.Single(trash.FeatureCollection.Features);
                Button(program, "Try Undo Delete").PerformClick();
                Assert.Equal(both, drawn());
                Assert.Empty(trash.FeatureCollection.Features);

                // Deleted again and picked in the trash, restore puts it back.
                selection.SetSelection(layer, new[] { right });
                RunningProgram.Pump();
                RunningProgram.AnswerMessageBoxes(() => Button(program, "Delete geometry").PerformClick(), DialogResult.OK);
                Assert.Equal(new[] { both[0] }, drawn());
                selection.SetSelection(trash, trash.FeatureCollection.Features.ToList());
                RunningProgram.Pump();
                Button(program, "Restore feature").PerformClick();
                Assert.Equal(both, drawn());
                Assert.Empty(selection.SelectedFeatures);
            }
        }
    }
}
