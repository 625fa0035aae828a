using System;
using System.Collections.Generic;

using GeoAPI.Geometries;
using NetTopologySuite.Features;
using OpenTK.Graphics.OpenGL;

using Core.Utils.Types;
using Core.Displays.Interfaces;
using Core.Layers.Interfaces;

using Vector3 = OpenTK.Vector3;

namespace Core.Layers.GenericOverlay
{
    public class CrossLayerDisplayRenderer : ILayerRenderer
    {
        private string _name = "Cross layer for calibration";
        private double _opacity = 1.0;

        public ILayer Layer { get; set; }

        /// <summary>
        /// Enable flag.
        /// </summary>
        public bool Enabled { get; set; }

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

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

        private bool _compassMode = false;

        private IPlayerControl _display;

        /// <summary>
        /// Both circles are filled only by Init, so calling Init twice doubles the points.
        /// </summary>
        private List<Vector3> _zyCircle = new List<Vector3>(); private List<Vector3> _xzCircle = new List<Vector3>();

        /// <summary>
        /// Unlike the axis renderer, this one starts enabled.
        /// </summary>
        public CrossLayerDisplayRenderer() { Enabled = true; }

        /// <summary>
        ///  Render the overlay on top of the visualization of the features.
        /// </summary>
        public void Render()
        {
            if (Enabled)
            {
                RenderAzimuthAndPitchZero();
            }
        }

        /// <summary>
        /// Allocate and initialize optional internal resources.
        /// </summary>
        public void Init()
        {
            // Steps of 8 degrees give 45 points per circle, at 0, 8, ... 352 degrees, leaving the
            // closing gap for a line loop to join.
            for (int a = 0; a < 360; a += 8)
            {
                // Each point lies on a unit circle: a = 90 gives (0, 1, 0) here and (1, 0, 0) in
                // the xz circle.
                _zyCircle.Add(new Vector3(0, (float)Math.Sin((a * Math.PI) / 180.0f), (float)Math.Cos((a * Math.PI) / 180.0f)));
                _xzCircle.Add(new Vector3((float)Math.Sin((a * Math.PI) / 180.0f), 0, (float)Math.Cos((a * Math.PI) / 180.0f)));
            }
        }

        /// <summary>
        /// Free internal resources allocated by the layer renderer.
        /// </summary>
        public void Close() { }

        /// <summary>
        /// Names other than "mode" and "display" are ignored without error.
        /// </summary>
        public void SetOptions(string name, object value)
        {
            switch (name)
            {
                case "mode":
                    var s = value as string;

                    // Any value other than the exact string "compass", including null or a
                    // non-string, turns compass mode off.
                    _compassMode = (s == "compass");

                    break;
                case "display":
                    // A value that is not an IPlayerControl sets the display to null instead of
                    // throwing.
                    _display = value as IPlayerControl;
                    break;
            }
        }

        public object GetOptionValue(string name)
        {
            return null;
        }

        private void RenderAzimuthAndPitchZero()
        {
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
