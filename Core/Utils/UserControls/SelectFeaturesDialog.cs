/*
 * Lists the features the selection manager currently holds and lets the user remove the
 * highlighted ones or clear them all. The list never keeps state of its own: after every change
 * Fill rebuilds it from the manager, so it always mirrors the manager's selection. Each entry
 * wraps one selected feature so that the list box can show it as text.
 */
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ObneNex.Interfaces;

namespace Core.Utils.UserControls
{
    /// <summary>
    /// Shows the current feature selection and lets the user take features out of it or clear it.
    /// </summary>
    public class SelectFeaturesDialog : Form
    {
        private readonly IFeatureSelectionManager _selectionManager;
        /// <summary>
        /// MultiExtended lets the user highlight several features with Shift and Ctrl, and Remove
        /// acts on all of them at once.
        /// </summary>
        private readonly ListBox _list = new ListBox { Dock = DockStyle.Fill, SelectionMode = SelectionMode.MultiExtended };

        public SelectFeaturesDialog(IFeatureSelectionManager selectionManager)
        {
            _selectionManager = selectionManager;
            Text = "Feature selection";
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(320, 240);

            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 32, FlowDirection = FlowDirection.RightToLeft };
            // Setting DialogResult on Close is what ends a modal ShowDialog; Remove and Clear
            // leave the dialog open.
            var close = new Button { Text = "Close", DialogResult = DialogResult.OK };
            var remove = new Button { Text = "Remove" };
            var clear = new Button { Text = "Clear" };
            remove.Click += (s, e) =>
            {
                // With nothing highlighted, this passes an empty list to the manager.
                _selectionManager.RemoveFromSelection(_list.SelectedItems.Cast<Item>().Select(x => x.Feature).ToList());
                Fill();
            };
            clear.Click += (s, e) =>
            {
                _selectionManager.ClearSelection();
                Fill();
            };
            // The panel flows right to left, so Close ends up rightmost, with Clear and then
            // Remove to its left.
            buttons.Controls.AddRange(new Control[] { close, clear, remove });
            Controls.Add(_list);
            Controls.Add(buttons);
            Fill();
        }

        private void Fill()
        {
            _list.Items.Clear();
            foreach (ISelectedFeature feature in _selectionManager.SelectedFeatures)
                _list.Items.Add(new Item { Feature = feature });
        }

        /// <summary>
        /// Wraps a selected feature so the list box shows the text from ToString, the containing
        /// layer's name and the geometry type.
        /// </summary>
        private class Item
        {
            public ISelectedFeature Feature;

            public override string ToString()
            {
                return Feature.ContainingLayer.Name + ": " + Feature.Feature.Geometry.GeometryType;
            }
        }
    }
}
