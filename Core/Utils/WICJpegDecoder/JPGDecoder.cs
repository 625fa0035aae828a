/*
 * Decodes JPEG bytes through the WPF JpegBitmapDecoder into a reusable pixel buffer, then copies
 * that buffer into a LordeTec or a System.Drawing bitmap. Decode must run first, since it sets the
 * size, stride and pixel format that both fill methods read. All three public methods lock the
 * same object, so a fill never sees a half-finished decode.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Media;
using System.Windows.Media.Imaging;

using Core.Utils.Types;

namespace Core.Utils.WICJpegDecoder
{
    public class JPGDecoder
    {
        /// <summary>
        /// Shared by Decode, FillLordeTec and FillBitmap, so the buffer and size fields change
        /// together.
        /// </summary>
        private object                  locker              = new object();

        private JpegBitmapDecoder       _decoder;
        /// <summary>
        /// Holds the most recent decoded pixels and is reused across calls. It is replaced only
        /// when a frame needs more bytes than _bufferSize, so its size never goes down.
        /// </summary>
        private byte[]                  _buffer;
        private MemoryStream            _memory;

        private int                     _bufferSize;
        private int                     _unitStrideInBits   = 4;

        private int _pixelWidth;
        private int _pixelHeight;
        private int _stride;
        private int _bitsPerPixel;
        private int _bytesPerPixel;
        private int _bytesUsed;
        private int _decodeID;

        /// <summary>
        /// Doubles _bufferSize from 128 until it covers the request, then allocates a new, empty
        /// array. For example, a request of 1000 goes 128, 256, 512, 1024. Returns false if the
        /// allocation throws.
        /// </summary>
        private bool ReserveBuffer(int requestSize)
        {
            if (_bufferSize == 0) _bufferSize = 128;

            while (_bufferSize < requestSize) _bufferSize *= 2;

            try
            {
                _buffer = new byte[_bufferSize];
            }
            catch (Exception e)
            {
                Console.WriteLine(e.ToString());
                return false;
            }

            return true;
        }

        private bool HasEnoughBuffer(int request)
        {
            if (request <= _bufferSize) return true;

            return false;
        }

        public void Decode(byte[] bytes)
        {
            // A null input returns at once and keeps the previous image's state.
            if (bytes == null) return;

            lock (locker)
            {
                try
                {
                    _memory = new MemoryStream(bytes, 0, bytes.Length);
                    _decoder = new JpegBitmapDecoder(_memory, BitmapCreateOptions.None, BitmapCacheOption.None);
                }
                catch(Exception e) { throw e; }

                // Only the first frame is read.
                BitmapFrame frame = _decoder.Frames[0];

                _pixelHeight = frame.PixelHeight;
                _pixelWidth = frame.PixelWidth;
                _bitsPerPixel = frame.Format.BitsPerPixel;
                _bytesPerPixel = _bitsPerPixel / 8;

                _stride = _pixelWidth * _bytesPerPixel;

                // Pads each row to a multiple of 4 bytes. For example, a width of 101 at 3 bytes
                // per pixel gives 303 bytes, and 303 % 4 = 3, so 1 is added to make 304.
                if (_stride % 4 != 0) _stride += (4 - _stride % 4);

                _bytesUsed = _stride * _pixelHeight;

                /// Reserve Buffer
                ///     if do not have proper size of buffer, get new buffer proper size
                if (!HasEnoughBuffer(_bytesUsed))
                    if (!ReserveBuffer(_bytesUsed))
                        Console.WriteLine("Creation of buffer failed");

                // The stream is disposed only after CopyPixels, since with BitmapCacheOption.None
                // the frame reads its pixels from that stream.
                try
                {
                    frame.CopyPixels(_buffer, _stride, 0);
                    _memory.Dispose();
                }
                catch (Exception e) { throw e; }
            }
        }

        public void FillLordeTec(LordeTec him)
        {
            lock (locker)
            {
                // The target array is replaced when it is null or shorter than the internal
                // buffer, so the copy below always fits.
                if (him.Data == null || _bufferSize > him.Data.Length) him.Data = new byte[_bufferSize];

                him.Width = _pixelWidth;
                him.Height = _pixelHeight;
                him.Stride = _stride;
                // A greyscale JPEG decodes to one byte per pixel.
                him.BytesPerChannel = _bytesPerPixel == 1 ? 1 : _bytesPerPixel / 3;
                him.Format = _bytesPerPixel == 1 ? LordeTecFormat.Gray : LordeTecFormat.Rgb;

                try
                {
                    // Copies the whole buffer, not just _bytesUsed, so any bytes past the image
                    // are carried over too.
                    Array.Copy(_buffer, 0, him.Data, 0, _bufferSize);
                }
                catch (Exception e) { throw e; }
            }
        }

        /// <summary>
        /// The bitmap must already have the decoded dimensions and a pixel layout that matches the
        /// buffer, because bytes are copied raw with no conversion.
        /// </summary>
        public void FillBitmap(System.Drawing.Bitmap map)
        {
            lock (locker)
            {
                try
                {
                    System.Drawing.Imaging.BitmapData bitmapData = map.LockBits(new System.Drawing.Rectangle(0, 0, _pixelWidth, _pixelHeight), 
                        System.Drawing.Imaging.ImageLockMode.WriteOnly, map.PixelFormat);

                    Console.WriteLine("{0} :: {1}", bitmapData.Stride, _stride);

                    // The two strides can differ in padding, so each row copies only as many bytes
                    // as both rows hold.
                    int rowBytes = System.Math.Min(_stride, System.Math.Abs(bitmapData.Stride));

                    for (int y = 0; y < _pixelHeight; y++)
                    {
                        // Source rows step by the decoder's stride and destination rows by the
                        // bitmap's own stride.
                        Marshal.Copy(_buffer, y * _stride, bitmapData.Scan0 + y * bitmapData.Stride, rowBytes);
                    }

                    map.UnlockBits(bitmapData);
                }
                catch (Exception e) { throw e; }
            }
        }

        ///
        /// Accessor
        /// 
        public int BufferSize { get { return _bufferSize; } }
        public int PixelWidth { get { return _pixelWidth; } }
        public int PixelHeight { get { return _pixelHeight; } }
        public int Stride { get { return _stride; } }
        public int BitsPerPixel { get { return _bitsPerPixel; } }
        public int BytesPerPixel { get { return _bytesPerPixel; } }
        public int BytesUsed { get { return _bytesUsed; } }
        public int DecodeID { get { return _decodeID; } }

        public JPGDecoder()
        {
            // Doubling from 128 yields exactly 1024.
            ReserveBuffer(1024);
            _decodeID = 0;
        }

        public JPGDecoder(int size)
        {
            // A size of zero or less allocates nothing, so the first Decode reserves the buffer,
            // starting at 128.
            if(size > 0) ReserveBuffer(size);
            _decodeID = 0;
        }
    }
}
