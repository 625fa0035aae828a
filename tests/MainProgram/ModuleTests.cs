/*
 * Drives the program's modules in a running program: visualizers, dock panels, the Layer Edit tool
 * bar, the layer manager and the FDO builder. DockedIn maps any control to the dock content that
 * shows it in the main window. GiveTheDomainAnEntryAssembly builds and runs a small executable so
 * that the domain gets an entry assembly. Written turns a failed read of a half-written file into
 * false for polling. Licensed modules are opened by calling ShowHideVisualizer directly with their
 * licence names. Private handlers, protected mouse methods and dialog fields are reached through
 * reflection and the Ui helpers.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using System.Windows.Forms;
using Core.Layers.Interfaces;
using Core.Visualizers.Annotations;
using Core.Visualizers.FrameFeed;
using Core.Visualizers.HeightProfiler;
using Core.Visualizers.LayerManager;
using Core.Visualizers.MasterMind;
using Core.Visualizers.NClickMeasurement;
using Core.Visualizers.OrthoProjection;
using Core.Visualizers.RecordingMerger;
using Core.Visualizers.SurfaceMeasurement;
using Tests.Visualizers;
using WeifenLuo.WinFormsUI.Docking;
using Xunit;

namespace Tests.MainProgram
{
    /// <summary>
    /// Shares the xUnit collection with MainWindowTests, so none of these facts runs in parallel
    /// with a main window test.
    /// </summary>
    [Collection("ObneNex"), Trait("Program", "ObneNex")]
    public class ModuleTests
    {
        /// <summary>
        /// The dock content of the main window that shows the control, or null.
        /// </summary>
        private static DockContent DockedIn(RunningProgram program, Control control)
        {
            // The walk stops at the nearest DockContent ancestor. That one alone decides: it must
            // belong to this window's panel and not be hidden. A null control returns null at
            // once.
            var panel = program.Form.Controls.OfType<DockPanel>().Single();
            for (Control parent = control; parent != null; parent = parent.Parent)
            {
                var content = parent as DockContent;
                if (content != null)
                    return content.DockPanel == panel && !content.IsHidden ? content : null;
            }
            return null;
        }

        /// <summary>
        /// Gives the test's application domain an entry assembly, as ObneNex.exe is one when the
        /// program runs: the domain has none, and the map's layer renderers look for their icons
        /// beside it. ObneNex is loaded first, so that its module initializer has run.
        /// </summary>
        internal static void GiveTheDomainAnEntryAssembly()
        {
            // Once the domain has an entry assembly, later calls return here, so the executable is
            // built only once per domain.
            if (typeof(ObneNex.Program).Assembly != null && Assembly.GetEntryAssembly() != null)
                return;
            string dir = Path.Combine(Path.GetTempPath(), "obnenex-entry-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            var name = new AssemblyName("ObneNexTestEntry");
            // The dynamic assembly is created for saving only and is written as an .exe into a
            // fresh temporary directory.
            var assembly = AppDomain.CurrentDomain.DefineDynamicAssembly(name, AssemblyBuilderAccess.Save, dir);
            var type = assembly.DefineDynamicModule(name.Name, name.Name + ".exe").DefineType("Entry", TypeAttributes.Public);
            var main = type.DefineMethod("Main", MethodAttributes.Public | MethodAttributes.Static, typeof(void), Type.EmptyTypes);
            // Main consists of a single return, so executing the assembly ends at once.
            main.GetILGenerator().Emit(OpCodes.Ret);
            type.CreateType();
            assembly.SetEntryPoint(main, PEFileKinds.ConsoleApplication);
            assembly.Save(name.Name + ".exe");
            // Executing the saved file in the current domain is what makes it the domain's entry
            // assembly.
            AppDomain.CurrentDomain.ExecuteAssembly(Path.Combine(dir, name.Name + ".exe"));
        }

        [Fact]
        public void EachVisualizerOpensDockedInTheMainWindowFromItsMenuModuleButtonOrHandler()
        {
            using (var program = PanoramaTests.Open(PanoramaTests.WriteRecordingWithCamera()))
            {
                var visualizers = program.Controller.VisualizersManager;
                // Returns the visualizer of exactly that type, or null when there is none.
                // SingleOrDefault throws if two are open.
                Func<Type, Control> shown = type => (Control)visualizers.Visualizers.SingleOrDefault(v => v.GetType() == type);

                // Open to everyone: two items of the Modules menu and the layer scripts button.
                Assert.Empty(RunningProgram.AnswerMessageBoxes(() =>
                {
                    // Per the type list below, Line Of Sight opens the MasterMindControl, and the
                    // Scripts tool bar button opens the layer script control.
                    MainWindowTests.Menu(program.Form, "Modules", "Frame Feed").PerformClick();
                    MainWindowTests.Menu(program.Form, "Modules", "Line Of Sight").PerformClick();
                    program.Controller.ToolBarsManager.ModulesToolBar.Items.Cast<ToolStripItem>().Single(b => b.Text == "Scripts").PerformClick();
                }));
                foreach (var type in new[] { typeof(FrameFeedControl), typeof(MasterMindControl), typeof(Core.Visualizer.LayerScripts.LayerScriptControl) })
                    Assert.True(DockedIn(program, shown(type)) != null, type.Name);

                // The licensed ones: their menu items stay off without a licence; what the items
                // run shows them the same way.
                var licensed = new[]
                {
                    Tuple.Create(typeof(AnnotationControl), "Telviren.MoviePlayer.Annotations"),
                    Tuple.Create(typeof(LayerManagerControl), "Telviren.MoviePlayer.LayerManager"),
                    Tuple.Create(typeof(HeightProfilerControl), "Telviren.MoviePlayer.HeightProfiler"),
                    Tuple.Create(typeof(NClickMeasurement), "Telviren.MoviePlayer.Annotations"),
                    Tuple.Create(typeof(SurfaceMeasurementControl), "Telviren.MoviePlayer.Core"),
                    Tuple.Create(typeof(OrthoProjectionControl), "Telviren.MoviePlayer.Core"),
                    Tuple.Create(typeof(RecordingMergerControl), "Telviren.MoviePlayer.RecordingMerging"),
                };
                foreach (var visualizer in licensed)
                {
                    // Passing true shows the visualizer. The empty result asserts that no message
                    // box appeared while it opened.
                    Assert.Empty(RunningProgram.AnswerMessageBoxes(() => visualizers.ShowHideVisualizer(visualizer.Item1, visualizer.Item2, true)));
                    Assert.True(DockedIn(program, shown(visualizer.Item1)) != null, visualizer.Item1.Name);
                }
                // The menu ticks the ones it names.
                Assert.True(MainWindowTests.Menu(program.Form, "Modules", "Layer Manager").Checked);
                // Modules > Inmeter (licensed too) docks its configuration panel at the bottom.
                program.Controller.SetInmeter(true);
                // The configuration panel is found among the dock panel's contents by its title
                // text.
                var inmeter = program.Form.Controls.OfType<DockPanel>().Single().Contents.OfType<DockContent>().Single(c => c.Text == "Inmeter Configuration");
                Assert.Equal(DockState.DockBottom, inmeter.DockState);

                // At 1500 x 950 the lower buttons and knobs of the bottom panels are reached by
                // dragging the bottom dock's splitter up: none is cut off by a panel around it.
                program.Form.Size = new System.Drawing.Size(1500, 950);
                var bottom = program.Form.Controls.OfType<DockPanel>().Single().DockWindows[DockState.DockBottom];
                // These are the lowest controls of three bottom panels: the merger's Merge button,
                // the frame feed's buttonCreate and the inmeter knob labelled "time shift".
                var lower = new Control[] { Ui.Field<Button>(shown(typeof(RecordingMergerControl)), "Merge"), Ui.Field<Button>(shown(typeof(FrameFeedControl)), "buttonCreate"),
                    Ui.All(inmeter).OfType<Core.Utils.UserControls.LabelledKnobControl>().Single(k => k.Label == "time shift") };
                var splitter = bottom.Controls.OfType<SplitterBase>().Single();
                // The protected OnMouseDown and OnMouseUp are called by reflection at y = 2 and
                // then y = -298. That drags the splitter up by 2 - (-298) = 300 pixels and makes
                // the bottom dock taller.
                foreach (var mouse in new[] { Tuple.Create("OnMouseDown", 2), Tuple.Create("OnMouseUp", -298) })
                    typeof(Control).GetMethod(mouse.Item1, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(splitter, new object[] { new MouseEventArgs(MouseButtons.Left, 1, 600, mouse.Item2, 0) });
                foreach (var control in lower)
                {
                    // Activating brings the panel's tab to the front, and pumping lets its layout
                    // run before bounds are compared.
                    DockedIn(program, control).Activate();
                    RunningProgram.Pump();
                    // Each ancestor's client area on the screen must contain the control's whole
                    // client area, all the way up to the form.
                    for (var parent = control.Parent; parent != null; parent = parent.Parent)
                        Assert.True(parent.RectangleToScreen(parent.ClientRectangle).Contains(control.RectangleToScreen(control.ClientRectangle)), control.GetType().Name + " " + control.Text + " cut off by " + parent.GetType().Name);
                }

                // The recorder, which the controller's recorder switch docks on the left.
                program.Controller.SetRecorderStatus(true);
                var recorder = Ui.All(program.Form).OfType<Core.Visualizers.Recorder.RecorderControl>().Single();
                Assert.NotNull(DockedIn(program, recorder));
                // Its icon panel lists the icons shipped beside the program.
                Assert.Equal(new[] { "panoramic.png", "pin_orange.png", "snapshot.png", "up.png" }, Ui.All(recorder).OfType<Core.Utils.UserControls.IconPanel>().Single().Controls.Cast<Control>().Select(b => b.Name));

                // Switched off again, a visualizer is closed; the layer manager is only hidden.
                MainWindowTests.Menu(program.Form, "Modules", "Frame Feed").PerformClick();
                // The Frame Feed item toggles, so a second click closes and removes that
                // visualizer.
                Assert.Null(shown(typeof(FrameFeedControl)));
                var layerManager = shown(typeof(LayerManagerControl));
                visualizers.ShowHideVisualizer(typeof(LayerManagerControl), "Telviren.MoviePlayer.LayerManager", false);
                // The layer manager control still exists but is hidden, so DockedIn returns null
                // for it.
                Assert.Null(DockedIn(program, layerManager));
            }
        }

        [Fact]
        public void LayerEditModuleShowsItsToolBarInARowOfItsOwnThatTakesClicksAtOnce()
        {
            using (var program = PanoramaTests.Open(PanoramaTests.WriteRecordingWithCamera()))
            {
                program.Form.Size = new System.Drawing.Size(1500, 950);
                RunningProgram.Pump();
                // What the Layer Edit module button (licensed) runs when it is turned on.
                typeof(ObneNex.ObneNexController).GetMethod("modules_EditLayerActiveChanged", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(program.Controller, new object[] { null, new Core.Utils.UserControls.ModuleActiveChangedEventArgs(true) });
                // No sibling in the bar's parent may overlap the bar's bounds, which is what gives
                // the bar a row of its own.
                var bar = program.Controller.ToolBarsManager.AnnotationsToolBar;
                foreach (Control other in bar.Parent.Controls)
                    Assert.True(other == bar || !other.Bounds.IntersectsWith(bar.Bounds), other.Text + " lies over the Layer Edit tool bar");

                // The window's control at Add point's place on the screen is the bar, and a click
                // there turns the point tool on.
                var button = bar.Items.Cast<ToolStripItem>().Single(b => b.Text == "Add point");
                // The centre of the Add point button, in screen coordinates.
                var at = bar.PointToScreen(new System.Drawing.Point(button.Bounds.X + button.Width / 2, button.Bounds.Y + button.Height / 2));
                Control target = program.Form;
                // Descends from the form by GetChildAtPoint until no child is found. The deepest
                // control at that point must be the bar itself, so nothing covers the button.
                for (Control child; (child = target.GetChildAtPoint(target.PointToClient(at))) != null; target = child) ;
                Assert.Same(bar, target);
                // A move with no button, then a left press and release, all at the button's centre
                // in bar coordinates.
                foreach (var name in new[] { "MouseMove", "MouseDown", "MouseUp" })
                    PanoramaTests.Mouse(bar, name, name == "MouseMove" ? MouseButtons.None : MouseButtons.Left, bar.PointToClient(at).X, bar.PointToClient(at).Y);
                // The very first click checks the button and replaces the selection tool, so the
                // bar took the click at once.
                Assert.True(((ToolStripButton)button).Checked);
                Assert.IsNotType<ObneNex.Tools.SelectionTool>(program.Controller.ToolsManager.ActiveTool);
            }
        }

        /// <summary>Whether the file reads as written; false while it is still being written.</summary>
        private static bool Written(Func<string, bool> check, string file)
        {
            try
            {
                // Any exception from the check, such as a file still locked or incomplete, counts
                // as not yet written, so WaitFor keeps polling.
                return check(file);
            }
            catch (Exception)
            {
                return false;
            }
        }

        [Fact]
        public void LayerManagerImportsExportsShowsAndDeletesALayerOfTheProgram()
        {
            string recording = PanoramaTests.WriteRecordingWithCamera();
            string folder = Path.GetDirectoryName(recording);
            string source = Path.Combine(folder, "poles.shp");
            var pole = GisData.GisTestData.Feature(6.0, 52.0001, "pole", 3.0);
            // The date attribute is there so that the PLY check can assert that non-numeric
            // attributes are left out.
            pole.Attributes.Add("placed", new DateTime(2020, 5, 1));
            NetTopologySuite.IO.Esri.Shapefile.WriteAllFeatures(new NetTopologySuite.Features.IFeature[] { pole }, source);
            // The reader formats: CSV, DXF, and GeoJSON, which any other extension is read as.
            File.WriteAllText(Path.Combine(folder, "signs.csv"), "geometry;name\nPOINT (6.0001 52.0001);stop\n");
            // The DXF file has one LINE on layer 0 from (6, 52) to (6.0001, 52.0001). Group codes
            // 10/20 hold the start point and 11/21 the end point.
            File.WriteAllText(Path.Combine(folder, "kerb.dxf"), "0\nSECTION\n2\nENTITIES\n0\nLINE\n8\n0\n10\n6\n20\n52\n11\n6.0001\n21\n52.0001\n0\nENDSEC\n0\nEOF\n");
            File.WriteAllText(Path.Combine(folder, "trees.geojson"), "{\"type\":\"FeatureCollection\",\"features\":[{\"type\":\"Feature\"," +
                "\"geometry\":{\"type\":\"Point\",\"coordinates\":[6.0002,52.0002]},\"properties\":{\"name\":\"oak\"}}]}");
            // Cell A1 of the template holds "{name}". The Excel export must replace it with the
            // pole's name.
            string template = Path.Combine(folder, "template.xlsx");
            using (var package = new OfficeOpenXml.ExcelPackage(new FileInfo(template)))
            {
                package.Workbook.Worksheets.Add("Poles").Cells[1, 1].Value = "{name}";
                package.Save();
            }
            using (var program = PanoramaTests.Open(recording))
            {
                // The map's layer renderers look for their icons beside the entry assembly, so the
                // domain needs one before layers are drawn.
                GiveTheDomainAnEntryAssembly();
                // What the Layer Manager menu item and module button run (both need a licence).
                program.Controller.VisualizersManager.ShowHideVisualizer(typeof(LayerManagerControl), "Telviren.MoviePlayer.LayerManager", true);
                var control = program.Controller.VisualizersManager.Visualizers.OfType<LayerManagerControl>().Single();
                var grid = Ui.Field<DataGridView>(control, "dgLayers");

                // Import: each file as a new layer of the program, drawn by the panorama view.
                foreach (var file in new[] { "signs.csv", "kerb.dxf", "trees.geojson", "poles.shp" })
                {
                    // The answer is registered before the add button opens the dialog. It enters
                    // the file's path and presses OK.
                    Ui.Answer<Core.Layers.DataProviders.Controls.ConnectionDialog>(dialog =>
                    {
                        Ui.All(dialog).OfType<TextBox>().Single().Text = Path.Combine(folder, file);
                        Ui.Find<Button>(dialog, "okButton").PerformClick();
                        return true;
                    });
                    Ui.Field<ToolStripButton>(control, "addLayerButton").PerformClick();
                    // Each import must add one visible layer named after the file without its
                    // extension, holding the file's single feature.
                    Assert.Single(program.Controller.LayerManager.CopyLayers().Single(l => !l.Hidden && l.Name == Path.GetFileNameWithoutExtension(file)).FeatureCollection.Features);
                }
                // The shapefile's layer is the one whose feature has the name "pole".
                var layer = program.Controller.LayerManager.CopyLayers().Single(l => !l.Hidden && l.FeatureCollection.Features.Any(f => Equals(f.Attributes.GetOptionalValue("name"), "pole")));
                // Get returns a disposable handle, so it is released after each look at the
                // renderers.
                using (var renderers = program.Controller.LayerRendererManager.Get(layer))
                    Assert.NotEmpty(renderers.Renderers);
                // The grid fills in its rows later, so the test waits for the layer's row before
                // selecting it.
                Assert.True(Ui.WaitFor(() => grid.Rows.Cast<DataGridViewRow>().Any(r => Equals(r.Cells["layerName"].Value, layer.Name))));
                var row = grid.Rows.Cast<DataGridViewRow>().Single(r => Equals(r.Cells["layerName"].Value, layer.Name));
                grid.ClearSelection();
                row.Selected = true;

                // Opacity: the cell's slider sets the renderers' transparency; the other cells with
                // editors of their own open them too.
                grid.CurrentCell = row.Cells["transparency"];
                Assert.True(grid.BeginEdit(true));
                ((TrackBar)grid.EditingControl).Value = 40;
                grid.EndEdit();
                using (var renderers = program.Controller.LayerRendererManager.Get(layer))
                    Assert.All(renderers.Renderers, r => Assert.Equal(0.4, r.Options["transparency-percentage"]));
                // The color cell must edit with a ComboBox and the selectionRange cell with a
                // NumericUpDown.
                foreach (var cell in new[] { Tuple.Create("color", typeof(ComboBox)), Tuple.Create("selectionRange", typeof(NumericUpDown)) })
                {
                    grid.CurrentCell = row.Cells[cell.Item1];
                    Assert.True(grid.BeginEdit(true));
                    Assert.IsAssignableFrom(cell.Item2, grid.EditingControl);
                    grid.EndEdit();
                }

                // The Options cell's Icon item: the icon choice lists the icons shipped beside the
                // program, and the one picked is drawn for the layer's points.
                var icons = new System.Collections.Generic.List<string>();
                // Registered before the Options click below opens the icon dialog. It records the
                // listed icon names, picks pin_orange.png and presses OK.
                Ui.Answer<IconSelectForm>(dialog =>
                {
                    var panel = Ui.Find<Core.Utils.UserControls.IconPanel>(dialog, "icons");
                    icons.AddRange(panel.Controls.Cast<Control>().Select(b => b.Name));
                    Ui.Find<Button>(panel, "pin_orange.png").PerformClick();
                    Ui.All(dialog).OfType<Button>().Single(b => b.Text == "OK").PerformClick();
                    return true;
                });
                // OnCellClick is invoked on the Options column to open that column's context menu,
                // whose first item is the Icon item.
                typeof(DataGridView).GetMethod("OnCellClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(grid, new object[] { new DataGridViewCellEventArgs(grid.Columns["Options"].Index, row.Index) });
                Ui.Field<ContextMenuStrip>(control, "OptionsColumnContextMenu").Items[0].PerformClick();
                Assert.Equal(new[] { "panoramic.png", "pin_orange.png", "snapshot.png", "up.png" }, icons);
                using (var renderers = program.Controller.LayerRendererManager.Get(layer))
                    Assert.All(renderers.Renderers, r => Assert.EndsWith(Path.Combine("Icons", "pin_orange.png"), (string)r.Options["layer-icon"]));

                // Export, through the controller's dialog: as GeoJSON, to Excel from a template
                // given in the format's options, and to PLY, which takes the numbers alone.
                var written = new[]
                {
                    Tuple.Create("GEOJSON", "poles.json", (Func<string, bool>)(file => File.ReadAllText(file).Contains("pole"))),
                    Tuple.Create("EXCEL", "poles.xlsx", (Func<string, bool>)(file =>
                    {
                        using (var package = new OfficeOpenXml.ExcelPackage(new FileInfo(file)))
                            return package.Workbook.Worksheets[1].Cells[1, 1].Text == "pole";
                    })),
                    Tuple.Create("PLY", "poles.ply", (Func<string, bool>)(file =>
                        File.ReadAllText(file).Contains("property double height\nend_header\n6 52.0001 0 ") && !File.ReadAllText(file).Contains("placed"))),
                };
                foreach (var format in written)
                {
                    string target = Path.Combine(folder, format.Item2);
                    // A failed export reports in a message box.
                    var shown = RunningProgram.AnswerMessageBoxes(() =>
                    {
                        Ui.Field<ToolStripButton>(control, "exportButton").PerformClick();
                        // Waiting inside the action keeps any box raised by a failed export
                        // answerable until the file is complete.
                        Ui.WaitFor(() => File.Exists(target) && Written(format.Item3, target));
                    }, DialogResult.None, dialog =>
                    {
                        // The dialog's format combo is the one whose items contain the format
                        // name.
                        Ui.All(dialog).OfType<ComboBox>().Single(c => c.Items.Contains(format.Item1)).SelectedItem = format.Item1;
                        var options = Ui.All(dialog).OfType<PropertyGrid>().Single();
                        // Template is set on whatever options object the chosen format shows in
                        // the property grid.
                        if (options.SelectedObject != null)
                            System.ComponentModel.TypeDescriptor.GetProperties(options.SelectedObject)["Template"].SetValue(options.SelectedObject, template);
                        // The only text box outside the property grid takes the target path.
                        Ui.All(dialog).Except(Ui.All(options)).OfType<TextBox>().Single().Text = target;
                        Ui.All(dialog).OfType<Button>().Single(b => b.Text == "OK").PerformClick();
                        return true;
                    });
                    // On failure, the assertion message carries the texts of any boxes the export
                    // raised.
                    Assert.True(File.Exists(target) && Written(format.Item3, target), format.Item1 + " not exported: " + string.Join(" ", shown));
                }

                // Properties: name, kind and the one feature.
                var properties = new System.Collections.Generic.List<string>();
                Ui.Answer<LayerProperties>(dialog =>
                {
                    // Each row of the properties list becomes "text=first sub-item", for example
                    // "Features=1".
                    properties.AddRange(Ui.Find<ListView>(dialog, "properties").Items.Cast<ListViewItem>().Select(i => i.Text + "=" + i.SubItems[1].Text));
                    dialog.Close();
                    return true;
                });
                Ui.Field<ToolStripButton>(control, "buttonLayerProperties").PerformClick();
                Assert.Contains("Name=" + layer.Name, properties);
                Assert.Contains("Features=1", properties);

                // Deleting, after the confirmation, takes it and its renderers out.
                Ui.AnswerMessageBox(DialogResult.Yes);
                Ui.Field<ToolStripButton>(control, "deleteLayerButton").PerformClick();
                // Both the layer and the renderers kept for it must be gone.
                Assert.DoesNotContain(layer, program.Controller.LayerManager.CopyLayers());
                using (var renderers = program.Controller.LayerRendererManager.Get(layer))
                    Assert.Empty(renderers.Renderers);
            }
        }

        [Fact]
        public void FdoProvidersAddsAShapefileClassAsALayerOfTheMap()
        {
            string folder = Path.Combine(Path.GetTempPath(), "fdo-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            // The test shapefile is written into a fresh temporary folder, which the connection
            // string below points to.
            NetTopologySuite.IO.Esri.Shapefile.WriteAllFeatures(Tests.GisData.GisTestData.Features(), Path.Combine(folder, "points.shp"));
            using (var program = new RunningProgram())
            {
                // The builder opens modelessly, so it is found among the application's open forms.
                MainWindowTests.Menu(program.Form, "Modules", "FDO providers...").PerformClick();
                var form = Application.OpenForms.OfType<Core.Utils.FDO.EasyBuilder.EasyBuilderForm>().Single();
                Ui.Field<ComboBox>(form, "provider_combobox").SelectedItem = "OSGeo.SHP";
                Ui.Field<TextBox>(form, "url_textbox").Text = "DefaultFileLocation=" + folder;
                // Connecting shows a single box with this text.
                Assert.Equal(new[] { ": Connect to the feature source" }, RunningProgram.AnswerMessageBoxes(() => Ui.Field<Button>(form, "connect").PerformClick()));
                // Gets the features, then the properties, then runs the query, in this order.
                foreach (var button in new[] { "getFeatures_button", "prop_button", "query_button" })
                    Ui.Field<Button>(form, button).PerformClick();
                // The query adds a SharpMap vector layer named "FDO" whose data source keeps the
                // connection string as its ConnectionID.
                var layer = (SharpMap.Layers.VectorLayer)((Core.Maps.SMap.SharpMapControl)program.Controller.Map).Map.Layers["FDO"];
                Assert.Equal("DefaultFileLocation=" + folder, layer.DataSource.ConnectionID);
                form.Close();
            }
        }
    }
}
