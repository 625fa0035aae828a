using System;
using System.Collections.Generic;
using Emgu.CV;

namespace Telviren.MachineLearning.BasicTypes
{
    /// <summary>
    /// Finds the features of an image, optionally only where the mask is set.
    /// </summary>
    public interface IDescriptorExtractor
    {
        List<IFeature> ExtractDescriptors(IImage image);
        List<IFeature> ExtractDescriptors(IImage image, IntPtr mask);
    }
}
