/*
 * Draws a layer's features as an OpenGL overlay and places text labels at projected screen
 * positions. Render walks the features of the layer set through Layer, but only while Enabled is
 * true. For each feature it picks a drawing path from the geometry type, and for polygons and
 * lines also from whether any coordinate has a Z above zero. A label's world position is projected
 * to window pixels with the current GL matrices, then drawn centred with an OpenTK TextPrinter.
 * The Opacity setter copies the opacity into the alpha of the shared colours, and Close releases
 * the font and the printer.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Core.Layers.Interfaces;
using NetTopologySuite.Features;
using OpenTK;
using OpenTK.Graphics;
using OpenTK.Graphics.OpenGL;
using GeoAPI.Geometries;
using SharpMap.Data;
using Size = System.Drawing.Size;

namespace Core.Layers.GenericOverlay
{
    public class GeometryLayerDisplayRenderer : ILayerRenderer
    {
        private AbstractLayer _layer;
        private Core.Displays.Interfaces.IPlayerControl _display;
        private OpenTK.GLControl _glControl;
        private double _opacity = 0.6;
        private double _height = 2.8;

        /// <summary>
        /// Components are red, green, blue and alpha; UpdateColors overwrites W, the alpha,
        /// whenever Opacity is set.
        /// </summary>
        private Vector4 _fillColor = new Vector4(0f, 0.8f, 0.8f, 0.6f);
        /// <summary>
        /// This colour keeps its own alpha, because UpdateColors does not touch it.
        /// </summary>
        private Vector4 _fillHeightColor = new Vector4(0.8f, 0.8f, 0f, 0.6f);
        private Vector4 _lineColor = new Vector4(0.5f, 1f, 1f, 0.6f);
        private Vector4 _lineHeightColor = new Vector4(1f, 1f, 0f, 0.6f);
        private Vector4 _pointColor = new Vector4(1f, 1f, 0f, 0.6f);

        private System.Drawing.Font _font = new Font("Arial", 10);
        /// <summary>
        /// An alpha of 153 is 0.6 × 255, which matches the default _opacity.
        /// </summary>
        private Color _textColor = Color.FromArgb(153, Color.White);
        /// <summary>
        /// The one printer that every RenderText call shares; Close disposes it.
        /// </summary>
        private TextPrinter _textPrinter = new TextPrinter(TextQuality.High);
        public bool Enabled { get; set; } 

        public double Opacity
        {
            get { return _opacity; }
            set
            {
                _opacity = value;
                UpdateColors();
            }
        }

        private void UpdateColors()
        {
            _pointColor.W = (float)_opacity;
            _fillColor.W = (float)_opacity;
            _lineColor.W = (float)_opacity;
            // The cast truncates, so opacity 0.5 gives 127. Color.FromArgb throws for an alpha
            // outside 0–255, so Opacity must stay within 0..1.
            _textColor = Color.FromArgb((int)(_opacity * 255), Color.White);
        }

        public void Dispose()
        {
            
        }

        public ICanRenderLayers Viewer { get; set; }
        public bool Visible { get; set; }
        public bool Interactive { get; set; }
        public string Name { get; set; }
        public Dictionary<string, object> Options { get; set; }

        /// <summary>
        /// Options is not created by this class, so it must be assigned before SetOption or
        /// ClearOption is called.
        /// </summary>
        public virtual void SetOption(string option, object value)
        {
            Options[option] = value;
        }

        public virtual void ClearOption(string option)
        {
            // Removing a key that is not present returns false and does not throw.
            Options.Remove(option);
        }

        public void UpdateRenderParameters()
        {
            
        }

        public GeometryLayerDisplayRenderer()
        {
           
        }

        public void Render()
        {
            // Enabled is an auto-property that starts false, so nothing is drawn until a caller
            // turns it on.
            if (Enabled)
            {
                // Layer must hold an AbstractLayer before Render runs with Enabled true, or _layer
                // is null here.
                foreach (var feature in _layer.FeatureCollection.Features)
                {
                    Render(feature);
                }
            }
        }

        private void Render(Feature f)
        {
            // Unbinds any 2D texture, so geometry is not drawn with a texture left bound by
            // earlier drawing such as text.
            GL.BindTexture(TextureTarget.Texture2D, 0);
            // Checks run in the order polygon, point, line, and ILinearRing also passes the line
            // test. Geometries that match none of the three, such as collections, are skipped.
            if (f.Geometry is IPolygon)
            {
                if (ContainsHeightData(f.Geometry))
                {
                    RenderHeightPolygon(f.Geometry as IPolygon, f.Attributes);
                }
                else
                {
                    RenderPolygon(f.Geometry as IPolygon, f.Attributes);
                }
            }
            else if (f.Geometry is IPoint)
            {
                RenderPoint(f.Geometry as IPoint, f.Attributes);
            }
            else if (f.Geometry is ILineString)
            {
                if (ContainsHeightData(f.Geometry))
                {
                    RenderHeightLine(f.Geometry as ILineString, f.Attributes);
                }
                else
                {
                    RenderLine(f.Geometry as ILineString, f.Attributes);
                }
            }
        }

        private void RenderHeightPolygon(IPolygon p, NetTopologySuite.Features.IAttributesTable iAttributesTable)
        {

        }

        private void RenderLine(ILineString iLineString, NetTopologySuite.Features.IAttributesTable iAttributesTable)
        {
            
        }

        private void RenderHeightLine(ILineString iLineString, NetTopologySuite.Features.IAttributesTable iAttributesTable)
        {

        }

        private bool ContainsHeightData(IGeometry geometry)
        {
            // Coordinates (1,2,0) and (3,4,5) give true. A NaN Z, as on 2D coordinates, fails the
            // > 0 test, so flat data and data with Z at or below zero are treated alike.
            return geometry.Coordinates.Any(c => c.Z > 0);
        }

        private void RenderPoint(IPoint p, NetTopologySuite.Features.IAttributesTable iAttributesTable)
        {

        }

        private void RenderPolygon(IPolygon p, NetTopologySuite.Features.IAttributesTable iAttributesTable)
        {

        }

        private void RenderText(string text, IPoint iPoint)
        {

        }

        /// <summary>
        /// The GL matrices are read at call time, so this must run while the same modelview and
        /// projection used for drawing are current.
        /// </summary>
        private  PointF? GetWindowCoordinates(Vector3 v)
        {
            double[] modelMatrix = new double[16];
            double[] projMatrix = new double[16];
            int[] viewport = new int[4];
            Vector3 window = new Vector3(0,0,0);

            GL.GetDouble(GetPName.ModelviewMatrix, modelMatrix);
            GL.GetDouble(GetPName.ProjectionMatrix, projMatrix);
            GL.GetInteger(GetPName.Viewport, viewport);

            int ret = Glu.Project(v, modelMatrix, projMatrix, viewport, out window);
            // Glu.Project returns 0 when it fails. A window depth above 1 lies outside the default
            // 0..1 depth range, so no label is drawn for it.
            if (ret == 0 || window.Z > 1)
            {
                return null;
            }
            // GL puts the window origin at the bottom left, while the text position is measured
            // from the top. With a viewport height of 600 and window.Y of 100, the result is 500.
            return new PointF(window.X, viewport[3] - window.Y);
        }

        private void RenderText(string text, Vector3 v)
        {
            var windowCoordinates = GetWindowCoordinates(v);
            if (windowCoordinates.HasValue)
            {
                RenderText(text, windowCoordinates.Value.X, windowCoordinates.Value.Y);
            }
        }

        private void RenderText(string text, float x, float y)
        {
            // Saving and restoring the modelview matrix around Begin/End keeps the printer's
            // matrix changes from leaking into later geometry drawing.
            GL.MatrixMode(MatrixMode.Modelview);
            GL.PushMatrix();
            _textPrinter.Begin();
            var te = _textPrinter.Measure(text, _font);
            // The rectangle has zero size and only gives a position. For text 40 wide and 12 high
            // at (100,50), the origin is (80,56): centred horizontally and moved down half a line.
            var rf = new RectangleF(x - te.BoundingBox.Width/2, y + te.BoundingBox.Height/2, 0, 0);
            _textPrinter.Print(text, _font, _textColor, rf, TextPrinterOptions.NoCache);
            _textPrinter.End();
            GL.PopMatrix();
        }

        public void Init()
        {
          
        }

        public void Close()
        {
            // After Close, RenderText can no longer be used, since its font and printer are gone.
            _font.Dispose();
            _textPrinter.Dispose();
        }

        /// <summary>
        /// Names not listed are ignored. "display" and "glcontrol" use as-casts, so a value of the
        /// wrong type is stored as null.
        /// </summary>
        public void SetOptions(string name, object value)
        {

            switch (name)
            {
                case "display":
                    {
                        _display = value as Displays.Interfaces.IPlayerControl;
                        return;
                    }
                case "glcontrol":
                    {
                        _glControl = value as GLControl;
                        return;
                    }
                case "height":
                    {
                        // Unboxing needs a boxed double; a boxed int throws InvalidCastException.
                        _height = (double)value;
                        return;
                    }
                case "fillcolor":
                    {
                        // The value must be a boxed Color, or the unboxing cast throws.
                        var color = (Color)value;
                        return;
                    }
            }
        }

        public object GetOptionValue(string name)
        {
            return null;
        }

        /// <summary>
        /// A value that is not an AbstractLayer is stored as null, and the getter then returns
        /// null.
        /// </summary>
        public ILayer Layer { get { return _layer; } set { _layer = value as AbstractLayer; } }

        public event FeatureDoubleClickedDelegate FeatureDoubleClicked;

        public event FeatureClickedDelegate FeatureClicked;
    }

    /// <summary>
    /// The concrete AbstractLayer that the map renderers fill with features copied from a source
    /// layer.
    /// </summary>
    public class MyGeometryLayer : AbstractLayer
    {
        public MyGeometryLayer(string name) : base(name)
        {
        }
    }
}
