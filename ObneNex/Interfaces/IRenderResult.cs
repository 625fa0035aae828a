/*
 * A rendered bitmap together with the OpenTK model-view matrix, projection matrix and viewport
 * used.
 */
using OpenTK;

namespace ObneNex.Interfaces
{
	public interface IRenderResult
	{
		System.Drawing.Bitmap ScreenShot { get; }
		Matrix4d ModelView { get; }
		Matrix4d Projection { get; }
		Vector4d ViewPort { get; }
	}
}
