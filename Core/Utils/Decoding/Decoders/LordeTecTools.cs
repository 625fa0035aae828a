using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using Core.Utils.Types;
using PixelFormat = System.Drawing.Imaging.PixelFormat;

namespace Core.Utils.Decoding.Decoders
{
    /// <summary>
    /// Copies decoded GDI+ bitmaps into LordeTec buffers.
    /// </summary>
    public static class LordeTecTools
    {
        /// <summary>
        /// A new buffer holding a copy of the bitmap's pixels.
        /// </summary>
        public static LordeTec FromBitmap(Bitmap bmp)
        {
            LordeTec target = new LordeTec();
            FromBitmap(bmp, target);
            return target;
        }

        /// <summary>
        /// Copies the bitmap's pixels into target as 32-bit Bgra (4 bytes per pixel, whatever the
        /// bitmap's own format), rows of the bitmap's stride. The target's Data array is reused when
        /// it has the right length.
        /// </summary>
        public static void FromBitmap(Bitmap bmp, LordeTec target)
        {
            BitmapData bitmapData = bmp.LockBits(new Rectangle(0, 0, bmp.Width, bmp.Height), ImageLockMode.ReadOnly, PixelFormat.Format32bppRgb);
            try
            {
                int length = bitmapData.Stride * bmp.Height;
                if (target.Data == null || target.Data.Length != length)
                {
                    target.Data = new byte[length];
                }
                Marshal.Copy(bitmapData.Scan0, target.Data, 0, length);
                target.Width = bmp.Width;
                target.Height = bmp.Height;
                target.Stride = bitmapData.Stride;
                target.Format = LordeTecFormat.Bgra;
                target.BytesPerChannel = 1;
            }
            finally
            {
                bmp.UnlockBits(bitmapData);
            }
        }
    }
}
