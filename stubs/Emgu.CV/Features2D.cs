// Stand-in for Emgu CV 2.x (Emgu.CV.Features2D): SURF detection and the nearest-neighbour
// matching of descriptors hand on to OpenCvSharp4 (OpenCv.cs); the votes on the matches are made
// here.
using System;
using System.Collections.Generic;
using System.Linq;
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
    /// SURF detector.
    /// </summary>
    public class SURFDetector : DisposableObject
    {
        private readonly OpenCvSharp.XFeatures2D.SURF _surf;

        /// <summary>
        /// Creates a detector with the given settings.
        /// </summary>
        public SURFDetector(MCvSURFParams detectorParameters)
        {
            _surf = OpenCvSharp.XFeatures2D.SURF.Create(detectorParameters.hessianThreshold, 4, 2, detectorParameters.extended != 0);
        }

        /// <summary>
        /// The SURF points of the image's ROI, where the mask (if any) is not 0, with their
        /// descriptors.
        /// </summary>
        public ImageFeature<float>[] DetectFeatures(Image<Gray, byte> image, Image<Gray, byte> mask)
        {
            OpenCvSharp.KeyPoint[] points;
            using (var mat = OpenCv.Mat(image))
            using (var maskMat = mask == null ? null : OpenCv.Mat(mask))
            using (var descriptors = new OpenCvSharp.Mat())
            {
                _surf.DetectAndCompute(mat, maskMat, out points, descriptors);
                float[][] rows = OpenCv.Rows(descriptors);
                return points.Select((p, i) => new ImageFeature<float> { KeyPoint = OpenCv.KeyPoint(p), Descriptor = rows[i] }).ToArray();
            }
        }

        /// <summary>
        /// Releases the detector.
        /// </summary>
        protected override void DisposeObject()
        {
            _surf.Dispose();
        }
    }

    /// <summary>
    /// Matches observed features against model features by the distance of their descriptors.
    /// </summary>
    public class Features2DTracker<TDescriptor>
        where TDescriptor : struct
    {
        private readonly ImageFeature<TDescriptor>[] _modelFeatures;

        /// <summary>
        /// Creates a tracker for the model features.
        /// </summary>
        public Features2DTracker(ImageFeature<TDescriptor>[] modelFeatures)
        {
            _modelFeatures = modelFeatures;
        }

        /// <summary>
        /// For each observed feature, the <paramref name="k"/> model features nearest to it
        /// (Euclidean distance of the descriptors), nearest first. Descriptors are floats.
        /// </summary>
        public MatchedImageFeature[] MatchFeature(ImageFeature<TDescriptor>[] observedFeatures, int k)
        {
            if (_modelFeatures.Length == 0 || observedFeatures.Length == 0)
            {
                return new MatchedImageFeature[0];
            }
            using (var model = OpenCv.Descriptors(_modelFeatures.Select(f => (float[])(object)f.Descriptor).ToList()))
            using (var observed = OpenCv.Descriptors(observedFeatures.Select(f => (float[])(object)f.Descriptor).ToList()))
            using (var matcher = new OpenCvSharp.BFMatcher(OpenCvSharp.NormTypes.L2))
            {
                return matcher.KnnMatch(observed, model, k).Select((nearest, i) => new MatchedImageFeature
                {
                    ObservedFeature = observedFeatures[i],
                    SimilarFeatures = nearest.Select(m => new SimilarFeature { Feature = _modelFeatures[m.TrainIdx], Distance = m.Distance }).ToArray()
                }).ToArray();
            }
        }

        /// <summary>
        /// Keeps the matches whose nearest model feature is clearly nearer than the second:
        /// distance ratio at most <paramref name="uniquenessThreshold"/>. A match with a single
        /// model feature has none to compete with and is kept.
        /// </summary>
        public static MatchedImageFeature[] VoteForUniqueness(MatchedImageFeature[] matchedFeatures, double uniquenessThreshold)
        {
            return matchedFeatures.Where(m => m.SimilarFeatures.Length > 0 && (m.SimilarFeatures.Length == 1
                || m.SimilarFeatures[0].Distance <= uniquenessThreshold * m.SimilarFeatures[1].Distance)).ToArray();
        }

        /// <summary>
        /// Each match votes with its nearest model feature for a scale bin (the size ratio in steps
        /// of <paramref name="scaleIncrement"/>) and a rotation bin (the angle difference in
        /// <paramref name="rotationBins"/> parts of the circle); a match is kept when both of its
        /// bins hold at least half the votes of the fullest bin.
        /// </summary>
        public static MatchedImageFeature[] VoteForSizeAndOrientation(MatchedImageFeature[] matchedFeatures, double scaleIncrement, int rotationBins)
        {
            var scales = matchedFeatures.Select(m => (int)Math.Round(Math.Log(m.ObservedFeature.KeyPoint.Size / m.SimilarFeatures[0].Feature.KeyPoint.Size) / Math.Log(scaleIncrement))).ToArray();
            var rotations = matchedFeatures.Select(m => ((int)Math.Round((m.ObservedFeature.KeyPoint.Angle - m.SimilarFeatures[0].Feature.KeyPoint.Angle) * rotationBins / 360.0) % rotationBins + rotationBins) % rotationBins).ToArray();
            Func<int[], Dictionary<int, int>> votes = bins => bins.GroupBy(b => b).ToDictionary(g => g.Key, g => g.Count());
            Dictionary<int, int> scaleVotes = votes(scales), rotationVotes = votes(rotations);
            return matchedFeatures.Where((m, i) => 2 * scaleVotes[scales[i]] >= scaleVotes.Values.Max() && 2 * rotationVotes[rotations[i]] >= rotationVotes.Values.Max()).ToArray();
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
