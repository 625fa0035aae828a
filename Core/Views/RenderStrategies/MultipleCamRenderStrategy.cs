/*
 * Draws every configured camera side by side in a grid, one unit cell per camera, inside a 2D
 * projection that spans Columns by Rows units. A configuration is stored by
 * SetCameraServerConfiguration and turned into per-camera meshes lazily when GetMesh (or
 * ProcessCameraServerConfig) runs. Render draws nothing until that has happened and the control
 * has a non-zero size. SetViewPort and configuration processing both call AdjustRowAndColums,
 * which picks the grid shape from the control's aspect ratio and the camera count. Render then
 * shifts each camera's unit-square mesh into its cell through GetTranslationVector.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Core.Models.Types;
using Core.Utils.OpenGL;
using Core.Utils.Types;
using Core.Views.Interfaces;
using OpenTK;
using OpenTK.Graphics.OpenGL;

namespace Core.Views.RenderStrategies
{
    /// <summary>
    /// This class is used to render a <see cref="IPanoramaView"/> with multiple cameras according to <see cref="CameraServerConfiguration"/>.
    /// </summary>
    public class MultipleCamRenderStrategy : RenderStrategy, ISupportCameraServerConfiguration
    {
        /// <summary>
        /// Grid width and height in projection units; the defaults hold only until
        /// AdjustRowAndColums has both a control size and a configuration to work from.
        /// </summary>
        private int _columns = 2;
        private int _rows = 1;
        private Size _controlSize;
        /// <summary>
        /// Stream indices in configuration order, rebuilt by ProcessCameraServerConfig and handed
        /// out as-is by GetVisibleCamIDs.
        /// </summary>
        private List<int> _camID2Ack = new List<int>();
        private Dictionary<int, bool> _camIDVerticalFlipped = new Dictionary<int, bool>();
        private Dictionary<int, bool> _camIDHorizontalFlipped = new Dictionary<int, bool>();
        private bool _ladybugConfig;
        private CameraServerConfiguration _config;
        private bool _configProcessed;
        /// <summary>
        /// Maps a camera ID to its grid slot, counted in the order Render first asks for each
        /// camera; _camTranslationVectorCurrentId is the next free slot.
        /// </summary>
        private Dictionary<int, int> _camTranslationVector = new Dictionary<int, int>();
        private int _camTranslationVectorCurrentId;

        public MultipleCamRenderStrategy()
        {
        }

        /// <summary>
        /// Values assigned through Columns or Rows last only until the next AdjustRowAndColums run,
        /// which replaces them once size and configuration are known.
        /// </summary>
        public int Columns
        {
            get { return _columns; }
            set { _columns = value; }
        }

        public int Rows
        {
            get { return _rows; }
            set { _rows = value; }
        }

        #region Implement    RenderStrategy
        /// <summary>
        /// When this method is called, a <see cref="IPanoramaView"/> should be displayed with multiple cameras according to <see cref="CameraServerConfiguration"/>.
        /// </summary>
        public override void Render()
        {
            // Without a size the projection has no extent, and without processed configuration
            // there are no meshes to draw.
            if (_controlSize.Width == 0 || _controlSize.Height == 0 || !_configProcessed)
                return;

            GL.Clear(ClearBufferMask.ColorBufferBit | ClearBufferMask.DepthBufferBit);
            GL.BlendFunc(BlendingFactorSrc.SrcAlpha, BlendingFactorDest.OneMinusSrcAlpha);

            GL.MatrixMode(MatrixMode.Modelview);
            GL.LoadIdentity();

            // Only cameras that have both an uploaded texture and a configured mesh are drawn.
            foreach (int camID in _camIdTextureId.Keys)
            {
                if (!_camIdMesh.ContainsKey(camID))
                    continue;

                GL.MatrixMode(MatrixMode.Modelview);
                // Push and Pop keep each camera's translation from adding up across the loop.
                GL.PushMatrix();

                GL.Translate(GetTranslationVector(camID));

                if (ShaderProgram != null)
                {
                    GL.Enable(EnableCap.Blend);
                    GL.BlendFunc(BlendingFactorSrc.SrcAlpha, BlendingFactorDest.OneMinusSrcAlpha);

                    // This camera's shader parameters are written into the program before it is
                    // activated; the camera image then goes to unit 0 and the mask to unit 1.
                    Dictionary<string, object> renderParameters = GetRenderParameter(camID);
                    foreach(KeyValuePair<string,object> parameter in renderParameters)
                        ShaderProgram.Parameters[parameter.Key] = parameter.Value;

                    ShaderProgram.Activate();
                    GL.ActiveTexture(TextureUnit.Texture0);
                    GL.BindTexture(TextureTarget.Texture2D, _camIdTextureId[camID]);
                    ShaderProgram.SetTexture("texture", TextureUnit.Texture0);
                    GL.ActiveTexture(TextureUnit.Texture1);
                    GL.BindTexture(TextureTarget.Texture2D, DefaultMaskTextureID);
                    ShaderProgram.SetTexture("mask", TextureUnit.Texture1);
                }
                else
                {
                    // Fixed-function fallback: unit 0 carries the camera image and unit 1 the
                    // mask, with unit 1 set to Replace mode.
                    GL.ActiveTexture(TextureUnit.Texture0);
                    GL.Enable(EnableCap.Texture2D);
                    GL.Enable(EnableCap.Blend);

                    // display the client's texture on quad
                    GL.BindTexture(TextureTarget.Texture2D, _camIdTextureId[camID]);

                    GL.ActiveTexture(TextureUnit.Texture1);
                    GL.Enable(EnableCap.Texture2D);
                    GL.Enable(EnableCap.Blend);
                    GL.TexEnv(TextureEnvTarget.TextureEnv, TextureEnvParameter.TextureEnvMode, (int)All.Replace);

                    // display the mask texture on quad
                    GL.BindTexture(TextureTarget.Texture2D, DefaultMaskTextureID);
                }

                GL.CallList(_camIdMesh[camID].DisplayListID);

                if (ShaderProgram != null)
                    ShaderProgram.Deactivate();

                // done
                GL.BindTexture(TextureTarget.Texture2D, 0);
                GL.PopMatrix();
            }
        }

        /// <summary>
        /// Set OpenGL view port
        /// </summary>
        /// <param name="size"></param>
        public override void SetViewPort(Size size)
        {
            _controlSize = size;

            AdjustRowAndColums();

            // Passes the grid extent as the 2D projection bounds, 0 to _columns across and _rows
            // to 0 for the vertical pair; SetViewPortYInverted passes the vertical pair in the
            // other order.
            OpenGLUtils.SetViewPort2D(size, 0, _columns, _rows, 0);
            OpenGLUtils.SetViewPort(0, 0, size.Width, size.Height);
        }

        public override void SetViewPortYInverted(Size size)
        {
            _controlSize = size;

            AdjustRowAndColums();

            OpenGLUtils.SetViewPort2D(size, 0, _columns, 0, _rows);
            OpenGLUtils.SetViewPort(0, size.Height, size.Width, 0);
        }

        public override List<int> GetVisibleCamIDs()
        {
            // Returns the live list, so callers see it cleared and refilled when the configuration
            // is reprocessed.
            return _camID2Ack;
        }
        #endregion

        #region Implement IHaveTextures
        /// <summary>
        /// Set the texture to be displayed on a camera
        /// </summary>
        /// <param name="camID"></param>
        /// <param name="texture"></param>
        public override void SetTexture(int camID, Texture texture)
        {
            // A texture is stored unless this camera already has both a mesh and a texture, in
            // which case the call is ignored.
            if (!_camIdMesh.ContainsKey(camID) || !_camIdTexture.ContainsKey(camID))
                _camIdTexture[camID] = texture;
        }

        /// <summary>
        /// Get the texture to be displayed (or mirrored) 
        /// </summary>
        /// <param name="camId"></param>
        public override Texture GetTexture(int camId)
        {
            Texture texture = null;
            // TryGetValue leaves texture null for an unknown camera, so callers get null rather
            // than an exception.
            _camIdTexture.TryGetValue(camId, out texture);
            return texture;
        }

        public override QuadMesh GetMesh(int camId)
        {
            // Building meshes here lets the first mesh request after a new configuration trigger
            // processing.
            if (_config != null && !_configProcessed)
                ProcessCameraServerConfig();

            return base.GetMesh(camId);
        }

        /// <summary>
        /// Meshes come only from the configuration, so quads supplied here are discarded.
        /// </summary>
        public override void UpdateMesh(int camId, List<Quad> quads)
        {
            // do nothing
        }
        #endregion

        private Vector3 GetTranslationVector(int camId)
        {
            // Slots are handed out on first request and persist until the configuration is
            // reprocessed, so grid position follows drawing order, not configuration order.
            if (!_camTranslationVector.ContainsKey(camId))
            {
                _camTranslationVector.Add(camId, _camTranslationVectorCurrentId);
                _camTranslationVectorCurrentId++;
            }

            Vector3 translate;
            // Slots fill rows left to right: with 3 columns, slot 4 gives X = 4 % 3 = 1 and Y = 4
            // / 3 = 1; zero columns pins every camera to the origin.
            translate.X = (_columns == 0 ? 0 : _camTranslationVector[camId] % _columns);
            translate.Y = (_columns == 0 ? 0 : _camTranslationVector[camId] / _columns);
            translate.Z = 0;

            return translate;
        }

        #region Implement ISupportCameraServerConfiguration
        /// <summary>
        /// Reset config global parameters
        /// </summary>
        public void ReloadCameraServerConfigurationGlobalParameters()
        {
            // do nothing
        }

        public void SetCameraServerConfiguration(CameraServerConfiguration config)
        {
            // A configuration without any camera windows is ignored and the previous one stays in
            // effect.
            List<CameraWindow> cameraWindows = config.CameraServers.SelectMany(cs => cs.CameraWindowConfiguration.CameraWindows).ToList();
            if (cameraWindows.Count > 0)
            {
                _config = config;
                // Processing is deferred until the next GetMesh call.
                _configProcessed = false;
            }
        }

        /// <summary>
        /// Requires a stored configuration; all derived per-camera state, grid slots included, is
        /// rebuilt from it.
        /// </summary>
        public void ProcessCameraServerConfig()
        {
            GL.ClearColor(Color.FromArgb(255, 0, 0, 0));

            _camTranslationVector.Clear();
            _camTranslationVectorCurrentId = 0;

            _camID2Ack.Clear();
            _camIDVerticalFlipped.Clear();
            _camIDHorizontalFlipped.Clear();

            _camIdMesh.Clear();

            List<CameraWindow> cameraWindows = _config.CameraServers.SelectMany(cs => cs.CameraWindowConfiguration.CameraWindows).ToList();

            // A single LadyBug-type server switches every camera to the hand-built quad below.
            _ladybugConfig = _config.CameraServers.Any(cs => cs.Type == "LadyBug");

            foreach (CameraWindow camera in cameraWindows)
            {
                int camID = camera.StreamIndex;
                _camID2Ack.Add(camID);
                _camIDVerticalFlipped[camID] = camera.VerticalFlip;
                _camIDHorizontalFlipped[camID] = camera.HorizontalFlip;

                // The LadyBug quad spans the unit square from its own vertex list and does not use
                // the flip flags.
                if (_ladybugConfig)
                {
                    Quad oneMesh = new Quad();
                    oneMesh.Vertices.Add(new Vertex(0f, 1f, 0, 1, 1));
                    oneMesh.Vertices.Add(new Vertex(0f, 0f, 0, 0, 1));
                    oneMesh.Vertices.Add(new Vertex(1f, 0f, 0, 0, 0));
                    oneMesh.Vertices.Add(new Vertex(1f, 1f, 0, 1, 0));

                    List<Quad> quads = new List<Quad>();
                    quads.Add(oneMesh);
                    QuadMesh mesh = new QuadMesh();
                    mesh.InitQuads(quads, true);

                    // Dictionary.Add throws if two windows share a StreamIndex.
                    _camIdMesh.Add(camID, mesh);
                }
                else
                {
                    // Each flip swaps the corresponding 0/1 pair passed to CreateDefault, so a
                    // flipped camera gets that axis's bounds in reverse order.
                    _camIdMesh.Add(camID, QuadMesh.CreateDefault(_camIDHorizontalFlipped[camID] ? 1.0f : 0.0f,
                                                                 _camIDHorizontalFlipped[camID] ? 0.0f : 1.0f,
                                                                 _camIDVerticalFlipped[camID] ? 0.0f : 1.0f,
                                                                 _camIDVerticalFlipped[camID] ? 1.0f : 0.0f,
                                                                 true));
                }
            }

            _configProcessed = true;

            // The grid shape depends on the new camera count, so it and the projection are
            // refreshed here.
            AdjustRowAndColums();

            OpenGLUtils.SetViewPort2D(_controlSize, 0, _columns, _rows, 0);
        }

        private void AdjustRowAndColums()
        {
            if (_controlSize.Width==0 || _controlSize.Height==0 || _config == null)
                return;

            // Control aspect divided by 1.33 and rounded; e.g. 1920x1080 gives 1.78/1.33 ≈ 1.34,
            // rounded to 1, and 2560x720 gives 3.56/1.33 ≈ 2.67, rounded to 3.
            int idealAspectRatio = (int)Math.Round(_controlSize.Width/(decimal)_controlSize.Height/1.33m); // Change aspect ratio to closest possible integer
            if (idealAspectRatio < 1)
                idealAspectRatio = 1;

            int cameraCount = _config.CameraServers.SelectMany(cs => cs.CameraWindowConfiguration.CameraWindows).Count();

            if (cameraCount > 0)
            {
                // Rows grow with the square root of cameras per ratio unit: 5 cameras with ratio 1
                // give ceil(sqrt(5)) = 3 rows and 3 columns, with ratio 3 they give
                // ceil(sqrt(1.67)) = 2 rows and 6 columns.
                int rows = (int) Math.Ceiling(Math.Sqrt(cameraCount/(double) idealAspectRatio));
                _columns = rows*idealAspectRatio;
                _rows = rows;
            }
        }

        #endregion
    }
}
