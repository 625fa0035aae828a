/*
 * Converts each camera's quad mesh from positions on a sphere into a flat equirectangular map,
 * with X as yaw in degrees over -180..180 and Y as pitch over -90..90, and draws each camera's
 * stream through its mask onto that map. Meshes given to SetMesh or UpdateMesh are first rotated
 * by the global roll, pitch and yaw. A quad that surrounds the vertical axis is split into four
 * triangles meeting at the pole. Any other quad is converted vertex by vertex, then shifted so
 * that no edge spans more than half the map. Render draws cameras in the configured drawing order,
 * each three times at -360, 0 and +360 degrees, so parts pushed past the seam still show. The
 * camera server configuration sets the rotation and the drawing order and is processed by
 * SetCameraServerConfiguration, or later by Render or GetMesh if still pending.
 */
using Core.Models.Types;
using Core.Utils.OpenGL;
using Core.Utils.Types;
using Core.Views.BaseViews;
using Core.Views.Interfaces;
using OpenTK.Graphics;
using OpenTK.Graphics.OpenGL;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Emgu.CV;
using Emgu.CV.Structure;

namespace Core.Views.RenderStrategies
{
    /// <summary>
    /// The EquirectangularRenderStrategy performs an equirectangular transformation on
    /// the input quad.
    /// </summary>
    public class EquirectangularRenderStrategy : RenderStrategy, ISupportCameraServerConfiguration
    {
        /// <summary>
        /// Stream index of every configured window, in configuration order; stays empty until a
        /// configuration is processed.
        /// </summary>
        private List<int> _camID2Ack = new List<int>();
        private CameraServerConfiguration _config;
        /// <summary>
        /// Reset to false by SetCameraServerConfiguration; while false, Render and GetMesh process
        /// the configuration before doing their work.
        /// </summary>
        private bool _configProcessed;
        /// <summary>
        /// Stream indices sorted by each window's DrawingOrder; with alpha blending, cameras later
        /// in this list are drawn over earlier ones.
        /// </summary>
        private List<int> _drawingOrder = new List<int>();

        #region Properties

        /// <summary>
        /// Degrees, with X as roll, Y as pitch and Z as yaw. It is read only when quads are
        /// converted, so changing it does not alter meshes already stored.
        /// </summary>
        private OpenTK.Vector3d GlobalRollPitchYaw
        {
            get;set;
        }

        #endregion

        #region Public methods
        
        /// <summary>
        /// Sets up the equirectangular rendering.
        /// </summary>
        public override void Render()
        {
            ShaderProgram.Deactivate();

            // Without a configuration there is no drawing order, so nothing is drawn.
            if (_config == null)
            {
                return;
            }

            if (!_configProcessed)
            {
                ProcessCameraServerConfig();
            }

            foreach (var drawingOrder in _drawingOrder)
            {
                // A camera is drawn only when its texture id, mesh and mask id are all registered;
                // if any one is missing, it is skipped without notice.
                if (_camIdTextureId.Keys.Contains(drawingOrder) && _camIdMesh.Keys.Contains(drawingOrder) && _camIdMaskId.Keys.Contains(drawingOrder))
                {
                    // Offsets are -360, 0 and +360 degrees. A quad whose vertices were shifted to
                    // 170..190 shows its 180..190 part through the -360 copy at -180..-170.
                    for (int i = -1; i <= 1; i++)
                    {
                        RenderCamID(drawingOrder, i * 360);
                    }
                }
            }

            // Unbind both units after all cameras are drawn, leaving unit 0 active.
            GL.ActiveTexture(TextureUnit.Texture1);
            GL.BindTexture(TextureTarget.Texture2D, 0);
            GL.ActiveTexture(TextureUnit.Texture0);
            GL.BindTexture(TextureTarget.Texture2D, 0);
        }

        /// <summary>
        /// Renders the given camera stream.
        /// </summary>
        /// <param name="camID">The cam idenifier.</param>
        /// <param name="offset">The angular offset.</param>
        private void RenderCamID(int camID, double offset)
        {
            // Saves the modelview matrix and replaces it with a pure X translation by the offset;
            // PopMatrix at the end restores it.
            GL.MatrixMode(MatrixMode.Modelview);
            GL.PushMatrix();
            GL.LoadIdentity();
            GL.Translate(offset, 0, 0);

            if (this.ShaderProgram != null)
            {
                GL.Enable(EnableCap.Blend);
                GL.BlendFunc(BlendingFactorSrc.SrcAlpha, BlendingFactorDest.OneMinusSrcAlpha);

                // Copies this camera's own parameters into the shader before it is activated; a
                // camera with none gets an empty set created for it.
                var param = GetRenderParameter(camID);
                foreach (var kv in param)
                {
                    ShaderProgram.Parameters[kv.Key] = kv.Value;
                }

                ShaderProgram.Activate();

                // Unit 0 carries the camera image and unit 1 the mask; the shader reads them as
                // "texture" and "mask".
                GL.ActiveTexture(TextureUnit.Texture0);
                GL.BindTexture(TextureTarget.Texture2D, _camIdTextureId[camID]);
                ShaderProgram.SetTexture("texture", TextureUnit.Texture0);

                GL.ActiveTexture(TextureUnit.Texture1);
                GL.BindTexture(TextureTarget.Texture2D, _camIdMaskId[camID]);
                ShaderProgram.SetTexture("mask", TextureUnit.Texture1);
            }
            else
            {
                // Fixed-function path: both units are enabled with blending, and unit 1 uses
                // Replace mode for the mask.
                GL.BlendFunc(BlendingFactorSrc.SrcAlpha, BlendingFactorDest.OneMinusSrcAlpha);
                GL.ActiveTexture(TextureUnit.Texture0);
                GL.Enable(EnableCap.Texture2D);
                GL.Enable(EnableCap.Blend);
                GL.BindTexture(TextureTarget.Texture2D, _camIdTextureId[camID]);
                
                GL.ActiveTexture(TextureUnit.Texture1);
                GL.Enable(EnableCap.Texture2D);
                GL.Enable(EnableCap.Blend);
                GL.TexEnv(TextureEnvTarget.TextureEnv, TextureEnvParameter.TextureEnvMode, (int)TextureEnvMode.Replace);
                GL.BindTexture(TextureTarget.Texture2D, _camIdMaskId[camID]);
            }

            // Draws the converted mesh's display list under the translated modelview.
            GL.CallList(_camIdMesh[camID].DisplayListID);
            if (this.ShaderProgram != null)
            {
                ShaderProgram.Deactivate();
            }

            GL.PopMatrix();
        }

        /// <summary>
        /// Sets the necessary OpenGL parameters so that the desired point of
        /// view can be accomplished with the equirectangular mapping.
        /// </summary>
        /// <param name="size">The current size to be set.</param>
        public override void SetViewPort(Size size)
        {
            // Maps the view onto the full equirectangular range, 360 degrees wide and 180 tall.
            OpenGLUtils.SetViewPort2D(size, -180f, 180f, 90f, -90f);
            OpenGLUtils.SetViewPort(0, 0, size.Width, size.Height);
        }

        /// <summary>
        /// Sets the viewport of the implementing controller control.
        /// Implemented specifically for each rendering strategy. This is the current best way to
        /// resolve any problems with the desired view, even though the strategy pattern is not
        /// strictly followed. This method supports camera server streams that have y positive down
        /// instead of y positive up.
        /// </summary>
        /// <param name="size">The size to set.</param>
        public override void SetViewPortYInverted(Size size)
        {
            // Same range, but with the vertical bounds and the viewport's y extent swapped
            // compared with SetViewPort.
            OpenGLUtils.SetViewPort2D(size, -180f, 180f, -90f, 90f);
            OpenGLUtils.SetViewPort(0, size.Height, size.Width, 0);
        }

        /// <summary>
        /// Sets the mesh for the given camID.
        /// </summary>
        /// <param name="camId"> The camera identifier.</param>
        /// <param name="mesh">The mesh to be set.</param>
        public override void SetMesh(int camId, QuadMesh mesh)
        {
            // If the mesh has no quads, nothing is stored and any earlier mesh for camId stays.
            // Otherwise a new converted QuadMesh is stored, not the one passed in.
            List<Quad> oldQuads = mesh.GetQuads();
            if (oldQuads != null)
            {
                List<Quad> newQuads = this.ConvertToEquirectangularQuads(oldQuads);
                QuadMesh newMesh = new QuadMesh();
                newMesh.InitQuads(newQuads, true);
                _camIdMesh[camId] = newMesh;
            }
        }

        /// <summary>
        /// Gets the quad mesh of the particular camera ID.
        /// </summary>
        /// <param name="camID">The camera identifier.</param>
        /// <returns></returns>
        public override QuadMesh GetMesh(int camId)
        {
            // Processes a pending configuration first so the visible state matches the current
            // configuration.
            if (this._config != null && !this._configProcessed)
            {
                ProcessCameraServerConfig();
            }
            return base.GetMesh(camId);
        }

        /// <summary>
        /// Updates the quads with the new given quad list.
        /// </summary>
        /// <param name="camId">The camera identifier.</param>
        /// <param name="quads">The quads to be updated.</param>
        public override void UpdateMesh(int camId, List<Quad> quads)
        {
            // The base class only reinitialises an existing mesh, so converted quads for a camId
            // with no mesh are dropped.
            List<Quad> newQuads = this.ConvertToEquirectangularQuads(quads);
            base.UpdateMesh(camId, newQuads);
        }

        /// <summary>
        /// The create mask function for preparing the actual mask texture.
        /// </summary>
        /// <param name="image">The image.</param>
        /// <returns></returns>
        private Texture CreateMask(Image<Gray, byte> image)
        {
            // Single-channel texture of the image's size, filled from the raw image data.
            Texture tex = new Texture(new Size(image.Width, image.Height), 1);
            tex.Upload(image.MIplImage.imageData);
            return tex;
        }

        /// <summary>
        /// Each quad is rotated first. A pole quad then becomes four triangles and any other quad
        /// becomes one converted quad, so the result can be longer than the input.
        /// </summary>
        private List<Quad> ConvertToEquirectangularQuads(List<Quad> quads)
        {
            List<Quad> newQuads = new List<Quad>();
            foreach (Quad quad in quads)
            {
                // Uses the global rotation as it stands when this runs.
                Quad rotatedQuad = EquirectangularRenderStrategy.ApplyRotation(quad, GlobalRollPitchYaw.X, GlobalRollPitchYaw.Y, GlobalRollPitchYaw.Z);

                // True only when the quad surrounds the vertical axis.
                bool fixedTopBottomQuad = this.filterTopBottomQuad(rotatedQuad);
                if (fixedTopBottomQuad)
                {
                    List<Quad> topBottomQuads = this.AddTopBottomQuads(rotatedQuad);
                    foreach (var topBottomQuad in topBottomQuads)
                    {
                        newQuads.Add(topBottomQuad);
                    }
                }
                else
                {
                    newQuads.Add(this.ConvertToEquirectangularQuad(rotatedQuad));
                }
            }
            return newQuads;
        }

        /// <summary>
        /// Applies the roll-pitch-yae rotation.
        /// </summary>
        /// <param name="q">The quad.</param>
        /// <param name="roll">The roll around the z axis.</param>
        /// <param name="pitch">The pitch around the x axis.</param>
        /// <param name="yaw">The yaw around the y axis.</param>
        /// <returns></returns>
        private static Quad ApplyRotation(Quad q, double roll = 0, double pitch = 0, double yaw = 0)
        {
            Quad resultQuad = new Quad();
            foreach (var vertex in q.Vertices)
            {
                OpenTK.Vector3d vd3 = new OpenTK.Vector3d(vertex.X, vertex.Y, vertex.Z);

                // 0.01745329251 is pi/180, converting degrees to radians.
                var Yrot = OpenTK.Matrix4d.CreateRotationY(yaw * 0.01745329251);
                var Yrotminus = OpenTK.Matrix4d.CreateRotationY(yaw * -0.01745329251);

                // Pitch turns about the X axis after undoing yaw, and roll turns about the Z axis
                // after undoing pitch and yaw together; the three are then combined into one
                // transform.
                var Xrot = OpenTK.Matrix4d.CreateFromAxisAngle(OpenTK.Vector3d.Transform(OpenTK.Vector3d.UnitX, Yrotminus), -pitch * 0.01745329251);
                var Zrot = OpenTK.Matrix4d.CreateFromAxisAngle(OpenTK.Vector3d.Transform(OpenTK.Vector3d.UnitZ, OpenTK.Matrix4d.Invert(OpenTK.Matrix4d.Mult(Xrot, Yrot))), -roll * 0.01745329251);

                vd3 = OpenTK.Vector3d.Transform(vd3, OpenTK.Matrix4d.Mult(Zrot, OpenTK.Matrix4d.Mult(Xrot, Yrot)));
                // Only the position is rotated; texture coordinates S and T pass through
                // unchanged.
                resultQuad.Vertices.Add(new Vertex((float)vd3.X, (float)vd3.Y, (float)vd3.Z, vertex.S, vertex.T));
            }
            return resultQuad;
        }

        /// <summary>
        /// Each vertex adds +1 or -1 by the sign of Z and of X. A sum of zero on both means two
        /// vertices on each side of both planes. Corners (1,y,1), (-1,y,1), (-1,y,-1) and (1,y,-1)
        /// give sums 0 and 0, so the result is true.
        /// </summary>
        private bool filterTopBottomQuad(Quad quad)
        {
            int sumHorizontal = 0;
            int sumVertical = 0;

            foreach (var vertex in quad.Vertices)
            {
                sumHorizontal = sumHorizontal + (vertex.Z >= 0 ? 1 : -1);
                sumVertical = sumVertical + (vertex.X >= 0 ? 1 : -1);
            }

            return Math.Abs(sumVertical) == 0 && Math.Abs(sumHorizontal) == 0;
        }

        private Quad ConvertToEquirectangularQuad(Quad q)
        {
            Quad result = new Quad();

            foreach (var vertex in q.Vertices)
            {
                var ev = ConvertToEquirectangularVertex(vertex);
                result.Vertices.Add(ev);
            }

            EquirectangularRenderStrategy.FixQuad(result);
            return result;
        }

        /// <summary>
        /// Fans the quad into four degenerate quads: each edge i to i+1, plus a centre vertex used
        /// twice. The centre sits on the Y axis at the radius of vertex 0, on the same side as
        /// vertex 0's Y, and converts to a pitch of ±90.
        /// </summary>
        private List<Quad> AddTopBottomQuads(Quad q)
        {
            var result = new List<Quad>();

            Vertex centerVertex = new Vertex();
            // Center of a sphere.
            centerVertex.X = 0;
            // Geometric distance from any quad vertex to center of a sphere.
            centerVertex.Y = (float)Math.Sqrt(q.Vertices[0].X * q.Vertices[0].X + q.Vertices[0].Y * q.Vertices[0].Y + q.Vertices[0].Z * q.Vertices[0].Z);
            centerVertex.Z = 0;
            // Average of the texture coordinates.
            centerVertex.S = (q.Vertices[0].S + q.Vertices[1].S + q.Vertices[2].S + q.Vertices[3].S) / 4;
            centerVertex.T = (q.Vertices[0].T + q.Vertices[1].T + q.Vertices[2].T + q.Vertices[3].T) / 4;

            // Negative Y is the top of the sphere.
            if (q.Vertices[0].Y < 0)
            {
                centerVertex.Y *= (-1);
            }

            // The modulo closes the fan, so edge 3 pairs with vertex 0.
            for (var i = 0; i < 4; i++)
            {
                Quad currentQuad = new Quad();
                currentQuad.Vertices.Add(q.Vertices[i]);
                currentQuad.Vertices.Add(q.Vertices[(i + 1) % 4]);
                currentQuad.Vertices.Add(centerVertex);
                currentQuad.Vertices.Add(centerVertex);

                currentQuad = this.ConvertToEquirectangularQuad(currentQuad);
                result.Add(currentQuad);
            }

            return result;
        }
        
        /// <summary>
        /// Horizontal fixes run before vertical ones. Within each axis, single-vertex fixes on
        /// pairs (0,3) and (1,2) run before the fix that moves 0 and 3 together to match vertex 1.
        /// </summary>
        private static void FixQuad(Quad result)
        {
            FixLeftSides(result);
            FixRightSides(result);
            FixYawSpan(result);

            FixUpSides(result);
            FixDownSides(result);
            FixPitchSpan(result);
        }

        /// <summary>
        /// Strictly greater than 180, so two X values exactly 180 apart are left as they are.
        /// </summary>
        private static bool TooWideHorizontal(float x, float y)
        {
            float diff = Math.Abs(x - y);
            if (diff > 180)
            {
                return true;
            }
            return false;
        }

        private static void FixRightSides(Quad q)
        {
            // Example: vertex 1 at 175 and vertex 2 at -175 differ by 350, so vertex 1 moves by
            // -360 to -185, now 10 from vertex 2.
            if (TooWideHorizontal(q.Vertices[1].X, q.Vertices[2].X))
            {
                double direction = (q.Vertices[1].X > q.Vertices[2].X) ? -1 : 1;
                q.Vertices[1].Transpose((float)direction * 360, 0, 0);
            }
        }

        private static void FixLeftSides(Quad q)
        {
            if (TooWideHorizontal(q.Vertices[0].X, q.Vertices[3].X))
            {
                double direction = (q.Vertices[0].X > q.Vertices[3].X) ? -1 : 1;
                q.Vertices[0].Transpose((float)direction * 360, 0, 0);
            }
        }

        /// <summary>
        /// Moves vertices 0 and 3 together by a full turn to the side of vertex 1, keeping the quad
        /// contiguous.
        /// </summary>
        private static void FixYawSpan(Quad q)
        {
            if (TooWideHorizontal(q.Vertices[0].X, q.Vertices[1].X))
            {
                if (q.Vertices[0].X > q.Vertices[1].X)
                {
                    q.Vertices[0].Transpose(-360, 0, 0);
                    q.Vertices[3].Transpose(-360, 0, 0);
                }
                else
                {
                    q.Vertices[0].Transpose(360, 0, 0);
                    q.Vertices[3].Transpose(360, 0, 0);
                }
            }
        }

        /// <summary>
        /// Half the 180-degree pitch range, mirroring the 180 limit used for yaw.
        /// </summary>
        private static bool TooWideVertical(float x, float y)
        {
            float diff = Math.Abs(x - y);
            if (diff > 90)
            {
                return true;
            }
            return false;
        }

        private static void FixUpSides(Quad q)
        {
            if (TooWideVertical(q.Vertices[0].Y, q.Vertices[3].Y))
            {
                double direction = (q.Vertices[0].Y > q.Vertices[3].Y) ? -1 : 1;
                // Shifts by 180, the full pitch range, toward vertex 3.
                q.Vertices[0].Transpose(0, (float)direction * 180, 0);
            }
        }

        private static void FixDownSides(Quad q)
        {
            if (TooWideVertical(q.Vertices[1].Y, q.Vertices[2].Y))
            {
                double direction = (q.Vertices[1].Y > q.Vertices[2].Y) ? -1 : 1;
                // Shifts by 180, the full pitch range, toward vertex 2.
                q.Vertices[1].Transpose(0, (float)direction * 180, 0);
            }
        }

        private static void FixPitchSpan(Quad q)
        {
            // Moves vertices 0 and 3 together by 180 toward vertex 1's pitch.
            if (TooWideVertical(q.Vertices[0].Y, q.Vertices[1].Y))
            {
                if (q.Vertices[0].Y > q.Vertices[1].Y)
                {
                    q.Vertices[0].Transpose(0, -180, 0);
                    q.Vertices[3].Transpose(0, -180, 0);
                }
                else
                {
                    q.Vertices[0].Transpose(0, 180, 0);
                    q.Vertices[3].Transpose(0, 180, 0);
                }
            }
        }

        /// <summary>
        /// Yaw is atan2(Z, X) in degrees minus 90: (0,0,1) gives 0 and (1,0,0) gives -90. The range
        /// is (-270, 90], which the wrap fixes and the ±360 copies in Render cover. Pitch is
        /// -atan2(Y, horizontal radius), so positive Y maps to negative pitch within [-90, 90]. Z
        /// becomes 0 and S and T are kept.
        /// </summary>
        private static Vertex ConvertToEquirectangularVertex(Vertex v)
        {
            // Find in vertical.
            double ev = (((-90) + ((Math.Atan2(v.Z, v.X) * 180) / Math.PI)));

            // find in horizontal
            double t = Math.Sqrt(v.X * v.X + v.Z * v.Z);
            double eh = -Math.Atan2(v.Y, t) * 180 / Math.PI;

            return new Vertex((float)ev, (float)eh, 0, v.S, v.T);
        }

        /// <summary>
        /// Same as ConvertToEquirectangularVertex, but with Z and the horizontal radius negated
        /// inside the atan2 calls.
        /// </summary>
        private static Vertex ConvertToEquirectangularVertexInverted(Vertex v)
        {
            // Find in vertical.
            double ev = (((-90) + ((Math.Atan2(-v.Z, v.X) * 180) / Math.PI)));

            // find in horizontal
            double t = Math.Sqrt(v.X * v.X + v.Z * v.Z);
            double eh = -Math.Atan2(v.Y, -t) * 180 / Math.PI;

            return new Vertex((float)ev, (float)eh, 0, v.S, v.T);
        }

        /// <summary>
        /// Has an empty body, so calling it changes nothing.
        /// </summary>
        public void ReloadCameraServerConfigurationGlobalParameters()
        {
           
        }

        /// <summary>
        /// Specifically sets the given camera configuration changes into effect.
        /// </summary>
        /// <param name="config">The configuration to set.</param>
        public void SetCameraServerConfiguration(CameraServerConfiguration config)
        {
            // The configuration is processed immediately; meshes already converted keep the
            // rotation they were made with.
            this._config = config;
            this._configProcessed = false;
            ProcessCameraServerConfig();
        }

        /// <summary>
        /// Processes the camera server configuration.
        /// </summary>
        private void ProcessCameraServerConfig()
        {
            // Clears to opaque black.
            GL.ClearColor(Color.FromArgb(255, 0, 0, 0));

            // Apparently, for now, masks are not being used cor the stitching.

            var windows = _config.CameraServers.SelectMany(cs => cs.CameraWindowConfiguration.CameraWindows).ToList();
            // Windows from every camera server are combined. OrderBy is stable, so windows with
            // equal DrawingOrder keep their configuration order.
            _drawingOrder = windows.OrderBy(cw => cw.DrawingOrder).Select(cw => cw.StreamIndex).ToList();
            _camID2Ack = windows.Select(cw => cw.StreamIndex).ToList();
            // Roll, pitch or yaw left unset counts as 0 degrees.
            GlobalRollPitchYaw = new OpenTK.Vector3d((double)(_config.GlobalRoll ?? 0.0m), (double)(_config.GlobalPitch ?? 0.0m), (double)(_config.GlobalYaw ?? 0.0m));

            foreach (var window in windows)
            {
                Image<Gray, Byte> mask = window.Mask;
            }

            _configProcessed = true;
        }

        /// <summary>
        /// Gets the visisble camera servers idetifier list.
        /// </summary>
        /// <returns></returns>
        public override List<int> GetVisibleCamIDs()
        {
            // Returns the internal list itself, so changes made by the caller affect this
            // strategy.
            return _camID2Ack;
        }
        #endregion Public methods
    }
}
