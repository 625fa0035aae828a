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
    [Collection("ObneNex"), Trait("Program", "ObneNex")]
    public class ModuleTests
    {
        /// <summary>
        /// The dock content of the main window that shows the control, or null.
        /// </summary>
        private static DockContent DockedIn(RunningProgram program, Control control)
        {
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
            if (typeof(ObneNex.Program).Assembly != null && Assembly.GetEntryAssembly() != null)
                return;
            string dir = Path.Combine(Path.GetTempPath(), "obnenex-entry-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            var name = new AssemblyName("ObneNexTestEntry");
            var assembly = AppDomain.CurrentDomain.DefineDynamicAssembly(name, AssemblyBuilderAccess.Save, dir);
            var type = assembly.DefineDynamicModule(name.Name, name.Name + ".exe").DefineType("Entry", TypeAttributes.Public);
            var main = type.DefineMethod("Main", MethodAttributes.Public | MethodAttributes.Static, typeof(void), Type.EmptyTypes);
            main.GetILGenerator().Emit(OpCodes.Ret);
            type.CreateType();
            assembly.SetEntryPoint(main, PEFileKinds.ConsoleApplication);
            assembly.Save(name.Name + ".exe");
            AppDomain.CurrentDomain.ExecuteAssembly(Path.Combine(dir, name.Name + ".exe"));
        }

        [Fact]
        public void EachVisualizerOpensDockedInTheMainWindowFromItsMenuModuleButtonOrHandler()
        {
            using (var program = PanoramaTests.Open(PanoramaTests.WriteRecordingWithCamera()))
            {
                var visualizers = program.Controller.VisualizersManager;
                Func<Type, Control> shown = type => (Control)visualizers.Visualizers.SingleOrDefault(v => v.GetType() == type);

                // Open to everyone: two items of the Modules menu and the layer scripts button.
                Assert.Empty(RunningProgram.AnswerMessageBoxes(() =>
                {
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
                // The annotations list the icons of the folder beside the program.
                Directory.CreateDirectory(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "icons"));
                foreach (var visualizer in licensed)
                {
                    Assert.Empty(RunningProgram.AnswerMessageBoxes(() => visualizers.ShowHideVisualizer(visualizer.Item1, visualizer.Item2, true)));
                    Assert.True(DockedIn(program, shown(visualizer.Item1)) != null, visualizer.Item1.Name);
                }
                // The menu ticks the ones it names.
                Assert.True(MainWindowTests.Menu(program.Form, "Modules", "Layer Manager").Checked);

                // The recorder, which the controller's recorder switch docks on the left.
                program.Controller.SetRecorderStatus(true);
                Assert.NotNull(DockedIn(program, Ui.All(program.Form).OfType<Core.Visualizers.Recorder.RecorderControl>().Single()));

                // Switched off again, a visualizer is closed; the layer manager is only hidden.
                MainWindowTests.Menu(program.Form, "Modules", "Frame Feed").PerformClick();
                Assert.Null(shown(typeof(FrameFeedControl)));
                var layerManager = shown(typeof(LayerManagerControl));
                visualizers.ShowHideVisualizer(typeof(LayerManagerControl), "Telviren.MoviePlayer.LayerManager", false);
                Assert.Null(DockedIn(program, layerManager));
            }
        }

        [Fact]
        public void LayerManagerImportsExportsShowsAndDeletesALayerOfTheProgram()
        {
            string recording = PanoramaTests.WriteRecordingWithCamera();
            string source = Path.Combine(Path.GetDirectoryName(recording), "poles.shp");
            string target = Path.Combine(Path.GetDirectoryName(recording), "poles.json");
            NetTopologySuite.IO.Esri.Shapefile.WriteAllFeatures(new NetTopologySuite.Features.IFeature[] { GisData.GisTestData.Feature(6.0, 52.0001, "pole", 3.0) }, source);
            using (var program = PanoramaTests.Open(recording))
            {
                GiveTheDomainAnEntryAssembly();
                // What the Layer Manager menu item and module button run (both need a licence).
                program.Controller.VisualizersManager.ShowHideVisualizer(typeof(LayerManagerControl), "Telviren.MoviePlayer.LayerManager", true);
                var control = program.Controller.VisualizersManager.Visualizers.OfType<LayerManagerControl>().Single();
                var grid = Ui.Field<DataGridView>(control, "dgLayers");

                // Import: the file as a new layer of the program, drawn by the panorama view.
                Ui.Answer<Core.Layers.DataProviders.Controls.ConnectionDialog>(dialog =>
                {
                    Ui.All(dialog).OfType<TextBox>().Single().Text = source;
                    Ui.Find<Button>(dialog, "okButton").PerformClick();
                    return true;
                });
                Ui.Field<ToolStripButton>(control, "addLayerButton").PerformClick();
                var layer = program.Controller.LayerManager.CopyLayers().Single(l => !l.Hidden && l.FeatureCollection.Features.Any(f => Equals(f.Attributes.GetOptionalValue("name"), "pole")));
                using (var renderers = program.Controller.LayerRendererManager.Get(layer))
                    Assert.NotEmpty(renderers.Renderers);
                Assert.True(Ui.WaitFor(() => grid.Rows.Cast<DataGridViewRow>().Any(r => Equals(r.Cells["layerName"].Value, layer.Name))));
                var row = grid.Rows.Cast<DataGridViewRow>().Single(r => Equals(r.Cells["layerName"].Value, layer.Name));
                grid.ClearSelection();
                row.Selected = true;

                // Export, through the controller's dialog, as GeoJSON.
                Ui.Answer<Core.Controllers.AlsaLia.ExportLayerDialog>(dialog =>
                {
                    Ui.All(dialog).OfType<ComboBox>().Single(c => c.Items.Contains("GEOJSON")).SelectedItem = "GEOJSON";
                    Ui.All(dialog).OfType<TextBox>().Single().Text = target;
                    Ui.All(dialog).OfType<Button>().Single(b => b.Text == "OK").PerformClick();
                    return true;
                });
                Ui.Field<ToolStripButton>(control, "exportButton").PerformClick();
                Assert.True(Ui.WaitFor(() => File.Exists(target) && File.ReadAllText(target).Contains("pole")), "nothing exported");

                // Properties: name, kind and the one feature.
                var properties = new System.Collections.Generic.List<string>();
                Ui.Answer<LayerProperties>(dialog =>
                {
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
                Assert.DoesNotContain(layer, program.Controller.LayerManager.CopyLayers());
                using (var renderers = program.Controller.LayerRendererManager.Get(layer))
                    Assert.Empty(renderers.Renderers);
            }
        }
    }
}
