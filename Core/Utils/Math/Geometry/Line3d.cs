/*
 * Holds a 3D line as a point on it and a direction vector; the default constructor sets both to
 * zero vectors.
 */
using System;

namespace Core.Utils.Math.Geometry
{
    public class Line3d
    {


        /// <summary>
        /// Create a line
        /// </summary>
        public Line3d()
        {
            this.Point = new Vector3d();
            this.Direction = new Vector3d();
        }

        /// <summary>
        /// Create a line
        /// </summary>
        public Line3d(Vector3d point, Vector3d direction)
        {
            this.Point = point;
            this.Direction = direction;
        }

        public Vector3d Point
        {
            get;
            set;
        }

        /// <summary>
        /// Need not be unit length, because Intersect normalizes it; a zero direction makes
        /// Normalize throw there.
        /// </summary>
        public Vector3d Direction
        {
            get;
            set;
        }


    }
}
