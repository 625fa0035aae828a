/*
 * Converts quad lists from 3D positions to yaw and pitch in degrees for a flat equirectangular
 * layout. Input is read in groups of four vertices in top-left, top-right, bottom-right,
 * bottom-left order, and each quad's corners are converted. Edges that jump across the ±180 yaw
 * seam are made continuous. Each quad is then emitted two or three times, shifted by ±360 degrees,
 * so a part that falls past one side of the seam also appears on the other. Output keeps the
 * four-vertex order, with Z set to 0 and texture coordinates unchanged.
 */
using System;
using System.Collections.Generic;

namespace Core.Utils.MeshGenerators
{
    public class MeshTransformer
    {
        /// <summary>
        /// The output holds eight or twelve vertices per input quad, depending on which case in
        /// ToEquiRectangularQuad applies.
        /// </summary>
        public static List<MeshVertex> ToEquirectangular(List<MeshVertex> list, double yawOffset, double pitchOffset)
        {
            //The quads that are now the same content as the grid are taken we started with.
            var quads = ToQuads(list);

            var vertexList = new List<MeshVertex>();
            foreach (var quad in quads)
            {
                // split
                var splittedQuad = ToEquiRectangularQuad(quad, yawOffset, pitchOffset);

                foreach (var q in splittedQuad)
                {
                    vertexList.AddRange(q.GetVertices());
                }
            }
            return vertexList;
        }

        private static List<MyQuad> ToQuads(List<MeshVertex> list)
        {
            var quads = new List<MyQuad>();
            // Integer division drops any trailing vertices that do not make a whole quad.
            int nrQuads = list.Count / 4;
            for (int i = 0; i < nrQuads; i++)
            {
                var quad = new MyQuad();
                quad.TopLeft = list[i * 4];
                quad.TopRight = list[i * 4 + 1];
                quad.BottomRight = list[i * 4 + 2];
                quad.BottomLeft = list[i * 4 + 3];
                quads.Add(quad);
            }
            return quads;
        }

        /// <summary>
        /// Holds one quad's corners; once transformed, X is yaw and Y is pitch.
        /// </summary>
        private class MyQuad
        {
            public MeshVertex TopLeft { get; set; }
            public MeshVertex TopRight { get; set; }
            public MeshVertex BottomLeft { get; set; }
            public MeshVertex BottomRight { get; set; }
            public List<MeshVertex> GetVertices()
            {
                // Same order that ToQuads reads, so quads round-trip without reordering.
                return new List<MeshVertex>() { TopLeft, TopRight, BottomRight, BottomLeft };
            }

            /// <summary>
            /// Check whether x,y lies with this quad
            /// </summary>
            public bool PointInQuad(double x, double y)
            {
                return (TopLeft.Coord.X < x
                        && BottomRight.Coord.X > x
                        && TopLeft.Coord.Y < y
                        && BottomRight.Coord.Y < y);
            }

            /// <summary>
            /// Check if the quad crosses the yaw border
            /// </summary>
            public bool YawOverflowDetected()
            {
                // An edge spanning more than 180 degrees of yaw has its ends on opposite sides of
                // the seam, going the long way round.
                return System.Math.Abs(TopLeft.Coord.X - TopRight.Coord.X) > 180 || System.Math.Abs(BottomLeft.Coord.X - BottomRight.Coord.X) > 180;
            }

            public bool PitchOverflowDetected()
            {
                // True when either top corner is above 90 degrees of pitch.
                return TopLeft.Coord.Y > 90 || TopRight.Coord.Y > 90;
            }
            public bool ContainsX(double x)
            {
                // Tests whether x lies within the yaw span of the top edge or of the bottom edge;
                // the top edge alone decides which end counts as lower.
                if (TopRight.Coord.X > TopLeft.Coord.X)
                {
                    return (x >= TopLeft.Coord.X && x <= TopRight.Coord.X) || (x >= BottomLeft.Coord.X && x <= BottomRight.Coord.X);
                }
                else
                {
                    return (x >= TopRight.Coord.X && x <= TopLeft.Coord.X) || (x >= BottomRight.Coord.X && x <= BottomLeft.Coord.X);
                }
            }
            public bool XLargerThan(double x)
            {
                // Compares x against the larger yaw of the two top corners; XSmallerThan below
                // uses the smaller one.
                if (TopRight.Coord.X > TopLeft.Coord.X)
                {
                    return TopRight.Coord.X > x;
                }
                else
                {
                    return TopLeft.Coord.X > x;
                }
            }
            public bool XSmallerThan(double x)
            {
                if (TopRight.Coord.X > TopLeft.Coord.X)
                {
                    return TopLeft.Coord.X < x;
                }
                else
                {
                    return TopRight.Coord.X < x;
                }
            }

            public bool HorizontalFlipped()
            {
                return TopLeft.Coord.X > TopRight.Coord.X;
            }

            /// <summary>
            /// True only when both top and bottom edges run left to right in yaw.
            /// </summary>
            public bool IsValid()
            {
                return TopLeft.Coord.X <= TopRight.Coord.X && BottomLeft.Coord.X <= BottomRight.Coord.X;
            }
        };

        private static MyQuad TransposeQuad(double transpose, MyQuad q)
        {
            return new MyQuad()
            {
                TopLeft = TransposeVertex(transpose, q.TopLeft),
                TopRight = TransposeVertex(transpose, q.TopRight),
                BottomRight = TransposeVertex(transpose, q.BottomRight),
                BottomLeft = TransposeVertex(transpose, q.BottomLeft),
            };
        }

        /// <summary>
        /// Shifts only yaw; pitch, Z, U and V are kept and W becomes 0.
        /// </summary>
        private static MeshVertex TransposeVertex(double transpose, MeshVertex mv)
        {
            return new MeshVertex(mv.Coord.X + transpose, mv.Coord.Y, mv.Coord.Z, mv.U, mv.V);
        }

        private static List<MyQuad> ToEquiRectangularQuad(MyQuad quad, double yawOffset, double pitchOffset)
        {
            List<MyQuad> returnValue = new List<MyQuad>();

            // to world coords                    
            // http://gamedev.stackexchange.com/questions/60313/implementing-a-3d-polar-coordinate-system

            MyQuad transformedquad = new MyQuad();

            // to world coords            
            transformedquad.TopLeft = TransformVertex(quad.TopLeft, yawOffset, pitchOffset, false, false);
            transformedquad.TopRight = TransformVertex(quad.TopRight, yawOffset, pitchOffset, false, false);
            transformedquad.BottomRight = TransformVertex(quad.BottomRight, yawOffset, pitchOffset, false, false);
            transformedquad.BottomLeft = TransformVertex(quad.BottomLeft, yawOffset, pitchOffset, false, false);

            // Makes the left edge continuous: when top and bottom yaw differ by more than 180, the
            // lower one gets +360. For example, TL = 170 and BL = -175 differ by 345, so BL
            // becomes 185.
            if (System.Math.Abs(transformedquad.TopLeft.Coord.X - transformedquad.BottomLeft.Coord.X) > 180)
            {
                if (transformedquad.TopLeft.Coord.X > transformedquad.BottomLeft.Coord.X)
                {
                    transformedquad.BottomLeft = TransposeVertex(360, transformedquad.BottomLeft);
                }
                else
                {
                    transformedquad.TopLeft = TransposeVertex(360, transformedquad.TopLeft);
                }

            }
            // Same correction for the right edge.
            if (System.Math.Abs(transformedquad.TopRight.Coord.X - transformedquad.BottomRight.Coord.X) > 180)
            {
                if (transformedquad.TopRight.Coord.X > transformedquad.BottomRight.Coord.X)
                {
                    transformedquad.BottomRight = TransposeVertex(360, transformedquad.BottomRight);
                }
                else
                {
                    transformedquad.TopRight = TransposeVertex(360, transformedquad.TopRight);
                }
            }

            if (transformedquad.YawOverflowDetected())
            {

                // Flipped means the top-left yaw is above the top-right, as with TL = 175 and TR =
                // -170. The left copy moves the left corners by -360 (TL = -185, TR = -170) and
                // the right copy moves the right corners by +360 (TL = 175, TR = 190), giving one
                // copy on each side of the seam.
                if (transformedquad.HorizontalFlipped())
                {

                    // left
                    MyQuad leftside = new MyQuad();
                    leftside.TopLeft = TransposeVertex(-360, transformedquad.TopLeft);
                    leftside.BottomLeft = TransposeVertex(-360, transformedquad.BottomLeft);
                    leftside.TopRight = transformedquad.TopRight;
                    leftside.BottomRight = transformedquad.BottomRight;

                    // right
                    MyQuad rightside = new MyQuad();
                    rightside.BottomLeft = transformedquad.BottomLeft;
                    rightside.TopLeft = transformedquad.TopLeft;
                    rightside.TopRight = TransposeVertex(360, transformedquad.TopRight);
                    rightside.BottomRight = TransposeVertex(360, transformedquad.BottomRight);

                    returnValue.Add(leftside);
                    returnValue.Add(rightside);

                }
                else
                {
                    // Here the left copy shifts the right corners by -360 and the right copy
                    // shifts the left corners by +360.
                    MyQuad leftside = new MyQuad();
                    leftside.TopLeft = transformedquad.TopLeft;
                    leftside.BottomLeft = transformedquad.BottomLeft;
                    leftside.TopRight = TransposeVertex(-360, transformedquad.TopRight);
                    leftside.BottomRight = TransposeVertex(-360, transformedquad.BottomRight);

                    // right
                    MyQuad rightside = new MyQuad();
                    rightside.BottomLeft = TransposeVertex(360, transformedquad.BottomLeft);
                    rightside.TopLeft = TransposeVertex(360, transformedquad.TopLeft);
                    rightside.TopRight = transformedquad.TopRight;
                    rightside.BottomRight = transformedquad.BottomRight;

                    returnValue.Add(leftside);
                    returnValue.Add(rightside);

                }

            }
            else if (transformedquad.ContainsX(180))
            {
                //The quad contains the boundary value -> split it into multiple quads
                var _360 = TransposeQuad(-360, transformedquad);
                // A quad touching yaw 180 also gets a copy 360 lower, so the part beyond 180
                // reappears past -180.
                returnValue.Add(_360);
                returnValue.Add(transformedquad);
            }
            else if (transformedquad.ContainsX(-180))
            {
                // A quad touching -180 gets a copy 360 higher instead.
                var _360_ = TransposeQuad(360, transformedquad);
                returnValue.Add(_360_);
                returnValue.Add(transformedquad);
            }
            else if (transformedquad.XLargerThan(180))
            {

                // Reached when the larger top yaw exceeds 180 without spanning it; a -360 copy is
                // emitted alongside the original.
                var _360 = TransposeQuad(-360, transformedquad);
                returnValue.Add(_360);
                returnValue.Add(transformedquad);

            }
            else if (transformedquad.XSmallerThan(-180))
            {
                // Mirror case below -180, with a +360 copy.
                var _360 = TransposeQuad(360, transformedquad);
                returnValue.Add(_360);
                returnValue.Add(transformedquad);

            }
            else
            {
                // A quad clear of the seam is still emitted three times: as it is, and shifted by
                // +360 and by -360.
                returnValue.Add(transformedquad);
                returnValue.Add(TransposeQuad(360, transformedquad));
                returnValue.Add(TransposeQuad(-360, transformedquad));
            }

            return returnValue;
        }

        /// <summary>
        /// Yaw is yawOffset minus the angle of (X, Z) in degrees, and pitch is pitchOffset plus the
        /// elevation of Y above the X–Z plane; the distance from the origin is discarded. For (0,
        /// 0, 10) with zero offsets, atan2(10, 0) is 90, so yaw = -90 and pitch = 0. Without
        /// offsets, yaw lies in [-180, 180] and pitch in [-90, 90].
        /// </summary>
        private static MeshVertex TransformVertex(MeshVertex mv, double yawOffset, double pitchOffset, bool forcePositiveYaw, bool forceNegativeYaw)
        {
            MeshVertex returnValue = new MeshVertex();
            returnValue.U = mv.U;
            returnValue.V = mv.V;

            double yawR = yawOffset - (System.Math.Atan2(mv.Coord.Z, mv.Coord.X) * 180.0 / System.Math.PI);

            double lenP = System.Math.Sqrt(mv.Coord.X * mv.Coord.X + mv.Coord.Z * mv.Coord.Z);
            double pitchR = pitchOffset + System.Math.Atan2(mv.Coord.Y, lenP) * 180 / System.Math.PI;
            returnValue.Coord.X = yawR;
            returnValue.Coord.Y = pitchR;
            returnValue.Coord.Z = 0;
            return returnValue;
        }
    }
}
