/*
 * Draws one polygon in immediate-mode OpenGL: a thick highlight outline when selected, a
 * translucent fill, then outlines of the outer ring and each hole, and finally an optional label.
 * The layer renderer first turns each ring into GL coordinates. Holes are cut out of the fill with
 * the stencil buffer. When the layer renderer is interactive, the outer ring's window coordinates
 * are stored for hit testing.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Core.Layers.Interfaces;
using Core.Utils.OpenGL;
using GeoAPI.Geometries;
using NetTopologySuite.Features;
using OpenTK;
using OpenTK.Graphics.OpenGL;

namespace Core.Views.OpenGL.LayerRenderers
{
    public class DefaultPolygonGeometryRenderer : GeometryTypeRenderer
    {
        private float _lineWidth = 1f;
        private Color _lineColor = Color.Yellow;
        /// <summary>
        /// Half of 128 gives an alpha of 64 out of 255, about one quarter opaque.
        /// </summary>
        private Color _fillColor = Color.FromArgb(128/2, Color.LightGreen);
        private float _selectedLineWidth = 4f;
        private Color _selectedLineColor = Color.Red;
        public Region WindowsDrawRegion { get; set; }
        public override void Render(IGeometry geometry, IAttributesTable attributes, GLFeatureLayerRenderer layerRenderer,
            string label, bool selected)
        {
            screenCoordinates = new List<List<Point>>();
            RenderPolygon(geometry as IPolygon, attributes, layerRenderer, label,selected);
        }

        private void RenderPolygon(IPolygon p, IAttributesTable attributesTable,
            GLFeatureLayerRenderer layerRenderer, string label, bool selected)
        {
            // A new empty region is created each time a polygon is drawn.
            WindowsDrawRegion = new Region();
            
            
            // The outer ring and each inner ring (hole) are kept as separate vertex sequences.
            List<Vector3d> glPoints = layerRenderer.CalculateGLPoint(p.ExteriorRing.Coordinates);
            List<List<Vector3d>> glHoles = p.InteriorRings.Select(r => layerRenderer.CalculateGLPoint(r.Coordinates)).ToList();
            // Selected polygons first get a thick red outline, drawn as a strip through the outer
            // ring and as closed loops around each hole.
            if (selected)
            {
                GL.LineWidth(_selectedLineWidth);
                GL.Enable(EnableCap.LineSmooth);
                GL.Begin(BeginMode.LineStrip);
                GL.Color4(_selectedLineColor);
                foreach (var point in glPoints)
                {
                    GL.Vertex3(point.X, point.Y, point.Z);
                }
                GL.End();
                foreach (var hole in glHoles)
                {
                    GL.Begin(BeginMode.LineLoop);
                    foreach (var point in hole)
                    {
                        GL.Vertex3(point.X, point.Y, point.Z);
                    }
                    GL.End();
                }
            }
           
            // Standard alpha blending, so a fill colour with alpha below 255 lets what is behind
            // it show through.
            GL.Enable(EnableCap.Blend);
            GL.BlendFunc(BlendingFactorSrc.SrcAlpha, BlendingFactorDest.OneMinusSrcAlpha);
            if (glHoles.Count > 0)
            {
                // Mark hole areas in the stencil buffer so the fill skips them.
                GL.Enable(EnableCap.StencilTest);
                // Cleared for each polygon that has holes, so marks left by an earlier polygon's
                // holes cannot cut into this fill.
                GL.Clear(ClearBufferMask.StencilBufferBit);
                // Colour and depth writes are off, so the hole fans change only the stencil
                // buffer.
                GL.ColorMask(false, false, false, false);
                GL.DepthMask(false);
                GL.StencilFunc(StencilFunction.Always, 0, 1);
                // Each hole fragment that gets written inverts its stencil value, so bit 0 ends up
                // set where a pixel was covered an odd number of times.
                GL.StencilOp(StencilOp.Keep, StencilOp.Keep, StencilOp.Invert);
                foreach (var hole in glHoles)
                {
                    GL.Begin(BeginMode.TriangleFan);
                    foreach (var point in hole)
                    {
                        GL.Vertex3(point.X, point.Y, point.Z);
                    }
                    GL.End();
                }
                GL.ColorMask(true, true, true, true);
                GL.DepthMask(true);
                // From here on, only pixels whose stencil bit 0 is still 0 receive the fill, which
                // means pixels outside the holes.
                GL.StencilFunc(StencilFunction.Equal, 0, 1);
                GL.StencilOp(StencilOp.Keep, StencilOp.Keep, StencilOp.Keep);
            }
            GL.Begin(BeginMode.Polygon);
            // The fill colour is set inside Begin/End before the first vertex, so it applies to
            // every vertex of the fill.
            SetFill_GLCOLOR(attributesTable);

            foreach (Vector3d point in glPoints)
            {
                GL.Vertex3(point.X, point.Y, point.Z);
            }
           
            GL.End();
            if (glHoles.Count > 0)
            {
                GL.Disable(EnableCap.StencilTest);
            }


            // Blending is turned off before the outlines, so they are drawn without blending.
            GL.Disable(EnableCap.Blend);

            GL.Enable(EnableCap.LineSmooth);
            GL.LineWidth(_drawingOptions.LineWidth);
            GL.Begin(BeginMode.LineLoop);
             SetOutline_GLCOLOR(attributesTable);

            foreach (Vector3d point in glPoints)
            {
                GL.Vertex3(point.X, point.Y, point.Z);
            }
            GL.End();
            foreach (var hole in glHoles)
            {
                GL.Begin(BeginMode.LineLoop);
                foreach (Vector3d point in hole)
                {
                    GL.Vertex3(point.X, point.Y, point.Z);
                }
                GL.End();
            }
 
            GL.Disable(EnableCap.LineSmooth);

           
              //ONLY FOR INTERACTIVE ENGINE
            if (layerRenderer.Interactive)
            {
                // Only the outer ring is recorded; holes add nothing to the hit-test outline.
                screenCoordinates.Add(OpenGLUtils.GetWindowCoordinates(glPoints));
            }
         
            // The label sits at the centroid in X and Y and at the mean Z of all vertices,
            // including hole vertices; a polygon with no coordinates gives Z 0.
            double middlePointZ = p.Coordinates.Any() ? p.Coordinates.Average(x => x.Z) : 0;
            if (label != null)
            {
                RenderText(label,
                                 new NetTopologySuite.Geometries.CoordinateZ(p.Centroid.X, p.Centroid.Y, middlePointZ), layerRenderer);
            }

        }


        private void RenderHeightPolygon(IPolygon iPolygon, IAttributesTable iAttributesTable, GLFeatureLayerRenderer layerRenderer)
        {
            
        }
    }
}
