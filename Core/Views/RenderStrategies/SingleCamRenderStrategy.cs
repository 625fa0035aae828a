/*
 * Renders one selected camera, filling the control while keeping the image's aspect ratio, with
 * panning and zooming applied through the 2D projection bounds. A configuration is stored by
 * SetCameraServerConfiguration and turned into meshes spanning -1 to 1 on the first Render or
 * GetMesh call afterwards. UpdateAspectRatio derives letterbox bounds from the texture size read
 * back from OpenGL, and SetViewPort scales them by _scale and shifts them by _tx and _ty. Drag and
 * Zoom only change those fields, so the new view appears at the next SetViewPort call. Field of
 * view and view direction are looked up in the configuration by the selected stream index.
 */
using System;
using System.Collections.Generic;
using Core.Views.Interfaces;
using Core.Utils.OpenGL;
using OpenTK.Graphics.OpenGL;
using System.Drawing;
using Core.Models.Types;
using System.Linq;
using OpenTK;
using Core.Utils.Types;
using Core.Layers.Interfaces.Rendering;

namespace Core.Views.RenderStrategies
{
    /// <summary>
    /// This class is used to render a camera fully adaptable to which <see cref="IPanoramaView"/> it is displayed on.
    /// <br /> Implements <see cref="ISupportCameraIDSelection"/> and <see cref="ISupportCameraServerConfiguration"/> to support loading texture corresponding to specific camera ID.
    /// <br /> Implements <see cref="ICanDrag"/> and <see cref="ICanZoom"/> to support interactive "drag" and "zoom" operations specifically related to <see cref="SingleCamRenderStrategy"/>.
    /// </summary>
    public class SingleCamRenderStrategy : RenderStrategy, IHaveFieldOfView, IHaveViewDirection, ISupportCameraIDSelection, ISupportCameraServerConfiguration, ICanZoom, ICanDrag
    {
        #region Implementation details
        // viewport attribute
        private const float MIN_SCALE = 0.001f;
        private const float MAX_SCALE = 2f;
        private const float MAX_FOV_ANGLE = 150f;

        /// <summary>
        /// Multiplier on the projection bounds; below 1 shows less of the image, kept within
        /// MIN_SCALE and MAX_SCALE by Zoom.
        /// </summary>
        float _scale = 1f;

        /// <summary>
        /// Unscaled projection bounds in world units, recomputed by UpdateAspectRatio; _tx and _ty
        /// are the pan offset added after scaling.
        /// </summary>
        private float _vpLeft;
        private float _vpRight;
        private float _vpBottom;
        private float _vpTop;
        /// <summary>
        /// -1 until the first UpdateAspectRatio, and again whenever no texture size can be read.
        /// </summary>
        private float _imageAspectRatio = -1;
        private float _tx;
        private float _ty;

        private Size _controlSize;
        private int _selectedCamId;

        CameraServerConfiguration _config;
        bool _configProcessed;

        bool _ladybugConfig = false;

        public SingleCamRenderStrategy()
        {
            // Default bounds match the ±1 meshes built for each camera, with top negative and
            // bottom positive.
            _vpLeft = -1;
            _vpRight = 1;
            _vpBottom = 1;
            _vpTop = -1;
        }

        public override void Render()
        {
            // Nothing is drawn until a texture exists for the selected camera.
            if (_camIdTexture == null || !_camIdTextureId.ContainsKey(_selectedCamId))
                return;

            // Meshes are built lazily here as well as in GetMesh, whichever runs first after a
            // configuration change.
            if (_config != null && !_configProcessed)
                ProcessCameraServerConfig();

            // A selected camera that the configuration has no mesh for draws nothing.
            if (!_configProcessed || !_camIdMesh.ContainsKey(_selectedCamId))
                return;

            GL.MatrixMode(MatrixMode.Modelview);
            GL.LoadIdentity();

            // Refreshes the bounds fields only; the projection itself changes at the next
            // SetViewPort.
            UpdateAspectRatio();

            if (ShaderProgram != null)
            {
                // This camera's shader parameters are set first; then the camera image goes to
                // unit 0 and the mask to unit 1, as in the fallback path.
                Dictionary<string, object> renderParameters = GetRenderParameter(_selectedCamId);
                foreach (KeyValuePair<string, object> parameter in renderParameters)
                    ShaderProgram.Parameters[parameter.Key] = parameter.Value;

                ShaderProgram.Activate();
                GL.ActiveTexture(TextureUnit.Texture0);
                GL.BindTexture(TextureTarget.Texture2D, _camIdTextureId[_selectedCamId]);
                ShaderProgram.SetTexture("texture", TextureUnit.Texture0);
                GL.ActiveTexture(TextureUnit.Texture1);
                GL.BindTexture(TextureTarget.Texture2D, DefaultMaskTextureID);
                ShaderProgram.SetTexture("mask", TextureUnit.Texture1);
            }
            else
            {
                // Fixed-function fallback with blending, combining the mask on unit 1 in Replace
                // mode.
                GL.BlendFunc(BlendingFactorSrc.SrcAlpha, BlendingFactorDest.OneMinusSrcAlpha);

                GL.ActiveTexture(TextureUnit.Texture0);
                GL.Enable(EnableCap.Texture2D);
                GL.Enable(EnableCap.Blend);

                // display the client's texture on quad
                GL.BindTexture(TextureTarget.Texture2D, _camIdTextureId[_selectedCamId]);

                GL.ActiveTexture(TextureUnit.Texture1);
                GL.Enable(EnableCap.Texture2D);
                GL.Enable(EnableCap.Blend);
                GL.TexEnv(TextureEnvTarget.TextureEnv, TextureEnvParameter.TextureEnvMode, (int)All.Replace);

                // display the mask texture on quad
                GL.BindTexture(TextureTarget.Texture2D, DefaultMaskTextureID);
            }

            GL.CallList(_camIdMesh[_selectedCamId].DisplayListID);

            if (ShaderProgram != null)
                ShaderProgram.Deactivate();

            // Leaves unit 0 active for later texture calls.
            GL.ActiveTexture(TextureUnit.Texture0);
        }

        private void UpdateAspectRatio()
        {
            _imageAspectRatio = GetAspectRatio();
            float controlAspectRatio = _controlSize.Width / (float)_controlSize.Height;

            // Widens the axis with spare room; e.g. a 1600x900 control (1.78) with a 4:3 image
            // (1.33) gives left and right ±1.33 and top and bottom ±1, so the image fills the
            // height with bars at the sides.
            if (_imageAspectRatio < controlAspectRatio)
            {
                _vpTop = -1;
                _vpBottom = 1;

                _vpLeft = -controlAspectRatio / _imageAspectRatio;
                _vpRight = controlAspectRatio / _imageAspectRatio;
            }
            else
            {
                // For an image wider than the control, e.g. 2.0 against 1.78, the vertical bounds
                // become ±1.125 and the bars appear above and below.
                _vpTop = -_imageAspectRatio / controlAspectRatio;
                _vpBottom = _imageAspectRatio / controlAspectRatio;

                _vpLeft = -1;
                _vpRight = 1;
            }
        }

        private float GetAspectRatio()
        {
            // -1 signals that no texture is available.
            if (!_camIdTextureId.ContainsKey(_selectedCamId))
                return -1;

            int width = -1;
            int height = -1;

            // Reads width and height of mip level 0 from OpenGL, then unbinds the texture from the
            // active unit.
            GL.BindTexture(TextureTarget.Texture2D, _camIdTextureId[_selectedCamId]);
            GL.GetTexLevelParameter(TextureTarget.Texture2D, 0, GetTextureParameter.TextureWidth, out width);
            GL.GetTexLevelParameter(TextureTarget.Texture2D, 0, GetTextureParameter.TextureHeight, out height);
            GL.BindTexture(TextureTarget.Texture2D, 0);

            if (height == 0)
                return -1f;
            // LadyBug images use height over width.
            return _ladybugConfig ? height / (float)width : width / (float)height;           
        }

        #endregion

        public override void SetViewPort(Size size)
        {
            _controlSize = size;

            UpdateAspectRatio();
            // Each bound is scaled, then shifted; e.g. _vpLeft -1.33 and _vpRight 1.33 with scale
            // 0.5 and _tx 0.2 give -0.47 to 0.87.
            OpenGLUtils.SetViewPort2D(size, _vpLeft * _scale + _tx, _vpRight * _scale + _tx, _vpBottom * _scale + _ty, _vpTop * _scale + _ty);
            OpenGLUtils.SetViewPort(0, 0, size.Width, size.Height);
        }

        public override void SetViewPortYInverted(Size size)
        {
            _controlSize = size;

            UpdateAspectRatio();
            // Same bounds as SetViewPort, but with the vertical pair swapped and the viewport
            // origin given at the control height.
            OpenGLUtils.SetViewPort2D(size, _vpLeft * _scale + _tx, _vpRight * _scale + _tx, _vpTop * _scale + _ty, _vpBottom * _scale + _ty); OpenGLUtils.SetViewPort(0, size.Height, size.Width, 0);
        }

        #region Implement IHaveQuadMesh
        public override QuadMesh GetMesh(int camId)
        {
            if (_config != null && !_configProcessed)
                ProcessCameraServerConfig();

            return base.GetMesh(camId);
        }

        /// <summary>
        /// Meshes come only from the configuration, so quads supplied here are dropped.
        /// </summary>
        public override void UpdateMesh(int camId, List<Quad> quads)
        {
            // do nothing
        }
        #endregion

        public override List<int> GetVisibleCamIDs() 
        {
            // A new single-element list is returned on each call.
            return new List<int> { _selectedCamId };
        }

        #region Implement ISupportFieldOfView
        /// <summary>
        /// Horizontal fov in degrees
        /// </summary>
        /// <returns></returns>
        public double GetFieldOfView()
        {
            // 70 degrees is returned when there is no configuration or no window with the selected
            // stream index.
            if (_config == null)
                return 70;

            var cam = _config.CameraServers.SelectMany(cs => cs.CameraWindowConfiguration.CameraWindows).FirstOrDefault( c => c.StreamIndex == _selectedCamId);
            return cam == null ? 70 : cam.HorizontalFov;
        }

        public event FieldOfViewChangedDelegate FieldOfViewChangedEvent;

        #endregion //ISupportFieldOfView

        #region Implement ISupportViewDirection
        public double GetViewDirection()
        {
            if (_config == null)
                return 0;

            // The first window whose StreamIndex matches is used; 0 is returned when none does.
            var cam = _config.CameraServers.SelectMany(cs => cs.CameraWindowConfiguration.CameraWindows).FirstOrDefault(c => c.StreamIndex == _selectedCamId);
            return cam == null ? 0 : cam.MeshYaw;
        }

        public event ViewChangedDelegate ViewChangedEvent;
        #endregion //ISupportViewDirection

        #region Implement ISupportCameraIDSelection

        /// <summary>
        /// ID of the camera to be rendered
        /// </summary>
        /// <param name="camID"></param>
        public void SetSelectedCamID(int camID)
        {
            // Only the ID changes; no event fires, and pan and zoom are kept.
            _selectedCamId = camID;
        }

        public int GetSelectedCamID()
        {
            return _selectedCamId;
        }
        #endregion //ISupportCameraIDSelection

        #region Implement ISupportCameraServerConfigure
        public void ReloadCameraServerConfigurationGlobalParameters()
        {
            // do nothing
        }

        public void SetCameraServerConfiguration(CameraServerConfiguration config)
        {
            // Any configuration is accepted, even null or one without windows; with null, Render
            // draws nothing.
            _config = config;
            _configProcessed = false;
        }

        /// <summary>
        /// Meshes are written with the indexer and never cleared, so a repeated StreamIndex keeps
        /// the last window's mesh and meshes from earlier configurations remain.
        /// </summary>
        private void ProcessCameraServerConfig()
        {
            GL.ClearColor(Color.FromArgb(255, 0, 0, 0));

            List<CameraWindow> cameraWindows = _config.CameraServers.SelectMany(cs => cs.CameraWindowConfiguration.CameraWindows).ToList();

            _ladybugConfig = _config.CameraServers.Any( cs => cs.Type == "LadyBug");
            foreach (CameraWindow camera in cameraWindows)
            {
                int camID = camera.StreamIndex;

                // The LadyBug quad spans -1 to 1 from its own vertex list and ignores the flip
                // flags.
                if (_ladybugConfig)
                {
                    Quad oneMesh = new Quad();
                    oneMesh.Vertices.Add(new Vertex(-1.0f, 1.0f, 0, 1, 1));
                    oneMesh.Vertices.Add(new Vertex(-1.0f, -1.0f, 0, 0, 1));
                    oneMesh.Vertices.Add(new Vertex(1.0f, -1.0f, 0, 0, 0));
                    oneMesh.Vertices.Add(new Vertex(1.0f, 1.0f, 0, 1, 0));

                    List<Quad> quads = new List<Quad>();
                    quads.Add(oneMesh);
                    QuadMesh mesh = new QuadMesh();
                    mesh.InitQuads(quads, true);
                    _camIdMesh[camID] = mesh;
                }
                else
                {
                    // A flip swaps the ±1 pair passed to CreateDefault for that axis.
                    _camIdMesh[camID] = QuadMesh.CreateDefault(camera.HorizontalFlip ? 1.0f : -1.0f,
                                                                camera.HorizontalFlip ? -1.0f : 1.0f,
                                                                camera.VerticalFlip ? -1.0f : 1.0f,
                                                                camera.VerticalFlip ? 1.0f : -1.0f,
                                                                true); 
                }
            }

            _configProcessed = true;
        }
        #endregion //ISupportCameraServerConfigure

        #region Implement ISupportMouseInteraction
        public void Drag(int deltaX, int deltaY)
        {
            // Converts pixels to world units at 2 * scale per control width or height; e.g. 40 px
            // on an 800 px wide control at scale 1 lowers _tx by 0.1.
            _tx -= 2f * _scale * deltaX / _controlSize.Width;
            _ty -= 2f * _scale * deltaY / _controlSize.Height;

            // Only Drag raises ViewChangedEvent; Zoom does not.
            if (ViewChangedEvent != null)
                ViewChangedEvent();
        }

        public void ZoomIn()
        {
            // Positive delta zooms in by shrinking the visible extent by 10 percent; each step is
            // multiplicative.
            Zoom(100);
        }

        public void ZoomOut()
        {
            Zoom(-100);
        }

        public void Zoom(int delta)
        {
            // Only the sign of delta matters, and a delta of zero counts as zooming out.
            if (delta > 0)
            {
                _scale *= 0.9f;
            }
            else
            {
                _scale *= 1.1f;
            }

            // Clamping keeps repeated zooms inside [0.001, 2]; e.g. three zoom-ins from 1 give
            // 0.729, and eight zoom-outs from 1 reach 2.14 and are cut to 2.
            if (_scale < MIN_SCALE)
                _scale = MIN_SCALE;
            if (_scale > MAX_SCALE)
                _scale = MAX_SCALE;
        }
        #endregion //ISupportMouseInteraction

    }

}
