// Stand-in for Emgu CV 2.x: Matrix<TDepth>, a managed [rows, cols] array.
using System.Drawing;
using Emgu.CV.Structure;
using Emgu.Util;

namespace Emgu.CV
{
    /// <summary>
    /// A matrix of <typeparamref name="TDepth"/> values, initially all zero.
    /// </summary>
    public class Matrix<TDepth> : UnmanagedObject
        where TDepth : new()
    {
        private readonly TDepth[,] _data;

        /// <summary>
        /// Creates a rows x cols matrix.
        /// </summary>
        public Matrix(int rows, int cols)
        {
            _data = new TDepth[rows, cols];
        }

        /// <summary>
        /// Creates a matrix of size.Height rows and size.Width columns.
        /// </summary>
        public Matrix(Size size)
            : this(size.Height, size.Width)
        {
        }

        /// <summary>
        /// The values [row, column].
        /// </summary>
        public TDepth[,] Data
        {
            get { return _data; }
        }

        /// <summary>
        /// The header, giving the size.
        /// </summary>
        public MCvMat MCvMat
        {
            get { return new MCvMat { rows = _data.GetLength(0), cols = _data.GetLength(1) }; }
        }
    }
}
