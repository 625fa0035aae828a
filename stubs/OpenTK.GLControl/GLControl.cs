// Stand-in for OpenTK.GLControl (OpenTK's Windows Forms GL control, not served with OpenTK 2.0.0):
// the context comes from OpenTK 2's own platform code, X11/GLX under Mono, WGL on Windows.
using System;
using System.ComponentModel;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using OpenTK.Graphics;
using OpenTK.Platform;

namespace OpenTK
{
    /// <summary>A user control that owns an OpenGL context drawing into its window.</summary>
    public class GLControl : UserControl
    {
        const BindingFlags StaticField = BindingFlags.Static | BindingFlags.NonPublic;

        // Mono's X11 driver; null on .NET Framework.
        static readonly Type XplatUIX11 = Type.GetType("System.Windows.Forms.XplatUIX11, System.Windows.Forms");

        readonly GraphicsMode _mode;
        readonly int _major;
        readonly int _minor;
        readonly GraphicsContextFlags _flags;
        IGraphicsContext _context;
        IWindowInfo _windowInfo;
        IntPtr _visualInfo;
        IntPtr _visual;
        IntPtr _colormap;
        bool? _vsync;

        /// <summary>Creates the control with the default graphics mode.</summary>
        public GLControl()
            : this(GraphicsMode.Default)
        {
        }

        /// <summary>Creates the control with the given graphics mode.</summary>
        public GLControl(GraphicsMode mode)
            : this(mode, 1, 0, GraphicsContextFlags.Default)
        {
        }

        /// <summary>Creates the control with the given graphics mode and context version.</summary>
        public GLControl(GraphicsMode mode, int major, int minor, GraphicsContextFlags flags)
        {
            if (mode == null)
                throw new ArgumentNullException("mode");

            SetStyle(ControlStyles.Opaque | ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint, true);
            DoubleBuffered = false;
            // A child window shares its parent's depth under X11, so the colour keeps no alpha (24 bits).
            _mode = new GraphicsMode(new ColorFormat(mode.ColorFormat.Red, mode.ColorFormat.Green, mode.ColorFormat.Blue, 0),
                mode.Depth, mode.Stencil, mode.Samples, mode.AccumulatorFormat, mode.Buffers, mode.Stereo);
            _major = major;
            _minor = minor;
            _flags = flags;
        }

        /// <summary>The OpenGL context of this control; made when the handle is created.</summary>
        [Browsable(false)]
        public IGraphicsContext Context
        {
            get { return _context; }
        }

        /// <summary>The graphics mode the context was made with.</summary>
        [Browsable(false)]
        public GraphicsMode GraphicsMode
        {
            get { return _context != null ? _context.GraphicsMode : _mode; }
        }

        /// <summary>Whether buffer swaps wait for the vertical refresh.</summary>
        public bool VSync
        {
            get { return _context != null ? _context.VSync : _vsync ?? false; }
            set
            {
                _vsync = value;
                if (_context != null)
                {
                    MakeCurrent();
                    _context.VSync = value;
                }
            }
        }

        /// <summary>Makes the context current on the calling thread, drawing into this control.</summary>
        public void MakeCurrent()
        {
            if (_context == null)
                CreateControl();
            _context.MakeCurrent(_windowInfo);
        }

        /// <summary>Shows the back buffer.</summary>
        public void SwapBuffers()
        {
            _context.SwapBuffers();
        }

        static bool IsX11
        {
            get { return XplatUIX11 != null && Environment.OSVersion.Platform == PlatformID.Unix; }
        }

        static object X11Field(string name)
        {
            return XplatUIX11.GetField(name, StaticField).GetValue(null);
        }

        /// <summary>
        /// Under X11 the GL visual is chosen first and handed to Mono, which gives the control's
        /// window the visual in XplatUIX11.CustomVisual and CustomColormap when it creates the
        /// window; glXMakeCurrent fails on a window of another visual.
        /// </summary>
        protected override void CreateHandle()
        {
            if (!IsX11 || DesignMode)
            {
                base.CreateHandle();
                return;
            }

            if (_visualInfo == IntPtr.Zero)
            {
                var display = (IntPtr)X11Field("DisplayHandle");
                ColorFormat color = _mode.ColorFormat;
                _visualInfo = glXChooseVisual(display, (int)X11Field("ScreenNo"), new[]
                {
                    GLX_RGBA, GLX_DOUBLEBUFFER, GLX_RED_SIZE, color.Red, GLX_GREEN_SIZE, color.Green,
                    GLX_BLUE_SIZE, color.Blue, GLX_DEPTH_SIZE, _mode.Depth, GLX_STENCIL_SIZE, _mode.Stencil, 0,
                });
                if (_visualInfo == IntPtr.Zero)
                    throw new GraphicsModeException("No GLX visual for " + _mode);
                _visual = Marshal.ReadIntPtr(_visualInfo);
                _colormap = XCreateColormap(display, (IntPtr)X11Field("RootWindow"), _visual, 0);
            }

            FieldInfo visualField = XplatUIX11.GetField("CustomVisual", StaticField);
            FieldInfo colormapField = XplatUIX11.GetField("CustomColormap", StaticField);
            object oldVisual = visualField.GetValue(null);
            object oldColormap = colormapField.GetValue(null);
            visualField.SetValue(null, _visual);
            colormapField.SetValue(null, _colormap);
            try
            {
                base.CreateHandle();
            }
            finally
            {
                visualField.SetValue(null, oldVisual);
                colormapField.SetValue(null, oldColormap);
            }
        }

        /// <summary>
        /// Makes the context (once) through OpenTK's platform code, binds it to the new window
        /// and loads the GL entry points before Load is raised.
        /// </summary>
        protected override void OnHandleCreated(EventArgs e)
        {
            if (!DesignMode)
            {
                if (IsX11)
                {
                    var display = (IntPtr)X11Field("DisplayHandle");
                    _windowInfo = Utilities.CreateX11WindowInfo(display, (int)X11Field("ScreenNo"),
                        Handle, (IntPtr)X11Field("RootWindow"), _visualInfo);
                    // OpenTK's X11 context takes the window's visual when the window info also
                    // names its mode (an internal property); its own choice would drop the stencil.
                    Func<int, int> get = attribute =>
                    {
                        int value;
                        glXGetConfig(display, _visualInfo, attribute, out value);
                        return value;
                    };
                    var mode = new GraphicsMode(new ColorFormat(get(GLX_RED_SIZE), get(GLX_GREEN_SIZE), get(GLX_BLUE_SIZE), get(GLX_ALPHA_SIZE)),
                        get(GLX_DEPTH_SIZE), get(GLX_STENCIL_SIZE), 0, _mode.AccumulatorFormat, get(GLX_DOUBLEBUFFER) + 1, false);
                    mode.Index = Marshal.ReadIntPtr(_visualInfo, IntPtr.Size);
                    _windowInfo.GetType().GetProperty("GraphicsMode").SetValue(_windowInfo, mode, null);
                }
                else
                {
                    _windowInfo = Utilities.CreateWindowsWindowInfo(Handle);
                    if (_context != null)
                        _context.Dispose();
                    _context = null;
                }
                if (_context == null)
                    _context = new GraphicsContext(_mode, _windowInfo, _major, _minor, _flags);
                _context.MakeCurrent(_windowInfo);
                _context.LoadAll();
                if (_vsync != null)
                    _context.VSync = _vsync.Value;
            }
            base.OnHandleCreated(e);
        }

        /// <summary>Releases the context from the window before the window is destroyed.</summary>
        protected override void OnHandleDestroyed(EventArgs e)
        {
            if (_context != null && _context.IsCurrent)
                _context.MakeCurrent(null);
            _windowInfo = null;
            base.OnHandleDestroyed(e);
        }

        /// <summary>Tells the context that the window changed size.</summary>
        protected override void OnResize(EventArgs e)
        {
            if (_context != null && _windowInfo != null)
                _context.Update(_windowInfo);
            base.OnResize(e);
        }

        /// <summary>Frees the context.</summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && _context != null)
            {
                _context.Dispose();
                _context = null;
            }
            base.Dispose(disposing);
        }

        const int GLX_RGBA = 4, GLX_DOUBLEBUFFER = 5, GLX_RED_SIZE = 8, GLX_GREEN_SIZE = 9, GLX_BLUE_SIZE = 10,
            GLX_ALPHA_SIZE = 11, GLX_DEPTH_SIZE = 12, GLX_STENCIL_SIZE = 13;

        [DllImport("libGL.so.1")]
        static extern IntPtr glXChooseVisual(IntPtr display, int screen, int[] attributes);

        [DllImport("libGL.so.1")]
        static extern int glXGetConfig(IntPtr display, IntPtr visualInfo, int attribute, out int value);

        [DllImport("libX11")]
        static extern IntPtr XCreateColormap(IntPtr display, IntPtr window, IntPtr visual, int alloc);
    }
}
