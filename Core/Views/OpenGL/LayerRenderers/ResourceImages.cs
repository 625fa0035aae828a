using System.Drawing;
using System.IO;

namespace Core.Views.OpenGL.LayerRenderers
{
    /// <summary>
    /// The images the renderers read from the assembly's embedded resources. The image files are
    /// not in the repository, so a missing one comes as a small plain square drawn in code.
    /// </summary>
    internal static class ResourceImages
    {
        /// <summary>
        /// The image in the stream, or the plain square when the stream is null.
        /// </summary>
        public static Bitmap FromStream(Stream stream)
        {
            if (stream != null)
            {
                return new Bitmap(stream);
            }

            var picture = new Bitmap(32, 32);
            using (Graphics graphics = Graphics.FromImage(picture))
            {
                graphics.DrawRectangle(Pens.White, 0, 0, 31, 31);
            }
            return picture;
        }
    }
}
