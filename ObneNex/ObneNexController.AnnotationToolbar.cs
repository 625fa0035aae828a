/*
 * Builds and runs the annotation toolbar of the controller, and holds the slider handlers that
 * adjust the camera configuration. InitializeInmeterToolbarComponent hooks the transformation,
 * tool and layer events, creates the ToolStrip and its buttons, and picks the drawing buttons by
 * license. It then hands the strip to ToolBarsManager and syncs the button states once. Drawing
 * buttons share one click handler that turns the button's tool on or off in ToolsManager, and
 * OnActiveToolChanged sets the checked marks to match. Layer, selection and transformation changes
 * switch the edit buttons on and off through toggle helpers that post themselves to the UI thread
 * when called from another thread.
 */
using BaseApplication;
using Core.Controllers.AlsaLia;
using Core.Displays.Interfaces;
using Core.Displays.PlayerCtrl;
using Core.Layers;
using Core.Layers.Interfaces;
using Core.Layers.Types;
using Core.Utils.Annotation;
using Core.Utils.FDO.EasyBuilder;
using Core.Utils.Gis;
using Core.Utils.ZenneVik;
using Core.Utils.Types;
using Core.Utils.UserControls;
using Core.Utils.ViewDirectionControl;
using Core.Views.Interfaces;
using Core.Views.OpenGL;
using Core.Views.OpenGL.LayerRenderers;
using Core.Visualizers;
using Core.Visualizers.Interfaces;
using Core.Visualizers.NClickMeasurement;
using ObneNex.Interfaces;
using ObneNex.Properties;
using Microsoft.VisualBasic.FileIO;
using Ninject;
using Ninject.Planning.Bindings;
using OpenTK;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml.Serialization;
using WorkFlow.Interfaces;
using WorkFlow.Operators.Interfaces;
using WorkFlow.Utils.WorkFlowModifier;
using MessageBox = System.Windows.Forms.MessageBox;

namespace ObneNex
{
    public partial class ObneNexController : AlsaLia, IObneNexController
    {
        #region Button events

        /// <summary>
        /// Exports only the first AnnotationLayer found among the layers that
        /// LayerManager.CopyLayers returns. If there is none, the click does nothing.
        /// </summary>
        private void tsbExport_Click(object sender, EventArgs e)
        {
            AnnotationLayer annotationLayer = base.LayerManager.CopyLayers()
            .OfType<AnnotationLayer>()
            .FirstOrDefault();

            if (annotationLayer != null)
            {
                // Select is deferred, so the titles are read from the layer's Annotations only
                // when ExportEntities enumerates the sequence.
                _mediator.ExportEntities(annotationLayer.Annotations.Select(x => x.Title));
            }
        }

        /// <summary>
        /// These button handlers pass straight through to controller methods with no checks.
        /// Whether a click can happen depends only on the Enabled state set by the toggle methods
        /// below.
        /// </summary>
        private void tsbRestoreGeometry_Click(object sender, EventArgs e)
        {
            RestoreSelectedFeatures();
        }

        private void tsbUndoDeleteButton_Click(object sender, EventArgs e)
        {
            TryUndoDelete();
        }

        private void tsbMultipleEditSession_Click(object sender, EventArgs e)
        {
            MultipleFeatureEditing();
        }

        private void tsbDeleteGeometry_Click(object sender, EventArgs e)
        {
            DeleteSelectedFeatures();
        }

        private void tsbCloneGeometry_Click(object sender, EventArgs e)
        {
            CloneSelectedFeatures();
        }

        private void tsbShowCurrentSelection_Click(object sender, EventArgs e)
        {
            ManageCurrentFeatureSelection();
        }
        #endregion

        #region Event handlings
        /// <summary>
        /// Recomputes which edit buttons apply to the new selection. For example, three features
        /// from layers A, A and B give n_file_layers = 2. Multiple editing is then off, and with
        /// none in a trash layer, delete and clone follow the open-file check.
        /// </summary>
        private void OnSelectionManagerSelectedFeaturesChangedInmeter(object sender,
            SelectedFeaturesChangedEventArgs e)
        {
            // Counts distinct containing layers. An empty selection gives 0, which turns multiple
            // editing off just as two or more layers do.
            int n_file_layers = e.SelectedFeatures.Select(x => x.ContainingLayer).Distinct().Count();
            // Features whose layer is an ITrashProviderLayer count as deleted. Comparing this
            // count with the selection size tells apart none, all and a mix.
            int trashed_features = e.SelectedFeatures.Count(x => x.ContainingLayer is ITrashProviderLayer);
   
            // Multiple editing is offered only when every selected feature shares exactly one
            // layer.
            TogglMultipleEditSessionToolbarButtons(n_file_layers == 1);

            
            // Nothing is trashed, so delete and clone need an open file and at least one feature.
            // An empty selection lands here and turns them off.
            if (trashed_features == 0) {
                ToggleSelectedGeometryToolbarButtons(!String.IsNullOrEmpty(this.CurrentFile) && e.SelectedFeatures.Count > 0);
                ToggleRestoreGeometryToolbarButtons(false);

            } else if(trashed_features == e.SelectedFeatures.Count)
            {
                var trashed_count = e.SelectedFeatures.Count(x => x.ContainingLayer is ITrashProviderLayer);
                // Every selected feature is in the trash, so only restore makes sense. Delete and
                // clone are turned off.
                ToggleSelectedGeometryToolbarButtons(false);
                ToggleRestoreGeometryToolbarButtons(true);
                
            }
            else
            {
                // A selection that mixes trashed and live features turns off both delete/clone and
                // restore.
                ToggleSelectedGeometryToolbarButtons(false);
                ToggleRestoreGeometryToolbarButtons(false);
            }

        }

        /// <summary>
        /// When called off the UI thread, this posts itself to _mainform with BeginInvoke and
        /// returns at once. The posted call runs on the UI thread, where InvokeRequired is false,
        /// and sets the property. The caller therefore returns before the button changes. The three
        /// toggle methods below use the same pattern.
        /// </summary>
        private void ToggleTryUndoFeature(bool enabled)
        {
            if (_mainform.InvokeRequired)
            {
                _mainform.BeginInvoke((Action)(() => { ToggleTryUndoFeature(enabled); }));
                return;
            }

            tsbUndoDeleteButton.Enabled = enabled;
        }

        private void ToggleRestoreGeometryToolbarButtons(bool enabled)
        {
            if (_mainform.InvokeRequired)
            {
                _mainform.BeginInvoke((Action)(() => { ToggleRestoreGeometryToolbarButtons(enabled); }));
                return;
            }
            tsbRestoreGeometry.Enabled = enabled;
        }

        private void TogglMultipleEditSessionToolbarButtons(bool enabled)
        {
            if (_mainform.InvokeRequired)
            {
                _mainform.BeginInvoke((Action)(() => { TogglMultipleEditSessionToolbarButtons(enabled); }));
                return;
            }
            tsbMultipleEditSession.Enabled = enabled;
        }

        private void ToggleSelectedGeometryToolbarButtons(bool enabled)
        {
            if (_mainform.InvokeRequired)
            {
                _mainform.BeginInvoke((Action)(() => { ToggleSelectedGeometryToolbarButtons(enabled); }));
                return; // delegate will be invoked later
            }

            // Delete and clone share one flag and are always switched together.
            tsbDeleteGeometry.Enabled = enabled;
            tsbCloneGeometry.Enabled = enabled;
        }
        #endregion

        #region Controlpanel
        #region Initialization
        /// <summary>
        /// The event subscriptions come first. The controls are then created, configured inside a
        /// SuspendLayout/ResumeLayout pair, and placed in the container. Last, the enabled and
        /// checked states are computed once, because no layer or tool event has fired yet at this
        /// point.
        /// </summary>
        private void InitializeInmeterToolbarComponent()
        {
            this.ScreenToWorldTransformationManager.CurrentTransformationChanged +=
                OnTransformationManagerCurrentTransformationChanged;

            this.ToolsManager.ActiveToolChanged += OnActiveToolChanged;

            // The button images are embedded resources of this assembly. If a resource name does
            // not match exactly, GetManifestResourceStream returns null and Image.FromStream
            // throws.
            Assembly assembly = Assembly.GetExecutingAssembly();

            ILayerManager layerManager = _mediator.LayerManager;
            layerManager.LayerSelected += LayerManager_LayerSelected;

            components = new System.ComponentModel.Container();

            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.tsbAddPoint = new System.Windows.Forms.ToolStripButton();
            this.tsbAddLine = new System.Windows.Forms.ToolStripButton();
           
            this.tsbAddLineOptions = new System.Windows.Forms.ToolStripDropDownButton();

            this.tsbAddMultiline = new System.Windows.Forms.ToolStripButton();
            this.tsbAddRectangle = new System.Windows.Forms.ToolStripButton();
            this.tsbAddArc = new System.Windows.Forms.ToolStripButton();
            this.tsbAddGrid = new Core.Utils.UserControls.CheckableToolStripDropDownButton();
            this.tsbAddPolygon = new System.Windows.Forms.ToolStripButton();

            this.tsbAddPolygonOptions = new System.Windows.Forms.ToolStripDropDownButton();
            this.tsbAddHeightLine = new System.Windows.Forms.ToolStripButton();

            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.tsbDeleteGeometry = new System.Windows.Forms.ToolStripButton();
            this.tsbCloneGeometry = new System.Windows.Forms.ToolStripButton();
            this.tsbMultipleEditSession = new System.Windows.Forms.ToolStripButton();
            this.tsbRestoreGeometry = new System.Windows.Forms.ToolStripButton();
            this.tsbShowCurrentSelection = new System.Windows.Forms.ToolStripButton();
            this.tsbUndoDeleteButton = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.tsbExport = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.tsbSettings = new System.Windows.Forms.ToolStripDropDownButton();
            this.toolStripContainer1 = new System.Windows.Forms.ToolStripContainer();
            
            // Layout is suspended while items are added and sized, and resumed once near the end
            // of the method.
            this.toolStrip1.SuspendLayout();
            this.toolStripContainer1.SuspendLayout();

            ////
            // toolStrip1
            ////
            this.toolStrip1.ImageScalingSize = new System.Drawing.Size(32, 32);

            // With no license object, or one that has the checked module, the first set of drawing
            // buttons is shown. Any other license gets the second set.
            if (base.License == null || base.License.HasModule("Telviren.MoviePlayer.LayerManager"))
            {
                // This set includes the arc button and leaves out both option drop-downs.
                this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
                this.tsbAddPoint,
                this.tsbAddLine,
               
                this.tsbAddMultiline,
                this.tsbAddPolygon,
                this.tsbAddArc,
                this.tsbAddRectangle,
                this.tsbAddGrid,
                });
            }
            else
            {
                // This set adds the line and polygon option drop-downs in place of the arc button.
                // Those drop-downs get no image and zero size further down.
                this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
                this.tsbAddPoint,
                this.tsbAddLine,
                this.tsbAddLineOptions,
               
                this.tsbAddMultiline,
                this.tsbAddPolygon,
                this.tsbAddPolygonOptions,
                this.tsbAddRectangle,
                this.tsbAddGrid,
                });
            }


            // These trailing items are added under either license branch. They put the height-line
            // button after the drawing buttons, followed by the edit and export groups.
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
                this.tsbAddHeightLine,

                this.toolStripSeparator2,
                this.tsbMultipleEditSession,
                this.tsbDeleteGeometry,
                this.tsbRestoreGeometry,
                this.tsbUndoDeleteButton,
                this.tsbCloneGeometry,
                this.tsbShowCurrentSelection,
                this.toolStripSeparator3,
                this.tsbExport,
                this.toolStripSeparator4});
            this.toolStrip1.Name = "toolStrip1";
            
            this.toolStrip1.Size = new System.Drawing.Size(500, 39);
            this.toolStrip1.TabIndex = 0;
            this.toolStrip1.Text = "Annotations";
            // CustomToolStripRenderer draws the strip instead of the default WinForms renderer.
            this.toolStrip1.Renderer = new CustomToolStripRenderer();
            ////
            // toolStripSeparator1
            ////
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(6, 39);
            ////
            // tsbAddPoint
            ////
            this.tsbAddPoint.CheckOnClick = true;
            this.tsbAddPoint.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbAddPoint.Image = System.Drawing.Image.FromStream(assembly.GetManifestResourceStream("ObneNex.Resources.centroid.png"));
            // Magenta pixels in the image are drawn as transparent. Every button below sets the
            // same key color.
            this.tsbAddPoint.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbAddPoint.Name = "tsbAddPoint";
            this.tsbAddPoint.Size = new System.Drawing.Size(36, 36);
            this.tsbAddPoint.Text = "Add point";
            this.tsbAddPoint.Tag = "Draw point";
            // All drawing buttons share this handler. Because CheckOnClick is set, WinForms flips
            // Checked before raising Click, so the handler sees the new state.
            this.tsbAddPoint.Click += new System.EventHandler(this.tsbAddGeometry_Click);
            ////
            // tsbAddLine
            ////
            this.tsbAddLine.CheckOnClick = true;
            this.tsbAddLine.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbAddLine.Image = System.Drawing.Image.FromStream(assembly.GetManifestResourceStream("ObneNex.Resources.draw_line.png"));
            this.tsbAddLine.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbAddLine.Name = "tsbAddLine";
            this.tsbAddLine.Size = new System.Drawing.Size(36, 36);
            this.tsbAddLine.Text = "Add line";
            this.tsbAddLine.Click += new System.EventHandler(this.tsbAddGeometry_Click);
            this.tsbAddLine.Tag = "Draw line";
            ////
            // tsbAddMultiline
            ////
            this.tsbAddMultiline.CheckOnClick = true;
            this.tsbAddMultiline.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbAddMultiline.Image = System.Drawing.Image.FromStream(assembly.GetManifestResourceStream("ObneNex.Resources.draw_vertex.png"));
            this.tsbAddMultiline.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbAddMultiline.Name = "tsbAddMultiline";
            this.tsbAddMultiline.Size = new System.Drawing.Size(36, 36);
            this.tsbAddMultiline.Text = "Add multiline";
            this.tsbAddMultiline.Click += new System.EventHandler(this.tsbAddGeometry_Click);
            this.tsbAddMultiline.Tag = "Draw multiline";
            ////
            // tsbAddPolygon
            ////
            this.tsbAddPolygon.CheckOnClick = true;
            this.tsbAddPolygon.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbAddPolygon.Image = System.Drawing.Image.FromStream(assembly.GetManifestResourceStream("ObneNex.Resources.draw_polygon.png"));
            this.tsbAddPolygon.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbAddPolygon.Name = "tsbAddPolygon";
            this.tsbAddPolygon.Size = new System.Drawing.Size(36, 36);
            this.tsbAddPolygon.Text = "Add polygon";
            this.tsbAddPolygon.Click += new System.EventHandler(this.tsbAddGeometry_Click);
            this.tsbAddPolygon.Tag = "Draw polygon";
            ////
            // tsbAddRectangle
            ////
            this.tsbAddRectangle.CheckOnClick = true;
            this.tsbAddRectangle.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbAddRectangle.Image = System.Drawing.Image.FromStream(assembly.GetManifestResourceStream("ObneNex.Resources.draw_square.png"));
            this.tsbAddRectangle.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbAddRectangle.Name = "tsbAddRectangle";
            this.tsbAddRectangle.Size = new System.Drawing.Size(36, 36);
            this.tsbAddRectangle.Text = "Add rectangle";
            this.tsbAddRectangle.Click += new System.EventHandler(this.tsbAddGeometry_Click);
            this.tsbAddRectangle.Tag = "Draw rectangle";
            ////
            // tsbAddGrid
            ////
            this.tsbAddGrid.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbAddGrid.Image = System.Drawing.Image.FromStream(assembly.GetManifestResourceStream("ObneNex.Resources.draw_grid.png"));
            this.tsbAddGrid.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbAddGrid.Name = "tsbAddGrid";
            this.tsbAddGrid.Size = new System.Drawing.Size(36, 36);
            this.tsbAddGrid.Text = "Add grid";
            this.tsbAddGrid.Click += new System.EventHandler(this.tsbAddGeometry_Click);
            this.tsbAddGrid.Tag = "Draw grid";
            
            // The grid button gets its own drop-down, which holds a labeled slider for the grid
            // size.
            this.tsbAddGrid.DropDown = new ToolStripDropDown();
            // The slider ranges from 0.2 to 3.0. It starts at the GridSize currently stored in the
            // options.
            this.tsbAddGridTrackBar = new Core.Utils.UserControls.LabeledTrackBarControl
            {
                MinimumSize = new System.Drawing.Size(366, 39),
                Minimum = 0.2,
                Maximum = 3.0,
                Value = _inmeterOptionsProvider.InMeterOptions.GridSize
            };
            // ToolStripControlHost lets an ordinary control sit inside a drop-down menu.
            this.tsbAddGrid.DropDown.Items.Add(new ToolStripControlHost(this.tsbAddGridTrackBar));
            // Every slider change is written back to InMeterOptions.GridSize by
            // OnAddGridTrackBarValueChanged.
            this.tsbAddGridTrackBar.TrackBar.ValueChanged += new System.EventHandler(this.OnAddGridTrackBarValueChanged);
            ////
            // tsbAddArc
            ////
            this.tsbAddArc.CheckOnClick = true;
            this.tsbAddArc.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbAddArc.Image = System.Drawing.Image.FromStream(assembly.GetManifestResourceStream("ObneNex.Resources.draw_ellipse.png"));
            this.tsbAddArc.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbAddArc.Name = "tsbAddArc";
            this.tsbAddArc.Size = new System.Drawing.Size(36, 36);
            this.tsbAddArc.Text = "Add arc / circle";
            this.tsbAddArc.Click += new System.EventHandler(this.tsbAddGeometry_Click);
            this.tsbAddArc.Tag = "Draw arc";

            this.tsbAddHeightLine.CheckOnClick = true;
            this.tsbAddHeightLine.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            // The resource name contains a space and parentheses, and it must match the embedded
            // name character for character.
            this.tsbAddHeightLine.Image = System.Drawing.Image.FromStream(assembly.GetManifestResourceStream("ObneNex.Resources.draw_line (2).png"));
            this.tsbAddHeightLine.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbAddHeightLine.Name = "tsbAddHeightLine";
            this.tsbAddHeightLine.Size = new System.Drawing.Size(36, 36);
            this.tsbAddHeightLine.Text = "Add height line";
            this.tsbAddHeightLine.Click += new System.EventHandler(this.tsbAddGeometry_Click);
            this.tsbAddHeightLine.Tag = "Draw height line";
            ////
            // toolStripSeparator2
            ////
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(6, 39);
            ////
            // tsbDeleteGeometry
            ////
            this.tsbDeleteGeometry.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbDeleteGeometry.Image = System.Drawing.Image.FromStream(assembly.GetManifestResourceStream("ObneNex.Resources.shape_square_delete.png"));
            this.tsbDeleteGeometry.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbDeleteGeometry.Name = "tsbDeleteGeometry";
            this.tsbDeleteGeometry.Size = new System.Drawing.Size(36, 36);
            this.tsbDeleteGeometry.Text = "Delete geometry";
            ////
            // tsbCloneGeometry
            ////
            this.tsbCloneGeometry.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbCloneGeometry.Image = System.Drawing.Image.FromStream(assembly.GetManifestResourceStream("ObneNex.Resources.page_copy.png"));
            this.tsbCloneGeometry.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbCloneGeometry.Name = "tsbDeleteGeometry";
            this.tsbCloneGeometry.Size = new System.Drawing.Size(36, 36);
            this.tsbCloneGeometry.Text = "Clone feature";
            ////
            // tsbMultipleEditSession
            ////
            this.tsbMultipleEditSession.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbMultipleEditSession.Image = System.Drawing.Image.FromStream(assembly.GetManifestResourceStream("ObneNex.Resources.application_form_edit.png"));
            this.tsbMultipleEditSession.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbMultipleEditSession.Name = "tsbMultipleEditSession";
            this.tsbMultipleEditSession.Size = new System.Drawing.Size(36, 36);
            this.tsbMultipleEditSession.Text = "Edit multible features from the same layer/entity";
            ////
            // tsbRestoreGeometry
            ////
            this.tsbRestoreGeometry.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbRestoreGeometry.Image = System.Drawing.Image.FromStream(assembly.GetManifestResourceStream("ObneNex.Resources.shape_square_go.png"));
            this.tsbRestoreGeometry.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbRestoreGeometry.Name = "tsbRestoreGeometry";
            this.tsbRestoreGeometry.Size = new System.Drawing.Size(36, 36);
            this.tsbRestoreGeometry.Text = "Restore feature";
            ////
            // tsbShowCurrentSelection
            ////
            this.tsbShowCurrentSelection.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbShowCurrentSelection.Image = System.Drawing.Image.FromStream(assembly.GetManifestResourceStream("ObneNex.Resources.select_by_color.png"));
            this.tsbShowCurrentSelection.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbShowCurrentSelection.Name = "tsbShowCurrentSelection";
            this.tsbShowCurrentSelection.Size = new System.Drawing.Size(36, 36);
            this.tsbShowCurrentSelection.Text = "Show feature selection (F6)";
            ////
            // tsbUndoDeleteButton
            ////
            this.tsbUndoDeleteButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbUndoDeleteButton.Image = System.Drawing.Image.FromStream(assembly.GetManifestResourceStream("ObneNex.Resources.update.png"));
            this.tsbUndoDeleteButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbUndoDeleteButton.Name = "tsbUndoDeleteButton";
            this.tsbUndoDeleteButton.Size = new System.Drawing.Size(36, 36);
            this.tsbUndoDeleteButton.Text = "Try Undo Delete";
            ////
            // toolStripSeparator3
            ////
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(6, 39);
            ////
            // tsbExport
            ////
            this.tsbExport.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbExport.Image = System.Drawing.Image.FromStream(assembly.GetManifestResourceStream("ObneNex.Resources.page_go.png"));
            this.tsbExport.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbExport.Name = "tsbExport";
            this.tsbExport.Size = new System.Drawing.Size(36, 36);
            this.tsbExport.Text = "Export";
            ////
            // toolStripSeparator4
            ////
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            this.toolStripSeparator4.Size = new System.Drawing.Size(6, 39);
            ////
            // tsbSettings
            ////
            this.tsbSettings.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbSettings.Image = System.Drawing.Image.FromStream(assembly.GetManifestResourceStream("ObneNex.Resources.cog.png"));
            this.tsbSettings.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbSettings.Name = "tsbSettings";
            this.tsbSettings.Size = new System.Drawing.Size(45, 36);
            this.tsbSettings.Text = "Settings";

            this.tsbAddLineOptions.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            // The line and polygon option drop-downs have no image and zero size. They appear only
            // in the second license branch.
            this.tsbAddLineOptions.Image = null;
            this.tsbAddLineOptions.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbAddLineOptions.Name = "tsbAddLineOptions";
            this.tsbAddLineOptions.Size = new System.Drawing.Size(0, 0);
            this.tsbAddLineOptions.Text = "Line Settings";
            
            this.tsbAddPolygonOptions.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbAddPolygonOptions.Image = null;
            this.tsbAddPolygonOptions.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbAddPolygonOptions.Name = "tsbAddPolygonOptions";
            this.tsbAddPolygonOptions.Size = new System.Drawing.Size(0, 0);
            this.tsbAddPolygonOptions.Text = "Polygon Settings";
            
            ////
            // toolStripContainer1
            ////
            // 
            // toolStripContainer1.ContentPanel
            // 
            this.toolStripContainer1.ContentPanel.Size = new System.Drawing.Size(500, 198);
            // The container fills its parent. The annotation strip sits in its top panel.
            this.toolStripContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.toolStripContainer1.Location = new System.Drawing.Point(0, 39);
            this.toolStripContainer1.Name = "toolStripContainer1";
            this.toolStripContainer1.Size = new System.Drawing.Size(500, 223);
            this.toolStripContainer1.TabIndex = 1;
            this.toolStripContainer1.Text = "toolStripContainer1";
            // 
            // toolStripContainer1.TopToolStripPanel
            // 
            this.toolStripContainer1.TopToolStripPanel.Controls.Add(this.toolStrip1);

            // Publishes the strip through ToolBarsManager.AnnotationsToolBar. The same control
            // instance is also placed in the container's top panel just above.
            ToolBarsManager.AnnotationsToolBar = toolStrip1;


            // ResumeLayout(false) resumes layout without running it. PerformLayout then forces one
            // pass with all items in place.
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.toolStripContainer1.ResumeLayout(false);
            this.toolStripContainer1.PerformLayout();

            // Update visible tool states
            this.UpdateToolStripEnabledState();
            // Marks the button of the tool already active, if any, since ActiveToolChanged has not
            // fired for this new strip.
            this.UpdateToolButtonCheckedStates();
        }
        #endregion
        #region EventHandling
        /// <summary>
        /// Runs whenever ToolsManager reports a new active tool, including changes made by
        /// tsbAddGeometry_Click.
        /// </summary>
        private void OnActiveToolChanged(object sender, EventArgs e)
        {
            UpdateToolButtonCheckedStates();
        }

        /// <summary>
        /// Marshals through toolStrip1 rather than _mainform, then walks every item. Items that map
        /// to a tool are checked only if that tool is the active one. For example, with the line
        /// tool active, the line button is checked and every other tool button is unchecked. Items
        /// that map to no tool are left untouched.
        /// </summary>
        private void UpdateToolButtonCheckedStates()
        {
            if (toolStrip1.InvokeRequired)
            {
                toolStrip1.BeginInvoke((Action)(UpdateToolButtonCheckedStates));
            }
            else
            {
                // ToolStripItemCollection is a non-generic collection, so OfType gives a typed
                // sequence to loop over.
                foreach (ToolStripItem item in toolStrip1.Items.OfType<ToolStripItem>())
                {
                    ITool itemTool = GetToolFromButton(item);
                    if (itemTool != null)
                    {
                        // ITool is an interface type, so == here compares references: only the
                        // very same tool object counts as active.
                        this.SetToolStripItemChecked(item, this.ToolsManager.ActiveTool == itemTool);
                    }
                }
            }
        }

        /// <summary>
        /// Only a DefaultScreenToWorldTransformation enables the height-line, arc, grid and
        /// rectangle buttons. The point, line, multiline and polygon buttons are not changed here.
        /// </summary>
        private void OnTransformationManagerCurrentTransformationChanged(object sender, EventArgs e)
        {
            bool enabled = this.ScreenToWorldTransformationManager.CurrentTransformation is DefaultScreenToWorldTransformation;

            // This chained assignment gives all four buttons the same value.
            // UpdateToolStripEnabledState also sets Enabled on every item, so whichever of the two
            // runs last decides their state.
            this.tsbAddHeightLine.Enabled =
            this.tsbAddArc.Enabled =
            this.tsbAddGrid.Enabled =
            this.tsbAddRectangle.Enabled = enabled;
        }

        /// <summary>
        /// A new selected layer can change whether drawing is allowed, so all button states are
        /// recomputed.
        /// </summary>
        private void LayerManager_LayerSelected(ILayerManager layermanager, ILayer layer)
        {
            UpdateToolStripEnabledState();
        }

        /// <summary>
        /// A button is enabled only if the selected layer is an IEditLayer that accepts new
        /// features and the view renders the sphere, the one mode that draws the layers and turns a
        /// click into a direction. If the view does not support render modes, every item is
        /// disabled.
        /// </summary>
        private void UpdateToolStripEnabledState()
        {
            if (_mainform.InvokeRequired)
            {
                _mainform.BeginInvoke((MethodInvoker)(() => { UpdateToolStripEnabledState(); }));
                return; // delegate will be invoked later
            }

            // The layer is read from the mediator's LayerManager, the same one whose LayerSelected
            // event triggers this method.
            ILayer selectedLayer = _mediator.LayerManager.Selected;

            bool hasEditableSelectedLayer = selectedLayer != null && selectedLayer is IEditLayer && selectedLayer.AcceptsNewFeatures;

            bool canRenderSelection = false;
            ISupportRenderModes display;
            // If Display or its View is null, or the View lacks render modes, display stays null.
            // canRenderSelection then stays false and every item is disabled.
            if ((display = this.Display?.View as ISupportRenderModes) != null)
            {
                canRenderSelection = display.GetCurrentRenderMode() == RenderMode.SPHERIC;
            }

            bool makeEnabled = hasEditableSelectedLayer && canRenderSelection;

            // Update Tool buttons
            this.toolStrip1.Enabled = true;
            // Sets every item, separators and option drop-downs included, to the same value. This
            // overwrites the transformation-based state set in
            // OnTransformationManagerCurrentTransformationChanged.
            foreach (ToolStripItem item in this.toolStrip1.Items)
            {
                item.Enabled = makeEnabled;
            }

            // Update Selection buttons
            if (makeEnabled)
            {
                // Only when the strip is enabled are the selection buttons narrowed further.
                // Example: editable layer, spherical mode, open file and two live features
                // selected. Delete and clone are enabled, and restore is disabled because not all
                // features are trashed. Undo is enabled, since makeEnabled already implies
                // selectedLayer is an IEditLayer.
                this.ToggleSelectedGeometryToolbarButtons(!String.IsNullOrEmpty(
                                                              this.CurrentFile)
                                                          && _selectionManager.SelectedFeatures.Any());
                this.ToggleRestoreGeometryToolbarButtons(_selectionManager.SelectedFeatures.Any() && _selectionManager.SelectedFeatures.All(x => x.ContainingLayer is ITrashProviderLayer));
                this.ToggleTryUndoFeature(selectedLayer is IEditLayer);
            }
        }
        #endregion
        #endregion

        #region Sensordata loading
        /// <summary>
        /// Pushes the global camera parameters to a view that supports camera server configuration.
        /// The display is re-rendered in every case.
        /// </summary>
        private void ReloadCameraServerConfigurationGlobalParameters()
        {
            if (this.Display.View is ISupportCameraServerConfiguration)
            {
                ((ISupportCameraServerConfiguration)this.Display.View).ReloadCameraServerConfigurationGlobalParameters();
            }

            Display.View.RenderDisplay();
        }

        /// <summary>
        /// The sender must be a LabelledTrackBar, otherwise the as-cast yields null and reading
        /// Value throws. Nothing happens while no camera configuration is loaded.
        /// </summary>
        private void ltbCamHeight_ValueChanged(object sender, EventArgs e)
        {
            if (_cameraServerConfiguration != null)
            {
                var newCameraHeight = (sender as Core.Utils.UserControls.LabelledTrackBar).Value;
                _cameraServerConfiguration.CameraHeight = newCameraHeight;
                // The position provider is refreshed after the new height is stored, and only then
                // is the view rendered.
                UpdatePositionProvider();
                Display.View.RenderDisplay();
            }
        }

         /// <summary>
         /// Uses the same null guard on _cameraServerConfiguration. The offset itself goes to
         /// _storageClient rather than into the configuration.
         /// </summary>
         private void ltbTimeShift_ValueChanged(object sender, EventArgs e)
        {
            if (_cameraServerConfiguration != null)
            {
                var newTimeShift = (sender as Core.Utils.UserControls.LabelledTrackBar).Value;
                // If Value carries a fraction, the (int) conversion drops it toward zero. For
                // example, 2.7 becomes 2 and -2.7 becomes -2.
                _storageClient.SetGPSOffset((int) newTimeShift);
                // After the offset is set, the current frame is requested again and then rendered.
                _storageClient.GotoFrame(GotoFrameModes.CurrentFrame);
                Display.View.RenderDisplay();
            }
        }

        /// <summary>
        /// The yaw, pitch and roll sliders share one pattern. Each stores its value in the
        /// configuration, then pushes all global parameters to the view and re-renders.
        /// </summary>
        private void ltbYaw_ValueChanged(object sender, EventArgs e)
        {
            if (_cameraServerConfiguration != null)
            {
                _cameraServerConfiguration.GlobalYaw = (sender as Core.Utils.UserControls.LabelledTrackBar).Value;
                ReloadCameraServerConfigurationGlobalParameters();
            }
        }

        private void ltbPitch_ValueChanged(object sender, EventArgs e)
        {
            if (_cameraServerConfiguration != null)
            {
                _cameraServerConfiguration.GlobalPitch = (sender as Core.Utils.UserControls.LabelledTrackBar).Value;
                ReloadCameraServerConfigurationGlobalParameters();
            }
        }

        private void ltbRoll_ValueChanged(object sender, EventArgs e)
        {
            if (_cameraServerConfiguration != null)
            {
                _cameraServerConfiguration.GlobalRoll = (sender as Core.Utils.UserControls.LabelledTrackBar).Value;
                ReloadCameraServerConfigurationGlobalParameters();
            }
        }

     

        private void toolStripButton1_Click(object sender, EventArgs e)
        {
        }

        #endregion

        #region MovieToolsSection
        /// <summary>
        /// Returns a new array on every get, so callers cannot change the button set. It lists
        /// every drawing button, including arc and grid, but neither option drop-down, in an order
        /// that differs from the toolbar.
        /// </summary>
        public IEnumerable<ToolStripItem> GeometryAddButtons
        {
            get
            {
                return new ToolStripItem[]
                {
                    this.tsbAddLine,
                    this.tsbAddMultiline,
                    this.tsbAddPoint,
                    this.tsbAddPolygon,
                    this.tsbAddHeightLine,
                    this.tsbAddGrid,
                    this.tsbAddRectangle,
                    this.tsbAddArc,
                };
            }
        }

        private void OnAddGridTrackBarValueChanged(object sender, EventArgs e)
        {
            // Reads the wrapper control's Value, the same property that set the slider's starting
            // value from GridSize.
            _inmeterOptionsProvider.InMeterOptions.GridSize = tsbAddGridTrackBar.Value;
        }

        /// <summary>
        /// Example: clicking an unchecked line button flips it to checked, so its tool becomes
        /// ToolsManager.ActiveTool. A second click unchecks it and deactivates that tool. A button
        /// with no tool is forced back to unchecked so it does not stay pressed. Senders that are
        /// not ToolStripItems are ignored.
        /// </summary>
        private void tsbAddGeometry_Click(object sender, EventArgs e)
        {
            ToolStripItem toolStripItem = sender as ToolStripItem;

            if (toolStripItem != null)
            {
                ITool toolFromButton = GetToolFromButton(toolStripItem);
                if (toolFromButton != null)
                {
                    // Checked was already flipped by CheckOnClick before Click fired, so a checked
                    // state means the user just turned the tool on.
                    if (IsToolStripItemChecked(toolStripItem))
                    {
                        this.ToolsManager.ActiveTool = toolFromButton;
                    }
                    else
                    {
                        ToolsManager.Deactivate(toolFromButton);
                    }
                }
                else
                {
                    this.SetToolStripItemChecked(toolStripItem, false);
                }
            }
        }
        #endregion
    }
}
