/*
 * Contract for any object that can return its current screen contents as a Bitmap.
 */
using System.Drawing;

namespace Core.Displays.Interfaces {
    public interface ISupportCaptureScreen {
        Bitmap CaptureScreen();
    }
}
