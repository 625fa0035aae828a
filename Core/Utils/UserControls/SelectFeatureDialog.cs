/*
 * Lists features as "layer name: geometry type" lines and lets the user pick one. Each change of
 * the list selection hands that single feature to the selection manager, so the views follow the
 * list before the dialog closes. The list position is the only link back to a feature: both the
 * selection handler and SelectedFeature use it to index _features.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Core.Layers.Interfaces;
using NetTopologySuite.Features;
using ObneNex.Interfaces;

namespace Core.Utils.UserControls
{
    /// <summary>
    /// Lets the user pick one of several features lying under a click; the feature under the
    /// cursor of the list is selected so it shows in the views.
    /// </summary>
    public class SelectFeatureDialog : Form
    {
        private readonly ListBox _list = new ListBox { Dock = DockStyle.Fill };
        private readonly List<ILayerFeature> _features;

        public SelectFeatureDialog(ILayer layer, List<Feature> features, IFeatureSelectionManager selectionManager)
            : this(features.Select(f => (ILayerFeature)new LayerFeature(f, layer)).ToList(), selectionManager)
        {
        }

        public SelectFeatureDialog(List<ILayerFeature> features, IFeatureSelectionManager selectionManager)
        {
            _features = features;
            Text = "Select feature";
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(320, 220);

            // Item i must stay feature i; sorting or reordering the list would select the wrong
            // feature.
            foreach (ILayerFeature feature in features)
                _list.Items.Add(feature.Layer.Name + ": " + feature.Feature.Geometry.GeometryType);
            _list.SelectedIndexChanged += (s, e) =>
            {
                // SelectedIndex is -1 when nothing is chosen, which would be out of range for
                // _features.
                if (_list.SelectedIndex >= 0)
                    selectionManager.SetSelection(new[] { _features[_list.SelectedIndex] });
            };
            _list.DoubleClick += (s, e) => { if (_list.SelectedIndex >= 0) DialogResult = DialogResult.OK; };

            // The OK button closes with OK even when no entry is chosen; SelectedFeature is then
            // null.
            var ok = new Button { Text = "OK", Dock = DockStyle.Bottom, DialogResult = DialogResult.OK };
            Controls.Add(_list);
            Controls.Add(ok);
            AcceptButton = ok;
        }

        /// <summary>The feature chosen; null when none is.</summary>
        public ILayerFeature SelectedFeature
        {
            get { return _list.SelectedIndex >= 0 ? _features[_list.SelectedIndex] : null; }
        }
    }
}
