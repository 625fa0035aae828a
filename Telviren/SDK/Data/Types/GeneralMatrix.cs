using System;

namespace Telviren.SDK.Data.Types
{
    /// <summary>
    /// A dense matrix of doubles, stored row by row. Points are rows: a point list is an n x 3
    /// matrix and is transformed by multiplying it on the right (points * Rotation(...)).
    /// Serializable by XmlSerializer (through A) and by BinaryFormatter.
    /// </summary>
    [Serializable]
    public class GeneralMatrix
    {
        private double[][] _a;

        /// <summary>
        /// An empty 0 x 0 matrix (for XmlSerializer).
        /// </summary>
        public GeneralMatrix()
            : this(0, 0)
        {
        }

        /// <summary>
        /// An m x n matrix of zeros.
        /// </summary>
        public GeneralMatrix(int m, int n)
        {
            _a = new double[m][];
            for (int i = 0; i < m; i++)
            {
                _a[i] = new double[n];
            }
        }

        /// <summary>
        /// An m-row matrix from values packed column by column: { 1, 2, 3 } with m = 1 is the row
        /// (1 2 3), with m = 3 the column (1 2 3)'.
        /// </summary>
        public GeneralMatrix(double[] vals, int m)
            : this(m, m == 0 ? 0 : vals.Length / m)
        {
            if (m == 0 || vals.Length % m != 0)
            {
                throw new ArgumentException("Array length must be a multiple of m.");
            }
            for (int i = 0; i < m; i++)
            {
                for (int j = 0; j < ColumnDimension; j++)
                {
                    _a[i][j] = vals[i + j * m];
                }
            }
        }

        /// <summary>
        /// The rows of the matrix; the matrix uses this array itself, not a copy.
        /// </summary>
        public double[][] A
        {
            get { return _a; }
            set { _a = value; }
        }

        /// <summary>
        /// Number of rows.
        /// </summary>
        public int RowDimension
        {
            get { return _a.Length; }
        }

        /// <summary>
        /// Number of columns.
        /// </summary>
        public int ColumnDimension
        {
            get { return _a.Length == 0 ? 0 : _a[0].Length; }
        }

        public double GetElement(int i, int j)
        {
            return _a[i][j];
        }

        public void SetElement(int i, int j, double s)
        {
            _a[i][j] = s;
        }

        /// <summary>
        /// The m x n identity: ones on the diagonal.
        /// </summary>
        public static GeneralMatrix Identity(int m, int n)
        {
            var result = new GeneralMatrix(m, n);
            for (int i = 0; i < System.Math.Min(m, n); i++)
            {
                result._a[i][i] = 1;
            }
            return result;
        }

        /// <summary>
        /// The 3 x 3 rotation by x about the X axis, then y about Y, then z about Z (radians,
        /// counter-clockwise), for row points: p * Rotation(0, 0, PI / 2) turns (1 0 0) into (0 1 0).
        /// </summary>
        public static GeneralMatrix Rotation(double x, double y, double z)
        {
            double cx = System.Math.Cos(x), sx = System.Math.Sin(x);
            double cy = System.Math.Cos(y), sy = System.Math.Sin(y);
            double cz = System.Math.Cos(z), sz = System.Math.Sin(z);
            // Each factor is the transposed column-vector rotation, so p * Rx * Ry * Rz is the
            // row form of Rz Ry Rx p.
            var rx = new GeneralMatrix(new double[] { 1, 0, 0, 0, cx, -sx, 0, sx, cx }, 3);
            var ry = new GeneralMatrix(new double[] { cy, 0, sy, 0, 1, 0, -sy, 0, cy }, 3);
            var rz = new GeneralMatrix(new double[] { cz, -sz, 0, sz, cz, 0, 0, 0, 1 }, 3);
            return rx * ry * rz;
        }

        public GeneralMatrix Transpose()
        {
            var result = new GeneralMatrix(ColumnDimension, RowDimension);
            for (int i = 0; i < RowDimension; i++)
            {
                for (int j = 0; j < ColumnDimension; j++)
                {
                    result._a[j][i] = _a[i][j];
                }
            }
            return result;
        }

        /// <summary>
        /// Adds the row t to every row of this matrix, in place.
        /// </summary>
        public void Translate(GeneralMatrix t)
        {
            for (int i = 0; i < RowDimension; i++)
            {
                for (int j = 0; j < ColumnDimension; j++)
                {
                    _a[i][j] += t._a[0][j];
                }
            }
        }

        /// <summary>
        /// Multiplies every element by s, in place; returns this matrix.
        /// </summary>
        public GeneralMatrix MultiplyEquals(double s)
        {
            for (int i = 0; i < RowDimension; i++)
            {
                for (int j = 0; j < ColumnDimension; j++)
                {
                    _a[i][j] *= s;
                }
            }
            return this;
        }

        /// <summary>
        /// A new matrix with every element times s.
        /// </summary>
        public GeneralMatrix Multiply(double s)
        {
            var result = new GeneralMatrix(RowDimension, ColumnDimension);
            for (int i = 0; i < RowDimension; i++)
            {
                for (int j = 0; j < ColumnDimension; j++)
                {
                    result._a[i][j] = _a[i][j] * s;
                }
            }
            return result;
        }

        /// <summary>
        /// The matrix product this * b; throws when the inner dimensions differ.
        /// </summary>
        public GeneralMatrix Multiply(GeneralMatrix b)
        {
            if (b.RowDimension != ColumnDimension)
            {
                throw new ArgumentException("Matrix inner dimensions must agree.");
            }
            var result = new GeneralMatrix(RowDimension, b.ColumnDimension);
            for (int i = 0; i < RowDimension; i++)
            {
                for (int j = 0; j < b.ColumnDimension; j++)
                {
                    double s = 0;
                    for (int k = 0; k < ColumnDimension; k++)
                    {
                        s += _a[i][k] * b._a[k][j];
                    }
                    result._a[i][j] = s;
                }
            }
            return result;
        }

        public static GeneralMatrix operator *(GeneralMatrix a, GeneralMatrix b)
        {
            return a.Multiply(b);
        }

        public static GeneralMatrix operator +(GeneralMatrix a, GeneralMatrix b)
        {
            return Combine(a, b, 1);
        }

        public static GeneralMatrix operator -(GeneralMatrix a, GeneralMatrix b)
        {
            return Combine(a, b, -1);
        }

        private static GeneralMatrix Combine(GeneralMatrix a, GeneralMatrix b, double sign)
        {
            if (a.RowDimension != b.RowDimension || a.ColumnDimension != b.ColumnDimension)
            {
                throw new ArgumentException("Matrix dimensions must agree.");
            }
            var result = new GeneralMatrix(a.RowDimension, a.ColumnDimension);
            for (int i = 0; i < a.RowDimension; i++)
            {
                for (int j = 0; j < a.ColumnDimension; j++)
                {
                    result._a[i][j] = a._a[i][j] + sign * b._a[i][j];
                }
            }
            return result;
        }
    }
}
