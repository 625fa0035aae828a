/*
 * Drives the layer manager visualizer through its own toolbar buttons and grid, and checks the
 * effect on the host's layer manager and renderer registry. Each test first wipes the saved grid
 * settings, then builds a host with the layer manager module, resolves the control as the
 * IVisualizer and shows it in a form. Init must run before anything is touched, and Close is
 * called while the form is still open.
 */
using System.Linq;
using System.Windows.Forms;
using Core.Layers.DataProviders.Controls;
using Core.Visualizers.Interfaces;
using Core.Visualizers.LayerManager;
using Ninject;
using Xunit;

namespace Tests.Visualizers
{
    [Collection("Visualizers")]
    public class LayerManagerTests : VisualizerTest
    {
        /// <summary>
        /// The grid restores saved layer settings by name; each test starts from none.
        /// </summary>
        private static void ClearSavedLayerSettings()
        {
            // The settings class is reached through reflection by its full name. Default is a
            // static property, so GetValue(null) reads it, and the LayerManager property is then
            // overwritten on that instance.
            var settings = typeof(LayerManagerControl).Assembly.GetType("Core.Visualizers.LayerManager.Properties.Settings");
            var stored = settings.GetProperty("Default").GetValue(null);
            settings.GetProperty("LayerManager").SetValue(stored, "");
        }

        [Fact]
        public void LayerManagerCreatesHidesAndDeletesALayer()
        {
            ClearSavedLayerSettings();

            using (var host = new Host(new LayerManagerModule()))
            {
                var control = (LayerManagerControl)host.Kernel.Get<IVisualizer>();
                using (var form = Ui.Show(control))
                {
                    control.Init();
                    // After Init, the mediator holds this very control, so other visualizers can
                    // reach it through LayerManagerControl.
                    Assert.Same(control, host.Mediator.LayerManagerControl);
                    var grid = Ui.Field<DataGridView>(control, "dgLayers");

                    // A new layer: the dialog refuses an empty name and stays open, then makes
                    // an in-memory layer.
                    var messages = new System.Collections.Generic.List<string>();
                    // The handler is registered before the click that opens the dialog. Inside it,
                    // the first OK with a blank name must leave the dialog visible and raise one
                    // message box, which is answered OK and recorded in messages. Only the second
                    // OK, with a real name, completes it.
                    Ui.Answer<NewLayerDialog>(dialog =>
                    {
                        Ui.Find<ComboBox>(dialog, "layerType").SelectedItem = "InMemory";
                        Ui.Find<TextBox>(dialog, "layerName").Text = " ";
                        Ui.AnswerMessageBox(DialogResult.OK, messages);
                        Ui.Find<Button>(dialog, "okButton").PerformClick();
                        Assert.True(dialog.Visible);
                        Ui.Find<TextBox>(dialog, "layerName").Text = "Sketches";
                        Ui.Find<Button>(dialog, "okButton").PerformClick();
                        return true;
                    });
                    Ui.Field<ToolStripButton>(control, "newLayerButton").PerformClick();
                    // Assert.Single also proves that the accepted name raised no second message
                    // box.
                    Assert.Contains("Give the layer a name", Assert.Single(messages));

                    // Only the visible layer is taken, so any hidden layers the manager keeps do
                    // not make Single fail.
                    var layer = host.LayerManager.CopyLayers().Single(l => !l.Hidden);
                    // The grid follows the manager rather than changing in the same step, so the
                    // test waits for the row instead of reading it at once.
                    Assert.True(Ui.WaitFor(() => grid.Rows.Count == 1));
                    Assert.Equal(layer.Name, grid.Rows[0].Cells["layerName"].Value);
                    using (var renderers = host.Renderers.Get(layer))
                        Assert.True(renderers.Renderers.Any() && renderers.Renderers.All(r => r.Visible));

                    // Hiding: unticking Visible turns its renderers off.
                    grid.Rows[0].Cells["Visible"].Value = false;
                    // The renderers are read straight after the cell change, with no waiting, so
                    // hiding must take effect as the value is set.
                    using (var renderers = host.Renderers.Get(layer))
                        Assert.True(renderers.Renderers.All(r => !r.Visible));

                    // Deleting, after the confirmation.
                    grid.Rows[0].Selected = true;
                    // The Yes answer is armed before the click that raises the confirmation.
                    Ui.AnswerMessageBox(DialogResult.Yes);
                    Ui.Field<ToolStripButton>(control, "deleteLayerButton").PerformClick();
                    Assert.Empty(host.LayerManager.CopyLayers().Where(l => !l.Hidden));
                    Assert.True(Ui.WaitFor(() => grid.Rows.Count == 0));
                    control.Close();
                }
            }
        }

        [Fact]
        public void LayerPropertiesWithoutASelectedLayerDoNothing()
        {
            ClearSavedLayerSettings();

            using (var host = new Host(new LayerManagerModule()))
            {
                var control = (LayerManagerControl)host.Kernel.Get<IVisualizer>();
                using (var form = Ui.Show(control))
                {
                    control.Init();
                    // No row is selected after Init, which is the precondition this test relies
                    // on.
                    Assert.Equal(0, Ui.Field<DataGridView>(control, "dgLayers").SelectedRows.Count);
                    // The test passes as long as the click returns without throwing.
                    Ui.Field<ToolStripButton>(control, "buttonLayerProperties").PerformClick();
                    control.Close();
                }
            }
        }
    }
}
