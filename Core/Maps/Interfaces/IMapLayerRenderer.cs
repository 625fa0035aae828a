using System.Collections.Generic;
using System.Drawing;

using Core.Layers.Interfaces;
using ObneNex.Interfaces;

namespace Core.Maps.Interfaces
{
    /// <summary>
    /// Renderer of a layer on the 2D map, which the map queries for the features under a click.
    /// </summary>
    public interface IMapLayerRenderer : ILayerRenderer
    {
        /// <summary>
        /// The features of the layer that lie in the given box, in map coordinates (WGS84).
        /// </summary>
        List<ILayerFeature> CheckGeometryClicked(Envelope box);

        /// <summary>
        /// Size in pixels of the box queried around a click; null means the map's default.
        /// </summary>
        Size? ClickBox();
    }
}
