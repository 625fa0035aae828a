using System.Drawing;
using Core.Utils.Types;

namespace Core.Utils.OpenGL
{
    /// <summary>
    /// A texture that already lives on the GPU: an image of format OpenGLTexture carries the GL
    /// texture name in its DataPtr. The texture is not owned, so it is never deleted here.
    /// </summary>
    public class ExistingTexture : Texture
    {
        public ExistingTexture(LordeTec lordeTec)
        {
            Upload(lordeTec);
        }

        /// <summary>Takes the texture name and size of the image.</summary>
        public override void Upload(LordeTec lordeTec)
        {
            TextureID = (int)lordeTec.DataPtr;
            Size = new Size(lordeTec.Width, lordeTec.Height);
        }

        /// <summary>Leaves the texture to its owner.</summary>
        public override void Dispose()
        {
        }
    }
}
