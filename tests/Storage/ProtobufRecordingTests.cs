/*
 * Writes small protobuf recordings into temporary folders and reads them back through
 * ProtobufStorageReaderClient. Image and Fix build messages stamped as offsets from T0. Open saves
 * a default camera setup, opens the folder and blocks until StorageReadyEvent fires, so
 * GetGPSPositions and GotoFrame are only called on a loaded recording. Frames arrive on another
 * thread through NewFrameEvent, are queued in a BlockingCollection, and each test takes them with
 * a timeout. The tests cover playback frame by frame, camera numbers taken from file names,
 * merging two recordings, positions placed between fixes, and video of codecs other than MJPEG.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Threading;
using Core.Models.Types;
using Core.Storage;
using Core.Storage.Reader;
using Core.Storage.Reader.Types;
using Core.Utils.Types;
using Telviren.SDK.Data.FileFormat;
using Telviren.SDK.Decoding.Interfaces.Media;
using Xunit;
using Message = Telviren.SDK.Data.FileFormat.Message;

namespace Tests.Storage
{
    public class ProtobufRecordingTests
    {
        /// <summary>
        /// Fixed UTC base time; every message stamp is T0 plus some seconds, so the assertions can
        /// recompute the expected stamps.
        /// </summary>
        private static readonly DateTime T0 = new DateTime(2020, 5, 1, 12, 0, 0, DateTimeKind.Utc);

        /// <summary>
        /// Builds one camera message holding a single one-byte MJPEG video whose byte is content,
        /// so a frame read back can be matched to the message it came from; with no latitude the
        /// message carries no position at all.
        /// </summary>
        private static Message Image(double seconds, byte content, double? latitude = null, double longitude = 6.0)
        {
            return new Message
            {
                SourceId = "camera",
                UtcTime = new UtcTimeCoordinate { Ticks = T0.AddSeconds(seconds).Ticks },
                Position = latitude == null ? null : new GeographicCoordinate { Latitude = latitude, Longitude = longitude },
                Videos = new List<Video> { new Video { Data = new[] { content }, VideoCodec = new VideoCodec { Codec = CodecID.MJPEG } } }
            };
        }

        /// <summary>
        /// Builds a message with only a time and a position, with no source and no video, so a
        /// stream of these supplies GPS fixes only.
        /// </summary>
        private static Message Fix(double seconds, double latitude, double longitude)
        {
            return new Message
            {
                UtcTime = new UtcTimeCoordinate { Ticks = T0.AddSeconds(seconds).Ticks },
                Position = new GeographicCoordinate { Latitude = latitude, Longitude = longitude }
            };
        }

        private static ProtobufStorageReaderClient Open(string dir, ManualResetEventSlim ready, TestLadybugContextProvider ladybug)
        {
            CameraServerConfiguration.Save(new CameraServerConfiguration(), dir, "setup.hsf");
            var client = new ProtobufStorageReaderClient(new ProtobufStorageReader(), ladybug, null);
            // Subscribed before OpenRecording so that a ready signal raised while loading is not
            // missed.
            client.StorageReadyEvent += ready.Set;
            Assert.True(client.OpenRecording(dir, false, true));
            // Loading finishes on its own thread; the twenty-second bound makes a stuck load fail
            // the test instead of hanging it.
            Assert.True(ready.Wait(20000), "the recording was not loaded");
            return client;
        }

        [Fact]
        public void RecordingIsReadBackFrameByFrame()
        {
            var dir = StorageFiles.NewFolder();
            // The stream's images carry no camera number: it comes from the file name.
            StorageFiles.WriteStream(Path.Combine(dir, "cam2.dat"), Image(0, 1, 52.0), Image(1, 2, 52.001), Image(2, 3, 52.002));

            using (var ladybug = new TestLadybugContextProvider())
            using (var ready = new ManualResetEventSlim())
            {
                var client = Open(dir, ready, ladybug);
                var frames = new BlockingCollection<List<TelvirenObject>>();
                // GotoFrame raises frames on another thread; the blocking collection passes them
                // to the loop below.
                client.NewFrameEvent += frames.Add;

                var locations = client.GetGPSPositions().Rows.Cast<DataRow>();
                // One location row per image, in stream order, with each latitude taken from that
                // image's own position.
                Assert.Equal(new[] { 52.0, 52.001, 52.002 }, locations.Select(l => (double)l["Lattitude"]).ToArray());

                for (int i = 0; i < 3; i++)
                {
                    client.GotoFrame(GotoFrameModes.IndexedFrame, i);
                    List<TelvirenObject> frame;
                    Assert.True(frames.TryTake(out frame, 10000), "no frame " + i);
                    var image = Assert.Single(frame.OfType<ProtobufSerializebleImage>());
                    Assert.Equal(2, image.cam);
                    Assert.Equal(new[] { (byte)(i + 1) }, image.imageData);
                    // GrabberStamp is the message's UtcTime, so frame 1 is stamped T0 plus one
                    // second.
                    Assert.Equal(T0.AddSeconds(i), image.GrabberStamp);
                    // Compared to nine decimal places because 52.0 + 0.001 * i is a floating-point
                    // sum that need not equal the stored value exactly.
                    Assert.Equal(52.0 + 0.001 * i, Assert.Single(frame.OfType<SerializebleGPSInfo>()).lattitude, 9);
                }
                client.Close();
            }
        }

        [Fact]
        public void FramesCarryNoGpsSentenceSoTheRecordingMergerPairsNoneOfThem()
        {
            // Both folders get the same two-image stream, and each is opened and closed once
            // before the merge reads them.
            var dirs = new[] { StorageFiles.NewFolder(), StorageFiles.NewFolder() };
            foreach (var dir in dirs)
            {
                StorageFiles.WriteStream(Path.Combine(dir, "cam1.dat"), Image(0, 1, 52.0), Image(1, 2, 52.001));
                using (var ladybug = new TestLadybugContextProvider())
                using (var ready = new ManualResetEventSlim())
                    Open(dir, ready, ladybug).Close();
            }

            // The merger pairs frames with equal sentences, from the frames lists the reader saved.
            var merged = new DirectoryInfo(Path.Combine(dirs[0], "merged"));
            // AS_IS style, with the first folder given before the second; the result goes to a
            // merged folder inside the first.
            new Core.Visualizers.RecordingMerger.FramesDatasetMerger(merged, new DirectoryInfo(dirs[0]), new DirectoryInfo(dirs[1]),
                Core.Visualizers.RecordingMerger.FramesDatasetMerger.MergeStyle.AS_IS).Merge();
            var set = new Core.Models.FramesDataSet();
            set.ReadXml(Path.Combine(merged.FullName, "frames.xml"));
            Assert.Equal(2, set.Image.Rows.Count);
        }

        [Fact]
        public void FramesJoinCamerasAndTakePositionsAlongTheTrack()
        {
            var dir = StorageFiles.NewFolder();
            // The second camera's images are stamped 10 ms after the first camera's, and the test
            // expects each pair to be joined under one location.
            StorageFiles.WriteStream(Path.Combine(dir, "cam1.dat"), Image(0, 10), Image(1, 11), Image(2, 12));
            StorageFiles.WriteStream(Path.Combine(dir, "cam2.dat"), Image(0.01, 20), Image(1.01, 21), Image(2.01, 22));
            // Fixes only at the first and the last frame, heading east.
            StorageFiles.WriteStream(Path.Combine(dir, "gps.dat"), Fix(0, 52.0, 6.0), Fix(2, 52.0, 6.002));

            using (var ladybug = new TestLadybugContextProvider())
            using (var ready = new ManualResetEventSlim())
            {
                var client = Open(dir, ready, ladybug);
                var locations = client.GetGPSPositions();
                // Image rows sit in a sibling table of the same DataSet and point to their
                // location through the Location column, which holds the location's GUID.
                var images = locations.DataSet.Tables["Image"].Rows.Cast<DataRow>();

                // The images carry no position, so each is placed between the two fixes by time:
                // at 1 s of 2 the longitude is 6.0 + 0.5 * 0.002 = 6.001; rounding to nine places
                // absorbs floating-point error.
                Assert.Equal(new[] { 6.0, 6.001, 6.002 }, locations.Rows.Cast<DataRow>().Select(l => Math.Round((double)l["Longtitude"], 9)).ToArray());
                foreach (DataRow location in locations.Rows)
                {
                    // Latitude stays at 52.0 while longitude grows, so every location faces due
                    // east, a heading of 90 degrees.
                    Assert.Equal(90.0, (double)location["Heading"], 3);
                    // File names are sorted so the comparison does not depend on the order of the
                    // image rows.
                    var files = images.Where(i => i["Location"].Equals(location["GUID"])).Select(i => (string)i["File"]).OrderBy(f => f);
                    Assert.Equal(new[] { "cam1.dat", "cam2.dat" }, files.ToArray());
                }
                client.Close();
            }
        }
        [Fact]
        public void VideoFramesOfOtherCodecsArriveAsStreamsWithTheirCodec()
        {
            var dir = StorageFiles.NewFolder();
            // An H264 video with camera index 4, YUV420P, 640 by 480 and a 1/25 time base is not
            // MJPEG, so the reader hands it on as a stream instead of an image.
            var frame = Image(0, 7, 52.0);
            frame.Videos[0].CameraIndex = 4;
            frame.Videos[0].VideoCodec = new VideoCodec { Codec = CodecID.H264, PixelFormat = PixelFormat.PIX_FMT_YUV420P, Width = 640, Height = 480, CodedWidth = 640, CodedHeight = 480 };
            frame.Videos[0].TimeBase = new TimeBase { Numerator = 1, Denominator = 25 };
            StorageFiles.WriteStream(Path.Combine(dir, "video.dat"), frame);

            using (var ladybug = new TestLadybugContextProvider())
            using (var ready = new ManualResetEventSlim())
            {
                var client = Open(dir, ready, ladybug);
                var frames = new BlockingCollection<List<TelvirenObject>>();
                client.NewFrameEvent += frames.Add;
                client.GotoFrame(GotoFrameModes.IndexedFrame, 0);
                List<TelvirenObject> objects;
                Assert.True(frames.TryTake(out objects, 10000), "no frame");

                var stream = Assert.Single(objects.OfType<ProtobufSerializebleStream>());
                // The stream's camera is the video's CameraIndex, since the file name video.dat
                // carries no camera number.
                Assert.Equal(4, stream.cam);
                Assert.Equal(new byte[] { 7 }, stream.imageData);
                Assert.True(stream.keyframe);
                Assert.Equal(CodecID.H264, stream.codec.codecID);
                // The message only set a codec id; the reader fills in the video media type.
                Assert.Equal(CodecType.AVMEDIA_TYPE_VIDEO, stream.codec.codecType);
                Assert.Equal(640, stream.codec.width);
                Assert.Equal(25, stream.codec.rational.den);
                // An empty extradata block arrives as none.
                Assert.Null(stream.codec.extradata);
                client.Close();
            }
        }
    }
}
