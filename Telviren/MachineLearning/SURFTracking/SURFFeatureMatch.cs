/*
 * Pairs one feature with its counterpart in another image and the descriptor distance between
 * them; the tracker sets Source from its model list and Match from its observed list.
 */
using Telviren.MachineLearning.BasicTypes;

namespace Telviren.MachineLearning.SURFTracking
{
    public class SURFFeatureMatch : IFeatureMatch
    {
        public SURFFeatureMatch()
        { }

        public SURFFeatureMatch(SURFFeature source, SURFFeature match, double distance)
        {
            Source = source;
            Match = match;
            Distance = distance;
        }

        public IFeature Source { get; set; }
        public IFeature Match { get; set; }
        public double Distance { get; set; }
    }
}
