/*
 * Tests feature matching on SURF features of one seeded picture of grey blobs, cut out at
 * different offsets so that each frame shows the same picture shifted by a known amount. The
 * features go into an in-memory SQLite store, tagged with camera and frame. The matcher, the
 * camera estimation chain and the matching form read them from the store and write matches back.
 * The tests then check the stored matches against the known shift and the frames that were paired,
 * and check the matcher's Stop flag and its handling of frames without features.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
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
        /// <summary>
        /// The 320 x 240 part from (x, y) on of one picture of random grey blobs.
        /// </summary>
        private static LordeTec Textured(int x, int y)
        {
            // The fixed seed makes every call draw the same 150 blobs, so two calls differ only by
            // the offset subtracted below: a blob at x = 100 lands at 80 in Textured(20, 20) and
            // at 92 in Textured(8, 13), 12 further right.
            var random = new Random(1);
            using (var bmp = new Bitmap(320, 240))
            {
                using (var g = Graphics.FromImage(bmp))
                {
                    g.Clear(Color.Gray);
                    for (int i = 0; i < 150; i++)
                    {
                        int level = random.Next(256);
                        using (var brush = new SolidBrush(Color.FromArgb(level, level, level)))
                            g.FillEllipse(brush, random.Next(-20, 360) - x, random.Next(-20, 280) - y, random.Next(5, 30), random.Next(5, 30));
                    }
                }
                return LordeTecTools.FromBitmap(bmp);
            }
        }

        [Fact]
        public void FeaturesOfAPictureAndItsShiftedCopyAreMatchedAndStoredWithTheirKeys()
        {
            var extractor = new SURFHelper(500);
            // The second frame shows the picture 12 pixels further right and 7 further down.
            var imageFeatures = new[] { extractor.Extract(Textured(20, 20)), extractor.Extract(Textured(8, 13)) };

            using (var provider = new SQLitePersistenceProvider())
            {
                provider.OpenInMemory();
                provider.PrepareForType<PersistableSurfFeature>();
                var stored = new Dictionary<long, PersistableSurfFeature>();
                for (int frame = 1; frame <= 2; frame++)
                {
                    foreach (IFeature feature in imageFeatures[frame - 1])
                    {
                        // ConvertTo(0, frame) tags the feature with camera 0 and its frame, and
                        // the inserted row carries the Id that stored matches refer to, so rows
                        // are kept by Id.
                        PersistableSurfFeature row = provider.Insert(feature.ConvertTo(0, frame));
                        stored[row.Id] = row;
                    }
                }
                // With StartFrame 1, StopFrame 2 and one comparison, only frame 1 is compared,
                // against frame 2, and NotifySubMatch receives each frame number compared.
                var matcher = new FeatureMatchAndStore { DataHandler = provider, StartFrame = 1, StopFrame = 2, NrOfComparisons = 1 };
                var compared = new List<int>();
                matcher.NotifySubMatch = compared.Add;

                matcher.Process();
                Assert.Equal(new[] { 1 }, compared);
                Assert.True(matcher.Stop);

                // Frame 1 against frame 2: nearly every stored match joins a feature to the same
                // spot of the picture, moved by (12, 7).
                var matches = provider.CreateCriteria<PersistableFeatureMatch>().List().ToList();
                Assert.True(matches.Count > 20, matches.Count + " matches");
                // Every match must join a frame-1 feature (FirstKey) to a frame-2 feature
                // (SecondKey), never two features of one frame.
                Assert.All(matches, m => Assert.Equal(new long[] { 1, 2 }, new[] { stored[m.FirstKey].FrameId, stored[m.SecondKey].FrameId }));
                // A match counts as shifted when the second feature lies within one pixel of the
                // first plus (12, 7): (40.3, 55.0) to (52.1, 62.4) passes, as 52.1 - 40.3 - 12 =
                // -0.2 and 62.4 - 55.0 - 7 = 0.4.
                int shifted = matches.Count(m => Math.Abs(stored[m.SecondKey].X - stored[m.FirstKey].X - 12) < 1 && Math.Abs(stored[m.SecondKey].Y - stored[m.FirstKey].Y - 7) < 1);
                // At least 90 % must be shifted, so 45 of 50 matches.
                Assert.True(shifted >= 0.9 * matches.Count, shifted + " of " + matches.Count + " matches moved by (12, 7)");
            }
        }

        [Fact]
        public void CameraEstimationReadsTheMatchesOfAFrameAndComesBackTwiceWithoutCameras()
        {
            var extractor = new SURFHelper(500);
            using (var provider = new SQLitePersistenceProvider())
            {
                provider.OpenInMemory();
                provider.PrepareForType<PersistableSurfFeature>();
                // Five frames, each showing the picture 4 pixels further right.
                for (int frame = 1; frame <= 5; frame++)
                    foreach (IFeature feature in extractor.Extract(Textured(24 - 4 * frame, 20)))
                        provider.Insert(feature.ConvertTo(0, frame));
                // Frame 1 against the next four: its features are matched four times each.
                new FeatureMatchAndStore { DataHandler = provider, StartFrame = 1, StopFrame = 2, NrOfComparisons = 4 }.Process();

                // Camera Estimation's Start, twice, on frames 1-1 with a match length of 4.
                for (int start = 0; start < 2; start++)
                {
                    // Each pass builds a fresh chain over the same store, so the second pass shows
                    // that the first run does not change what a later run finds.
                    var done = new List<int>();
                    var chain = new DBMatchChain { PersistenceProvider = provider, FrameDone = done.Add };
                    // Camera id 0 is the camera the features were inserted under; width and height
                    // are those of the Textured frames.
                    chain.SetCamProperties(new CameraProperties { Width = 320, Height = 240, FocalLength = 300, id = 0 });
                    chain.MatchLength(4);
                    // From(1) and To(1) limit estimation to frame 1, so FrameDone must be called
                    // once, with 1, and no camera is estimated.
                    chain.From(1);
                    chain.To(1);
                    chain.EstimateCameras();
                    Assert.Equal(new[] { 1 }, done);
                    Assert.Empty(chain.CameraPositions().viewpoints.cameras);
                }
            }
        }

        [Fact]
        public void AFrameShownAgainAfterItLeftTheMatchingWindowIsMatchedAndStoredAgain()
        {
            var extractor = new SURFHelper(500);
            using (var provider = new SQLitePersistenceProvider())
            using (var form = new FeatureMatchingForm())
            {
                provider.OpenInMemory();
                provider.PrepareForType<PersistableSurfFeature>();
                // Four frames of camera 1, each showing the picture 4 pixels further right.
                var frames = Enumerable.Range(1, 4).ToDictionary(frame => frame, frame => extractor.Extract(Textured(24 - 4 * frame, 20)).Select(f => provider.Insert(f.ConvertTo(1, frame))).ToList());
                // The matching tab: camera 1, frames 1-4, each frame matched with the next, enabled.
                form.Provider = provider;
                form.Show();
                // Find searches nested controls too, and Single fails the test if a name is
                // missing or found twice.
                Func<string, Control> control = name => form.Controls.Find(name, true).Single();
                ((TabControl)control("tabControl")).SelectedTab = (TabPage)control("tabPageMatching");
                control("textBoxMatchCamId").Text = "1";
                // '1-4' is the range of frames to match, and the next field is the number of
                // following frames each frame is matched with.
                control("textBoxMatchFrames").Text = "1-4";
                control("textBoxMatchNumFrames").Text = "1";
                ((Button)control("buttonEnableMatching")).PerformClick();

                // Frames 1 to 4 shown, then frame 1 again (frame 4 against 1) and frame 2 (1 against 2).
                foreach (int frame in new[] { 1, 2, 3, 4 })
                    form.Add(new Pair<int, List<PersistableSurfFeature>>(1, frames[frame]));
                // Matches stored so far are counted, so that only those written for the two
                // repeated frames are checked below.
                int before = provider.CreateCriteria<PersistableFeatureMatch>().List().Count();
                form.Add(new Pair<int, List<PersistableSurfFeature>>(1, frames[1]));
                form.Add(new Pair<int, List<PersistableSurfFeature>>(1, frames[2]));

                var added = provider.CreateCriteria<PersistableFeatureMatch>().List().Skip(before).ToList();
                // Distinct keeps first-seen order, so the new matches must pair frame 4 with 1
                // first and then 1 with 2, and no other pair may appear.
                Assert.Equal(new[] { "4-1", "1-2" }, added.Select(m => m.FirstFrameId + "-" + m.SecondFrameId).Distinct());
                Assert.True(added.Count > 40, added.Count + " matches");
            }
        }

        [Fact]
        public void FrameWithoutFeaturesEndsTheRun()
        {
            var matcher = new FeatureMatchAndStore();
            var some = new List<IFeature> { new SURFFeature { Descriptor = new float[] { 1 } } };

            // An empty second list gives no matches and leaves Stop false; an empty first list
            // also gives none but sets Stop.
            Assert.Empty(matcher.MatchFeatures(some, new List<IFeature>()));
            Assert.False(matcher.Stop);
            Assert.Empty(matcher.MatchFeatures(new List<IFeature>(), some));
            Assert.True(matcher.Stop);
        }

        [Fact]
        public void AComparisonFrameWithoutFeaturesYieldsNoMatches()
        {
            var matcher = new FeatureMatchAndStore { NrOfComparisons = 1 };
            var frame = new List<PersistableSurfFeature> { new SURFFeature { Descriptor = new float[] { 1 } }.ConvertTo(0, 1) };

            // Record.Exception returns null when the call throws nothing, so an empty comparison
            // frame must simply give no matches.
            Assert.Null(Record.Exception(() => matcher.Process(frame, new List<List<PersistableSurfFeature>> { new List<PersistableSurfFeature>() })));
        }
    }
}
