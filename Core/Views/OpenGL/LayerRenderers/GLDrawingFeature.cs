/*
 * Wraps a feature for the IGLDrawingFeature interface; the constructor fills only geometry,
 * attributes, label and selection, and every other property keeps its default until a caller
 * assigns it.
 */
using System.Drawing;
using Core.Layers.Interfaces;
using Core.Utils.OpenGL;
using Core.Utils.Types;
using Core.Views.Interfaces;
using OpenTK;
using ObneNex.Interfaces;
using NetTopologySuite.Features;

namespace Core.Views.OpenGL.LayerRenderers
{
    /// <summary>
    /// Holds a feature's geometry, attributes, label and selection state for drawing.
    /// </summary>
    public class GLDrawingFeature : IGLDrawingFeature
    {
        /// <summary>
        /// The attributes argument must not be null, because GetNames is called on it.
        /// </summary>
        public GLDrawingFeature(IGeometry geometry, IAttributesTable attributes,
            string label, bool selected)
        {
            IsSelected = selected;
            AttributesTable = attributes;
            Geometry = geometry;
            // Stays false unless a caller sets it after construction.
            HasColorAttribute = false;
            Label = label;

            var names = attributes.GetNames();
        }


        #region IGLDrawingFeature Members

        public bool HasColorAttribute { get; set; }

        public bool IsSelected { get; set; }

        public bool HasHeight { get; set; }

        public string Label { get; set; }

        public IGeometry Geometry { get; set; }

        public IAttributesTable AttributesTable { get; set; }
        /// <summary>
        /// Unassigned colors read as Color.Empty, the default value of the Color struct.
        /// </summary>
        public Color AttributeColor { get; set; }
        public Color BorderColor { get; set; }
        public Color FillColor { get; set; }
        /// <summary>
        /// Stays null until a caller links the feature to its layer renderer.
        /// </summary>
        public IGLFeatureLayerRenderer LayerRenderer { get; set; }

        #endregion
    }
}
