/*
 * Holds one step of an optical flow track: a 3D Line plus the OpticalFlowTracker passed to its
 * constructor. Dispose releases nothing, so disposing a step leaves its Line and tracker reference
 * untouched.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using Core.Layers.Interfaces;
using Core.Layers.Types;
using Core.Utils.Math.Geometry;
using Core.Utils.OpenGL;
using Core.Views.Interfaces;
using ObneNex.Interfaces;
using NetTopologySuite.Features;
using OpenTK;
using OpenTK.Graphics;
using Point = System.Drawing.Point;
using Color = System.Drawing.Color;
using MathHelper = OpenTK.MathHelper;

namespace Core.Views.OpenGL.LayerRenderers
{
    class OpticalFlowStep : IDisposable
    {
        #region interface
        public OpticalFlowStep(OpticalFlowTracker parent)
        {
            _parent = parent;
        }

        public Line3d Line { get; set; }
        #endregion
        #region member variables
        private OpticalFlowTracker _parent;
        #endregion

        public void Dispose()
        {
        }
    }
}
