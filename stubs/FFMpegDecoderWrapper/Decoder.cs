// Stand-in for FFMpegDecoderWrapper (native FFmpeg video decoder): accepts codec settings and packets,
// never decodes a frame.
using System;

namespace FFMpegDecoderWrapper
{
    /// <summary>
    /// Video decoder fed with compressed packets. The stand-in has no codec behind it.
    /// </summary>
    public class Decoder : IDisposable
    {
        /// <summary>
        /// Creates a decoder that would use the given number of threads.
        /// </summary>
        public Decoder(int threadCount)
        {
        }

        /// <summary>
        /// Takes the stream's codec settings; nothing is set up.
        /// </summary>
        public void setCodec(int codecId, uint width, uint height, int pixelFormat, byte[] extradata,
            int codecTag, int idctAlgo, int streamCodecTag, int codedWidth, int codedHeight)
        {
        }

        /// <summary>
        /// Always false: the packet is not decoded.
        /// </summary>
        public bool addDataPacket(byte[] data, uint length, uint pts, bool keyframe)
        {
            return false;
        }

        /// <summary>
        /// Always IntPtr.Zero: no frame is ready.
        /// </summary>
        public IntPtr getDecodedFrame()
        {
            return IntPtr.Zero;
        }

        /// <summary>
        /// Nothing is buffered, so nothing to drop.
        /// </summary>
        public void FlushBuffer()
        {
        }

        /// <summary>
        /// Nothing to release.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
