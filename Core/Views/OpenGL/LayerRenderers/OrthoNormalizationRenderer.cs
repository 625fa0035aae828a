/*
 * Draws the edit layer's current edit feature through the base class's per-geometry-type
 * renderers, and keeps the first list of screen points that renderer produced so callers can read
 * where the feature landed on screen. Setting MeasurementMode to anything but None switches the
 * interaction control's cursor to a cross, and None switches it back to the default. The cursor
 * only changes once SetInteractionControl has supplied a control.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Core.Layers.Interfaces;
using Core.Layers.Styling;
 
using Core.Utils.Types;
using GeoAPI.CoordinateSystems;
using GeoAPI.Geometries;
using ObneNex.Interfaces;
using Bitmap = System.Drawing.Bitmap;
using Color = System.Drawing.Color;
using Point = System.Drawing.Point;

namespace Core.Views.OpenGL.LayerRenderers
{
    /// <summary>
    /// Renderer that renders the feature currently being edited.
    /// </summary>
    public class OrthoNormalizationRenderer : GLFeatureLayerRenderer
    {
        private readonly IEditLayer _layer;
        private readonly IFeatureSelectionManager _selectionManager;
        private readonly ICursorManager _cursorManager;
        private readonly IScreenToWorldTransformation _transformation;

        private bool _inMeasurementMode;
        private MeasurementMode _measurementMode;

        public MeasurementMode MeasurementMode 
        { 
            get { return _measurementMode; } 
            set 
            {
                // Assigning the current value again does nothing, so the cursor is touched only on
                // a real change. A change made while Control is null leaves the cursor as it is,
                // even after a control is set later.
                if (_measurementMode!=value)
                {
                    _measurementMode = value;
                    _inMeasurementMode = _measurementMode != MeasurementMode.None;
                    UpdateCursor();
                }
            }
        }

        public OrthoNormalizationRenderer(GLFeatureLayerRendererParameters parameters)
            : base(parameters)
        {
            // The cast throws InvalidCastException when the supplied layer is not an IEditLayer,
            // so this renderer can only be built for edit layers.
            _layer = (IEditLayer)parameters.Layer;
            _selectionManager = parameters.SelectionManager;
            _cursorManager = parameters.CursorManager;
            _transformation = parameters.Transformation;
            ScreenCoordinates = new List<Point>();

            FeatureRenderEnabled = true;
             
        }

        public IMediator Mediator { get; set; }

        public Control Control { get; set; }

        public override void UpdateRenderParameters()
        {
        }

        public override void SetInteractionControl(Control ctrl)
        {
            Control = ctrl;
        }


        public override void Render()
        {
            // Layer and Visible come from the base class; FeatureRenderEnabled starts true in the
            // constructor.
            if (Layer == null || !Visible || !FeatureRenderEnabled)
            {
                return;
            }
            
            // Render currently editing feature        
            if (_layer.EditFeature != null)
            {
                // The geometry drawn is the wrapped feature's geometry, while RenderSingleFeature
                // also requires the edit feature's own Geometry to be non-null.
                RenderSingleFeature(_layer.EditFeature, _layer.EditFeature.Feature.Geometry);

            }
        }

        private void RenderSingleFeature(IEditFeature f, IGeometry g)
        {
            if (f == null || f.Geometry == null || g == null)
            {
                return;
            }

            // A geometry type with no registered renderer draws nothing and leaves
            // ScreenCoordinates unchanged.
            if (_geometryTypeRenderers.ContainsKey(g.GeometryType))
            {
                _geometryTypeRenderers[g.GeometryType].Render(g, f.Attributes, this, "", false);
                if (_geometryTypeRenderers[g.GeometryType].screenCoordinates != null && _geometryTypeRenderers[g.GeometryType].screenCoordinates.Count > 0)
                {
                    // Only the first list is kept. After this assignment ScreenCoordinates is the
                    // same list object the geometry renderer holds, so a later Clear empties that
                    // list too.
                    ScreenCoordinates = _geometryTypeRenderers[g.GeometryType].screenCoordinates[0];
                }
                else
                {
                    ScreenCoordinates.Clear();
                }
            }
        }
 
        public bool FeatureRenderEnabled { get;  set; }

        public List<Point> ScreenCoordinates { get; private set; }

        private void UpdateCursor()
        {
            if (Control == null)
            {
                return;
            }
            if (_inMeasurementMode)
            {
                Control.Cursor = Cursors.Cross;
            }
            else
            {
                Control.Cursor = Cursors.Default;
            }            
        }
    }
}
