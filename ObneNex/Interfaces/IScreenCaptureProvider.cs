/*
 * Captures the current screen into a bitmap.
 */
using System.Drawing;

namespace ObneNex.Interfaces
{
	public interface IScreenCaptureProvider
	{
        Bitmap CaptureScreen();
	}
}
