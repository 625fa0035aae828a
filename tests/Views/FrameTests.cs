using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Core.Utils.Frame;
using Core.Utils.Types;
using Xunit;

namespace Tests.Views
{
    public class FrameTests : IDisposable
    {
        private readonly string _path = Path.GetTempFileName();

        public void Dispose()
        {
            File.Delete(_path);
        }

        /// <summary>
        /// A navigation log as the Applanix export writes it: time, distance, lon, lat, alt, roll,
        /// pitch, heading and six standard deviations, tab separated. The stamps are 15 s (the
        /// default correction) after the frame times they belong to.
        /// </summary>
        private FileInfo WriteLog(double lonShift)
        {
            var lines = new List<string> { "# time\tdistance\tlon\tlat\talt\troll\tpitch\theading\tsd...", "not\ta\trecord" };
            for (int i = 0; i < 4; i++)
            {
                double lon = 5 + i * 0.0001 + lonShift;
                lines.Add(string.Join("\t", "12:00:" + (15 + i) + ".500", (i * 7).ToString(), lon.ToString("R", System.Globalization.CultureInfo.InvariantCulture),
                    "52", (10 + i).ToString(), "0.5", "-0.25", (80 + i).ToString(), "0.1", "0.1", "0.2", "0.01", "0.01", "0.02"));
            }
            File.WriteAllLines(_path, lines);
            return new FileInfo(_path);
        }

        private static List<Frame> Frames(params int[] seconds)
        {
            return seconds.Select(s => (Frame)new Display3DFrame
            {
                TravelDate = new DateTime(2020, 5, 1, 12, 0, s),
                Latitude = 52,
                Longitude = 5.0000005,
                Altitude = 0,
                Heading = 80
            }).ToList();
        }

        [Fact]
        public void ApplanixLogCorrectsTheFramesPoses()
        {
            var frames = Frames(1, 2);
            var reader = new ApplanixReader(WriteLog(0), 15);
            Assert.Equal(new TimeSpan(0, 12, 0, 0, 500), reader.StartTime);
            Assert.Equal(new TimeSpan(0, 12, 0, 3, 500), reader.StopTime);
            Assert.True(reader.FramesInsideInterval(frames));

            var corrected = new FrameReader().GetApplanixCorrectedFrames(frames, new FileInfo(_path), 200, 15, false);

            // Each frame takes the first record after it: 12:00:01 the one of 12:00:01.5.
            Assert.Equal(2, corrected.Count);
            Assert.Equal(5.0001, corrected[0].Longitude, 9);
            Assert.Equal(52, corrected[0].Latitude);
            Assert.Equal(11, corrected[0].Altitude);
            Assert.Equal(81, corrected[0].Heading);
            Assert.Equal(0.5, corrected[0].Roll);
            Assert.Equal(-0.25, corrected[0].Pitch);
            Assert.Equal(new DateTime(2020, 5, 1, 12, 0, 1, 500), corrected[0].TravelDate);
            Assert.Equal(5.0002, corrected[1].Longitude, 9);
            // The input frames are left as they were.
            Assert.Equal(5.0000005, frames[0].Longitude);
        }

        [Fact]
        public void FramesTooFarOrOutsideTheLogAreRefused()
        {
            var reader = new FrameReader();
            // 0.01 degree of longitude at 52 degrees north is about 685 m.
            WriteLog(0.01);
            var far = Assert.Throws<Exception>(() => reader.GetApplanixCorrectedFrames(Frames(1, 2), new FileInfo(_path), 200, 15, false));
            Assert.StartsWith("Location to far away", far.Message);
            var average = Assert.Throws<Exception>(() => reader.GetApplanixCorrectedFrames(Frames(1, 2), new FileInfo(_path), 1000, 15, false));
            Assert.StartsWith("Average location to far away", average.Message);

            WriteLog(0);
            // A frame before the first record is outside the log.
            var late = Assert.Throws<Exception>(() => reader.GetApplanixCorrectedFrames(Frames(0, 2), new FileInfo(_path), 200, 15, false));
            Assert.Contains("did not match on time", late.Message);

            var missing = Assert.Throws<Exception>(() => reader.GetApplanixCorrectedFrames(Frames(1, 2), new FileInfo(_path + ".none"), 200, 15, false));
            Assert.IsType<FileNotFoundException>(missing.InnerException);
        }
    }
}
