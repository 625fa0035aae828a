using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Drawing;
using System.Drawing.Imaging;
using Core.Utils.Types;
using PixelFormat = System.Drawing.Imaging.PixelFormat;

namespace Core.Utils.JPEG
{
    /// <summary>
    /// Methods to read and interpret the buffers from Telviren
    /// </summary>
    public class JPEG
    {
        // buffer to transfer images from compression dll
        private IntPtr _outputBuffer;
        /// <summary>
        /// Size in bytes of the unmanaged block in _outputBuffer; zero until the first
        /// reallocation.
        /// </summary>
        private int _lengthOutputBuffer;

        /// <summary>
        /// Default constructor for the JPEG class
        /// </summary>
        public JPEG() 
		{
            
        }
       
        /// <summary>
        /// Get JPEG decompression from telviren specific files
        /// </summary>
        /// <param name="imageData"> Buffer with JPEG compression inside (Format Telviren)</param>
        /// <param name="size"> length of the input buffer</param>
        /// <param name="width"> width of the current image</param>
        /// <param name="height"> height of the current image</param>
        /// <param name="outputBuffer"> buffer receiving the decoded image</param>
        /// <param name="lengthOutputBuffer"> length of the output buffer</param>
        /// <returns> if transformation did not fail</returns>
        [DllImport("Core.Utils.JpegDecoder.dll", EntryPoint = "JpegDecoderGetImage")]
        static private extern int JpegDecoderGetImage2(Byte[] imageData, int size, ref int width, ref int height, IntPtr outputBuffer, ref int lengthOutputBuffer);

        /// <summary>
        /// Same entry point family with scale, one-pass and smoothing controls added.
        /// </summary>
        [DllImport("Core.Utils.JpegDecoder.dll", EntryPoint = "JpegDecoderGetImage2")]
        static private extern int JpegDecoderGetImage2(Byte[] imageData, int size, int scale, bool onepass, bool dosmoothen, ref int width, ref int height, IntPtr outputBuffer, ref int lengthOutputBuffer);

        /// <summary>
        /// Transformation from RGB to JPEG Decompression
        /// </summary>
        /// <param name="imageData"> RGB Byte String</param>
        /// <param name="width"> width of the current image</param>
        /// <param name="height"> height of the current image</param>
        /// <param name="bits_per_pixel"> should be 24 in this case RGB = 8 bits per pixel - 24 bits</param>
        /// <param name="outputBuffer"> Already allocated buffer with the image dimensions</param>
        /// <param name="lengthOutputBuffer"> length of the output buffer</param>
        /// <param name="compressiontime">unknown </param>
        /// <returns>if transformation did not fail</returns>
        [DllImport("Core.Utils.JpegDecoder.dll", EntryPoint = "JpegEncoderGetImage")]
        static private extern Int32 JpegEncoderGetImage(IntPtr imageData, Int32 width, Int32 height, Int32 bits_per_pixel, IntPtr outputBuffer, ref Int32 lengthOutputBuffer, ref Int32 compressiontime);

        #region Public interface

		/// <summary>
		/// Converts given buffer in target bitmap. Works only with world interchangeable jpeg decoder engines. Not with TELVIREN buffers
		/// </summary>
		public bool DecoderGetLordeTecWithSuppliedBuffer(byte[] jpegBuffer, LordeTec target, bool compress, int jpegScaleFactor, bool jpegOnePass, bool jpegDosmoothen)
		{
			bool result = false;
			int height = target.Height;
			int width = target.Width;
			result = MyDecoderGetImage(jpegBuffer, compress, jpegScaleFactor, jpegOnePass, jpegDosmoothen, out width, out height, target.Data);
			GC.Collect();
			return result;
		}

		unsafe private bool MyDecoderGetImage(byte[] jpegBuffer, bool compress, int jpegScaleFactor, bool jpegOnePass, bool jpegDosmoothen, out int Width, out int Height, byte[] data)
		{
			bool result = false;
			// Pins the managed array so the native decoder can write straight into it; size passes
			// the array length as the writable capacity.
			fixed (byte* pData = data)
			{
				int width = 0;
				int height = 0;
				int size = data.Length;
				// Any positive return counts as success; zero and negative both yield false here,
				// with no resize and retry.
				result = JpegDecoderGetImage2(jpegBuffer, jpegBuffer.Length, jpegScaleFactor, jpegOnePass, jpegDosmoothen, ref width, ref height, (IntPtr)pData, ref size) > 0;
				Width = width;
				Height = height;
			}
			return result;
		}

        /// <summary>
        /// Passes straight through to the native encoder; lengthOutputBuffer and compressiontime
        /// are filled in by the native side.
        /// </summary>
        public Int32 EncoderGetImage(IntPtr imageData, Int32 width, Int32 height, Int32 bits_per_pixel, IntPtr outputBuffer, ref Int32 lengthOutputBuffer, ref Int32 compressiontime)
        {
            return JpegEncoderGetImage(imageData, width, height, bits_per_pixel, outputBuffer, ref lengthOutputBuffer, ref compressiontime);
        }

        /// <summary>
        /// Converts a LordeTec-Buffer into a Bitmap.
        /// </summary>
        /// <param name="JPEGByteArray">Buffer containing a LordeTec</param>
        /// <param name="Width">Width</param>
        /// <param name="Height">Height</param>
        /// <returns>Bitmap</returns>
        public static Bitmap Byte2Bitmap(byte[] JPEGByteArray, Int32 Width, Int32 Height)
        {
            Bitmap bmp = new Bitmap(Width, Height, PixelFormat.Format24bppRgb);
            Rectangle rect = new Rectangle(new Point(0,0), new Size(Width, Height));

            BitmapData bitmapData =
                bmp.LockBits(rect, ImageLockMode.ReadWrite, bmp.PixelFormat);
            IntPtr bitmapBuffer = bitmapData.Scan0;
            // Copies Width * 3 bytes a row from the packed source, so the source must hold at
            // least Width * Height * 3 bytes, e.g. 640 x 480 needs 921600 bytes; each row starts at
            // the bitmap's stride.
            for (int row = 0; row < Height; row++)
                Marshal.Copy(JPEGByteArray, row * Width * 3, IntPtr.Add(bitmapBuffer, row * bitmapData.Stride), Width * 3);
            bmp.UnlockBits(bitmapData);
            return bmp;
        }
        #endregion

        #region old Decoding functions
        /// <summary>
        /// Get a bitmap from jpeg-compression byte buffer
        /// </summary>
        /// <param name="imageData">input buffer</param>
        /// <returns>bitmap from buffer</returns>
        public Bitmap DecoderGetBitmap(Byte[] imageData, bool Compress, int jpegScaleFactor, bool jpegOnepass, bool jpegDosmoothen)
        {
            Int32 height = 0;
            Int32 width = 0;

            byte[] bmpdata;

            // The result of the decode is not checked, so a failed decode passes null data on to
            // Byte2Bitmap.
            DecoderGetImage(imageData, Compress, jpegScaleFactor, jpegOnepass, jpegDosmoothen, out width, out height, out bmpdata);

            return Byte2Bitmap(bmpdata, width, height);
        }

        /// <summary>
        /// Decodes a JPEG compressed buffer into a LordeTec-Buffer
        /// </summary>
        /// <param name="imageData">input buffer</param>
        /// <returns>the decoded image, or null if decoding failed</returns>
        public LordeTec DecoderGetLordeTec(Byte[] imageData, bool Compress, int jpegScaleFactor, bool jpegOnepass, bool jpegDosmoothen)
        {
            Int32 height = 0;
            Int32 width = 0;

            byte[] bmpdata;

            LordeTec retVal = null;

            // A null input returns null instead of reaching the native call.
            if (imageData != null && DecoderGetImage(imageData, Compress, jpegScaleFactor, jpegOnepass, jpegDosmoothen, out width, out height, out bmpdata))
            {
                retVal = new LordeTec();
                retVal.Width = width;
                retVal.Height = height;
                // Mono with one byte per channel means one byte per pixel, so a row is exactly
                // width bytes.
                retVal.Stride = width;
                retVal.Format = LordeTecFormat.Gray;
                retVal.BytesPerChannel = 1;
                retVal.Data = bmpdata;
            }

            return retVal;
        }
        #endregion

        #region Decoding functions

        /// <summary>
        /// Decodes a Buffer and gets the included bitmap, width, height
        /// </summary>
        /// <param name="imageData">in-buffer</param>
        public bool DecoderGetImage(Byte[] imageData, bool Compress, int jpegScaleFactor, bool jpegOnepass, bool jpegDosmoothen, out Int32 Width, out Int32 Height, out Byte[] bmpData)
        {
            Width = 0;
            Height = 0;

            // Capacity of the reusable unmanaged buffer. The native call may overwrite this with
            // the size it actually wrote or needs.
            int length = _lengthOutputBuffer;
            bmpData = null;
            int retVal = 0;

            // Without compression options the decode is forced to scale 1, no one-pass and no
            // smoothing, whatever the caller passed.
            if (Compress)
            {
                retVal = JpegDecoderGetImage2(imageData, imageData.Length, jpegScaleFactor, jpegOnepass, jpegDosmoothen, ref Width, ref Height, _outputBuffer, ref length);
            }
            else
            {
                retVal = JpegDecoderGetImage2(imageData, imageData.Length, 1, false, false, ref Width, ref Height, _outputBuffer, ref length);
            }

            // Negative results are failures and are not retried.
            if (retVal < 0) // Programmed error
                return false;

            // A zero result is treated as "output buffer too small": length now holds the required
            // size, so the old block is released, one of that size is allocated and the same
            // decode runs once more. With no prior allocation (zero capacity) this path is
            // expected on the first call.
            if (retVal == 0)
            {
                Marshal.FreeHGlobal(_outputBuffer);
                _outputBuffer = Marshal.AllocHGlobal(length);
                if (Compress)
                {
                    retVal = JpegDecoderGetImage2(imageData, imageData.Length, jpegScaleFactor, jpegOnepass, jpegDosmoothen, ref Width, ref Height, _outputBuffer, ref length);
                }
                else
                {
                    retVal = JpegDecoderGetImage2(imageData, imageData.Length, 1, false, false, ref Width, ref Height, _outputBuffer, ref length);
                }
            }
            if (retVal > 0)
            {
                bmpData = new byte[length];
                // Capacity only grows. A successful first call can report a smaller length than
                // the block holds, so the larger value is kept to avoid shrinking the recorded
                // capacity below the real allocation.
                if (_lengthOutputBuffer < length)
                    _lengthOutputBuffer = length;
                // Only the reported byte count is copied, so bmpData matches this image even when
                // the reused block is larger.
                Marshal.Copy(_outputBuffer, bmpData, 0, length);
                return true;
            }

            return false;
        }
        #endregion
    }
}
