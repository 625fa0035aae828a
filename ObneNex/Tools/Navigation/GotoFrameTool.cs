/*
 * Jumps navigation to a frame when a travel path feature is clicked on the map, even while another
 * tool is active.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Core.Layers.Types;
using GeoAPI.Geometries;
using ObneNex.Interfaces;

namespace ObneNex.Tools.Navigation
{
    internal class GotoFrameTool : AbstractTool
    {
        public override bool ReceivesEventsWhenInactive {
            get { return true; }
        }

        public GotoFrameTool(IToolContext context)
            : base("Go to frame", context) {
        }

        public override bool ReceivesFeatureClicksForLayer(Core.Layers.Interfaces.ILayer layer, FeatureClickSource source) {
            // Only TravelPath layers clicked in the map view reach this tool.
            return (layer is TravelPath) && source == FeatureClickSource.Map;
        }

        public override void OnFeaturesClick(List<ILayerFeature> features, Coordinate clickPoint, System.Windows.Forms.MouseButtons button, FeatureClickSource source) {
            // Only the first clicked feature is used. The list must be non-empty and its GUID
            // attribute must hold a boxed Guid, or the unboxing cast throws.
            var frameGuid = (Guid)features[0].Feature.Attributes["GUID"];
            NavigationManager.GotoFrame(frameGuid);
        }
    }
}
