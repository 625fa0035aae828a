/*
 * Draws a multi-line-string by splitting it into its parts and drawing each part with the line
 * routines inherited from the single-line renderer. Each part becomes the current feature, then
 * goes to the height-line or base-line routine according to the layer renderer's test on that
 * part.
 */
using GeoAPI.Geometries;
using NetTopologySuite.Features;

namespace Core.Views.OpenGL.LayerRenderers
{
    public class DefaultMultiLineStringRenderer : DefaulteLineGeometryRenderer
    {
        public override void Render(IGeometry geometry, IAttributesTable attributes, GLFeatureLayerRenderer layerRenderer,
            string label, bool selected)
        {
           
            ShowLength = false;
            IMultiLineString multiLineString = geometry as IMultiLineString;
            // Reset once before the loop, so the hit boxes added by every part build up in one
            // list.
            screenCoordinates = new System.Collections.Generic.List<System.Collections.Generic.List<System.Drawing.Point>>();
            foreach (IGeometry singleLineString in multiLineString.Geometries)
            {
                // The draw routines take no arguments and read _currentFeature, so it must be
                // replaced before each call.
                _currentFeature = new GLDrawingFeature(singleLineString,attributes,label, selected);

                _currentFeature.HasHeight = layerRenderer.IsHeightLine(geometry);
                _currentFeature.LayerRenderer = layerRenderer;
                if (layerRenderer.IsHeightLine(singleLineString))
                {
                    RenderHeightLine();
                }
                else
                {
                    RenderBaseLine();
                }
            }
        }

    }
}
