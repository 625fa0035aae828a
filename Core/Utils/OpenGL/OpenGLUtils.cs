using System;
using System.Collections.Generic;
using System.Linq;
using OpenTK;
using OpenTK.Graphics.OpenGL;
using System.Drawing;
using Glu = OpenTK.Graphics.Glu;
using Core.Utils.Types;
using PixelFormat = OpenTK.Graphics.OpenGL.PixelFormat;

namespace Core.Utils.OpenGL
{
    /// <summary>
    /// A class containing general routines for OpenGL interfacing and utility tasks
    /// </summary>
    public class OpenGLUtils
    {
        /// <summary>
        /// Inits the most common OpenGL settings and states, for TelvirenPlayer.
        /// </summary>
        public static void GLInit()
        {
            // Set the Color used to clear the buffer
            GL.ClearColor(Color.Black);
            // Enable Texture Mapping for OpenGL
            GL.Enable(EnableCap.Texture2D);
            // Use the nicest perspective correction
            GL.Hint(HintTarget.PerspectiveCorrectionHint, HintMode.Nicest);
            // We don't use depth test for avoiding problems when subtitling
            GL.Disable(EnableCap.DepthTest);
            // Enable Transparency
            GL.Enable(EnableCap.Blend);
            // We won't use lighting by now
            GL.Disable(EnableCap.Lighting);
        }

        /// <summary>
        /// Creates a (normalized) vector in 3D space by its spherical coordinates
        /// if yaw and pitch are zero, the vector will be pointing down the zero Z axis
        /// </summary>
        /// <param name="yaw">Panoramic rotation. If pitch is 90 or -90 this parameter is ignored</param>
        /// <param name="pitch">Top-down rotation, vertical</param>
        /// <returns>A normalized vector in 3D space</returns>
        public static Vector3 CreateVector(float yaw, float pitch)
        {
            // Spherical to Cartesian: X = sin(yaw)cos(pitch), Z = cos(yaw)cos(pitch), so yaw 90,
            // pitch 0 gives (1, 0, 0) and the length is always 1 before float rounding.
            Vector3 res;
            double yawr = yaw * System.Math.PI / 180.0;
            double pitchr = pitch * System.Math.PI / 180.0;
            double cy = System.Math.Cos(yawr);
            double sy = System.Math.Sin(yawr);
            double cp = System.Math.Cos(pitchr);
            double sp = System.Math.Sin(pitchr);
            res.X = (float)(sy * cp);
            // Positive pitch yields negative Y, so pitch 90 gives (0, -1, 0); callers depend on
            // this sign, so flipping it inverts vertical looking everywhere.
            res.Y = -(float)(sp); // IMPORTANT!!!! We're inverting this to match the rest of semantics
            res.Z = (float)(cy * cp);
            return res;
        }

        /// <summary>
        /// Creates a (normalized) vector in 3D space by its spherical coordinates
        /// if yaw and pitch are zero, the vector will be pointing down the zero Z axis
        /// </summary>
        /// <param name="yaw">Panoramic rotation. If pitch is 90 or -90 this parameter is ignored</param>
        /// <param name="pitch">Top-down rotation, vertical</param>
        /// <returns>A normalized vector in 3D space</returns>
        public static Vector3d CreateVectord(float yaw, float pitch)
        {
            Vector3d res;
            double yawr = yaw * System.Math.PI / 180.0;
            double pitchr = pitch * System.Math.PI / 180.0;
            double cy = System.Math.Cos(yawr);
            double sy = System.Math.Sin(yawr);
            double cp = System.Math.Cos(pitchr);
            double sp = System.Math.Sin(pitchr);
            // The components are rounded through float even though the result is double, so this
            // matches CreateVector to float precision only.
            res.X = (float)(sy * cp);
            res.Y = -(float)(sp); // IMPORTANT!!!! We're inverted this to match the rest of semantics
            res.Z = (float)(cy * cp);
            return res;
        }

        /// <summary>
        /// Applies a delta to a specific FOV, interlocking it to 3-140
        /// </summary>
        /// <param name="fov">Actual FOV</param>
        /// <param name="delta">The change to apply to current FOV</param>
        /// <returns>The new FOV after applying delta</returns>
        public static float SetFOV(float fov, float delta)
        {
            // Delta is subtracted, so a positive delta narrows the view (zooms in); e.g. fov 60,
            // delta 10 gives 50, and 60 - (-100) clamps to 140.
            float res = fov - delta;
            if (res > 140.0f) res = 140.0f;
            if (res < 3.0f) res = 3.0f;
            return res;
        }

        /// <summary>
        /// Creates an OpenGL rotation matrix than can be multiplied/dotted with a position.
        /// </summary>
        /// <param name="rollDeg">Roll, in degrees</param>
        /// <param name="pitchDeg">Pitch, in degrees</param>
        /// <param name="yawDeg">Yaw, in degrees</param>
        public static Matrix4d CreateRotationMatrixDegrees(double rollDeg, double pitchDeg, double yawDeg)
        {
            // Degrees to radians for each angle; e.g. 180 degrees becomes PI.
            return CreateRotationMatrixRad(((rollDeg * System.Math.PI) / 180.0), ((pitchDeg * System.Math.PI) / 180.0), ((yawDeg * System.Math.PI) / 180.0));
            
        }

        /// <summary>
        /// Creates an OpenGL rotation matrix than can be multiplied/dotted with a position.
        /// </summary>
        /// <param name="rollRad">Roll, in radiants</param>
        /// <param name="pitchRad">Pitch, in radiants</param>
        /// <param name="yawRad">Yaw, in radiants</param>
        public static Matrix4d CreateRotationMatrixRad(double rollRad, double pitchRad, double yawRad)
        {
            // Only the upper 3x3 holds rotation; the last row and column stay as identity so
            // positions are not translated.
            Matrix4d res = Matrix4d.Identity;
            double cosp = System.Math.Cos(pitchRad);
            double sinp = System.Math.Sin(pitchRad);
            double cosy = System.Math.Cos(yawRad);
            double siny = System.Math.Sin(yawRad);
            double cosr = System.Math.Cos(rollRad);
            double sinr = System.Math.Sin(rollRad);

            res.M11 = cosy * cosr;
            res.M12 = cosp * sinr + sinp * siny * cosr;
            res.M13 = sinp * sinr - cosp * siny * cosr;
            res.M14 = 0.0f;

            res.M21 = -cosy * sinr;
            res.M22 = cosp * cosr - sinp * siny * sinr;
            res.M23 = sinp * cosr + cosp * siny * sinr;
            res.M24 = 0.0f;

            // The third row depends only on pitch and yaw, so roll only mixes the first two rows.
            res.M31 = siny;
            res.M32 = -sinp * cosy;
            res.M33 = cosp * cosy;
            res.M34 = 0.0f;

            res.M41 = 0.0f;
            res.M42 = 0.0f;
            res.M43 = 0.0f;
            res.M44 = 1.0f;

            return res;
        }

        /// <summary>
        /// Sets the OpenGL viewport for telvirenPlayer 2D representation
        /// </summary>
        /// <param name="size">The size of the client Window (glControl)</param>
        public static void SetViewPort2D(Size size)
        {
            GL.Viewport(size);
            GL.MatrixMode(MatrixMode.Projection);
            GL.LoadIdentity();
            // Maps the viewport to a unit square with Y running down: (0,0) is top left and (1,1)
            // bottom right.
            Glu.Ortho2D(0.0, 1.0d, 1.0d, 0.0d);
        }

        // HACK: for 2d subtitling and moving from 2d to 3d
        public static void SetViewPort2D(Size size, RectangleF rect)
        {
            SetViewPort2D(size, rect.Left, rect.Right, rect.Bottom, rect.Top);
        }
        public static void SetViewPort2D(Size size, float left, float right, float bottom, float top)
        {
            GL.Viewport(size);
            GL.MatrixMode(MatrixMode.Projection);
            GL.LoadIdentity();
            // Bottom and top are passed straight through, so a RectangleF (whose Bottom is greater
            // than its Top) gives a Y-down mapping.
            Glu.Ortho2D(left, right, bottom, top);
        }

        /// <summary>
        /// Sets the OpenGL viewport for telviren for 2D Pixel Perfect rendering
        /// </summary>
        /// <param name="size">The size of the client Window (glControl)</param>
        public static void SetViewPort2DPixelUnits(Size size)
        {
            GL.Viewport(size);
            GL.MatrixMode(MatrixMode.Projection);
            GL.LoadIdentity();
            // One unit per pixel with the origin at the top left, matching window coordinates.
            Glu.Ortho2D(0.0d, (double)size.Width, (double)size.Height, 0.0d);
        }


        /// <summary>
        /// Sets the OpenGL viewport for telvirenPlayer, with an appropriate 3D Viewpoint and aspect
        /// </summary>
        /// <param name="size">The size of the client Window (glControl)</param>
        /// <param name="verticalFov">The vertical FOV (Field of View) of the desired viewpoint/viewport</param>
        public static void SetViewport3D(Size size, float verticalFov)
        {
            GL.Viewport(size);
            // Height must be non-zero; a zero height gives an infinite aspect ratio.
            float AspectRatio = (size.Width) / ((float)size.Height);
            // The near and far planes are 1e-5 and 1e7, a ratio of 1e12, so depth precision is
            // very coarse; depth testing is disabled in GLInit.
            Matrix4 perspective = Matrix4.CreatePerspectiveFieldOfView((verticalFov * (float)System.Math.PI / 180), AspectRatio, 0.00001f, 10000000f);
            GL.MatrixMode(MatrixMode.Projection);
            GL.LoadMatrix(ref perspective);
        }

        /// <summary>
        /// Captures the rendered OpenGL scene, with the specified dimensions.
        /// </summary>
        /// <returns>A LordeTec containing the captured scene</returns>
        public static LordeTec CaptureScreen(int width, int height)
        {
            LordeTec res = new LordeTec();
            res.BytesPerChannel = 1;
            res.Format = LordeTecFormat.Bgr;
            res.Width = width;
            res.Height = height;

            // Stride is counted in pixels here, so the buffer below multiplies by 3 bytes for
            // BGR24.
            res.Stride = width;

           
            // ReadPixels below uses a pack alignment of 1, so rows are unpadded and this size is
            // exact.
            res.Data = new byte[res.Stride * res.Height * 3];

            unsafe
            {
                // Rows come back bottom-up from OpenGL, so the first row in Data is the bottom of
                // the screen.
                int packAlignment;
                GL.GetInteger(GetPName.PackAlignment, out packAlignment);
                GL.PixelStore(PixelStoreParameter.PackAlignment, 1);
                fixed (byte* pdata = res.Data)
                    GL.ReadPixels(0, 0, res.Width, res.Height, PixelFormat.Bgr, PixelType.UnsignedByte, (IntPtr)pdata);
                GL.PixelStore(PixelStoreParameter.PackAlignment, packAlignment);
            }

            return res;
            
        }
        public static void CaptureScreen(LordeTec bufferToUse)
        {
            unsafe
            {
                // Data must be at least Width * Height * 3 bytes, plus any row padding; it is
                // written without a length check.
                fixed (byte* pdata = bufferToUse.Data)
                    GL.ReadPixels(0, 0, bufferToUse.Width, bufferToUse.Height, PixelFormat.Bgr, PixelType.UnsignedByte, (IntPtr)pdata);
            }
        }
        /// <summary>
        /// Sounds like voodoo as of now. Should be quite close to wrapping a mouse pointer around current camera position to detect
        /// world objects that are under the mouse cursor.
        /// </summary>
        public static Vector4d UnProject(Matrix4d projection, Matrix4d view, Vector4d viewport, Vector2d mouse)
        {
            Vector4d vec = new Vector4d(Vector4d.UnitW);
            // The product is inverted below to turn normalized device coordinates back into world
            // space.
            Matrix4d viewProjectionInv = Matrix4d.Mult(view, projection);

            // A singular matrix cannot be inverted, and then (0,0,0,1) is returned unchanged.
            if (viewProjectionInv.Determinant != 0.0d)
            {
                viewProjectionInv.Invert();
                // Maps the mouse position into [-1, 1]; e.g. x = 400 in an 800-wide viewport at 0
                // gives 0.
                vec.X = 2.0d * (mouse.X - viewport.X) / viewport.Z - 1.0d;
                vec.Y = 2.0d * (mouse.Y - viewport.Y) / viewport.W - 1.0d;
                // Depth 0 is the middle of the NDC depth range, not the near plane.
                vec.Z = 0.0d;
                vec.W = 1.0d;
                vec = Vector4d.Transform(vec, viewProjectionInv);

                if (vec.W != 0.0d)
                {
                    vec.X = vec.X / vec.W;
                    vec.Y = vec.Y / vec.W;
                    vec.Z = vec.Z / vec.W;
                }
            }
            return vec;
        }

        /// <summary>
        /// Gets the position onscreen of a 3D point.
        /// </summary>
        /// <param name="v3d">The vector, in 3D space, to be translated to a position to the screen</param>
        /// <returns>A point in window coordinates, or null if the point is outside of view</returns>
        public static PointF? GetWindowCoordinates(Vector3d v3d)
        {
            Vector3 v = new Vector3((float)v3d.X, (float)v3d.Y, (float)v3d.Z);
            return GetWindowCoordinates(v);
        }
        public static PointF? GetWindowCoordinates(Vector3 v)
        {
            double[] model_matrix = new double[16];
            double[] projection_matrix = new double[16];
            int[] viewport = new int[4];
            Vector3 win_pos = new Vector3(0, 0, 0);

            GL.GetDouble(GetPName.ModelviewMatrix, model_matrix);
            GL.GetDouble(GetPName.ProjectionMatrix, projection_matrix);
            GL.GetInteger(GetPName.Viewport, viewport);

            // Project returns 0 when the projection fails, and then there is no screen point.
            int res = Glu.Project(v, model_matrix, projection_matrix, viewport, out win_pos);
            if (res == 0)
            {
                return null;
            }
            // This else is an attempt to fix an ugly ghost artifact that shows up when a world object is behind the camera

            else if (win_pos.Z > 1)
            {
                return null;
            }
            // Flips Y from OpenGL's bottom-left origin to a top-left window origin using the
            // viewport height.
            return new PointF(win_pos.X, viewport[3] - win_pos.Y);
        }
        /// <summary>
        /// Gets a 2D window coordinates out of arbitrary 3D points
        /// </summary>
        /// <param name="p">A list of points in 3D space to be commuted to 2D screen coordinates</param>
        /// <returns>A list with the 2D screen coordinates, or null if any point is off screen </returns>
        public static List<Point> GetWindowCoordinates(List<Vector3d> p)
        {
            List<Point> res = new List<Point>();
            Vector3 win_pos;
            double[] model_matrix = new double[16];
            double[] projection_matrix = new double[16];
            int[] viewport = new int[4];

            GL.GetDouble(GetPName.ModelviewMatrix, model_matrix);
            GL.GetDouble(GetPName.ProjectionMatrix, projection_matrix);
            GL.GetInteger(GetPName.Viewport, viewport);
            // A single failed or behind-camera point discards the whole list, so callers get all
            // points or null.
            bool invalid = false;
            for (int i = 0; i < p.Count; i++)
            {
                Vector3 cur = new Vector3((float)p[i].X, (float)p[i].Y, (float)p[i].Z);
                int r = Glu.Project(cur, model_matrix, projection_matrix, viewport, out win_pos);
                // The same rule as the single-point overload: a failed projection or depth above 1
                // rejects the point.
                if (r == 0 || win_pos.Z > 1.0f)
                {
                    invalid = true;
                    break;
                }
                Point screenPoint = new Point((int)win_pos.X, viewport[3] - (int)win_pos.Y);
                res.Add(screenPoint);
            }

            if (invalid)
            {
                return null;
            }
            else
            {
                return res;
            }

        }

        public static List<Point> GetWindowCoordinatesEx(List<Vector3d> p)
        {
            // Only exactly two points are accepted; any other count returns null.
            if (p.Count != 2)
                return null;

            List<Point> res = new List<Point>();
            Vector3 win_pos1, win_pos2;
            double[] model_matrix = new double[16];
            double[] projection_matrix = new double[16];
            int[] viewport = new int[4];

            GL.GetDouble(GetPName.ModelviewMatrix, model_matrix);
            GL.GetDouble(GetPName.ProjectionMatrix, projection_matrix);
            GL.GetInteger(GetPName.Viewport, viewport);

            Vector3 cur = new Vector3((float)p[0].X, (float)p[0].Y, (float)p[0].Z);
            Vector3 cur2 = new Vector3((float)p[1].X, (float)p[1].Y, (float)p[1].Z);
            // Unlike GetWindowCoordinates, results are never rejected, so points behind the camera
            // still give coordinates.
            int r1 = Glu.Project(cur, model_matrix, projection_matrix, viewport, out win_pos1);
            int r2 = Glu.Project(cur2, model_matrix, projection_matrix, viewport, out win_pos2);
            Point startScreenPoint = new Point((int)win_pos1.X, viewport[3] - (int)win_pos1.Y);
            Point endScreenPoint = new Point((int)win_pos2.X, viewport[3] - (int)win_pos2.Y);
            res.Add(startScreenPoint);
            res.Add(endScreenPoint);
            return res;

        }
        #region Font Printing Utils

        /// <summary>
        /// Must be set through SetViewPort before any text is rendered, since QFont.Begin uses it.
        /// </summary>
        private static QuickFont.Viewport ViewPort { get; set; }

        // For font printing
        private static bool _textPrinterInitialized = false;
        private static QuickFont.QFont _textPrinter = null;
        private static System.Drawing.Font _textPrinterFont = null;
        // Prepare for custom font - if needed.
        private static System.Drawing.Text.PrivateFontCollection pfc = new System.Drawing.Text.PrivateFontCollection();

        public static void SetViewPort(int x, int y, int width, int height)
        {
            ViewPort = new QuickFont.Viewport(x, y, width, height);
        }

        /// <summary>
        /// Renders text, scaling it accordingly to the current viewport
        /// </summary>
        /// <param name="text">Text to render</param>
        /// <param name="v">The position to be used as reference to render the text</param>
        /// <param name="c">Color of the text for rendering</param>
        public static void RenderText(string text, Vector3d v, System.Drawing.Color c)
        {
            RenderText(text, v, c, null);
        }

        /// <summary>
        /// Renders text using a specified font, scaling it accordingly to the current viewport
        /// </summary>
        /// <param name="text">Text to render</param>
        /// <param name="v">The position to be used as reference to render the text</param>
        /// <param name="c">Color of the text for rendering</param>
        /// <param name="f">The desired System.Drawing.Font to be used for rendering</param>
        public static void RenderText(string text, Vector3d v, System.Drawing.Color c, System.Drawing.Font f)
        {
            PointF? V2 = GetWindowCoordinates(v);
            if (V2.HasValue)
            {
                RenderTextScreenXY(text, V2.Value, c, f);
            }
        }

        /// <summary>
        /// Renders text using the shared font
        /// </summary>
        /// <param name="text">Text to render</param>
        /// <param name="p">The point (screen coords) used for placing the text to be rendered</param>
        /// <param name="c">Color of the text for rendering</param>
        public static void RenderTextScreenXY(string text, PointF p, System.Drawing.Color c)
        {
            RenderTextScreenXY(text, p, c, null);
        }

        /// <summary>
        /// Renders text using a specified font, without scaling it.
        /// </summary>
        /// <param name="text">Text to render</param>
        /// <param name="p">The point (screen coords) used for placing the text to be rendered</param>
        /// <param name="c">Color of the text for rendering</param>
        /// <param name="f">The desired System.Drawing.Font to be used for rendering</param>
        public static void RenderTextScreenXY(string text, PointF p, System.Drawing.Color c, System.Drawing.Font f)
        {
            // The font is built on the first call, which needs a current GL context at that time.
            if (!_textPrinterInitialized)
            {
                InitTextPrinter();
            }


            // constructing a Viewport struct that informs QFont with rendering context info (window resolution)
            QuickFont.QFont.Begin(ViewPort);
            _textPrinter.Options.Colour = c;

            // Centering the text horizontally on the given point.
            _textPrinter.Print(text, QuickFont.QFontAlignment.Centre, new OpenTK.Vector2(p.X, p.Y));

            QuickFont.QFont.End();

            // WTF is this being enabled by QFont rendering? Guess I should take care of enabling and disabling states in a nicer way...
            OpenTK.Graphics.OpenGL.GL.Disable(OpenTK.Graphics.OpenGL.EnableCap.Blend);
            OpenTK.Graphics.OpenGL.GL.Disable(OpenTK.Graphics.OpenGL.EnableCap.Texture2D);

        }

        private static void InitTextPrinter()
        {
            string customFontDirPath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "telviren");

            // This font is always used; the f argument of the RenderText overloads is never read.
            _textPrinterFont = new System.Drawing.Font(System.Drawing.FontFamily.GenericSansSerif, 10, System.Drawing.FontStyle.Bold);
            QuickFont.QFontBuilderConfiguration cfg = new QuickFont.QFontBuilderConfiguration(true, false);
                cfg.ShadowConfig.Scale = 3.0f; // Use a smaller texture for the drop shadow (even faster rendering)
                cfg.ShadowConfig.blurRadius += 3; // Make the drop shadow transition smooth (slower rendering)
                                                  // We need these characters, some fonts fail to render it properly.
                cfg.charSet += "²";
                cfg.charSet += "³";
                cfg.charSet += "°";
                cfg.charSet += '↑';

            _textPrinter = new QuickFont.QFont(_textPrinterFont, cfg);
            _textPrinterInitialized = true;

        }
        #endregion
    }
}
