/*
 * Draws line geometries in immediate-mode OpenGL and records clickable screen areas for them.
 * Render wraps the geometry in the current feature and picks one of two public routines. Height
 * lines are drawn in a fixed colour with their vertices marked as points. Base lines use the
 * attribute-driven outline colour and the width from the drawing options. Both routines follow the
 * same steps: a wider highlight when selected, the line itself, one hit box per segment when the
 * layer is interactive, and then a label.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using Core.Layers.Interfaces;
using Core.Utils.Gis;
using static Core.Utils.Gis.Calculations;
using Core.Utils.OpenGL;
using Core.Views.Interfaces;
using GeoAPI.Geometries;
using NetTopologySuite.Features;
using OpenTK;
using OpenTK.Graphics.OpenGL;

namespace Core.Views.OpenGL.LayerRenderers
{
    public class DefaulteLineGeometryRenderer : GeometryTypeRenderer
    {
        protected float _lineWidth = 2f;
        protected Color _lineColor = Color.LightGreen;
        protected bool _showLength = true;
        protected Color _heightLineColor = Color.Yellow;
        protected Color _heightLineComponentColor = Color.Red;
        protected float _selectedLineWidth = 4f;
        protected Color _selectedLineColor = Color.Red;
        /// <summary>
        /// The feature being drawn; RenderHeightLine, RenderBaseLine and RenderLabel take no
        /// arguments and read everything from it, so it must be set before they run.
        /// </summary>
        protected IGLDrawingFeature _currentFeature;
        public bool ShowLength
        {
            get { return _showLength; }
            set { _showLength = value; }
        }

        public override void Render(IGeometry geometry, IAttributesTable attributes, GLFeatureLayerRenderer layerRenderer,
            string label, bool selected)
        {
            _currentFeature = new GLDrawingFeature(geometry, attributes, label, selected);
            _currentFeature.HasHeight = layerRenderer.IsHeightLine(geometry);
            _currentFeature.LayerRenderer = layerRenderer;
            // Starts a fresh hit-box list for each single feature; the routines below append one
            // box per segment.
            screenCoordinates = new List<List<Point>>();
            if (_currentFeature.HasHeight)
            {
                RenderHeightLine();
                // Returning here keeps a height line from also being drawn as a base line.
                return;
            }
            RenderBaseLine();
        }

        public void RenderHeightLine()
        {
            List<Vector3d> glPoints = _currentFeature.LayerRenderer.CalculateGLPoint(_currentFeature.Geometry.Coordinates);
        
            // Unbinding the 2D texture keeps any previously bound texture from being applied to
            // the lines.
            GL.BindTexture(TextureTarget.Texture2D, 0);
            // A selected line first gets a thicker red strip over the same vertices; the normal
            // line is drawn after it at its usual width.
            if (_currentFeature.IsSelected)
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
            }
            GL.LineWidth(_lineWidth);
            GL.Enable(EnableCap.LineSmooth);
            GL.Begin(BeginMode.LineStrip);
            GL.Color4(_heightLineColor);
            foreach (Vector3d point in glPoints)
            {
                GL.Vertex3(point.X, point.Y, point.Z);
            }
        
            GL.End();

            // Each vertex is marked with a 4.5-pixel point in the component colour.
            GL.PointSize(4.5f);
            GL.Begin(BeginMode.Points);
            GL.Color4(_heightLineComponentColor);

            foreach (Vector3d point in glPoints)
            {
                GL.Vertex3(point.X, point.Y, point.Z);
            }
            GL.End();

            //ONLY FOR INTERACTIVE ENGINE
            if (_currentFeature.LayerRenderer.Interactive)
            {

                // One hit box per segment, with GetRange(i, 2) taking the segment's two end
                // points: n points give n - 1 boxes, and a single point gives none.
                for (var i = 0; i < glPoints.Count - 1; i++)
                {
                    var range = glPoints.GetRange(i, 2);
                    screenCoordinates.Add(CalculateBoundingBoxScreenCoordinates(range));
                }
            }
            
            RenderLabel();
        }

        public void RenderBaseLine()
        {
            List<Vector3d> glPoints = _currentFeature.LayerRenderer.CalculateGLPoint(_currentFeature.Geometry.Coordinates);
            GL.BindTexture(TextureTarget.Texture2D, 0);
            if (_currentFeature.IsSelected)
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
                
            }
            // Width comes from the drawing options rather than _lineWidth, and colour comes from
            // the feature's attributes.
            GL.LineWidth(_drawingOptions.LineWidth);
            GL.Enable(EnableCap.LineSmooth);
            GL.Begin(BeginMode.LineStrip);
            // The colour is set inside Begin/End before the first vertex, so the whole strip uses
            // it.
            SetOutline_GLCOLOR(_currentFeature.AttributesTable);
            
            foreach (Vector3d point in glPoints)
            {
                GL.Vertex3(point.X, point.Y, point.Z);
            }
            GL.End();
       
            //ONLY FOR INTERACTIVE ENGINE
            if (_currentFeature.LayerRenderer.Interactive)
            {
             
                for (var i = 0; i < glPoints.Count - 1; i++)
                {
                    var range = glPoints.GetRange(i, 2);
                    screenCoordinates.Add(CalculateBoundingBoxScreenCoordinates(range));
                }
            }
          
            RenderLabel();
        }

        protected virtual void RenderLabel()
        {
            // No label is drawn when text is turned off in the drawing options or the feature has
            // no label.
            if (!_drawingOptions.ShowText || _currentFeature.Label == null) return;

         
            IPoint middlePoint = _currentFeature.Geometry.Centroid;
            // The centroid gives X and Y; Z is the mean vertex height, or 0 with no coordinates,
            // so the text sits at the line's average elevation.
            middlePoint.Z = _currentFeature.Geometry.Coordinates.Length > 0
                ? _currentFeature.Geometry.Coordinates.Average(x => x.Z)
                : 0;
            RenderText(_currentFeature.Label,
                        new NetTopologySuite.Geometries.CoordinateZ(middlePoint.X, middlePoint.Y, middlePoint.Z), _currentFeature.LayerRenderer);
        }

        /// <summary>
        /// Builds a length caption in metres from 3D distances between GIS points, taking X as
        /// longitude, Y as latitude and Z as altitude.
        /// </summary>
        private string GetGeometryString(IGeometry geometry, GLFeatureLayerRenderer layerRenderer)
        {
            Double lineLength = 0;
          
            {

                // For a mixed line only the final segment is measured, which needs at least two
                // coordinates; otherwise every segment's length is summed, and fewer than two
                // coordinates give 0.
                if (layerRenderer.IsMixedLine(geometry))
                {
                    var point1 = new GisPoint
                                     {
                                         Lon = geometry.Coordinates[geometry.Coordinates.Length - 2].X,
                                         Lat = geometry.Coordinates[geometry.Coordinates.Length - 2].Y,
                                         Alt = geometry.Coordinates[geometry.Coordinates.Length - 2].Z
                                     };
                    var point2 = new GisPoint
                                     {
                                         Lon = geometry.Coordinates[geometry.Coordinates.Length - 1].X,
                                         Lat = geometry.Coordinates[geometry.Coordinates.Length - 1].Y,
                                         Alt = geometry.Coordinates[geometry.Coordinates.Length - 1].Z
                                     };

                    lineLength = Calculations.GetDistance3D(point1, point2);
                }else
                    for (int i = 0; i < geometry.Coordinates.Length - 1; i++)
                    {
                        var point1 = new GisPoint
                                         {Lon = geometry.Coordinates[i].X, Lat = geometry.Coordinates[i].Y, Alt = geometry.Coordinates[i].Z};
                        var point2 = new GisPoint
                                         {
                                             Lon = geometry.Coordinates[i + 1].X,
                                             Lat = geometry.Coordinates[i + 1].Y,
                                             Alt = geometry.Coordinates[i + 1].Z
                                         };

                        lineLength += Calculations.GetDistance3D(point1, point2);
                    }

                // The N format follows the current culture's separators and default decimals; in
                // an en-US culture, 1234.5 shows as "length: 1,234.50m".
                return String.Format(CultureInfo.CurrentCulture, "length: {0:N}m", lineLength);
            }
        }
        /// <summary>
        /// Turns one segment into a four-corner quad in window pixels that extends threshold pixels
        /// to each side of the segment, for hit testing. Returns null unless exactly two points are
        /// given, and also when projecting them to window coordinates yields null.
        /// </summary>
        private List<Point> CalculateBoundingBoxScreenCoordinates(List<Vector3d> points)
        {
            var arrBoundingBoxPoints = new List<Point>();
            if (points.Count != 2)
                return null;
            List<Point> recPoints = OpenGLUtils.GetWindowCoordinates(points);
            if (recPoints == null)
                return null;
            var deltaX = recPoints[1].X - recPoints[0].X;
            var deltaY = recPoints[1].Y - recPoints[0].Y;

            // Half-width of the hit box in pixels, so a segment is clickable within about 4 pixels
            // of its line.
            const int threshold = 4;

            // Vertical segment: the corners shift sideways in X.
            if (deltaX == 0)
            {
                 Point p1 = new Point(recPoints[0].X - threshold, recPoints[0].Y);

            
                 Point p2 = new Point(recPoints[0].X + threshold, recPoints[0].Y);

             
                 Point p3 = new Point(recPoints[1].X - threshold, recPoints[1].Y);

             
                 Point p4 = new Point(recPoints[1].X + threshold, recPoints[1].Y);


                 arrBoundingBoxPoints.AddRange(new [] {p1,p2,p4,p3});
            }
            else if (deltaY == 0)
            {
               
                 // Horizontal segment: the corners shift up and down in Y.
                 Point p1 = new Point(recPoints[0].X, recPoints[0].Y-threshold);

            
                 Point p2 = new Point(recPoints[0].X, recPoints[0].Y + threshold);

             
                 Point p3 = new Point(recPoints[1].X, recPoints[1].Y - threshold);

             
                 Point p4 = new Point(recPoints[1].X, recPoints[1].Y + threshold);

                

                arrBoundingBoxPoints.AddRange(new[] { p1, p2, p4, p3 });
            }
            else
            {
                // Angle of the segment in screen space; adding or subtracting π/2 gives the two
                // perpendicular directions.
                var angle = Math.Atan2(deltaY, deltaX);

            
                // Example: from (0,0) to (10,10) the angle is π/4. p1 is (-2.83, 2.83), which the
                // int cast truncates to (-2, 2). The other corners are p2 (2, -2), p3 (7, 12) and
                // p4 (12, 7).
                var p1 =
                     new Point(
                        (int)(recPoints[0].X + (threshold * Math.Cos(angle + Math.PI / 2))),
                        (int)(recPoints[0].Y + (threshold * Math.Sin(angle + Math.PI / 2))));

              
                var p2 = new Point(
                        (int)(recPoints[0].X + (threshold * Math.Cos(angle - Math.PI / 2))),
                        (int)(recPoints[0].Y + (threshold * Math.Sin(angle - Math.PI / 2))));

               
                var p3 = new Point(
                        (int)(recPoints[1].X + (threshold * Math.Cos(angle + Math.PI / 2))),
                        (int)(recPoints[1].Y + (threshold * Math.Sin(angle + Math.PI / 2))));

               
                var p4 = new Point(
                        (int)(recPoints[1].X + (threshold * Math.Cos(angle - Math.PI / 2))),
                        (int)(recPoints[1].Y + (threshold * Math.Sin(angle - Math.PI / 2))));

               
                // The order p1, p2, p4, p3 walks around the quad's edge: both start corners, then
                // both end corners in reverse side order, so the outline does not cross itself.
                arrBoundingBoxPoints.AddRange(new Point[] {p1, p2, p4, p3});
            }
            return arrBoundingBoxPoints;
        }
    }
}
