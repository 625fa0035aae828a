/*
 * Detects SURF key points in an image through the native cvExtractSURF call and returns only their
 * pixel positions, using the parameters given to the constructor; the one-argument overload passes
 * a null mask.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Emgu.CV.Structure;
using Emgu.CV;
using Emgu.Util;
using Telviren.MachineLearning.SURFTracking;
using Core.Utils.MachineLearning.Types;
using System.Drawing;

namespace Core.Utils.MachineLearning.SURFTracker
{
    public class SURFKeyPointExtractor : IKeyPointExtractor
    {
        private MCvSURFParams _params;
        public SURFKeyPointExtractor(MCvSURFParams param)
        {
            _params = param;
        }

        //IKeyPointExtractor
        public List<PointF> ExtractKeyPoints(IImage image)
        {
            return ExtractKeyPoints(image, IntPtr.Zero);
        }

        //IKeyPointExtractor
        public List<PointF> ExtractKeyPoints(IImage image, IntPtr mask)
        {
            List<Telviren.MachineLearning.BasicTypes.IFeature> list = new List<Telviren.MachineLearning.BasicTypes.IFeature>();

            using (MemStorage stor = new MemStorage())
            {
                IntPtr intptr = IntPtr.Zero;
                IntPtr seqptr = IntPtr.Zero;
                MCvSURFParams surfParams = _params;
                int i = 0;
                // The final 0 asks the call to detect key points itself rather than reuse supplied
                // ones; the resulting sequence is allocated inside stor.
                CvInvoke.cvExtractSURF(image.Ptr, mask, ref seqptr, ref intptr, stor.Ptr, surfParams, i);

                Seq<MCvSURFPoint> kpts = new Seq<MCvSURFPoint>(seqptr, stor);

                // ToList copies the points out before the using block disposes stor, which owns
                // the memory kpts reads from.
                return kpts.Select(kp => kp.pt).ToList();
            }
        }
    }
}
