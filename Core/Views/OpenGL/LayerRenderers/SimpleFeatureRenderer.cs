/*
 * Sets up a fixed-function OpenGL scene, packs the selected features' geometries into two vertex
 * buffer objects (positions and colors), and draws them under a mouse-driven camera. Init must run
 * first with a current context, because it reads the GL version and enables state. LoadFeatures
 * centres all coordinates on their mean through FeatureProjectionModel, records one RenderData
 * range per style and part, and uploads the buffers. The mouse handlers change camera position,
 * target, heading and pitch, which OnRenderFrame turns into the modelview matrix before Render
 * binds the buffers and draws each range. Resize builds the projection from Width and Height,
 * which must be assigned beforehand.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Core.Layers.Interfaces;
using Core.Utils.Gis.Projections;
using Core.Utils.OpenGL;
using GeoAPI.Geometries;
using ObneNex.Interfaces;
using NetTopologySuite.Geometries;
using OpenTK;
using OpenTK.Graphics.OpenGL;

namespace Core.Views.OpenGL.LayerRenderers
{
    public class SimpleFeatureRenderer
    {

        public void Init()
        {
            string version = GL.GetString(StringName.Version);
            int majorVersion, minorVersion;

            // The major version is taken from the first character and the minor version from the
            // third; for "4.6.0" that gives 4 and 6.
            char major = version[0];
            majorVersion = int.Parse(major.ToString());

            char minor = version[2];

            minorVersion = int.Parse(minor.ToString());

            // Versions 1.0 to 1.3 throw here, so nothing after this runs on such a context.
            if (majorVersion == 1 && minorVersion < 4)
            {
                throw new Exception("Trixion necesita para funcionar OpenGL 1.4 o superior");
            }

            // With 1.4 the flag stays false. From 1.5 on, and for any major version above 1, it is
            // set. Being static, it is shared by every instance and is never reset to false here.
            if (majorVersion > 1 || majorVersion == 1 && minorVersion >= 5)
            {
                Available_VBO_IBO = true;
            }

            Available_GLSL = majorVersion >= 2;

            // Places the camera before any mouse input, so the first frame looks at the origin
            // from 10.5 units along Z.
            ResetCamera();

            // Lighting is enabled here, but OnRenderFrame disables it every frame before drawing,
            // and Render turns culling off.
            GL.Enable(EnableCap.DepthTest);
            GL.Enable(EnableCap.CullFace);
            GL.Enable(EnableCap.Lighting);
            GL.Enable(EnableCap.Light0);
            GL.Enable(EnableCap.ColorMaterial);
        }

        #region mouse-interaction

        /// <summary>
        /// Chosen in Mouse_ButtonDown by button and cleared to CAMERA_NONE on button up; Mouse_Move
        /// reads it to decide which camera values a drag changes.
        /// </summary>
        private enum ECameraMode
        {
            CAMERA_NONE,
            CAMERA_TRACK,
            CAMERA_DOLLY,
            CAMERA_ORBIT
        };

        /// <summary>
        /// The field of view is in degrees and converted in Resize. ZNEAR and ZFAR also bound the
        /// camera's Z, which is clamped to [1.1, 995].
        /// </summary>
        private static float CAMERA_FOVY = 45.0f;
        private static float CAMERA_ZFAR = 1000.0f;
        private static float CAMERA_ZNEAR = 0.1f;

        /// <summary>
        /// Multipliers per pixel of mouse movement: orbit yields degrees, while track and dolly
        /// yield scene units.
        /// </summary>
        private static float MOUSE_ORBIT_SPEED = 0.3f;
        private static float MOUSE_DOLLY_SPEED = 0.02f;
        private static float MOUSE_TRACK_SPEED = 0.005f;

        /// <summary>
        /// Drawing style we are using in the scene. Queried by main window.
        /// </summary>
        public enum DrawingStyle
        {
            FILL, BORDER
        }

        #endregion

        private ECameraMode camera_mode;

        private System.Drawing.Point mouse_previous = new System.Drawing.Point();
        private System.Drawing.Point mouse_current = new System.Drawing.Point();

        #region drawing-attributes

        /// <summary>
        /// Scratch deltas shared by Scroll and Mouse_Move; they hold no state between events.
        /// </summary>
        private float dx;
        private float dy;

        /// <summary>
        /// Index 0, 1 and 2 are X, Y and Z. Tracking moves camera and target together, and dolly
        /// and scroll move only the camera's Z.
        /// </summary>
        private readonly float[] g_cameraPos = new float[3];
        private readonly float[] g_targetPos = new float[3];

        /// <summary>
        /// Degrees, applied in OnRenderFrame as rotations about X (pitch) and Y (heading) after the
        /// look-at transform; pitch is kept within [-90, 90].
        /// </summary>
        private float g_heading;
        private float g_pitch;

        #endregion

        #region Private-Properties

        /// <summary>
        /// Replaced wholesale by each LoadFeatures call. Each entry's Offset and Length index into
        /// both GPU buffers.
        /// </summary>
        private List<RenderData> _renderData = new List<RenderData>();


        private OpenTK.Vector3[] _vertexBuffer;
        private OpenTK.Vector4[] _colorBuffer;
        /// <summary>
        /// The projected centroid. Render translates by it before drawing.
        /// </summary>
        private OpenTK.Vector3 _center;

        /// <summary>
        /// Buffer handles; 0 means none has been created yet. LoadFeatures creates new buffers
        /// before deleting the previous ones.
        /// </summary>
        private int _vbo; // For vertices
        private int _vboColor; // For color

        public int Width { get; set; }
        public int Height { get; set; }

        #endregion

        /// <summary>
        /// This is a plain mean of every coordinate in every array. With no coordinates cnt stays 0
        /// and each axis becomes NaN. A 2D coordinate has Z = NaN and counts as Z 0 in the mean.
        /// </summary>
        public NetTopologySuite.Geometries.Point Centroid(List<Coordinate[]> coorsList)
        {
            var cw = new NetTopologySuite.Geometries.Point(0d, 0d, 0d);
            int cnt = 0;
            foreach (var coors in coorsList)
            {
                foreach (var coord in coors)
                {
                    cw.X = cw.X + coord.X;
                    cw.Y = cw.Y + coord.Y;
                    cw.Z = cw.Z + (double.IsNaN(coord.Z) ? 0d : coord.Z);
                    cnt = cnt + 1;
                }
            }

            cw.X = cw.X / cnt;
            cw.Y = cw.Y / cnt;
            cw.Z = cw.Z / cnt;

            return cw;
        }

        public void LoadFeatures(IEnumerable<ISelectedFeature> feats, Dictionary<ILayer, Dictionary<string, object>> drOpt)
        {

            // The previous handles are saved because GenBuffers overwrites the fields, and the old
            // buffers are deleted only after their replacements are filled.
            var old_vbo = _vbo;
            var old_vbo_color = _vboColor;

            // Takes every feature's full coordinate array, all parts of multi-part geometries
            // included, so the centroid weights each vertex equally.
            List<Coordinate[]> cl = feats.Select(x => x.Feature.Geometry.Coordinates).ToList();
            var central = Centroid(cl);

            // The projection model is anchored at the centroid, and every vertex and the centre
            // itself are projected through this one model, so they share one frame.
            var fpm = new FeatureProjectionModel(new NetTopologySuite.Geometries.Point(central.X, central.Y, central.Z), FeatureProjectionModel.Layout.LONLAT);

            var verts = new List<OpenTK.Vector3>();
            var colors = new List<OpenTK.Vector4>();

            // Each feature, or each part of a MultiLineString, adds two RenderData entries, FILL then BORDER, over the same projected
            // coordinates, so every coordinate is stored twice. A closed triangle ring of 4 points
            // gives 8 vertices, in ranges 0-3 and 4-7.
            _renderData = new List<RenderData>(); //Elimina antiguos render data
            var _styles = new List<DrawingStyle>() { DrawingStyle.FILL, DrawingStyle.BORDER };

            foreach (var f in feats)
            {
                // A MultiLineString is split into its parts, so one with three parts yields six
                // RenderData entries. Every other geometry type is handled as a single piece.
                var parts = f.Feature.Geometry.OgcGeometryType == OgcGeometryType.MultiLineString
                    ? Enumerable.Range(0, f.Feature.Geometry.NumGeometries).Select(i => f.Feature.Geometry.GetGeometryN(i)).ToList()
                    : new List<IGeometry> { f.Feature.Geometry };
                foreach (var g in parts)
                foreach (var s in _styles)
                {
                    RenderData rd = new RenderData();

                    // OffsetColor always equals Offset, because verts and colors each grow by one
                    // entry per coordinate.
                    rd.OffsetColor = colors.Count;
                    rd.Offset = verts.Count;
                    rd.Style = s;

                    // Colour and point size depend on the feature's layer and the style, so FILL
                    // and BORDER entries of the same part can differ.
                    var col = GetColor(f.ContainingLayer, drOpt, s);
                    rd.Mode = GetMode(s, g);
                    rd.PointSize = GetPointSize(f.ContainingLayer, drOpt, s);

                    // A missing Z is replaced by 0 before projection, so 2D input lands on the Z =
                    // 0 plane.
                    var coors = fpm.Project(g.Coordinates.Select(c => double.IsNaN(c.Z) ? new CoordinateZ(c.X, c.Y, 0d) : c));
                    foreach (var coord in coors)
                        verts.Add(new OpenTK.Vector3((float)(coord).X, (float)(coord).Y, (float)(coord).Z));

                    foreach (var coord in coors)
                        colors.Add(col);

                    // Length is the number of vertices just added. The check on the next line
                    // throws if it differs from the projected count.
                    rd.Length = verts.Count - rd.Offset;
                    if (rd.Length != coors.Count) throw new Exception("foutje");

                    _renderData.Add(rd);
                }
            }

            {
                // The centroid is projected through the same model as the vertices, giving the
                // translation Render applies.
                var point = fpm.Project((new List<Coordinate> { central.Coordinate })).FirstOrDefault();
                _center = new OpenTK.Vector3((float)point.X, (float)point.Y, (float)point.Z);


                _vertexBuffer = verts.ToArray();
                _colorBuffer = colors.ToArray();

                // Creacion de los buffer objects
                //=====================================================================
            GL.GenBuffers(1, out _vboColor);
            GL.BindBuffer(BufferTarget.ArrayBuffer, _vboColor);
            GL.BufferData(BufferTarget.ArrayBuffer, (IntPtr)(_colorBuffer.Length * Vector4.SizeInBytes),
                          _colorBuffer, BufferUsageHint.StaticDraw);

            // On the first call both old handles are 0, and nothing is deleted.
            if (old_vbo_color != 0) GL.DeleteBuffers(1, ref old_vbo_color);

            GL.GenBuffers(1, out _vbo);
            GL.BindBuffer(BufferTarget.ArrayBuffer, _vbo);
            GL.BufferData(BufferTarget.ArrayBuffer, (IntPtr)(_vertexBuffer.Length * Vector3.SizeInBytes),
                          _vertexBuffer, BufferUsageHint.StaticDraw);

            if (old_vbo != 0) GL.DeleteBuffers(1, ref old_vbo);
            }
        }

        /// <summary>
        /// Unlisted geometry types, such as MultiPolygon or MultiPoint, fall through to Points.
        /// A MultiLineString reaches here part by part from LoadFeatures, each part a LineString.
        /// </summary>
        private BeginMode GetMode(DrawingStyle style, IGeometry iGeometry)
        {
            // A FILL Polygon is drawn as a filled polygon and a BORDER Polygon as a closed line
            // loop; the other listed types map the same way for both styles.
            if (style == DrawingStyle.FILL)
            {
                switch (iGeometry.OgcGeometryType)
                {
                    case OgcGeometryType.Polygon:
                        return BeginMode.Polygon;
                    case OgcGeometryType.LineString:
                        return BeginMode.LineStrip;
                    case OgcGeometryType.MultiLineString:
                        return BeginMode.Lines;
                    case OgcGeometryType.Point:
                        return BeginMode.Points;
                }
            }

            if (style == DrawingStyle.BORDER)
            {
                switch (iGeometry.OgcGeometryType)
                {
                    case OgcGeometryType.Polygon:
                        return BeginMode.LineLoop;
                    case OgcGeometryType.LineString:
                        return BeginMode.LineStrip;
                    case OgcGeometryType.MultiLineString:
                        return BeginMode.Lines;
                    case OgcGeometryType.Point:
                        return BeginMode.Points;
                }
            }

            return BeginMode.Points;
        }

        /// <summary>
        /// With no options for the layer, FILL yields (0, 1, 0, 0.2) and BORDER yields (1, 1, 0,
        /// 1).
        /// </summary>
        private OpenTK.Vector4 GetColor(ILayer iLayer, Dictionary<ILayer, Dictionary<string, object>> options, DrawingStyle style)
        {
            //Color defecto
            var _color = new OpenTK.Vector4(0f, 1.0f, 0f, 0.2f);
            if (style == DrawingStyle.BORDER)
            {
                _color.X = 1f; //Rojo por defecto
                _color.W = 1f;
            };

            object _fillColorObj = null;
            object _transparencyObj = null;

            // FILL reads "fill-color" and "transparency-percentage", while BORDER reads only
            // "layer-color", so a border keeps alpha 1.
            if (options.ContainsKey(iLayer))
            {
                var _drawingParams = options[iLayer];
                switch (style)
                {
                    case DrawingStyle.FILL:
                        _drawingParams.TryGetValue("fill-color", out _fillColorObj);
                        _drawingParams.TryGetValue("transparency-percentage", out _transparencyObj);
                        break;
                    case DrawingStyle.BORDER:
                        _drawingParams.TryGetValue("layer-color", out _fillColorObj);
                        break;
                }
            }

            //Establecer el color
            if (_fillColorObj is Color)
            {
                var c = (Color)_fillColorObj;
                _color.X = (float)(((double)c.R) / 255.0);
                _color.Y = (float)(((double)c.G) / 255.0);
                _color.Z = (float)(((double)c.B) / 255.0);
            }

            //Establecer transparencias
            if (_transparencyObj is double)
            {
                var transparencyObj = (double)_transparencyObj;
                _color.W = (float)(transparencyObj);
            }

            return _color;
        }

        /// <summary>
        /// Both styles read the same "point-size" key. The value is parsed from its string form, so
        /// an int 6 or the string "6" both give 6. A missing, null or unparsable value gives 4.
        /// </summary>
        public int GetPointSize(ILayer iLayer, Dictionary<ILayer, Dictionary<string, object>> options, DrawingStyle style)
        {
            if (options.ContainsKey(iLayer))
            {
                var _drawingParams = options[iLayer];
                object _pointSize = null;

                switch (style)
                {
                    case DrawingStyle.FILL:
                        _drawingParams.TryGetValue("point-size", out _pointSize);
                        break;
                    case DrawingStyle.BORDER:
                        _drawingParams.TryGetValue("point-size", out _pointSize);
                        break;
                }

                int asInt;
                if (_pointSize != null && int.TryParse(_pointSize.ToString(), out asInt))
                {
                    return asInt;
                }
                
            }
            
            return 4; //defecto
        }


        #region DIBUJADO

        /// <summary>
        /// Expects the modelview matrix prepared by OnRenderFrame and adds a translation by _center
        /// on top of it. Alpha blending lets the 0.2 default fill show the border beneath.
        /// </summary>
        public void Render()
        {
            GL.Translate(_center);
                       
            GL.Enable(EnableCap.DepthTest);
            GL.Disable(EnableCap.CullFace);

            GL.CullFace(CullFaceMode.FrontAndBack);
            GL.Enable(EnableCap.Blend);
            GL.BlendFunc(BlendingFactorSrc.SrcAlpha, BlendingFactorDest.OneMinusSrcAlpha);

            // Dos lados iluminados
            GL.LightModel(LightModelParameter.LightModelTwoSide, 1);

            GL.PolygonMode(MaterialFace.FrontAndBack, PolygonMode.Fill);

            #region Dibujado con vertex, color buffer

            // These client states are enabled on every call and not disabled here, so they stay on
            // for any later drawing in the context.
            GL.EnableClientState(ArrayCap.VertexArray);
            GL.EnableClientState(ArrayCap.ColorArray);

            //Arrays de colores
                GL.BindBuffer(BufferTarget.ArrayBuffer, _vboColor);
                GL.ColorPointer(4, ColorPointerType.Float, 0, IntPtr.Zero);

                //Arrays de vertices
                GL.BindBuffer(BufferTarget.ArrayBuffer, _vbo);
                GL.VertexPointer(3, VertexPointerType.Float, 0, IntPtr.Zero);

            // Entries are drawn in list order, so each feature's FILL range is drawn before its
            // BORDER range. FILL uses line width 4 and BORDER uses 5.
            foreach (var rd in _renderData)
            {
                switch (rd.Style)
                {
                    case DrawingStyle.FILL:
                        GL.PointSize(rd.PointSize);
                        GL.LineWidth(4);
                        break;
                    case DrawingStyle.BORDER:
                        GL.PointSize(rd.PointSize);
                        GL.LineWidth(5);
                        break;
                }
                GL.DrawArrays(rd.Mode, rd.Offset, rd.Length);
            }

            #endregion

        }

        #endregion

        #region Interacción

        /// <summary>
        /// A wheel delta of 120 moves the camera 1.2 units toward the target. Z is then clamped to
        /// [1.1, 995], the same bounds dolly uses.
        /// </summary>
        public void Scroll(MouseEventArgs e)
        {
            dy = e.Delta * 0.01f;
            g_cameraPos[2] -= dy;

            if (g_cameraPos[2] < CAMERA_ZNEAR + 1.0f) { g_cameraPos[2] = CAMERA_ZNEAR + 1.0f; }
            if (g_cameraPos[2] > CAMERA_ZFAR - 5.0f) { g_cameraPos[2] = CAMERA_ZFAR - 5.0f; }
        }

        /// <summary>
        /// Dragging 100 pixels while tracking shifts camera and target by 0.5 units. Orbiting 10
        /// pixels turns heading or pitch by 3 degrees. Screen Y is added to world Y when tracking.
        /// </summary>
        public void Mouse_Move(object sender, MouseEventArgs e)
        {
            mouse_current.X = e.X;
            mouse_current.Y = e.Y;

            switch (camera_mode)
            {
                case ECameraMode.CAMERA_TRACK:
                    dx = mouse_current.X - mouse_previous.X;
                    dx *= MOUSE_TRACK_SPEED;
                    dy = mouse_current.Y - mouse_previous.Y;
                    dy *= MOUSE_TRACK_SPEED;

                    g_cameraPos[0] -= dx; g_cameraPos[1] += dy;
                    g_targetPos[0] -= dx; g_targetPos[1] += dy;
                    break;
                case ECameraMode.CAMERA_DOLLY:
                    dy = mouse_current.Y - mouse_previous.Y;
                    dy *= MOUSE_DOLLY_SPEED;
                    g_cameraPos[2] -= dy;
                    if (g_cameraPos[2] < CAMERA_ZNEAR + 1.0f) { g_cameraPos[2] = CAMERA_ZNEAR + 1.0f; }
                    if (g_cameraPos[2] > CAMERA_ZFAR - 5.0f) { g_cameraPos[2] = CAMERA_ZFAR - 5.0f; }
                    break;
                case ECameraMode.CAMERA_ORBIT:
                    dx = mouse_current.X - mouse_previous.X;
                    dx *= MOUSE_ORBIT_SPEED;
                    dy = mouse_current.Y - mouse_previous.Y;
                    dy *= MOUSE_ORBIT_SPEED;
                    g_heading += dx;
                    g_pitch += dy;
                    if (g_pitch > 90.0f) { g_pitch = 90.0f; }
                    if (g_pitch < -90.0f) { g_pitch = -90.0f; }
                    break;
            }

            // The previous position is updated on every move, even with no button held, so each
            // delta covers one event only.
            mouse_previous.X = mouse_current.X;
            mouse_previous.Y = mouse_current.Y;
        }

        public void Mouse_ButtonUp(object sender, MouseEventArgs e)
        {
            camera_mode = ECameraMode.CAMERA_NONE;
        }

        /// <summary>
        /// Right tracks, middle dollies and left orbits. Any other button leaves the mode unchanged
        /// but still resets the starting point.
        /// </summary>
        public void Mouse_ButtonDown(object sender, MouseEventArgs e)
        {
            switch (e.Button)
            {
                case MouseButtons.Right:
                    camera_mode = ECameraMode.CAMERA_TRACK;
                    break;
                case MouseButtons.Middle:
                    camera_mode = ECameraMode.CAMERA_DOLLY;
                    break;
                case MouseButtons.Left:
                    camera_mode = ECameraMode.CAMERA_ORBIT;
                    break;
            }
            mouse_previous.X = e.X;
            mouse_previous.Y = e.Y;
        }

        //TECLADO
        public void Keyboard_KeyDown(object sender, OpenTK.Input.KeyboardKeyEventArgs e)
        {
            var key = e.Key;
        }
        #endregion

        #region gluPerspective(..)

        /// <summary>
        /// Builds a frustum from a vertical field of view in degrees. For fovy 45 and zNear 0.1, fH
        /// = tan(22.5°) × 0.1 ≈ 0.0414, and aspect 2 gives left ≈ -0.0828 and right ≈ 0.0828.
        /// </summary>
        internal void gluPerspective(double fovy, double aspect, double zNear, double zFar)
        {
            double left, right, bottom, top;
            double fH = System.Math.Tan(fovy * System.Math.PI / 360.0) * zNear;
            top = fH;
            bottom = -fH;
            left = bottom * aspect;
            right = fH * aspect;

            GL.Frustum(left, right, bottom, top, zNear, zFar);
        }

        #endregion

        /// <summary>
        /// Builds an orthonormal view basis, with up recomputed as right × forward, and stores it
        /// column-major. It multiplies that onto the current matrix and then translates by the
        /// negated eye. It reuses the forward, up and right fields as scratch storage.
        /// </summary>
        private void gluLookAt(float eyex, float eyey, float eyez,
           float centerx, float centery, float centerz,
           float upx, float upy, float upz)
        {
            float[] m = new float[16];

            forward.X = centerx - eyex;
            forward.Y = centery - eyey;
            forward.Z = centerz - eyez;

            up.X = upx;
            up.Y = upy;
            up.Z = upz;

            forward.Normalize();
            Vector3.Cross(ref forward, ref up, out right); //Fordward x Up
            right.Normalize();
            Vector3.Cross(ref right, ref forward, out up); //Right x Fordward

            m[0] = right.X;
            m[1] = up.X;
            m[2] = -forward.X;
            m[3] = 0.0f;
            m[4] = right.Y;
            m[5] = up.Y;
            m[6] = -forward.Y;
            m[7] = 0.0f;
            m[8] = right.Z;
            m[9] = up.Z;
            m[10] = -forward.Z;
            m[11] = 0.0f;
            m[12] = 0.0f;
            m[13] = 0.0f;
            m[14] = 0.0f;
            m[15] = 1.0f;

            GL.MultMatrix(m);
            GL.Translate(-eyex, -eyey, -eyez);
        }

        private Matrix4d _projection = Matrix4d.Identity;
        /// <summary>
        /// Negates Y when combined with the perspective matrix in Resize.
        /// </summary>
        private Matrix4d _mirror = new Matrix4d(1, 0, 0, 0,
                                             0, -1, 0, 0,
                                             0, 0, 1, 0,
                                             0, 0, 0, 1);

        #region This event is called when the OpenGL context changes.
        /// <summary>
        /// A zero width or height leaves viewport and projection untouched. CAMERA_FOVY is
        /// converted to radians with the factor π/180. The matrix mode is left on Projection, and
        /// OnRenderFrame switches it back.
        /// </summary>
        public void Resize(EventArgs e)
        {
            if (Width != 0 && Height != 0)
            {
                GL.Viewport(0, 0, Width, Height);

                double aspect_ratio = Width / (double)Height;

                GL.MatrixMode(MatrixMode.Projection);
                GL.LoadIdentity();
                _projection = Matrix4d.CreatePerspectiveFieldOfView(CAMERA_FOVY * 0.0174532925, aspect_ratio, CAMERA_ZNEAR, CAMERA_ZFAR);

                // The mirror is combined with the perspective matrix, flipping the scene
                // vertically on screen.
                _projection = Matrix4d.Mult(_mirror, _projection);
                GL.LoadMatrix(ref _projection);
            }

        }

        #endregion

        #region This event is called whenever your window needs redrawing.

        private OpenTK.Vector3 forward = new Vector3();
        private OpenTK.Vector3 up = new Vector3();
        private OpenTK.Vector3 right = new Vector3();

        /// <summary>
        /// Set by Init and shared across instances.
        /// </summary>
        public static bool Available_VBO_IBO = false;
        public static bool Available_GLSL = false;



        /// <summary>
        /// Clear runs before ClearColor, so the colour set here takes effect from the next frame's
        /// clear.
        /// </summary>
        public void OnRenderFrame(FrameEventArgs e)
        {
            //---------------------------- INICIO DEL FRAME ----------------------


            GL.Clear(ClearBufferMask.ColorBufferBit | ClearBufferMask.DepthBufferBit);
            GL.ClearColor(0.3f, 0.5f, 0.9f, 0.0f);


            GL.MatrixMode(MatrixMode.Modelview);
            GL.LoadIdentity();
            // Rebuilds the modelview from scratch each frame using the camera and target arrays
            // with +Y up. The rotations that follow spin the scene about its origin, after the
            // look-at transform.
            gluLookAt(
                      g_cameraPos[0], g_cameraPos[1], g_cameraPos[2],
                      g_targetPos[0], g_targetPos[1], g_targetPos[2],
                      0, 1, 0);


            GL.Rotate(g_pitch, 1, 0, 0);
            GL.Rotate(g_heading, 0, 1, 0);

            // With lighting off, the per-vertex colours from the colour buffer are shown directly.
            GL.Disable(EnableCap.Lighting);

            Render();

        }

        #endregion

        #region events

        protected void OnDisposed(EventArgs e)
        {

        }
        #endregion

        private void ResetCamera()
        {
            g_targetPos[0] = 0; g_targetPos[1] = 0; g_targetPos[2] = 0;

            g_cameraPos[0] = g_targetPos[0];
            g_cameraPos[1] = g_targetPos[1];
            // Puts the camera 10.5 units (10 + 0.1 + 0.4) in front of the target along +Z.
            g_cameraPos[2] = g_targetPos[2] + 10.0f + CAMERA_ZNEAR + 0.4f;

            g_pitch = 0;
            g_heading = 0;
        }

        internal void Selected(int currentSelected)
        {
        }
    }





    /// <summary>
    /// Describes one draw call: Offset and Length select vertices shared by the position and colour
    /// buffers, and Mode and PointSize set how they are drawn. PointSize is 4 unless GetPointSize
    /// supplies another value.
    /// </summary>
    public class RenderData
    {
        public int Offset;
        public int Length;
        public int OffsetColor;
        public BeginMode Mode;
        public SimpleFeatureRenderer.DrawingStyle Style;
        public int PointSize = 4;

    }
}
