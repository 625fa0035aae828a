/*
 * Represents a 3x3 matrix of doubles, with fields named A(row)(column), and arithmetic that
 * returns new instances instead of changing the receiver. Inverse divides the adjugate by the
 * determinant and throws when the determinant is exactly zero. Intersect sums projection matrices
 * built with Sub and Add, then inverts the sum to solve for a point.
 */
using System;

namespace Core.Utils.Math.Geometry
{
    public class Matrix3d
    {
        public double A11;
        public double A12;
        public double A13;
        public double A21;
        public double A22;
        public double A23;
        public double A31;
        public double A32;
        public double A33;

        public static Matrix3d Identity = new Matrix3d(1, 0, 0,
                                                        0, 1, 0,
                                                        0, 0, 1);

        public Matrix3d()
        {
            A11 = 0;
            A12 = 0;
            A13 = 0;
            A21 = 0;
            A22 = 0;
            A23 = 0;
            A31 = 0;
            A32 = 0;
            A33 = 0;
        }

        public Matrix3d(double a11, double a12, double a13,
                        double a21, double a22, double a23,
                        double a31, double a32, double a33)
        {
            A11 = a11;
            A12 = a12;
            A13 = a13;
            A21 = a21;
            A22 = a22;
            A23 = a23;
            A31 = a31;
            A32 = a32;
            A33 = a33;
        }

        public double Determinant()
        {
            // Cofactor expansion along the first column; for the identity this gives 1*(1*1-0*0) -
            // 0 + 0 = 1.
            return A11 * (A33 * A22 - A32 * A23) - A21 * (A33 * A12 - A32 * A13) + A31 * (A23 * A12 - A22 * A13);
        }

        public Matrix3d Mult(double d)
        {
            return new Matrix3d(d * A11, d * A12, d * A13, d * A21, d * A22, d * A23, d * A31, d * A32, d * A33);
        }

        public Matrix3d Inverse()
        {
            Matrix3d Result = Matrix3d.Identity;
            double cpDet = this.Determinant();
            // Only an exactly zero determinant throws; a tiny nonzero determinant is still divided
            // by.
            if (cpDet != 0)
            {
                // Transposed cofactor matrix (the adjugate), so row i holds the cofactors of
                // column i; for example, the first-row second entry is the cofactor of A21,
                // -(A33*A12 - A32*A13).
                Result = new Matrix3d(
                    (A33 * A22 - A32 * A23),
                    -1 * (A33 * A12 - A32 * A13),
                    (A23 * A12 - A22 * A13),
                    -1 * (A33 * A21 - A31 * A23),
                    (A33 * A11 - A31 * A13),
                    -1 * (A23 * A11 - A21 * A13),
                    (A32 * A21 - A31 * A22),
                    -1 * (A32 * A11 - A31 * A12),
                    (A22 * A11 - A21 * A12));
                // Scaling the adjugate by 1/det gives the inverse; for diag(2,4,5), det is 40, the
                // adjugate is diag(20,10,8), and the result is diag(0.5,0.25,0.2).
                Result = Result.Mult(1 / cpDet);
            }
            else
                throw new Exception("Matrix cannot be inversed " + this);
            
            return Result;
        }

        public Matrix3d Add(Matrix3d input)
        {
            return new Matrix3d(this.A11 + input.A11, this.A12 + input.A12, this.A13 + input.A13,
                                this.A21 + input.A21, this.A22 + input.A22, this.A23 + input.A23,
                                this.A31 + input.A31, this.A32 + input.A32, this.A33 + input.A33);
        }

        public Matrix3d Sub(Matrix3d input)
        {
            return new Matrix3d(this.A11 - input.A11, this.A12 - input.A12, this.A13 - input.A13,
                                this.A21 - input.A21, this.A22 - input.A22, this.A23 - input.A23,
                                this.A31 - input.A31, this.A32 - input.A32, this.A33 - input.A33);
        }

        public Matrix3d Mult(Matrix3d input)
        {
            // Row-by-column product with this on the left, so A.Mult(B) is AB and the order of
            // operands matters.
            return new Matrix3d(
                this.A11 * input.A11 + this.A12 * input.A21 + this.A13 * input.A31,
                this.A11 * input.A12 + this.A12 * input.A22 + this.A13 * input.A32,
                this.A11 * input.A13 + this.A12 * input.A23 + this.A13 * input.A33,

                        this.A21 * input.A11 + this.A22 * input.A21 + this.A23 * input.A31,
                        this.A21 * input.A12 + this.A22 * input.A22 + this.A23 * input.A32,
                        this.A21 * input.A13 + this.A22 * input.A23 + this.A23 * input.A33,

                        this.A31 * input.A11 + this.A32 * input.A21 + this.A33 * input.A31,
                        this.A31 * input.A12 + this.A32 * input.A22 + this.A33 * input.A32,
                        this.A31 * input.A13 + this.A32 * input.A23 + this.A33 * input.A33);
        }

        /// <summary>
        /// Treats input as a column vector and returns this matrix times it.
        /// </summary>
        public Vector3d Mult(Vector3d input)
        {
            return new Vector3d(
                this.A11 * input.X + this.A12 * input.Y + this.A13 * input.Z,
                this.A21 * input.X + this.A22 * input.Y + this.A23 * input.Z,
                this.A31 * input.X + this.A32 * input.Y + this.A33 * input.Z);
        }


        public override String ToString()
        {
            return " | " + A11 + " | " + A12 + " | " + A13 + "|\n" +
                   " | " + A21 + " | " + A22 + " | " + A23 + "|\n" +
                   " | " + A31 + " | " + A32 + " | " + A33 + "|\n";
        }
    }
}
