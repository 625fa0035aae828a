using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using Core.Utils.Types;
using OpenTK.Graphics.OpenGL;
using PixelFormat = OpenTK.Graphics.OpenGL.PixelFormat;

namespace Core.Utils.OpenGL
{
    /// <summary>
    /// A 2D OpenGL texture of a fixed size. One channel holds a mask (alpha), three BGR and four
    /// BGRA pixels. Every member needs a current GL context.
    /// </summary>
    public class Texture : IDisposable
    {
        private PixelFormat _format;

        /// <summary>
        /// Creates an empty texture of the given size with 1, 3 or 4 channels of one byte.
        /// </summary>
        public Texture(Size size, int channels)
        {
            Size = size;
            _format = channels == 1 ? PixelFormat.Alpha : channels == 3 ? PixelFormat.Bgr : PixelFormat.Bgra;
            Create(channels == 1 ? PixelInternalFormat.Alpha : channels == 3 ? PixelInternalFormat.Rgb : PixelInternalFormat.Rgba);
        }

        /// <summary>
        /// Creates a texture of the image's size and format and uploads its pixels.
        /// </summary>
        public Texture(LordeTec lordeTec)
        {
            Size = new Size(lordeTec.Width, lordeTec.Height);
            _format = FormatOf(lordeTec);
            Create(_format == PixelFormat.Luminance ? PixelInternalFormat.Luminance : PixelInternalFormat.Rgba);
            Upload(lordeTec);
        }

        /// <summary>
        /// For subclasses that wrap a texture made elsewhere.
        /// </summary>
        protected Texture()
        {
        }

        /// <summary>The OpenGL name of the texture.</summary>
        public int TextureID { get; protected set; }

        /// <summary>The size in pixels.</summary>
        public Size Size { get; protected set; }

        /// <summary>
        /// Replaces the pixels with tightly packed rows of the texture's own size and format.
        /// </summary>
        public void Upload(IntPtr data)
        {
            Upload(data, _format, PixelType.UnsignedByte);
        }

        /// <summary>
        /// Replaces the pixels with the bitmap's (of the texture's size).
        /// </summary>
        public void Upload(Bitmap bitmap)
        {
            BitmapData data = bitmap.LockBits(new Rectangle(Point.Empty, bitmap.Size), ImageLockMode.ReadOnly, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
            try
            {
                Upload(data.Scan0, PixelFormat.Bgra, PixelType.UnsignedByte);
            }
            finally
            {
                bitmap.UnlockBits(data);
            }
        }

        /// <summary>
        /// Replaces the pixels with the image's, from its byte array or else its native pointer.
        /// </summary>
        public virtual void Upload(LordeTec lordeTec)
        {
            PixelType type = lordeTec.BytesPerChannel == 2 ? PixelType.UnsignedShort : PixelType.UnsignedByte;
            if (lordeTec.Data == null)
            {
                Upload(lordeTec.DataPtr, FormatOf(lordeTec), type);
                return;
            }
            GCHandle pin = GCHandle.Alloc(lordeTec.Data, GCHandleType.Pinned);
            try
            {
                Upload(pin.AddrOfPinnedObject(), FormatOf(lordeTec), type);
            }
            finally
            {
                pin.Free();
            }
        }

        /// <summary>Deletes the GL texture.</summary>
        public virtual void Dispose()
        {
            if (TextureID != 0)
            {
                GL.DeleteTexture(TextureID);
                TextureID = 0;
            }
        }

        private void Create(PixelInternalFormat internalFormat)
        {
            TextureID = GL.GenTexture();
            GL.BindTexture(TextureTarget.Texture2D, TextureID);
            GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureMinFilter, (int)TextureMinFilter.Linear);
            GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureMagFilter, (int)TextureMagFilter.Linear);
            GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureWrapS, (int)TextureWrapMode.ClampToEdge);
            GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureWrapT, (int)TextureWrapMode.ClampToEdge);
            GL.TexImage2D(TextureTarget.Texture2D, 0, internalFormat, Size.Width, Size.Height, 0, _format, PixelType.UnsignedByte, IntPtr.Zero);
            GL.BindTexture(TextureTarget.Texture2D, 0);
        }

        private void Upload(IntPtr data, PixelFormat format, PixelType type)
        {
            GL.BindTexture(TextureTarget.Texture2D, TextureID);
            GL.PixelStore(PixelStoreParameter.UnpackAlignment, 1);
            GL.TexSubImage2D(TextureTarget.Texture2D, 0, 0, 0, Size.Width, Size.Height, format, type, data);
            GL.PixelStore(PixelStoreParameter.UnpackAlignment, 4);
            GL.BindTexture(TextureTarget.Texture2D, 0);
        }

        private static PixelFormat FormatOf(LordeTec lordeTec)
        {
            switch (lordeTec.Format)
            {
                case LordeTecFormat.Gray:
                    return PixelFormat.Luminance;
                case LordeTecFormat.Rgb:
                    return PixelFormat.Rgb;
                case LordeTecFormat.Bgra:
                    return PixelFormat.Bgra;
                case LordeTecFormat.Rgba:
                    return PixelFormat.Rgba;
                default:
                    return PixelFormat.Bgr;
            }
        }
    }
}
