using System.Collections.Generic;
using System.Linq;

namespace Core.Utils.Math.Geometry
{
    /// <summary>
    /// This class provides various functions for intersections of lines.
    /// </summary>
    public class Intersect
    {
        /// <summary>
        /// This method calculates the least squares intersection of lines.
        /// Lines are represented by points and direction vectors.
        /// </summary>
        /// <returns>Resulting point of the intersection</returns>
        public static Vector3d lsmLinesIntersection(IEnumerable<Line3d> lines)
        {
            // With null lines, the origin is returned instead of throwing.
            Vector3d result = new Vector3d();

            if (lines != null)
            {
                Vector3d Direction = new Vector3d();
                Matrix3d tmpA = new Matrix3d(0, 0, 0, 0, 0, 0, 0, 0, 0);
                Vector3d tmpB = new Vector3d();
                Matrix3d tmpI = new Matrix3d(0, 0, 0, 0, 0, 0, 0, 0, 0);

                // Minimizes the sum of squared distances to the lines, which gives the linear
                // system (Σ P) x = Σ P·p with P = I − d·dᵀ for each unit direction d.
                foreach (Line3d p in lines)
                {
                    // Normalizing is required so that P is a true projector; a zero direction
                    // throws here.
                    Direction = p.Direction.Normalize();
                    tmpI = Matrix3d.Identity.Sub(Direction.MatrixDirectProduct(Direction));
                    tmpA = tmpA.Add(tmpI);
                    tmpB = tmpB.Add(tmpI.Mult(p.Point));
                }
                // Throws when Σ P is singular: with no lines, one line, or all lines parallel.
                result = tmpA.Inverse().Mult(tmpB);
            }
            return result;
        }

        /// <summary>
        /// This method calculates the least squares intersection of lines.
        /// Lines are represented by points and direction vectors.
        /// </summary>
        /// <returns>Resulting point of the intersection</returns>
        public static Vector3d lsmLinesIntersection(Line3d[] lines)
        {
            // Array overload; a null array reaches the null check and yields the origin.
            return lsmLinesIntersection(lines.AsEnumerable());
        }

        /// <summary>
        /// This method calculates the least squares intersection of lines.
        /// Lines are represented by points and direction vectors.
        /// </summary>
        /// <returns>Resulting point of the intersection</returns>
        public static Vector3d lsmLinesIntersection(IList<Line3d> lines)
        {
            return lsmLinesIntersection(lines.AsEnumerable());
        }

        /// <summary>
        ///  Calculates the error of a least squares intersection
        /// </summary>
        public static double lsmStdError(IEnumerable<Line3d> lines, Vector3d foundPoint)
        {
            // Returns 0 when either argument is null.
            double result = 0;

            if ((lines != null) && (foundPoint != null))
            {
                Vector3d tmpResultVector = new Vector3d();
                Matrix3d tmpResultMatrix = new Matrix3d(0, 0, 0, 0, 0, 0, 0, 0, 0);

                foreach (Line3d pl in lines)
                {
                    tmpResultVector = pl.Direction.Normalize();
                    tmpResultMatrix = Matrix3d.Identity.Sub(tmpResultVector.MatrixDirectProduct(tmpResultVector));
                    tmpResultVector = foundPoint.Sub(pl.Point);
                    // Adds (q−p)ᵀP(q−p), the squared distance from foundPoint to this line,
                    // because P is symmetric and idempotent.
                    result = result + tmpResultVector.Dot(tmpResultMatrix.Mult(tmpResultVector));
                }
                // Sum of squared distances divided by √n, e.g. distances 1 and 1 give 2/√2 ≈
                // 1.414; no lines gives 0/0, which is NaN.
                result = System.Math.Abs(result) / System.Math.Sqrt(lines.Count());
            }

            return result;
        }

        /// <summary>
        ///  Calculates the error of a least squares intersection
        /// </summary>
        public static double lsmStdError(Line3d[] lines, Vector3d foundPoint)
        {
            return lsmStdError(lines.AsEnumerable(), foundPoint);
        }

        /// <summary>
        ///  Calculates the error of a least squares intersection
        /// </summary>
        public static double lsmStdError(IList<Line3d> lines, Vector3d foundPoint)
        {
            return lsmStdError(lines.AsEnumerable(), foundPoint);
        }

    }
}
