using System.Drawing;

namespace Core.Views.Interfaces
{
    /// <summary>
    /// Raised after a view has uploaded new camera images.
    /// </summary>
    public delegate void NewImagesUploadedDelegate();

    /// <summary>
    /// A view that shows the camera images of a recording.
    /// </summary>
    public interface IView
    {
        /// <summary>
        /// Raised after new images have been uploaded to the view.
        /// </summary>
        event NewImagesUploadedDelegate NewImagesUploadedEvent;

        /// <summary>
        /// Whether the camera numbers are drawn over the images.
        /// </summary>
        bool ShowCameraIndicator { get; set; }

        /// <summary>
        /// Draws the view again.
        /// </summary>
        void RenderDisplay();

        /// <summary>
        /// Returns what the view shows now.
        /// </summary>
        Bitmap CaptureScreen();
    }
}
