/*
 * Draws a colored point cloud taken by reflection from the layer's Model property. The cloud is
 * shifted so that the entry at CurrentFrameIndex in CameraPositions becomes the origin. The
 * constructor looks up the Model, CameraPositions and CameraDirections properties by name, and
 * Render reads their values each frame. CurrentFrameIndex must be a valid index into the camera
 * positions list.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Core.Layers.Interfaces;
using Core.Utils.Math.Geometry;
using Core.Utils.Types;
using OpenTK.Graphics;
using OpenTK.Graphics.OpenGL;
using OpenTK;
using Color = System.Drawing.Color;

namespace Core.Views.OpenGL.LayerRenderers
{
    public class Model3DLayerRenderer : GLFeatureLayerRenderer
    {
        #region private fields

        private PropertyInfo _modelPropInfo;
        private PropertyInfo _camPosPropInfo;
        private PropertyInfo _camDirPropInfo;

        #endregion

        public int CurrentFrameIndex
        {
            get;
            set;
        }

        public double CurrentFovY
        {
            get;
            set;
        }

        public Model3DLayerRenderer(GLFeatureLayerRendererParameters parameters) : base(parameters)
        {
            var props = parameters.Layer.GetType().GetProperties().ToList();

            // First throws InvalidOperationException if the layer type has no property with this
            // name, so construction fails for layers lacking any of the three.
            _modelPropInfo = props.First(p => p.Name == "Model");
            _camPosPropInfo = props.First(p => p.Name == "CameraPositions");
            _camDirPropInfo = props.First(p => p.Name == "CameraDirections");
        }

        public override void Render()
        {
            var model = _modelPropInfo.GetValue(Layer, null) as List<ColorPoint>;
            var camPos = _camPosPropInfo.GetValue(Layer, null) as List<ColorPoint>;
            _camDirPropInfo.GetValue(Layer, null);

            // A negative aspect in the perspective projection flips x, mirroring the cloud
            // horizontally.
            double aspect = (double)_ctrl.Width / _ctrl.Height;
            GL.PushMatrix();
            Glu.Perspective(90, -aspect, 0.00001, 1.0E7);

            // Only Y is stretched. For a point at Y 5 with the camera at Y 2, the drawn Y is (5 -
            // 2) * 1.2 = 3.6.
            float scale = 1.2f;
            
            GL.PointSize(3);
            GL.Begin(BeginMode.Points);

            foreach (var p in model)
            {
                // Translates each point by the current camera position, so that camera sits at the
                // origin.
                var newP = new Vector3(p.X - camPos[CurrentFrameIndex].X, (p.Y - camPos[CurrentFrameIndex].Y) * scale, p.Z - camPos[CurrentFrameIndex].Z);
                
                GL.Color3(Color.FromArgb(p.A, p.R, p.G, p.B));
                GL.Vertex3(newP);
            }

            GL.End();
            // Restores the matrix saved before the projection was applied.
            GL.PopMatrix();
        }
    }
}
