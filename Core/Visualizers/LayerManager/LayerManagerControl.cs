/*
 * Shows the mediator's layers in a grid that is bound to data, and sends each cell edit to that
 * layer's renderers as visibility, range, colour, opacity, selection and icon options. A DataTable
 * keyed by layer name sits between the grid and the layers. FillLayerManager rebuilds the table
 * from the layer manager, or from a row that LayerManagerSettings.TryInsert supplies, then replays
 * every cell through UpdateByCell so the renderers match the table. UpdateByCell saves the table
 * after each change. Layer manager events are moved onto the UI thread before the grid is touched,
 * and Init must run after construction to subscribe to them and do the first fill.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Core.Layers.DataProviders;
using Core.Layers.DataProviders.Controls;
using Core.Layers.FeatureLabeling;
using Core.Layers.Interfaces;
using Core.Layers.Interfaces.IO;
using Core.Layers.IO.Export;
using Core.Layers.IO.Readers;
using Core.Layers.IO.Writers;
using Core.Layers.Styling;
using Core.Layers.Types.Exceptions;
using Core.Utils.Types;
using Core.Utils.UserControls;
using Core.Visualizers.Interfaces;
using ObneNex.Interfaces;
using log4net;
using NetTopologySuite.Features;

namespace Core.Visualizers.LayerManager {
    /// <summary>
    /// A grid of layers that doubles as the visualizer registered with the mediator. Toolbar
    /// buttons create, import, merge, delete and export layers, and the Options button column opens
    /// a menu of icon, labeling and colouring choices for one layer.
    /// </summary>
    public class LayerManagerControl : UserControl, IVisualizer, ILayerManagerControl {
        private static ILog log = LogManager.GetLogger(typeof(LayerManagerControl));

        /// <summary>
        /// Gives access to the layer manager, the renderer manager, the selection manager and the
        /// entity manager; every layer lookup and renderer change goes through it.
        /// </summary>
        private Core.Layers.Interfaces.IMediator _mediator;
        /// <summary>
        /// Raised with the chosen layer by the export button; this control does no export itself,
        /// and the button returns early when nothing is subscribed.
        /// </summary>
        public event LayerExportClickedDelegate LayerExportClicked;
        /// <summary>
        /// Raised by the trash toggle button; the show or hide work is left to the subscriber.
        /// </summary>
        public event ToggleTrashLayersDelegate ToggleTrashLayersClicked;

        public string VisualizerName
        {
            get { return "Layer Manager"; }
        }

        /// <summary>
        /// Runs when the layer manager drops a layer. It refills the grid and forgets the cached
        /// labeling menu for that layer's name, so a new layer that reuses the name gets a fresh
        /// menu.
        /// </summary>
        private void _layermanager_LayerRemoved(ILayerManager layermanager, Core.Layers.Interfaces.ILayer layer)
        {
            // The event may be raised on a worker thread; BeginInvoke queues this same handler on
            // the UI thread without blocking the caller, and the early return stops the grid from
            // being touched off-thread.
            if (InvokeRequired) {
                Core.Layers.Interfaces.LayerManagerLayerRemovedDelegate LayerRemoved_Delegate = _layermanager_LayerRemoved;
                BeginInvoke(LayerRemoved_Delegate, new object[] { layermanager, layer });
                return;
            }
            FillLayerManager(layermanager);
            _labelingMenusPerRow.Remove(layer.Name);
        }

        /// <summary>
        /// Refills the grid for a newly added layer, first moving onto the UI thread in the same
        /// way as the removal handler.
        /// </summary>
        private void _layermanager_LayerAdded(ILayerManager layermanager, Core.Layers.Interfaces.ILayer layer)
        {
            if (InvokeRequired) {
                BeginInvoke(new Core.Layers.Interfaces.LayerManagerLayerAddedDelegate(_layermanager_LayerAdded), new object[] { layermanager, layer });
                return;
            }
            FillLayerManager(layermanager);
        }

        /// <summary>
        /// Public entry point for other code to force a full rebuild of the grid from a given
        /// manager.
        /// </summary>
        public void Refresh(ILayerManager manager)
        {
            FillLayerManager(manager);
        }

        /// <summary>
        /// Builds extra Options menu entries for layers that implement IConfigurableLayer.
        /// </summary>
        private ConfigurableLayerContextMenuBuilder _contextMenuBuilder = new ConfigurableLayerContextMenuBuilder();

        /// <summary>
        /// Serialises all access to LayerRendererManager and to the DataTable. C# locks are
        /// re-entrant, so FillLayerManager can call GetVisibleRange, GetLayerColor and UpdateByCell
        /// while it already holds this lock.
        /// </summary>
        private Object _layerRendererManagerCallLock = new Object();
        /// <summary>
        /// Cleared by FillLayerManager while it replays every cell, so the bulk replay does not
        /// write the settings once per cell; it is set back to true afterwards.
        /// </summary>
        private Boolean _saveLayerChanges = true;

        /// <summary>
        /// Wires the control to the mediator and builds the DataTable schema that the designer
        /// columns bind to through their DataPropertyName values. It does not subscribe to layer
        /// manager events; Init does that.
        /// </summary>
        public LayerManagerControl(Core.Layers.Interfaces.IMediator mediator, IAutoFillMethodManager autoFillManager)
        {
            InitializeComponent();

            _mediator = mediator;
            _autoFillManager = autoFillManager;
            _mediator.LayerManagerControl = this;

            // Column names here must match the designer columns' DataPropertyName, for example
            // "visible" for the Visible column; a mismatch leaves that grid column unbound.
            _layerData.Columns.Add("name", typeof(String));
            _layerData.Columns.Add("visible", typeof(Boolean));
            _layerData.Columns.Add("visibleRange", typeof(decimal));
            _layerData.Columns.Add("color", typeof(System.Drawing.Color));
            _layerData.Columns.Add("fillColor", typeof(System.Drawing.Color));
            _layerData.Columns.Add("transparency", typeof(int));
            _layerData.Columns.Add("selectable", typeof(Boolean));
            // Stored as a byte because UpdateByCell casts it to byte to build the square click
            // box.
            _layerData.Columns.Add("selectionRange", typeof(Byte));
            // Holds the icon options for the Options column; it stays null when a layer has no
            // icon.
            _layerData.Columns.Add("drawingoptions", typeof(Dictionary<String, object>));
            _layerData.Columns.Add("overrideHeight", typeof(Boolean));
            _layerData.Columns.Add("edit", typeof(Boolean));

            // Keying on name lets Rows.Find(layer.Name) locate a row. Adding a second row with the
            // same name raises a constraint error, which FillLayerManager catches for that layer.
            _layerData.PrimaryKey = new System.Data.DataColumn[] { _layerData.Columns["name"] };

            dgLayers.DataSource = _layerData;
            dgLayers.AllowUserToAddRows = false;
            dgLayers.SelectionMode = DataGridViewSelectionMode.FullRowSelect;

            dgLayers.EditingControlShowing += dgLayers_EditingControlShowing;
            dgLayers.CurrentCellDirtyStateChanged += dgLayers_CurrentCellDirtyStateChanged;
            dgLayers.CellValueChanged += dgLayers_CellValueChanged;
            dgLayers.CellDoubleClick += dgLayers_CellDoubleClick;
            // An attached handler, even an empty one, stops the grid from showing its default
            // dialog when a cell value cannot be converted.
            dgLayers.DataError += dgLayers_DataError;
            dgLayers.CellClick += OnCellClick;

            // Limits of the numeric cells: visible range runs from 0 to 200 (GetVisibleRange falls
            // back to 50) and selection range from 5 to 30 pixels (new rows start at 5).
            visibleRange.Minimum = 0.0M;
            visibleRange.Maximum = 200.0M;
            selectionRange.Minimum = 5;
            selectionRange.Maximum = 30;
        }

        /// <summary>
        /// The grid reuses editing controls between cells, so the ValueChanged handler is removed
        /// before it is added again; this keeps one subscription and avoids applying each slider
        /// move several times.
        /// </summary>
        void dgLayers_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
        {
            TrackBar tb = e.Control as TrackBar;
            if (tb != null)
            {
                tb.ValueChanged -= ctl_ValueChanged;
                tb.ValueChanged += ctl_ValueChanged;
            }
        }
        /// <summary>
        /// Passes the slider's live value, so opacity changes on the map while the user drags
        /// instead of only after the edit is committed.
        /// </summary>
        void ctl_ValueChanged(object sender, EventArgs e)
        {
            if(sender is TrackBar)
                UpdateByCell(dgLayers.CurrentCell, ((TrackBar)sender).Value);
        }

		void dgLayers_DataError(object sender, DataGridViewDataErrorEventArgs e) {
		}

        /// <summary>
        /// Applies any committed cell value to the renderers; the value is read back from the cell,
        /// so null is passed.
        /// </summary>
        void dgLayers_CellValueChanged(object sender, DataGridViewCellEventArgs e)
		{
            UpdateByCell(dgLayers.Rows[e.RowIndex].Cells[e.ColumnIndex], null);
		}

        /// <summary>
        /// Overload for user edits: it invalidates the layer so the map redraws.
        /// </summary>
        void UpdateByCell(DataGridViewCell cell, object cellValue)
        {
            UpdateByCell(cell, cellValue, true);
        }

        /// <summary>
        /// Looks up the layer for the cell's row and switches on the grid column's Name, not the
        /// DataTable column name: "Visible" and "Selectable" are capitalised. Columns not listed,
        /// such as name and edit, change nothing. Any exception is printed and swallowed. The
        /// finally block still invalidates the layer (when asked) and saves the table, unless a
        /// bulk refill is running.
        /// </summary>
        void UpdateByCell(DataGridViewCell cell, object cellValue, bool invalidate) {
            lock (_layerRendererManagerCallLock) {
                Core.Layers.Interfaces.ILayer layer = null;
                try {
                    if (cell == null)
                        return;

                    // The row's layer is found by name; a row whose layer was removed in the
                    // meantime yields null and the method ends without changes.
                    layer = FindLayer(dgLayers.Rows[cell.RowIndex]);
                    if (layer == null)
                        return;

                    var col = dgLayers.Columns[cell.ColumnIndex];

                    // The renderer handle is disposable, so every renderer change is made inside
                    // this using block.
                    using (var layerRenderer = _mediator.LayerRendererManager.Get(layer)) {
                        var renderers = layerRenderer.Renderers.ToList();

                        switch (col.Name)
                        {
                            case "Visible":
                                renderers.ForEach(lr => lr.Visible = (bool)cell.Value);
                                break;

                            case "visibleRange":
                                renderers.ForEach(lr =>
                                {
                                    lr.Options["visible-range"] = (decimal)cell.Value;
                                    lr.UpdateRenderParameters();
                                });
                                break;

                            case "color":
                                renderers.ForEach(x => x.SetOption("layer-color", (Color)cell.Value));
                                break;

                            case "fillColor":
                                renderers.ForEach(x => x.SetOption("fill-color", (Color)cell.Value));
                                break;

                            case "transparency":
                                // A value from the dragged slider is written into the cell first,
                                // so the renderer change and the saved table both use it.
                                if (cellValue != null) cell.Value = (int)cellValue;
                                // The cell holds a whole percentage and the renderer takes a
                                // fraction: 100 becomes 1.0 and 40 becomes 0.4.
                                renderers.ForEach(lr => lr.SetOption("transparency-percentage", (int)cell.Value / 100.0));
                                break;
                            case "overrideHeight":
                                renderers.ForEach(lr => lr.SetOption("overrideHeight", (bool)cell.Value));
                                break;
                            case "Selectable":
                                renderers.ForEach(lr => lr.Interactive = (bool)cell.Value);
                                break;
                            case "selectionRange":
                                // Only renderers that implement IHasSelectionPixelBox get the
                                // square click box; a value of 12 gives a 12 by 12 pixel box.
                                // Errors here are dropped so the finally block still runs
                                // normally.
                                try {
                                    var dfs = renderers.OfType<IHasSelectionPixelBox>().ToList();
                                    dfs.ForEach(x => x.ClickBox(new Size((byte)cell.Value, (byte)cell.Value)));
                                } catch (Exception) { }
                                 
                                break;
                            case "Options":
                                // The Options button shows fixed text, so the icon settings are
                                // read from the bound row's drawingoptions dictionary rather than
                                // from the cell.
                                var foundRow = _layerData.Rows.Find(layer.Name);
                                var dict = foundRow["drawingoptions"] as Dictionary<string, object>;
                                if (dict != null && dict.ContainsKey("layer-icon") && dict.ContainsKey("layer-icon-scale"))
                                {
                                    renderers.ForEach(lr => lr.SetOption("layer-icon", dict["layer-icon"]));
                                    // The scale is stored as a string (see the icon click
                                    // handler), so it is parsed back to a double here.
                                    renderers.ForEach(lr => lr.SetOption("layer-icon-scale", double.Parse((string)dict["layer-icon-scale"])));
                                }
                                break;
                        }
                    }

                } catch (Exception ex) {
                    // Errors are printed to the console only and are not shown to the user.
                    Console.WriteLine(ex);
                } finally {
                    if (layer != null) {
                        if (invalidate) {
                            layer.Invalidate();
                        }
                    }

                    // Every edit saves the whole table, so settings stay current even if the
                    // application closes unexpectedly.
                    if (_saveLayerChanges)
                    {
                        _layermanagerSettings.Save(_layerData);
                    }
                }
            }
        }

        /// <summary>
        /// Maps a grid row to its layer through the bound DataRowView's name column. It returns
        /// null for an unbound row or an unknown name.
        /// </summary>
        private ILayer FindLayer(DataGridViewRow row)
        {
            var drv = row.DataBoundItem as System.Data.DataRowView;
            if (drv == null)
                return null;

            var name = drv.Row["name"] as string;
            return _mediator.LayerManager.LayerByName(name);
        }

        /// <summary>
        /// Numeric and slider cells apply their value while still in edit. Checkbox and colour
        /// cells call EndEdit, which commits the value at once so CellValueChanged fires without
        /// the user leaving the cell.
        /// </summary>
        private void dgLayers_CurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
			var dg = sender as DataGridView;
			
			if (dg.CurrentCell is DataGridViewNumericUpDownCell)
			{
                UpdateByCell(dg.CurrentCell, null);
			}
            else if (dg.CurrentCell is TrackBarCell)
            {
                UpdateByCell(dg.CurrentCell, null);
            }
            else if (dg.CurrentCell is DataGridViewCheckBoxCell)
			{
				dgLayers.EndEdit();
			}
			else if (dg.CurrentCell is ColorSelectionCell)
			{
				dgLayers.EndEdit();
			}
		}
		
        /// <summary>
        /// Must be called once after construction: it hooks the added, removed and selected events
        /// of the layer manager and does the first fill.
        /// </summary>
        public void Init() {
            _mediator.LayerManager.LayerAddedEvent += _layermanager_LayerAdded;
            _mediator.LayerManager.LayerRemovedEvent += _layermanager_LayerRemoved;
            _mediator.LayerManager.LayerSelected += LayerManager_LayerSelected;
            FillLayerManager(_mediator.LayerManager);
        }

        /// <summary>
        /// Keeps the Edit checkbox in step with the layer manager's selection; this layer's row is
        /// ticked only if it is now the selected layer.
        /// </summary>
        void LayerManager_LayerSelected(ILayerManager layermanager, Core.Layers.Interfaces.ILayer layer)
        {
            if (InvokeRequired)
            {
                // The delegate type differs from the handler's event, but it has the same
                // parameters, so BeginInvoke can call this handler on the UI thread.
                BeginInvoke(new Core.Layers.Interfaces.LayerManagerLayerAddedDelegate(LayerManager_LayerSelected), new object[] { layermanager, layer });
                return;
            }
            if (layer != null)
            {
                var row = FindRow(layer);
                if (row != null)
                    row.Cells["editColumn"].Value = (layermanager.Selected == layer);
            }
        }

        /// <summary>
        /// Linear search over grid rows by layer name; it returns null when the layer has no row,
        /// for example a hidden layer.
        /// </summary>
        private DataGridViewRow FindRow(Core.Layers.Interfaces.ILayer layer)
        {
            foreach (DataGridViewRow row in dgLayers.Rows)
            {
                var drv = row.DataBoundItem as System.Data.DataRowView;
                if ((string)drv["name"] == layer.Name)
                    return row;
            }

            return null;
        }

        private void ShowTrashLayer(ILayerManager layerManager, bool show)
		{
			lock (_layerRendererManagerCallLock) {
                layerManager.CopyLayers();
            }
		}

        /// <summary>
        /// Saves the DataTable and supplies saved rows back by layer name, so a layer's styling
        /// survives a refill or a restart.
        /// </summary>
        LayerManagerSettings _layermanagerSettings = new LayerManagerSettings();

        private DataTable _layerData = new DataTable();
        /// <summary>
        /// Cache of labeling submenus keyed by layer name. Entries are added when a menu is built
        /// and removed when the layer is removed.
        /// </summary>
        private Dictionary<string, ToolStripMenuItem> _labelingMenusPerRow = new Dictionary<string, ToolStripMenuItem>();

        /// <summary>
        /// Rebuilds the table under the renderer lock: clear, take a copy of the layer list, add
        /// one row per layer that is not hidden, then replay every cell to the renderers. A failure
        /// on one layer is printed and that layer is skipped, and the others still get rows.
        /// </summary>
        private void FillLayerManager(ILayerManager layerManager)
        {
            lock (_layerRendererManagerCallLock)
            {
                _layerData.Clear();

                // Works on a copy, so layers added or removed on another thread during the loop do
                // not break the enumeration.
                var layers = layerManager.CopyLayers();

                foreach (var layer in layers.Where(x => !x.Hidden))
                {
                    try
                    {
                        using (var layerRenderer = _mediator.LayerRendererManager.Get(layer))
                        {
                            var renderers = layerRenderer.Renderers.ToList();

                            // A saved row for this name, if present, is used as is. Otherwise a
                            // fresh row is filled from the current renderer state and defaults.
                            var dr = _layermanagerSettings.TryInsert("name", layer.Name, _layerData);
                            if (dr == null)
                            {
                                dr = _layerData.NewRow();
                                dr["name"] = layer.Name;
                                // Visible when any renderer is visible, and selectable when any
                                // renderer is interactive.
                                dr["visible"] = renderers.Any(lr=>lr.Visible);
                                dr["visibleRange"] = GetVisibleRange(layer);

                                var layerColor = GetLayerColor(layer);
                                dr["selectionRange"] = 5;
                                dr["transparency"] = 100;
                                dr["color"] = GetLayerColor(layer);
                                dr["fillColor"] = GetLayerColor(layer);
                                dr["overrideHeight"] = GetOverrideHeight(layer);
                                // The chosen colour, which may come from the features, is written
                                // back to every renderer so the grid and the map start out the
                                // same.
                                renderers.ForEach(lr => lr.Options["layer-color"] = layerColor);

                                dr["selectable"] = renderers.Any(lr => lr.Interactive);

                                var iconUrl = renderers.FirstOrDefault(x => x.Options.ContainsKey("layer-icon"));
                                var iconScale = renderers.FirstOrDefault(x => x.Options.ContainsKey("layer-icon-scale"));
                                if (iconUrl != null && iconScale != null)
                                {
                                    // Icon options are copied in only when some renderer has an
                                    // icon and some renderer has a scale. The scale is read from
                                    // the renderer that has the icon.
                                    dr["drawingoptions"] = new Dictionary<string, object>();
                                    var dict = dr["drawingoptions"] as Dictionary<string, object>;
                                    dict[iconUrl.Options["layer-icon"] as string] = (double)iconUrl.Options["layer-icon-scale"];
                                }

                                _layerData.Rows.Add(dr);
                            }

                            // Set for both saved and fresh rows, because selection is not part of
                            // the saved settings.
                            dr["edit"] = (layer == layerManager.Selected);

                        }
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex);
                    }
                }

                _saveLayerChanges = false;
                // Pushes every cell value to the renderers without invalidating, so saved settings
                // such as opacity 40 are applied once after the rebuild.
                for (int i = 0; i != dgLayers.Rows.Count; i++)
                {
                    for (int j = 0; j != dgLayers.ColumnCount; j++)
                    {
                        UpdateByCell(dgLayers[j, i], null, false);
                    }
                }
                _saveLayerChanges = true;
            }
        }

       /// <summary>
       /// Returns the first renderer's visible-range option, or 50 when there is no renderer, no
       /// such option or any error.
       /// </summary>
       decimal GetVisibleRange(Core.Layers.Interfaces.ILayer layer)
        {
            lock (_layerRendererManagerCallLock) {
                try {
                    using (var layerRenderer = _mediator.LayerRendererManager.Get(layer)) {
                        var renderers = layerRenderer.Renderers.ToList();
                        if (renderers.Count > 0) {
                            var renderer = renderers.FirstOrDefault();
                            if (renderer != null && renderer.Options.ContainsKey("visible-range")) {
                                return (decimal)renderer.Options["visible-range"];
                            }
                        }
                    }
                } catch (Exception ex) {
                    Console.WriteLine(ex);
                }
            }
            return 50.0M;
        }
        /// <summary>
        /// Returns the first renderer's overrideHeight option, or false when it is absent or
        /// reading it fails.
        /// </summary>
        bool GetOverrideHeight(Core.Layers.Interfaces.ILayer layer)
        {
            lock (_layerRendererManagerCallLock) {
                try {
                    using (var layerRenderer = _mediator.LayerRendererManager.Get(layer)) {
                        var renderers = layerRenderer.Renderers.ToList();
                        if (renderers.Count > 0) {
                            var renderer = renderers.FirstOrDefault();
                            if (renderer != null && renderer.Options.ContainsKey("overrideHeight")) {
                                return (bool)renderer.Options["overrideHeight"];
                            }
                        }
                    }
                } catch (Exception ex) {
                    Console.WriteLine(ex);
                }
            }
            return false;
        }
        /// <summary>
        /// Chooses an outline colour. If the first feature has a COLOR attribute of type Color and
        /// all features share one value, that value wins. Otherwise the first renderer's
        /// layer-color option is used, and LightGreen when neither is present. Example: features
        /// that are all red give red; red and blue features fall through to the renderer option.
        /// </summary>
        Color GetLayerColor(Core.Layers.Interfaces.ILayer layer)
        {
            Color layerColor = Color.LightGreen;
            bool colorFromFeatures = false;
            lock (_layerRendererManagerCallLock) {
                try {
                    using (var layerRenderer = _mediator.LayerRendererManager.Get(layer)) {
                        var renderers = layerRenderer.Renderers.ToList();
                        if (renderers.Count > 0) {
                            var renderer = renderers.FirstOrDefault();

                            if (layer.FeatureCollection.Features.Count > 0 && layer.FeatureCollection.Features[0].Attributes != null)
                            {
                                var names = layer.FeatureCollection.Features[0].Attributes.GetNames();
                                // Only the first feature's attribute type is checked; the cast in
                                // the next line then assumes every feature's COLOR is a Color.
                                if (names.Contains("COLOR") && layer.FeatureCollection.Features[0].Attributes.GetType("COLOR") == typeof(Color))
                                {
                                    var colors = layer.FeatureCollection.Features.Select(f => (Color)f.Attributes["COLOR"]).Distinct().ToList();
                                    if (colors.Count == 1)
                                    {
                                        colorFromFeatures = true;
                                        layerColor = colors.First();
                                    }
                                }
                            }
                            if (!colorFromFeatures && renderer != null && renderer.Options.ContainsKey("layer-color"))
                            {
                                layerColor = (Color)renderer.Options["layer-color"];
                            }
                        }
                    }
                } catch (Exception ex) {
                    Console.WriteLine(ex);
                }
            }
            return layerColor;
        }
        public void Close()
        {

        }
               
        /// <summary>
        /// Delete is enabled when any cell is selected; export needs exactly one selected row,
        /// because it acts on a single layer.
        /// </summary>
        private void dgLayers_SelectionChanged(object sender, EventArgs e)
        {
            deleteLayerButton.Enabled = (dgLayers.SelectedCells.Count > 0);
            exportButton.Enabled = (dgLayers.SelectedRows.Count == 1);
        }

        /// <summary>
        /// Asks for confirmation, then removes the layer behind each selected row.
        /// </summary>
        private void tsDeleteLayer_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show("Are you sure you want to delete the selected layer(s)?", "", MessageBoxButtons.YesNo) == DialogResult.Yes)
            {
                foreach (DataGridViewRow row in dgLayers.SelectedRows)
                {
                    _mediator.LayerManager.Remove(FindLayer(row));
                }
            }
        }

        private void tsAddLayer_Click(object sender, EventArgs e)
        {
            ShowImportLayerDialog();
        }

        /// <summary>
        /// Copies features from the source described by the settings into an existing editable
        /// layer. The exporter runs in the background with progress shown by the mediator, and the
        /// handler is attached before Start so completion is not missed.
        /// </summary>
        private void Merge(Core.Layers.Interfaces.ILayerIOSettings settings, IEditLayer layer)
        {
            IFeatureWriter writer = WriterProvider.Get(layer);
			IFeatureReader reader = ReaderProvider.Get(settings);

            var exp = new Exporter(LayerExportRequestProvider.Request(reader, writer));
            _mediator.VisualProgress(exp);
            exp.RunWorkerCompleted += exp_RunWorkerMergeCompleted;
            exp.Start();
        }

		/// <summary>
		/// After a merge the target layer is refreshed if it is a provider layer, so it picks up
		/// the rows that were written.
		/// </summary>
		private void exp_RunWorkerMergeCompleted(object sender, ILayerTransactionCompletedEventArgs e)
		{
			EditFeatureWriter w = (EditFeatureWriter)e.Transaction.Writer;
            if (w.Layer is IProviderLayer)
			    ((IProviderLayer)w.Layer).Refresh();
		}

        /// <summary>
        /// Exports the source into a spatial database in the background. Setup errors are shown in
        /// a message box; an overwrite refusal shows its full details.
        /// </summary>
        private void SpatialDB(Core.Layers.Interfaces.ILayerIOSettings settings)
        {
            try
            {
                var exp = new Exporter(LayerExportRequestProvider.RequestSpatialDB(settings));
                exp.RunWorkerCompleted += exp_RunWorkerCompleted;
                _mediator.VisualProgress(exp);
                exp.Start();
            }
            catch(CouldNotOverwriteDataSourceException ex)
            {
                MessageBox.Show(ex.ToString(), "Datasource overwrite Exception");
            }
            catch (Exception)
            {
                MessageBox.Show("Error", "Unknown error occured");
            }
        }

        /// <summary>
        /// Adds the written data as a new layer only after a transfer that finished without
        /// cancellation or error, and only when the writer exposes its settings. The new layer's
        /// changes then rebuild its labeling menu.
        /// </summary>
        private void exp_RunWorkerCompleted(object sender, ILayerTransactionCompletedEventArgs e)
        {
            if (e.Transaction.Completed && !e.Transaction.Canceled && !e.Transaction.Error && e.Transaction.Writer is IHasLayerIOSettings) {
                Core.Layers.Interfaces.ILayer layer = _mediator.LayerManager.Insert(((IHasLayerIOSettings)e.Transaction.Writer).Settings);
                if (layer != null) {
                    layer.LayerChangedEvent += OnLayerChanged;
                }
            }
        }

        /// <summary>
        /// Asks the user for a source and a target. New inserts a layer directly, ExistingDb
        /// exports into a database, and ExistingLayer merges into the chosen layer. Cancelling does
        /// nothing.
        /// </summary>
        private void ShowImportLayerDialog()
        {
            if (_mediator == null || _mediator.LayerManager == null)
                return;

            var ds = new ConnectionDialog(_mediator.LayerManager);

            if (ds.ShowDialog() != DialogResult.OK) return;

            switch (ds.SelectedTarget.Target) {
                case ConnectionDialog.Target.New: {
                    var layer = _mediator.LayerManager.Insert(ds.LayerIOSettings);

                    if (layer != null) {
                        layer.LayerChangedEvent += OnLayerChanged;
                    }
                    break;
                }
                case ConnectionDialog.Target.ExistingDb:
                    SpatialDB(ds.LayerIOSettings);
                    break;
                case ConnectionDialog.Target.ExistingLayer:
                    Merge(ds.LayerIOSettings, ds.SelectedTarget.Layer);
                    break;
            }
        }

        /// <summary>
        /// Rebuilds the labeling menu whenever a layer reports a change, so the list of labelers
        /// reflects its current state. It moves to the UI thread synchronously first.
        /// </summary>
        void OnLayerChanged(Core.Layers.Interfaces.ILayer layer) {
            if (InvokeRequired) {
                try {
                    Action action = () => OnLayerChanged(layer);
                    Invoke(action);
                } catch (InvalidOperationException) {
                } //See http://stackoverflow.com/questions/4272697/invalidoperationexception-with-invoke-after-parent-process-terminates-or-uihandl
                return;
            }
            BuildLabelingOptionsContextMenuForLayer(layer);
        }

        /// <summary>
        /// Raises LayerExportClicked for the first selected row's layer.
        /// </summary>
        private void tsExportLayer_Click(object sender, EventArgs e)
        {
            if(LayerExportClicked == null)
            {
                return;
            }

            Core.Layers.Interfaces.ILayer layer = FindLayer(dgLayers.SelectedRows[0]);
            if (layer == null)
                return;

            LayerExportClicked(this, layer);
        }

        /// <summary>
        /// Double-clicking a layer name opens a separate, non-modal feature grid for that layer;
        /// header cells (index -1) and the other columns are ignored.
        /// </summary>
        private void dgLayers_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.ColumnIndex < 0 || e.RowIndex < 0)
                return;

            if(dgLayers.Columns[e.ColumnIndex].Name == "layerName")
            {
                //Open feature grid
                var layer = FindLayer(dgLayers.Rows[e.RowIndex]);
                var f = new FeatureGridForm(layer, _mediator.SelectionManager);
                f.FeatureDoubleClicked += OnFeatureGridFormFeatureDoubleClicked;
                f.GotoFeatureClicked += OnFeatureGridFormGotoFeatureClicked;
                f.Show();
            }
        }

        /// <summary>
        /// Forwards the feature grid's "go to" request to the mediator.
        /// </summary>
        private void OnFeatureGridFormGotoFeatureClicked(object sender, FeatureGridForm.GotoFeatureClickedEventArgs e)
        {
            _mediator.GotoFeature(e.Feature);
        }

        /// <summary>
        /// Forwards a double-clicked feature to the mediator's annotation popup.
        /// </summary>
        private void OnFeatureGridFormFeatureDoubleClicked(object sender, FeatureGridForm.FeatureDoubleClickedEventArgs e)
        {
            _mediator.OpenAnnotationPopup(e.Layer, e.Feature);
        }
       
        /// <summary>
        /// Rebuilds the shared Options menu each time it opens: the icon item, the cached labeling
        /// submenu, a fresh Style submenu and any menus for a configurable layer. It is then shown
        /// just below the clicked cell. The menu's Tag keeps the layer for the icon handler.
        /// </summary>
        private void OnCellClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.ColumnIndex >= 0 && e.RowIndex >= 0 && dgLayers.Columns[e.ColumnIndex].Name.Equals("Options"))
            {
                OptionsColumnContextMenu.Items.Clear();

                OptionsColumnContextMenu.Items.Add(selectIconToolStripMenuItem);

                var cellRectangle = dgLayers.GetCellDisplayRectangle(e.ColumnIndex, e.RowIndex, true);

                var layer = FindLayer(dgLayers.Rows[e.RowIndex]);
                ToolStripMenuItem labelingMenu;
                if (!_labelingMenusPerRow.TryGetValue(layer.Name, out labelingMenu))
                {
                    labelingMenu = BuildLabelingOptionsContextMenuForLayer(layer);
                }

                OptionsColumnContextMenu.Items.RemoveByKey("Labeling");
                OptionsColumnContextMenu.Items.Add(labelingMenu);

                OptionsColumnContextMenu.Items.Add(BuildColoringOptionsForLayer(layer));

                var configurableLayer = layer as IConfigurableLayer;
                if (configurableLayer != null)
                {
                    OptionsColumnContextMenu.Items.AddRange(_contextMenuBuilder.BuildContextMenusForConfigurableLayer(configurableLayer).ToArray());
                }

                // The labeling submenu is hidden when the layer offers no labelers, rather than
                // shown empty.
                labelingMenu.Visible = labelingMenu.DropDownItems.Count > 0;

                OptionsColumnContextMenu.Tag = layer;
                OptionsColumnContextMenu.Show(dgLayers, cellRectangle.Left, cellRectangle.Top + cellRectangle.Height);
            }
        }

        /// <summary>
        /// Lists the names of the layer's active labelers: an empty list when there is none, the
        /// names of the children for a composite labeler, or a single name otherwise.
        /// </summary>
        private static IEnumerable<string> GetCurrentLabelers(ILabelingLayer labelingLayer)
        {
            if (labelingLayer == null || labelingLayer.FeatureLabeler == null)
            {
                return new List<string>();
            }

            var compositeFeatureLabeler = labelingLayer.FeatureLabeler as CompositeFeatureLabeler;
            if (compositeFeatureLabeler != null)
            {
                return compositeFeatureLabeler.FeatureLabelers.Select(l => l.Name);
            }

            return new List<string> { labelingLayer.FeatureLabeler.Name };
        }

        /// <summary>
        /// Builds a Style submenu with one checkable item per colour attribute that the layer's
        /// attribute definitions support. Each item's Tag holds the value later passed to the
        /// renderers as color-features-by.
        /// </summary>
        private ToolStripMenuItem BuildColoringOptionsForLayer(ILayer layer)
        {
            var colouringMenu = new LayerToolStripMenuItem("Style", layer) { Name = "Style" };
            var colorAttributes = FeatureStyleAttributes.GetAvailableColorAttributes(layer.AttributeDefinitions);

            foreach (var colorAttribute in colorAttributes)
            {
                var colorItem = new LayerToolStripMenuItem(colorAttribute, layer)
                {
                    CheckOnClick = true,
                    Tag = FeatureStyleAttributes.ReadableColorFeaturesBy[colorAttribute],
                };
                colorItem.CheckedChanged += OnOptionsContextMenuColoringItemCheckedChanged;
                colouringMenu.DropDownItems.Add(colorItem);
            }

            return colouringMenu;
        }

        /// <summary>
        /// Reuses the cached submenu for this layer name, or creates one, and refills it with one
        /// checkable item per available labeler, ticked if that labeler is active now. The result
        /// is stored back in the cache.
        /// </summary>
        private ToolStripMenuItem BuildLabelingOptionsContextMenuForLayer(ILayer layer)
        {
            ToolStripMenuItem labelingMenu;
            if (!_labelingMenusPerRow.TryGetValue(layer.Name, out labelingMenu))
            {
                labelingMenu = new LayerToolStripMenuItem("Labeling", layer) { Name = "Labeling" };
            }
            // Clearing first keeps labelers from being listed twice when the menu is rebuilt after
            // a layer change.
            labelingMenu.DropDownItems.Clear();

            var labelingLayer = layer as ILabelingLayer;
            if (labelingLayer != null)
            {
                var currentLabelers = GetCurrentLabelers(labelingLayer).ToList();
                foreach (var labeler in labelingLayer.AvailableLabelers.ToList())
                {
                    var item = new LayerToolStripMenuItem(labeler.Name, layer)
                    {
                        CheckOnClick = true,
						Tag = labeler,
                        Checked = currentLabelers.Contains(labeler.Name)
                    };

                    item.CheckedChanged += OnOptionsContextMenuLabelingItemCheckedChanged;
                    labelingMenu.DropDownItems.Add(item);
                }

                if (labelingMenu.DropDownItems.Count > 0)
                {
                    var advancedMenu = new LayerToolStripMenuItem("Advanced", layer);
                    advancedMenu.CheckedChanged += OnOptionsContextMenuLabelingItemCheckedChanged;
                }
            }

            _labelingMenusPerRow[layer.Name] = labelingMenu;
            return labelingMenu;
        }

        /// <summary>
        /// Sets color-features-by on every renderer of the item's layer to the item's Tag, whether
        /// the item was ticked or unticked.
        /// </summary>
        private void OnOptionsContextMenuColoringItemCheckedChanged(object sender, EventArgs e)
        {
            var item = sender as LayerToolStripMenuItem;
            lock (_layerRendererManagerCallLock) {
                try {
                    using (var layerRenderer = _mediator.LayerRendererManager.Get(item.Layer)) {
                        layerRenderer.Renderers.ToList().ForEach(x => x.SetOption("color-features-by", item.Tag));
                    }
                } catch (Exception ex) {
                    Console.WriteLine(ex);
                }
            }
        }

        /// <summary>
        /// Recomputes the layer's labeler from all ticked siblings in the same submenu, not just
        /// the clicked item. Ticking "Name" and "Height" gives a composite labeler named
        /// "Name;Height"; with nothing ticked, the composite is empty.
        /// </summary>
        private void OnOptionsContextMenuLabelingItemCheckedChanged(object sender, EventArgs e)
        {
            var checkedMenuItem = sender as LayerToolStripMenuItem;
            if (checkedMenuItem != null && checkedMenuItem.OwnerItem != null)
            {
                var layer = checkedMenuItem.Layer as ILabelingLayer;
                if (layer != null)
                {
                    var parentDropDown = ((ToolStripMenuItem)checkedMenuItem.OwnerItem).DropDownItems;
                    var menuItems = parentDropDown.OfType<ToolStripMenuItem>();

                    var checkedLabelers =
                        menuItems.Where(i => i.Checked)
                                 .Select(i => (IFeatureLabeler)i.Tag)
                                 .ToList();

                    // A new composite replaces the old labeler each time, so the tick marks in the
                    // menu are the only state that decides labeling.
                    layer.FeatureLabeler = new CompositeFeatureLabeler(string.Join(";",
                                                                                   checkedLabelers.Select(x => x.Name)),
                                                                       checkedLabelers);

                    checkedMenuItem.Layer.Invalidate();
                }
            }
        }

        /// <summary>
        /// Opens the icon dialog for the layer saved in the Options menu's Tag, prefilled with the
        /// current icon and a scale that defaults to 1. On OK, a null icon clears the options and
        /// the row's drawingoptions, and any other icon sets them on all renderers and in the row.
        /// The table is saved in both cases and the layer redrawn.
        /// </summary>
        private void OnSelectIconToolStripMenuItemClick(object sender, EventArgs e)
        {
            lock (_layerRendererManagerCallLock) {
                try
                {
                    var l = OptionsColumnContextMenu.Tag as Core.Layers.Interfaces.ILayer;
                    if (l != null)
                    {
                        string url = null;
                        double size = 1;

                        using (var layerRenderer = _mediator.LayerRendererManager.Get(l))
                        {
                            var renderer = layerRenderer.Renderers.FirstOrDefault(x => x.Options.ContainsKey("layer-icon"));
                            if (renderer != null)
                            {
                                url = renderer.Options["layer-icon"] as string;
                            }
                            var sizeRenderer = layerRenderer.Renderers.FirstOrDefault(x => x.Options.ContainsKey("layer-icon-scale"));
                            if (sizeRenderer != null)
                            {
                                size = (double)renderer.Options["layer-icon-scale"];
                            }
                        }

                        var form = new IconSelectForm(size, url);
                        if (form.ShowDialog(FindForm()) == DialogResult.OK)
                        {
                            using (var layerRenderer = _mediator.LayerRendererManager.Get(l))
                            {
                                var foundRow = _layerData.Rows.Find(l.Name);
                                if (form.SelectedIcon == null)
                                {
                                    layerRenderer.Renderers.ToList().ForEach(lr => lr.ClearOption("layer-icon"));
                                    layerRenderer.Renderers.ToList().ForEach(lr => lr.ClearOption("layer-icon-scale"));
                                    foundRow["drawingoptions"] = null;
                                    _layermanagerSettings.Save(_layerData);
                                }
                                else
                                {
                                    layerRenderer.Renderers.ToList().ForEach(lr => lr.SetOption("layer-icon", form.SelectedIcon));
                                    layerRenderer.Renderers.ToList().ForEach(lr => lr.SetOption("layer-icon-scale", form.SelectedScale));
                                    var dict = foundRow["drawingoptions"] as Dictionary<string, object>;
                                    if (dict == null)
                                    {
                                        foundRow["drawingoptions"] = new Dictionary<string, object>();
                                        dict = foundRow["drawingoptions"] as Dictionary<string, object>;
                                    }
                                    dict["layer-icon"] = form.SelectedIcon;
                                    // The scale is saved as text; the Options case in UpdateByCell
                                    // parses it back with double.Parse.
                                    dict["layer-icon-scale"] = form.SelectedScale.ToString();
                                    _layermanagerSettings.Save(_layerData);
                                }
                                l.Invalidate();
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex);
                }
            }

        }

        /// <summary>
        /// Toolbar entry point for importing a layer through the connection dialog.
        /// </summary>
        private void addLayerButton_Click(object sender, EventArgs e)
        {
            ShowImportLayerDialog();
        }

        /// <summary>
        /// Collects the layers behind the selected rows, drops trash provider layers so they cannot
        /// be deleted here, and asks for confirmation only if some layer is left.
        /// </summary>
        private void deleteLayerButton_Click(object sender, EventArgs e)
        {
            var layers = new List<Core.Layers.Interfaces.ILayer>();
            foreach (DataGridViewRow row in dgLayers.SelectedRows)
            {
                layers.Add(FindLayer(row));
            }
            layers.RemoveAll(x => x is ITrashProviderLayer);
            if (layers.Any() && MessageBox.Show("Are you sure you want to delete the selected layer(s)?", "Confirm layer delete", MessageBoxButtons.YesNo) == DialogResult.Yes)
            {
                foreach (DataGridViewRow row in dgLayers.SelectedRows)
                {
                    layers.ForEach(x => _mediator.LayerManager.Remove(x));
                }
            }
        }

        /// <summary>
        /// Raises ToggleTrashLayersClicked if anyone is listening.
        /// </summary>
        private void toggleTrashLayers_Click(object sender, EventArgs e)
        {
            if(ToggleTrashLayersClicked != null)
            {
                ToggleTrashLayersClicked(this);
            }
        }

        /// <summary>
        /// Same as the context-menu export, but it checks first that a row is selected.
        /// </summary>
        private void exportButton_Click(object sender, EventArgs e)
        {
            if (LayerExportClicked == null)
            {
                return;
            }

            if (dgLayers.SelectedRows.Count == 0)
                return;

            Core.Layers.Interfaces.ILayer layer = FindLayer(dgLayers.SelectedRows[0]);
            if (layer == null)
                return;

            LayerExportClicked(this, layer);
        }

        /// <summary>
        /// Opens the properties dialog modally for the first selected layer.
        /// </summary>
        private void buttonLayerProperties_Click(object sender, EventArgs e)
        {
            if (dgLayers.SelectedRows.Count == 0)
                return;

            Core.Layers.Interfaces.ILayer layer = FindLayer(dgLayers.SelectedRows[0]);
            if (layer == null)
                return;

            var dlgprop = new LayerProperties(layer);
            dlgprop.ShowDialog();
        }

        /// <summary>
        /// Wraps a data provider in a layer and registers it. Edit-capable providers get an
        /// EditProviderLayer and others a ProviderLayer, each built with attribute definitions when
        /// the provider supplies them. A null provider is ignored.
        /// </summary>
        public void Add(ILayerDataProvider provider) {
            List<KeyValuePair<String, Type>> attributeDefinitions = null;

            if (provider != null) {

                if (provider is IHasAttributeDefinitions) {
                    attributeDefinitions = ((IHasAttributeDefinitions)provider).AttributeDefinitions;
                }

                var layer = provider is IEditLayerDataProvider ?
                    attributeDefinitions != null ? new EditProviderLayer((IEditLayerDataProvider)provider, attributeDefinitions) : new EditProviderLayer((IEditLayerDataProvider)provider) :
                    attributeDefinitions != null ? new ProviderLayer(provider, attributeDefinitions) : new ProviderLayer(provider);

                // Subscribes and refreshes before adding, so the layer has its data and its change
                // handler when LayerAdded triggers the grid refill.
                layer.LayerChangedEvent += OnLayerChanged;
				layer.Refresh();
                _mediator.LayerManager.Add(layer);
            }
        }

        /// <summary>
        /// Passed to the new layer dialog.
        /// </summary>
        private IAutoFillMethodManager _autoFillManager = null;

        /// <summary>
        /// Creates a provider for the layer type chosen in the dialog, then adds it through Add. A
        /// type not handled by the switch leaves the provider null, so nothing is added. Errors are
        /// reported in message boxes.
        /// </summary>
        private void newLayer_Click(object sender, EventArgs e) {
            ILayerDataProvider provider = null;
            using (var newLayerDialog = new NewLayerDialog(_autoFillManager)) {
                newLayerDialog.Mediator = _mediator;
                newLayerDialog.InitNewLayerTypes();
                try {
                    if (newLayerDialog.ShowDialog() == DialogResult.OK) {

                        switch (newLayerDialog.ProviderLayerType) {
                            case NewLayerDialog.LayerTypes.ESRI_Shapefile:
                                provider = SpatiaLiteProvider.Create(_mediator.LayerManager, _mediator.LayerEntitiesManager, newLayerDialog.ProviderLayerProperties);
                                break;
                           // Tabular links also store and save the entity schema the dialog placed
                           // under "SCHEMA", after the provider is created.
                           case NewLayerDialog.LayerTypes.TabularDataLink:
                                provider = SpatiaLiteProvider.Create(_mediator.LayerManager, _mediator.LayerEntitiesManager, newLayerDialog.ProviderLayerProperties);
                                var schema = (EntityDescription)newLayerDialog.ProviderLayerProperties["SCHEMA"];

								_mediator.LayerEntitiesManager.Put(schema);
								_mediator.LayerEntitiesManager.Save();
                                break;
                            case NewLayerDialog.LayerTypes.InMemory:
                                provider = LayerDataProviderFactory.Get(_mediator.LayerManager, LayerDataProviderFormat.SKETCH, null);
                                break;
                            case NewLayerDialog.LayerTypes.Drone:
                                provider = LayerDataProviderFactory.Get(_mediator.LayerManager, LayerDataProviderFormat.DRONE, null);

                                var frm = new Core.Utils.UserControls.DroneSettingsForm();
                                // Camera pitch, yaw and altitude are applied only when the drone
                                // settings are confirmed; on cancel the drone layer is still added
                                // with the provider's own values.
                                if (frm.ShowDialog(this) == DialogResult.OK)
                                {
                                    var flightpathLayer = provider as FlightpathLayerDataProvider;
                                    if (flightpathLayer != null)
                                    {
                                        flightpathLayer.Pitch = frm.CameraPitch;
                                        flightpathLayer.Yaw = frm.CameraYaw;
                                        flightpathLayer.Altitude = frm.Altitude;
                                    }

                                }
                                break;
                        }

                        Add(provider);
                    }
                }
                catch(CouldNotOverwriteDataSourceException ex)
                {
                    MessageBox.Show(ex.ToString(), "Datasource overwrite Exception");
                }
                catch (Exception)
                {
                    MessageBox.Show("Error", "Unknown error occured");
                }
            }
        }

        /// <summary>
        /// For each newly bound row, the Edit checkbox is read-only unless the layer is editable,
        /// and it is ticked only for the layer the manager has selected.
        /// </summary>
        private void dgLayers_RowsAdded(object sender, DataGridViewRowsAddedEventArgs args) {
            if (args.RowIndex < 0) {
                return;
            }
            for (int i = args.RowIndex; i < args.RowIndex + args.RowCount; i++) {
                var layer = FindLayer(dgLayers.Rows[i]);
                dgLayers.Rows[i].Cells["editColumn"].ReadOnly = !(layer is IEditLayer);
                dgLayers.Rows[i].Cells["editColumn"].Value = (layer == _mediator.LayerManager.Selected);
            }
        }

        /// <summary>
        /// Makes the Edit column act like a radio button. Ticking a row selects its layer and
        /// unticks every other row; unticking deselects the layer. Either change also switches the
        /// row's layer to visible. A value that is not a bool is ignored.
        /// </summary>
        private void OnCellValueChanged(object sender, DataGridViewCellEventArgs args) {
            if (args.ColumnIndex < 0) {
                return;
            }
            if (dgLayers.Columns[args.ColumnIndex].Name == "editColumn") {
                bool val;
                try {
                    val = (bool)dgLayers.Rows[args.RowIndex].Cells[args.ColumnIndex].Value;
                } catch (Exception) {
                    return;
                }
                var layer = FindLayer(dgLayers.Rows[args.RowIndex]);
                if (layer != null) {
                    // A layer being edited or deselected here is made visible through its Visible
                    // cell.
                    dgLayers.Rows[args.RowIndex].Cells["Visible"].Value = true;
                }
                if (val) {
                    _mediator.LayerManager.Select(layer);
                    for (int i = 0; i < dgLayers.Rows.Count; i++) {
                        if (i != args.RowIndex) {
                            dgLayers.Rows[i].Cells[args.ColumnIndex].Value = false;
                        }
                    }
                } else {
                    _mediator.LayerManager.Deselect(layer);
                }
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Panel panel1;
        /// <summary>
        /// Grid of layers; UpdateByCell switches on these columns' Name values, so renaming a
        /// column in the designer silently stops its edits from reaching the renderers.
        /// </summary>
        private System.Windows.Forms.DataGridView dgLayers;
        private System.Windows.Forms.DataGridViewCheckBoxColumn layerVisible;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel1;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel2;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel3;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
        private Core.Utils.UserControls.DataGridViewNumericUpDownColumn dataGridViewNumericUpDownColumn1;
        private System.Windows.Forms.ContextMenuStrip OptionsColumnContextMenu;
        private System.Windows.Forms.ToolStripMenuItem selectIconToolStripMenuItem;
        private System.Windows.Forms.ToolStripContainer toolStripContainer1;
        private System.Windows.Forms.ToolStrip toolStrip1;
        private System.Windows.Forms.ToolStripButton addLayerButton;
        private System.Windows.Forms.ToolStripButton deleteLayerButton;
        private System.Windows.Forms.ToolStripButton exportButton;
        private System.Windows.Forms.ToolStripButton newLayerButton;
        private System.Windows.Forms.ToolStripButton toggleTrashLayersButton;
        private System.Windows.Forms.DataGridViewCheckBoxColumn editColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn layerName;
        private Core.Utils.UserControls.DataGridViewColorComboBoxColumn color;
        private Core.Utils.UserControls.DataGridViewColorComboBoxColumn fillColor;
        private Core.Utils.UserControls.DataGridViewTrackBarColumn transparency;
        /// <summary>
        /// A button column bound to drawingoptions but always showing "..."; clicking it opens the
        /// Options context menu.
        /// </summary>
        private System.Windows.Forms.DataGridViewButtonColumn Options;
        private System.Windows.Forms.DataGridViewCheckBoxColumn Selectable;
        private System.Windows.Forms.DataGridViewCheckBoxColumn Visible;
        private Core.Utils.UserControls.DataGridViewNumericUpDownColumn visibleRange;
        private Core.Utils.UserControls.DataGridViewNumericUpDownColumn selectionRange;
        private System.Windows.Forms.DataGridViewCheckBoxColumn overrideHeight;
        private System.Windows.Forms.ToolStripButton buttonLayerProperties;

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new PlaceholderResourceManager(typeof(LayerManagerControl));
            this.panel1 = new System.Windows.Forms.Panel();
            this.dgLayers = new System.Windows.Forms.DataGridView();
            this.editColumn = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.layerName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.color = new Core.Utils.UserControls.DataGridViewColorComboBoxColumn();
            this.fillColor = new Core.Utils.UserControls.DataGridViewColorComboBoxColumn();
            this.transparency = new Core.Utils.UserControls.DataGridViewTrackBarColumn();
            this.Options = new System.Windows.Forms.DataGridViewButtonColumn();
            this.Selectable = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.selectionRange = new Core.Utils.UserControls.DataGridViewNumericUpDownColumn();
            this.Visible = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.visibleRange = new Core.Utils.UserControls.DataGridViewNumericUpDownColumn();
            this.overrideHeight = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.newLayerButton = new System.Windows.Forms.ToolStripButton();
            this.addLayerButton = new System.Windows.Forms.ToolStripButton();
            this.deleteLayerButton = new System.Windows.Forms.ToolStripButton();
            this.toggleTrashLayersButton = new System.Windows.Forms.ToolStripButton();
            this.exportButton = new System.Windows.Forms.ToolStripButton();
            this.buttonLayerProperties = new System.Windows.Forms.ToolStripButton();
            this.toolStripContainer1 = new System.Windows.Forms.ToolStripContainer();
            this.toolStripStatusLabel1 = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripStatusLabel2 = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripStatusLabel3 = new System.Windows.Forms.ToolStripStatusLabel();
            this.dataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewNumericUpDownColumn1 = new Core.Utils.UserControls.DataGridViewNumericUpDownColumn();
            this.OptionsColumnContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.selectIconToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgLayers)).BeginInit();
            this.toolStrip1.SuspendLayout();
            this.toolStripContainer1.BottomToolStripPanel.SuspendLayout();
            this.toolStripContainer1.ContentPanel.SuspendLayout();
            this.toolStripContainer1.SuspendLayout();
            this.OptionsColumnContextMenu.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.SystemColors.ControlDark;
            this.panel1.Controls.Add(this.dgLayers);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Padding = new System.Windows.Forms.Padding(1);
            this.panel1.Size = new System.Drawing.Size(746, 166);
            this.panel1.TabIndex = 1;
            // 
            // dgLayers
            // 
            this.dgLayers.AllowUserToAddRows = false;
            this.dgLayers.AllowUserToDeleteRows = false;
            this.dgLayers.AllowUserToResizeColumns = false;
            this.dgLayers.AllowUserToResizeRows = false;
            this.dgLayers.BackgroundColor = System.Drawing.SystemColors.Window;
            this.dgLayers.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.dgLayers.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgLayers.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.editColumn,
            this.layerName,
            this.color,
            this.fillColor,
            this.transparency,
            this.Options,
            this.Selectable,
            this.selectionRange,
            this.Visible,
            this.visibleRange,
            this.overrideHeight});
            this.dgLayers.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgLayers.GridColor = System.Drawing.SystemColors.ControlLight;
            this.dgLayers.Location = new System.Drawing.Point(1, 1);
            this.dgLayers.Name = "dgLayers";
            this.dgLayers.RowHeadersVisible = false;
            this.dgLayers.ShowEditingIcon = false;
            this.dgLayers.Size = new System.Drawing.Size(744, 164);
            this.dgLayers.TabIndex = 0;
            this.dgLayers.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.OnCellClick);
            this.dgLayers.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.OnCellValueChanged);
            this.dgLayers.RowsAdded += new System.Windows.Forms.DataGridViewRowsAddedEventHandler(this.dgLayers_RowsAdded);
            this.dgLayers.SelectionChanged += new System.EventHandler(this.dgLayers_SelectionChanged);
            // 
            // editColumn
            // 
            this.editColumn.DataPropertyName = "edit";
            this.editColumn.FillWeight = 40F;
            this.editColumn.HeaderText = "Edit";
            this.editColumn.Name = "editColumn";
            this.editColumn.Width = 40;
            // 
            // layerName
            // 
            this.layerName.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.layerName.DataPropertyName = "name";
            this.layerName.HeaderText = "Layer";
            this.layerName.Name = "layerName";
            this.layerName.ReadOnly = true;
            this.layerName.ToolTipText = "The name of the layer";
            // 
            // color
            // 
            this.color.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.color.DataPropertyName = "color";
            this.color.HeaderText = "Outline";
            this.color.Name = "color";
            this.color.Width = 50;
            // 
            // fillColor
            // 
            this.fillColor.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.fillColor.DataPropertyName = "fillColor";
            this.fillColor.HeaderText = "Fill";
            this.fillColor.Name = "fillColor";
            this.fillColor.Width = 50;
            // 
            // transparency
            // 
            this.transparency.DataPropertyName = "transparency";
            this.transparency.HeaderText = "Opacity";
            this.transparency.Name = "transparency";
            // 
            // Options
            // 
            this.Options.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.ColumnHeader;
            this.Options.DataPropertyName = "drawingoptions";
            this.Options.HeaderText = "Options";
            this.Options.Name = "Options";
            this.Options.Text = "...";
            this.Options.UseColumnTextForButtonValue = true;
            this.Options.Width = 49;
            // 
            // Selectable
            // 
            this.Selectable.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.ColumnHeader;
            this.Selectable.DataPropertyName = "selectable";
            this.Selectable.HeaderText = "Selectable";
            this.Selectable.Name = "Selectable";
            this.Selectable.Width = 63;
            // 
            // selectionRange
            // 
            this.selectionRange.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.ColumnHeader;
            this.selectionRange.DataPropertyName = "selectionRange";
            this.selectionRange.HeaderText = "Selection Range";
            this.selectionRange.Name = "selectionRange";
            this.selectionRange.ToolTipText = "Use the slider to adjust the selection range on the map";
            this.selectionRange.Width = 83;
            // 
            // Visible
            // 
            this.Visible.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.ColumnHeader;
            this.Visible.DataPropertyName = "visible";
            this.Visible.HeaderText = "Visible";
            this.Visible.Name = "Visible";
            this.Visible.ToolTipText = "Toggle the visibility of the layer";
            this.Visible.Width = 43;
            // 
            // visibleRange
            // 
            this.visibleRange.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.ColumnHeader;
            this.visibleRange.DataPropertyName = "visibleRange";
            this.visibleRange.HeaderText = "Visible Range";
            this.visibleRange.Name = "visibleRange";
            this.visibleRange.ToolTipText = "Use the slider to adjust the visible range of the layer";
            this.visibleRange.Width = 70;
            // 
            // overrideHeight
            // 
            this.overrideHeight.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.ColumnHeader;
            this.overrideHeight.DataPropertyName = "overrideHeight";
            this.overrideHeight.HeaderText = "Override Height";
            this.overrideHeight.Name = "overrideHeight";
            this.overrideHeight.ToolTipText = "Override the height of the layer with current altitude minus cam height.";
            this.overrideHeight.Width = 78;
            // 
            // toolStrip1
            // 
            this.toolStrip1.Dock = System.Windows.Forms.DockStyle.None;
            this.toolStrip1.ImageScalingSize = new System.Drawing.Size(36, 36);
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.newLayerButton,
            this.addLayerButton,
            this.deleteLayerButton,
            this.toggleTrashLayersButton,
            this.exportButton,
            this.buttonLayerProperties});
            this.toolStrip1.Location = new System.Drawing.Point(3, 0);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Size = new System.Drawing.Size(259, 39);
            this.toolStrip1.TabIndex = 0;
            // 
            // newLayerButton
            // 
            this.newLayerButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.newLayerButton.Image = ((System.Drawing.Image)(resources.GetObject("newLayerButton.Image")));
            this.newLayerButton.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.newLayerButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.newLayerButton.Name = "newLayerButton";
            this.newLayerButton.Size = new System.Drawing.Size(36, 36);
            this.newLayerButton.Text = "New layer";
            this.newLayerButton.ToolTipText = "New layer";
            this.newLayerButton.Click += new System.EventHandler(this.newLayer_Click);
            // 
            // addLayerButton
            // 
            this.addLayerButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.addLayerButton.Image = ((System.Drawing.Image)(resources.GetObject("addLayerButton.Image")));
            this.addLayerButton.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.addLayerButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.addLayerButton.Name = "addLayerButton";
            this.addLayerButton.Size = new System.Drawing.Size(36, 36);
            this.addLayerButton.Text = "Import layer";
            this.addLayerButton.TextImageRelation = System.Windows.Forms.TextImageRelation.Overlay;
            this.addLayerButton.Click += new System.EventHandler(this.addLayerButton_Click);
            // 
            // deleteLayerButton
            // 
            this.deleteLayerButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.deleteLayerButton.Image = ((System.Drawing.Image)(resources.GetObject("deleteLayerButton.Image")));
            this.deleteLayerButton.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.deleteLayerButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.deleteLayerButton.Name = "deleteLayerButton";
            this.deleteLayerButton.Size = new System.Drawing.Size(36, 36);
            this.deleteLayerButton.Text = "Delete layer";
            this.deleteLayerButton.Click += new System.EventHandler(this.deleteLayerButton_Click);
            // 
            // toggleTrashLayersButton
            // 
            this.toggleTrashLayersButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toggleTrashLayersButton.Image = ((System.Drawing.Image)(resources.GetObject("toggleTrashLayersButton.Image")));
            this.toggleTrashLayersButton.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.toggleTrashLayersButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toggleTrashLayersButton.Name = "toggleTrashLayersButton";
            this.toggleTrashLayersButton.Size = new System.Drawing.Size(36, 36);
            this.toggleTrashLayersButton.Text = "Show/Hide Trash";
            this.toggleTrashLayersButton.Click += new System.EventHandler(this.toggleTrashLayers_Click);
            // 
            // exportButton
            // 
            this.exportButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.exportButton.Image = ((System.Drawing.Image)(resources.GetObject("exportButton.Image")));
            this.exportButton.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.exportButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.exportButton.Name = "exportButton";
            this.exportButton.Size = new System.Drawing.Size(36, 36);
            this.exportButton.Text = "Export layer";
            this.exportButton.Click += new System.EventHandler(this.exportButton_Click);
            // 
            // buttonLayerProperties
            // 
            this.buttonLayerProperties.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.buttonLayerProperties.Image = ((System.Drawing.Image)(resources.GetObject("buttonLayerProperties.Image")));
            this.buttonLayerProperties.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.buttonLayerProperties.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.buttonLayerProperties.Name = "buttonLayerProperties";
            this.buttonLayerProperties.Size = new System.Drawing.Size(36, 36);
            this.buttonLayerProperties.Text = "Layer Properties";
            this.buttonLayerProperties.Click += new System.EventHandler(this.buttonLayerProperties_Click);
            // 
            // toolStripContainer1
            // 
            this.toolStripContainer1.BottomToolStripPanel.Controls.Add(this.toolStrip1);
            // 
            // toolStripContainer1.ContentPanel
            // 
            this.toolStripContainer1.ContentPanel.Controls.Add(this.panel1);
            this.toolStripContainer1.ContentPanel.Size = new System.Drawing.Size(746, 166);
            this.toolStripContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.toolStripContainer1.LeftToolStripPanelVisible = false;
            this.toolStripContainer1.Location = new System.Drawing.Point(0, 0);
            this.toolStripContainer1.Name = "toolStripContainer1";
            this.toolStripContainer1.RightToolStripPanelVisible = false;
            this.toolStripContainer1.Size = new System.Drawing.Size(746, 205);
            this.toolStripContainer1.TabIndex = 1;
            this.toolStripContainer1.Text = "toolStripContainer1";
            this.toolStripContainer1.TopToolStripPanelVisible = false;
            // 
            // toolStripStatusLabel1
            // 
            this.toolStripStatusLabel1.Name = "toolStripStatusLabel1";
            this.toolStripStatusLabel1.Size = new System.Drawing.Size(23, 23);
            // 
            // toolStripStatusLabel2
            // 
            this.toolStripStatusLabel2.Name = "toolStripStatusLabel2";
            this.toolStripStatusLabel2.Size = new System.Drawing.Size(23, 23);
            // 
            // toolStripStatusLabel3
            // 
            this.toolStripStatusLabel3.Name = "toolStripStatusLabel3";
            this.toolStripStatusLabel3.Size = new System.Drawing.Size(23, 23);
            // 
            // dataGridViewTextBoxColumn1
            // 
            this.dataGridViewTextBoxColumn1.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.dataGridViewTextBoxColumn1.DataPropertyName = "name";
            this.dataGridViewTextBoxColumn1.HeaderText = "Layer Name";
            this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
            this.dataGridViewTextBoxColumn1.ReadOnly = true;
            this.dataGridViewTextBoxColumn1.ToolTipText = "The name of the layer";
            // 
            // dataGridViewNumericUpDownColumn1
            // 
            this.dataGridViewNumericUpDownColumn1.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.ColumnHeader;
            this.dataGridViewNumericUpDownColumn1.DataPropertyName = "visibleRange";
            this.dataGridViewNumericUpDownColumn1.HeaderText = "Visible Range";
            this.dataGridViewNumericUpDownColumn1.Name = "dataGridViewNumericUpDownColumn1";
            this.dataGridViewNumericUpDownColumn1.ToolTipText = "Use the slider to adjust the visible range of the layer";
            // 
            // OptionsColumnContextMenu
            // 
            this.OptionsColumnContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.selectIconToolStripMenuItem});
            this.OptionsColumnContextMenu.Name = "OptionsColumnContextMenu";
            this.OptionsColumnContextMenu.Size = new System.Drawing.Size(98, 26);
            // 
            // selectIconToolStripMenuItem
            // 
            this.selectIconToolStripMenuItem.Name = "selectIconToolStripMenuItem";
            this.selectIconToolStripMenuItem.Size = new System.Drawing.Size(97, 22);
            this.selectIconToolStripMenuItem.Text = "Icon";
            this.selectIconToolStripMenuItem.Click += new System.EventHandler(this.OnSelectIconToolStripMenuItemClick);
            // 
            // LayerManagerControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.toolStripContainer1);
            this.Name = "LayerManagerControl";
            this.Size = new System.Drawing.Size(746, 205);
            this.panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgLayers)).EndInit();
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.toolStripContainer1.BottomToolStripPanel.ResumeLayout(false);
            this.toolStripContainer1.BottomToolStripPanel.PerformLayout();
            this.toolStripContainer1.ContentPanel.ResumeLayout(false);
            this.toolStripContainer1.ResumeLayout(false);
            this.toolStripContainer1.PerformLayout();
            this.OptionsColumnContextMenu.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Menu item that carries the layer it acts on, so the labeling and colouring handlers can
        /// reach that layer from the sender without a row lookup.
        /// </summary>
        public class LayerToolStripMenuItem : ToolStripMenuItem
        {
            public Core.Layers.Interfaces.ILayer Layer { get; set; }

            public LayerToolStripMenuItem(string text, Core.Layers.Interfaces.ILayer layer)
                : base(text)
            {
                this.Layer = layer;
            }
        }
        #endregion
    }
}
