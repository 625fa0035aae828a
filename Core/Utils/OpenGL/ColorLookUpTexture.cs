using System;
using OpenTK.Graphics.OpenGL;

namespace Core.Utils.OpenGL
{
    /// <summary>
    /// The one 1D colour table (256 RGB entries) that the colouring shaders read as "lut". It
    /// starts as a grey ramp; made on the first call, which needs a current GL context.
    /// </summary>
    public class ColorLookUpTexture
    {
        private static ColorLookUpTexture _instance;

        private ColorLookUpTexture()
        {
            TextureID = GL.GenTexture();
            GL.BindTexture(TextureTarget.Texture1D, TextureID);
            GL.TexParameter(TextureTarget.Texture1D, TextureParameterName.TextureMinFilter, (int)TextureMinFilter.Linear);
            GL.TexParameter(TextureTarget.Texture1D, TextureParameterName.TextureMagFilter, (int)TextureMagFilter.Linear);
            GL.TexParameter(TextureTarget.Texture1D, TextureParameterName.TextureWrapS, (int)TextureWrapMode.ClampToEdge);
            GL.BindTexture(TextureTarget.Texture1D, 0);

            var ramp = new byte[768];
            for (int i = 0; i < ramp.Length; i++)
            {
                ramp[i] = (byte)(i / 3);
            }
            Upload(ramp);
        }

        /// <summary>The OpenGL name of the table.</summary>
        public int TextureID { get; private set; }

        public static ColorLookUpTexture getInstance()
        {
            if (_instance == null)
            {
                _instance = new ColorLookUpTexture();
            }
            return _instance;
        }

        /// <summary>
        /// Replaces the table with packed RGB entries, three bytes each (768 bytes for 256).
        /// </summary>
        public void Upload(byte[] rgb)
        {
            GL.BindTexture(TextureTarget.Texture1D, TextureID);
            GL.PixelStore(PixelStoreParameter.UnpackAlignment, 1);
            GL.TexImage1D(TextureTarget.Texture1D, 0, PixelInternalFormat.Rgb, rgb.Length / 3, 0, PixelFormat.Rgb, PixelType.UnsignedByte, rgb);
            GL.PixelStore(PixelStoreParameter.UnpackAlignment, 4);
            GL.BindTexture(TextureTarget.Texture1D, 0);
        }
    }
}
