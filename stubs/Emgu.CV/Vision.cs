// Stand-in for Emgu CV 2.x: Haar cascades, chessboard calibration, native sequences and video
// writing (VideoWriter.cs). Cascades, the chessboard search and the calibration hand on to
// OpenCvSharp4 (OpenCv.cs); the undistortion map of given camera parameters is computed here, and
// a sequence holds what cvExtractSURF found.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using Emgu.CV.CvEnum;
using Emgu.CV.Structure;
using Emgu.Util;

namespace Emgu.CV
{
    /// <summary>
    /// A Haar classifier cascade.
    /// </summary>
    public class HaarCascade : UnmanagedObject
    {
        internal readonly OpenCvSharp.CascadeClassifier Classifier;

        /// <summary>
        /// Loads a cascade file; throws FileNotFoundException when it is missing and
        /// ArgumentException when it holds no cascade.
        /// </summary>
        public HaarCascade(string fileName)
        {
            if (!File.Exists(fileName))
            {
                throw new FileNotFoundException("The Haar cascade file does not exist.", fileName);
            }
            Classifier = new OpenCvSharp.CascadeClassifier(fileName);
            if (Classifier.Empty())
            {
                Classifier.Dispose();
                throw new ArgumentException("The file holds no Haar cascade: " + fileName);
            }
        }

        /// <summary>
        /// Releases the classifier.
        /// </summary>
        protected override void DisposeObject()
        {
            Classifier?.Dispose();
            base.DisposeObject();
        }
    }

    /// <summary>
    /// Camera calibration functions.
    /// </summary>
    public static class CameraCalibration
    {
        /// <summary>
        /// The inner corners of the chessboard, row by row, or null when it is not found.
        /// </summary>
        public static PointF[] FindChessboardCorners(Image<Gray, byte> image, Size patternSize, CALIB_CB_TYPE flags)
        {
            OpenCvSharp.Point2f[] corners;
            using (var mat = OpenCv.Mat(image))
            {
                return OpenCvSharp.Cv2.FindChessboardCorners(mat, OpenCv.Size(patternSize), out corners, (OpenCvSharp.ChessboardFlags)flags) ? OpenCv.Points(corners) : null;
            }
        }

        /// <summary>
        /// Computes the camera matrix and distortion coefficients into
        /// <paramref name="intrinsicParam"/> from the views of a known pattern; returns the
        /// reprojection error.
        /// </summary>
        public static double CalibrateCamera(MCvPoint3D32f[][] objectPoints, PointF[][] imagePoints, Size imageSize, IntrinsicCameraParameters intrinsicParam, CALIB_TYPE flags, MCvTermCriteria termCriteria, out ExtrinsicCameraParameters[] extrinsicParams)
        {
            double[,] camera = intrinsicParam.IntrinsicMatrix.Data;
            double[] distortion = new double[5];
            OpenCvSharp.Vec3d[] rotations, translations;
            double error = OpenCvSharp.Cv2.CalibrateCamera(
                objectPoints.Select(view => view.Select(p => new OpenCvSharp.Point3f(p.x, p.y, p.z))),
                imagePoints.Select(OpenCv.Points), OpenCv.Size(imageSize), camera, distortion,
                out rotations, out translations, (OpenCvSharp.CalibrationFlags)flags, OpenCv.Criteria(termCriteria));
            for (int i = 0; i < distortion.Length; i++)
            {
                intrinsicParam.DistortionCoeffs.Data[i, 0] = distortion[i];
            }
            extrinsicParams = rotations.Select(r => new ExtrinsicCameraParameters()).ToArray();
            return error;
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
    /// Storage for native sequences: keeps the sequences made in it.
    /// </summary>
    public class MemStorage : UnmanagedObject
    {
        internal readonly List<object> Sequences = new List<object>();
    }

    /// <summary>
    /// The elements of a sequence made by CvInvoke, kept by its storage.
    /// </summary>
    internal sealed class SeqData : UnmanagedObject
    {
        internal Array Elements;
    }

    /// <summary>
    /// A native sequence of <typeparamref name="T"/>; IntPtr.Zero is an empty one.
    /// </summary>
    public class Seq<T> : IEnumerable<T>
        where T : struct
    {
        private readonly T[] _elements;

        /// <summary>
        /// Wraps the sequence at <paramref name="seq"/> kept in <paramref name="storage"/>.
        /// </summary>
        public Seq(IntPtr seq, MemStorage storage)
        {
            _elements = seq == IntPtr.Zero ? new T[0] : (T[])((SeqData)UnmanagedObject.FromPtr(seq)).Elements;
        }

        /// <summary>
        /// Enumerates the elements.
        /// </summary>
        public IEnumerator<T> GetEnumerator()
        {
            return ((IEnumerable<T>)_elements).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
