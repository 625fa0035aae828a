/*
 * Wraps a native encoder library through P/Invoke. Each constructor asks the library for an
 * encoder handle for the given file, container and frame size, optionally with a pixel format, and
 * a non-zero handle marks the writer active. While it is active, frames are pushed as raw buffer
 * pointers, and Finish or Dispose closes the video.
 */
using System;
using System.Text;
using System.Linq.Expressions;
using System.Runtime.InteropServices;
using System.Drawing;

namespace Core.Utils
{
    public class VideoWriterFFmpeg : IDisposable
    {
        private const int bytesPerPixel = 3;

        [DllImport("Core.Utils.VideoWriterFFmpeg.dll")]
        private static extern bool AddVideoSequence(IntPtr encoder, IntPtr buffer);

        [DllImport("Core.Utils.VideoWriterFFmpeg.dll")]
        private static extern void FinishVideo(IntPtr encoder);

        [DllImport("Core.Utils.VideoWriterFFmpeg.dll")]
        private static extern IntPtr InitializeVideo(StringBuilder inputFile, StringBuilder container, int width, int height);

        [DllImport("Core.Utils.VideoWriterFFmpeg.dll")]
        private static extern IntPtr InitializeVideoPixelFormat(StringBuilder inputFile, StringBuilder container, int width, int height, int pixelformat);

        private IntPtr _videoEncoder = IntPtr.Zero;
        /// <summary>
        /// Cleared by Finish, so the native finish call runs at most once through Finish and later
        /// AddFrame calls return false.
        /// </summary>
        private bool _active;
        private Size _size = new Size();

        public VideoWriterFFmpeg(string outputFile, string container, int width, int height)
        {
            _size = new Size(width, height);
            _videoEncoder = InitializeVideo(new StringBuilder(outputFile), new StringBuilder(container), width, height);
            _active = NotZero(_videoEncoder);
        }

        public VideoWriterFFmpeg(string outputFile, string container, int width, int height, int pixelformat)
        {
            _size = new Size(width, height);
            _videoEncoder = InitializeVideoPixelFormat(new StringBuilder(outputFile), new StringBuilder(container), width, height, pixelformat);
            _active = NotZero(_videoEncoder);
        }

        private bool NotZero(IntPtr ptr)
        {
            return !IntPtr.Zero.Equals(ptr);
        }

        public void Finish()
        {
            if (_active == true)
            {
                FinishVideo(_videoEncoder);
                _active = false;
            }
        }

        /// <summary>
        /// The pointer goes to the native encoder unchanged; the result is the library's return
        /// value, or false when inactive.
        /// </summary>
        public bool AddFrame(IntPtr buffer)
        {
            if (_active == false)
                return false;

            return AddVideoSequence(_videoEncoder, buffer);
        }

        public void Dispose()
        {
            // Finishes the video only if Finish has not already closed it.
            if (NotZero(_videoEncoder) == true && _active == true)
                FinishVideo(_videoEncoder);
        }
    }
}
