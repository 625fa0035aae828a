/*
 * Runs layer scripts through the layer script control the way a user would. Layers go into the
 * host's layer manager first. Then the control is resolved from the kernel and initialised, a
 * script is picked from the combo box, one layer is chosen per input and the query button starts
 * the run. Results are read back from the destination layer's features and from the transactions
 * the mediator recorded through VisualProgress.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Core.Layers.DataProviders;
using Core.Layers.Interfaces;
using Core.Utils.Gis.Projections;
using Core.Visualizer.LayerScripts;
using NetTopologySuite.Features;
using NetTopologySuite.Geometries;
using Ninject;
using ObneNex.Interfaces;
using Xunit;

namespace Tests.Visualizers
{
    [Collection("Visualizers")]
    public class LayerScriptTests : VisualizerTest
    {
        private static LineString Road(double lon)
        {
            // A two-point line from (lon, 52) that ends 0.001 degrees further on both axes. For
            // example, Road(6) ends at X 6.001 and Road(6.002) at X 6.003, so each road has its
            // own X values.
            return new LineString(new[] { new Coordinate(lon, 52), new Coordinate(lon + 0.001, 52.001) });
        }

        /// <summary>
        /// Picks the script and a layer for each of its inputs, as the user does.
        /// </summary>
        private static void Choose(LayerScriptControl control, string script, params string[] layers)
        {
            var scripts = Ui.Field<ComboBox>(control, "comboBoxScript");
            // Single throws if no factory has exactly that Name, so a wrong script name fails here
            // rather than later.
            scripts.SelectedItem = scripts.Items.Cast<ILayerScriptFactory>().Single(f => f.Name == script);
            // The input combo boxes are taken in the panel's control order, and the i-th layer
            // name goes to the i-th box. FindStringExact gives -1 for a name that is not listed,
            // which leaves that box with no selection.
            var inputs = Ui.Field<TableLayoutPanel>(control, "tableLayoutPanel1").Controls.OfType<ComboBox>().ToList();
            for (int i = 0; i < layers.Length; i++)
                inputs[i].SelectedIndex = inputs[i].FindStringExact(layers[i]);
        }

        [Fact]
        public void LayerScriptClonesTheFeaturesOfALayerIntoAnother()
        {
            using (var host = new Host())
            {
                var roads = host.AddLayer("roads", Road(6), Road(6.002));
                // An editable layer as the layer manager makes one: with its provider's attributes.
                var provider = new SketchesLayerDataProvider("copy");
                var copy = new EditProviderLayer(provider, provider.AttributeDefinitions);
                host.LayerManager.Add(copy);

                // The program has no module for it: the kernel builds it as it is asked for.
                var control = host.Kernel.Get<LayerScriptControl>();
                using (var form = Ui.Show(control))
                {
                    control.Init();
                    // The list shows the program's own scripts, found in Core.
                    var scripts = Ui.Field<ComboBox>(control, "comboBoxScript");
                    // Names are compared after an ordinal sort, so the control's own order does
                    // not matter. Under ordinal order, "Geo Scripting" comes before "Geocoding"
                    // because a space sorts before 'c'.
                    Assert.Equal(new[] { "Clone", "Geo Scripting", "Geocoding", "Geometry Scripting", "Height (Z-axis) adjusment.", "Python", "Split Layer" },
                        scripts.Items.Cast<object>().Select(scripts.GetItemText).OrderBy(n => n, System.StringComparer.Ordinal));

                    Choose(control, "Clone", "roads", "copy");
                    Ui.Field<Button>(control, "buttonQuery").PerformClick();
                    // The script may finish after the click returns, so the test polls until both
                    // features have been copied.
                    Assert.True(Ui.WaitFor(() => copy.FeatureCollection.Features.Count == 2), "the script did not run");
                    // The second-vertex X values, 6.001 and 6.003, differ per road, so this checks
                    // that both features were copied in order with their own geometry.
                    Assert.Equal(roads.FeatureCollection.Features.Select(f => f.Geometry.Coordinates[1].X),
                        copy.FeatureCollection.Features.Select(f => f.Geometry.Coordinates[1].X));
                    // One script run reports exactly one transaction to the mediator.
                    Assert.Single(host.Mediator.Progress);
                    control.Close();
                }
            }
        }

        [Fact]
        public void CloneWithoutAnEditableLayerToWriteIntoIsRefused()
        {
            using (var host = new Host())
            {
                // Only a read-only layer: the Destination list, which takes editable layers, is empty.
                var roads = new ProviderLayer(new StaticLayerDataProvider("roads", EPSG.WGS84.ToString(), new List<Feature> { new Feature(Road(6), new AttributesTable()) }));
                roads.Refresh();
                host.LayerManager.Add(roads);
                var control = host.Kernel.Get<LayerScriptControl>();
                using (var form = Ui.Show(control))
                {
                    control.Init();
                    // Only the source is chosen. The destination box has no editable layer to
                    // offer, so it stays empty.
                    Choose(control, "Clone", "roads");
                    var texts = new List<string>();
                    Ui.AnswerMessageBox(DialogResult.OK, texts);
                    Ui.Field<Button>(control, "buttonQuery").PerformClick();
                    // The refusal comes as a single message box, and nothing reaches the
                    // mediator's progress list.
                    Assert.Contains("An Error occured while initializing the script.", Assert.Single(texts));
                    Assert.Empty(host.Mediator.Progress);
                    control.Close();
                }
            }
        }

        [Fact]
        public void AddingALayerKeepsTheChosenScriptAndItsSettings()
        {
            using (var host = new Host())
            {
                host.AddLayer("roads", Road(6));
                var control = host.Kernel.Get<LayerScriptControl>();
                using (var form = Ui.Show(control))
                {
                    control.Init();
                    var scripts = Ui.Field<ComboBox>(control, "comboBoxScript");
                    // The last script in the list is used, whichever it is, so the test does not
                    // depend on a particular script.
                    var last = scripts.Items.Cast<ILayerScriptFactory>().Last();
                    Choose(control, last.Name);
                    var settings = control.Settings;
                    // Adding a layer while the control is open must not replace the chosen factory
                    // or its settings object. Assert.Same demands the identical instances, not
                    // equal copies.
                    host.AddLayer("rivers", Road(7));
                    Assert.Same(last, control.SelectedScriptFactory);
                    Assert.Same(settings, control.Settings);
                    control.Close();
                }
            }
        }
    }
}
