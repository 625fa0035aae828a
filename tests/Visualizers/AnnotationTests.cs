/*
 * Drives the annotation module and the feature attribute form through the running program and its
 * controls, asserting what reaches the layers and files. Controls are found by their field names
 * as strings, and clicks are made with PerformClick or by invoking LinkLabel's protected
 * OnLinkClicked. The first test runs as one sequence: add, edit, step, export, delete and edit an
 * annotation, then close the module, open a second recording and reopen the module, with each step
 * depending on the state the one before left. The other two check how a save treats a value that
 * is no number and a multi-feature edit.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Core.Layers.Types;
using Core.Utils.UserControls;
using Core.Visualizers.Annotations;
using Tests.MainProgram;
using Xunit;

namespace Tests.Visualizers
{
    /// <summary>
    /// xUnit runs tests that share a collection one after another, never in parallel, and the trait
    /// lets a run filter these tests by program.
    /// </summary>
    [Collection("ObneNex"), Trait("Program", "ObneNex")]
    public class AnnotationTests
    {
        [Fact]
        public void AnnotationsOfTheProgramAreAddedEditedSteppedRemovedAndExportedUntilTheModuleCloses()
        {
            string recording = PanoramaTests.WriteRecordingWithCamera();
            // The export folder and the attachment written below sit in the recording's own
            // directory, so each run gets fresh ones beside its fresh recording.
            var export = Directory.CreateDirectory(Path.Combine(Path.GetDirectoryName(recording), "export"));
            // Disposing ends the program only after the second recording has been checked, so
            // everything below shares one program instance.
            using (var program = PanoramaTests.Open(recording))
            {
                // What the Annotations menu item runs (it needs a licence): no error, as the icons it
                // lists ship beside the program.
                Assert.Empty(RunningProgram.AnswerMessageBoxes(() => program.Controller.VisualizersManager.ShowHideVisualizer(typeof(AnnotationControl), "Telviren.MoviePlayer.Annotations", true)));
                // Single fails if showing the visualizer added none or more than one
                // AnnotationControl.
                var control = program.Controller.VisualizersManager.Visualizers.OfType<AnnotationControl>().Single();
                var layer = (AnnotationLayer)program.Controller.LayerManager.LayerByName(AnnotationLayer.LAYERNAME);
                // These names must match the control's fields exactly; a renamed field fails only
                // when the test runs.
                var title = Ui.Field<TextBox>(control, "txtTitel");
                var icon = Ui.Field<ImageComboBox>(control, "icbIcons");

                // Adding makes an annotation at the current GPS fix and opens it for editing.
                Ui.Field<ToolStripButton>(control, "btAddAnnotation").PerformClick();
                Assert.True(title.Enabled);
                title.Text = "Pothole";
                Ui.Field<TextBox>(control, "txtDescription").Text = "Deep one";
                // The item is picked by its text with the extension, but the saved annotation's
                // Icon is expected without it, as "pin_orange".
                icon.SelectedIndex = icon.Items.Cast<ImageComboBoxItem>().ToList().FindIndex(i => i.Text == "pin_orange.png");
                // An attachment, chosen in the file dialog, is copied to the annotation's folder.
                var photo = Path.Combine(Path.GetDirectoryName(recording), "photo.txt");
                // Only the file's name is checked after the copy, so its content does not matter.
                File.WriteAllText(photo, "a photo");
                var attach = Ui.Field<LinkLabel>(control, "lbAddAttachment");
                // LinkLabel has no public way to click a link, so the protected OnLinkClicked is
                // invoked by reflection; Choose(photo) supplies the file the dialog returns.
                RunningProgram.AnswerMessageBoxes(() => typeof(LinkLabel).GetMethod("OnLinkClicked", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                    .Invoke(attach, new object[] { new LinkLabelLinkClickedEventArgs(attach.Links[0]) }), DialogResult.None, RunningProgram.Choose(photo));
                Ui.Field<ToolStripButton>(control, "btSaveEdit").PerformClick();
                var annotation = Assert.Single(layer.Annotations);
                Assert.Equal("Pothole", annotation.Title);
                Assert.Equal("pin_orange", annotation.Icon);
                Assert.Equal(new[] { "photo.txt" }, annotation.Attachments);
                // The annotation takes the recording's current fix, expected at latitude 52,
                // compared to 6 decimal places.
                Assert.Equal(52.0, annotation.GpsInfo.lattitude, 6);
                Assert.False(title.Enabled);

                // Editing changes it in place.
                Ui.Field<ToolStripButton>(control, "btEditAnnotation").PerformClick();
                title.Text = "Pothole, repaired";
                Ui.Field<ToolStripButton>(control, "btSaveEdit").PerformClick();
                // Still a single annotation: saving an edit replaces the title instead of adding
                // one.
                Assert.Equal("Pothole, repaired", Assert.Single(layer.Annotations).Title);

                // A second one; the steps go from one to the other.
                Ui.Field<ToolStripButton>(control, "btAddAnnotation").PerformClick();
                title.Text = "Sign";
                Ui.Field<ToolStripButton>(control, "btSaveEdit").PerformClick();
                // The second annotation is current, so Previous goes back to the first and Next
                // returns to it.
                Ui.Field<ToolStripButton>(control, "btPreviousAnnotation").PerformClick();
                Assert.Equal("Pothole, repaired", title.Text);
                Ui.Field<ToolStripButton>(control, "btNextAnnotation").PerformClick();
                Assert.Equal("Sign", title.Text);

                // Exporting sorts them by type (icon) into folders, with their attachments. (The
                // export menu asks for a folder and hands the layer's annotations to the export.)
                Core.Utils.Gis.AnnotationExport.AnnotationExportHelper.SortByType(layer.Annotations, export.FullName, layer.Path);
                var exported = Assert.Single(Core.Utils.Annotation.Annotation.ReadFromXMLFile(new DirectoryInfo(Path.Combine(export.FullName, "pin_orange"))));
                Assert.Equal("Pothole, repaired", exported.Title);
                // Attachments are copied into the exported annotation's own Directory inside its
                // icon folder.
                Assert.True(File.Exists(Path.Combine(export.FullName, "pin_orange", exported.Directory, "photo.txt")));
                Assert.Equal("Sign", Assert.Single(Core.Utils.Annotation.Annotation.ReadFromXMLFile(new DirectoryInfo(Path.Combine(export.FullName, "snapshot")))).Title);

                // Removing the selected one, the last made.
                Ui.Field<ToolStripButton>(control, "btDeleteAnnotation").PerformClick();
                Assert.Equal("Pothole, repaired", Assert.Single(layer.Annotations).Title);

                // An attachment deleted while editing is gone from the annotation.
                Ui.Field<ToolStripButton>(control, "btEditAnnotation").PerformClick();
                // The attachment must be selected before the delete link acts; Single fails if it
                // is not listed.
                Ui.Field<ListView>(control, "lvAttachments").Items.Cast<ListViewItem>().Single(i => i.Text == "photo.txt").Selected = true;
                var delete = Ui.Field<LinkLabel>(control, "lbDeleteAttachment");
                typeof(LinkLabel).GetMethod("OnLinkClicked", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                    .Invoke(delete, new object[] { new LinkLabelLinkClickedEventArgs(delete.Links[0]) });
                Ui.Field<ToolStripButton>(control, "btSaveEdit").PerformClick();
                Assert.DoesNotContain("photo.txt", Assert.Single(layer.Annotations).Attachments);

                // Closed, the module leaves the layer manager's events: another recording opens.
                program.Controller.VisualizersManager.ShowHideVisualizer(typeof(AnnotationControl), "Telviren.MoviePlayer.Annotations", false);
                // The handler is attached before the file is opened, so the event cannot fire
                // unseen.
                bool ready = false;
                program.Controller.StorageHasFinishedInitialization += (s, e) => ready = true;
                string other = PanoramaTests.WriteRecordingWithCamera();
                // An empty result means opening the other recording raised no message box.
                Assert.Empty(RunningProgram.AnswerMessageBoxes(() => program.Form.OpenFile(other)));
                // WaitFor keeps checking the flag; the message names the failure if it never turns
                // true.
                Assert.True(RunningProgram.WaitFor(() => ready), "the other recording was not loaded");

                // Opened again, the module adds to the other recording's annotations.
                program.Controller.VisualizersManager.ShowHideVisualizer(typeof(AnnotationControl), "Telviren.MoviePlayer.Annotations", true);
                // Looked up again, because showing the module again may create a different control
                // than the one held in control.
                control = program.Controller.VisualizersManager.Visualizers.OfType<AnnotationControl>().Single();
                Ui.Field<ToolStripButton>(control, "btAddAnnotation").PerformClick();
                Ui.Field<TextBox>(control, "txtTitel").Text = "Kerb";
                Ui.Field<ToolStripButton>(control, "btSaveEdit").PerformClick();
                // Read straight from the annotations folder beside the other recording, to prove
                // the save went there.
                var saved = Core.Utils.Annotation.Annotation.ReadFromXMLFile(new DirectoryInfo(Path.Combine(Path.GetDirectoryName(other), "annotations")));
                Assert.Equal("Kerb", Assert.Single(saved).Title);
                // The old layer still holds one annotation, so "Kerb" was not added to the first
                // recording's layer.
                Assert.Equal("Pothole, repaired", Assert.Single(layer.Annotations).Title);
            }
        }

        [Fact]
        public void SavingAFeatureValueThatIsNoNumberTellsItAndKeepsTheStoredValue()
        {
            // Name is a string and Height an Int; the feature below stores Height as a long.
            var name = new Core.Utils.Types.AttributeDescription { DisplayName = "Name", Type = Core.Utils.Types.AttributeType.String, Value = "Oak" };
            var height = new Core.Utils.Types.AttributeDescription { DisplayName = "Height", Type = Core.Utils.Types.AttributeType.Int, Value = "12" };
            var tree = new Core.Utils.Types.EntityDescription { DisplayName = "Tree", Layout = new Core.Utils.Types.EntityLayout() };
            tree.Attributes.Add(name);
            tree.Attributes.Add(height);
            using (var form = new ConfigurableGUIForm())
            {
                // The form is built from the entity with both other arguments null.
                form.Init(null, null, tree);
                // Changed after Init, these are the values the save is expected to read, and
                // "twelve" is not a number.
                name.Value = "Elm";
                height.Value = "twelve";
                var feature = new NetTopologySuite.Features.Feature(new NetTopologySuite.Geometries.Point(0, 0),
                    new NetTopologySuite.Features.AttributesTable { { "Name", "Oak" }, { "Height", 12L } });
                var messages = new System.Collections.Generic.List<string>();
                // The message box is answered OK and its text collected, so the test can count how
                // many were shown.
                Ui.AnswerMessageBox(DialogResult.OK, messages);

                // What the attribute form's Save does for a feature of a layer that is no annotation layer.
                typeof(ObneNex.FeatureAttributesFormManager).GetMethod("UpdateNonAnnotationFeature", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static,
                    null, new[] { typeof(ConfigurableGUIForm), typeof(NetTopologySuite.Features.Feature), typeof(Core.Layers.Interfaces.ILayer) }, null)
                    .Invoke(null, new object[] { form, feature, null });

                // Exactly one message, for the height that is no number.
                Assert.Single(messages);
                // The name is still saved while the height keeps its stored 12L, so one bad value
                // does not block the others.
                Assert.Equal("Elm", feature.Attributes["Name"]);
                Assert.Equal(12L, feature.Attributes["Height"]);
            }
        }

        [Fact]
        public void EditingSeveralAnnotationsAtOnceSavesOnlyTheEditedAttribute()
        {
            // Signs whose attributes come from the entity definition beside the recording.
            string recording = PanoramaTests.WriteRecordingWithCamera();
            var sign = new Core.Utils.Types.EntityDescription { DisplayName = "Sign" };
            sign.Attributes.Add(new Core.Utils.Types.AttributeDescription { DisplayName = "kind", Type = Core.Utils.Types.AttributeType.String });
            sign.Attributes.Add(new Core.Utils.Types.AttributeDescription { DisplayName = "note", Type = Core.Utils.Types.AttributeType.String });
            // Written before the program opens the recording, so the definition is already on disk
            // when it loads.
            using (var writer = new StreamWriter(Path.Combine(Path.GetDirectoryName(recording), "entity.xml")))
                new System.Xml.Serialization.XmlSerializer(typeof(Core.Utils.Types.EntityDescription)).Serialize(writer, sign);
            using (var program = PanoramaTests.Open(recording))
            {
                var layer = (AnnotationLayer)program.Controller.LayerManager.LayerByName(AnnotationLayer.LAYERNAME);
                // ToList runs the Select once; without it, each later use of signs would create
                // new features.
                var signs = new[] { "stop", "yield" }.Select(kind =>
                {
                    var feature = layer.New(new NetTopologySuite.Geometries.Point(6, 52)).Feature;
                    feature.Attributes.Add("kind", kind);
                    feature.Attributes.Add("note", "old");
                    return feature;
                }).ToList();
                // One commit after both features have their attributes.
                layer.Commit();
                // Several features are edited at once only with an entity for their layer.
                Ninject.ResolutionExtensions.Get<ObneNex.Interfaces.ILayerEntitiesManager>(program.Kernel).Put(new Core.Utils.Types.EntityDescription { ID = layer.Name, DisplayName = "Sign" });
                program.Controller.Mediator.SelectionManager.SetSelection(layer, signs);
                program.Controller.AttributesFormManager.ShowForm(signs.Select(f => (ObneNex.Interfaces.ILayerFeature)new ObneNex.Interfaces.LayerFeature(f, layer)).ToList(), true);
                // Single requires that exactly one attribute form is open.
                var form = Application.OpenForms.OfType<ConfigurableGUIForm>().Single();

                // The note is edited; the kinds, which differ, are not.
                Ui.All(form).OfType<TextBox>().Single(t => ((Core.Utils.Types.AttributeDescription)t.Tag).DisplayName == "note").Text = "faded";
                // The button text is trimmed before it is compared.
                Ui.All(form).OfType<Button>().Single(b => b.Text.Trim() == "Save").PerformClick();

                // Both features get the edited note, while their differing kinds keep their own
                // values.
                Assert.Equal(new[] { "faded", "faded" }, signs.Select(f => f.Attributes["note"]));
                Assert.Equal(new[] { "stop", "yield" }, signs.Select(f => f.Attributes["kind"]));
            }
        }
    }
}
