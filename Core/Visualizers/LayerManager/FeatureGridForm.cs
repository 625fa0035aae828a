/*
 * Shows the features of one layer as a read-only table and ties the grid's row selection to the
 * feature selection manager. FillTable builds a DataTable with one column per distinct attribute
 * name, plus a hidden column holding each Feature object. FeatureOf reads a Feature back from that
 * hidden column, so it links every grid row to its feature. SelectedFeatures, the selection
 * handler, the double-click handler and the Goto button all use that link, and they report to the
 * manager or raise this form's events.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Core.Layers.Interfaces;
using NetTopologySuite.Features;
using ObneNex.Interfaces;

namespace Core.Visualizers.LayerManager
{
    /// <summary>
    /// Lists the features of a layer in a grid, one row per feature and one column per attribute.
    /// Selecting rows selects those features; a double click asks to open the feature, and Goto
    /// asks to move the player to the selected feature.
    /// </summary>
    public class FeatureGridForm : Form
    {
        /// <summary>
        /// Carries the layer as well as the feature, so a handler knows where the double-clicked
        /// feature belongs.
        /// </summary>
        public class FeatureDoubleClickedEventArgs : EventArgs
        {
            public ILayer Layer { get; private set; }
            public Feature Feature { get; private set; }

            public FeatureDoubleClickedEventArgs(ILayer layer, Feature feature)
            {
                Layer = layer;
                Feature = feature;
            }
        }

        public class GotoFeatureClickedEventArgs : EventArgs
        {
            public Feature Feature { get; private set; }

            public GotoFeatureClickedEventArgs(Feature feature)
            {
                Feature = feature;
            }
        }

        public event EventHandler<FeatureDoubleClickedEventArgs> FeatureDoubleClicked;
        public event EventHandler<GotoFeatureClickedEventArgs> GotoFeatureClicked;

        /// <summary>
        /// Name of the hidden column that holds the Feature object itself; the other columns hold
        /// only text.
        /// </summary>
        private const string FEATURE_COLUMN = "__feature";
        private readonly ILayer _layer;
        private readonly IFeatureSelectionManager _selectionManager;
        private readonly DataGridView _grid;
        private readonly DataTable _table = new DataTable();

        public FeatureGridForm(ILayer layer, IFeatureSelectionManager selectionManager)
        {
            _layer = layer;
            _selectionManager = selectionManager;
            Text = layer.Name;
            Size = new System.Drawing.Size(600, 400);

            _grid = new DataGridView
            {
                Name = "featureGrid",
                Dock = DockStyle.Fill,
                ReadOnly = true,
                AllowUserToAddRows = false,
                SelectionMode = DataGridViewSelectionMode.FullRowSelect
            };
            var gotoButton = new Button { Name = "gotoButton", Text = "Goto", Dock = DockStyle.Bottom };
            Controls.Add(_grid);
            Controls.Add(gotoButton);

            FillTable();
            _grid.DataSource = _table;
            // The grid creates its columns only once binding completes, so the feature column can
            // be hidden only from this handler.
            _grid.DataBindingComplete += (s, e) => _grid.Columns[FEATURE_COLUMN].Visible = false;
            _grid.SelectionChanged += OnSelectionChanged;
            _grid.CellDoubleClick += OnCellDoubleClick;
            gotoButton.Click += OnGotoClick;
        }

        /// <summary>
        /// The features shown in the selected rows, in row order.
        /// </summary>
        public Feature[] SelectedFeatures
        {
            get
            {
                // SelectedRows lists rows in the order they were selected, not in grid order, so
                // the rows are sorted by Index first; rows without a feature are dropped.
                return _grid.SelectedRows.Cast<DataGridViewRow>().OrderBy(r => r.Index)
                    .Select(FeatureOf).Where(f => f != null).ToArray();
            }
        }

        private void FillTable()
        {
            _table.Columns.Add(FEATURE_COLUMN, typeof(object));
            var features = _layer.FeatureCollection.Features.ToList();
            // The columns are the union of all attribute names. A feature that lacks one of them
            // leaves that cell as DBNull, and features with null Attributes add no columns.
            foreach (var name in features.Where(f => f.Attributes != null).SelectMany(f => f.Attributes.GetNames()).Distinct())
            {
                _table.Columns.Add(name, typeof(string));
            }
            foreach (var feature in features)
            {
                var row = _table.NewRow();
                row[FEATURE_COLUMN] = feature;
                if (feature.Attributes != null)
                {
                    foreach (var name in feature.Attributes.GetNames())
                    {
                        // Convert.ToString turns a null attribute value into an empty string.
                        row[name] = Convert.ToString(feature.Attributes[name]);
                    }
                }
                _table.Rows.Add(row);
            }
        }

        private static Feature FeatureOf(DataGridViewRow row)
        {
            var view = row.DataBoundItem as DataRowView;
            return view == null ? null : view.Row[FEATURE_COLUMN] as Feature;
        }

        private void OnSelectionChanged(object sender, EventArgs e)
        {
            if (_selectionManager != null)
            {
                // Every change replaces the manager's selection for this layer with the rows now
                // selected, and an empty selection passes an empty array.
                _selectionManager.SetSelection(_layer, SelectedFeatures);
            }
        }

        private void OnCellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            // A RowIndex of -1 means the header was double-clicked, and there is no feature there.
            if (e.RowIndex < 0 || FeatureDoubleClicked == null)
                return;
            // If the row's feature column holds no Feature, the event is raised with a null
            // Feature.
            FeatureDoubleClicked(this, new FeatureDoubleClickedEventArgs(_layer, FeatureOf(_grid.Rows[e.RowIndex])));
        }

        private void OnGotoClick(object sender, EventArgs e)
        {
            // With several rows selected, Goto uses the one nearest the top.
            var feature = SelectedFeatures.FirstOrDefault();
            if (feature != null && GotoFeatureClicked != null)
            {
                GotoFeatureClicked(this, new GotoFeatureClickedEventArgs(feature));
            }
        }
    }
}
