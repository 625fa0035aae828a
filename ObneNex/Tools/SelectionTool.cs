/*
 * Handles feature selection. A left click replaces the selection, a Ctrl-left click toggles the
 * clicked features, and a right click on the map or interaction control clears it. A left double
 * click opens the attribute form for the clicked features. Every selection change goes through
 * SelectionManager.
 */
using Core.Layers.Types;
using ObneNex.Interfaces;
using NetTopologySuite.Features;
using Core.Layers.Interfaces;
using System.Windows.Forms;
using GeoAPI.Geometries;

namespace ObneNex.Tools
{
    public class SelectionTool : AbstractTool
    {
        private  IFeatureAttributesFormManager _formManager;

        /// <summary>
        /// Also used as the tool name passed to the base constructor.
        /// </summary>
        internal const string Name = "Select";

        #region Constructors
        public SelectionTool(IToolContext context, IFeatureAttributesFormManager formManager)
            : base(Name, context) {
            _formManager = formManager;
        }
        #endregion

        public override bool ReceivesFeatureClicksForLayer(ILayer layer, FeatureClickSource source) {
            // Layers that disallow feature selection never route clicks here.
            return layer.FeaturesSelectable;
        }

        #region Map

        public override void OnInteractionControlMouseDown(object sender, MouseEventArgs e) {
            if (e.Button == MouseButtons.Right)
            {
                SelectionManager.ClearSelection();
            }
        }

        public override void OnMapMouseDown(IPoint geometry, MouseEventArgs e) {
            if (e.Button == MouseButtons.Right) {
                SelectionManager.ClearSelection();
            }
        }
        #endregion

        #region Sphere
        public override void OnFeaturesClick(System.Collections.Generic.List<ILayerFeature> features, Coordinate clickPoint, System.Windows.Forms.MouseButtons button, FeatureClickSource source) {
            if (button == MouseButtons.Left) {
                // The exact comparison means Ctrl combined with another modifier, such as Shift,
                // replaces the selection instead of toggling it.
                if (Control.ModifierKeys == Keys.Control) {
                    SelectionManager.ToggleSelection(features);
                }
                else {
                    SelectionManager.SetSelection(features);
                }
            }
        }

        public override void OnFeaturesDoubleClick(
            System.Collections.Generic.List<ILayerFeature> features,
            Coordinate clickPoint,
            System.Windows.Forms.MouseButtons button, FeatureClickSource source) {
            if (button == MouseButtons.Left) {
                // The form manager receives the whole clicked list, not just the first feature.
                _formManager.ShowForm(features, false);
            }
        }
        #endregion
    }

}
