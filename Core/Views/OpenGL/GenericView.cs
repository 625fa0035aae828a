using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Core.Utils.OpenGL;
using Core.Utils.OpenGL.DefaultShaders;
using Core.Views.Interfaces;
using Emgu.CV;
using Emgu.CV.Structure;
using OpenTK;
using OpenTK.Graphics;
using OpenTK.Graphics.OpenGL;
using Core.Models.Types;
using Core.Views.RenderStrategies;
using Core.Layers.Interfaces;
using Core.Utils.Types;
using Core.Utils.Configuration;
using Core.Utils.ExtensionsMethods.LordeTec;
using Core.Utils;
using ObneNex.Interfaces;
using Core.Views.OpenGL.LayerRenderers;
using Core.Views.BaseViews;


namespace Core.Views.OpenGL
{
    /// <summary>
    /// Surface to allow Rendering of the camera footage
    /// </summary>
    public class GenericView : BaseView, IView, ISupportRenderModes, 
        ISupportCameraIDSelection, ICanZoom, ICanModifyQuads,
        ICanDetermineVisibleCamIDs, IHaveFieldOfView, IHaveViewDirection, ISupportCameraServerConfiguration,
        ICanSetViewDirection, ICanRenderLayers, ICanExposeRenderControl, ICanRenderOffScreen, ICanProvideYawPitch,
        ISupportBlending, ICanCorrectForYawPitchRoll, ICanSupplyThumbnail, ISupportOffScreenRendering, ICanRenderPanoramic,
        ISupportModelViewAndProjectionMatrix
    {
        /// <summary>
        /// EventHandler for NewImages (Used for Updating the ViewData)
        /// </summary>
        private NewImagesUploadedDelegate _newImagesUploadedEvent;

        /// <summary>
        /// Current brightness which is set within the shader
        /// </summary>
        private float _brightness = 1f;
        /// <summary>
        /// The maximal color the shader uses for chroma adjustment
        /// </summary>
        private float _colorMax = 1f;
        /// <summary>
        /// The minimal color the shader uses for chroma adjustment
        /// </summary>
        private float _colorMin;
        /// <summary>
        /// If the GLControl has already been loaded
        /// </summary>
        private bool _glControlLoaded;

        /// <summary>
        /// Old mouse position which is used for mouse drag
        /// </summary>
        private Point _oldMousePosition;
        /// <summary>
        /// Reads if mouse dragging operation is on the go
        /// </summary>
        private bool _dragging;

        /// <summary>
        /// Available render modes
        /// </summary>
        private RenderMode[] _supportedRenderModes ={ RenderMode.SPHERIC, RenderMode.MULTI_CAM, RenderMode.SINGLE_CAM, RenderMode.EQUIRECTANGULAR };

        /// <summary>
        /// A dictionary of all supported RenderStrategies
        /// </summary>
        private Dictionary<RenderMode, RenderStrategy> _renderStrategies = new Dictionary<RenderMode, RenderStrategy>();

        /// <summary>
        /// The current RenderStrategy
        /// </summary>
        private RenderStrategy _renderStrategy;
        /// <summary>
        /// The current RenderMode
        /// </summary>
        private RenderMode _renderMode;

        /// <summary>
        /// a camIDQuads dictionary
        /// </summary>
        private Dictionary<int, List<Quad>> _camIdQuads = new Dictionary<int, List<Quad>>();
        
        /// <summary>
        /// a Dictionary containing all masks per camera
        /// </summary>
        private Dictionary<int, LordeTec> _camIdMasks = new Dictionary<int, LordeTec>();
        /// <summary>
        /// a Dictionary to save the mask textures per camera
        /// </summary>
        private Dictionary<int, Texture> _camIdMaskTextures = new Dictionary<int, Texture>();
        /// <summary>
        /// a Dictionary to save a texture for different sizes which is 
        /// needed for sub sampling
        /// </summary>
        private Dictionary<int, Dictionary<Size, Texture>> _camIdSizeTexture = new Dictionary<int, Dictionary<Size, Texture>>();

        /// <summary>
        /// The current CameraServerConfiguration
        /// </summary>
        private CameraServerConfiguration _config;

        /// <summary>
        /// A list of currently visible CamIDs (temporarily used)
        /// </summary>
        private List<int> _visibleCamIDs;

        /// <summary>
        /// A scalar for the font color 
        /// </summary>
        private MCvScalar _fontColor = new MCvScalar(255, 255, 255);
        /// <summary>
        /// Black counterpart of _fontColor. DrawCameraIDInImage alternates the two colours column
        /// by column when it stamps the camera number.
        /// </summary>
        private MCvScalar _fontColor2 = new MCvScalar(0, 0, 0);
        /// <summary>
        /// A font objcet for the test of the Camera indicator
        /// </summary>
        private MCvFont _font = new MCvFont( Emgu.CV.CvEnum.FONT.CV_FONT_HERSHEY_PLAIN, 3, 3 );


        /// <summary>
        /// Built once in the constructor from this view and the injected managers. The spherical
        /// strategy is given this same instance, and RendererProvider exposes it to callers as an
        /// ILayerRendererProvider.
        /// </summary>
        OpenGlRendererProvider _rendererProvider;

        /// <summary>
        /// A function to get a LayerRendererProvider
        /// </summary>
        public ILayerRendererProvider RendererProvider { get { return _rendererProvider; } }


        #region Events

        /// <summary>
        /// Signalizes that a New Image has been uploaded
        /// </summary>
        public event NewImagesUploadedDelegate NewImagesUploadedEvent
        {
            // Adds subscribers with a lock-free compare-and-swap loop. It reads the current
            // delegate, builds the combined delegate, and retries if another thread replaced the
            // field in between, so concurrent subscriptions are not lost.
            add
            {
                NewImagesUploadedDelegate snew;
                NewImagesUploadedDelegate sold;
                do
                {
                    // A fresh snapshot is taken on each pass. CompareExchange stores snew only if
                    // the field still equals this snapshot, and it returns the value it found,
                    // which is how the loop detects a lost race.
                    sold = _newImagesUploadedEvent;
                    snew = (NewImagesUploadedDelegate)Delegate.Combine(sold, value);
                }
                while (Interlocked.CompareExchange(ref _newImagesUploadedEvent, snew, sold) != sold);
            }
            // Mirrors add with Delegate.Remove. Removing a handler that is not subscribed leaves
            // the list unchanged. Removing the last one leaves the field null, which SetImages
            // checks before it raises the event.
            remove
            {
                NewImagesUploadedDelegate sold;
                NewImagesUploadedDelegate snew;
                do
                {
                    sold = _newImagesUploadedEvent;
                    snew = (NewImagesUploadedDelegate)Delegate.Remove(sold, value);
                }
                while (Interlocked.CompareExchange(ref _newImagesUploadedEvent, snew, sold) != sold);
            }
        }
        #endregion

        #region Constructor & initializer

        /// <summary>
        /// Default Constructor
        /// </summary>
        public GenericView()
            : this(null, null, null, null, null,null, null)
        {
            
        }

        /// <summary>
        /// Every argument may be null, as the default constructor shows. The arguments are only
        /// forwarded to the renderer provider or stored, except glInitializer, which goes to the
        /// base view.
        /// </summary>
        public GenericView(IFeatureSelectionManager selectionManager, ICursorManager cursorManager,
            IInMeterOptionsProvider optionsProvider,
            IScreenToWorldTransformation transformation, IToolsManager toolsManager, IPositionProvider positionProvider,
            IGLInitializer glInitializer
            )
            : base(glInitializer)
        {          
            // Sets docking, autosize and the 630×353 design size before any handler is attached.
            InitializeComponent();
            // The view itself fills three argument positions of the provider. The provider has to
            // exist before the spherical strategy below is created, because that strategy receives
            // it.
            this._rendererProvider = new OpenGlRendererProvider(this, this, this, selectionManager, cursorManager, optionsProvider,
                transformation,
                toolsManager, positionProvider
                );

            _toolsManager = toolsManager;

            //Register Events
            Load += glControl1_Load;
            MouseWheel += glControl1_MouseWheel;
            MouseDown += glControl1_MouseDown;
            MouseMove += glControl1_MouseMove;
            MouseUp += glControl1_MouseUp;
            MouseLeave += glControl1_MouseLeave;
            // Two Resize handlers run in registration order: ResizeHandler only updates the
            // viewport, then GenericView_Resize updates it again and renders.
            Resize += ResizeHandler;
            Resize += GenericView_Resize;
            // Each strategy gets the view as its Control. Only the spherical one also gets the
            // renderer provider.
            _renderStrategies[RenderMode.MULTI_CAM] = new MultipleCamRenderStrategy() { Control = this };
            _renderStrategies[RenderMode.SINGLE_CAM] = new SingleCamRenderStrategy() { Control = this };
            _renderStrategies[RenderMode.SPHERIC] = new SphericalRenderStrategy() { Control = this, RendererProvider = _rendererProvider };
            _renderStrategies[RenderMode.EQUIRECTANGULAR] = new EquirectangularRenderStrategy() { Control = this };
            // _renderMode still holds its default enum value here. If that value is one of the
            // four supported modes, this assigns _renderStrategy, which the Load and resize
            // handlers dereference without a null check.
            SetRenderMode(_renderMode);
        }

        /// <summary>
        /// Passes the new size to the active strategy while holding the producer lock.
        /// ReleaseProducer is called whether or not LockProducer returned true.
        /// </summary>
        private void ResizeHandler(object sender, EventArgs e)
        {
            if (LockProducer())
            {
                // Skips sizes with a zero dimension, as a minimised window reports. For example,
                // 630×353 gives 222390 and is applied, while 630×0 gives 0 and is skipped.
                if (Size.Height * this.Size.Width > 0)
                {
                    _renderStrategy.SetViewPort(Size);
                }
            }
            ReleaseProducer();
        }

        /// <summary>
        /// Re-raises the key event through the control's own OnKeyUp, so KeyUp subscribers of the
        /// view receive it.
        /// </summary>
        private void glControl1_KeyUp(object sender, KeyEventArgs e)
        {
            this.OnKeyUp(e);
        }

        /// <summary>
        /// Same forwarding for KeyDown through OnKeyDown.
        /// </summary>
        private void glControl1_KeyDown(object sender, KeyEventArgs e)
        {
            this.OnKeyDown(e);  
        }

        /// <summary>
        /// Ends any drag when the pointer leaves. A button released outside the control never
        /// reaches MouseUp here, so without this reset a later move would keep rotating.
        /// </summary>
        private void glControl1_MouseLeave(object sender, EventArgs e)
        {
            _dragging = false;
        }

        /// <summary>
        /// _glControlLoaded is set only inside the locked block. If LockProducer fails, the flag
        /// stays false and the next caller that checks it runs this setup again.
        /// </summary>
        private void glControl1_Load(object sender, EventArgs e)
        {
            if (LockProducer())
            {
                // ShaderCollection is static and shared. The Initialized check keeps a second
                // view, or a repeated call here, from initializing it again.
                if (!ShaderCollection.Initialized)
                {
                    ShaderCollection.Initialize();
                }
                // Sets the brightness uniform to the field's initial value of 1 before any
                // strategy draws with this shader.
                ShaderCollection.BrightnessShader.SetUniformFloat("brightness", _brightness);
                // A light grey background (178,178,178) shows wherever no camera texture covers
                // the viewport, because Render and _RenderOffscreenBuffer clear to this colour
                // first.
                GL.ClearColor(Color.FromArgb(255, 178, 178, 178));
                // Needs the strategy chosen in the constructor. The viewport starts at the
                // control's current size.
                _renderStrategy.SetViewPort(Size);

                // One texture is shared by every strategy as DefaultMaskTextureID. SetMask later
                // registers per-camera mask IDs on top of it.
                Texture defaultTexture = CreateDefaultTexture();
                foreach (RenderStrategy rs in _renderStrategies.Values)
                {
                    // All strategies start with the same brightness shader. SetShader can later
                    // replace it on every strategy at once.
                    rs.ShaderProgram = ShaderCollection.BrightnessShader;
                    rs.DefaultMaskTextureID = defaultTexture.TextureID;
                }
                _glControlLoaded = true;
            }
            ReleaseProducer();
        }

        /// <summary>
        /// Creates a null mask texture
        /// </summary>
        private Texture CreateDefaultTexture()
        {

            Texture tex = null;
            tex = new Texture(new Size(256, 256), 1);
            Emgu.CV.Image<Emgu.CV.Structure.Gray, Byte> img = new Emgu.CV.Image<Emgu.CV.Structure.Gray, Byte>(256, 256, new Emgu.CV.Structure.Gray(255));
            tex.Upload(img.MIplImage.imageData);
            return tex;
        }
        #endregion

        #region Mouse Interactions
        /// <summary>
        /// Releasing any button ends the drag started in MouseDown.
        /// </summary>
        private void glControl1_MouseUp(object sender, MouseEventArgs e)
        {
            _dragging = false;
        }

        /// <summary>
        /// Any mouse button starts a drag. The press location becomes the anchor from which
        /// MouseMove measures distances.
        /// </summary>
        private void glControl1_MouseDown(object sender, MouseEventArgs e)
        {
            _dragging = true;
            _oldMousePosition = e.Location;
        }

        /// <summary>
        /// Rotates the view while dragging, then renders, then refreshes the visible-camera list
        /// and raises the field-of-view event.
        /// </summary>
        private void glControl1_MouseMove(object sender, MouseEventArgs e)
        {
            // The first move before loading only triggers the GL setup and drops this movement.
            if (!_glControlLoaded)
            {
                glControl1_Load(null, null);
                return;
            }
            // The active tool can veto rotation, so drags that belong to a tool do not also turn
            // the view.
            if (_toolsManager.ActiveTool.BlocksSphereRotation)
            {
                return;
            }
            // Holding Shift or Control suppresses rotation, and so does moving with no button held
            // since MouseDown.
            if (((ModifierKeys & Keys.Shift) > 0) || ((ModifierKeys & Keys.Control) > 0) || !_dragging)
                return;
            // Only strategies that implement ICanDrag can be rotated. Other modes ignore drags.
            ICanDrag canDrag = _renderStrategy as ICanDrag;
            if (canDrag == null) return;
            
            // The distances are relative to the last processed position. For example, an anchor of
            // (100,50) and a pointer at (112,47) give a drag of (12,-3).
            int xDragDistance = e.X - _oldMousePosition.X;
            int yDragDistance = e.Y - _oldMousePosition.Y;


            // Exceptions from Drag are swallowed, so the anchor still moves and the frame is still
            // rendered.
            try
            {
                if (LockProducer())
                {
                    canDrag.Drag(xDragDistance, yDragDistance);
                }
                ReleaseProducer();
            }
            catch(Exception)
            {
            }
            // Moving the anchor makes each drag incremental. A next event at (115,47) yields
            // (3,0), not (15,-3).
            _oldMousePosition = e.Location;
            Render();
            // Raises VisibleCamIDsChanged only when no list is stored yet or the number of IDs
            // differs. For example, going from [1,2,3] to [2,3,4] stores nothing and raises
            // nothing.
            if (VisibleCamIDsChanged != null)
            {
                ICanDetermineVisibleCamIDs canDetermineVisibleCamIDs = _renderStrategy as ICanDetermineVisibleCamIDs;
                if (canDetermineVisibleCamIDs != null)
                {
                    List<int> camIds = canDetermineVisibleCamIDs.GetVisibleCamIDs();
                    if (_visibleCamIDs == null || _visibleCamIDs.Count != camIds.Count)
                    {
                        _visibleCamIDs = camIds;
                        VisibleCamIDsChanged(_visibleCamIDs);
                    }
                }
            }
            // Raised after every processed drag, whether or not the field of view changed.
            if (FieldOfViewChangedEvent != null)
            {
                FieldOfViewChangedEvent();
            }
        }
        #endregion

        #region Rendering Stuff

        /// <summary>
        /// Start rendering
        /// </summary>
        private void Render()
        {
            // Rendering before the control has loaded only performs the setup. The frame is drawn
            // on a later call.
            if (!_glControlLoaded)
            {
                glControl1_Load(null, null);
                return;
            }
            try
            {
                // On-screen drawing takes the consumer lock, while uploads and view changes take
                // the producer lock.
                if (LockConsumer())
                {
                    // Clears to the colour set in Load, then sets both the GL viewport and the
                    // strategy's viewport to the full control size before drawing. SwapBuffers
                    // then shows the finished back buffer.
                    GL.Clear(ClearBufferMask.ColorBufferBit);
                    OpenGLUtils.SetViewPort(0, 0, Size.Width, Size.Height);
                    
                    _renderStrategy.SetViewPort(base.Size);
                    _renderStrategy.Render();
                    this.SwapBuffers();
                }
                // Called whether or not the lock was obtained. Exceptions inside are swallowed, so
                // a failing frame leaves the previous picture on screen.
                ReleaseConsumer();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Starts invoked rendering (Ensures rendering is on the right thread)
        /// </summary>
        public void RenderDisplay()
        {

            // GL calls must run on the control's thread. Control.Invoke blocks the calling thread
            // until Render has finished there.
            if (this.InvokeRequired)
            {
                MethodInvoker invoker = new MethodInvoker(
                    delegate() { this.Render(); });
                this.Invoke(invoker);
                return;
            }
            else
            {
                this.Render();
            }
        }


        /// <summary>
        /// Starts invoked/offscreen rendering 
        /// </summary>
        public void RenderOffscreenBuffer()
        {
            // Same thread marshalling as RenderDisplay, but for the off-screen pass.
            // OffScreenRender relies on it being synchronous, because it reads the result
            // immediately afterwards.
            if (this.InvokeRequired)
            {
                MethodInvoker invoker = new MethodInvoker(
                    delegate() { this._RenderOffscreenBuffer(); });
                this.Invoke(invoker);
                return;
            }
            else
            {
                this._RenderOffscreenBuffer();
            }
        }

        /// <summary>
        /// Renders the OffscreenBuffer (done in the background)
        /// </summary>
        private void _RenderOffscreenBuffer()
        {
            // Draws the active strategy at OffScreenRenderSize inside the base view's off-screen
            // lock. The callers then collect the picture with OffScreenScreenShot.
            if (!_glControlLoaded)
            {
                glControl1_Load(null, null);
                return;
            }

            try
            {
                if (LockOffScreen())
                {

                    GL.Clear(ClearBufferMask.ColorBufferBit);

                    // Both the GL viewport and the strategy's viewport use the off-screen size, so
                    // projections match the target and not the window.
                    OpenGLUtils.SetViewPort(0, 0, OffScreenRenderSize.Width, OffScreenRenderSize.Height);

                    _renderStrategy.SetViewPort(OffScreenRenderSize);
                    _renderStrategy.Render();

                    // ReleaseOffScreen is paired with a successful LockOffScreen inside the
                    // branch.
                    this.ReleaseOffScreen();
                }

            }
            catch (Exception)
            {
            }
        }

        #endregion

        #region Zooming

        /// <summary>
        /// Event for mouse wheel (delegates to zoom function)
        /// </summary>
        private void glControl1_MouseWheel(object sender, MouseEventArgs e)
        {
            // The wheel zooms only with no modifier key held. WinForms reports 120 per notch, the
            // same amount ZoomIn and ZoomOut use.
            if (ModifierKeys == Keys.None)
            {
                Zoom(e.Delta);
            }
        }
        /// <summary>
        /// Zooms by the given delta
        /// </summary>
        public void Zoom(int Delta)
        {
            // Zoom returns silently before loading and, unlike most entry points, does not trigger
            // the setup.
            if (!_glControlLoaded)
            {
                return;
            }
            // Only strategies that implement ICanZoom react. Others leave the view unchanged and
            // nothing is rendered.
            ICanZoom canZoom = _renderStrategy as ICanZoom;
            if (canZoom == null) return;
            
            try
            {
                if (LockProducer())
                {
                    canZoom.Zoom(Delta);
                }
                ReleaseProducer();
            }
            catch (Exception)
            {
            }
            // Renders and raises FieldOfViewChangedEvent even when Zoom threw, because that
            // exception is swallowed above.
            Render();
            if (FieldOfViewChangedEvent != null)
            {
                FieldOfViewChangedEvent();
            }
        }
        #endregion


        #region SetImageStuff


        /// <summary>
        /// Sets a new image
        /// </summary>
        /// <param name="camID"></param>
        /// <param name="lordeTec"></param>
        public void NewImage(int camID, LordeTec lordeTec)
        {
            // Before loading, the frame is dropped and the setup runs instead.
            if (!_glControlLoaded)
            {
                glControl1_Load(null, null);
                return;
            }
            // Frames are dropped until SetCameraServerConfiguration has stored a configuration.
            if (_config == null) return;
            if (lordeTec != null)
            {
                // Wraps the single frame into the list form SetImages expects.
                List<Pair<int, LordeTec>> imgs = new List<Pair<int, LordeTec>>();

                Pair<int, LordeTec> pair = new Pair<int, LordeTec>();
                pair.first = camID;
                pair.second = lordeTec;
                imgs.Add( pair);

                SetImagesDelegate del = new SetImagesDelegate(SetImages);
                // Invoke runs SetImages on the control's thread and blocks the caller until the
                // upload is done. From the control's own thread it runs directly.
                this.Invoke(del, new object[] { imgs });
            }
            
        }

        /// <summary>
        /// Sets new Images
        /// </summary>
        /// <param name="images"></param>
        public void NewImages(List<Pair<int, LordeTec>> images)
        {
            // Batch form of NewImage with extra filters. A null list throws at the Count check.
            if (!_glControlLoaded)
            {
                glControl1_Load(null, null);
                return;
            }
            if (_config == null) return;
            // Whole batches are discarded while the user drags, and so are empty lists.
            if (_dragging) return;
            if (images.Count < 1) return;
            
            SetImagesDelegate del = new SetImagesDelegate(SetImages);
            this.Invoke(del, new object[] { images });
        }
        #endregion


        /// <summary>
        /// The current model view matrix
        /// </summary>
        public Matrix4d ModelViewMatrix
        {
            // Reads the GL modelview matrix currently in effect, which is whatever the last
            // strategy to draw left behind. If the lock fails, the identity matrix is returned.
            get
            {
                Matrix4d mvMat = Matrix4d.Identity;
                if (LockProducer())
                {
                    GL.GetDouble(GetPName.ModelviewMatrix, out mvMat);
                }
                ReleaseProducer();
                return mvMat;
            }
        }

        /// <summary>
        /// The current projection matrix
        /// </summary>
        public Matrix4d ProjectionMatrix
        {
            // Same as ModelViewMatrix, for the GL projection matrix.
            get
            {
                Matrix4d projMat = Matrix4d.Identity;
                if (LockProducer())
                {
                    GL.GetDouble(GetPName.ProjectionMatrix, out projMat);
                }
                ReleaseProducer();
                return projMat;
            }
        }

        /// <summary>
        /// Capture a screenshot
        /// </summary>
        public Bitmap CaptureScreen()
        {
            // Renders off screen at the configured snapshot size.
            IRenderResult renderResult = OffScreenRender(GenericViewSettingsManager.SnapShotSize);
            if (renderResult != null)
            {
                // Rotate180FlipX equals a vertical flip. GL returns rows bottom-up, so this puts
                // the top row first. The flip is applied in place to the result's own bitmap.
                renderResult.ScreenShot.RotateFlip(RotateFlipType.Rotate180FlipX);
                return renderResult.ScreenShot;
            }
            // A 1×1 bitmap stands in when the off-screen pass returned no result.
            return new Bitmap(1, 1);
        }

        /// <summary>
        /// Max size to render
        /// </summary>
        private Size MaxRenderSize
        {
            // Private re-declaration that hides the base property. The explicit
            // ISupportOffScreenRendering implementation at the end returns it.
            get
            {
                return base.MaxRenderSize;
            }
        }

        /// <summary>
        /// Off screen rendering function
        /// </summary>
        /// <param name="ModelView"></param>
        /// <param name="Projection"></param>
        /// <param name="ViewPort"></param>
        public IRenderResult OffScreenRender(Matrix4d ModelView, Matrix4d Projection, Vector4d ViewPort)
        {
            // Runs the setup if needed, but carries on rather than returning.
            if (!_glControlLoaded)
            {
                glControl1_Load(null, null);
            }

            // Only ViewPort.Z and ViewPort.W are used, truncated to int as width and height. For
            // example, (0, 0, 1920.7, 1080) gives 1920×1080.
            OffScreenRenderSize = new Size((int)ViewPort.Z, (int)ViewPort.W);

            return OffScreenScreenShot();
        }


        /// <summary>
        /// Set offscreen rendersize and render
        /// </summary>
        /// <param name="size"></param>
        public IRenderResult OffScreenRender(Size size)
        {
            // Carries on after running the setup, unlike the on-screen paths.
            if (!_glControlLoaded)
            {
                glControl1_Load(null, null);
            }
            // The size has to be set before RenderOffscreenBuffer, which reads OffScreenRenderSize
            // for both viewports.
            OffScreenRenderSize = size;
            RenderOffscreenBuffer();
            return OffScreenScreenShot();
        }

        /// <summary>
        /// Get render result
        /// </summary>
        public IRenderResult OffScreenRender()
        {
            // Passes a 0×0 size through the Size overload.
            return OffScreenRender(new Size(0, 0));
        }


        /// <summary>
        /// Select panorma render mode and render it Offscreen
        /// </summary>
        /// <param name="size"></param>
        public IRenderResult OffScreenRenderPanorama(Size size)
        {
            // Renders a panorama with the equirectangular strategy whatever the current mode.
            if (!_glControlLoaded)
            {
                glControl1_Load(null, null);
            }
            // The current mode is remembered so the on-screen view returns to it after the
            // off-screen pass.
            RenderMode prevousMode = this.GetCurrentRenderMode();


            SetRenderMode(RenderMode.EQUIRECTANGULAR);
            OffScreenRenderSize = size;
            RenderOffscreenBuffer();
            // The previous mode is restored before the result is read, so OffScreenScreenShot only
            // fetches the stored picture.
            SetRenderMode(prevousMode);
            return OffScreenScreenShot();
        }

        #region Texture Data Screen Capture
        /// <summary>
        /// Dume Screen to an array
        /// </summary>
        /// <param name="bufferToUse"></param>
        public unsafe void Screen2LordeTec(LordeTec bufferToUse)
        {
            // Copies the displayed image into the caller's buffer. The buffer must hold at least
            // ClientSize.Width × ClientSize.Height × 3 bytes, laid out as BGR.
            if (LockProducer())
            {
                // The front buffer holds the frame shown by the last SwapBuffers, not the back
                // buffer being drawn.
                OpenTK.Graphics.OpenGL.GL.ReadBuffer(ReadBufferMode.Front);

                // An alignment of 1 makes GL write rows without padding, matching Stride = Width ×
                // 3. For a width of 630, rows are 1890 bytes; with the default alignment of 4 each
                // row would be padded to 1892.
                GL.PixelStore(PixelStoreParameter.PackAlignment, 1);
                // Pins the managed array so GL can write into it through a raw pointer.
                fixed (byte* screenData = bufferToUse.Data)
                {
                    try
                    {
                        GL.ReadPixels(0,
                            0,
                            this.ClientSize.Width,
                            this.ClientSize.Height,
                            OpenTK.Graphics.OpenGL.PixelFormat.Bgr,
                            PixelType.UnsignedByte,
                            (IntPtr)screenData);
                    }
                    catch (Exception)
                    {
                    }
                }

                // Restores the default alignment of 4 for later pixel transfers.
                GL.PixelStore(PixelStoreParameter.PackAlignment, 4);

                // GL delivers rows bottom-up, so the buffer is flipped to put the top row first.
                bufferToUse.EmguFlipVertical();
            }
            ReleaseProducer();
        }

        /// <summary>
        /// Get lordetec from Texture data
        /// </summary>
        public LordeTec Screen2LordeTec()
        {
            // Returns null, rather than an empty image, before the control has loaded.
            if (!_glControlLoaded)
            {
                glControl1_Load(null, null);
                return null;
            }
            LordeTec screenData = new LordeTec();
            screenData.Width = this.Width;
            // Three bytes per BGR pixel and no padding. For example, 630×353 gives a stride of
            // 1890 and a buffer of 667170 bytes.
            screenData.Stride = screenData.Width * 3;
            screenData.Height = this.Height;
            screenData.BytesPerChannel = 1;
            screenData.Data = new byte[screenData.Stride * screenData.Height];

            screenData.Format = LordeTecFormat.Bgr;
            this.Screen2LordeTec(screenData);
            return screenData;
        }

        #endregion

        /// <summary>
        /// Clear all renderstrategies
        /// </summary>
        public void ClearRenderStrategies()
        {
            // Disposes every mask texture and every size-cached camera texture, then lets each
            // strategy clear its own state. The shared default mask texture is not in these
            // dictionaries and survives.
            if (LockProducer())
            {
                foreach (var texture in _camIdMaskTextures)
                {
                    texture.Value.Dispose();
                }
                _camIdMaskTextures.Clear();
                foreach (KeyValuePair<int, Dictionary<Size, Texture>> kvp in _camIdSizeTexture)
                {
                    foreach (KeyValuePair<Size, Texture> p in kvp.Value)
                    {
                        p.Value.Dispose();
                    }
                    kvp.Value.Clear();
                }
                // Once the cache is empty, SetImage creates fresh textures from the next frame of
                // each camera.
                _camIdSizeTexture.Clear();
                foreach (RenderStrategy strategy in _renderStrategies.Values)
                {
                    strategy.ClearRenderStrategy();
                }
            }
            ReleaseProducer();
        }

        /// <summary>
        /// Clear all meshes
        /// </summary>
        private void ClearMeshes()
        {
            // Drops the meshes of every strategy under the producer lock.
            if (LockProducer())
            {
                foreach (RenderStrategy strategy in _renderStrategies.Values)
                {
                    strategy.ClearMeshes();
                }
            }
            ReleaseProducer();
            
        }

        /// <summary>
        /// Rerender
        /// </summary>
        /// <param name="config"></param>
        public void ReRender(CameraServerConfiguration config)
        {

            // Meshes are cleared in all four strategies, but SetMesh rebuilds them only in the
            // active one. The others get theirs back when SetImage calls SetMesh while they are
            // active.
            ClearMeshes();

            foreach (CameraServer cs in config.CameraServers)
            {
                foreach (CameraWindow cw in cs.CameraWindowConfiguration.CameraWindows)
                {
                    // Only stream indices with quads registered through SetQuadsForCamID get a
                    // mesh.
                    SetMesh(cw.StreamIndex);
                }
            }
            Render();
        }



        /// <summary>
        /// Sets the new images
        /// </summary>
        /// <param name="images"></param>
        private void SetImages(List<Pair<int, LordeTec>> images)
        {
            // Runs on the control's thread through the Invoke in NewImage or NewImages.
            try
            {
                if (LockProducer())
                {
                    _renderStrategy.GetVisibleCamIDs();
                    foreach (Pair<int, LordeTec> pair in images)
                    {
                        SetImage(pair.first, pair.second);
                    }
                }
                ReleaseProducer();
            }
            catch (Exception)
            {
            }
            // Raised after the batch even when an upload threw, because that exception is
            // swallowed above.
            if (_newImagesUploadedEvent != null)
            {
                _newImagesUploadedEvent();
            }
        }

        /// <summary>
        /// Sets a new image
        /// </summary>
        /// <param name="camID"></param>
        /// <param name="image"></param>
        private void SetImage(int camID, LordeTec image)
        {
            // Null frames are ignored.
            if(image != null)
            {
                // Negative camera IDs are folded to positive, so a frame for -3 updates camera 3.
                if( camID < 0 )
                {
                    camID = -camID;
                }
                Core.Views.Interfaces.ISupportCameraIDSelection selectableRenderStrategy = this._renderStrategy as Core.Views.Interfaces.ISupportCameraIDSelection;
                int currentSelectedCamID = -1;
                if (selectableRenderStrategy != null)
                {
                    currentSelectedCamID = selectableRenderStrategy.GetSelectedCamID();
                }
                // When the active strategy has a camera selected, all other cameras' frames are
                // skipped. For example, with camera 2 selected a frame for camera 5 is dropped. -1
                // means no selection and lets every frame through.
                if (currentSelectedCamID > -1 && currentSelectedCamID != camID)
                {
                    return;
                }



                Texture tex = null;

                // Textures are cached per camera and per frame size. A first 1280×720 frame for
                // camera 3 creates a texture. Later frames of that size reuse it. A 640×480 frame
                // adds a second entry, and the first stays cached.
                Size size = new Size(image.Width, image.Height);
                if (!_camIdSizeTexture.ContainsKey(camID) || !_camIdSizeTexture[camID].ContainsKey(size) )
                {
                    tex = TextureFactory.FromLordeTec(image);
                    if (!_camIdSizeTexture.ContainsKey(camID) )
                    {
                        _camIdSizeTexture[camID] = new Dictionary<Size, Texture>();
                    }
                    _camIdSizeTexture[camID][size] = tex;

                }
                else //only change pixel data
                {
                    tex = _camIdSizeTexture[camID][size];
                    // The camera number is stamped only on this reuse path, so the first frame at
                    // a new size is uploaded without it.
                    if (_showCameraIndicator)
                    {
                        DrawCameraIDInImage(camID, image);
                    }
                    tex.Upload(image);
                }
                
               
                // All four strategies receive the same texture ID, so switching mode needs no
                // re-upload.
                _renderStrategies[RenderMode.EQUIRECTANGULAR].SetTextureId(camID, tex.TextureID);
                _renderStrategies[RenderMode.MULTI_CAM].SetTextureId(camID, tex.TextureID);
                _renderStrategies[RenderMode.SINGLE_CAM].SetTextureId(camID, tex.TextureID);
                _renderStrategies[RenderMode.SPHERIC].SetTextureId(camID, tex.TextureID);
                // Builds this camera's mesh in the active strategy if it has none yet.
                SetMesh(camID);
            }
        }

        /// <summary>
        /// Create a mask
        /// </summary>
        /// <param name="image"></param>
        private Texture CreateMask(Emgu.CV.Image<Emgu.CV.Structure.Gray, Byte> image)
        {
            // Returns null when the producer lock cannot be taken.
            Texture tex = null;
            if (LockProducer())
            {
                tex = new Texture(new Size(image.Width, image.Height), 1);
                tex.Upload(image.MIplImage.imageData);
            }
            ReleaseProducer();
            return tex;
        }

        /// <summary>
        /// Draws the cameraID into the image
        /// </summary>
        /// <param name="camID"></param>
        /// <param name="image"></param>
        private void DrawCameraIDInImage(int camID, LordeTec image)
        {
            // Builds an Emgu image over the pinned pixel pointer and writes the camera number into
            // it before upload.
            unsafe
            {
                fixed (byte* imagepointer = image.Data)
                {
                    int step;
                    // When Stride equals Width, the stride is taken as a pixel count and converted
                    // to bytes. For example, a stride of 640 with width 640 becomes 1920, while a
                    // stride of 1920 is used as it is.
                    if (image.Width == image.Stride)
                        step = 3 * image.Width;
                    else
                        step = image.Stride;
                    Image<Bgr, byte> tmpImage = new Image<Bgr, byte>(image.Width,
                            image.Height, step, (IntPtr)imagepointer);
                    for (int j = 0; j < 8; ++j)
                    {
                        for (int i = 0; i < 8; ++i)
                        {
                            // Places an 8×8 grid of labels at tenths of the image. For a width of
                            // 640, x runs 64, 128, … 512. i × Width is divided as a whole, so 645
                            // still gives steps of 64.
                            Point p = new Point(image.Width / 10 + i * image.Width / 10,
                                        image.Height / 10 + j * image.Height / 10);
                            // Even columns use white text and odd columns black.
                            if (i % 2 == 0)
                            {
                                CvInvoke.cvPutText(tmpImage.Ptr, camID.ToString(), p, ref _font, _fontColor);
                            }
                            else
                            {
                                CvInvoke.cvPutText(tmpImage.Ptr, camID.ToString(), p, ref _font, _fontColor2);
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Sets Meshes
        /// </summary>
        /// <param name="camID"></param>
        private void SetMesh(int camID)
        {
            // Creates a mesh only when the active strategy has none for the camera and its quads
            // are known. Existing meshes are changed through UpdateMesh in SetQuadsForCamID.
            QuadMesh currentMesh = _renderStrategy.GetMesh(camID);
            if (currentMesh == null && _camIdQuads.ContainsKey(camID))
            {
                currentMesh = new QuadMesh();
                currentMesh.InitQuads(_camIdQuads[camID], true);
                _renderStrategy.SetMesh(camID, currentMesh);
            }
            return;
        }


        #region Shader Stuff
        /// <summary>
        /// Before loading, only the setup runs and the shader is not changed.
        /// </summary>
        public void SetShader(string name)
        {
            if( !_glControlLoaded )
            {
                glControl1_Load(null, null);
                return;
            }
            if(LockProducer())
            {
                // Falls back to the shader registered as "Default" when name is unknown.
                ShaderProgram shader = ShaderCollection.GetValue("Default");
                if (ShaderCollection.ContainsKey(name))
                {
                    shader = ShaderCollection.GetValue(name);
                }
                foreach (RenderStrategy rs in _renderStrategies.Values)
                {
                    // The previous program is deactivated before each strategy switches to the new
                    // one.
                    if (rs.ShaderProgram != null)
                    {
                        rs.ShaderProgram.Deactivate();
                    }
                    rs.ShaderProgram = shader;
                }
            }
            ReleaseProducer();
        }
        /// <summary>
        /// Parameters which can/can not be used in the shader functions
        /// </summary>
        public Dictionary<string, object> Parameters
        {
            // Before loading, the setup runs and the parameters are dropped.
            set
            {
                if( !_glControlLoaded )
                {
                    glControl1_Load(null, null);
                    return;
                }
                if(LockProducer())
                {
                    foreach (RenderStrategy rs in _renderStrategies.Values)
                    {
                        // Strategies without a shader program are skipped. Each key/value pair is
                        // added to every program that exists.
                        if (rs.ShaderProgram != null)
                        {
                            foreach (KeyValuePair<string, object> kvp in value)
                            {
                                rs.ShaderProgram.AddParameter(kvp.Key, kvp.Value);
                            }
                        }
                    }
                }
                ReleaseProducer();
            }
        }
        #endregion


        /// <summary>
        /// On Resize (fireEvent)
        /// </summary>
        private void GenericView_Resize(object sender, EventArgs e)
        {
            // The second Resize handler. It repeats the viewport update and renders, so the
            // picture follows the new size at once.
            if (!_glControlLoaded)
            {
                glControl1_Load(null, null);
                return;
            }
            if (LockProducer())
            {
                _renderStrategy.SetViewPort(this.Size);
            }
            ReleaseProducer();
            Render();
        }

        #region ISupportRenderModes Member

        /// <summary>
        /// Returns the supported render modes
        /// </summary>
        public List<RenderMode> GetSupportedRenderModes()
        {
            // ToList returns a new list, so callers cannot change the supported modes.
            return _supportedRenderModes.ToList();
        }

        /// <summary>
        /// Sets the current RenderMode
        /// </summary>
        /// <param name="renderMode"></param>
        public void SetRenderMode(RenderMode renderMode)
        {
            // An unsupported mode is ignored and the current strategy stays. Only the reference is
            // swapped; nothing is rendered here.
            if (_supportedRenderModes.Contains(renderMode))
            {
                _renderMode = renderMode;
                _renderStrategy = _renderStrategies[renderMode];
            }
        }

        /// <summary>
        /// Gets the current render mode
        /// </summary>
        public RenderMode GetCurrentRenderMode()
        {
            return _renderMode;
        }

        /// <summary>
        /// Sent to all four strategies so the value holds in every mode.
        /// </summary>
        public void SetRenderParameters(string name, object value)
        {
            foreach (RenderStrategy strategy in _renderStrategies.Values)
            {
                strategy.SetRenderParameters(name, value);
            }
        }

        /// <summary>
        /// Per-camera form, sent to every strategy. SetCameraServerConfiguration uses it for each
        /// camera window's colour values.
        /// </summary>
        public void SetRenderParameters(int camId, string name, object value)
        {
            foreach (RenderStrategy strategy in _renderStrategies.Values)
            {
                strategy.SetRenderParameters(camId, name, value);
            }
        }

        #endregion


        #region ICanCorrectContrast

        /// <summary>
        /// Color Minimum
        /// </summary>
        public float ColorMin { get { return _colorMin; } set { _colorMin = value; } }
        /// <summary>
        /// Color Maximum
        /// </summary>
        public float ColorMax { get { return _colorMax; } set { _colorMax = value; } }
        
        #endregion

        /// <summary>
        /// True between MouseDown and MouseUp or MouseLeave. While it is true, NewImages drops
        /// incoming batches.
        /// </summary>
        public bool Dragging
        {
            get
            {
                return _dragging;
            }
        }

        /// <summary>
        /// Lets outside code move the drag anchor, which changes the distance the next MouseMove
        /// computes.
        /// </summary>
        public Point OldMousePosition
        {
            get
            {
                return _oldMousePosition;
            }
            set
            {
                _oldMousePosition = value;
            }
        }


        #region ISupportCameraSelection Members

        /// <summary>
        /// Every strategy that supports selection gets the ID, so the choice survives a mode
        /// switch.
        /// </summary>
        public void SetSelectedCamID( int camId )
        {
            foreach(RenderStrategy strategy in this._renderStrategies.Values )
            {
                Core.Views.Interfaces.ISupportCameraIDSelection selectableRenderStrategy = strategy as Core.Views.Interfaces.ISupportCameraIDSelection;
                if( selectableRenderStrategy != null )
                {
                    selectableRenderStrategy.SetSelectedCamID( camId );
                }
            }
        }

        /// <summary>
        /// Returns -1 when the active strategy has no selection support, which SetImage treats as
        /// no filter.
        /// </summary>
        public int GetSelectedCamID()
        {
            Core.Views.Interfaces.ISupportCameraIDSelection selectableRenderStrategy = this._renderStrategy as Core.Views.Interfaces.ISupportCameraIDSelection;
            if( selectableRenderStrategy != null)
            {
                return selectableRenderStrategy.GetSelectedCamID();
            }
            return -1;
        }
        #endregion

        #region ICanZoom Members

        /// <summary>
        /// Zoom in a fixed amount
        /// </summary>
        public void ZoomIn()
        {
            // One wheel notch, the same amount a single unmodified wheel step passes to Zoom.
            Zoom(120);
        }

        /// <summary>
        /// Zoom out a fixed amount
        /// </summary>
        public void ZoomOut()
        {
            // One notch in the opposite direction.
            Zoom(-120);
        }
        #endregion

        #region ICanModifyQuads Members

        /// <summary>
        /// Updates meshes with a camID
        /// </summary>
        /// <param name="camID"></param>
        /// <param name="quads"></param>
        // Applied from the storage reader's thread and the window's thread, one at a time.
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        public void SetQuadsForCamID(int camID, List<Quad> quads)
        {
            // For a known camera, the active strategy's mesh is updated in place. A new camera's
            // quads are only stored, and SetMesh builds its mesh when the first frame arrives.
            if (_camIdQuads.ContainsKey(camID))
            {
                if( LockProducer() )
                {
                    _renderStrategy.UpdateMesh(camID, quads);
                }
                ReleaseProducer();
            }
            // Stores or replaces the list. The stored reference is the caller's list, not a copy.
            _camIdQuads[camID] = quads;
        }

        /// <summary>
        /// Gets the quads for a certain cam id
        /// </summary>
        /// <param name="camID"></param>
        public List<Quad> GetQuadsForCamID(int camID)
        {
            // TryGetValue leaves null for an unknown camera, so callers must handle null.
            List<Quad> quads;
            _camIdQuads.TryGetValue(camID, out quads);
            return quads;
        }

        #endregion

        #region ICanDetermineVisibleCamIDs Members

        /// <summary>
        /// Gets visible cam ids
        /// </summary>
        public List<int> GetVisibleCamIDs()
        {
            // Answered by the active strategy only. Visible cameras therefore depend on the
            // current mode.
            return _renderStrategy.GetVisibleCamIDs();
        }

        public event VisbleCamIDsChangedDelegate VisibleCamIDsChanged;

        /// <summary>
        /// Event procedure for visible cam ids
        /// </summary>
        /// <param name="camIDs"></param>
        private void srs_VisibleCamIDsChanged(List<int> camIDs)
        {
            // Raises VisibleCamIDsChanged with the given list when there are subscribers.
            if (VisibleCamIDsChanged != null)
            {
                VisibleCamIDsChanged(camIDs);
            }
        }

        #endregion

        #region IHaveFieldOfView Members

        /// <summary>
        /// Gets the current field of view
        /// </summary>
        public double GetFieldOfView()
        {
            // Returns 45.0 when the active strategy cannot report a field of view.
            IHaveFieldOfView canDetermineFOV = _renderStrategy as IHaveFieldOfView;
            if (canDetermineFOV != null)
                return canDetermineFOV.GetFieldOfView();
            return 45.0;
        }

        /// <summary>
        /// Gets signalized when the fov changes
        /// </summary>
        public event FieldOfViewChangedDelegate FieldOfViewChangedEvent;

        #endregion

        #region IHaveViewDirection Members

        public double GetViewDirection()
        {
            // Asks the active strategy. Returns 10.0 when it does not implement
            // IHaveViewDirection.
            IHaveViewDirection hasViewDirection = _renderStrategy as IHaveViewDirection;
            if (hasViewDirection != null)
                return hasViewDirection.GetViewDirection();
            return 10.0;
        }

        public event ViewChangedDelegate ViewChangedEvent;
        #endregion

        #region ISupportCameraServerConfiguration Member

        public void ReloadCameraServerConfigurationGlobalParameters()
        {
            // Only strategies that implement ISupportCameraServerConfiguration reload their global
            // parameters.
            IEnumerable<ISupportCameraServerConfiguration> supports = _renderStrategies.Values.OfType<ISupportCameraServerConfiguration>().Cast<ISupportCameraServerConfiguration>();
            foreach (ISupportCameraServerConfiguration support in supports)
            {
                support.ReloadCameraServerConfigurationGlobalParameters();
            }
        }

        /// <summary>
        /// Sets the CameraServerConfiguration
        /// </summary>
        /// <param name="config"></param>
        // The storage reader's thread and the window's thread both apply configurations; one at a
        // time, so that a camera's parameters are not added twice.
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        public void SetCameraServerConfiguration(CameraServerConfiguration config)
        {
            // A null configuration is ignored and the current one stays.
            if (config == null) return;

           
            // Releases the textures and strategy state of the previous configuration first.
            // Cameras then get fresh textures on their next frames.
            ClearRenderStrategies();

            // Flattens the camera windows of all servers into one list. Each window's StreamIndex
            // is the camera ID the parameters are keyed by.
            List<CameraWindow> cams = config.CameraServers.SelectMany(cs => cs.CameraWindowConfiguration.CameraWindows).ToList();
            foreach (CameraWindow cameraWindow in cams)
            {
                // Missing colour values fall back to neutral defaults: 1.0, or 0.0 for colorMin.
                // For example, a window with only Red = 0.8 gets red 0.8, all other channels 1.0,
                // colorMin 0 and colorMax 1.
                SetRenderParameters(cameraWindow.StreamIndex, "red", cameraWindow.Red.HasValue     ? (float)cameraWindow.Red.Value     : 1.0f);
                SetRenderParameters(cameraWindow.StreamIndex, "green", cameraWindow.Green.HasValue ? (float)cameraWindow.Green.Value   : 1.0f);
                SetRenderParameters(cameraWindow.StreamIndex, "blue", cameraWindow.Blue.HasValue   ? (float)cameraWindow.Blue.Value    : 1.0f);
                SetRenderParameters(cameraWindow.StreamIndex, "hue", cameraWindow.Hue.HasValue     ? (float)cameraWindow.Hue.Value     : 1.0f);
                SetRenderParameters(cameraWindow.StreamIndex, "saturation", cameraWindow.Saturation.HasValue ? (float)cameraWindow.Saturation.Value : 1.0f);
                SetRenderParameters(cameraWindow.StreamIndex, "value", cameraWindow.Value.HasValue     ? (float)cameraWindow.Value.Value     : 1.0f);
                SetRenderParameters(cameraWindow.StreamIndex, "colorMin", cameraWindow.ColorMin.HasValue ? (float)cameraWindow.ColorMin.Value : 0.0f);
                SetRenderParameters(cameraWindow.StreamIndex, "colorMax", cameraWindow.ColorMax.HasValue ? (float)cameraWindow.ColorMax.Value : 1.0f);
                // generalMin, generalMax and brightness are reset to 0, 1 and 1 for every camera,
                // whatever the configuration holds.
                SetRenderParameters(cameraWindow.StreamIndex, "generalMin", 0.0f);
                SetRenderParameters(cameraWindow.StreamIndex, "generalMax", 1.0f);
                SetRenderParameters(cameraWindow.StreamIndex, "brightness", 1.0f);
            }

            IEnumerable<ISupportCameraServerConfiguration> supports = _renderStrategies.Values.OfType<ISupportCameraServerConfiguration>().Cast<ISupportCameraServerConfiguration>();
            foreach (ISupportCameraServerConfiguration support in supports)
            {
                support.SetCameraServerConfiguration(config);
            }
            // Stored last, so NewImage and NewImages keep dropping frames until every strategy has
            // the new configuration.
            _config = config;
        }
        #endregion
        #region ICanSetViewDirection Members

        /// <summary>
        /// Returns without rendering when the active strategy cannot set a direction. Otherwise it
        /// renders at once.
        /// </summary>
        public void SetViewDirection(double yaw, double pitch)
        {
            ICanSetViewDirection canSetViewDirection = _renderStrategy as ICanSetViewDirection;
            if (canSetViewDirection == null) return;
           
            canSetViewDirection.SetViewDirection( yaw, pitch );
            Render();
        }
        #endregion

        #region ICanRenderLayers Members

        /// <summary>
        /// The current layer renderers
        /// </summary>
        private List<ILayerRenderer> _layerRenderers = new List<ILayerRenderer>();

        /// <summary>
        /// Add a new LayerRenderer
        /// </summary>
        /// <param name="layerRenderer"></param>
        public void AddLayerRenderer(ILayerRenderer layerRenderer)
        {
            // Kept locally for GetLayerRenderers and added to every strategy that can render
            // layers, so layers survive a mode switch.
            _layerRenderers.Add(layerRenderer);
            foreach (RenderStrategy strategy in _renderStrategies.Values)
            {
                ICanRenderLayers canRenderLayers = strategy as ICanRenderLayers;
                if (canRenderLayers != null)
                {
                    canRenderLayers.AddLayerRenderer(layerRenderer);
                }
            }
        }

        /// <summary>
        /// Delete an existing Layer Renderer
        /// </summary>
        /// <param name="layerRenderer"></param>
        public void DeleteLayerRenderer(ILayerRenderer layerRenderer)
        {
            // Removed locally and from every layer-capable strategy.
            _layerRenderers.Remove(layerRenderer);
            foreach (RenderStrategy strategy in _renderStrategies.Values)
            {
                ICanRenderLayers canRenderLayers = strategy as ICanRenderLayers;
                if (canRenderLayers != null)
                {
                    canRenderLayers.DeleteLayerRenderer(layerRenderer);
                }
            }
        }


        /// <summary>
        /// Returns the live list, so changes made by the caller affect the view's own list.
        /// </summary>
        public List<ILayerRenderer> GetLayerRenderers()
        {
            return _layerRenderers;
        }

        #endregion

        #region ICanExposeRenderControl Members

        /// <summary>
        /// The view itself is the GL control.
        /// </summary>
        public System.Windows.Forms.Control GetRenderControl()
        {
            return this;

        }

        #endregion

        #region ICanRenderOffScreen Members


        /// <summary>
        /// Read by SetImage to decide whether to stamp camera numbers into reused textures.
        /// </summary>
        bool _showCameraIndicator = false;

        public bool ShowCameraIndicator
        {
            get
            {
                return _showCameraIndicator;
            }
            set
            {
                _showCameraIndicator = value;
            }
        }

        #endregion



        #region ICanProvideYawPitch Members

        /// <summary>
        /// Gets the yaw, pitch from the corresponding screen coordinates
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        public Pair<double, double> GetYawPitchFromScreenXY(int x, int y)
        {
            // Returns null when the active strategy cannot map screen points. It also returns null
            // if the producer lock cannot be taken.
            ICanProvideYawPitch canProvideYawPitch = _renderStrategy as ICanProvideYawPitch;
            Pair<double, double> yawPitch = null;
            if (canProvideYawPitch == null) return null;
            if (LockProducer())
            {
                yawPitch = canProvideYawPitch.GetYawPitchFromScreenXY(x, y);
            }
            ReleaseProducer();
            return yawPitch;
        }
        #endregion



        #region - Variables for Offscreen Rendering -

        /// <summary>
        /// Rendersize
        /// </summary>
        Size _offscreenRenderSize;

        /// <summary>
        /// Current fbo for offscreen rendering
        /// </summary>
        int _fbo;
        /// <summary>
        /// Color render buffer
        /// </summary>
        int _color_rb;
        /// <summary>
        /// Depth render buffer
        /// </summary>
        int _depth_rb;

        /// <summary>
        /// Current rendermode
        /// </summary>
        RenderMode _offscreenRenderMode = RenderMode.EQUIRECTANGULAR;

        #endregion

        #region - Offscreen Rendering functions -

        /// <summary>
        /// Sets up the current fbo
        /// </summary>
        /// <param name="size"></param>
        public void Init(Size size)
        {
            // Creates an FBO with a colour and a depth renderbuffer of the given size.
            // RenderOffscreen draws into it.
            _offscreenRenderSize = size;
            if (LockProducer())
            {
                string version = GL.GetString(StringName.Version);
                // Version strings starting with "1" are rejected. For example, "1.5.0" throws,
                // while "2.1" passes.
                if (version.StartsWith("1"))
                {
                    throw new InvalidOperationException("GPU does not implement frame buffer objects needed for offscreen rendering");
                }
                GL.Ext.GenFramebuffers(1, out _fbo);

                GL.Ext.GenFramebuffers(1, out _fbo);
                GL.Ext.BindFramebuffer(FramebufferTarget.FramebufferExt, _fbo);

                GL.Ext.GenRenderbuffers(1, out _color_rb);
                GL.Ext.BindRenderbuffer(RenderbufferTarget.RenderbufferExt, _color_rb);
                // RGB8 colour storage at the requested size, attached as colour attachment 0.
                GL.Ext.RenderbufferStorage(RenderbufferTarget.RenderbufferExt, (RenderbufferStorage)All.Rgb8, _offscreenRenderSize.Width, _offscreenRenderSize.Height);
                GL.Ext.FramebufferRenderbuffer(FramebufferTarget.FramebufferExt, FramebufferAttachment.ColorAttachment0Ext, RenderbufferTarget.RenderbufferExt, _color_rb);

                GL.Ext.GenRenderbuffers(1, out _depth_rb);
                GL.Ext.BindRenderbuffer(RenderbufferTarget.RenderbufferExt, _depth_rb);
                // 24-bit depth storage of the same size, attached as the depth attachment.
                GL.Ext.RenderbufferStorage(RenderbufferTarget.RenderbufferExt, (RenderbufferStorage)All.DepthComponent24, _offscreenRenderSize.Width, _offscreenRenderSize.Height);
                GL.Ext.FramebufferRenderbuffer(FramebufferTarget.FramebufferExt, FramebufferAttachment.DepthAttachmentExt, RenderbufferTarget.RenderbufferExt, _depth_rb);


                // Throws when the attachments do not form a complete framebuffer, for example when
                // the size exceeds what the GPU accepts.
                FramebufferErrorCode code = GL.Ext.CheckFramebufferStatus(FramebufferTarget.Framebuffer);
                if (code != FramebufferErrorCode.FramebufferComplete)
                {
                    throw new InvalidOperationException("GPU does not support FrameBuffer objects with the specified size " + _offscreenRenderSize.ToString());
                }

            }
            ReleaseProducer();

        }

        /// <summary>
        /// Called on view's destruct
        /// </summary>
        public void Cleanup()
        {
            // Frees the two renderbuffers and the FBO that Init created. The default framebuffer
            // is bound again before the FBO is deleted.
            GL.Ext.DeleteRenderbuffers(1, ref _color_rb);
            GL.Ext.DeleteRenderbuffers(1, ref _depth_rb);
            GL.Ext.BindFramebuffer(FramebufferTarget.FramebufferExt, 0);
            GL.Ext.DeleteFramebuffers(1, ref _fbo);

        }

        /// <summary>
        /// Renders offscreen and gets a LordeTec back
        /// </summary>
        public Core.Utils.Types.LordeTec RenderOffscreen()
        {
            // Allocates a BGR buffer of the size Init stored. For example, 2048×1024 gives a
            // stride of 6144 and 6291456 bytes.
            LordeTec img = new LordeTec();
            img.Width = _offscreenRenderSize.Width;
            img.Height = _offscreenRenderSize.Height;
            img.Stride = img.Width * 3;
            img.Format = LordeTecFormat.Bgr;
            img.BytesPerChannel = 3;
            long size = img.Stride * img.Height;
            img.Data = new byte[size];
            RenderOffscreen(img);
            return img;
        }




        /// <summary>
        /// Binding 0 restores the window's default framebuffer, so later on-screen draws go to the
        /// window again.
        /// </summary>
        private void UnbindOffscreenBuffer()
        {
            GL.Ext.BindFramebuffer(FramebufferTarget.FramebufferExt, 0);
            GL.Ext.BindRenderbuffer(RenderbufferTarget.RenderbufferExt, 0);
            GL.Ext.BindRenderbuffer(RenderbufferTarget.RenderbufferExt, 0);
        }

        /// <summary>
        /// Makes the FBO from Init the draw and read target, so the next draw lands in its
        /// renderbuffers.
        /// </summary>
        private void BindOffscreenBuffers()
        {
            GL.Ext.BindFramebuffer(FramebufferTarget.FramebufferExt, _fbo);
            GL.Ext.BindRenderbuffer(RenderbufferTarget.RenderbufferExt, _color_rb);
            GL.Ext.BindRenderbuffer(RenderbufferTarget.RenderbufferExt, _depth_rb);
        }

        /// <summary>
        /// Renders offscreen and fills a supplied LordeTec (call Init or supply a size first)
        /// </summary>
        /// <param name="imageToFill"></param>
        public unsafe void RenderOffscreen(LordeTec imageToFill)
        {
            
            // Init must have run first. Otherwise _fbo is 0 and this binds the default
            // framebuffer.
            BindOffscreenBuffers();

            // Always draws with the equirectangular strategy, whatever the on-screen mode is.
            _renderStrategies[_offscreenRenderMode].Render();
            // An alignment of 1 keeps rows unpadded, matching Stride = Width × 3. The buffer must
            // hold at least Width × Height × 3 bytes of the Init size.
            GL.PixelStore(PixelStoreParameter.PackAlignment, 1);
            fixed (byte* imageData = imageToFill.Data)
            {
                GL.ReadPixels(0,
                0,
                _offscreenRenderSize.Width,
                _offscreenRenderSize.Height,
                OpenTK.Graphics.OpenGL.PixelFormat.Bgr,
                PixelType.UnsignedByte,
                (IntPtr)imageData);
            }
            // Restores the default alignment and then the default framebuffer, so on-screen
            // rendering is not redirected.
            GL.PixelStore(PixelStoreParameter.PackAlignment, 4);
            UnbindOffscreenBuffer();
        }

        public void SetOffscreenRenderingMode(RenderMode mode)
        {
        }
        #endregion

        /// <summary>
        /// Does nothing at all when multitexturing is unavailable.
        /// </summary>
        public void SetMask(int camID, IntPtr data, int width, int height)
        {
            if (!SupportedOpenGLStuff.Multitexture)
            {
                return;
            }
            if (LockProducer())
            {
                // The first mask for a camera creates a texture of width × height and registers
                // its ID with every strategy. Later calls upload into that existing texture, and
                // their width and height are not used.
                if (!_camIdMaskTextures.ContainsKey(camID))
                {
                    Texture tex = new Texture(new Size(width, height), 1);
                    tex.Upload(data);

                    _camIdMaskTextures[camID] = tex;
                    foreach (RenderStrategy strategy in _renderStrategies.Values)
                    {
                        strategy.SetMaskId(camID, tex.TextureID);
                    }
                }
                else
                {
                    _camIdMaskTextures[camID].Upload(data);
                }
            }
            ReleaseProducer();
        }

        /// <summary>
        /// Correct for yaw pitch roll
        /// </summary>
        /// <param name="yaw"></param>
        /// <param name="pitch"></param>
        /// <param name="roll"></param>
        public void CorrectYawPitchRoll(double yaw, double pitch, double roll)
        {
            // Sent to every strategy that supports the correction, so the orientation holds in
            // every mode.
            foreach (RenderStrategy strategy in _renderStrategies.Values)
            {
                if (strategy is ICanCorrectForYawPitchRoll)
                {
                    (strategy as ICanCorrectForYawPitchRoll).CorrectYawPitchRoll(yaw, pitch, roll);
                }
            }
        }
        /// <summary>
        /// Quaternion form of the same correction, sent to the same strategies.
        /// </summary>
        public void CorrectYawPitchRoll(Quaterniond orientation)
        {
            foreach (RenderStrategy strategy in _renderStrategies.Values)
            {
                if (strategy is ICanCorrectForYawPitchRoll)
                {
                    (strategy as ICanCorrectForYawPitchRoll).CorrectYawPitchRoll(orientation);
                }
            }
        }

        /// <summary>
        /// Reads a size × size square centred on (x, y) in window coordinates. It returns a blank
        /// bitmap when the square would touch or cross the left or top edge, or cross the right or
        /// bottom edge.
        /// </summary>
        public Bitmap GetBitmap(int x, int y, int size)
        {
            Bitmap bmp = new Bitmap(size, size);
            if (LockProducer())
            {
                // The left and top bounds are strict. For example, x = 20 with size 40 gives 0,
                // which fails, so the bitmap stays blank.
                if (x - size / 2 > 0 && x + size / 2 <= this.Width && y - size / 2 > 0 && y + size / 2 <= this.Height)
                {
                    System.Drawing.Imaging.BitmapData data = bmp.LockBits(new Rectangle(0, 0, size, size),
                        System.Drawing.Imaging.ImageLockMode.WriteOnly,
                        System.Drawing.Imaging.PixelFormat.Format24bppRgb
                        );

                    // GL rows count from the bottom, so y is mirrored. For example, with a height
                    // of 353, y = 100 and size 40, reading starts at row 233. The default
                    // alignment of 4 matches GDI+ 24-bit rows: a size of 41 gives 123 bytes padded
                    // to 124 in both.
                    OpenTK.Graphics.OpenGL.GL.ReadPixels(x - size / 2, this.Height - (y + size / 2), size, size,
                        OpenTK.Graphics.OpenGL.PixelFormat.Bgr,
                        PixelType.UnsignedByte,
                        data.Scan0);

                    bmp.UnlockBits(data);

                    // Flips the rows vertically so the top of the square comes first.
                    bmp.RotateFlip(RotateFlipType.Rotate180FlipX);
                }
                ReleaseProducer();
            }
            return bmp;
        }

        #region Components

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Disposes the designer container when present, then lets the base view release its
            // own resources.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion
		/// <summary>
		/// Set only by the constructor. MouseMove reads ActiveTool from it to decide whether
		/// dragging may rotate the view.
		/// </summary>
		private readonly IToolsManager _toolsManager;

		#region Component Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.SuspendLayout();
            // 
            // glControl1
            // 
            this.Dock = DockStyle.Fill;
            this.AutoSize = true;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "GenericView";
            this.Size = new System.Drawing.Size(630, 353);
            this.ResumeLayout(false);
		}

		#endregion

        #region ISupportOffScreenRendering Members

        /// <summary>
        /// Explicit implementation that satisfies the interface through the private MaxRenderSize,
        /// which returns base.MaxRenderSize.
        /// </summary>
        System.Drawing.Size ObneNex.Interfaces.ISupportOffScreenRendering.MaxRenderSize
        {
            get { return this.MaxRenderSize; }
        }

        #endregion

    }

}
