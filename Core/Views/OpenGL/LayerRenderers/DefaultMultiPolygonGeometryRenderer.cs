/*
 * Draws a multi-polygon by passing each member polygon, with the same attributes, label and
 * selection flag, to the single-polygon Render. The geometry must be an IMultiPolygon; any other
 * type makes the cast null.
 */
using GeoAPI.Geometries;
using NetTopologySuite.Features;

namespace Core.Views.OpenGL.LayerRenderers
{
    internal class DefaultMultiPolygonGeometryRenderer : DefaultPolygonGeometryRenderer
    {
        public override void Render(IGeometry geometry, IAttributesTable attributes, GLFeatureLayerRenderer layerRenderer,
            string label, bool selected)
        {
            IMultiPolygon multipolygon = geometry as IMultiPolygon;
            foreach (IGeometry polygon in multipolygon.Geometries)
            {
                base.Render(polygon, attributes, layerRenderer, label,selected);
            }
        }

    }

}
