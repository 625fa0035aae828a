using System;
using System.Collections.Generic;
using System.Configuration;
using System.Drawing;
using System.Globalization;
using System.Linq;
using log4net;
using OpenTK;
using OpenTK.Graphics;
using OpenTK.Graphics.OpenGL;
using Core.Models.Types;
using Core.Utils.OpenGL;
using Core.Utils.Types;
using Core.Views.Interfaces;
using Core.Layers.Interfaces;
using Core.Layers.Interfaces.Rendering;
using Emgu.CV;
using Emgu.CV.Structure;

namespace Core.Views.RenderStrategies
{
    /// <summary>
    /// A Render Strategy for cameras that are on a unit sphere in the 3D environment
    /// </summary>
    public class SphericalRenderStrategy : RenderStrategy, IHaveFieldOfView, IHaveViewDirection, ISupportCameraServerConfiguration,
        ICanSetViewDirection, ICanZoom, ICanDrag, ICanRenderLayers, ICanProvideYawPitch, ICanCorrectForYawPitchRoll, ICanDetermineVisibleCamIDs
    {
        private enum DIRECTION
        {
            NEGATIVE = -1,
            POSITIVE = 1
        }


        private float _yaw;
        private float _pitch;

        // The Field of View of the camera
        private float _fovVertical = 90f;
        private float _fovHorizontal = 90f;
        private const float MAX_FOV = 160f;
        private float MIN_FOV = 5f;

        private Size _controlSize;

        private CameraServerConfiguration _config;
        private bool _configProcessed;

        // Targets
        private Vector3d _eye = new Vector3d(0.0, 0.0, 0.0);
        private Vector3d _target = new Vector3d(0.0, 0.0, 1.0);
        private Vector3d _up = new Vector3d(0.0, 1.0, 0.0);

        public ILayerRendererProvider RendererProvider { get; set; }

        //Matrix for pose correction
        public Matrix4d RotationMatrix { get; set; }
        public Matrix4d CameraMatrix { get; set; } 
        public Matrix4d ModelView { get; set; }
        public Matrix4d Projection { get; set; }
        public Vector3d GlobalRollPitchYaw { get; set; }
        public Vector3d CorrectionRollPitchYaw { get; set; }

        private double _yawCorrection;
        private double _pitchCorrection;
        private double _rollCorrection;

        // List of visible camera IDs
        private List<int> _visibleCams = new List<int>();
        private float[] feedBackBuffer = new float[32768];
        private List<int> _drawingOrder = new List<int>();

        private Quaterniond _poseCorrection = Quaterniond.Identity;
        private Quaterniond _globalRotation = Quaterniond.Identity;
        private delegate float[] SphericalMovementCallback(float yawIn, float pitchIn, float yawDelta, float pitchDelta);
        private SphericalMovementCallback SphericalMovement;

        public Vector4d ViewPort { get; set; }

        private DIRECTION _yawDirection = DIRECTION.POSITIVE;
        private DIRECTION _pitchDirection = DIRECTION.POSITIVE;
        private DIRECTION _pitchMovement = DIRECTION.POSITIVE;

        public SphericalRenderStrategy()
        {
            //Default dragging movement for spherical rendering strategy
            this.SphericalMovement = new SphericalMovementCallback(FlipMovement);

            GlobalRollPitchYaw = new Vector3d(0, 0, 0);
            CorrectionRollPitchYaw = new Vector3d(0, 0, 0);

            RotationMatrix = Matrix4d.Identity;
            // The eye sits at the sphere's centre looking along +Z with +Y up. The first
            // projection is 90 degrees at aspect 1 until SetViewPort supplies the real size.
            CameraMatrix = Matrix4d.LookAt(this._eye, _target, _up);
            ModelView = RotationMatrix * CameraMatrix;
            Projection = Matrix4d.CreatePerspectiveFieldOfView(Math.PI / 2, 1, 0.01, 1000);
            CalculateHorizontalFieldOfView();
            ViewPort = new Vector4d(0, 0, this._controlSize.Width, this._controlSize.Height);

            var appSettings = ConfigurationManager.AppSettings;
            var strMinFov = appSettings["MinFov"];
            if (strMinFov != null)
            {
                // The setting is parsed with the invariant culture, so it must use '.' as the
                // decimal separator on any machine locale.
                float minFov;
                if (float.TryParse(strMinFov, NumberStyles.Any, CultureInfo.InvariantCulture, out minFov))
                    MIN_FOV = minFov;
            }
        }

        public void RenderCam()
        {
            foreach (var camId in _drawingOrder)
            {
                // A camera is drawn only when its texture, mesh and mask are all registered.
                // Otherwise RenderCamID's dictionary lookups would throw.
                if (_camIdTextureId.Keys.Contains(camId) && _camIdMesh.Keys.Contains(camId) && _camIdMaskId.Keys.Contains(camId))
                {
                    RenderCamID(camId);
                }
            }
        }

        private void RenderGeometries()
        {
            using (var collection = RendererProvider.Get())
            {
                var renderers = collection.Renderers.OfType<IGLRenderer>().ToList();
                renderers.ForEach(x => x.Render());
            }
        }

        public override void Render()
        {
            Matrix4d projection = this.Projection;
            Matrix4d modelView = this.ModelView;
            Matrix4d cameraMatrix = this.CameraMatrix;

            // Projection
            GL.MatrixMode(MatrixMode.Projection);
            GL.LoadIdentity();
            GL.LoadMatrix(ref projection);

            // Model view
            GL.MatrixMode(MatrixMode.Modelview);
            GL.LoadIdentity();
            GL.LoadMatrix(ref modelView);

            RenderCam();

            GL.LoadIdentity();
            GL.LoadMatrix(ref cameraMatrix);

            RenderGeometries();
        }

        private void RenderCamID(int camID)
        {
            // To enable transparency
            GL.Enable(EnableCap.Blend);
            GL.BlendFunc(BlendingFactorSrc.SrcAlpha, BlendingFactorDest.OneMinusSrcAlpha);

            int[] renderModes = new int[1];
            GL.GetInteger(GetPName.RenderMode, renderModes);
            var renderMode = (RenderingMode)renderModes[0];

            // Shader parameters and textures are set only in normal rendering. Feedback passes
            // from DetermineVisibleCamIDs need just the geometry.
            if(renderMode == RenderingMode.Render && this.ShaderProgram != null)
            {
                var renderParameters = this.GetRenderParameter(camID);
                foreach (var p in renderParameters)
                {
                    this.ShaderProgram.Parameters[p.Key] = p.Value;
                }

                this.ShaderProgram.Activate();

                    GL.ActiveTexture(TextureUnit.Texture0);
                    GL.BindTexture(TextureTarget.Texture2D, _camIdTextureId[camID]);
                    this.ShaderProgram.SetTexture("texture", TextureUnit.Texture0);

                    GL.ActiveTexture(TextureUnit.Texture1);
                    GL.BindTexture(TextureTarget.Texture2D, _camIdMaskId[camID]);
                    this.ShaderProgram.SetTexture("mask", TextureUnit.Texture1);
            }                        

            GL.CallList(_camIdMesh[camID].DisplayListID);

            if (this.ShaderProgram != null)
            {
                this.ShaderProgram.Deactivate();
            }

            // The texture units are unbound so that later geometry layers do not sample the camera
            // image or mask.
            GL.ActiveTexture(TextureUnit.Texture1);
            GL.BindTexture(TextureTarget.Texture2D, 0);

            GL.ActiveTexture(TextureUnit.Texture0);
            GL.BindTexture(TextureTarget.Texture2D, 0);
        }

        public override QuadMesh GetMesh(int camId)
        {
            // if config is set and config hasn't been processed
            if (_config != null && !_configProcessed)
                ProcessCameraServerConfig();

            return base.GetMesh(camId);
        }

        public override void SetViewPort(Size size)
        {
            _controlSize = size;

            GL.Viewport(0, 0, _controlSize.Width, _controlSize.Height);
            float aspectRatio = _controlSize.Width / (float)_controlSize.Height;
            Projection = Matrix4d.CreatePerspectiveFieldOfView(_fovVertical * (float)Math.PI / 180, aspectRatio, 0.00001f, 10000000);

            CalculateHorizontalFieldOfView();
        }

        public override void SetViewPortYInverted(Size size)
        {
            // This rejects a size whose area is not positive, which would give a zero or infinite
            // aspect ratio below.
            if(size.Height*size.Width > 0)
            {
                _controlSize = size;
                GL.Viewport(0, 0, _controlSize.Width, _controlSize.Height);
                float aspectRatio = _controlSize.Width / (float)_controlSize.Height;

                Matrix4 projection = Matrix4.CreatePerspectiveFieldOfView(this._fovVertical * (float)Math.PI / 180, aspectRatio, 0.00001f, 10000000);

                // Scaling Y by -1 mirrors the projection vertically for a target whose y axis runs
                // top-down.
                Matrix4 matrixInverter = new Matrix4();
                matrixInverter.M11 = 1.0f;
                matrixInverter.M22 = -1.0f;
                matrixInverter.M33 = 1.0f;
                matrixInverter.M44 = 1.0f;
                projection *= matrixInverter;

                GL.MatrixMode(MatrixMode.Projection);
                GL.LoadMatrix(ref projection);
                CalculateHorizontalFieldOfView();

                OpenGLUtils.SetViewPort(0, size.Height, size.Width, 0);
            }
        }

        private void CalculateHorizontalFieldOfView()
        {
            double vAngle = (Math.PI * _fovVertical) / 180.0;
            // This is the distance at which the viewport height spans the vertical field. For
            // example, a 600 pixel height at 90 degrees gives 600 / (2 * tan 45) = 300.
            double renderHeightAtDistanceOne = _controlSize.Height / (2.0 * Math.Tan(vAngle / 2.0));
            // Half the width is measured at that distance. For example, 800 pixels wide gives 2 *
            // atan(400 / 300) = 106.26 degrees. With a zero size the result is zero or NaN.
            this._fovHorizontal = (float)(((180 / Math.PI) * 2.0) * Math.Atan2(_controlSize.Width / 2.0, renderHeightAtDistanceOne));
        }

        /// <summary>
        /// This method gives the option of setting different types of paramters
        /// </summary>
        /// <param name="name">Property name</param>
        /// <param name="value">Property value</param>
        public override void SetRenderParameters(string name, object value)
        {
            switch(name)
            {
                //If need to stay vertical for the spherical strategy
                case "view_lock":
                    // When true, the pole crossing only flips yaw. When false, ContinuousMovement
                    // is used, which also flips _up. Either way the flip direction held in
                    // _pitchMovement carries over.
                    if((bool)value)
                    {
                        this.SphericalMovement = new SphericalMovementCallback(FlipMovement);
                    }
                    else
                    {
                        this.SphericalMovement = new SphericalMovementCallback(ContinuousMovement);
                    }
                    break;

                //Default case is the parent class
                default:
                    base.SetRenderParameters(name, value);
                    break;
            }
        }

        /// <summary>
        /// Inverts the given direction signal
        /// </summary>
        private DIRECTION DirectionFlip(DIRECTION input)
        {
            return (input == DIRECTION.NEGATIVE) ? DIRECTION.POSITIVE : DIRECTION.NEGATIVE;
        }

        /// <summary>
        /// This method simulates the vertical cylinder moving on a spherical projection's surface.
        /// </summary>
        private float[] FlipMovement(float yawIn, float pitchIn, float yawDelta, float pitchDelta)
        {
            float[] yawpitch = { 0, 0 };
            int polePow = ((int)this._pitchMovement);
            // _pitchMovement is +1 or -1. After an odd number of pole crossings the drag's pitch
            // delta is applied reversed, because moving "up" past the pole now means descending
            // the other side.
            float defPitch = pitchIn + (polePow) * pitchDelta;

            /*
             This is to model the vertical cylinder traveling on the spherical projection surface.
             This part looks out for the pole and if the pitch encounters the pole, the yaw direction is flipped.
             This effect can be observed by following a rectangle/meridian on a globe. 
             ASCII Art explanation:
               If the meridian is at negative direction:
                   1) The pitch descends till it reaches the pole(-90). 
                   2) Since the cylinder is now directly above the pole, yaw becomes 0. 
                   3) pitchMovement has to be now set to be positive to get out of the circle.
                   4) When the defPitch is crossing the pole, defPitch is simulated linearly.

                    <<<<                                        3
                        ####                                4++++++++5
                     1#####                                   +        +
                      2############6                       +          +
                        7++++++++++++++8                   +          +
             ----> - <----------------+++                   +          +
             

                    defPitch = -90 - (defPitch % -90)  equation to account for the crossing as in, while        
                                                        crossing the pole, from point 1 to 2.

                        ^   ^   ^                                  2 1 6
                        |   |   |                                   +++
                        |   |   |                                   + +
                       yaw inc  |                                   + +
                               pitchPow                             + +
                               changes                              + +
                               direction                        3  + + 5
                                                    7          4    + +            8
                                                    <----------------+ + <-----------
   
                If the meridian is at positive direction:
                   1) The pitch descends till it is equal to 90.
                   2) Since the cylinder is now directly above the pole, yaw becomes 0.
                   3) pitchMovement has to be now set to be negative to get out of the circle.
                   4) When the defPitch is crossing the pole, defPitch is simulated linearly. 
                              
                    defPitch = 90 - (defPitch % 90)   equation to account for the crossing.
                            
             */

            if (defPitch < -90.0f)
            {
                //Calculates and sets the pitch to just around the pole.
                yawpitch[1] = -90 - (defPitch) % (-90);
                //Flip direction of pitchMovement global variable if needed
                //Forcing the yaw to flip to congregate
                this._pitchMovement = DirectionFlip(this._pitchMovement);
                // Crossing a pole puts the view on the opposite meridian, hence the 180 degree yaw
                // shift. The wrap below brings the yaw back into range.
                yawIn = yawIn + 180;
            }
            else if (defPitch > 90.0f)
            {
                //Calculates and sets the pitch to just around the pole.
                yawpitch[1] = 90 - (defPitch) % (90);
                //Flip direction of pitchMovement global variable if needed
                //Forcing the yaw to flip to congregate
                this._pitchMovement = DirectionFlip(this._pitchMovement);
                yawIn = yawIn + 180;
            }
            else
            {
                //Adds the delta if pole is not encountered
                yawpitch[1] = pitchIn + polePow * pitchDelta;
            }

            /*
              This is for the yaw movement.  It is much simpler as from the above observation,
              since this is a cylinder being rotated on its axis, the yaw values can go from
              +360 to -360 with it being coterminal angles of each other.
             */

            if ((yawIn + yawDelta) > 180.0f)
            {
                yawpitch[0] = yawIn + yawDelta - 360;
            }
            else if ((yawIn + yawDelta) < -180.0f)
            {
                yawpitch[0] = yawIn + yawDelta + 360;
            }
            else
            {
                yawpitch[0] = yawIn + yawDelta;
            }
            return yawpitch;
        }

        /// <summary>
        /// This method simulates the flipping of the view direction vector (Target vector) at the poles
        /// </summary>
        private float[] ContinuousMovement(float yawIn, float pitchIn, float yawDelta, float pitchDelta)
        {
            float[] yawpitch = { 0, 0 };
            int polePow = ((int)this._pitchMovement);
            float defPitch = pitchIn + (polePow) * pitchDelta;

            /*
             This is to model the vertical cylinder traveling on the spherical projection's surface.
             In an ideal situation we'd want the yaw, pitch, roll corrections and MIL renders to be 
             done based on the target and eye vectors.  But, when we make a cylinder "travel" on a sphere,
             (rotation wrt to the y axis) for it to actually spin without twisting, we have to make it
             rotate at the north/south pole by going downward.
             This function does precisely that. 

             This part looks out for the pole and if the pitch encounters the pole, the yaw direction is flipped.
             This effect can be observed by following a rectangle/meridian on a globe. 
             ASCII Art explanation:
               If the meridian is at negative direction:
                   1) The pitch descends till it reaches the pole(-90). 
                   2) Since the cylinder is now directly above the pole, yaw becomes 0. 
                   3) pitchMovement has to be now set to be positive to get out of the circle.
                   4) When the defPitch is crossing the pole, defPitch is simulated linearly.
                   5) To make sure the view is flipped (vertical), the up vector must be flipped as well.

                    <<<<                                        3
                        ####                                4++++++++5
                     1#####                                   +        +
                      2############6                       +          +
                        7++++++++++++++8                   +          +
             ----> - <----------------+++                   +          +
             

                    defPitch = -90 - (defPitch % -90)  equation to account for the crossing as in, while        
                                                        crossing the pole, from point 1 to 2.

                        ^   ^   ^                                  2 1 6
                        |   |   |                                   +++
                        |  Flip |                                   + +
                       yaw inc Up                                   + +
                               pitchPow                             + +
                               changes                              + +
                               direction                        3  + + 5
                                                    7          4    + +            8
                                                    <----------------+ + <-----------
   
                      If the meridian is at positive direction:
                   1) The pitch descends till it is equal to 90.
                   2) Since the cylinder is now directly above the pole, yaw becomes 0.
                   3) pitchMovement has to be now set to be negative to get out of the circle.                  
                   5) To make sure the view is flipped (vertical), the up vector must be flipped as well.

                    defPitch = 90 - (defPitch % 90)   equation to account for the crossing.
                            
             */


            if (defPitch < -90.0f)
            {
                //Calculates and sets the pitch to just around the pole.
                yawpitch[1] = -90 - (defPitch) % (-90);
                //Flip direction of pitchMovement global variable if needed
                //Forcing the yaw to flip to congregate
                this._pitchMovement = DirectionFlip(this._pitchMovement);
                //Flipping both the view and up vectors to match simulate vertical motion
                this._up = this._up * -1;
                // The up vector is negated at each crossing as well as the yaw shift. The LookAt
                // built from it in SetViewDirection then keeps the picture upright instead of
                // rolling it over.
                yawIn = yawIn + 180;
            }
            else if (defPitch > 90.0f)
            {
                //Calculates and sets the pitch to just around the pole.
                yawpitch[1] = 90 - (defPitch) % (90);
                //Flip direction of pitchMovement global variable if needed
                //Forcing the yaw to flip to congregate
                this._pitchMovement = DirectionFlip(this._pitchMovement);
                //Flipping both the view and up vectors to match simulate vertical motion
                this._up = this._up * -1;
                yawIn = yawIn + 180;
            }
            else
            {
                //Adds the delta if pole is not encountered
                yawpitch[1] = pitchIn + polePow * pitchDelta;
            }


            /*
                This is for the yaw movement.  It is much simpler as from the above observation,
                since this is a cylinder being rotated on its axis, the yaw values can go from
                +360 to -360 with it being coterminal angles of each other.
            */

            if ((yawIn + yawDelta) > 180.0f)
            {
                yawpitch[0] = yawIn + yawDelta - 360;
            }
            else if ((yawIn + yawDelta) < -180.0f)
            {
                yawpitch[0] = yawIn + yawDelta + 360;
            }
            else
            {
                yawpitch[0] = yawIn + yawDelta;
            }
            return yawpitch;
        }

        public void Drag(int deltaX, int deltaY)
        {
            // Pixel drag is converted to degrees in proportion to the visible field. For example,
            // a 90 degree horizontal field on an 800 pixel width turns a 100 pixel drag into 11.25
            // degrees. A zero width or height gives infinity or NaN here.
            float deltaYaw = (_fovHorizontal * deltaX) / _controlSize.Width;
            float deltaPitch = (_fovVertical * deltaY) / _controlSize.Height;

            // Apply dragging operation, with option to inverse vertical movement
            float[] _yawPitch = this.SphericalMovement(_yaw, _pitch, deltaYaw, -deltaPitch);

            this._yaw = _yawPitch[0];
            this._pitch = _yawPitch[1];

            SetViewDirection(this._yaw, this._pitch);
        }

        public void Zoom(int delta)
        {
            // Each 100 units of delta changes the vertical field by 1 degree, so ZoomIn and
            // ZoomOut step by 10 degrees. The result is then held within MIN_FOV..MAX_FOV.
            _fovVertical -= delta / 100.0f;

            if (_fovVertical < MIN_FOV)
                _fovVertical = MIN_FOV;
            if (_fovVertical > MAX_FOV)
                _fovVertical = MAX_FOV;

            CalculateHorizontalFieldOfView();

            _visibleCams = DetermineVisibleCamIDs();

            if (this.ViewChangedEvent != null)
                this.ViewChangedEvent();
        }

        public void ZoomIn()
        {
            Zoom(+1000);
        }

        public void ZoomOut()
        {
            Zoom(-1000);
        }

        public override List<int> GetVisibleCamIDs()
        {
            return _visibleCams;
        }

        public event VisbleCamIDsChangedDelegate VisibleCamIDsChanged;

        public double GetFieldOfView()
        {
            // The horizontal field is reported, derived from the vertical field and the control
            // size.
            return _fovHorizontal;
        }

        public event FieldOfViewChangedDelegate FieldOfViewChangedEvent;

        public double GetViewDirection()
        {
            // The returned value is the negated yaw, so callers get the opposite sign from the
            // internal yaw.
            return -_yaw;
        }

        public event ViewChangedDelegate ViewChangedEvent;

        /// <summary>
        /// Each camera is drawn in GL feedback mode, so nothing reaches the frame buffer. A camera
        /// counts as visible when any of its geometry survives clipping in the current view.
        /// </summary>
        private List<int> DetermineVisibleCamIDs()
        {
            var visibleCamIDs = new List<int>();

            // This reloads the projection with the current _fovVertical. Zoom changes the field of
            // view without rebuilding Projection, so this call is what brings it up to date.
            SetViewPort(_controlSize);

            // Disable rendering to the frame buffer
            foreach (var camId in _camIdMesh.Keys)
            {
                // Start feedback mode
                GL.FeedbackBuffer(feedBackBuffer.Length, FeedbackType.Gl3DColor, feedBackBuffer);
                GL.RenderMode(RenderingMode.Feedback);

                // Reload projection, modelview matrix
                Matrix4d projection = Projection;
                Matrix4d modelView = ModelView;

                // Projection
                GL.MatrixMode(MatrixMode.Projection);
                GL.LoadIdentity();
                GL.LoadMatrix(ref projection);

                // Model view: the camera is tested under the same matrix that Render draws it with.
                GL.MatrixMode(MatrixMode.Modelview);
                GL.LoadIdentity();
                GL.LoadMatrix(ref modelView);

                // In Feedback mode RenderCamID skips the shader and texture binding and only emits
                // the display list's geometry.
                RenderCamID(camId);

                // Pop matrix here, because render mode restores the matrix stack
                GL.PopMatrix();

                // Leaving feedback mode returns the number of values written. Zero means
                // everything this camera drew was clipped away.
                if (GL.RenderMode(RenderingMode.Render) != 0)
                    visibleCamIDs.Add(camId);
            }

            return visibleCamIDs;
        }

        public void ReloadCameraServerConfigurationGlobalParameters()
        {
            if (_config != null)
            {
                /*
                The global pitch, roll and yaw operations have to be done in a specific fashion in order to
                undo the correction matrix rotation.
                */
                GlobalRollPitchYaw = new Vector3d(
                    (double)(_config.GlobalRoll ?? 0.0M),
                    (double)(_config.GlobalPitch ?? 0.0M),
                    (double)(_config.GlobalYaw ?? 0.0M));

                // The global rotation is built in steps. Yaw turns about Y. Pitch turns about the
                // X axis after that axis is carried through the opposite yaw. Roll turns about the
                // Z axis carried through the inverse of the yaw and pitch already applied.
                // Changing this order changes the resulting orientation.
                Matrix4d yawRotation = Matrix4d.CreateRotationY((double)GlobalRollPitchYaw.Z * Math.PI / 180.0);
                Matrix4d inverseYawRotation = Matrix4d.CreateRotationY((double)GlobalRollPitchYaw.Z * -Math.PI / 180.0);
                Matrix4d pitchRotation = Matrix4d.CreateFromAxisAngle(Vector3d.Transform(Vector3d.UnitX, inverseYawRotation), -(double)(GlobalRollPitchYaw.Y * Math.PI / 180.0));
                Matrix4d rollRotation = Matrix4d.CreateFromAxisAngle(Vector3d.Transform(Vector3d.UnitZ, Matrix4d.Invert(Matrix4d.Mult(pitchRotation, yawRotation))), -(double)(GlobalRollPitchYaw.X * Math.PI / 180.0));

                // The pose correction goes rightmost, so it applies to the sphere geometry before
                // the global rotation. ModelView must be rebuilt here because Render and the
                // visibility test read it rather than RotationMatrix.
                RotationMatrix = Matrix4d.Mult(Matrix4d.Mult(rollRotation, Matrix4d.Mult(pitchRotation, yawRotation)), Matrix4d.Rotate(_poseCorrection));
                ModelView = RotationMatrix * CameraMatrix;
            }
        }

        public void SetCameraServerConfiguration(CameraServerConfiguration config)
        {
            this._config = config;
            // Setting this to false makes the next GetMesh reapply the configuration.
            this._configProcessed = false;
        }

        private void ProcessCameraServerConfig()
        {
            // Set background color
            GL.ClearColor(Color.FromArgb(255, 0, 0, 0));

            List<CameraWindow> windows = _config.CameraServers.SelectMany(cs => cs.CameraWindowConfiguration.CameraWindows).ToList();

            _visibleCams = windows.Select(cw => cw.StreamIndex).ToList();
            // Lower DrawingOrder values are drawn first. With alpha blending, later cameras blend
            // over earlier ones where they overlap.
            _drawingOrder = windows.OrderBy(cw => cw.DrawingOrder).Select(cw => cw.StreamIndex).ToList();
            ReloadCameraServerConfigurationGlobalParameters();

            // if no visible camera IDs were specified in the config, make them all visible
            if (_visibleCams.Count == 0 && _drawingOrder.Count == 0)
            {
                for (int i = 1; i != 7; ++i)
                {
                    _visibleCams.Add(i);
                    _drawingOrder.Add(i);
                }
            }

            _configProcessed = true;
        }

        private Texture CreateMask(Image<Gray, byte> image)
        {
            Texture texture = new Texture(new Size(image.Width, image.Height), 1);
            texture.Upload(image.MIplImage.imageData);
            return texture;
        }
        
        /// <summary>
        /// Angles are in radians. Yaw is about Y, pitch about X and roll about Z, and the result is
        /// a unit quaternion.
        /// </summary>
        public static Quaterniond QuaternionFromYawPitchRoll(double yaw, double pitch, double roll)
        {
            Quaterniond q = Quaterniond.Identity;
            double halfRoll = roll * 0.5;
            double sinRoll = Math.Sin(halfRoll);
            double cosRoll = Math.Cos(halfRoll);
            double halfPitch = pitch * 0.5;
            double sinPitch = Math.Sin(halfPitch);
            double cosPitch = Math.Cos(halfPitch);
            double halfYaw = yaw * 0.5;
            double sinYaw = Math.Sin(halfYaw);
            double cosYaw = Math.Cos(halfYaw);
            q.X = ((cosYaw * sinPitch) * cosRoll) + ((sinYaw * cosPitch) * sinRoll);
            q.Y = ((sinYaw * cosPitch) * cosRoll) - ((cosYaw * sinPitch) * sinRoll);
            q.Z = ((cosYaw * cosPitch) * sinRoll) - ((sinYaw * sinPitch) * cosRoll);
            q.W = ((cosYaw * cosPitch) * cosRoll) + ((sinYaw * sinPitch) * sinRoll);
            return q;
        }

        public void SetViewDirection(double yaw, double pitch)
        {
            this._yaw = (float)yaw;
            this._pitch = (float)pitch;

            // The target is a direction from the eye at the origin. CameraMatrix is rebuilt from
            // it together with the possibly flipped _up.
            this._target = OpenGLUtils.CreateVectord(_yaw, _pitch);

            _visibleCams = DetermineVisibleCamIDs();
            CameraMatrix = Matrix4d.LookAt(_eye, _target, _up);
            ModelView = RotationMatrix * CameraMatrix;

            if (this.ViewChangedEvent != null)
                this.ViewChangedEvent();
        }

        public void AddLayerRenderer(ILayerRenderer layerRenderer)
        {
        }

        public void DeleteLayerRenderer(ILayerRenderer layerRenderer)
        {
        }

        public List<ILayerRenderer> GetLayerRenderers()
        {
            throw new NotImplementedException("Should not request layers from spherical renders strategy");
        }

        /// <summary>
        /// This method converts from the 2D screen xy cordinates to the 3D projectspace
        /// and finally to polar cordinates in 3D space.
        /// </summary>
        /// <param name="x">x-coordinate</param>
        /// <param name="y">y-coordinate</param>
        /// <returns>Pair of values, yaw and pitch</returns>
        public Pair<double, double> GetYawPitchFromScreenXY(int x, int y)
        {
            // These are the matrices currently loaded in GL, not the ones held in the properties,
            // so the result follows whatever was last loaded. Render leaves CameraMatrix, without
            // the rotation correction, in the modelview.
            int[] viewport = new int[4];
            GL.GetInteger(GetPName.Viewport, viewport);

            double[] modelview = new double[16];
            GL.GetDouble(GetPName.ModelviewMatrix, modelview);

            double[] p = new double[16];
            GL.GetDouble(GetPName.ProjectionMatrix, p);

            // Window y is counted from the top, but GL counts from the bottom. A depth of 0
            // unprojects onto the near plane.
            var screen = new Vector3((float)x, (float)(_controlSize.Height - y), 0);

            Vector3 intersection;
            Glu.UnProject(screen, modelview, p, viewport, out intersection);

            // The eye is at the origin, so the normalized point is the view ray. Yaw is negated to
            // match the sign used by SetViewDirection.
            intersection.Normalize();
            double pitch = Math.Asin(intersection.Y);
            double yaw = -Math.Atan2(intersection.X, intersection.Z);

            return new Pair<double, double>(yaw * 180 / Math.PI, pitch * 180 / Math.PI);
        }

        public void CorrectYawPitchRoll(double yaw, double pitch, double roll)
        {
            _yawCorrection = yaw;
            _pitchCorrection = pitch;
            _rollCorrection = roll;
        }

        public void CorrectYawPitchRoll(Quaterniond pose)
        {
            // For a unit quaternion, negating X, Y and Z gives its inverse. Storing the conjugate
            // therefore undoes the reported device pose instead of applying it.
            this._poseCorrection = new Quaterniond(-pose.X, -pose.Y, -pose.Z, pose.W);

            // This repeats the composition in ReloadCameraServerConfigurationGlobalParameters, so
            // a new pose is combined with the current global roll, pitch and yaw. Keep both copies
            // in step.
            Matrix4d yawRotation = Matrix4d.CreateRotationY((double)GlobalRollPitchYaw.Z * Math.PI / 180.0);
            Matrix4d inverseYawRotation = Matrix4d.CreateRotationY((double)GlobalRollPitchYaw.Z * -Math.PI / 180.0);
            Matrix4d pitchRotation = Matrix4d.CreateFromAxisAngle(Vector3d.Transform(Vector3d.UnitX, inverseYawRotation), -(double)(GlobalRollPitchYaw.Y * Math.PI / 180.0));
            Matrix4d rollRotation = Matrix4d.CreateFromAxisAngle(Vector3d.Transform(Vector3d.UnitZ, Matrix4d.Invert(Matrix4d.Mult(pitchRotation, yawRotation))), -(double)(GlobalRollPitchYaw.X * Math.PI / 180.0));

            RotationMatrix = Matrix4d.Mult(Matrix4d.Mult(rollRotation, Matrix4d.Mult(pitchRotation, yawRotation)), Matrix4d.Rotate(_poseCorrection));
            ModelView = RotationMatrix * CameraMatrix;
        }
    }
}
