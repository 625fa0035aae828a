using System.Drawing;
using OpenTK;

namespace ObneNex.Interfaces
{
	/// <summary>
	/// Off-screen rendering limited to MaxRenderSize.
	/// </summary>
	public interface ISupportOffScreenRendering
	{
        /// <summary>
        /// Realy retreives the real opengl max size
        /// </summary>
        Size MaxRenderSize { get; }
        void RenderOffscreenBuffer();
		/// <summary>
		/// Renders with the given matrices, at a given size, or with the current view.
		/// </summary>
		IRenderResult OffScreenRender(Matrix4d ModelView, Matrix4d Projection, Vector4d ViewPort);
        IRenderResult OffScreenRender(Size size);
		IRenderResult OffScreenRender();
	}
}
