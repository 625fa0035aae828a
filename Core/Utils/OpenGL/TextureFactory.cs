/*
 * Chooses the wrapper for a LordeTec: ExistingTexture when its Format is OpenGLTexture, otherwise
 * a plain Texture.
 */
using Core.Utils.Types;
using OpenTK.Graphics.OpenGL;

namespace Core.Utils.OpenGL
{
    public static class TextureFactory
    {
        public static Texture FromLordeTec(LordeTec lordeTec)
        {
            if (lordeTec.Format != LordeTecFormat.OpenGLTexture)
            {
                return new Texture(lordeTec);
            }

            return new ExistingTexture(lordeTec);
        }
    }
}
