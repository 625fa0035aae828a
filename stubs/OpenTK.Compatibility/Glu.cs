// Stand-in for OpenTK.Compatibility's Glu (the GLU functions dropped from OpenTK 2): matrices
// and projections are worked out in managed code, quadrics are drawn with GL immediate mode.
using System;
using System.Collections.Generic;
using OpenTK.Graphics.OpenGL;

namespace OpenTK.Graphics
{
    /// <summary>How a quadric gets normals.</summary>
    public enum QuadricNormal
    {
        /// <summary>One normal per vertex (GLU_SMOOTH).</summary>
        Smooth = 100000,
    }

    /// <summary>The GLU functions the code calls.</summary>
    public static class Glu
    {
        sealed class Quadric
        {
            public bool Normals = true;
            public bool Texture;
        }

        static readonly List<Quadric> Quadrics = new List<Quadric>();

        /// <summary>Multiplies the current matrix by a perspective projection (gluPerspective).</summary>
        public static void Perspective(double fovy, double aspect, double zNear, double zFar)
        {
            double half = fovy * Math.PI / 360.0;
            double depth = zFar - zNear;
            double sine = Math.Sin(half);
            if (depth == 0 || sine == 0 || aspect == 0)
                return;
            double f = Math.Cos(half) / sine;
            GL.MultMatrix(new double[]
            {
                f / aspect, 0, 0, 0,
                0, f, 0, 0,
                0, 0, -(zFar + zNear) / depth, -1,
                0, 0, -2 * zNear * zFar / depth, 0,
            });
        }

        /// <summary>Multiplies the current matrix by a 2D orthographic projection (gluOrtho2D).</summary>
        public static void Ortho2D(double left, double right, double bottom, double top)
        {
            GL.Ortho(left, right, bottom, top, -1, 1);
        }

        /// <summary>
        /// Maps object coordinates to window coordinates (gluProject). Returns 0 when the point
        /// has no projection (w is zero), else 1.
        /// </summary>
        public static int Project(Vector3 objPos, double[] modelMatrix, double[] projMatrix, int[] viewport, out Vector3 screen)
        {
            Vector4d v = Vector4d.Transform(new Vector4d(objPos.X, objPos.Y, objPos.Z, 1), ToMatrix(modelMatrix) * ToMatrix(projMatrix));
            screen = Vector3.Zero;
            if (v.W == 0)
                return 0;
            v /= v.W;
            screen = new Vector3(
                (float)(viewport[0] + viewport[2] * (v.X + 1) / 2),
                (float)(viewport[1] + viewport[3] * (v.Y + 1) / 2),
                (float)((v.Z + 1) / 2));
            return 1;
        }

        /// <summary>
        /// Maps window coordinates back to object coordinates (gluUnProject). Returns 0 when the
        /// matrices can't be inverted or w is zero, else 1.
        /// </summary>
        public static int UnProject(Vector3 winPos, double[] modelMatrix, double[] projMatrix, int[] viewport, out Vector3 objPos)
        {
            objPos = Vector3.Zero;
            Matrix4d inverse;
            try
            {
                inverse = Matrix4d.Invert(ToMatrix(modelMatrix) * ToMatrix(projMatrix));
            }
            catch (InvalidOperationException)
            {
                return 0;
            }
            var ndc = new Vector4d(
                (winPos.X - viewport[0]) * 2.0 / viewport[2] - 1,
                (winPos.Y - viewport[1]) * 2.0 / viewport[3] - 1,
                winPos.Z * 2.0 - 1,
                1);
            Vector4d v = Vector4d.Transform(ndc, inverse);
            if (v.W == 0)
                return 0;
            objPos = new Vector3((float)(v.X / v.W), (float)(v.Y / v.W), (float)(v.Z / v.W));
            return 1;
        }

        /// <summary>Makes a quadric with smooth normals and no texture coordinates (gluNewQuadric).</summary>
        public static IntPtr NewQuadric()
        {
            lock (Quadrics)
            {
                Quadrics.Add(new Quadric());
                return (IntPtr)Quadrics.Count;
            }
        }

        /// <summary>Sets how the quadric gets normals (gluQuadricNormals).</summary>
        public static void QuadricNormal(IntPtr quad, QuadricNormal normal)
        {
            Get(quad).Normals = normal == Graphics.QuadricNormal.Smooth;
        }

        /// <summary>Sets whether the quadric gets texture coordinates (gluQuadricTexture).</summary>
        public static void QuadricTexture(IntPtr quad, bool texture)
        {
            Get(quad).Texture = texture;
        }

        /// <summary>
        /// Draws a cylinder or cone along +Z from radius baseRadius at z=0 to topRadius at
        /// z=height, facing outwards (gluCylinder).
        /// </summary>
        public static void Cylinder(IntPtr quad, double baseRadius, double topRadius, double height, int slices, int stacks)
        {
            Quadric q = Get(quad);
            double length = Math.Sqrt((baseRadius - topRadius) * (baseRadius - topRadius) + height * height);
            double nz = length == 0 ? 0 : (baseRadius - topRadius) / length;
            double nxy = length == 0 ? 1 : height / length;
            for (int j = 0; j < stacks; j++)
            {
                GL.Begin(PrimitiveType.QuadStrip);
                for (int i = 0; i <= slices; i++)
                {
                    double angle = 2 * Math.PI * (i == slices ? 0 : i) / slices;
                    double sin = Math.Sin(angle), cos = Math.Cos(angle);
                    if (q.Normals)
                        GL.Normal3(sin * nxy, cos * nxy, nz);
                    for (int k = j; k <= j + 1; k++)
                    {
                        double r = baseRadius + (topRadius - baseRadius) * k / stacks;
                        if (q.Texture)
                            GL.TexCoord2(1 - (double)i / slices, (double)k / stacks);
                        GL.Vertex3(r * sin, r * cos, height * k / stacks);
                    }
                }
                GL.End();
            }
        }

        static Quadric Get(IntPtr quad)
        {
            lock (Quadrics)
            {
                return Quadrics[(int)quad - 1];
            }
        }

        // GL stores column by column, which is the row layout OpenTK's row-vector matrices use.
        static Matrix4d ToMatrix(double[] m)
        {
            return new Matrix4d(m[0], m[1], m[2], m[3], m[4], m[5], m[6], m[7],
                m[8], m[9], m[10], m[11], m[12], m[13], m[14], m[15]);
        }
    }
}
