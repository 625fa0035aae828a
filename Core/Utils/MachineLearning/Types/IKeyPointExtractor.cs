using System;
using System.Collections.Generic;
using System.Drawing;
using Emgu.CV;

namespace Core.Utils.MachineLearning.Types
{
    /// <summary>
    /// Finds the keypoint positions of an image, optionally only where the mask is set.
    /// </summary>
    public interface IKeyPointExtractor
    {
        List<PointF> ExtractKeyPoints(IImage image);
        List<PointF> ExtractKeyPoints(IImage image, IntPtr mask);
    }
}
