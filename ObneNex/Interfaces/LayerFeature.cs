using Core.Layers.Interfaces;
using NetTopologySuite.Features;

namespace ObneNex.Interfaces
{
    /// <summary>
    /// A feature together with the layer it belongs to.
    /// </summary>
    public class LayerFeature : ILayerFeature
    {
        public Feature Feature { get; private set; }

        public ILayer Layer { get; private set; }

        public LayerFeature(Feature feature, ILayer layer)
        {
            Feature = feature;
            Layer = layer;
        }
    }
}
