/*
 * Checks image helpers on LordeTec frames and Emgu images: in-place flips, the grey conversion
 * used for tracking, and the buffered JPEG and stream decoders. JPEG input is built in memory by
 * WriteJpeg, so no files are involved. One test changes ObjectTracker's static normalization
 * setting and restores it in a finally block, so other tests still see the default.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using Core.Utils.Decoding.Decoders;
using Core.Utils.ExtensionsMethods.LordeTec;
using Core.Utils.Recognition;
using Core.Utils.Types;
using Emgu.CV;
using Emgu.CV.Structure;
using Xunit;

namespace Tests.Imaging
{
    public class ImageHelperTests
    {
        [Fact]
        public void FrameIsFlippedInPlace()
        {
            // 2 x 2 Bgr pixels numbered 1..4; a Stride equal to Width counts pixels.
            var frame = new LordeTec { Width = 2, Height = 2, Stride = 2, Format = LordeTecFormat.Bgr, BytesPerChannel = 1 };
            frame.Data = new byte[] { 1, 1, 1, 2, 2, 2, 3, 3, 3, 4, 4, 4 };

            // The horizontal flip swaps the two pixels of each row in place, so 1 2 / 3 4 becomes
            // 2 1 / 4 3. The vertical flip then swaps the rows, giving 4 3 / 2 1.
            frame.EmguFlipHorizontal();
            Assert.Equal(new byte[] { 2, 2, 2, 1, 1, 1, 4, 4, 4, 3, 3, 3 }, frame.Data);

            frame.EmguFlipVertical();
            Assert.Equal(new byte[] { 4, 4, 4, 3, 3, 3, 2, 2, 2, 1, 1, 1 }, frame.Data);
        }

        [Fact]
        public void TrackerInputIsGreyAndContrastStretched()
        {
            var image = new Image<Bgr, byte>(2, 1);
            for (int k = 0; k < 3; k++)
            {
                image.Data[0, 0, k] = 40;
                image.Data[0, 1, k] = 200;
            }

            // With the default normalization, the darkest pixel (40) maps to 0 and the brightest
            // (200) to 255.
            Image<Gray, byte> stretched = ObjectTracker.ConvertToGray(image);
            NormalizationMethod method = ObjectTracker._normalizationMethod;
            ObjectTracker._normalizationMethod = NormalizationMethod.NoNormalization;
            Image<Gray, byte> plain;
            try
            {
                plain = ObjectTracker.ConvertToGray(image);
            }
            finally
            {
                // Put back even if the conversion throws, because the setting is static and shared
                // by all tests.
                ObjectTracker._normalizationMethod = method;
            }

            Assert.Equal(0, stretched[0, 0].Intensity);
            Assert.Equal(255, stretched[0, 1].Intensity);
            Assert.Equal(40, plain[0, 0].Intensity);
            // The source image keeps its value, so the conversion does not write into it.
            Assert.Equal(200, image.Data[0, 1, 2]);
        }

        private static byte[] WriteJpeg(int width, int height)
        {
            using (var bmp = new Bitmap(width, height))
            using (var g = Graphics.FromImage(bmp))
            using (var ms = new MemoryStream())
            {
                g.FillRectangle(Brushes.Red, 0, 0, width / 2, height);
                // width - width / 2 handles odd widths, so the blue half takes the extra column.
                g.FillRectangle(Brushes.Blue, width / 2, 0, width - width / 2, height);
                bmp.Save(ms, ImageFormat.Jpeg);
                return ms.ToArray();
            }
        }

        [Fact]
        public void JpegIsDecodedIntoItsSizesBuffer()
        {
            var decoder = new BufferedBitmapJPGDecoder();

            // An empty size is passed; InitialSize comes from the decoded JPEG.
            decoder.Decode(Size.Empty, new SerializebleImage { imageData = WriteJpeg(16, 8) });
            LordeTec first = decoder.Last();
            byte[] firstData = first.Data;
            decoder.Decode(Size.Empty, new SerializebleImage { imageData = WriteJpeg(16, 8) });

            Assert.Equal(new Size(16, 8), decoder.InitialSize);
            // A second image of the same size reuses the same frame object and byte array.
            Assert.Same(first, decoder.Last());
            Assert.Same(firstData, decoder.Last().Data);
            Assert.Equal(LordeTecFormat.Bgra, first.Format);
            // 16 pixels times 4 Bgra bytes per pixel.
            Assert.Equal(64, first.Stride);
            // Bgra bytes: red on the left, blue on the right.
            Assert.InRange(first.Data[4 * 1 + 2], 200, 255);
            Assert.InRange(first.Data[4 * 1 + 0], 0, 60);
            // Offset 64 * 5 + 4 * 13 is row 5, pixel 13. Ranges are checked rather than exact
            // values because JPEG is lossy.
            Assert.InRange(first.Data[64 * 5 + 4 * 13 + 0], 200, 255);
            using (Bitmap bitmap = first.EmguBitmap())
            {
                Assert.Equal(new Size(16, 8), bitmap.Size);
                Assert.InRange(bitmap.GetPixel(1, 1).R, 200, 255);
                Assert.InRange(bitmap.GetPixel(14, 6).B, 200, 255);
            }
        }

        [Fact]
        public void StreamPacketsEndAtTheFfmpegStandIn()
        {
            var decoder = new BufferedFFMpegDecoder();
            var codec = new Codec { width = 32, height = 16 };

            // The size comes from the codec carried by the stream packets: 32 x 16.
            decoder.Decode(Size.Empty, false, 0, new SerializebleStream { keyframe = true, pts = 1, codec = codec, imageData = new byte[8] });
            decoder.Decode(Size.Empty, false, 0, new SerializebleStream { pts = 2, codec = codec, imageData = new byte[8] });
            // A plain image packet is also accepted by this decoder.
            decoder.Decode(Size.Empty, false, 0, new SerializebleImage { imageData = new byte[8] });

            LordeTec frame = decoder.Last();
            Assert.Equal(new Size(32, 16), decoder.InitialSize);
            // 32 pixels times 3 Bgr bytes.
            Assert.Equal(96, frame.Stride);
            Assert.Equal(LordeTecFormat.Bgr, frame.Format);
            // The stand-in decodes no frame: the buffer holds no pixels.
            Assert.Equal(IntPtr.Zero, frame.DataPtr);
            decoder.Dispose();
        }
    }
}
