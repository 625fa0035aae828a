/*
 * Builds a quad mesh for a rectangular patch of a sphere. A uniform grid of points in [-1, 1] on
 * each axis is first distorted radially. Each point gets texture coordinates from its undistorted
 * position. Its grid value is then turned into angles within the field of view, placed on a sphere
 * of the given radius, and rotated by roll, yaw and pitch in that order. The rotated grid is
 * walked cell by cell, emitting four corner vertices per cell. Every stage keeps the row-major
 * order the grid stage lays down, so the segment counts given to the quad stage must be the same
 * point counts the grid was built with.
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
    /// Holds only static stages that share no state between calls. Each stage takes the previous
    /// stage's list and returns a new list.
    /// </summary>
    public class SquarePatchGenerator
    {
        /// <summary>
        /// Deprecated.
        /// </summary>
        public static List<Vertex> Generate(double sphereRadius, double sphereDistance, int horizontal_segments, int vertical_segments, double yaw, double pitch, double roll, double horizontal_fov, double vertical_fov, double k1, double k2, bool horizontalFlip, bool verticalFlip)
        {
            // Uniform planar grid -1 ( step ) +1 where 1 = sphereRadius
            var planar_grid = CreateUniformGrid(horizontal_segments, vertical_segments);
            // Texture coordinates are fixed here from the undistorted grid, so the later mapping
            // and rotations move positions only and carry S and T through unchanged.
            var deformed_planar_grid = DeformGrid(planar_grid, k1, k2, horizontalFlip, verticalFlip);
            // A grid value of ±1 maps to half the field of view, so the patch spans horizontal_fov
            // by vertical_fov degrees around +Z before rotation. Points that the distortion pushed
            // past ±1 reach further.
            var mapped_grid = MapToSphere(deformed_planar_grid, sphereRadius, yaw, pitch, roll, horizontal_fov, vertical_fov);
            // The same counts are passed because here they are the number of points per row and
            // column. A 4 by 4 grid gives 3 × 3 = 9 quads, which is 36 vertices.
            var quads = GenerateQuads(mapped_grid, horizontal_segments, vertical_segments);

            return quads;
        }

        /// <summary>
        /// Turns each planar point into spherical angles and then into Cartesian coordinates. It
        /// then applies three rotations as separate passes: roll about Z, yaw about Y, and pitch
        /// about the yawed X axis.
        /// </summary>
        private static List<Vertex> MapToSphere(List<Vertex> grid, double sphereRadius, double yaw, double pitch, double roll, double horizontal_fov, double vertical_fov)
        {
            var mappedGrid = new List<Vertex>();
            // These are half-angles because the grid runs from -1 to 1, so one unit of grid equals
            // half the field of view.
            double horizontal_range = horizontal_fov / 2.0;
            double vertical_range = vertical_fov / 2.0;

            // Scale
            foreach (var point in grid)
            {
                // The angles are in degrees: a point at X = 1 with a 90° horizontal field of view
                // gets 45°.
                var HorizontalAngle = horizontal_range * point.X;
                var VerticalAngle = vertical_range * point.Y;
                double xorz = ((HorizontalAngle) * System.Math.PI / (180.0));
                double y = ((VerticalAngle) * System.Math.PI / (180.0));
                var m = new Vertex();
                // This is a longitude-latitude placement. The point (0,0) lands at (0,0,R), and a
                // 45° horizontal angle with 0° vertical gives X = Z ≈ 0.707R.
                m.X = (float)(sphereRadius * System.Math.Sin(xorz) * System.Math.Cos(y));
                m.Y = (float)(sphereRadius * System.Math.Sin(y));
                m.Z = (float)(sphereRadius * System.Math.Cos(xorz) * System.Math.Cos(y));
                m.S = point.S;
                m.T = point.T;

                mappedGrid.Add(m);
            }

            //rotate points (z axis)

            double _roll = roll * System.Math.PI / 180.0;

            // Roll goes first, while the patch is still centred on +Z, so it spins the patch about
            // its own viewing axis.
            var mz = OpenTK.Matrix4d.CreateRotationZ(_roll);
            for (int i = 0; i < mappedGrid.Count; i++)
            {
                var gmp = mappedGrid[i];
                // W = 0 treats the point as a direction. The rotation matrices hold no
                // translation, so this does not change the result.
                var p = new OpenTK.Vector4d((double)gmp.X, (double)gmp.Y, (double)gmp.Z,0.0);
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
            // OpenTK multiplies row vectors by the matrix, so this vector is the image of the X
            // axis (1,0,0) under the yaw rotation above. Pitching about it tilts the patch up or
            // down relative to its yawed heading, not about world X.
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
            // Every vertex here was built new, so the input grid is left as it was.
            return mappedGrid;
        }
        
        /// <summary>
        /// Deform uniform grid
        /// </summary>
        private static List<Vertex> DeformGrid(List<System.Drawing.PointF> grid, double k1, double k2, bool horizontalFlip, bool verticalFlip)
        {
            // Each point is scaled by 1 + k1·r² + k2·r⁴, where r is the distance from the grid
            // centre, so the centre never moves. With k1 = 0.1 and k2 = 0, the corner (1,1) has r²
            // = 2, a factor of 1.2, and moves to (1.2, 1.2).
            var deformed = new List<Vertex>();
            foreach (var point in grid)
            {
                var r = System.Math.Sqrt(point.X * point.X + point.Y * point.Y);
                var distort = 1.0 + k1 * r * r + k2 * r * r * r * r;
                var p = new Vertex();
                p.X = (float)(point.X * distort);
                p.Y = (float)(point.Y * distort);
                p.Z = 0;

                // S comes from the undistorted X, so textures stay evenly spread while positions
                // bend. With the flip, X = -1 gives S = 0 and X = 1 gives S = 1; without it the
                // order is reversed.
                if (horizontalFlip)
                {
                    p.S = (float)((((double)point.X) + 1.0) / 2.0);
                }
                else
                {
                    p.S = (float)(1 - (((double)point.X) + 1.0) / 2.0);
                }

                // T follows the same rule as S, taken from the undistorted Y.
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
            // This works like the k1/k2 version but uses a four-term factor 1 + a·r⁴ + b·r³ + c·r²
            // + d·r on both axes. With d = 0.1 and the others 0, the point (1,0) has r = 1 and
            // moves to (1.1, 0).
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
        /// X and Y each get their own factor 1 + k1·r² + k2·r⁴ + k3·r⁶, so the patch can stretch
        /// more along one axis than the other. Texture coordinates follow the same flip rule as the
        /// other overloads.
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
            // Steps are 2/(segments-1) with segments points laid per axis, so the points run from
            // -1 to +1; with 4 segments X takes the values -1, -1/3, 1/3
            // and 1.
            float horizontal_step = 2.0f / ((float)(horizontal_segments - 1));
            float vertical_step = 2.0f / ((float)(vertical_segments - 1));
            // Y is the outer loop, so the point at row j and column k sits at index
            // j·horizontal_segments + k, which is the layout GetRowColumnVertex reads.
            for (int j = 0; j < vertical_segments; j++)
            {
                for (int k = 0; k < horizontal_segments; k++)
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
            // The counts are points per side, so rows and columns of cells run up to count - 1.
            // Each cell emits its corners going round the cell: (row,col), (row,col+1),
            // (row+1,col+1), (row+1,col).
            for (var row = 0; row < vertical_segments - 1; row++)
            {
                for (var col = 0; col < horizontal_segments - 1; col++)
                {
                    var v0 = GetRowColumnVertex(grid, row, col, horizontal_segments);
                    var v1 = GetRowColumnVertex(grid, row, col + 1, horizontal_segments);
                    var v2 = GetRowColumnVertex(grid, row + 1, col + 1, horizontal_segments);
                    var v3 = GetRowColumnVertex(grid, row + 1, col, horizontal_segments);
                    // Corners shared by neighbouring cells are written again for each cell that
                    // uses them, not shared through an index.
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
            // This assumes row-major order with cols points per row. An index past the end of the
            // grid throws from the list indexer.
            return points[r * cols + c];
        }
    }
}
