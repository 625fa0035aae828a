/*
 * Matches two feature lists by converting both to Emgu ImageFeature values, running
 * Features2DTracker with the left list as the model and the right list as the observed set, then
 * filtering by a nearest-neighbour ratio test and by consistency of scale and rotation. Two
 * dictionaries translate the tracker's results back into the caller's objects, so each returned
 * SURFFeatureMatch refers to the original inputs. Mapped objects are cast with as, so a feature
 * that is not a SURFFeature appears as null in its match.
 */
using System.Collections.Generic;
using System.Linq;
using Emgu.CV.Features2D;
using Telviren.MachineLearning.BasicTypes;
using Emgu.CV.Structure;

namespace Telviren.MachineLearning.SURFTracking
{
    public class SURFFeatureTracker : IFeatureTracker
    {
        public List<IFeatureMatch> TrackFeatures(List<IFeature> lhsFeatures, List<IFeature> rhsFeatures)
        {
            List<IFeatureMatch> matches = new List<IFeatureMatch>();

            // A null list on either side yields an empty result rather than an exception.
            if (lhsFeatures == null || rhsFeatures == null)
            {
                return matches;
            }

            // Each input is copied field by field into an ImageFeature, the form Features2DTracker
            // works on; colour values are not carried over.
            ImageFeature<float>[] lhsImageFeatures = (from x in lhsFeatures
                                                     select new ImageFeature<float>
                                                     {
                                                         Descriptor = x.Descriptor,
                                                         KeyPoint = new MKeyPoint
                                                         {
                                                             Angle = x.Angle,
                                                             ClassId = x.ClassId,
                                                             Octave = x.Octave,
                                                             Point = x.Location,
                                                             Response = x.Response,
                                                             Size = x.Size
                                                         }

                                                     }).ToArray();

            ImageFeature<float>[] rhsImageFeatures = (from x in rhsFeatures
                                                     select new ImageFeature<float>
                                                     {
                                                         Descriptor = x.Descriptor,
                                                         KeyPoint = new MKeyPoint
                                                         {
                                                             Angle = x.Angle,
                                                             ClassId = x.ClassId,
                                                             Octave = x.Octave,
                                                             Point = x.Location,
                                                             Response = x.Response,
                                                             Size = x.Size
                                                         }

                                                     }).ToArray();

            // Keyed by the converted ImageFeature so that features returned by the tracker can be
            // traced back to the caller's input at the same index.
            Dictionary<ImageFeature<float>, IFeature> lhsFeatureMapping = new Dictionary<ImageFeature<float>, IFeature>();
            Dictionary<ImageFeature<float>, IFeature> rhsFeatureMapping = new Dictionary<ImageFeature<float>, IFeature>();

            // Index i refers to the same feature in the array and the list, because the array was
            // built from the list in order.
            for (int i = 0; i != lhsFeatures.Count; i++)
            {
                lhsFeatureMapping[lhsImageFeatures[i]] = lhsFeatures[i];
            }

            for (int i = 0; i != rhsFeatures.Count; i++)
            {
                rhsFeatureMapping[rhsImageFeatures[i]] = rhsFeatures[i];
            }

            // The left-hand features form the model that each right-hand feature is searched
            // against.
            Features2DTracker<float> tracker = new Features2DTracker<float>(lhsImageFeatures);

            // Asks for the two nearest model features for each observed feature.
            Features2DTracker<float>.MatchedImageFeature[] matchedFeatures = tracker.MatchFeature(rhsImageFeatures, 2);

            // Drops observed features whose nearest model feature is not clearly closer than the
            // second nearest, using a distance ratio of 0.8.
            matchedFeatures = Features2DTracker<float>.VoteForUniqueness(matchedFeatures, 0.8);
            // Keeps matches that agree with the dominant change in size and orientation between
            // the two sets, with a scale step of 1.5 and 20 rotation bins.
            matchedFeatures = Features2DTracker<float>.VoteForSizeAndOrientation(matchedFeatures, 1.5, 20);

            foreach (Features2DTracker<float>.MatchedImageFeature matchedFeature in matchedFeatures)
            {
                // Only the nearest model feature is a match; the second served the ratio test.
                foreach (Features2DTracker<float>.SimilarFeature similarFeature in matchedFeature.SimilarFeatures.Take(1))
                {
                    // Source is the left-hand model feature and Match the right-hand observed
                    // feature; Distance is the descriptor distance of the nearest match.
                    matches.Add(new SURFFeatureMatch(
                        lhsFeatureMapping[similarFeature.Feature] as SURFFeature,
                        rhsFeatureMapping[matchedFeature.ObservedFeature] as SURFFeature,
                        similarFeature.Distance));
                }

            }

            return matches;
        }
    }
}
