/*
 * Builds a non-selectable, simplified copy of a travel path layer. Features are taken in blocks of
 * 500, each block is reduced with DouglasPeucker.ReduceFromPointToLine at tolerance 0.5, and the
 * results are appended in order before the attribute definitions are rebuilt.
 */
using System.Collections.Generic;

namespace Core.Layers.Types
{
    public class SimplyfiedTravelPath : GenericOverlay.AbstractLayer
    {
        public const string LAYERNAME_SIMPLETRAVELPATH = "simpletravelpath";
        public override bool FeaturesSelectable
        {
            get
            {
                return false;
            }
        }
        public SimplyfiedTravelPath(TravelPath travelpath)
            : base(LAYERNAME_SIMPLETRAVELPATH)
        {
            // For 1200 features the blocks are 0 to 499, 500 to 999, and then, since 1500 is not
            // below 1200, 1000 to 1199. An empty path adds nothing.
            for (int index = 0; index < travelpath.FeatureCollection.Features.Count; index += 500)
            {
                List<NetTopologySuite.Features.Feature> features;
                if (index + 500 < travelpath.FeatureCollection.Features.Count)
                {
                    features = travelpath.FeatureCollection.Features.GetRange(index, 500);
                }
                else
                {
                    features = travelpath.FeatureCollection.Features.GetRange(index, travelpath.FeatureCollection.Features.Count - index);
                }

                // Each block is reduced on its own, so the simplification never spans a block
                // boundary.
                var reduced = Core.Utils.Gis.DouglasPeucker.ReduceFromPointToLine(features, 0.5);

                _featureCollection.Features.AddRange(reduced);
            }

            RebuildAttributeDefinitions();
        }
    }
}
