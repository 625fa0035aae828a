using System.Collections.Generic;
using System.Drawing;

using GeoAPI.Geometries;
using NetTopologySuite.Features;
using OpenTK.Graphics.OpenGL;
using SharpMap.Data;

using Core.Utils.Types;
using Core.Layers.Interfaces;

namespace Core.Layers.GenericOverlay
{
    /// <summary>
    /// Class that draws a simple axis at (0,0,0).
    /// Useful to see the orientation of the camera, focalplane, sensors, etc.
    /// </summary>
    public class AxisLayerDisplayLayerRenderer : ILayerRenderer
    {
        public ILayer Layer { get; set; }

        /// <summary>
        /// Enable flag.
        /// </summary>
        public bool Enabled { get; set; }

        /// <summary>
        /// This default name is shown to users and documents the colour convention used by
        /// RenderAxis.
        /// </summary>
        private string _name = "Simple Axis Layer (RGB = xyz, light colors are positive)";

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        private double _opacity = 1.0;

        /// <summary>
        /// The opacity to use when rendering this dataset.
        /// </summary>
        public double Opacity
        {
            get { return _opacity; }
            set { _opacity = value; }
        }


        /// <summary>
        /// Back pointer to the viewer that holds this dataset.
        /// </summary>
        public ICanRenderLayers Viewer { get; set; }

        public bool Visible { get; set; }

        public bool Interactive { get; set; }

        public Dictionary<string, object> Options { get; set; }

        public virtual void SetOption(string option, object value)
        {
            // Options is never created in this class, so it must be assigned before SetOption or
            // ClearOption is called or they throw.
            Options[option] = value;
        }

        public virtual void ClearOption(string option)
        {
            Options.Remove(option);
        }

        /// <summary>
        /// Called when the viewer this layer is being actively displayed.
        /// </summary>
        public void UpdateRenderParameters()
        {
        }

        /// <summary>
        /// Allocate and initialize optional internal resources.
        /// </summary>
        public void Init()
        {
        }

        /// <summary>
        /// Free internal resources allocated by the layer renderer.
        /// </summary>
        public void Close()
        {
        }

        /// <summary>
        ///  Render the overlay on top of the visualization of the features.
        /// </summary>
        public void Render()
        {
            if (Enabled)
            {
                // Only Enabled is checked; Visible has no effect on drawing in this class.
                RenderAxis();
            }
        }

        private void RenderAxis()
        {
            // The point size is GL state and stays in effect for whatever is drawn after this
            // renderer.
            GL.PointSize(30.0f); // must be large for the points to appear
            GL.Begin(BeginMode.Points);
                // Each axis gets a dark point at -1 and a light point at +1, matching the name:
                // red is x, green is y, blue is z.
                GL.Color4(Color.DarkRed); GL.Vertex3(-1, 0, 0);
                GL.Color4(Color.Red);     GL.Vertex3(1, 0, 0);

                GL.Color4(Color.DarkGreen); GL.Vertex3(0, -1, 0);
                GL.Color4(Color.LightGreen);  GL.Vertex3(0, 1, 0);

                GL.Color4(Color.DarkBlue); GL.Vertex3(0, 0, -1);
                GL.Color4(Color.Blue); GL.Vertex3(0, 0, 1);

                // Opacity is not applied here; colours are drawn fully opaque whatever value is
                // set.
                GL.End();
        }

        /// <summary>
        /// Dispose of all resources in use by this viewer.
        /// </summary>
        public void Dispose()
        {
        }

        public event FeatureDoubleClickedDelegate FeatureDoubleClicked;

        public event FeatureClickedDelegate FeatureClicked;
    }
}
