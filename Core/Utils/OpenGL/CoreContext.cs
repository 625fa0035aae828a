/*
 * Wraps one OpenTK graphics context and its window so that several threads can render through it,
 * and captures rendered pixels together with the modelview, projection and viewport in effect. The
 * constructor picks an offscreen target from the reported OpenGL version: framebuffer objects from
 * 3 on, a second context at 2.1, and otherwise a no-op target that returns an embedded image. All
 * instances share one static monitor and a static producer count. Producers raise the count and
 * hold the monitor while the context is current; consumer and offscreen calls wait on the monitor
 * until the count falls to zero. Each Lock call must be paired with its Release on the same
 * thread, because the monitor is exited there.
 */
namespace Core.Utils.OpenGL
{
    using System;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.Reflection;

    using ObneNex.Interfaces;

    using OpenTK;
    using OpenTK.Graphics;
    using OpenTK.Graphics.OpenGL;
    using OpenTK.Platform;

    using System.Threading;
    using System.Runtime.InteropServices;

    using System.Linq;

    using PixelFormat = System.Drawing.Imaging.PixelFormat;

    /// <summary>
    /// Several pieces of state are static and shared by every instance: the extension-load flag,
    /// the maximum offscreen size, the lock and the counter. The first instance's GPU query
    /// therefore fixes the limits for all later ones.
    /// </summary>
    public class CoreContext: IDisposable
    {
        /// <summary>
        /// Snapshot returned by captures. Each capture builds a new Bitmap for it, and the matrices
        /// are copied by value because Matrix4d and Vector4d are structs.
        /// </summary>
        private class CoreContextRenderResult : IRenderResult
        {
            public CoreContextRenderResult(Bitmap screenshot, Matrix4d modelView, Matrix4d projection, Vector4d viewPort)
            {
                this.ScreenShot = screenshot;
                this.ModelView = modelView;
                this.Projection = projection;
                this.ViewPort = viewPort;
            }

            public Bitmap ScreenShot { get; private set; }

            public Matrix4d ModelView { get; private set; }

            public Matrix4d Projection { get; private set; }

            public Vector4d ViewPort { get; private set; }
        }

        /// <summary>
        /// When false, LockContext and ReleaseContext do nothing. Dispose clears it, and the Active
        /// setter lets callers do the same without disposing.
        /// </summary>
        private bool _active = false;


        private IGraphicsContext _context;
        private IWindowInfo _windowInfo;
        /// <summary>
        /// The requested size after clamping to MaxRenderSize; a zero area here leads to the no-op
        /// offscreen target.
        /// </summary>
        private readonly Size _offScreenSize;

        /// <summary>
        /// Computed by the first instance that reaches the query; a width of zero means it has not
        /// been computed yet.
        /// </summary>
        private static Size _maxOffScreenSize;

        // background loader lock
        static object _producerLock = new object();

        /// <summary>
        /// Counts threads inside a producer section or a capture. It is changed under _producerLock
        /// and waited on under contextLock.
        /// </summary>
        private static uint _numberOfActiveProducers = 0;

        /// <summary>
        /// Shared by every instance, so work on one context blocks callers of all others. Monitor
        /// is reentrant, so nested entries by one thread need the same number of exits.
        /// </summary>
        private static object contextLock = new object();

        private int _major;
        private int _minor;

        /// <summary>
        /// Extension entry points are loaded once per process, on the first context that gets this
        /// far.
        /// </summary>
        private static bool _contextLoaded = false;

        /// <summary>
        /// Chosen in the constructor and never replaced; all render and capture calls go through
        /// it.
        /// </summary>
        private readonly IOffscreen _offScreen;

        /// <summary>
        /// Delegates to the offscreen target, whose setter silently keeps the old value when either
        /// dimension exceeds the allocated size.
        /// </summary>
        public Size RenderSize
        {
            get
            {
                return this._offScreen.RenderSize;
            }
            set
            {
                this._offScreen.RenderSize = value;
            }
        }

        public Size MaxRenderSize
        {
            get
            {
                return _maxOffScreenSize;
            }
        }

        /// <summary>
        /// The whole setup runs as a producer, so the context is current on this thread and
        /// consumers wait until setup finishes. The framebuffer target's constructor relies on that
        /// current context for its GL calls.
        /// </summary>
        public CoreContext(IGraphicsContext cx, IWindowInfo wi, Size offscreenSize, IGLInitializer initializer)
        {
            this._context = cx;
            this._windowInfo = wi;
            this._active = true;

            if (this._context != null && this._windowInfo != null)
            {
                this.LockProducer();

                // load and initialize extension functions if necessary
                if (!_contextLoaded)
                {
                    this._context.LoadAll();
                    _contextLoaded = true;
                }

                if (initializer != null)
                {
                    initializer.Initialize();
                }

                // be sure that vsync is off
                this._context.VSync = false;

                // Example: a non-Intel card reporting 8192 x 16384 gets 8192 x 8192, the smaller
                // value used for both sides. One reporting 32768 x 32768 is capped at 16384, and
                // any minimum at or below 4096 yields 4096.
                if (_maxOffScreenSize.Width == 0)
                {
                    int[] buffer = new int[2];

                    // get maximal dimension of graphics card
                    GL.GetInteger(GetPName.MaxViewportDims, buffer);

                    var glVendor = GL.GetString(StringName.Vendor);

                    // The vendor string is lowercased first, so the match ignores case.
                    if (glVendor.ToLower().Contains("intel"))
                    {
                        // apparenlty, some intel graphics cards do not support real powers of 2, so we have to limit them to 4096
                        _maxOffScreenSize = new Size(4096, 4096);
                    }
                    else
                    {
                        if (buffer.Min() > 4096)
                        {
                            // HD 5000 or older allows 16384
                            if (buffer.Min() < 16384)
                            {
                                _maxOffScreenSize = new Size(buffer.Min(), buffer.Min());
                            }
                            else
                            {
                                _maxOffScreenSize = new Size(16384, 16384);
                            }
                        }
                        else
                        {
                            _maxOffScreenSize = new Size(4096, 4096);
                        }
                    }
                }

                // Only the width is compared. A width over the limit replaces the whole size with
                // the maximum, while an allowed width passes its height through unchanged.
                if (offscreenSize.Width > this.MaxRenderSize.Width)
                {
                    this._offScreenSize = this.MaxRenderSize;
                }
                else
                {
                    this._offScreenSize = offscreenSize;
                }

                // The two-argument constructor passes 0 x 0, which lands in the else branch and
                // gets the no-op target.
                if (this._offScreenSize.Width * this._offScreenSize.Height > 0)
                {
                    var version = GL.GetString(StringName.Version);

                    // The version string starts with major.minor, so the first and third
                    // characters are read as single digits: "3.3.0" gives 3 and 3, and "2.1" gives
                    // 2 and 1.
                    this._major = int.Parse(version[0].ToString());
                    this._minor = int.Parse(version[2].ToString());

                    if (this._major >= 3)
                    {
                        // use framebufferobject to render offscreen
                        this._offScreen = new FrameBufferContext(this, this._offScreenSize);
                    }
                    else if (this._major == 2 && this._minor >= 1)
                    {
                        // use pbuffer to render offscreen
                        this._offScreen = new PbufferContext(this, this._offScreenSize);
                    }
                    else
                    {
                        // dummy for versions without offscreen rendering
                        this._offScreen = new DummyOffScreen(this, this._offScreenSize);
                    }
                }
                else
                {
                    // offscreen buffer render size cannot be less than 1 pixel
                    this._offScreen = new DummyOffScreen(this, this._offScreenSize);
                }

                // Detaches the context from this thread, lowers the count and wakes one waiting
                // thread.
                this.ReleaseProducer();
            }
            else
            {
                throw new Exception("Rendering context and/or window info is null");
            }
        }

        /// <summary>
        /// The 0 x 0 size makes the main constructor choose the no-op offscreen target.
        /// </summary>
        public CoreContext(IGraphicsContext cx, IWindowInfo wi, IGLInitializer initializer) : this(cx, wi, new Size(0, 0), initializer)
        {

        }

        #region public properties
        public bool Active
        {
            get { return this._active; }
            set { this._active = value; }

        }

        /// <summary>
        /// Read without taking _producerLock, so the value may already be stale when the caller
        /// uses it.
        /// </summary>
        public static uint NumberOfActiveProducers
        {
            get { return _numberOfActiveProducers; }
        }



        #endregion

        #region public methods

        /// <summary>
        /// The thread that calls this must be the one that later calls ReleaseCreate, because
        /// Monitor.Exit requires the owning thread.
        /// </summary>
        public static void LockCreate()
        {
            Monitor.Enter(contextLock);
        }

        public static void ReleaseCreate()
        {
            // Pulse wakes one waiter, which re-checks the producer count once this thread exits.
            Monitor.Pulse(contextLock);
            Monitor.Exit(contextLock);
        }

        /// <summary>
        /// The count is raised before the monitor is entered. Consumers already waiting therefore
        /// see it above zero and keep waiting, even while this thread is still blocked on Enter.
        /// </summary>
        public void LockProducer()
        {
            lock (_producerLock)
            {
                _numberOfActiveProducers++;
            }
            Monitor.Enter(contextLock);
            this.LockContext();
        }

        /// <summary>
        /// Undoes LockProducer in reverse order. The context is detached while the monitor is still
        /// held, so no consumer can make its context current before this one lets go.
        /// </summary>
        public void ReleaseProducer()
        {
            ReleaseContext();

            lock (_producerLock)
            {
                _numberOfActiveProducers--;
            }
            Monitor.Pulse(contextLock);
            Monitor.Exit(contextLock);
        }

        /// <summary>
        /// Wait releases the monitor while blocked and reacquires it before the loop re-checks. The
        /// loop ends only when the monitor is held and no producer is counted.
        /// </summary>
        public void LockConsumer()
        {
            Monitor.Enter(contextLock);

            while (_numberOfActiveProducers > 0)
            {
                Monitor.Wait(contextLock);
            }

            this.LockContext();
        }

        /// <summary>
        /// Detaches the context, then wakes one waiter and exits the monitor entered by
        /// LockConsumer on this thread.
        /// </summary>
        public void ReleaseConsumer()
        {
            ReleaseContext();
            Monitor.Pulse(contextLock);
            Monitor.Exit(contextLock);
        }

        /// <summary>
        /// Waits the same way as LockConsumer, then begins offscreen rendering instead of making
        /// the main context current. The framebuffer target makes the context current itself; the
        /// 2.1 target switches to its second context.
        /// </summary>
        public void LockOffScreen()
        {
            Monitor.Enter(contextLock);

            while (_numberOfActiveProducers > 0)
            {
                Monitor.Wait(contextLock);
            }

            this._offScreen.BeginOffScreenRender();
        }

        /// <summary>
        /// EndOffScreenRender restores the window's context and framebuffer before the monitor is
        /// released.
        /// </summary>
        public void ReleaseOffScreen()
        {
            this._offScreen.EndOffScreenRender();

            Monitor.Pulse(contextLock);
            Monitor.Exit(contextLock);
        }

        /// <summary>
        /// Holds the monitor for the whole capture and counts itself in NumberOfActiveProducers
        /// while it runs. Unlike LockConsumer, it does not wait for the count to reach zero.
        /// </summary>
        public IRenderResult ScreenShot()
        {
            Monitor.Enter(contextLock);

            IRenderResult result;

            lock (_producerLock)
            {
                _numberOfActiveProducers++;
            }

            result = this._offScreen.ScreenShot();

            lock (_producerLock)
            {
                _numberOfActiveProducers--;
            }

            Monitor.Pulse(contextLock);
            Monitor.Exit(contextLock);

            return result;
        }

        /// <summary>
        /// Acts only when this context is not already current. Another current context has its
        /// buffers swapped and is detached first; then this one is made current on its window
        /// unless disposed. When inactive, nothing changes and GL calls go to whatever is current.
        /// </summary>
        private void LockContext()
        {
            if (this._active && this._context != null && !this._context.Equals(GraphicsContext.CurrentContext))
            {
                if (GraphicsContext.CurrentContext != null)
                {
                    GraphicsContext.CurrentContext.SwapBuffers();
                    GraphicsContext.CurrentContext.MakeCurrent(null);
                }

                if (!this._context.IsDisposed && this._windowInfo != null)
                {
                    this._context.MakeCurrent(this._windowInfo);
                }
            }
        }

        /// <summary>
        /// Detaches only when this context is current on the calling thread; otherwise the thread's
        /// current context is left alone.
        /// </summary>
        private void ReleaseContext()
        {
            if (this._active && this._context != null && !this._context.IsDisposed && this._context.IsCurrent)
            {
                this._context.MakeCurrent(null);
            }
        }

        /// <summary>
        /// The check covers current and not disposed but not _active, so this still swaps after
        /// Active is set to false.
        /// </summary>
        public void SwapBuffers()
        {
            if (this._context != null && !this._context.IsDisposed && this._context.IsCurrent)
            {
                this._context.SwapBuffers();
            }
        }

        #endregion

        #region public overrides

        /// <summary>
        /// The offscreen target is disposed first, so its cleanup runs before the context it was
        /// built on is disposed. Clearing _active then turns LockContext and ReleaseContext into
        /// no-ops for later calls.
        /// </summary>
        public void Dispose()
        {
            this._offScreen.Dispose();

            this._active = false;

            if (this._context != null)
            {
                this._context.Dispose();
                this._context = null;
            }

            if (this._windowInfo != null)
            {
                this._windowInfo.Dispose();
                this._windowInfo = null;
            }
        }

        #endregion

        // common interface for all offscreen rendering classes
        public interface IOffscreen : IDisposable
        {
            void BeginOffScreenRender();

            void EndOffScreenRender();

            IRenderResult ScreenShot();

            /// <summary>
            /// Size is the allocated size. In the implementations here, RenderSize is the region at
            /// the origin that is actually drawn and read, and it is never larger than Size.
            /// </summary>
            Size Size { get; }

            Size RenderSize { get; set; }
        }

        // default implementation
        private abstract class OffScreenBase : IOffscreen
        {
            private readonly CoreContext _coreContext;

            private readonly Size _size;

            private Size _renderSize;

            public OffScreenBase(CoreContext coreContext, Size size)
            {
                this._coreContext = coreContext;
                this._size = size;
                this._renderSize = size;
            }

            public CoreContext CoreContext
            {
                get { return this._coreContext; }
            }

            public Size Size
            {
                get { return this._size; }
            }

            public Size RenderSize
            {
                get { return this._renderSize; }
                // Example: with Size 1024 x 768, 800 x 600 is accepted. 1200 x 600 or 800 x 900 is
                // dropped without error, and the previous value stays.
                set
                {
                    if (value.Width <= this.Size.Width && value.Height <= this.Size.Height)
                    {
                        this._renderSize = value;
                    }
                }
            }

            public abstract void BeginOffScreenRender();

            public abstract void EndOffScreenRender();

            public abstract IRenderResult ScreenShot();

            public abstract void Dispose();
        }

        /// <summary>
        /// Used for versions below 2.1 and for zero-area sizes. Begin and End do nothing, so draws
        /// between them go to whatever context is current.
        /// </summary>
        private class DummyOffScreen : OffScreenBase
        {
            public DummyOffScreen(CoreContext coreContext, Size size)
                : base(coreContext, size)
            {

            }

            public override void BeginOffScreenRender()
            {
            }

            public override void EndOffScreenRender()
            {
            }

            /// <summary>
            /// Each call reads the embedded resource error.png from this assembly and returns a
            /// full-size clone with identity matrices and a zero viewport, so every caller gets its
            /// own bitmap.
            /// </summary>
            public override IRenderResult ScreenShot()
            {
                IRenderResult result = null;

                var a = Assembly.GetExecutingAssembly();

                var stream = a.GetManifestResourceStream("Core.Utils.OpenGL.error.png");
                var error = Image.FromStream(stream) as Bitmap;

                result = new CoreContextRenderResult(error.Clone(new Rectangle(0, 0, error.Width, error.Height), error.PixelFormat), Matrix4d.Identity, Matrix4d.Identity, Vector4d.Zero);

                return result;
            }

            public override void Dispose()
            {
            }
        }

        /// <summary>
        /// Offscreen target for OpenGL 2.1: a second GraphicsContext on the same window, switched
        /// in for rendering and capture.
        /// </summary>
        private class PbufferContext: OffScreenBase
        {
            private readonly GraphicsContext _pbuffer;

            public PbufferContext(CoreContext coreContext, Size size)
                : base(coreContext, size)
            {
                // The main context is detached before the second one is created and made current
                // again afterwards, so the thread ends with the main context current.
                this.CoreContext._context.MakeCurrent(null);

                var gm = GraphicsMode.Default;

                // OpenTK 2.0 has no pbuffer flag or size: the context is made on the window.
                var flags = GraphicsContextFlags.Default;

                this._pbuffer = new GraphicsContext(gm, this.CoreContext._windowInfo, 2, 1, flags);
                this._pbuffer.ErrorChecking = false;

                this.CoreContext._context.MakeCurrent(this.CoreContext._windowInfo);

            }

            /// <summary>
            /// PushAttrib runs while the main context is still current, and EndOffScreenRender pops
            /// only after switching back, so the saved viewport belongs to the main context.
            /// </summary>
            public override void BeginOffScreenRender()
            {
                // save current OpenGL states
                GL.PushAttrib(AttribMask.ViewportBit);

                //switch to pbuffer
                this._pbuffer.MakeCurrent(this.CoreContext._windowInfo);

                GL.Viewport(0, 0, this.RenderSize.Width, this.RenderSize.Height);
            }

            /// <summary>
            /// The swap moves what was drawn into the front buffer, which ScreenShot reads later.
            /// </summary>
            public override void EndOffScreenRender()
            {
                // restore last context
                this._pbuffer.SwapBuffers();
                this._pbuffer.MakeCurrent(null);
                this.CoreContext._context.MakeCurrent(this.CoreContext._windowInfo);

                GL.PopAttrib();
            }

            /// <summary>
            /// Reads the second context's front buffer, which holds the image from the last
            /// EndOffScreenRender swap. ReadPixels writes straight into the locked bitmap. Rows
            /// line up because GL packs rows to four bytes by default and GDI+ strides are
            /// multiples of four. GL returns the bottom row first, so the bitmap's first row holds
            /// the image's bottom. The matrices are read while the second context is current,
            /// before End switches back.
            /// </summary>
            public override IRenderResult ScreenShot()
            {
                IRenderResult result = null;

                var b = new Bitmap(this.RenderSize.Width, this.RenderSize.Height, PixelFormat.Format24bppRgb);
                this.BeginOffScreenRender();
                    BitmapData data = b.LockBits(new Rectangle(0, 0, b.Width, b.Height), ImageLockMode.ReadWrite, PixelFormat.Format24bppRgb);
                    GL.ReadBuffer(ReadBufferMode.Front);
                    GL.ReadPixels(0, 0, b.Width, b.Height, OpenTK.Graphics.OpenGL.PixelFormat.Bgr, PixelType.UnsignedByte, data.Scan0);
                    GL.ReadBuffer(ReadBufferMode.Back);
                    GL.Finish();
                    b.UnlockBits(data);
                var modelView = new Matrix4d();
                var projectionMatrix = new Matrix4d();
                var viewPort = new Vector4d();
                
                GL.GetDouble(GetPName.ModelviewMatrix, out modelView);
                GL.GetDouble(GetPName.ProjectionMatrix, out projectionMatrix);
                GL.GetDouble(GetPName.Viewport, out viewPort);

                result = new CoreContextRenderResult(b, modelView, projectionMatrix, viewPort);
                this.EndOffScreenRender();

                return result;
            }

            public override void Dispose()
            {
                this._pbuffer.Dispose();
            }
        }

        /// <summary>
        /// Offscreen target for OpenGL 3 and later: a framebuffer object with one RGBA8
        /// renderbuffer of the full allocated size. RenderSize selects the region at the origin
        /// that is drawn and read.
        /// </summary>
        private class FrameBufferContext : OffScreenBase
        {
            private uint _osFrameBuffer;
            private uint _osRenderBuffer;

            public FrameBufferContext(CoreContext coreContext, Size size)
                : base(coreContext, size)
            {
                this.InitBuffer();
            }

            /// <summary>
            /// Runs from the constructor while the main context is current, so the objects belong
            /// to that context. Old buffers are deleted first. Both bindings are reset to 0 at the
            /// end, so drawing goes to the window until BeginOffScreenRender binds again.
            /// </summary>
            private void InitBuffer()
            {
                this.CleanUpBuffers();

                GL.GenFramebuffers(1, out this._osFrameBuffer);
                GL.BindFramebuffer(FramebufferTarget.Framebuffer, this._osFrameBuffer);

                GL.GenRenderbuffers(1, out this._osRenderBuffer);
                GL.BindRenderbuffer(RenderbufferTarget.Renderbuffer, this._osRenderBuffer);
                GL.RenderbufferStorage(RenderbufferTarget.Renderbuffer, RenderbufferStorage.Rgba8, this.Size.Width, this.Size.Height);
                GL.FramebufferRenderbuffer(FramebufferTarget.Framebuffer, FramebufferAttachment.ColorAttachment0, RenderbufferTarget.Renderbuffer, this._osRenderBuffer);

                GL.BindRenderbuffer(RenderbufferTarget.Renderbuffer, 0);
                GL.BindFramebuffer(FramebufferTarget.Framebuffer, 0);
            }

            /// <summary>
            /// Zero is GL's no-object value, so each handle is deleted only when set and then
            /// reset; a second call deletes nothing.
            /// </summary>
            private void CleanUpBuffers()
            {
                if (this._osFrameBuffer != 0)
                {
                    GL.DeleteFramebuffers(1, ref this._osFrameBuffer);
                    this._osFrameBuffer = 0;
                }

                if (this._osRenderBuffer != 0)
                {
                    GL.DeleteRenderbuffers(1, ref this._osRenderBuffer);
                    this._osRenderBuffer = 0;
                }
            }

            /// <summary>
            /// Makes the context current directly rather than through the monitor;
            /// CoreContext.ScreenShot holds the monitor around this call. Only the RenderSize
            /// region from the origin is read, not the full buffer.
            /// </summary>
            public override IRenderResult ScreenShot()
            {
                IRenderResult result = null;
                // Made before the lock is taken, so a size the bitmap refuses leaves no lock held.
                var b = new Bitmap(this.RenderSize.Width, this.RenderSize.Height, PixelFormat.Format24bppRgb);
                this.CoreContext.LockContext();

                // color attachment in current framebuffer shall be read
                var data = b.LockBits(new Rectangle(0, 0, b.Width, b.Height), ImageLockMode.WriteOnly, PixelFormat.Format24bppRgb);
                GL.ReadBuffer(ReadBufferMode.ColorAttachment0);
                GL.BindFramebuffer(FramebufferTarget.Framebuffer, this._osFrameBuffer);

                // The pixels are read three bytes each into an array before the copy, with rows
                // padded to four bytes like the bitmap's rows, so a single flat copy matches the
                // row layout.
                var pixels = new byte[data.Stride * b.Height];

                // Example: width 101 gives 303 bytes of pixels per row. That is padded to 304 both
                // by GL's default four-byte pack alignment and in the bitmap's Stride, so the
                // array holds 304 times the height.
                GL.ReadPixels(0, 0, b.Width, b.Height, OpenTK.Graphics.OpenGL.PixelFormat.Bgr, OpenTK.Graphics.OpenGL.PixelType.UnsignedByte, pixels);

                GL.BindFramebuffer(FramebufferTarget.Framebuffer, 0);
                GL.ReadBuffer(ReadBufferMode.Back);

                // The copy touches only the array and the locked bitmap memory, so it can run
                // after the framebuffer is unbound.
                Marshal.Copy(pixels, 0, data.Scan0, pixels.Length);

                GL.Finish();
                b.UnlockBits(data);

                var modelView = new Matrix4d();
                var projectionMatrix = new Matrix4d();
                var viewPort = new Vector4d();

                // Read after the framebuffer is unbound. The viewport is whatever the context
                // holds now, not the one BeginOffScreenRender set, which EndOffScreenRender
                // already popped.
                GL.GetDouble(GetPName.ModelviewMatrix, out modelView);
                GL.GetDouble(GetPName.ProjectionMatrix, out projectionMatrix);
                GL.GetDouble(GetPName.Viewport, out viewPort);

                result = new CoreContextRenderResult(b, modelView, projectionMatrix, viewPort);

                this.CoreContext.ReleaseContext();

                return result;
            }

            /// <summary>
            /// Pairs with EndOffScreenRender. The viewport is pushed after the framebuffer is bound
            /// and popped before it is unbound; the context is made current first and detached
            /// last.
            /// </summary>
            public override void BeginOffScreenRender()
            {
                this.CoreContext.LockContext();

                // color attachment in current framebuffer shall be drawn
                GL.DrawBuffer(DrawBufferMode.ColorAttachment0);
                GL.BindFramebuffer(FramebufferTarget.Framebuffer, this._osFrameBuffer);
                GL.PushAttrib(AttribMask.ViewportBit);
                GL.Viewport(0, 0, this.RenderSize.Width, this.RenderSize.Height);
            }

            public override void EndOffScreenRender()
            {
                GL.PopAttrib();
                GL.BindFramebuffer(FramebufferTarget.Framebuffer, 0);
                GL.DrawBuffer(DrawBufferMode.Back);

                this.CoreContext.ReleaseContext();
            }

            /// <summary>
            /// The deletes go to whichever context is current on the calling thread;
            /// CoreContext.Dispose calls this before disposing its own context.
            /// </summary>
            public override void Dispose()
            {
                this.CleanUpBuffers();
            }
        }
    }
}
