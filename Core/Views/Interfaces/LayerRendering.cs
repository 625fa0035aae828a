using System.Collections.Generic;
using System.Drawing;
using Core.Layers.Interfaces;
using Core.Layers.Interfaces.Rendering;
using NetTopologySuite.Features;
using OpenTK;

namespace Core.Views.Interfaces
{
    /// <summary>
    /// Draws a layer into the current OpenGL context.
    /// </summary>
    public interface IGLLayerRenderer : ILayerRenderer, IGLRenderer
    {
    }

    /// <summary>
    /// Draws the features of a layer on the sphere around the camera.
    /// </summary>
    public interface IGLFeatureLayerRenderer : IGLLayerRenderer
    {
        /// <summary>
        /// The features drawn under a point of the render control.
        /// </summary>
        List<Feature> GetFeaturesUnderPoint(Point point);

        /// <summary>
        /// The OpenGL position of a world coordinate.
        /// </summary>
        Vector3d CalculateGLPoint(Coordinate p);

        List<Vector3d> CalculateGLPoint(Coordinate[] points);
    }

    /// <summary>
    /// A feature as a layer renderer draws it.
    /// </summary>
    public interface IGLDrawingFeature
    {
        IGeometry Geometry { get; }

        IAttributesTable AttributesTable { get; }

        string Label { get; }

        bool IsSelected { get; }

        /// <summary>
        /// Whether the geometry carries heights to draw.
        /// </summary>
        bool HasHeight { get; set; }

        IGLFeatureLayerRenderer LayerRenderer { get; set; }
    }
}
