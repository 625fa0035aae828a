using System.Drawing;
using System.Windows.Forms;
using Core.Utils.Types;
using OpenTK;

namespace Core.Views.Interfaces
{
    /// <summary>
    /// Gives the control that shows the rendering and takes the mouse.
    /// </summary>
    public interface ICanExposeRenderControl
    {
        Control GetRenderControl();
    }

    /// <summary>
    /// Renders into an image of a set size instead of the screen.
    /// </summary>
    public interface ICanRenderOffScreen
    {
        void Init(Size size);

        /// <summary>
        /// Renders into a new image.
        /// </summary>
        LordeTec RenderOffscreen();

        /// <summary>
        /// Renders into the given image, which came from RenderOffscreen().
        /// </summary>
        void RenderOffscreen(LordeTec imageToFill);
    }

    /// <summary>
    /// Copies a square of the screen around a point.
    /// </summary>
    public interface ICanSupplyThumbnail
    {
        Bitmap GetBitmap(int x, int y, int size);
    }

    /// <summary>
    /// Gives the OpenGL matrices it renders with.
    /// </summary>
    public interface ISupportModelViewAndProjectionMatrix
    {
        Matrix4d ModelViewMatrix { get; }

        Matrix4d ProjectionMatrix { get; }
    }
}
