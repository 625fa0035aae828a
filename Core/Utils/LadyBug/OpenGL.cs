/*
 * Sets up a WGL OpenGL rendering context on a Windows Forms control and declares the few GDI and
 * opengl32 calls that setup needs. OpenGLBase keeps the control's Graphics, its device context and
 * the created context as shared state. initialize must succeed first. bind then makes the context
 * current on the calling thread before drawing, swapBuffers presents the back buffer, unbind
 * detaches the context, and finish deletes the context and disposes the Graphics.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Core.Utils.LadyBug
{
    #region OpenGLBase
    public class OpenGLBase
    {
        #region Public methods
        /// <summary>
        /// When a step fails it returns false at once and keeps whatever it already stored in the
        /// fields; finish checks those fields before releasing them.
        /// </summary>
        public bool initialize(Control control)
        {
            graphics = control.CreateGraphics();
            m_hDC = graphics.GetHdc();

            unsafe
            {
                const uint PFD_DRAW_TO_WINDOW = 0x00000004;
                const uint PFD_SUPPORT_OPENGL = 0x00000020;
                const uint PFD_DOUBLEBUFFER = 0x00000001;
                const int PFD_TYPE_RGBA = 0;

                PIXELFORMATDESCRIPTOR tPFD = new PIXELFORMATDESCRIPTOR();
                // Win32 requires nSize to hold the descriptor's size before ChoosePixelFormat
                // reads the descriptor.
                tPFD.nSize = (ushort)sizeof(PIXELFORMATDESCRIPTOR);

                // Double buffering is requested so that swapBuffers has a back buffer to present.
                // No alpha or depth bits are asked for.
                tPFD.dwFlags =  PFD_DRAW_TO_WINDOW |
                                PFD_SUPPORT_OPENGL |
                                PFD_DOUBLEBUFFER;

                tPFD.iPixelType = PFD_TYPE_RGBA;
                tPFD.cColorBits = 24;
                tPFD.cAlphaBits = 0;
                tPFD.cDepthBits = 0;

                int pixelFormat = GL.ChoosePixelFormat(m_hDC, ref tPFD);

                if (pixelFormat == 0)
                {
                    return false;
                }

                // The pixel format must be set on the device context before wglCreateContext,
                // which creates a context for that format.
                if (GL.SetPixelFormat(m_hDC, pixelFormat, ref tPFD) == false)
                {
                    return false;
                }

                m_hRC = GL.wglCreateContext(m_hDC);

                if (m_hRC == IntPtr.Zero)
                {
                    return false;
                }
            }

            return true;
        }

        public bool finish()
        {
            if (m_hRC != IntPtr.Zero)
            {
                GL.wglDeleteContext(m_hRC);
            }

            if (graphics != null)
            {
                graphics.Dispose();
            }

            return true;
        }

        /// <summary>
        /// wglMakeCurrent binds only for the calling thread, so bind, drawing and unbind belong on
        /// one thread.
        /// </summary>
        public bool bind()
        {
            if (GL.wglMakeCurrent(m_hDC, m_hRC) == false)
            {
                return false;
            }
            return true;
        }

        public bool unbind()
        {
            if (GL.wglMakeCurrent(m_hDC, IntPtr.Zero) == false)
            {
                return false;
            }
            return true;
        }

        public bool swapBuffers()
        {
            return GL.SwapBuffers(m_hDC);
        }
        #endregion

        #region Private variables

        private Graphics graphics;
        private IntPtr m_hDC;
        private IntPtr m_hRC;

        #endregion

    }
    #endregion

    #region GL
    /// <summary>
    /// P/Invoke declarations: context functions come from opengl32, and pixel-format selection and
    /// SwapBuffers come from gdi32.
    /// </summary>
    public class GL
    {
        [DllImport("opengl32.dll")]
        public static extern IntPtr wglCreateContext(IntPtr hDC);

        [DllImport("opengl32.dll")]
        public static extern bool wglMakeCurrent(IntPtr hDC, IntPtr hRC);

        [DllImport("opengl32.dll")]
        public static extern bool wglDeleteContext(IntPtr hRC);

        [DllImport("opengl32.dll")]
        public static extern void glViewport(int x, int y, int width, int height);

        [DllImport("gdi32.dll")]
        public static extern bool SwapBuffers(IntPtr hDC);

        [DllImport("gdi32.dll")]
        public static extern int ChoosePixelFormat(IntPtr hDC, ref PIXELFORMATDESCRIPTOR pfd);

        [DllImport("gdi32.dll")]
        public static extern bool SetPixelFormat(IntPtr hDC, int format, ref PIXELFORMATDESCRIPTOR pfd);
    }
    #endregion
}
