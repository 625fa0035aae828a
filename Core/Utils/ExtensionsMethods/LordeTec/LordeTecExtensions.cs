/*
 * Extension methods that treat a LordeTec's raw byte buffer as a 3-byte-per-pixel Bgr image in
 * Emgu CV, so it can be flipped in place, saved to a file, or turned into a typed Emgu image by
 * way of a bitmap. The flip and save methods share one rule: if Width equals Stride, a row is
 * taken as 3 * Width bytes; otherwise Stride is used as the byte row length.
 */
using System;
using System.Drawing;
using Core.Utils.Types;
using Emgu.CV;
using Emgu.CV.Structure;
using Emgu.CV.CvEnum;

namespace Core.Utils.ExtensionsMethods.LordeTec
{
    public static partial class LordeTecExtensions
    {
        public static void EmguFlipHorizontal(this Types.LordeTec lordeTec)
        {
            if (lordeTec == null || lordeTec.Data == null) return;
            // A Width of 640 with Stride 640 gives 1920 bytes per row; a Width of 640 with Stride
            // 1924 keeps 1924.
            int stride = lordeTec.Width == lordeTec.Stride ? 3 * lordeTec.Width : lordeTec.Stride;
            unsafe
            {
                // Pinning keeps the garbage collector from moving Data while the native image
                // holds its address, so currentFrame must not be used after this block.
                fixed (byte* pinnedArray = lordeTec.Data)
                {
                    // The image wraps the pinned buffer directly, so the flip rewrites lordeTec.Data
                    // in place.
                    Image<Bgr, byte> currentFrame = new Image<Bgr, byte>(lordeTec.Width, lordeTec.Height, stride, (IntPtr)pinnedArray);
                    currentFrame._Flip(FLIP.HORIZONTAL);
                };
            }
        }

        public static void EmguFlipVertical(this Types.LordeTec lordeTec)
        {
            if (lordeTec == null || lordeTec.Data == null) return;
            int stride = lordeTec.Width == lordeTec.Stride ? 3 * lordeTec.Width : lordeTec.Stride;
            unsafe
            {
                fixed (byte* pinnedArray = lordeTec.Data)
                {
                    Image<Bgr, byte> currentFrame = new Image<Bgr, byte>(lordeTec.Width, lordeTec.Height, stride, (IntPtr)pinnedArray);
                    // Reverses the row order in Data itself, the same way the horizontal flip
                    // rewrites it.
                    currentFrame._Flip(FLIP.VERTICAL);
                };
            }
        }

        public static Emgu.CV.Image<T1, T2> EmguImage<T1, T2>(this Types.LordeTec lordeTec)
            where T1 : struct, IColor
            where T2 : new()
        {
            var b = lordeTec.DataPtr;
            var bmp = lordeTec.EmguBitmap();
            // Conversion to the requested color and depth types happens in this bitmap
            // constructor.
            Emgu.CV.Image<T1, T2> im = new Emgu.CV.Image<T1, T2>(bmp);
            bmp.Dispose();
            return im;
        }

        public static void EmguSave(this Types.LordeTec lordeTec, string filename)
        {
            // Returns without error on a missing object, buffer or file name.
            if (lordeTec == null || lordeTec.Data == null || filename == null) return;
            int stride = lordeTec.Width == lordeTec.Stride ? 3 * lordeTec.Width : lordeTec.Stride;
            unsafe
            {
                fixed (byte* pinnedArray = lordeTec.Data)
                {
                    Image<Bgr, byte> currentFrame = new Image<Bgr, byte>(lordeTec.Width, lordeTec.Height, stride, (IntPtr)pinnedArray);
                    var bmp = currentFrame.Bitmap;
                    bmp.Save(filename);
                    // The bitmap is disposed while Data is still pinned.
                    bmp.Dispose();
                };
            }

        }

    }
}
