/*
 * Draws an orientation reference around the viewer: a faint ground grid one camera height below
 * the origin, vertical unit-circle meridians every 10°, and horizontal circles for the horizon and
 * the lower hemisphere down to -80°, plus distance and yaw labels. Circle and grid vertices are
 * built once in the constructor and compiled into display lists on the first visible Render. Each
 * circle set is drawn twice: once through the pose matrix set by CorrectYawPitchRoll(Quaterniond)
 * in grey, and once without it in colour, so the two sets separate whenever the pose is not
 * identity. CameraHeight is read live from the position provider for the grid offset and the label
 * distances.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Core.Layers.Interfaces;
using Core.Layers.Types;
using Core.Utils.Gis;
using Core.Utils.OpenGL;
using Core.Utils.Types;
using Core.Views.Interfaces;
using ObneNex.Interfaces;
using NetTopologySuite.Features;
using OpenTK;
using OpenTK.Graphics;
using OpenTK.Graphics.OpenGL;

namespace Core.Views.OpenGL.LayerRenderers
{
    public class AxisLayerRenderer : IGLLayerRenderer, ICanCorrectForYawPitchRoll
    {
        /// <summary>
        /// Used as the degree step between circle vertices in the constructor, giving 45 vertices
        /// per circle (0, 8, ... 352); Render declares a local constant of the same name and value
        /// for its latitude loop.
        /// </summary>
        private const int _verticalSegments = 8;

        /// <summary>
        /// Unit circle in the YZ plane (x = 0), compiled into the list held in
        /// _horizontalCircleDisplayListId and turned about Y in Render to draw the meridians.
        /// </summary>
        private List<Vector3> _zyCircle = new List<Vector3>();
        /// <summary>
        /// Unit circle in the XZ plane (y = 0), compiled into _verticalCircleDisplayListId and
        /// scaled and lifted per latitude in Render.
        /// </summary>
        private List<Vector3> _xzCircle = new List<Vector3>();
        /// <summary>
        /// Start and end vertex pairs on the y = 0 plane: _hSquare holds 33 lines along Z at x =
        /// -16..16, _vSquare 33 lines along X at z = -16..16.
        /// </summary>
        private List<Vector3> _hSquare = new List<Vector3>();
        private List<Vector3> _vSquare = new List<Vector3>();

        /// <summary>
        /// Zero means the lists are not compiled yet; Render checks only this id before calling
        /// InitDisplayLists, which fills all four.
        /// </summary>
        private int _horizontalCircleDisplayListId;
        private int _verticalCircleDisplayListId;
        private int _verticalSquareDisplayListId;
        private int _horizontalSquareDisplayListId;

        private bool _renderLabels = true;
        private Font _yawLabelFont = new Font("Arial", 14, FontStyle.Bold);

        /// <summary>
        /// Alternating bits give evenly spaced dashes; the stipple factor repeats each bit for that
        /// many pixels, so meridians use factor 5 and latitude circles use 3.
        /// </summary>
        private const short _stipplePattern = (short)0x5555;
        private const int _stippleFactor = 5;

        /// <summary>
        /// Pose rotation applied to the grey circle sets; stays identity until
        /// CorrectYawPitchRoll(Quaterniond) is called.
        /// </summary>
        private Matrix4d rotate = Matrix4d.Identity;

        /// <summary>
        /// The 0° meridian and the horizon circle are drawn thickest, the 90° meridian and the grid
        /// medium, and all other circles thin and stippled.
        /// </summary>
        private const float _zeroLineWidths = 3.0f;
        private const float _perpendicularWidths = 1.5f;
        private const float _normalLineWidths = 0.75f;

        private readonly IPositionProvider _positionProvider;

        public void UpdateRenderParameters()
        {
            
        }

        /// <summary>
        /// Draws the grid, meridians, latitude circles and labels in that order; every push is
        /// paired with a pop, so the matrix stack is left as it was found.
        /// </summary>
        public void Render()
        {
            if (!Visible)
                return;

            // Deferred to the first visible frame so the lists are compiled while GL calls are
            // being made.
            if (_horizontalCircleDisplayListId == 0)
                InitDisplayLists();

            // Unbinds any texture so the lines draw in flat colour.
            GL.BindTexture(TextureTarget.Texture2D, 0);
            GL.PushMatrix();
            GL.Disable(EnableCap.LineStipple);
            GL.LineWidth(_perpendicularWidths);

            // Places the grid plane one camera height below the origin, e.g. 10 units down for
            // CameraHeight 10; the grid's own display lists set its colour.
            GL.Translate(0, -CameraHeight, 0);
            
            GL.CallList(_verticalSquareDisplayListId);
            GL.CallList(_horizontalSquareDisplayListId);

            GL.PopMatrix();

            GL.PushMatrix();

            // 18 steps of 10° cover every meridian because each YZ circle already spans both sides
            // of the Y axis; i = 9 is the 90° meridian.
            for (int i = 0; i < 18; i++)
            {
                GL.PushMatrix();
                // The pose matrix is applied before the yaw step, so this grey copy turns with the
                // camera pose while the green copy below stays fixed.
                GL.MultMatrix(ref rotate);
                GL.Rotate(i*10, 0, 1, 0);

                if (i == 0)
                {
                    GL.Disable(EnableCap.LineStipple);
                    GL.LineWidth(_zeroLineWidths);
                }
                else if (i == 9)
                {
                    GL.Disable(EnableCap.LineStipple);
                    GL.LineWidth(_perpendicularWidths);
                }
                else
                {
                    GL.LineWidth(_normalLineWidths);
                    GL.Enable(EnableCap.LineStipple);
                    GL.LineStipple(_stippleFactor, _stipplePattern);
                }

                // Circle display lists carry no colour of their own, so the colour set here is the
                // one drawn.
                GL.Color4(0.8f, 0.8f, 0.8f, 0.8f);
                GL.CallList(_horizontalCircleDisplayListId);
                GL.PopMatrix();

                GL.PushMatrix();
                GL.Rotate(i * 10, 0, 1, 0);

                if (i == 0)
                {
                    GL.Disable(EnableCap.LineStipple);
                    GL.LineWidth(_zeroLineWidths);
                }
                else if (i == 9)
                {
                    GL.Disable(EnableCap.LineStipple);
                    GL.LineWidth(_perpendicularWidths);
                }
                else
                {
                    GL.LineWidth(_normalLineWidths);
                    GL.Enable(EnableCap.LineStipple);
                    GL.LineStipple(_stippleFactor, _stipplePattern);
                }

                GL.Color4(0.0f, 0.8f, 0.0f, 0.8f);
                GL.CallList(_horizontalCircleDisplayListId);
                GL.PopMatrix();
            }

            GL.PopMatrix();

            // Stops the stipple left on by the last meridian from carrying into the latitude
            // section.
            GL.Disable(EnableCap.LineStipple);

            const int _verticalSegments = 8;

            // j runs -8..0, i.e. latitudes -80° to 0° in 10° steps, so only the horizon and the
            // lower half are drawn.
            for (int j = -_verticalSegments; j <= 0; j++)
            {
                // A latitude circle on the unit sphere has radius cos and height sin of its angle:
                // for j = -3 the angle is -30°, scale 0.866 and translate -0.5.
                double angle = Math.PI * j * 10 / 180.0;
                double scale = Math.Cos(angle);
                double translate = Math.Sin(angle);

                GL.PushMatrix();
                GL.MultMatrix(ref rotate);

                GL.Translate(0, translate, 0);

                // In call order the scale comes after the translate, so the circle is scaled first
                // and then lifted, keeping its height at sin(angle); the circle's y is 0, so
                // scaling Y changes nothing.
                GL.Scale(scale, scale, scale);

                // The horizon (j = 0) is solid and thick; lower circles use a finer stipple factor
                // of 3 than the meridians.
                if (j == 0)
                {
                    GL.Disable(EnableCap.LineStipple);
                    GL.LineWidth(_zeroLineWidths);
                }
                else
                {
                    GL.LineWidth(_normalLineWidths);
                    GL.Enable(EnableCap.LineStipple);
                    GL.LineStipple(3, _stipplePattern);
                }

                GL.Color4(0.8f, 0.8f, 0.8f, 0.8f);
                GL.CallList(_verticalCircleDisplayListId);
                GL.PopMatrix();

                GL.PushMatrix();

                GL.Translate(0, translate, 0);

                GL.Scale(scale, scale, scale);

                if (j == 0)
                {
                    GL.Disable(EnableCap.LineStipple);
                    GL.LineWidth(_zeroLineWidths);
                }
                else
                {
                    GL.LineWidth(_normalLineWidths);
                    GL.Enable(EnableCap.LineStipple);
                    GL.LineStipple(3, _stipplePattern);
                }

                GL.Color4(0.8f, 0.2f, 0.0f, 0.8f);
                GL.CallList(_verticalCircleDisplayListId);
                GL.PopMatrix();
            }

            // Called after every matrix is popped, so labels use the unrotated coordinates.
            RenderLabels();
        }

        public void UpdateLayerParameters()
        {

        }

        /// <summary>
        /// Read from the position provider on each access, so the grid offset and labels follow the
        /// current position every frame.
        /// </summary>
        public double CameraHeight
        {
            get { return _positionProvider.CurrentPosition.CameraHeight; }
        }

        public double CurrentLat
        {
            get { return _positionProvider.CurrentPosition.CurrentLat; }
        }

        public double CurrentLon
        {
            get { return _positionProvider.CurrentPosition.CurrentLon; }
        }

        public double CurrentAlt
        {
            get { return _positionProvider.CurrentPosition.CurrentAlt; }
        }

        public double CurrentHeading
        {
            get { return _positionProvider.CurrentPosition.CurrentHeading; }
        }

        public double MaxVisibleDistance { get; set; }
        public void Dispose()
        {
        }

        public ILayer Layer { get; set; }
        public bool Visible { get; set; }
        public bool Interactive { get; set; }
        public event FeatureClickedDelegate FeatureClicked;
        public event FeatureDoubleClickedDelegate FeatureDoubleClicked;
        public Dictionary<string, object> Options { get; set; }

        /// <summary>
        /// Overwrites any value already stored under the same key.
        /// </summary>
        public virtual void SetOption(string option, object value)
        {
            Options[option] = value;
        }

        /// <summary>
        /// Removing a key that is not present does nothing.
        /// </summary>
        public virtual void ClearOption(string option)
        {
            Options.Remove(option);
        }

        /// <summary>
        /// Builds vertex lists only, with no GL calls; the renderer starts hidden, so Render draws
        /// nothing until Visible is set.
        /// </summary>
        public AxisLayerRenderer(GLFeatureLayerRendererParameters parameters)
        {
            _positionProvider = parameters.PositionProvider;
            Visible = false;
            Options = new Dictionary<string, object>();


            for (int i = 0; i < 360; i += _verticalSegments)
            {
                _zyCircle.Add(new Vector3(0, (float)Math.Sin((i) * (Math.PI / 180f)), (float)Math.Cos(i * (Math.PI / 180f))));
                _xzCircle.Add(new Vector3((float)Math.Sin((i) * (Math.PI / 180f)), 0, (float)Math.Cos(i * (Math.PI / 180f))));
            }

            // 33 values of i give a 32 by 32 unit grid, each line stored as a start and end vertex
            // for Lines mode.
            for (int i = -16; i <= 16; i++)
            {
                _vSquare.Add(new Vector3(-16, 0, i));
                _vSquare.Add(new Vector3(16, 0, i));

                _hSquare.Add(new Vector3(i, 0, -16));
                _hSquare.Add(new Vector3(i, 0, 16));
            }
        }

        /// <summary>
        /// Compiles four display lists from the constructor's vertex lists: the two circles as
        /// closed line loops and the two grid halves as line pairs.
        /// </summary>
        private void InitDisplayLists()
        {
            _horizontalCircleDisplayListId = GL.GenLists(1);
            GL.NewList(_horizontalCircleDisplayListId, ListMode.Compile);
            GL.Begin(BeginMode.LineLoop);

            foreach (var v in _zyCircle)
            {
                GL.Vertex3(v);
            }

            GL.End();
            GL.EndList();

            _verticalCircleDisplayListId = GL.GenLists(1);
            GL.NewList(_verticalCircleDisplayListId, ListMode.Compile);

            GL.Begin(BeginMode.LineLoop);
            foreach (var v in _xzCircle)
            {
                GL.Vertex3(v);
            }
            GL.End();
            GL.EndList();

            _verticalSquareDisplayListId = GL.GenLists(1);
            GL.NewList(_verticalSquareDisplayListId, ListMode.Compile);
            GL.Begin(BeginMode.Lines);

            // The colour is recorded into the list, so the grid draws white at 0.2 alpha whatever
            // colour was set before CallList.
            GL.Color4(1.0f, 1.0f, 1.0f, 0.2f);

            foreach (var v in _vSquare)
            {
                GL.Vertex3(v);
            }

            GL.End();
            GL.EndList();

            _horizontalSquareDisplayListId = GL.GenLists(1);
            GL.NewList(_horizontalSquareDisplayListId, ListMode.Compile);
            GL.Begin(BeginMode.Lines);

            GL.Color4(1.0f, 1.0f, 1.0f, 0.2f);

            foreach (var v in _hSquare)
            {
                GL.Vertex3(v);
            }

            GL.End();
            GL.EndList();
        }

        /// <summary>
        /// Writes ground-distance labels at four points on each lower latitude circle, then four
        /// yaw labels on the horizon.
        /// </summary>
        private void RenderLabels()
        {
            if (!_renderLabels) return;
            for (int i = -8; i <= -1; i++)
            {
                double angle = i * 10.0 * Math.PI / 180.0;
                // Horizontal distance at which a ray at this depression meets ground one camera
                // height below; tan(90° - angle) is cot(angle), so angle -30° with CameraHeight 10
                // gives "17.32m".
                double lenght = Math.Abs(Math.Tan(Math.PI / 2.0 - angle) * CameraHeight);

                // Front, back and both sides of the latitude circle at this angle, the same
                // coordinates as the vertices of the circles drawn without the pose matrix.
                var pos = new Vector3d(0, Math.Sin(angle), Math.Cos(angle));
                OpenGLUtils.RenderText(lenght.ToString("F2") + "m",pos,Color.White);

                pos = new Vector3d(0, Math.Sin(angle), -Math.Cos(angle));
                OpenGLUtils.RenderText(lenght.ToString("F2") + "m", pos, Color.White);

                pos = new Vector3d(Math.Cos(angle), Math.Sin(angle), 0);
                OpenGLUtils.RenderText(lenght.ToString("F2") + "m", pos, Color.White);

                pos = new Vector3d(-Math.Cos(angle), Math.Sin(angle), 0);
                OpenGLUtils.RenderText(lenght.ToString("F2") + "m", pos, Color.White);
            }

            // Yaw labels sit on the horizon circle: +Z is 0, -X is 90, -Z is 180 and +X is 270.
            var yawLabelPosition = new Vector3d(1, 0, 0);

            OpenGLUtils.RenderText("← 270 →", yawLabelPosition, Color.LightBlue,_yawLabelFont);

            yawLabelPosition = new Vector3d(0, 0, 1);

            OpenGLUtils.RenderText("← 0 →", yawLabelPosition, Color.LightBlue, _yawLabelFont);

            yawLabelPosition = new Vector3d(0, 0, -1);

            OpenGLUtils.RenderText("← 180 →", yawLabelPosition, Color.LightBlue, _yawLabelFont);

            yawLabelPosition = new Vector3d(-1, 0, 0);

            OpenGLUtils.RenderText("← 90 →", yawLabelPosition, Color.LightBlue, _yawLabelFont);
        }

        public void CorrectYawPitchRoll(double yaw, double pitch, double roll)
        {
        }

        /// <summary>
        /// Stores the pose as a rotation matrix that Render applies to the grey circle sets from
        /// the next frame on.
        /// </summary>
        public void CorrectYawPitchRoll(Quaterniond pose)
        {
            var cameraPose = new Quaterniond(
                (pose.X),
                (pose.Y),
                (pose.Z),
                (pose.W));

            // Normalizing keeps the matrix a pure rotation; a non-unit quaternion would also scale
            // the circles.
            cameraPose.Normalize();
            rotate = Matrix4d.Rotate(cameraPose);
        }
    }
}
