// Stand-in for Emgu CV 2.x: Haar cascades, chessboard calibration, native sequences and video
// writing (VideoWriter.cs). These are plain: no detection, no chessboard found, calibration leaves the parameters
// as they are, sequences are empty. Only the undistortion map
// of given camera parameters is computed.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using Emgu.CV.CvEnum;
using Emgu.CV.Structure;
using Emgu.Util;

namespace Emgu.CV
{
    /// <summary>
    /// A Haar classifier cascade (stand-in: only checks that the file exists).
    /// </summary>
    public class HaarCascade : UnmanagedObject
    {
        /// <summary>
        /// Opens a cascade file; throws FileNotFoundException when it is missing.
        /// </summary>
        public HaarCascade(string fileName)
        {
            if (!File.Exists(fileName))
            {
                throw new FileNotFoundException("The Haar cascade file does not exist.", fileName);
            }
        }
    }

    /// <summary>
    /// Camera calibration functions.
    /// </summary>
    public static class CameraCalibration
    {
        /// <summary>
        /// Stand-in: never finds the chessboard and returns null.
        /// </summary>
        public static PointF[] FindChessboardCorners(Image<Gray, byte> image, Size patternSize, CALIB_CB_TYPE flags)
        {
            return null;
        }

        /// <summary>
        /// Stand-in: leaves the intrinsic parameters as they are, gives default extrinsic
        /// parameters for each view and returns a reprojection error of 0.
        /// </summary>
        public static double CalibrateCamera(MCvPoint3D32f[][] objectPoints, PointF[][] imagePoints, Size imageSize, IntrinsicCameraParameters intrinsicParam, CALIB_TYPE flags, MCvTermCriteria termCriteria, out ExtrinsicCameraParameters[] extrinsicParams)
        {
            extrinsicParams = new ExtrinsicCameraParameters[objectPoints.Length];
            for (int i = 0; i < extrinsicParams.Length; i++)
            {
                extrinsicParams[i] = new ExtrinsicCameraParameters();
            }
            return 0;
        }
    }

    /// <summary>
    /// Camera matrix and distortion coefficients.
    /// </summary>
    public class IntrinsicCameraParameters
    {
        /// <summary>
        /// Creates zero parameters: a 3x3 camera matrix and 5x1 distortion coefficients.
        /// </summary>
        public IntrinsicCameraParameters()
        {
            IntrinsicMatrix = new Matrix<double>(3, 3);
            DistortionCoeffs = new Matrix<double>(5, 1);
        }

        /// <summary>
        /// fx, 0, cx; 0, fy, cy; 0, 0, 1.
        /// </summary>
        public Matrix<double> IntrinsicMatrix { get; set; }

        /// <summary>
        /// k1, k2, p1, p2, k3.
        /// </summary>
        public Matrix<double> DistortionCoeffs { get; set; }

        /// <summary>
        /// Maps for cvRemap that undo the lens distortion: each (x, y) of the undistorted image
        /// gets the position in the distorted image. With a zero focal length the maps are the
        /// identity.
        /// </summary>
        public void InitUndistortMap(int width, int height, out Matrix<float> mapx, out Matrix<float> mapy)
        {
            mapx = new Matrix<float>(height, width);
            mapy = new Matrix<float>(height, width);
            double[,] m = IntrinsicMatrix.Data, d = DistortionCoeffs.Data;
            double fx = m[0, 0], fy = m[1, 1], cx = m[0, 2], cy = m[1, 2];
            Func<int, double> k = i => i < d.Length ? d[i / d.GetLength(1), i % d.GetLength(1)] : 0;
            bool identity = fx == 0 || fy == 0;
            for (int v = 0; v < height; v++)
            {
                for (int u = 0; u < width; u++)
                {
                    if (identity)
                    {
                        mapx.Data[v, u] = u;
                        mapy.Data[v, u] = v;
                        continue;
                    }
                    double x = (u - cx) / fx, y = (v - cy) / fy;
                    double r2 = x * x + y * y;
                    double radial = 1 + r2 * (k(0) + r2 * (k(1) + r2 * k(4)));
                    double xd = x * radial + 2 * k(2) * x * y + k(3) * (r2 + 2 * x * x);
                    double yd = y * radial + k(2) * (r2 + 2 * y * y) + 2 * k(3) * x * y;
                    mapx.Data[v, u] = (float)(fx * xd + cx);
                    mapy.Data[v, u] = (float)(fy * yd + cy);
                }
            }
        }
    }

    /// <summary>
    /// Rotation and translation of one calibration view.
    /// </summary>
    public class ExtrinsicCameraParameters
    {
    }

    /// <summary>
    /// Storage for native sequences.
    /// </summary>
    public class MemStorage : UnmanagedObject
    {
    }

    /// <summary>
    /// A native sequence of <typeparamref name="T"/>. The stand-in never creates native
    /// sequences, so every sequence is empty.
    /// </summary>
    public class Seq<T> : IEnumerable<T>
        where T : struct
    {
        /// <summary>
        /// Wraps the sequence at <paramref name="seq"/> kept in <paramref name="storage"/>.
        /// </summary>
        public Seq(IntPtr seq, MemStorage storage)
        {
        }

        /// <summary>
        /// Enumerates the elements (none).
        /// </summary>
        public IEnumerator<T> GetEnumerator()
        {
            yield break;
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
