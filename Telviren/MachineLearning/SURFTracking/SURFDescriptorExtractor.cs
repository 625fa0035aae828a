/*
 * Runs Emgu's managed SURF detector over an image and repackages each detected key point and its
 * descriptor as a SURFFeature, returned through the IFeature interface. A detector is built from
 * the constructor's parameters on every call and disposed before the results are converted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Emgu.CV;
using Telviren.MachineLearning.BasicTypes;
using Emgu.Util;
using Emgu.CV.Structure;
using Emgu.CV.Features2D;

namespace Telviren.MachineLearning.SURFTracking
{
    public class SURFDescriptorExtractor : IDescriptorExtractor
    {
        private MCvSURFParams _params;

        public SURFDescriptorExtractor(MCvSURFParams surfParams)
		{
            _params = surfParams;
		}

        public List<IFeature> ExtractDescriptors(IImage image, IntPtr mask)
        {
            ImageFeature<float>[] features;

            using (SURFDetector surfDetector = new SURFDetector(_params))
            {
                try
                {
                    var list = new List<IFeature>();
                    // The image is taken as an 8-bit grayscale image, and null passes no mask to
                    // the detector.
                    features = surfDetector.DetectFeatures(image as Image<Gray, Byte>, null);
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }

            // Each ImageFeature becomes a SURFFeature holding its key point's position, angle,
            // class id, octave, response and size plus the descriptor array; the colour fields
            // stay 0.
            return (from x in features select new SURFFeature 
                                          {
                                              Location = x.KeyPoint.Point, Angle = x.KeyPoint.Angle, 
                                              Descriptor = x.Descriptor, ClassId = x.KeyPoint.ClassId, 
                                              Octave = x.KeyPoint.Octave, Response = x.KeyPoint.Response, Size = x.KeyPoint.Size 
                                          }).Cast<IFeature>().ToList();
        }

        public List<IFeature> ExtractDescriptors(IImage image)
        {
            return this.ExtractDescriptors(image, IntPtr.Zero);
        }
    }
}
