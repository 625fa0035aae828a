// Stand-in for Emgu CV 2.x: the CvInvoke functions the project calls. The IntPtr arguments are
// the Ptr handles of stand-in images and matrices; resize, remap, normalise and text drawing are
// done in managed code, SURF extraction hands on to OpenCvSharp4 (SURFDetector).
using System;
using System.Drawing;
using System.Linq;
using Emgu.CV.CvEnum;
using Emgu.CV.Structure;
using Emgu.Util;

namespace Emgu.CV
{
    /// <summary>
    /// OpenCV's C functions.
    /// </summary>
    public static class CvInvoke
    {
        /// <summary>
        /// Scales the source ROI into the destination ROI (same colour and depth).
        /// </summary>
        public static void cvResize(IntPtr src, IntPtr dst, INTER interpolation)
        {
            Pixels(dst).ResizeFrom(UnmanagedObject.FromPtr(src), interpolation != INTER.CV_INTER_NN);
        }

        /// <summary>
        /// dst(x, y) = src(mapx(x, y), mapy(x, y)); flags is an INTER value plus WARP flags.
        /// Without CV_WARP_FILL_OUTLIERS, pixels that map outside the source are left unchanged.
        /// </summary>
        public static void cvRemap(IntPtr src, IntPtr dst, IntPtr mapx, IntPtr mapy, int flags, MCvScalar fillval)
        {
            Pixels(dst).RemapFrom(UnmanagedObject.FromPtr(src), Map(mapx), Map(mapy), flags, fillval);
        }

        /// <summary>
        /// CV_MINMAX: stretches the source linearly so its minimum becomes min(a, b) and its
        /// maximum max(a, b). The mask must be IntPtr.Zero.
        /// </summary>
        public static void cvNormalize(IntPtr src, IntPtr dst, double a, double b, NORM_TYPE normType, IntPtr mask)
        {
            if (normType != NORM_TYPE.CV_MINMAX || mask != IntPtr.Zero)
            {
                throw new NotSupportedException("Only CV_MINMAX without a mask is supported.");
            }
            Pixels(dst).NormalizeFrom(UnmanagedObject.FromPtr(src), a, b);
        }

        /// <summary>
        /// Draws text whose baseline starts at org, in the colour's channels.
        /// </summary>
        public static void cvPutText(IntPtr img, string text, Point org, ref MCvFont font, MCvScalar color)
        {
            Pixels(img).PutText(text, org, font, color);
        }

        /// <summary>
        /// Finds the SURF points of a Gray byte image (where the mask, if any, is not 0): keypoints
        /// becomes a sequence of MCvSURFPoint kept in the storage. Descriptors are not made (the
        /// project's calls ask for none) and stay IntPtr.Zero, which a Seq reads as empty.
        /// </summary>
        public static void cvExtractSURF(IntPtr image, IntPtr mask, ref IntPtr keypoints, ref IntPtr descriptors, IntPtr storage, MCvSURFParams parameters, int useProvidedKeyPoints)
        {
            Features2D.ImageFeature<float>[] found;
            using (var surf = new Features2D.SURFDetector(parameters))
            {
                found = surf.DetectFeatures((Image<Gray, byte>)UnmanagedObject.FromPtr(image), mask == IntPtr.Zero ? null : (Image<Gray, byte>)UnmanagedObject.FromPtr(mask));
            }
            var seq = new SeqData { Elements = found.Select(f => new MCvSURFPoint { pt = f.KeyPoint.Point }).ToArray() };
            ((MemStorage)UnmanagedObject.FromPtr(storage)).Sequences.Add(seq);
            keypoints = seq.Ptr;
            descriptors = IntPtr.Zero;
        }

        private static IPixelArray Pixels(IntPtr ptr)
        {
            IPixelArray pixels = UnmanagedObject.FromPtr(ptr) as IPixelArray;
            if (pixels == null)
            {
                throw new ArgumentException("The pointer does not refer to an image.");
            }
            return pixels;
        }

        private static Matrix<float> Map(IntPtr ptr)
        {
            Matrix<float> map = UnmanagedObject.FromPtr(ptr) as Matrix<float>;
            if (map == null)
            {
                throw new ArgumentException("A map must be a Matrix<float>.");
            }
            return map;
        }
    }
}
