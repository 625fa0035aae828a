// Stand-in for Emgu CV 2.x (Emgu.CV.Features2D): SURF detection and feature matching are plain:
// no features are found and no matches are made.
using Emgu.CV.Structure;
using Emgu.Util;

namespace Emgu.CV.Features2D
{
    /// <summary>
    /// A key point and its descriptor.
    /// </summary>
    public struct ImageFeature<TDescriptor>
        where TDescriptor : struct
    {
        /// <summary>The key point.</summary>
        public MKeyPoint KeyPoint;
        /// <summary>The descriptor.</summary>
        public TDescriptor[] Descriptor;
    }

    /// <summary>
    /// SURF detector (stand-in: finds nothing).
    /// </summary>
    public class SURFDetector : DisposableObject
    {
        /// <summary>
        /// Creates a detector with the given settings.
        /// </summary>
        public SURFDetector(MCvSURFParams detectorParameters)
        {
        }

        /// <summary>
        /// Stand-in: returns no features.
        /// </summary>
        public ImageFeature<float>[] DetectFeatures(Image<Gray, byte> image, Image<Gray, byte> mask)
        {
            return new ImageFeature<float>[0];
        }

        /// <summary>
        /// Nothing to release.
        /// </summary>
        protected override void DisposeObject()
        {
        }
    }

    /// <summary>
    /// Matches observed features against model features (stand-in: makes no matches).
    /// </summary>
    public class Features2DTracker<TDescriptor>
        where TDescriptor : struct
    {
        /// <summary>
        /// Creates a tracker for the model features.
        /// </summary>
        public Features2DTracker(ImageFeature<TDescriptor>[] modelFeatures)
        {
        }

        /// <summary>
        /// Stand-in: returns no matches.
        /// </summary>
        public MatchedImageFeature[] MatchFeature(ImageFeature<TDescriptor>[] observedFeatures, int k)
        {
            return new MatchedImageFeature[0];
        }

        /// <summary>
        /// Stand-in: keeps no match.
        /// </summary>
        public static MatchedImageFeature[] VoteForUniqueness(MatchedImageFeature[] matchedFeatures, double uniquenessThreshold)
        {
            return new MatchedImageFeature[0];
        }

        /// <summary>
        /// Stand-in: keeps no match.
        /// </summary>
        public static MatchedImageFeature[] VoteForSizeAndOrientation(MatchedImageFeature[] matchedFeatures, double scaleIncrement, int rotationBins)
        {
            return new MatchedImageFeature[0];
        }

        /// <summary>
        /// An observed feature and the model features most like it.
        /// </summary>
        public struct MatchedImageFeature
        {
            /// <summary>The observed feature.</summary>
            public ImageFeature<TDescriptor> ObservedFeature;
            /// <summary>The model features, nearest first.</summary>
            public SimilarFeature[] SimilarFeatures;
        }

        /// <summary>
        /// A model feature and its descriptor distance.
        /// </summary>
        public struct SimilarFeature
        {
            /// <summary>The model feature.</summary>
            public ImageFeature<TDescriptor> Feature;
            /// <summary>The descriptor distance.</summary>
            public double Distance;
        }
    }
}
