// Stand-in for Emgu CV 2.x: optical flow. Plain: no point is tracked.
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
        /// Pyramidal Lucas-Kanade tracking. Stand-in: no point is found; currFeatures repeats
        /// prevFeatures, every status is 0 and every error is float.MaxValue.
        /// </summary>
        public static void PyrLK(Image<Gray, byte> prev, Image<Gray, byte> curr, PointF[] prevFeatures, Size winSize, int level, MCvTermCriteria criteria, out PointF[] currFeatures, out byte[] status, out float[] trackError)
        {
            currFeatures = (PointF[])prevFeatures.Clone();
            status = new byte[prevFeatures.Length];
            trackError = new float[prevFeatures.Length];
            for (int i = 0; i < trackError.Length; i++)
            {
                trackError[i] = float.MaxValue;
            }
        }
    }
}
