/*
 * A WinForms user control that binds an OpenTK OpenGL context to its own window handle and wraps
 * it in a CoreContext that controls producer, consumer and off-screen access. When the handle is
 * created, OnHandleCreated builds a WinGLControl from the handle's window info, creates the
 * GraphicsContext through it, and rebuilds the CoreContext, disposing any earlier one. Callers
 * bracket GL work with LockProducer/ReleaseProducer, LockConsumer/ReleaseConsumer or
 * LockOffScreen/ReleaseOffScreen. Each Lock call enters the monitor on _lockObject and the
 * matching Release call exits it, so each pair must run on one thread, and the Release must follow
 * even when the Lock returns false. Resize and vsync requests made before the handle exists are
 * stored and applied once it is created.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Security;
using System.Windows.Forms;
using OpenTK.Graphics;
using OpenTK.Graphics.OpenGL;
using OpenTK.Platform;
using Core.Utils.OpenGL;
using Core.Utils.Types;
using ObneNex.Interfaces;

namespace Core.Views.BaseViews
{
    public abstract partial class AbstractGLControl : System.Windows.Forms.UserControl, IDisposable
    {
        /// <summary>
        /// The OpenTK context, null until OnHandleCreated first runs and replaced each time the
        /// handle is recreated.
        /// </summary>
        private IGraphicsContext _context = null;
        /// <summary>
        /// Holds the window info for the current handle and creates the context from it; rebuilt on
        /// every handle creation.
        /// </summary>
        private WinGLControl _implementation = null;
        /// <summary>
        /// Off-screen size handed to each new CoreContext; the constructors that take a
        /// GraphicsMode directly leave it at 0 by 0.
        /// </summary>
        private readonly System.Drawing.Size _OffScreenSize;
        private GraphicsMode _format = null;
        /// <summary>
        /// Requested GL version, 1.0 unless the full constructor supplies other values.
        /// </summary>
        private int _major = 1;
        private int _minor = 0;
        private GraphicsContextFlags _flags = GraphicsContextFlags.Default;
        /// <summary>
        /// VSync value set before the handle existed; OnHandleCreated applies it and clears it.
        /// </summary>
        private bool? _initial_vsync_value = null;
        /// <summary>
        /// Set when OnResize arrives before the handle exists, so that OnHandleCreated repeats the
        /// resize.
        /// </summary>
        private bool _resize_event_suppressed = false;
        private CoreContext _coreContext = null;
        /// <summary>
        /// Shared by all three Lock/Release pairs: it records whether the last Lock call actually
        /// locked the CoreContext, so the Release call only releases what was taken.
        /// </summary>
        bool _contextLocked = false;
        readonly object _lockObject = new object();//needed for monitor class
        private readonly IGLInitializer _glInitializer;

        public OpenTK.Graphics.IGraphicsContext GraphicsContext
        {
           get
           {
               return _context;
           }
        }

        /// <summary>
        /// 32-bit colour, 24-bit depth and 16-bit stencil, used by every constructor that is not
        /// given a mode.
        /// </summary>
        private static GraphicsMode DefaultGraphicsMode = new GraphicsMode(new OpenTK.Graphics.ColorFormat(32), 24, 16);

        // Use a size that is large enough to capture all VideInput panels
        public AbstractGLControl(System.Drawing.Size size, IGLInitializer glInitializer) : this(DefaultGraphicsMode, glInitializer)
        {
            // Runs after the chained constructors, so _OffScreenSize is set only once the mode and
            // initializer are stored.
            _OffScreenSize = size;
        }

        // Use maximum video size
        public AbstractGLControl(IGLInitializer glInitializer)
            : this(DefaultGraphicsMode, glInitializer)
        {
            // 16384 by 16384 pixels.
            _OffScreenSize = new System.Drawing.Size(16384, 16384);
        }

        public AbstractGLControl(GraphicsMode mode, IGLInitializer glInitializer)
            : this(mode, 1, 0, GraphicsContextFlags.Default, glInitializer)
        {
        }

        /// <summary>
        /// A null mode throws. The version and flags are only stored here and are used when the
        /// handle is created.
        /// </summary>
        public AbstractGLControl(GraphicsMode mode, int major, int minor, GraphicsContextFlags flags, IGLInitializer glInitializer)
        {
            if (mode == null)
                throw new ArgumentNullException("mode");

            // Opaque together with AllPaintingInWmPaint and UserPaint stops WinForms from erasing
            // the background, so only GL paints the surface. Double buffering is off because GL
            // swaps its own buffers.
            SetStyle(ControlStyles.Opaque, true);
            SetStyle(ControlStyles.UserPaint, true);
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            DoubleBuffered = false;
            _format = mode; _major = major; _minor = minor; _flags = flags;
            _glInitializer = glInitializer;
        }

        public System.Drawing.Size MaxRenderSize
        {
            get
            {
                // Reads from the CoreContext, which exists only after the handle has been created.
                return _coreContext.MaxRenderSize;
            }
        }

        WinGLControl Implementation
        {
            get
            {
                // Forces the handle and context to exist before the wrapper is returned.
                ValidateState();
                return _implementation;
            }
        }

        /// <summary>
        /// Throws when the control is disposed. Otherwise it creates or recreates the handle when
        /// needed, and both paths run OnHandleCreated, which rebuilds _implementation and _context.
        /// </summary>
        void ValidateState()
        {
            if (IsDisposed)
                throw new ObjectDisposedException(GetType().Name);

            // Ensure Handle is valid
            if (!IsHandleCreated)
                CreateControl();    // recursively calls CreateHandle

            // Ensure implementation is valid
            if (_implementation == null || _context == null || _context.IsDisposed)
                RecreateHandle();    // recursively calls CreateHandle
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            // Holding the monitor keeps Lock callers on other threads out while the context is
            // torn down and rebuilt.
            lock (_lockObject)
            {
                base.OnHandleCreated(e);

                bool recreated = false;

                // A non-null CoreContext means the handle is being recreated. The old context is
                // locked and disposed so that its GL resources are freed before the new context is
                // made.
                if (_coreContext != null)
                {
                    // Lock rendering
                    _coreContext.LockProducer();

                    // Free resources
                    _coreContext.Dispose();

                    // The core context is recreated later
                    recreated = true;
                }

                _implementation = new WinGLControl(_format, this);

                // CreateContext is equivalent to a Release/Acquire combination,
                // so use the "create" locks to enure old contexts are disposed before the new context is created
                if (!recreated)
                {
                    // The global create lock is taken only on first creation; on recreation the
                    // context is created without it.
                    CoreContext.LockCreate();
                }
                _context = _implementation.CreateContext(_major, _minor, _flags);
                if (!recreated) CoreContext.ReleaseCreate();


                // Rebuild CoreContext
                _coreContext = new CoreContext(_context, _implementation.WindowInfo, _OffScreenSize, _glInitializer);

                // This is necessary to avoid a crash in the Idle tests (which were recorded at the time _context.MakeCurrent was not called twice)
                if (!recreated)
                {
                    // Either way exactly one LockProducer comes before the ReleaseProducer below:
                    // this one on first creation, or the one taken on the old CoreContext before
                    // it was disposed on recreation.
                    _coreContext.LockProducer();
                }

                // Applies a vsync value that the VSync setter deferred because the handle did not
                // exist yet.
                if (_initial_vsync_value != null)
                {
                    _context.VSync = (bool)_initial_vsync_value;
                    _initial_vsync_value = null;
                }

                // Release the context
                _coreContext.ReleaseProducer();

            }  // lock

            // If the window was resized before it was created the call to OnResize was ignored by windows forms,
            // This means the OpenGL render size will still be wrong. _resize_event_suppressed is set when there has
            // been a call to OnResize between call to r.GraphicsContext and HandleCreated. r is a GLControl

            if (_resize_event_suppressed)
            {
                // Repeats the resize that was ignored before the handle existed, so the context
                // picks up the real size.
                OnResize(EventArgs.Empty);
                _resize_event_suppressed = false;
            }
        }

        protected override void OnResize(EventArgs e)
        {
            // With no handle there is no context to update, so the resize is only flagged.
            if (!IsHandleCreated)
            {
                _resize_event_suppressed = true;
                return;
            }

            lock (_lockObject)
            {
                base.OnResize(e);

                if (_context != null)
                {
                    // Passes the current window info to the context so its drawable follows the
                    // new size.
                    _context.Update(Implementation.WindowInfo);
                }
            }
        }

        protected override void DestroyHandle()
        {
            lock (_lockObject)
            {
                // Deactivates the CoreContext under the monitor before the window goes away.
                Active = false;
            }
            base.DestroyHandle();
        }

        protected override void OnParentChanged(EventArgs e)
        {
            lock (_lockObject)
            {
                base.OnParentChanged(e);

                if (_context != null)
                {
                    // Re-parenting can change the window the context draws into, so the context is
                    // updated as on a resize.
                    _context.Update(Implementation.WindowInfo);
                }
            }
        }

        public bool Active
        {
            // Reads false while no CoreContext exists, and the setter does nothing then.
            get { return _coreContext != null && _coreContext.Active; }
            set
            {
                if (_coreContext != null)
                {
                    _coreContext.Active = value;
                }
            }
        }


        public void SwapBuffers()
        {
            // No null check: it must only be called after the handle has been created.
            _coreContext.SwapBuffers();
        }


        /// <summary>
        /// Enters the monitor and returns a handle whose Dispose exits it, for use in a using
        /// block. It does not touch the CoreContext.
        /// </summary>
        protected ILockHandle Lock()
        {
            System.Threading.Monitor.Enter(_lockObject);
            return new LockHandle(() => System.Threading.Monitor.Exit(_lockObject));
        }

        // Controls access to GLThead
        public bool LockProducer()
        {
            // The monitor is entered even when the method returns false, so ReleaseProducer must
            // still be called. It returns false when there is no CoreContext or no handle.
            System.Threading.Monitor.Enter(_lockObject);
            if (_coreContext != null && IsHandleCreated)
            {
                _contextLocked = true;
                _coreContext.LockProducer();
                return true;
            }
            _contextLocked = false;
            return false;
        }

        public void ReleaseProducer()
        {
            // The CoreContext is released only if the matching Lock set _contextLocked. Pulse
            // wakes one thread waiting on the monitor before the lock is exited.
            if (_coreContext != null && _contextLocked)
            {
                _coreContext.ReleaseProducer();
            }

            System.Threading.Monitor.Pulse(_lockObject);
            System.Threading.Monitor.Exit(_lockObject);
        }

        // Controls access to OpenGLTexture
        public bool LockConsumer()
        {
            // Same pattern as LockProducer, but takes the CoreContext consumer lock; pair it with
            // ReleaseConsumer.
            System.Threading.Monitor.Enter(_lockObject);
            if (_coreContext != null && IsHandleCreated)
            {
                _contextLocked = true;
                _coreContext.LockConsumer();
                return true;
            }
            _contextLocked = false;
            return false;
        }

        public void ReleaseConsumer()
        {
            // Releases the consumer lock only if LockConsumer took it, then pulses and exits the
            // monitor.
            if (_coreContext != null && _contextLocked)
            {
                _coreContext.ReleaseConsumer();
            }

            System.Threading.Monitor.Pulse(_lockObject);
            System.Threading.Monitor.Exit(_lockObject);
        }

        // Controls access to OffScreen drawing
        public bool LockOffScreen()
        {
            // Same pattern as LockProducer, for off-screen drawing; pair it with ReleaseOffScreen.
            System.Threading.Monitor.Enter(_lockObject);
            if (_coreContext != null && IsHandleCreated)
            {
                _contextLocked = true;
                _coreContext.LockOffScreen();
                return true;
            }
            _contextLocked = false;
            return false;
        }

        public void ReleaseOffScreen()
        {
            // Releases the off-screen lock only if LockOffScreen took it, then pulses and exits
            // the monitor.
            if (_coreContext != null && _contextLocked)
            {
                _coreContext.ReleaseOffScreen();
            }

            System.Threading.Monitor.Pulse(_lockObject);
            System.Threading.Monitor.Exit(_lockObject);
        }

        public IRenderResult OffScreenScreenShot()
        {
            // Stays null when there is no CoreContext or no handle.
            IRenderResult img = null;
            
            // Only the monitor is held here; no CoreContext lock is taken around the capture.
            System.Threading.Monitor.Enter(_lockObject);
            if (_coreContext != null && IsHandleCreated)
            {
                img = _coreContext.ScreenShot();
            }
            System.Threading.Monitor.Pulse(_lockObject);
            System.Threading.Monitor.Exit(_lockObject);

            return img;
        }

        public System.Drawing.Size OffScreenRenderSize
        {
            get
            {
                // Reads 0 by 0 before the handle exists, and the setter is ignored then.
                System.Drawing.Size sz = new System.Drawing.Size(0, 0);

                if (_coreContext != null && IsHandleCreated)
                {
                    sz = _coreContext.RenderSize;
                }


                return sz;
            }

            set
            {
                if (_coreContext != null && IsHandleCreated)
                {
                    _coreContext.RenderSize = value;
                }
            }
        }

        /// <summary>
        /// Frees unmanaged resources
        /// </summary>
        protected void DestroyContext()
        {
            // Disposes the CoreContext but keeps the reference.
            if (_coreContext != null)
            {
                _coreContext.Dispose();
            }
        }


        [System.ComponentModel.Browsable(false)]
        public bool IsIdle
        {
            get
            {
                // Can create the handle and context as a side effect.
                ValidateState();
                return Implementation.IsIdle;
            }
        }

        /// <summary>Gets the aspect ratio of the client area of this GLControl.</summary>
        [System.ComponentModel.Description("The aspect ratio of the client area of this GLControl.")]
        public float AspectRatio
        {
            // For example, an 800 by 600 client area gives 1.333. A zero width or height gives 1
            // instead of dividing by zero.
            get { return (ClientSize.Width * ClientSize.Height > 0) ? ((float)ClientSize.Width) / ((float)ClientSize.Height) : 1; }
        }

        /// <summary>
        /// Indicates whether GLControl updates are synced to the monitor's refresh
        /// </summary>
        [System.ComponentModel.Description("Indicates whether GLControl updates are synced to the monitor's refresh.")]
        public bool VSync
        {
            get
            {
                // Reads false before the handle exists, while the setter stores the value for
                // OnHandleCreated.
                if (!IsHandleCreated)
                    return false;

                // The context is read under the producer lock.
                _coreContext.LockProducer();
                bool vsync = _context.VSync;
                _coreContext.ReleaseProducer();

                return vsync;
            }
            set
            {
                if (!IsHandleCreated)
                {
                    _initial_vsync_value = value;
                    return;
                }

                _coreContext.LockProducer();
                _context.VSync = value;
                _coreContext.ReleaseProducer();
            }
        }

        /// <summary>Used only for handling accesses to the protected Lock() method of the AbstractGLControl.</summary>
        protected interface ILockHandle : IDisposable { }

        /// <summary>Lock object returned by AbstractGLControl.Lock() that automatically Exits the lock when disposed.</summary>
        partial class LockHandle : ILockHandle
        {
            /// <summary>
            /// Runs when the handle is disposed; Lock passes an action that exits the monitor.
            /// </summary>
            private readonly Action _releaseAction;

            public LockHandle(Action releaseAction)
            {
                _releaseAction = releaseAction;
            }

            public void Dispose()
            {
                _releaseAction();
            }
        }

        internal class WinGLControl
        {
            /// <summary>
            /// Builds the window info for the control's handle, using the Win32 form on Windows and
            /// the X11 form elsewhere.
            /// </summary>
            public WinGLControl(GraphicsMode mode, Control control)
            {
                this.mode = mode;
                window_info = OpenTK.Configuration.RunningOnWindows ? Utilities.CreateWindowsWindowInfo(control.Handle) : CreateX11WindowInfo(control.Handle);
            }

            /// <summary>
            /// Under Mono the window belongs to its X11 driver, whose display, screen and root
            /// window the info needs.
            /// </summary>
            static IWindowInfo CreateX11WindowInfo(IntPtr handle)
            {
                Type x11 = Type.GetType("System.Windows.Forms.XplatUIX11, System.Windows.Forms");
                // Each lookup reads one static non-public field of that driver type by name.
                Func<string, object> field = name => x11.GetField(name, System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).GetValue(null);
                return Utilities.CreateX11WindowInfo((IntPtr)field("DisplayHandle"), (int)field("ScreenNo"), handle, (IntPtr)field("RootWindow"), IntPtr.Zero);
            }

            public IGraphicsContext CreateContext(int major, int minor, GraphicsContextFlags flags)
            {
                // The context is bound to this control's window info and uses the requested mode,
                // version and flags.
                return new GraphicsContext(mode, window_info, major, minor, flags);
            }

            IWindowInfo window_info;
            OpenTK.Graphics.GraphicsMode mode;

            [StructLayout(LayoutKind.Sequential)]
            private struct MSG
            {
                public IntPtr HWnd;
                public uint Message;
                public IntPtr WParam;
                public IntPtr LParam;
                public uint Time;
                public POINT Point;
                public override string ToString()
                {
                    return string.Format("msg=0x{0:x} ({1}) hwnd=0x{2:x} wparam=0x{3:x} lparam=0x{4:x} pt=0x{5:x}",
                        this.Message, this.Message.ToString(), this.HWnd.ToInt32(), this.WParam.ToInt32(), this.LParam.ToInt32(), this.Point
                        );
                }
            }

            [SuppressUnmanagedCodeSecurity]
            [DllImport("User32.dll")]
            static extern bool PeekMessage(ref MSG msg, IntPtr hWnd, int messageFilterMin, int messageFilterMax,
                int flags);

            MSG msg = new MSG();

            /// <summary>
            /// PeekMessage with no window and no filter checks the calling thread's whole queue.
            /// Flags 0 (PM_NOREMOVE) leaves messages in place, so the control is idle only when no
            /// message is waiting.
            /// </summary>
            public bool IsIdle { get { return !PeekMessage(ref msg, IntPtr.Zero, 0, 0, 0); } }

            public IWindowInfo WindowInfo { get { return window_info; } }

            [StructLayout(LayoutKind.Sequential)]
            private struct POINT
            {
                public int X;
                public int Y;
                public POINT(int x, int y)
                {
                    this.X = x;
                    this.Y = y;
                }

                public Point ToPoint()
                {
                    return new Point(X, Y);
                }

                public override string ToString()
                {
                    return "Point {" + X + ", " + Y + ")";
                }
            }
        }

        public OpenTK.Graphics.GraphicsMode GraphicsMode
        {
            get { return this._context.GraphicsMode; }
        }

        public IWindowInfo WindowInfo
        {
            get { return this._implementation.WindowInfo; }
        }

        /// <summary>
        /// Reads the client area back as BGR bytes into a 24bpp bitmap under the producer lock.
        /// </summary>
        public System.Drawing.Bitmap GrabScreenshot()
        {
            _coreContext.LockProducer();
            try
            {
                Bitmap bmp = new Bitmap(ClientSize.Width, ClientSize.Height);
                System.Drawing.Imaging.BitmapData data =
                    bmp.LockBits(ClientRectangle,
                                 System.Drawing.Imaging.ImageLockMode.WriteOnly,
                                 System.Drawing.Imaging.PixelFormat.Format24bppRgb);
                GL.ReadPixels(0, 0, ClientSize.Width, ClientSize.Height, OpenTK.Graphics.OpenGL.PixelFormat.Bgr, PixelType.UnsignedByte,
                              data.Scan0);
                bmp.UnlockBits(data);
                // GL returns rows bottom-up, and Rotate180FlipX amounts to a vertical flip, so the
                // image ends up upright.
                bmp.RotateFlip(RotateFlipType.Rotate180FlipX);
                return bmp;
            }
            finally
            {
                // The producer lock is released even if the readback throws.
                _coreContext.ReleaseProducer();
            }
        }

        #region IDisposable Members

        void IDisposable.Dispose()
        {
            // Only the explicit IDisposable path disposes the CoreContext.
            DestroyContext();
        }

        #endregion

    }
}
