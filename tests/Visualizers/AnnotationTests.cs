using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Core.Layers.Types;
using Core.Utils.Types;
using Core.Utils.UserControls;
using Core.Visualizers.Annotations;
using Core.Visualizers.Interfaces;
using Ninject;
using Xunit;

namespace Tests.Visualizers
{
    [Collection("Visualizers")]
    public class AnnotationTests : VisualizerTest
    {
        private static void Icon(string folder, string name, Color color)
        {
            using (var bitmap = new Bitmap(24, 24))
            {
                using (var graphics = Graphics.FromImage(bitmap))
                    graphics.Clear(color);
                bitmap.Save(Path.Combine(folder, name), System.Drawing.Imaging.ImageFormat.Png);
            }
        }

        [Fact]
        public void AnnotationsAreAddedEditedRemovedAndExported()
        {
            // The icons lie in the icons folder beside the program.
            var icons = Directory.CreateDirectory(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "icons")).FullName;
            Icon(icons, "snapshot.png", Color.Blue);
            Icon(icons, "flag.png", Color.Red);
            var recording = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "annotated-" + Guid.NewGuid().ToString("N")));
            var export = Directory.CreateDirectory(Path.Combine(recording.FullName, "export"));

            using (var host = new Host(new AnnotationModule()))
            {
                var layer = new AnnotationLayer(new FileInfo(Path.Combine(recording.FullName, "index.hrs")), host.Mediator);
                host.LayerManager.Add(layer);
                host.Mediator.Gps = new SerializebleGPSInfo { lattitude = 52.1, longtitude = 6.2, stamp = new DateTime(2020, 2, 3, 4, 5, 6) };

                var control = (AnnotationControl)host.Kernel.Get<IVisualizer>();
                using (var form = Ui.Show(control))
                {
                    control.Init();
                    var title = Ui.Field<TextBox>(control, "txtTitel");
                    var icon = Ui.Field<ImageComboBox>(control, "icbIcons");

                    // Adding makes an annotation at the current GPS fix and opens it for editing.
                    Ui.Field<ToolStripButton>(control, "btAddAnnotation").PerformClick();
                    Assert.True(title.Enabled);
                    title.Text = "Pothole";
                    Ui.Field<TextBox>(control, "txtDescription").Text = "Deep one";
                    icon.SelectedIndex = icon.Items.Cast<ImageComboBoxItem>().ToList().FindIndex(i => i.Text == "flag.png");
                    Ui.Field<ToolStripButton>(control, "btSaveEdit").PerformClick();
                    var annotation = Assert.Single(layer.Annotations);
                    Assert.Equal("Pothole", annotation.Title);
                    Assert.Equal("flag", annotation.Icon);
                    Assert.Equal(52.1, annotation.GpsInfo.lattitude);
                    Assert.False(title.Enabled);

                    // Editing changes it in place.
                    Ui.Field<ToolStripButton>(control, "btEditAnnotation").PerformClick();
                    title.Text = "Pothole, repaired";
                    Ui.Field<ToolStripButton>(control, "btSaveEdit").PerformClick();
                    Assert.Equal("Pothole, repaired", Assert.Single(layer.Annotations).Title);

                    // A second one, then exporting sorts them by type (icon) into folders.
                    Ui.Field<ToolStripButton>(control, "btAddAnnotation").PerformClick();
                    title.Text = "Sign";
                    Ui.Field<ToolStripButton>(control, "btSaveEdit").PerformClick();
                    // The export menu asks for a folder (Mono's folder dialog only browses below its
                    // root folder) and hands the layer's annotations to the export.
                    Core.Utils.Gis.AnnotationExport.AnnotationExportHelper.SortByType(layer.Annotations, export.FullName, layer.Path);
                    Assert.Equal("Pothole, repaired", Assert.Single(Core.Utils.Annotation.Annotation.ReadFromXMLFile(new DirectoryInfo(Path.Combine(export.FullName, "flag")))).Title);
                    Assert.Equal("Sign", Assert.Single(Core.Utils.Annotation.Annotation.ReadFromXMLFile(new DirectoryInfo(Path.Combine(export.FullName, "snapshot")))).Title);

                    // Removing the selected one, the last made.
                    Ui.Field<ToolStripButton>(control, "btDeleteAnnotation").PerformClick();
                    Assert.Equal("Pothole, repaired", Assert.Single(layer.Annotations).Title);
                    control.Close();
                }
            }
        }
    }
}
