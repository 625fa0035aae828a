// Stand-in for Emgu CV 2.x: the boundary to OpenCvSharp4, which does the vision algorithms.
// Images become Mat headers over their own pinned pixels (no copy); points, sizes, termination
// criteria and descriptors are converted here.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Emgu.CV.Structure;
using Cv = OpenCvSharp;

namespace Emgu.CV
{
    internal static class OpenCv
    {
        /// <summary>
        /// A Mat over the ROI of the image's pixels, valid while the image is neither disposed nor
        /// collected.
        /// </summary>
        internal static Cv.Mat Mat<TColor, TDepth>(Image<TColor, TDepth> image)
            where TColor : struct, IColor
            where TDepth : new()
        {
            var data = image.Data;
            int depth = typeof(TDepth) == typeof(byte) ? Cv.MatType.CV_8U : typeof(TDepth) == typeof(float) ? Cv.MatType.CV_32F : Cv.MatType.CV_64F;
            using (var whole = Cv.Mat.FromPixelData(data.GetLength(0), data.GetLength(1), depth + ((data.GetLength(2) - 1) << 3), image.MIplImage.imageData))
            {
                Rectangle r = image.ROI;
                return whole.SubMat(new Cv.Rect(r.X, r.Y, r.Width, r.Height));
            }
        }

        /// <summary>
        /// The result of <paramref name="f"/> for each channel of the image's ROI, as Emgu CV
        /// gives one result per channel.
        /// </summary>
        internal static T[] PerChannel<TColor, TDepth, T>(Image<TColor, TDepth> image, Func<Cv.Mat, int, T> f)
            where TColor : struct, IColor
            where TDepth : new()
        {
            using (Cv.Mat mat = Mat(image))
            {
                var result = new T[mat.Channels()];
                for (int k = 0; k < result.Length; k++)
                {
                    using (var channel = new Cv.Mat())
                    {
                        Cv.Cv2.ExtractChannel(mat, channel, k);
                        result[k] = f(channel, k);
                    }
                }
                GC.KeepAlive(image);
                return result;
            }
        }

        internal static Cv.Point2f[] Points(IEnumerable<PointF> points)
        {
            return points.Select(p => new Cv.Point2f(p.X, p.Y)).ToArray();
        }

        internal static PointF[] Points(IEnumerable<Cv.Point2f> points)
        {
            return points.Select(p => new PointF(p.X, p.Y)).ToArray();
        }

        internal static Cv.Size Size(Size size)
        {
            return new Cv.Size(size.Width, size.Height);
        }

        /// <summary>
        /// Criteria without a type (MCvTermCriteria's default) leave the choice to OpenCV.
        /// </summary>
        internal static Cv.TermCriteria? Criteria(MCvTermCriteria criteria)
        {
            return criteria.type == 0 ? (Cv.TermCriteria?)null : new Cv.TermCriteria((Cv.CriteriaTypes)criteria.type, criteria.max_iter, criteria.epsilon);
        }

        /// <summary>
        /// A key point of OpenCV as Emgu CV's.
        /// </summary>
        internal static MKeyPoint KeyPoint(Cv.KeyPoint k)
        {
            return new MKeyPoint { Point = new PointF(k.Pt.X, k.Pt.Y), Size = k.Size, Angle = k.Angle, Response = k.Response, Octave = k.Octave, ClassId = k.ClassId };
        }

        /// <summary>
        /// The descriptors, one a row, as a float Mat.
        /// </summary>
        internal static Cv.Mat Descriptors(IList<float[]> rows)
        {
            var mat = new Cv.Mat(rows.Count, rows.Count == 0 ? 0 : rows[0].Length, Cv.MatType.CV_32FC1);
            mat.SetArray(rows.SelectMany(row => row).ToArray());
            return mat;
        }

        /// <summary>
        /// The rows of a float Mat.
        /// </summary>
        internal static float[][] Rows(Cv.Mat descriptors)
        {
            float[] all;
            descriptors.GetArray(out all);
            var rows = new float[descriptors.Rows][];
            for (int i = 0; i < rows.Length; i++)
            {
                rows[i] = new float[descriptors.Cols];
                Array.Copy(all, i * rows[i].Length, rows[i], 0, rows[i].Length);
            }
            return rows;
        }
    }
}
