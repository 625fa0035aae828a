/*
 * A WinForms panel that shows, steps through and edits annotations kept as features of a layer
 * named "annotation", reached through the mediator's layer manager. Reading _AnnotationLayer puts
 * that layer into edit on first access, and _SelectedAnnotationIndex picks which feature is shown.
 * Layer events, selection changes and navigation all end in UpdateAnnotationData, which clears
 * every control and then enables them for one state: read-only, editing, viewing or empty. Title,
 * text, icon and attachment edits are written straight into the edit feature's attributes, guarded
 * by _controlonchange so refreshes made in code do not write back. Init must run before layer
 * events reach the panel, and Close removes them again.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Linq;
using System.Runtime.CompilerServices;
using Core.Layers.GenericOverlay;
using Core.Layers.Interfaces;
using ObneNex.Interfaces;
using Core.Utils.Types;
using Core.Utils.Annotation;
using System.Diagnostics;
using Core.Utils.UserControls;
using Core.Visualizers.Interfaces;
using GeoAPI.Geometries;
using Core.Utils;
using Core.Layers.Types;
using Core.Utils.Gis;
using Core.Utils.Gis.AnnotationExport;
using Core.Displays.Interfaces;
using NetTopologySuite.Features;
using NetTopologySuite.Geometries;

namespace Core.Visualizers.Annotations
{
    public partial class AnnotationControl : UserControl, IVisualizer
    {
        /// <summary>
        /// Source of the layer manager, the current GPS position, frame and view navigation, and
        /// the Excel export.
        /// </summary>
        private readonly IMediator _mediator;
        /// <summary>
        /// Init sets this to false; when true, UpdateAnnotationData enables only the previous and
        /// next buttons.
        /// </summary>
        private bool _readonly;
        private readonly IToolBarsManager _toolBarsManager;
        /// <summary>
        /// Position in the annotation layer's feature list of the feature being shown; it may point
        /// past the end, and _Feature pulls it back.
        /// </summary>
        private int _SelectedAnnotationIndex;
        private readonly IPlayerControl _playerControl;
        private readonly IFeatureSelectionManager _selectionManager;
        public string VisualizerName { get { return "Annotations"; } }

        /// <summary>
        /// Returns null when there is no annotation layer or it has no features. Otherwise it
        /// clamps the index to the last feature and stores it; for example, 3 features with index 5
        /// leave the index at 2 and return the third feature.
        /// </summary>
        private Feature _Feature
        {
            get
            {
                if (this._AnnotationLayer == null)
                    return null;

                if (this._AnnotationLayer.FeatureCollection.Features.Count == 0)
                    return null;

                if (this._AnnotationLayer.FeatureCollection.Features.Count <= this._SelectedAnnotationIndex)
                    this._SelectedAnnotationIndex = this._AnnotationLayer.FeatureCollection.Features.Count - 1;

                return this._AnnotationLayer.FeatureCollection.Features[this._SelectedAnnotationIndex];
            }
        }

        /// <summary>
        /// Built with AnnotationLayer.Convert from the selected feature on every read, so each
        /// access reflects the layer's current state.
        /// </summary>
        private Annotation _Annotation
        {
            get
            {
                var feature = this._Feature;

                if (feature == null)
                    return null;

                return AnnotationLayer.Convert(feature);
            }
        }

        private IEditLayerManager _LayerManager
        {
            get
            {
                return this._mediator.LayerManager;
            }
        }

        /// <summary>
        /// een annotatie laag
        /// </summary>
        private AnnotationLayer _AnnotationLayer
        {
            // Reading this property has side effects. When no edit layer is set, it looks up the
            // layer named "annotation", puts it into edit and hooks selection changes. The cast
            // yields null when the edit layer is of another type.
            get
            {
                if (_LayerManager == null)
                    return null;

                if (_LayerManager.EditLayer == null)
                {
                    var layer = _LayerManager.LayerByName("annotation");

                    if (layer != null)
                    {
                        _LayerManager.Edit(layer);
                        // Hooked only on the access that starts editing the layer; Dispose removes
                        // it.
                        _selectionManager.SelectedFeaturesChanged += _selectionManager_SelectedFeaturesChanged;
                    }
                }

                var editlayer = _LayerManager.EditLayer as AnnotationLayer;

                return editlayer;
            }
        }

        /// <summary>
        /// disable events causing updatecontrols
        /// </summary>
        private bool _controlonchange = true;

        /// <summary>
        /// Only stores the dependencies. Layer-manager events are not hooked until Init runs.
        /// </summary>
        public AnnotationControl(IPlayerControl playerControl, IToolBarsManager toolBarsManager, IMediator mediator, IFeatureSelectionManager selectionManager)
        {
            InitializeComponent();

            _selectionManager = selectionManager;
            _playerControl = playerControl;
            _toolBarsManager = toolBarsManager;
            _mediator = mediator;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            if (disposing)
            {
                // Removes the selection handler added by the _AnnotationLayer getter.
                _selectionManager.SelectedFeaturesChanged -= _selectionManager_SelectedFeaturesChanged;
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// When the selection holds features of the annotation layer, the first of them becomes the
        /// shown annotation, located by its position in the feature list.
        /// </summary>
        private void _selectionManager_SelectedFeaturesChanged(object sender, SelectedFeaturesChangedEventArgs e)
        {
            var layerfeatures = e.FeaturesForLayer(_AnnotationLayer).ToList();
            if (layerfeatures.Count > 0)
            {
                _SelectedAnnotationIndex = this._AnnotationLayer.FeatureCollection.Features.IndexOf(layerfeatures[0]);
                UpdateAnnotationData();
            }
        }

        /// <summary>
        /// The annotation being edited, or null when the layer has no edit feature. Its presence is
        /// what puts UpdateAnnotationData and the change handlers into edit mode.
        /// </summary>
        private Annotation _EditAnnotation
        {
            get
            {
                if (this._AnnotationLayer == null)
                    return null;

                var feature = this._AnnotationLayer.EditFeature;

                if (feature == null)
                    return null;

                return AnnotationLayer.Convert(feature.Feature);
            }
        }

        /// <summary>
        /// Hooks the layer-manager events, then fills the icon list before the first refresh, so
        /// the icon lookup in UpdateAnnotationData has items to match.
        /// </summary>
        public void Init()
        {
            this._readonly = false;
            var layerManager = _mediator.LayerManager;

            layerManager.LayerAddedEvent += _layermanager_LayerAddedEvent;
            layerManager.LayerRemovedEvent += _layermanager_LayerRemovedEvent;

            layerManager.EditLayerEvent += _layermanager_EditLayerEvent;

            this.FillIconList();
            this.UpdateAnnotationData();
        }

        /// <summary>
        /// The only condition checked is that a display was given.
        /// </summary>
        public static bool Available(IPlayerControl display)
        {
            return display != null;
        }

        private void _layermanager_LayerRemovedEvent(ILayerManager layermanager, ILayer layer)
        {
            this.UpdateAnnotationData();
        }

        private void _layermanager_LayerAddedEvent(ILayerManager layermanager, ILayer layer)
        {
            // Reading _AnnotationLayer here can itself start editing the newly added "annotation"
            // layer.
            if (this._AnnotationLayer != null)
            {
                this.UpdateAnnotationData();
            }
        }

        /// <summary>
        /// Hooks the layer's commit, rollback and feature events, each of which only calls
        /// UpdateAnnotationData.
        /// </summary>
        private void _layermanager_EditLayerEvent(ILayerManager layermanager, IEditLayer layer)
        {
            if (this._AnnotationLayer != null)
            {
                this._AnnotationLayer.EditLayerCommitEvent += _layer_EditLayerCommitEvent;
                this._AnnotationLayer.EditLayerRollbackEvent += _layer_EditLayerRollbackEvent;

                this._AnnotationLayer.FeatureDeleteEvent += _layer_FeatureDeleteEvent;
                this._AnnotationLayer.FeatureEditEvent += _layer_FeatureEditEvent;
                this._AnnotationLayer.FeatureNewEvent += _layer_FeatureNewEvent;
                this._AnnotationLayer.FeatureSaveEvent += _layer_FeatureSaveEvent;
                UpdateAnnotationData();
            }
        }

        private void _layer_LayerChangedEvent(ILayer layer)
        {
        }

        private void _layer_FeatureSaveEvent(IEditLayer layer, IEditFeature feature)
        {
            this.UpdateAnnotationData();
        }

        private void _layer_FeatureNewEvent(IEditLayer layer, IEditFeature feature)
        {
            this.UpdateAnnotationData();
        }

        private void _layer_FeatureEditEvent(IEditLayer layer, IEditFeature feature)
        {
            this.UpdateAnnotationData();
        }

        private void _layer_FeatureDeleteEvent(IEditLayer layer, Feature feature)
        {
            this.UpdateAnnotationData();
        }

        private void _layer_EditLayerRollbackEvent(IEditLayer layer)
        {
            this.UpdateAnnotationData();
        }

        private void _layer_EditLayerCommitEvent(IEditLayer layer)
        {
            this.UpdateAnnotationData();
        }

        private void FillIconList()
        {
            // Turned off so that setting SelectedIndex below does not write an icon into an edit
            // feature.
            this._controlonchange = false;

            // Icons are loaded from an "Icons" folder next to the running executable. GetFiles
            // throws if that folder is missing, and FromFile throws on any file that is not an
            // image.
            var path = AppDomain.CurrentDomain.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar);
            var icondir = path + Path.DirectorySeparatorChar + "Icons";

            var files = Directory.GetFiles(icondir);

            // Rebuilt on each call at 24x24. Item and image positions stay aligned because both
            // are added in the same loop; for example, files a.png and b.png become items 0 and 1,
            // pointing at images 0 and 1.
            this.icbIcons.ImageList = new ImageList();
            this.icbIcons.ImageList.ImageSize = new System.Drawing.Size(24, 24);
            this.icbIcons.ItemHeight = 24;

            var index = 0;
            this.icbIcons.Items.Clear();

            foreach (var file in files)
            {
                var text = Path.GetFileName(file);
                var image = System.Drawing.Image.FromFile(file);

                this.icbIcons.ImageList.Images.Add(image);

                var item = new ImageComboBoxItem(text, index++);

                this.icbIcons.Items.Add(item);
            }

            // An empty Icons folder leaves no selection.
            if (this.icbIcons.Items.Count > 0)
                this.icbIcons.SelectedIndex = 0;

            this._controlonchange = true;
        }

        /// <summary>
        /// Removes only the three layer-manager handlers; the layer's own handlers and the
        /// selection handler stay in place.
        /// </summary>
        public void Close()
        {
            var layerManager = _mediator.LayerManager;

            layerManager.LayerAddedEvent -= _layermanager_LayerAddedEvent;
            layerManager.LayerRemovedEvent -= _layermanager_LayerRemovedEvent;

            layerManager.EditLayerEvent -= _layermanager_EditLayerEvent;
        }

        /// <summary>
        /// The index is set to the current count before New is called, so with 4 features it
        /// becomes 4. If New appends, index 4 is the new feature; otherwise _Feature clamps it to
        /// the last one.
        /// </summary>
        private void btAddAnnotation_Click(object sender, EventArgs e)
        {
            if (this._AnnotationLayer == null)
                return;

            _SelectedAnnotationIndex = this._AnnotationLayer.FeatureCollection.Features.Count;
            // New receives the mediator's current GPS position.
            this._AnnotationLayer.New(_mediator.CurrentGps());
        }

        private void btSaveAnnotation_Click(object sender, EventArgs e)
        {
            if (this._AnnotationLayer == null)
                return;

            this._AnnotationLayer.EditFeature.Save();
        }

        /// <summary>
        /// Deletes the shown feature and commits at once, without asking for confirmation.
        /// </summary>
        private void btDeleteAnnotation_Click(object sender, EventArgs e)
        {
            if (this._AnnotationLayer == null)
                return;

            this._AnnotationLayer.Delete(this._Feature);
            this._AnnotationLayer.Commit();
        }

        private void lvAttachments_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            if (this.lvAttachments.SelectedItems.Count == 1)
            {
                // The attachment path is the layer path, then the shown annotation's directory,
                // then the file name.
                var filename = Path.Combine(this._AnnotationLayer.Path, this._Annotation.Directory);
                filename = Path.Combine(filename, this.lvAttachments.SelectedItems[0].Text);

                try
                {
                    // The file opens with the program associated with it; failures are shown in a
                    // message box.
                    Process.Start(filename);
                }
                catch (Exception exception)
                {
                    MessageBox.Show(exception.Message);
                }
            }
        }

        private void lvAttachments_SelectedIndexChanged(object sender, EventArgs e)
        {
        }

        private void lbDeleteAttachment_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // The names are collected while the files are deleted, so they can be dropped from the
            // attribute afterwards.
            var itemsToDelete = new List<string>();

            foreach (ListViewItem item in this.lvAttachments.SelectedItems)
            {
                itemsToDelete.Add(item.Text);

                var filename = Path.Combine(this._AnnotationLayer.Path, this._EditAnnotation.Directory);
                filename = Path.Combine(filename, item.Text);

                File.Delete(filename);
            }

            // Files are removed from disk before the attachment names are removed from the list.
            // If File.Delete throws partway through, the list still names files that are already
            // gone.
            // Kept in the edit feature's attachments attribute, as adding does.
            var attachments = this._EditAnnotation.Attachments;
            // For example, an attribute listing "a.pdf" and "b.jpg" with "a.pdf" selected is
            // rewritten as just "b.jpg", joined with FIELD_ATTACHMENTS_SEPERATOR.
            attachments.RemoveAll(at => itemsToDelete.Contains(at));
            this._AnnotationLayer.EditFeature.Attributes[AnnotationLayer.FIELD_ATTACHMENTS] = string.Join(AnnotationLayer.FIELD_ATTACHMENTS_SEPERATOR.ToString(), attachments.ToArray());
        }

        private void lbAddAttachment_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // The file is copied into the annotation's own directory, which is created first if
            // needed. A file of the same name there is overwritten.
            var ofd = new OpenFileDialog();

            if (ofd.ShowDialog() == DialogResult.OK)
            {
                var directory = Path.Combine(this._AnnotationLayer.Path, this._EditAnnotation.Directory);

                if (!Directory.Exists(directory))
                    Directory.CreateDirectory(directory);

                var source = ofd.FileName;
                var filename = Path.GetFileName(source);

                File.Copy(source, Path.Combine(directory, filename), true);

                // Kept in the edit feature's attachments attribute, from which every annotation is
                // made: _EditAnnotation is a new copy on every read.
                var attachments = (string)this._AnnotationLayer.EditFeature.Attributes[AnnotationLayer.FIELD_ATTACHMENTS];
                // An empty attribute takes the bare file name. Otherwise the name is appended
                // after the separator; for example, "x.pdf" plus "y.doc" becomes "x.pdf", the
                // separator, then "y.doc".
                this._AnnotationLayer.EditFeature.Attributes[AnnotationLayer.FIELD_ATTACHMENTS] = attachments == "" ? filename : attachments + AnnotationLayer.FIELD_ATTACHMENTS_SEPERATOR + filename;
            }
        }

        /// <summary>
        /// Synchronized makes the runtime lock the instance, so only one call runs at a time.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        private void SetFrameIndexToCurrentAnnotation()
        {
            try
            {
                var annotation = _Annotation;
                // The camera point is built with longitude as X and latitude as Y. The azimuth
                // then runs from that point to the centroid of the annotation's geometry, so the
                // view turns toward the annotation before the frame at its stamp is loaded.
                IPoint pv3dPos = new Point(annotation.GpsInfo.longtitude, annotation.GpsInfo.lattitude);
                var annotationPositie = _AnnotationLayer.Convert(annotation).Geometry.Centroid;
                var azimuth = Calculations.GetAzimuth(pv3dPos.Y, pv3dPos.X, annotationPositie.Y, annotationPositie.X);
                _mediator.SetViewDirection(azimuth);
                _mediator.GotoFrame(pv3dPos, annotation.Stamp);
            }
            catch
            {
             
            }
        }

        private void btNextAnnotation_Click(object sender, EventArgs e)
        {
            this._SelectedAnnotationIndex++;

            // Wraps around: with 3 features, index 2 becomes 3 and then 0.
            if (this._SelectedAnnotationIndex >= this._AnnotationLayer.FeatureCollection.Features.Count)
                this._SelectedAnnotationIndex = 0;

            UpdateAnnotationData();
            SetFrameIndexToCurrentAnnotation();
        }

        private void btPreviousAnnotation_Click(object sender, EventArgs e)
        {
            this._SelectedAnnotationIndex--;

            // Wraps the other way: with 3 features, index 0 becomes -1 and then 2.
            if (this._SelectedAnnotationIndex < 0)
                this._SelectedAnnotationIndex = this._AnnotationLayer.FeatureCollection.Features.Count - 1;

            UpdateAnnotationData();
            SetFrameIndexToCurrentAnnotation();
        }

        private void UpdateAnnotationData()
        {
            //ensure update in same thread as control
            if (this.InvokeRequired)
            {
                // Invoke blocks until the refresh has run on the control's thread, since layer
                // events may come from other threads.
                var action = new MethodInvoker(() => this.UpdateAnnotationData());
                this.Invoke(action);
                return;
            }

            // Clearing the text boxes below fires TextChanged; with this flag off, those handlers
            // do not write empty values into the edit feature.
            this._controlonchange = false;
            this.btAddAnnotation.Enabled = false;
            this.btDeleteAnnotation.Enabled = false;
            this.btPreviousAnnotation.Enabled = false;
            this.btNextAnnotation.Enabled = false;

            this.btEditAnnotation.Enabled = false;
            this.btCancelEdit.Enabled = false;
            this.btSaveEdit.Enabled = false;

            this.txtTitel.Text = "";
            this.txtTitel.Enabled = false;

            this.txtDescription.Text = "";
            this.txtDescription.Enabled = false;

            if (this.icbIcons.Items.Count > 0)
                this.icbIcons.SelectedIndex = 0;
            this.icbIcons.Enabled = false;

            this.lbAddAttachment.Enabled = false;
            this.lbDeleteAttachment.Enabled = false;

            this.lvAttachments.Items.Clear();

            var annotationlayer = this._AnnotationLayer;

            if (annotationlayer == null)
                return;

            var editAnnotation = this._EditAnnotation;

            var annotation = this._Annotation;

            // Only one branch runs. Read-only wins over editing, and editing wins over viewing; an
            // empty layer leaves only the add button enabled.
            if (_readonly)
            {
                btPreviousAnnotation.Enabled = _AnnotationLayer.FeatureCollection.Features.Count > 1;
                btNextAnnotation.Enabled = _AnnotationLayer.FeatureCollection.Features.Count > 1;
            }
            else if (editAnnotation != null)
            {
                this.btCancelEdit.Enabled = true;
                this.btSaveEdit.Enabled = true;

                this.txtTitel.Enabled = true;
                this.txtDescription.Enabled = true;

                this.icbIcons.Enabled = true;

                this.lbAddAttachment.Enabled = true;
                this.lbDeleteAttachment.Enabled = true;
            }
            else if (annotation != null)
            {
                this.btDeleteAnnotation.Enabled = true;
                this.btAddAnnotation.Enabled = true;

                btPreviousAnnotation.Enabled = _AnnotationLayer.FeatureCollection.Features.Count > 1;
                btNextAnnotation.Enabled = _AnnotationLayer.FeatureCollection.Features.Count > 1;

                this.btEditAnnotation.Enabled = true;
            }
            else
            {
                this.btAddAnnotation.Enabled = true;

                this._controlonchange = true;
                return;
            }

            // While editing, the fields show the edit feature rather than the selected one.
            if (editAnnotation != null)
                annotation = editAnnotation;

            if (annotation == null)
                return;

            this.txtTitel.Text = annotation.Title;
            this.txtDescription.Text = annotation.Text;

            //show icon
            for (var i = 0; i < this.icbIcons.Items.Count; i++)
            {
                var item = this.icbIcons.Items[i] as ImageComboBoxItem;

                if (item.Text == annotation.Icon + ".png")
                {
                    this.icbIcons.SelectedItem = item;
                    break;
                }
            }

            // A fresh image list is built on each refresh, and each item's ImageIndex follows its
            // order in it.
            this.lvAttachments.SmallImageList = new ImageList();

            var index = 0;

            var extractor = new IconExtractor();

            this.lvAttachments.Enabled = true;
            foreach (var attachment in annotation.Attachments)
            {
                Path.GetExtension(attachment);

                var item = new ListViewItem();
                item.Text = attachment;
                item.ToolTipText = attachment;
                item.ImageIndex = index++;

                var filename = Path.Combine(annotationlayer.Path, annotation.Directory);
                filename = Path.Combine(filename, attachment);

                // The icon comes from the file at the layer path, then the annotation directory,
                // then the attachment name.
                this.lvAttachments.SmallImageList.Images.Add(extractor.Extract(filename));

                this.lvAttachments.Items.Add(item);
            }

            if (this.lvAttachments != null && this.lvAttachments.Columns.Count > 0)
                this.lvAttachments.Columns[0].Width = -2;

            this._controlonchange = true;
        }

        private void icbIcons_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (this._controlonchange && this._EditAnnotation != null)
            {
                // Writes the file name without ".png" to the "icon" attribute, the reverse of the
                // match in UpdateAnnotationData. Replace strips every ".png" in the name.
                var icon = this.icbIcons.Text.Replace(".png", "");

                this._AnnotationLayer.EditFeature.Attributes["icon"] = icon;

                // Invalidate redraws the layer, so the change shows before it is saved.
                this._AnnotationLayer.Invalidate();
            }
        }

        private void btEditAnnotation_Click(object sender, EventArgs e)
        {
            // The control does not refresh here; the new state reaches it through the layer events
            // hooked in _layermanager_EditLayerEvent.
            this._AnnotationLayer.Edit(this._Feature);
        }

        private void btCancelEdit_Click(object sender, EventArgs e)
        {
            this._AnnotationLayer.CancelEditFeature(this._AnnotationLayer.EditFeature);
        }

        private void btSaveEdit_Click(object sender, EventArgs e)
        {
            // The feature is saved first and the layer committed afterwards.
            this._AnnotationLayer.EditFeature.Save();
            this._AnnotationLayer.Commit();
        }

        private void AnnotationControl_DoubleClick(object sender, EventArgs e)
        {
            if (this.lvAttachments.SelectedItems.Count == 1)
            {
                // Unlike the list's double-click, this path uses the edit annotation's directory
                // and lets errors from Process.Start propagate.
                var filename = Path.Combine(this._AnnotationLayer.Path, this._EditAnnotation.Directory);
                filename = Path.Combine(filename, this.lvAttachments.SelectedItems[0].Text);
                Process.Start(filename);
            }
        }

        private void export_Click(object sender, EventArgs e)
        {
            var fbd = new FolderBrowserDialog();
            string selectedPath = null;

            if (fbd.ShowDialog() == DialogResult.OK)
            {
                selectedPath = fbd.SelectedPath;
            }

            // A cancelled dialog exports nothing.
            if (selectedPath == null)
                return;
            // Exports every annotation of the layer into the chosen folder, with the layer path as
            // the third argument.
            AnnotationExportHelper.SortByType(_AnnotationLayer.Annotations, selectedPath, _AnnotationLayer.Path);
        }

        private void txtTitel_TextChanged(object sender, EventArgs e)
        {
            // Only user edits made while an annotation is in edit reach the "title" attribute;
            // refreshes are held off by _controlonchange.
            if (this._controlonchange && this._EditAnnotation != null)
            {
                this._AnnotationLayer.EditFeature.Attributes["title"] = this.txtTitel.Text;
                this._AnnotationLayer.Invalidate();
            }
        }

        private void txtDescription_TextChanged(object sender, EventArgs e)
        {
            if (this._controlonchange && this._EditAnnotation != null)
            {
                // Same rule as the title, written to the "text" attribute.
                this._AnnotationLayer.EditFeature.Attributes["text"] = this.txtDescription.Text;
                this._AnnotationLayer.Invalidate();
            }
        }

        private void exportToExcelToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Only the titles are handed to the mediator for the export.
            var titels = _AnnotationLayer.Annotations.Select(x => x.Title);

            _mediator.ExportEntities(titels);
        }
    }
}
