using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Core.Layers.Types;
using Core.Visualizers.Interfaces;
using Core.Visualizers.OrthoProjection;
using Ninject;
using Xunit;

namespace Tests.Visualizers
{
    [Collection("Visualizers")]
    public class OrthoProjectionTests : VisualizerTest
    {
        [Fact]
        public void OrthoProjectionOpensWithItsLayerAndRefusesAMissingOutputFolder()
        {
            using (var host = new Host(Host.Module(typeof(OrthoProjectionControl), "Core.Visualizers.OrthoProjection.OrthoProjectionModule")))
            {
                var control = (OrthoProjectionControl)host.Kernel.Get<IVisualizer>();
                using (var form = Ui.Show(control))
                {
                    control.Init();
                    Assert.Single(host.LayerManager.CopyLayers().OfType<OrthoNormalizationLayer>());

                    Ui.Find<TextBox>(control, "output").Text = Path.Combine(Path.GetTempPath(), "missing-" + Guid.NewGuid().ToString("N"));
                    Ui.Find<Button>(control, "startStop").PerformClick();
                    Assert.Equal("The output folder does not exist.", Ui.Find<Label>(control, "status").Text);
                    Assert.Equal("Start", Ui.Find<Button>(control, "startStop").Text);

                    control.Close();
                    Assert.Empty(host.LayerManager.CopyLayers().OfType<OrthoNormalizationLayer>());
                }
            }
        }
    }
}
