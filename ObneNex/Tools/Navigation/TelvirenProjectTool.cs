/*
 * Passes clicks on features of the layer named TelvirenProject on to subscribers through an event.
 * The layer test decides which clicks this tool accepts. The click handler wraps the clicked
 * features and the click point in event arguments and raises the event.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Core.Layers.Interfaces;
using Core.Layers.Types;
using GeoAPI.Geometries;
using ObneNex.Interfaces;
using ObneNex.Interfaces.Tools;

namespace ObneNex.Tools.Navigation
{
    internal class TelvirenProjectTool : AbstractTool, ITelvirenProjectTool
    {
        /// <summary>
        /// Raised once per accepted click, with this tool as the sender.
        /// </summary>
        public event EventHandler<TelvirenProjectFeatureClickEventArgs> TelvirenProjectFeatureClick;

        /// <summary>
        /// Returning true asks to keep getting feature clicks while another tool is active.
        /// </summary>
        public override bool ReceivesEventsWhenInactive {
            get { return true; }
        }

        public TelvirenProjectTool(IToolContext context)
            : base("Telviren Project Tool", context) {
        }

        public override bool ReceivesFeatureClicksForLayer(ILayer layer, FeatureClickSource source) {
            // Matched by layer name ignoring case; the click source plays no part here.
            return layer.Name.Equals("TelvirenProject", StringComparison.OrdinalIgnoreCase);
        }

        public override void OnFeaturesClick(List<ILayerFeature> features, Coordinate clickPoint, MouseButtons button,FeatureClickSource source) {
            // Without subscribers the click is dropped and no event arguments are built.
            if (TelvirenProjectFeatureClick != null) {
                var args = new TelvirenProjectFeatureClickEventArgs(features, clickPoint);
                // Every subscriber receives the same argument object.
                TelvirenProjectFeatureClick.Invoke(this, args );
            }
        }
    }
}
