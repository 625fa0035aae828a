/*
 * Draws one polygon with OpenGL: the stencil buffer marks its interior, holes included, and a
 * blended fill then paints only the marked pixels. An optional red selection outline and a normal
 * outline follow, and a label can be drawn at the centroid. Render must be called per polygon,
 * because it resets the collected window coordinates and sets up the stencil state that
 * RenderPolygon relies on.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Core.Utils.OpenGL;
using GeoAPI.Geometries;
using OpenTK;
using OpenTK.Graphics.OpenGL;
using NetTopologySuite.Features;
using Color = System.Drawing.Color;

namespace Core.Views.OpenGL.LayerRenderers
{
    public class StencilBufferPolygonGeometryRenderer : GeometryTypeRenderer
    {
        float _lineWidth = 1;
        Color _lineColor = Color.Yellow;
        Color _fillColor = Color.FromArgb(64, Color.LightGreen.R, Color.LightGreen.G, Color.LightGreen.B);

        float _selectedLineWidth = 4;
        Color _selectedLineColor = Color.Red;
        private bool useStencil = false;

        public Region WindowsDrawRegion { get; set; }

        // Rendering with stencil
        public override void Render(IGeometry geometry, IAttributesTable attributes, GLFeatureLayerRenderer layerRenderer, string label, bool selected)
        {
            // The list is reset on every call, so it only ever holds the coordinates of the
            // polygon just drawn.
            screenCoordinates = new List<List<System.Drawing.Point>>();
            // The geometry must be an IPolygon, because a null result here is dereferenced in
            // RenderPolygon.
            RenderPolygon(geometry as IPolygon, attributes, layerRenderer, label, selected);
        }

        void EnableStencilBuffer()
        {
            GL.Enable(EnableCap.StencilTest);
            GL.Disable(EnableCap.DepthTest);
            GL.ClearStencil(0);
            GL.StencilMask(1);
            GL.Clear(ClearBufferMask.StencilBufferBit);
            GL.ColorMask(false, false, false, false);
            // Every fragment fails the Never test, so the fail action applies: each covering
            // fragment flips stencil bit 0 and writes no color.
            GL.StencilFunc(StencilFunction.Never, 0, 1);
            GL.StencilOp(StencilOp.Invert, StencilOp.Invert, StencilOp.Invert);
        }

        void DisableStencilBuffer()
        {
            GL.Disable(EnableCap.StencilTest);
        }

        /// <summary>
        /// A fan from the first vertex can overlap itself on concave rings. This is acceptable
        /// because the stencil pass counts coverage parity, leaving bit 1 only where a pixel is
        /// covered an odd number of times.
        /// </summary>
        void DrawPoly(List<Vector3d> vertices)
        {
            GL.Begin(BeginMode.TriangleFan);
            vertices.ForEach(v =>
                            {
                                GL.Vertex3(v.X, v.Y, v.Z);
                            });
            GL.End();
        }

        void FillRegion(NetTopologySuite.Features.IAttributesTable table)
        {
            GL.ColorMask(true, true, true, true);
            // From here on, only pixels with stencil bit 1 (inside the exterior and outside every
            // hole) receive color.
            GL.StencilFunc(StencilFunction.Equal, 1, 1);
            GL.StencilOp(StencilOp.Keep, StencilOp.Keep, StencilOp.Keep);
            SetFill_GLCOLOR(table);
        }

        void RenderPolygon(IPolygon p, IAttributesTable attributesTable, GLFeatureLayerRenderer layerRenderer, string label, bool selected)
        {
            WindowsDrawRegion = new Region();
            var vertices = layerRenderer.CalculateGLPoint(p.ExteriorRing.Coordinates);
            EnableStencilBuffer();
            GL.Color3(0, 255, 0);
            DrawPoly(vertices);
            // Each hole toggles the parity bit back, so the fill leaves it open.
            foreach (var hole in p.InteriorRings)
            {
                DrawPoly(layerRenderer.CalculateGLPoint(hole.Coordinates));
            }
            FillRegion(attributesTable);

            GL.Enable(EnableCap.Blend);
            GL.BlendFunc(BlendingFactorSrc.SrcAlpha, BlendingFactorDest.OneMinusSrcAlpha);
            // The exterior fan covers every stencilled pixel, so redrawing it serves as the cover
            // geometry for the fill.
            DrawPoly(vertices);
            GL.Disable(EnableCap.Blend);
            // The stencil test is turned off before the outlines, so the lines are not clipped to
            // the filled area.
            DisableStencilBuffer();

            // Draw selection
            if (selected)
            {
                GL.LineWidth(_selectedLineWidth);
                GL.Enable(EnableCap.LineSmooth);
                GL.Begin(BeginMode.LineLoop);
                GL.Color4(_selectedLineColor);
                foreach (var v in vertices)
                {
                    GL.Vertex3(v.X, v.Y, v.Z);
                }
                GL.End();
            }

            //outline
            GL.Enable(EnableCap.LineSmooth);
            GL.LineWidth(_drawingOptions.LineWidth);
            GL.Begin(BeginMode.LineLoop);
            SetOutline_GLCOLOR(attributesTable);
            vertices.ForEach(v =>
                                 {

                                     GL.Vertex3(v.X, v.Y, v.Z);
                                 });
            GL.End();
            GL.Disable(EnableCap.LineSmooth);

            if (layerRenderer.Interactive)
            {
                // Only the exterior ring is recorded, in window coordinates.
                screenCoordinates.Add(Core.Utils.OpenGL.OpenGLUtils.GetWindowCoordinates(vertices));
            }

            // The label height is the mean Z of all vertices. For example, Z values 0, 0, 3 and 3
            // give 1.5. With no coordinates the height is 0.
            var center = p.Coordinates.Any()
                             ? p.Coordinates.Average(x => x.Z)
                             : 0;


            if (label != null)
            {
                 RenderText(label, new NetTopologySuite.Geometries.CoordinateZ(p.Centroid.X, p.Centroid.Y, center), layerRenderer);
            }
        }

        void RenderHeightPolygon(IPolygon iPolygon, IAttributesTable iAttributesTable, GLFeatureLayerRenderer layerRenderer)
        {
            
        }
    }
}
