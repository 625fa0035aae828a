using System.Collections.Generic;

namespace Telviren.MachineLearning.BasicTypes
{
    /// <summary>
    /// Matches the features of one image against those of another.
    /// </summary>
    public interface IFeatureTracker
    {
        List<IFeatureMatch> TrackFeatures(List<IFeature> lhsFeatures, List<IFeature> rhsFeatures);
    }
}
