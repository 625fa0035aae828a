using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Core.Utils.Decoding.Decoders;
using Core.Utils.Types;
using Telviren.DataHandling.ORM.BasicTypes;
using Telviren.DataHandling.ORM.Converters;
using Telviren.DataHandling.SQLite;
using Telviren.MachineLearning.BasicTypes;
using Telviren.MachineLearning.SURFTracking;
using Telviren.Vision.FeatureExtraction;
using Telviren.Vision.FeatureMatching;
using Xunit;

namespace Tests.Imaging
{
    public class FeatureMatchingTests
    {
        private static LordeTec Frame(Color color)
        {
            using (var bmp = new Bitmap(32, 24))
            {
                using (var g = Graphics.FromImage(bmp))
                {
                    g.Clear(color);
                    g.FillRectangle(Brushes.Black, 8, 8, 8, 8);
                }
                return LordeTecTools.FromBitmap(bmp);
            }
        }

        [Fact]
        public void FeaturesOfTwoImagesAreMatchedAndStoredWithTheirKeys()
        {
            var extractor = new SURFHelper(500);
            var imageFeatures = new List<List<IFeature>> { extractor.Extract(Frame(Color.White)), extractor.Extract(Frame(Color.Gray)) };

            using (var provider = new SQLitePersistenceProvider())
            {
                provider.OpenInMemory();
                provider.PrepareForType<PersistableSurfFeature>();
                for (int frame = 1; frame <= 2; frame++)
                {
                    // The SURF stand-in finds nothing, so two features per image are added as the
                    // detector would hand them over.
                    imageFeatures[frame - 1].Add(new SURFFeature { Location = new PointF(frame, 5), Descriptor = new float[] { frame, 0 }, Red = 255 });
                    imageFeatures[frame - 1].Add(new SURFFeature { Location = new PointF(frame, 9), Descriptor = new float[] { frame, 1 }, Size = 3 });
                    foreach (IFeature feature in imageFeatures[frame - 1])
                    {
                        provider.Insert(feature.ConvertTo(0, frame));
                    }
                }
                var matcher = new FeatureMatchAndStore { DataHandler = provider, StartFrame = 1, StopFrame = 2, NrOfComparisons = 1 };
                var compared = new List<int>();
                matcher.NotifySubMatch = compared.Add;

                // Frame 1 against frame 2: the tracker stand-in matches nothing, so nothing is stored.
                matcher.Process();
                Assert.Equal(new[] { 1 }, compared);
                Assert.True(matcher.Stop);

                matcher.CurrentFrame = 1;
                List<IFeature> first = matcher.GetFeatures(1, 0);
                List<IFeature> second = matcher.GetFeatures(2, 0);
                Assert.Equal(255, first[0].Red);
                Assert.Equal(new float[] { 2, 1 }, second[1].Descriptor);
                matcher.Store(new List<IFeatureMatch> { new SURFFeatureMatch((SURFFeature)first[1], (SURFFeature)second[0], 0.25) }, 2);

                PersistableFeatureMatch stored = provider.CreateCriteria<PersistableFeatureMatch>().List().Single();
                Assert.Equal(2, stored.FirstKey);
                Assert.Equal(1, stored.FirstFrameId);
                Assert.Equal(3, stored.SecondKey);
                Assert.Equal(2, stored.SecondFrameId);
                Assert.Equal(0.25, stored.Distance);
            }
        }

        [Fact]
        public void FrameWithoutFeaturesEndsTheRun()
        {
            var matcher = new FeatureMatchAndStore();
            var some = new List<IFeature> { new SURFFeature { Descriptor = new float[] { 1 } } };

            Assert.Empty(matcher.MatchFeatures(some, new List<IFeature>()));
            Assert.False(matcher.Stop);
            Assert.Empty(matcher.MatchFeatures(new List<IFeature>(), some));
            Assert.True(matcher.Stop);
        }
    }
}
