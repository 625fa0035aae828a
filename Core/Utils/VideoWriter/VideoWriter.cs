/*
 * Writes frames to a video file through an Emgu CV writer, which the constructor creates and whose
 * failure is kept as a flag that Error() reports. Each frame's pixel data is pinned and wrapped as
 * a Bgr image without copying. SelectBuffer then sends the frame to the writer directly, or first
 * resizes it into an internal buffer that matches the writer's size. Dispose and the finalizer
 * both reach Release, which frees the writer and the buffer.
 */
using System;
using System.Linq.Expressions;
using Core.Utils.Types;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using Emgu.CV;
using Emgu.CV.Structure;
using Emgu.CV.CvEnum;
using Emgu.Util;

namespace Core.Utils.VideoWriter
{
    public class VideoWriter : IDisposable
    {
        private Emgu.CV.VideoWriter _writer;
        private Image<Bgr, byte> _buffer;

        private string _filename;
        private bool _isColor;
        private int _fourcc;
        private int _fps;
        private Size _size;
        /// <summary>
        /// Set when the Emgu writer constructor throws, or when no file exists at the path after it
        /// returns.
        /// </summary>
        private bool _error;

        public VideoWriter(string filename, int fourcc, int fps, Size size, bool isColor)
        {
            _filename = filename;
            _fourcc = fourcc;
            _fps = fps;
            _size = size;
            _isColor = isColor;
            
            try
            {
                // The fourcc argument is stored and passed on, so the codec is
                // chosen from _fourcc.
                _writer = new Emgu.CV.VideoWriter(_filename, _fourcc, _fps, _size.Width, _size.Height, _isColor);
            }
            catch (Exception)
            {
                _error = true;
            }

            if (!File.Exists(filename))
                _error = true;
        }

        ~VideoWriter()
        {
            Release();
        }

        public bool Error()
        {
            // A null writer counts as an error even if _error was never set.
            return _error || _writer == null;
        }

        public void Dispose()
        {
            Release();
        }

        /// <summary>
        /// Returns false only when there is no writer; if encoding throws, the exception is printed
        /// and true is still returned.
        /// </summary>
        public unsafe bool WriteFrame(LordeTec img)
        {
            if (_writer == null)
                return false;

            // Pinning img.Data keeps the wrapped image's pointer valid only inside this block, so
            // outImage must not escape it.
            fixed (byte* ptr = img.Data)
            {
                // Create new Image<Bgr,Byte> which is wrapping the external datastream
                Image<Bgr, byte> outImage = new Image<Bgr, byte>(img.Width, img.Height, img.Stride, (IntPtr)ptr);

                try
                {
                    switch (SelectBuffer(img))
                    {
                        case BUFFER_TO_USE.EXTERNAL:
                            _writer.WriteFrame(outImage);
                            break;
                        case BUFFER_TO_USE.INTERNAL:
                            CvInvoke.cvResize(outImage, _buffer, INTER.CV_INTER_NN);
                            _writer.WriteFrame(_buffer);
                            break;
                    }
                }
                catch (Exception e)
                {
                    Console.WriteLine(e.ToString());
                }
            }

            return true;
        }

        // Internal methods
        private void Release()
        {
            if (_writer != null)
                _writer.Dispose();

            if (_buffer != null)
                _buffer.Dispose();
        }

        BUFFER_TO_USE SelectBuffer(LordeTec incomming)
        {
            // Example: for a writer sized 640x480, a 320x240 frame gets INTERNAL, and the
            // nearest-neighbour resize in WriteFrame repeats each source pixel in a 2x2 block.
            if (incomming.Width == _size.Width && incomming.Height == _size.Height)
                return BUFFER_TO_USE.EXTERNAL;

            // Allocated once at the writer's size and reused for every later frame whose size
            // differs.
            if (_buffer == null)
                _buffer = new Image<Bgr, byte>(_size);

            return BUFFER_TO_USE.INTERNAL;
        }

        // Internal Attributes
        enum BUFFER_TO_USE
        {
            INTERNAL,
            EXTERNAL
        }
    }
}
