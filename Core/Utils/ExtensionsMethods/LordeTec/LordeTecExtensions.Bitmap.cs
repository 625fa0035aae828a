using System;
using System.Drawing;
using PixelFormat = System.Drawing.Imaging.PixelFormat;
using Core.Utils.Types;
using Emgu.CV;
using Emgu.CV.Structure;

namespace Core.Utils.ExtensionsMethods.LordeTec
{
    public static partial class LordeTecExtensions
    {
        /// <summary>
        /// A new bitmap holding a copy of the frame: Gray frames give an 8-bit grey bitmap, the
        /// three-channel formats a 24-bit one and the four-channel formats a 32-bit one. The pixels
        /// come from Data, or from DataPtr when Data is null. As in the methods beside it, a Stride
        /// equal to Width is read as a pixel count.
        /// </summary>
        public static Bitmap EmguBitmap(this Types.LordeTec lordeTec)
        {
            int channels = lordeTec.Format == LordeTecFormat.Gray ? 1 : ((int)lordeTec.Format & 0x1000) != 0 ? 4 : 3;
            int stride = lordeTec.Width == lordeTec.Stride ? channels * lordeTec.Width : lordeTec.Stride;
            unsafe
            {
                fixed (byte* pinnedArray = lordeTec.Data)
                {
                    IntPtr scan0 = lordeTec.Data != null ? (IntPtr)pinnedArray : lordeTec.DataPtr;
                    switch (channels)
                    {
                        case 1:
                            using (var gray = new Image<Gray, byte>(lordeTec.Width, lordeTec.Height, stride, scan0))
                            {
                                return gray.Bitmap;
                            }
                        case 3:
                            using (var bgr = new Image<Bgr, byte>(lordeTec.Width, lordeTec.Height, stride, scan0))
                            {
                                return bgr.Bitmap;
                            }
                        default:
                            using (var bgra = new Bitmap(lordeTec.Width, lordeTec.Height, stride, PixelFormat.Format32bppRgb, scan0))
                            {
                                return bgra.Clone(new Rectangle(0, 0, lordeTec.Width, lordeTec.Height), PixelFormat.Format32bppRgb);
                            }
                    }
                }
            }
        }
    }
}
