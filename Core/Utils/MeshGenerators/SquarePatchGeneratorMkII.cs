/*
 * Builds a quad mesh for a flat rectangular patch placed in 3D space. A uniform grid with segments
 * + 1 points per axis in [-1, 1] is distorted radially and given texture coordinates from its
 * undistorted positions. One combined matrix then scales the grid to the field of view, pushes it
 * out to distance sphereRadius along +Z, and applies roll, yaw and pitch; a world-space offset is
 * added after that. The transformed points are walked cell by cell into four-vertex quads, and the
 * point counts given to that last stage must equal segments + 1, the row length the grid was built
 * with. A spherical mapping and other distortion variants sit beside this path as separate stages.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using OpenTK;
using Core.Utils.Types;

namespace Core.Utils.MeshGenerators
{
    /// <summary>
    /// Holds only static stages that share no state between calls. Each stage returns a new list.
    /// </summary>
    public class SquarePatchGeneratorMkII
    {
        /// <summary>
        /// Deprecated.
        /// </summary>
        public static List<Vertex> Generate(double sphereRadius, double sphereDistance, int horizontal_segments, int vertical_segments, double yaw, double pitch, double roll, double horizontal_fov, double vertical_fov, double k1, double k2, bool horizontalFlip, bool verticalFlip)
        {
            // Forwards with a zero offset, so the patch stays wherever the matrix places it.
            return Generate(sphereRadius, sphereDistance, horizontal_segments, vertical_segments, yaw, pitch, roll, horizontal_fov, vertical_fov, k1, k2, horizontalFlip, verticalFlip, 0, 0, 0);
        }
        public static List<Vertex> Generate(double sphereRadius, double sphereDistance, int horizontal_segments, int vertical_segments, double yaw, double pitch, double roll, double horizontal_fov, double vertical_fov, double k1, double k2, bool horizontalFlip, bool verticalFlip, double tx, double ty, double tz)
        {
            // Uniform planar grid -1 ( step ) +1 where 1 = sphereRadius
            var planar_grid = CreateUniformGrid(horizontal_segments, vertical_segments);
            // S and T are fixed here from the undistorted grid, so the matrix stage that follows
            // moves positions only.
            var deformed_planar_grid = DeformGrid(planar_grid, k1, k2, horizontalFlip, verticalFlip);
            var mapped_grid = MapTo3D(deformed_planar_grid, sphereRadius, yaw, pitch, roll, horizontal_fov, vertical_fov, tx, ty, tz);
            // The grid has segments + 1 points per row and column, so those counts are passed.
            // With 4 segments there are 5 × 5 points, giving 4 × 4 = 16 quads and 64 vertices.
            var quads = GenerateQuads(mapped_grid, horizontal_segments + 1, vertical_segments + 1);

            return quads;
        }

        /// <summary>
        /// Places the grid on a flat plane at distance sphereRadius, not on a sphere surface.
        /// OpenTK multiplies row vectors from the left, so the factors of the matrix take effect in
        /// the order they are multiplied in: scale, push out, roll, yaw, pitch.
        /// </summary>
        private static List<Vertex> MapTo3D(List<Vertex> grid, double sphereRadius, double yaw, double pitch, double roll, double horizontal_fov, double vertical_fov, double tx, double ty, double tz)
        {
            var mappedGrid = new List<Vertex>();
            // Assume grid is calculated at -1, 1 then scaled by sphereRadius
            double fosh = System.Math.PI * horizontal_fov / 180;
            double fosv = System.Math.PI * vertical_fov / 180;
            // Using tan(fov/2) makes a grid edge at ±1 subtend exactly half the field of view from
            // the origin once the plane sits at depth sphereRadius. For example, horizontal_fov =
            // 90 gives tan 45° = 1, so X spans ±R at Z = R.
            double abstanzh = System.Math.Tan(fosh / 2.0);
            double abstanzv = System.Math.Tan(fosv / 2.0);
            double _roll = System.Math.PI * roll / 180;
            double _yaw = System.Math.PI * yaw / 180;
            double _pitch = System.Math.PI * pitch / 180;

            // in order of operation to avoid confusion w/ Gram-Schmidt iVectors.
            var v1 = new OpenTK.Vector3d(System.Math.Cos(_yaw), 0, -System.Math.Sin(_yaw));

            var MM = OpenTK.Matrix4d.Scale(abstanzh * sphereRadius, abstanzv * sphereRadius, 1);
            // The grid's Z is 0 after deformation, so this step puts the plane at Z =
            // sphereRadius, facing the origin, before any rotation.
            MM *= OpenTK.Matrix4d.CreateTranslation(0, 0, sphereRadius);
            // Roll is applied while the plane is still centred on the Z axis, so it spins the
            // patch about its own viewing axis.
            MM *= OpenTK.Matrix4d.CreateRotationZ(_roll);
            MM *= OpenTK.Matrix4d.CreateRotationY(_yaw);
            // v1 is the X axis after the yaw rotation, which is the first row of OpenTK's Y
            // rotation. Pitch therefore tilts the patch about its yawed horizontal axis, not about
            // world X.
            MM *= OpenTK.Matrix4d.CreateFromAxisAngle(v1, _pitch);

            // Scale
            foreach (var point in grid)
            {
                // W = 1 makes the translation in the matrix take effect; with W = 0 the plane
                // would stay through the origin.
                OpenTK.Vector4d p = OpenTK.Vector4d.Transform(new OpenTK.Vector4d((double)point.X, (double)point.Y, (double)point.Z, 1.0), MM);
                // The offset is added after all rotations, so tx, ty and tz move the patch along
                // the world axes, not along its own tilted axes.
                var m = new Vertex((float)(p.X + tx), (float)(p.Y +ty), (float)(p.Z+tz), point.S, point.T);
                mappedGrid.Add(m);
            }

            return mappedGrid;
        }

        /// <summary>
        /// Ties grid points to points on the sphere, uses Matrices and not r_m.
        /// </summary>
        private static List<Vertex> MapToSphere(List<Vertex> grid, double sphereRadius, double yaw, double pitch, double roll, double horizontal_fov, double vertical_fov)
        {
            // This spherical variant of the mapping turns each point into angles in degrees, at
            // fov/2 per grid unit, and places it at radius R in longitude-latitude fashion. It
            // then rotates in three separate passes in the same roll, yaw, pitch order, and
            // applies no offset.
            var mappedGrid = new List<Vertex>();
            double horizontal_range = horizontal_fov / 2.0;
            double vertical_range = vertical_fov / 2.0;

            // Scale
            foreach (var point in grid)
            {
                var HorizontalAngle = horizontal_range * point.X;
                var VerticalAngle = vertical_range * point.Y;
                double xorz = ((HorizontalAngle) * System.Math.PI / (180.0));
                double y = ((VerticalAngle) * System.Math.PI / (180.0));
                var m = new Vertex();
                // The point (0,0) lands at (0,0,R). X = 1 with a 90° horizontal field of view
                // lands at 45°, where X = Z ≈ 0.707R.
                m.X = (float)(sphereRadius * System.Math.Sin(xorz) * System.Math.Cos(y));
                m.Y = (float)(sphereRadius * System.Math.Sin(y));
                m.Z = (float)(sphereRadius * System.Math.Cos(xorz) * System.Math.Cos(y));
                m.S = point.S;
                m.T = point.T;

                mappedGrid.Add(m);
            }

            //rotate points (z axis)

            double _roll = roll * System.Math.PI / 180.0;

            var mz = OpenTK.Matrix4d.CreateRotationZ(_roll);
            for (int i = 0; i < mappedGrid.Count; i++)
            {
                var gmp = mappedGrid[i];
                // W = 0 is enough here because the rotation matrices hold no translation.
                var p = new OpenTK.Vector4d((double)gmp.X, (double)gmp.Y, (double)gmp.Z, 0.0);
                OpenTK.Vector4d t = OpenTK.Vector4d.Transform(p, mz);
                gmp.X = (float)t.X;
                gmp.Y = (float)t.Y;
                gmp.Z = (float)t.Z;
                mappedGrid[i] = gmp;
            }

            //rotate points (y axis)

            double _yaw = yaw * System.Math.PI / 180.0;
            var my = OpenTK.Matrix4d.CreateRotationY(_yaw);
            for (int i = 0; i < mappedGrid.Count; i++)
            {
                var gmp = mappedGrid[i];
                var p = new OpenTK.Vector4d((double)gmp.X, (double)gmp.Y, (double)gmp.Z, 0.0);
                OpenTK.Vector4d t = OpenTK.Vector4d.Transform(p, my);
                gmp.X = (float)t.X;
                gmp.Y = (float)t.Y;
                gmp.Z = (float)t.Z;
                mappedGrid[i] = gmp;
            }

            //rotate points (x axis)

            double _pitch = pitch * System.Math.PI / 180.0;
            // This is the same yawed X axis as in MapTo3D, so both mappings pitch about the same
            // axis.
            var v1 = new OpenTK.Vector3d(System.Math.Cos(_yaw), 0, -System.Math.Sin(_yaw));
            var mx = OpenTK.Matrix4d.CreateFromAxisAngle(v1, _pitch);
            for (int i = 0; i < mappedGrid.Count; i++)
            {
                var gmp = mappedGrid[i];
                var p = new OpenTK.Vector4d((double)gmp.X, (double)gmp.Y, (double)gmp.Z, 0.0);
                OpenTK.Vector4d t = OpenTK.Vector4d.Transform(p, mx);
                gmp.X = (float)t.X;
                gmp.Y = (float)t.Y;
                gmp.Z = (float)t.Z;
                mappedGrid[i] = gmp;
            }
            return mappedGrid;
        }

        /// <summary>
        /// Deform uniform grid
        /// </summary>
        private static List<Vertex> DeformGrid(List<System.Drawing.PointF> grid, double k1, double k2, bool horizontalFlip, bool verticalFlip)
        {
            // Scales each point by 1 + k1·r² + k2·r⁴ while the centre stays fixed. With k1 = -0.1
            // and k2 = 0, the corner (1,1) has r² = 2, a factor of 0.8, and moves in to (0.8,
            // 0.8).
            var deformed = new List<Vertex>();
            foreach (var point in grid)
            {
                var r = System.Math.Sqrt(point.X * point.X + point.Y * point.Y);
                var distort = 1.0 + k1 * r * r + k2 * r * r * r * r;
                var p = new Vertex();
                p.X = (float)(point.X * distort);
                p.Y = (float)(point.Y * distort);
                p.Z = 0;

                // S and T come from the undistorted point. With the flip, X = -1 maps to S = 0 and
                // X = 1 to S = 1; without it the order is reversed. T follows the same rule from
                // Y.
                if (horizontalFlip)
                {
                    p.S = (float)((((double)point.X) + 1.0) / 2.0);
                }
                else
                {
                    p.S = (float)(1 - (((double)point.X) + 1.0) / 2.0);
                }

                if (verticalFlip)
                {
                    p.T = (float)((((double)point.Y) + 1.0) / 2.0);
                }
                else
                {
                    p.T = (float)(1 - (((double)point.Y) + 1.0) / 2.0);
                }
                deformed.Add(p);
            }
            return deformed;
        }

        /// <summary>
        /// Deform uniform grid
        /// </summary>
        public static List<Vertex> DeformGrid(List<PointF> grid, double a, double b, double c, double d, bool horizontalFlip, bool verticalFlip)
        {
            // Applies a four-term radial factor 1 + a·r⁴ + b·r³ + c·r² + d·r to both axes. With c
            // = 0.1 alone, the point (1,1) has r² = 2 and moves by a factor of 1.2 to (1.2, 1.2).
            var deformed = new List<Vertex>();
            foreach (var point in grid)
            {
                var r_squared = point.X * point.X + point.Y * point.Y;
                var r = System.Math.Sqrt(r_squared);
                var distort = 1.0 + a * r_squared * r_squared + b * r_squared * r + c * r_squared + d * r;
                var p = new Vertex();
                p.X = (float)(point.X * distort);
                p.Y = (float)(point.Y * distort);
                p.Z = 0;

                if (horizontalFlip)
                {
                    p.S = (float)((((double)point.X) + 1.0) / 2.0);
                }
                else
                {
                    p.S = (float)(1 - (((double)point.X) + 1.0) / 2.0);
                }

                if (verticalFlip)
                {
                    p.T = (float)((((double)point.Y) + 1.0) / 2.0);
                }
                else
                {
                    p.T = (float)(1 - (((double)point.Y) + 1.0) / 2.0);
                }
                deformed.Add(p);
            }
            return deformed;
        }

        /// <summary>
        /// X and Y get separate factors, each 1 + k1·r² + k2·r⁴ + k3·r⁶ with its own coefficients,
        /// so one axis can bend more than the other.
        /// </summary>
        private static List<Vertex> DeformGrid(List<PointF> grid, double cx, double cy, double k1x, double k1y, double k2x, double k2y, double k3x, double k3y, double p1, double p2, bool horizontalFlip, bool verticalFlip)
        {
            var deformed = new List<Vertex>();
            foreach (var point in grid)
            {
                var r_squared = point.X * point.X +  point.Y * point.Y;
                var distort_x = 1.0 + k1x * r_squared + k2x * r_squared * r_squared + k3x * r_squared * r_squared * r_squared;
                var distort_y = 1.0 + k1y * r_squared + k2y * r_squared * r_squared + k3y * r_squared * r_squared * r_squared;

                var p = new Vertex();
                p.X = (float)(point.X * distort_x);
                p.Y = (float)(point.Y * distort_y);
                p.Z = 0;

                if (horizontalFlip)
                {
                    p.S = (float)((((double)point.X) + 1.0) / 2.0);
                }
                else
                {
                    p.S = (float)(1 - (((double)point.X) + 1.0) / 2.0);
                }

                if (verticalFlip)
                {
                    p.T = (float)((((double)point.Y) + 1.0) / 2.0);
                }
                else
                {
                    p.T = (float)(1 - (((double)point.Y) + 1.0) / 2.0);
                }
                deformed.Add(p);
            }
            return deformed;
        }

        // Create regular grid
        private static List<PointF> CreateUniformGrid(int horizontal_segments, int vertical_segments)
        {
            var result = new List<PointF>();
            // segments + 1 points per axis, so the grid runs from -1 to +1.
            float horizontal_step = 2.0f / ((float)horizontal_segments);
            float vertical_step = 2.0f / ((float)vertical_segments);
            // The inclusive bounds give segments + 1 points per axis. Y is the outer loop, so the
            // point at row j and column k sits at index j·(horizontal_segments + 1) + k. With 4
            // segments the step is 0.5, and each axis takes the values -1, -0.5, 0, 0.5 and 1.
            for (int j = 0; j <= vertical_segments; j++)
            {
                for (int k = 0; k <= horizontal_segments; k++)
                {
                    result.Add(new PointF(-1.0f + horizontal_step * k, -1.0f + vertical_step * j));
                }
            }
            return result;
        }

        // Iterate through triangle mesh generating quads
        private static List<Vertex> GenerateQuads(List<Vertex> grid, int horizontal_segments, int vertical_segments)
        {
            var vx = new List<Vertex>();
            // The counts here are points per side, so rows and columns of cells run up to count -
            // 1. Corners are emitted going round the cell: (row,col), (row,col+1), (row+1,col+1),
            // (row+1,col).
            for (var row = 0; row < vertical_segments - 1; row++)
            {
                for (var col = 0; col < horizontal_segments - 1; col++)
                {
                    var v0 = GetRowColumnVertex(grid, row, col, horizontal_segments);
                    var v1 = GetRowColumnVertex(grid, row, col + 1, horizontal_segments);
                    var v2 = GetRowColumnVertex(grid, row + 1, col + 1, horizontal_segments);
                    var v3 = GetRowColumnVertex(grid, row + 1, col, horizontal_segments);
                    // Corners shared by neighbouring cells are written again in every cell that
                    // uses them.
                    vx.Add(v0);
                    vx.Add(v1);
                    vx.Add(v2);
                    vx.Add(v3);
                }
            }
            return vx;
        }

        // Compute vertex from grid position
        private static Vertex GetRowColumnVertex(List<Vertex> points, int r, int c, int cols)
        {   
            // cols must equal the number of points per row the grid was built with, or the lookup
            // reads the wrong row or runs past the end of the list.
            return points[r * cols + c];
        }
    }
}
