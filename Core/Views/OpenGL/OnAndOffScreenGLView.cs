/*
 * An OpenGL WinForms control draws through a pluggable RenderStrategy, either to the window or
 * into an off-screen framebuffer whose pixels are copied into a LordeTec image. Before each frame,
 * both render paths first load the camera configuration once and set up the strategy from
 * RenderConfiguration. They then copy the current per-camera texture ids from the ImageUploaderGPU
 * for cameras that have a mask. Mouse drags and wheel moves go to the strategy when it supports
 * dragging or zooming, and each is followed by an on-screen redraw. GL setup runs between
 * LockProducer and ReleaseProducer, and rendering between LockConsumer and ReleaseConsumer. The
 * release call is made whether or not the lock call returned true.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Data;
using OpenTK.Graphics.OpenGL;
using OpenTK.Graphics;
using Core.Utils.OpenGL;
using Core.Utils.Types;
using System.Runtime.InteropServices;
using OpenTK;
using Core.Views.RenderStrategies;
using Core.Utils.Configuration;
using Core.Views.Interfaces;
using Core.Views.BaseViews;
using ObneNex.Interfaces;
using PixelFormat = OpenTK.Graphics.OpenGL.PixelFormat;

namespace Core.Views.OpenGL
{
    public class OnAndOffScreenGLView : AbstractGLControl, ISupportInitialize
    {
        public delegate void RenderBufferAvailableDelegate(OnAndOffScreenGLView sender, IntPtr data, int width, int height, PixelFormat format);
        public event RenderBufferAvailableDelegate RenderBufferAvailable;

        private RenderStrategy _renderStrategy = null;
        /// <summary>
        /// Set by InitializeRenderStrategy and cleared by ResetRenderStrategy. While it is false,
        /// OnPaint only outlines the clip rectangle.
        /// </summary>
        private bool _renderStrategyInitialized = false; //Added just to eliminate overhead of IsValid() calls

        /// <summary>
        /// It must be non-null once a strategy is set, because InitializeRenderStrategy and both
        /// render paths read it without a null check.
        /// </summary>
        private RenderConfiguration _renderConfiguration = null; //Holds all information needed to initialize, i.e. CameraServer and MaskTexture id

        /// <summary>
        /// Both render paths read this without a null check, so it must be assigned through the
        /// write-only property before the first render.
        /// </summary>
        private ImageUploaderGPU<int, LordeTec> _imageUploaderGPU = null;


        /// <summary>
        /// The last mouse position seen during a drag; each move is measured against it.
        /// </summary>
        private Point _oldMousePosition;

        /// <summary>
        /// Filled by RenderOffScreen. The same instance is returned on every call, and each call
        /// overwrites its bytes.
        /// </summary>
        private LordeTec _backbufferImage = null;

        #region Properties

        public RenderStrategy RenderStrategy
        {
            get { return _renderStrategy; }
            set { _renderStrategy = value; }
        }

        public RenderConfiguration RenderConfiguration
        {
            get { return _renderConfiguration; }
            set { _renderConfiguration = value; }
        }

        public ImageUploaderGPU<int, LordeTec> ImageUploaderGPU
        {
            set { _imageUploaderGPU = value; }
        }
        #endregion

        public OnAndOffScreenGLView(IGLInitializer glInitializer)
            : base(glInitializer)
        {
            init();
        }

        public OnAndOffScreenGLView(bool designer, IGLInitializer glInitializer)
            : base(glInitializer)
        {
            // With designer set to true, no event handlers are attached, so the control never
            // loads GL state or renders.
            if (!designer)
            {
                init();
            }
            //Preventing hazardous rendering in the designer view...
        }
        public OnAndOffScreenGLView(OpenTK.Graphics.GraphicsMode mode, IGLInitializer glInitializer)
            : base(mode, glInitializer)
        {
            init();
        }
        public OnAndOffScreenGLView(OpenTK.Graphics.GraphicsMode mode, int major, int minor, OpenTK.Graphics.GraphicsContextFlags flags, IGLInitializer glInitializer)
            : base(mode, major, minor, flags, glInitializer)
        {
            init();
        }

        private bool _dragging;

        /// <summary>
        /// Called once per construction. Calling it again would attach every handler twice.
        /// </summary>
        private void init()
        {
            // With UserPaint and AllPaintingInWmPaint, all drawing goes through OnPaint and
            // OnPaintBackground during WM_PAINT.
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            Load += LoadEventHandler;

            this.Resize += ResizeEventHandler;
            this.MouseWheel += EventMouseWheel;
            this.MouseDown += EventMouseDown;
            this.MouseMove += EventMouseMove;
            this.MouseUp += EventMouseUp;
            this.MouseLeave += EventMouseLeave;
        }

        #region MouseHandling
        private void EventMouseLeave(object sender, EventArgs e)
        {
            _dragging = false;
        }

        private void EventMouseUp(object sender, MouseEventArgs e)
        {
            _dragging = false;
        }

        private void EventMouseDown(object sender, MouseEventArgs e)
        {
            var dragRenderer = RenderStrategy as ICanDrag;
            // Dragging is armed only if the strategy supports ICanDrag at the moment the button
            // goes down.
            _dragging = dragRenderer != null; //otherwise we don't have a drag support implemented
            _oldMousePosition = e.Location;
        }

        /// <summary>
        /// Example: a press at (100,50) followed by a move to (110,45) calls Drag(10,-5). Storing
        /// the new location makes the next delta relative to (110,45).
        /// </summary>
        private void EventMouseMove(object sender, MouseEventArgs e)
        {
            var dragRenderer = _renderStrategy as ICanDrag;
            if (dragRenderer == null)
                return;
            if (!_dragging)
                return;

            int deltaX = e.X - _oldMousePosition.X;
            int deltaY = e.Y - _oldMousePosition.Y;

            // Any exception thrown by Drag is discarded, and the position update and redraw still
            // happen.
            try
            {
                dragRenderer.Drag(deltaX, deltaY);
            }
            catch (Exception)
            {
            }

            _oldMousePosition = e.Location;

            RenderOnScreen();
        }

        private void EventMouseWheel(object sender, MouseEventArgs e)
        {
            Zoom(e.Delta);
        }
        #endregion
        /// <summary>
        /// Public, so callers can zoom without the wheel. WinForms usually gives ±120 per wheel
        /// notch. Nothing happens when the strategy lacks ICanZoom.
        /// </summary>
        public void Zoom(int Delta)
        {
            var zoomRenderer = _renderStrategy as ICanZoom;
            if (zoomRenderer != null)
            {
                zoomRenderer.Zoom(Delta);
                RenderOnScreen();
            }
        }

        /// <summary>
        /// The initialized flag starts out false and is set only inside the render methods. So
        /// painting shows the outline until a render call from elsewhere has set up the strategy.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            if (_renderStrategyInitialized)
            {
                RenderOnScreen();
            }
            else
            {
                e.Graphics.DrawRectangle(new Pen(Color.Black), e.ClipRectangle);
            }
        }

        /// <summary>
        /// Once the strategy is initialized no background is drawn, which leaves the surface
        /// entirely to the GL frame.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            if (!_renderStrategyInitialized)
            {
                e.Graphics.DrawRectangle(new Pen(Color.Black), e.ClipRectangle);
            }
        }


        /// <summary>
        /// These are the GL ids for the off-screen framebuffer, its color renderbuffer and two
        /// pixel-pack buffers. An id of zero means the object was never created, which the disposal
        /// code checks.
        /// </summary>
        private int _osFrameBuffer = 0;
        private Size _osBufferSize;
        private int _osRenderBuffer = 0;
        private PixelFormat _osPixelFormat = PixelFormat.Bgr;
        private int[] _osPbo = new int[2];
        private bool _osRenderingInitialized = false;

        /// <summary>
        /// Builds the CPU image and the GL objects used by RenderOffScreen. For the 1600x640 call
        /// from Load, the image holds 1600*640*3 = 3,072,000 bytes with a stride of 4800.
        /// </summary>
        public void InitOffScreenBuffer(int width, int height)
        {
            if (LockProducer())
            {
                _backbufferImage = new LordeTec();
                _backbufferImage.Data = new byte[width * height * 3];
                _backbufferImage.Height = height;
                _backbufferImage.Width = width;
                _backbufferImage.Stride = 3 * width;
                _backbufferImage.Format = LordeTecFormat.Bgr;
                _osBufferSize = new Size(width, height);
                _osPixelFormat = PixelFormat.Bgr;

                GL.Ext.GenFramebuffers(1, out _osFrameBuffer);
                GL.Ext.BindFramebuffer(FramebufferTarget.Framebuffer,
                    _osFrameBuffer);

                GL.Ext.GenRenderbuffers(1, out _osRenderBuffer);
                GL.Ext.BindRenderbuffer(RenderbufferTarget.Renderbuffer,
                    _osRenderBuffer);
                // The renderbuffer storage is fixed at 2048x1024 whatever width and height are.
                // Read-back later takes width x height pixels from the lower-left corner.
                GL.Ext.RenderbufferStorage(RenderbufferTarget.Renderbuffer,
                    RenderbufferStorage.Rgb8, 2048, 1024);
                GL.Ext.FramebufferRenderbuffer(FramebufferTarget.Framebuffer,
                    FramebufferAttachment.ColorAttachment0,
                    RenderbufferTarget.Renderbuffer, _osRenderBuffer);

                // Each pixel-pack buffer gets width*height*4 bytes, which is 4,096,000 for
                // 1600x640. RenderOffScreen reads through the first one only.
                GL.GenBuffers(2, _osPbo);
                GL.BindBuffer(BufferTarget.PixelPackBuffer, _osPbo[0]);
                GL.BufferData(BufferTarget.PixelPackBuffer, (IntPtr)(width * height * 4), IntPtr.Zero, BufferUsageHint.StreamRead);

                GL.BindBuffer(BufferTarget.PixelPackBuffer, _osPbo[1]);
                GL.BufferData(BufferTarget.PixelPackBuffer, (IntPtr)(width * height * 4), IntPtr.Zero, BufferUsageHint.StreamRead);

                // Unbinding the pack buffer, renderbuffer and framebuffer sends later GL calls,
                // including on-screen rendering, back to the window's default framebuffer.
                GL.BindBuffer(BufferTarget.PixelPackBuffer, 0);

                GL.Ext.BindRenderbuffer(RenderbufferTarget.Renderbuffer, 0);
                GL.Ext.BindFramebuffer(FramebufferTarget.Framebuffer, 0);
                // Set only after every object exists, so RenderOffScreen skips read-back until
                // setup has finished.
                _osRenderingInitialized = true;
            }
            ReleaseProducer();
        }


        /// <summary>
        /// This needs to be called whenever the control has changed its size!
        /// </summary>
        public void ResizeEventHandler(object sender, EventArgs e)
        {
            
            // A failed lock still calls ReleaseProducer, matching every other method here.
            if (!LockProducer())
            {
                ReleaseProducer();
                return;
            }
            // A zero area, for example a minimized window, would pass an empty viewport, so that
            // case is skipped.
            if (Size.Height*Size.Width > 0)
            {
                //only do it if the size is not entirely shit...
                if (_renderStrategy != null)
                    _renderStrategy.SetViewPort(Size);
            }
            ReleaseProducer();
        }

        private void LoadEventHandler(object sender, EventArgs e)
        {
            // Active is set before the lock is taken.
            Active = true;
            if (LockProducer())
            {
                // The shader collection is static, so only the first control to load compiles it
                // and sets the brightness uniform to 1.0.
                if (!Core.Utils.OpenGL.DefaultShaders.ShaderCollection.Initialized)
                {
                    Core.Utils.OpenGL.DefaultShaders.ShaderCollection.Initialize();
                    Core.Utils.OpenGL.DefaultShaders.ShaderCollection.BrightnessShader.SetUniformFloat("brightness", 1.0f);
                }

                if (_renderStrategy != null)
                {
                    _renderStrategy.ShaderProgram = Core.Utils.OpenGL.DefaultShaders.ShaderCollection.GetValue("Default");

                    GL.ClearColor(Color.Black);
                    if (Size.Height*Size.Width > 0)
                    {
                        //only do it if the surface is not entirely shit...
                        _renderStrategy.SetViewPort(Size);
                    }
                }
            }
            ReleaseProducer();
            //since OnLoad triggers a redraw, I would suspect that lates here is OpenGL availabe
            InitOffScreenBuffer(1600, 640);

        }

        /// <summary>
        /// Runs its body once, until ResetRenderStrategy clears the flag. It wipes the strategy's
        /// meshes and state, passes on the camera server configuration if supported, then sets the
        /// mask texture for each camera id that has one. It then applies that camera's quads and
        /// selects the first camera id when selection is supported.
        /// </summary>
        protected void InitializeRenderStrategy()
        {
            if (LockProducer())
            {
                if (!_renderStrategyInitialized && _renderStrategy != null)
                {

                    //clear everything!
                    _renderStrategy.ClearMeshes();
                    _renderStrategy.ClearRenderStrategy();

                    if (_renderStrategy is ISupportCameraServerConfiguration)
                    {
                        (_renderStrategy as ISupportCameraServerConfiguration).SetCameraServerConfiguration(
                            _renderConfiguration.CameraServerConfiguration);
                    }

                    //Initialize the mask for this renderer...
                    foreach (int id in _renderConfiguration.CamIdMaskTextures.Keys)
                    {
                        _renderStrategy.SetMaskId(id, _renderConfiguration.CamIdMaskTextures[id].TextureID);
                        if (_renderConfiguration.CamIdQuads.ContainsKey(id))
                            _renderStrategy.UpdateMesh(id, _renderConfiguration.CamIdQuads[id]);

                        //ensure that there is a mesh ready for rendering when a new image brightness shader is loaded (which requires a repaint of the screen).
                        QuadMesh topQuad = _renderStrategy.GetMesh(id);
                        // A mesh is created only when quads exist for the id. A camera with a mask
                        // but no quads is left without a mesh.
                        if (topQuad==null && _renderConfiguration.CamIdQuads.ContainsKey(id))
                        {
                            topQuad = new QuadMesh();
                            topQuad.InitQuads(_renderConfiguration.CamIdQuads[id], true);
                            _renderStrategy.SetMesh(id, topQuad);
                        }
                    }

                    // The camera chosen is the first key in the mask dictionary's enumeration
                    // order.
                    if (_renderStrategy is ISupportCameraIDSelection && _renderConfiguration.CamIdMaskTextures.Count > 0)
                    {
                        (_renderStrategy as ISupportCameraIDSelection).SetSelectedCamID(
                            _renderConfiguration.CamIdMaskTextures.First().Key);
                    }
                    _renderStrategyInitialized = true;
                }
            }
            ReleaseProducer();
        }

        /// <summary>
        /// Forces the next render to rebuild the strategy from RenderConfiguration. Until that
        /// render runs, OnPaint also falls back to the outline.
        /// </summary>
        public void ResetRenderStrategy()
        {
            _renderStrategyInitialized = false;
        }

        protected void InitializeCameraConfiguration()
        {
            if (LockProducer())
            {
                // A null configuration is skipped here. ConfigurationLoaded keeps the camera
                // server configuration from being handled more than once.
                if (_renderConfiguration != null && !_renderConfiguration.ConfigurationLoaded)
                {
                    _renderConfiguration.HandleCameraServerConfiguration();
                }
            }
            ReleaseProducer();
        }

        /// <summary>
        /// The order matters: the configuration must be loaded before the strategy reads it, and
        /// the strategy must be initialized before textures are set and Render runs.
        /// </summary>
        public void RenderOnScreen()
        {
            InitializeCameraConfiguration();
            InitializeRenderStrategy();

            // Texture ids are copied only for cameras that also have a mask. Other uploaded
            // textures are ignored.
            if (LockConsumer())
            {
                //probably not needed, since the clear color is black...
                GL.Clear(ClearBufferMask.ColorBufferBit);
                //IDEA: to ensure synchronisation, lets update the texture of the masks here as well, not inside the other thread...
                foreach (int id in _imageUploaderGPU.CamIdTextureId.Keys)
                {
                    //if the According texture does not belong to a mask, leave it unchanged...
                    if (_renderConfiguration.CamIdMaskTextures.ContainsKey(id))
                        _renderStrategy.SetTextureId(id, _imageUploaderGPU.CamIdTextureId[id]);
                }

                // The viewport is set every frame, so a missed Resize event cannot leave a stale
                // viewport.
                _renderStrategy.SetViewPort(Size); // in case the resize event is missed...
                _renderStrategy.Render();
                SwapBuffers();
            }
            ReleaseConsumer();
        }


        /// <summary>
        /// Follows the same order as RenderOnScreen, but draws into the off-screen framebuffer
        /// instead of swapping. It returns the shared image, which is null if InitOffScreenBuffer
        /// has not run and otherwise keeps the previous frame when read-back is skipped.
        /// </summary>
        public LordeTec RenderOffScreen()
        {
            InitializeCameraConfiguration();
            InitializeRenderStrategy();

            if (LockConsumer())
            {
                //probably not needed, since the clear color is black...
                GL.Clear(ClearBufferMask.ColorBufferBit);
                //IDEA: to ensure synchronisation, lets update the texture of the masks here as well, not inside the other thread...
                foreach (int id in _imageUploaderGPU.CamIdTextureId.Keys)
                {
                    //if the According texture does not belong to a mask, leave it unchanged...
                    if (_renderConfiguration.CamIdMaskTextures.ContainsKey(id))
                        _renderStrategy.SetTextureId(id, _imageUploaderGPU.CamIdTextureId[id]);
                }

                //the texture id belongs to the camera server images, so we need to preserve it and
                //use it for our off-screen rendering and placing the result in the dataprovider
                //that is requested by the video controller...

                if (_osRenderingInitialized)
                {
                    int width = _osBufferSize.Width;
                    int height = _osBufferSize.Height;

                    GL.Ext.BindFramebuffer(FramebufferTarget.Framebuffer, _osFrameBuffer);
                    // ReadPixels returns rows starting at the bottom-left origin; this is the
                    // point where the strategy's Y-inverted viewport is applied for the off-screen
                    // size.
                    _renderStrategy.SetViewPortYInverted(new Size(width, height));
                    GL.Clear(ClearBufferMask.ColorBufferBit);
                    _renderStrategy.Render();
                    GL.Flush();
                    GL.ReadBuffer(ReadBufferMode.ColorAttachment0);

                    GL.BindBuffer(BufferTarget.PixelPackBuffer, _osPbo[0]);
                    // With a pixel-pack buffer bound, IntPtr.Zero is an offset into that buffer
                    // rather than a client pointer. The pixels therefore land in the PBO and not
                    // in managed memory.
                    GL.ReadPixels(0, 0, width, height, _osPixelFormat, PixelType.UnsignedByte, IntPtr.Zero);

                    // Mapping gives a CPU pointer to the PBO contents. The copy takes exactly
                    // Data.Length bytes, which is width*height*3 for BGR bytes.
                    IntPtr data = GL.MapBuffer(BufferTarget.PixelPackBuffer, BufferAccess.ReadOnly);

                    Marshal.Copy(data, _backbufferImage.Data, 0, _backbufferImage.Data.Length);

                    // The buffer must be unmapped before GL can use it again, and the framebuffer
                    // is then unbound so later drawing goes back to the window.
                    GL.UnmapBuffer(BufferTarget.PixelPackBuffer);

                    GL.Ext.BindFramebuffer(FramebufferTarget.Framebuffer, 0);
                }
            }
            ReleaseConsumer();

            return _backbufferImage;
        }

        #region ISupportInitialize
        /// <summary>
        /// Both ISupportInitialize methods do nothing.
        /// </summary>
        public void BeginInit()
        {
        }
        public void EndInit()
        {
        }
        #endregion

        #region IDisposable
        /// <summary>
        /// Takes Lock(), deactivates the control, deletes only the GL objects whose ids are
        /// nonzero, and then disposes the control.
        /// </summary>
        public void Exit()
        {
            using (Lock())
            {
                Active = false;
                _osRenderingInitialized = false;
                if (_osPbo[0] != 0)
                    GL.DeleteBuffers(2, _osPbo);
                if (_osRenderBuffer != 0)
                    GL.Ext.DeleteRenderbuffers(1, ref _osRenderBuffer);
                if (_osFrameBuffer != 0)
                    GL.Ext.DeleteFramebuffers(1, ref _osFrameBuffer);
            }
            base.Dispose();
        }
        /// <summary>
        /// Runs the same GL cleanup under Lock() before base disposal. The zero-id checks skip
        /// objects that were never created.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            using (Lock())
            {
                Active = false;
                _osRenderingInitialized = false;
                if (_osPbo[0] != 0)
                    GL.DeleteBuffers(2, _osPbo);
                if (_osRenderBuffer != 0)
                    GL.Ext.DeleteRenderbuffers(1, ref _osRenderBuffer);
                if (_osFrameBuffer != 0)
                    GL.Ext.DeleteFramebuffers(1, ref _osFrameBuffer);
            }
            base.Dispose(disposing);
        }
        #endregion
    }
}
