/*
 * Exercises the audio and device boundaries: peak detection on raw sample bytes, opening a wave
 * file as a float stereo stream, and a call into the native discovery library, which is expected
 * to be absent where the tests run.
 */
using System;
using System.IO;
using NAudio.Wave;
using Sony.CALLALIO.CommonDef;
using Sony.CALLALIO.Discovery;
using Telviren.Audio.Common;
using Xunit;

namespace Tests.Foundation
{
    public class DeviceBoundaryTests
    {
        [Fact]
        public void AudioPeaksAreTheLoudestPositiveSample()
        {
            // Peak analysis must be switched on. Each Read then raises NewPeak once, so the list
            // holds one value per call and CurrentPeakLevel reports the peak of the last read.
            var analyzer = new AudioAnalyzer(2) { AnalyzePeaks = true };
            var peaks = new System.Collections.Generic.List<float>();
            analyzer.NewPeak += peaks.Add;
            analyzer.Read(new byte[] { 0x00, 0x40, 0x00, 0x80 });
            analyzer.Read(new byte[] { 0x00, 0x20 });
            analyzer.Read(new byte[] { 0x00, 0x10 });
            Assert.Equal(new[] { 0.5f, 0.25f, 0.125f }, peaks.ToArray());
            Assert.Equal(0.125f, analyzer.CurrentPeakLevel());
        }

        [Fact]
        public void WaveFileBecomesFloatStereoStream()
        {
            var path = Path.Combine(Path.GetTempPath(), "audio-test.wav");
            // Writes 1600 bytes, which is 800 silent 16-bit mono samples at 8000 Hz; the factory
            // must turn them into 32-bit samples on two channels.
            using (var writer = new WaveFileWriter(path, new WaveFormat(8000, 16, 1)))
            {
                writer.Write(new byte[1600], 0, 1600);
            }
            using (var stream = StreamFactory.CreateInputStream(path))
            {
                Assert.Equal(32, stream.WaveFormat.BitsPerSample);
                Assert.Equal(2, stream.WaveFormat.Channels);
            }
            Assert.Throws<InvalidOperationException>(() => StreamFactory.CreateInputStream("audio.mp3"));
        }

        [Fact]
        public void DiscoveryEndsAtTheDeviceLibrary()
        {
            var version = new LibraryVersion();
            // ThrowsAny also accepts subclasses such as DllNotFoundException, so the test holds
            // whether the library file or only its entry point is missing.
            Assert.ThrowsAny<TypeLoadException>(() => ATDCV.GetLibraryVersion(ref version));
        }
    }
}
