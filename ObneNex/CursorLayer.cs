using System.Collections.Generic;
using Core.Layers.Interfaces;
using Core.Layers.GenericOverlay;

namespace ObneNex
{
    /// <summary>
    /// This layer is used by the cursor manager to display the cursor.
    /// </summary>
    public class CursorLayer : AbstractLayer, ILayer
    {
        public CursorLayer() : base("cursor layer")
        {
            // Starts with an empty feature collection so the cursor manager has something to fill.
            FeatureCollection = new FeatureCollection(new List<NetTopologySuite.Features.Feature>());
        }

        /// <summary>
        /// Always hidden, so the layer stays out of user-visible layer listings.
        /// </summary>
        public override bool Hidden
        {
            get
            {
                return true;
            }
        }
    }
}
