// Stand-in for Emgu CV 2.x: optical flow, handed on to OpenCvSharp4 (OpenCv.cs).
using System.Drawing;
using Emgu.CV.Structure;

namespace Emgu.CV
{
    /// <summary>
    /// Optical flow functions.
    /// </summary>
    public static class OpticalFlow
    {
        /// <summary>
        /// Pyramidal Lucas-Kanade tracking of prevFeatures from prev into curr: currFeatures are
        /// the found positions, status is 1 where a point was found and trackError its error.
        /// </summary>
        public static void PyrLK(Image<Gray, byte> prev, Image<Gray, byte> curr, PointF[] prevFeatures, Size winSize, int level, MCvTermCriteria criteria, out PointF[] currFeatures, out byte[] status, out float[] trackError)
        {
            var found = new OpenCvSharp.Point2f[0];
            using (var from = OpenCv.Mat(prev))
            using (var to = OpenCv.Mat(curr))
            {
                OpenCvSharp.Cv2.CalcOpticalFlowPyrLK(from, to, OpenCv.Points(prevFeatures), ref found, out status, out trackError, OpenCv.Size(winSize), level, OpenCv.Criteria(criteria));
            }
            currFeatures = OpenCv.Points(found);
        }
    }
}
