/*
 * Represents a 3D vector of doubles whose operations return new vectors or scalars and leave the
 * receiver unchanged. Intersect combines Normalize, MatrixDirectProduct, Sub and Dot to build
 * projections and residuals.
 */
using System;

namespace Core.Utils.Math.Geometry
{
    public class Vector3d
    {
        public double X = 0.0;
        public double Y = 0.0;
        public double Z = 0.0;


        public Vector3d()
        {
            X = 0.0;
            Y = 0.0;
            Z = 0.0;
        }

        public Vector3d(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public static double Norm(Vector3d v)
        {
            return System.Math.Sqrt(Dot(v, v));
        }

        public double Norm()
        {
            return System.Math.Sqrt(Vector3d.Dot(this, this));
        }


        /// <summary>
        /// Divides by the Euclidean length, so (3,0,4) becomes (0.6,0,0.8); a zero vector throws
        /// instead.
        /// </summary>
        public Vector3d Normalize()
        {
            double norm = this.Norm();
            if (norm != 0)
                return new Vector3d(X / norm, Y / norm, Z / norm);
            else
                throw new Exception("Zero Vector : " + this);
        }

        /// <summary>
        /// Distance between points: the norm of u minus v, so (1,2,2) and the origin give 3.
        /// </summary>
        public static double D(Vector3d u, Vector3d v)
        {
            Vector3d result = new Vector3d();
            result.X = u.X - v.X;
            result.Y = u.Y - v.Y;
            result.Z = u.Z - v.Z;
            return Norm(result);
        }

        /// <summary>
        /// Dot
        /// </summary>
        public static double Dot(Vector3d u, Vector3d v)
        {
            return u.X * v.X + u.Y * v.Y + u.Z * v.Z;
        }

        public double Dot(Vector3d v)
        {
            return this.X * v.X + this.Y * v.Y + this.Z * v.Z;
        }

        /// <summary>
        /// Perp
        /// </summary>
        public static double Perp(Vector3d u, Vector3d v)
        {
            // Uses only X and Y: the z component of the cross product in the XY plane, so (1,0,z)
            // and (0,1,z) give 1.
            return u.X * v.Y - u.Y * v.X;
        }


        /// <summary>
        /// Outer product this·inputᵀ; for a unit d this projects onto d, so Identity minus it
        /// projects onto the plane normal to d.
        /// </summary>
        public Matrix3d MatrixDirectProduct(Vector3d input)
        {
            return new Matrix3d(this.X * input.X, this.X * input.Y, this.X * input.Z,
                                this.Y * input.X, this.Y * input.Y, this.Y * input.Z,
                                this.Z * input.X, this.Z * input.Y, this.Z * input.Z);
        }

        public Vector3d Add(Vector3d input)
        {
            return new Vector3d(this.X + input.X, this.Y + input.Y, this.Z + input.Z);
        }

        public Vector3d Sub(Vector3d input)
        {
            return new Vector3d(this.X - input.X, this.Y - input.Y, this.Z - input.Z);
        }

        public override string ToString()
        {
            return "( " + this.X + ", " + this.Y + ", " + this.Z + " )";
        }

        /// <summary>
        /// Componentwise product: (1,2,3) and (4,5,6) give (4,10,18).
        /// </summary>
        public Vector3d Mult(Vector3d input)
        {
            return new Vector3d(this.X * input.X, this.Y * input.Y, this.Z * input.Z);
        }
    }
}
