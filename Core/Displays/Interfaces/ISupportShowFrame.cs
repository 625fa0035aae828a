using Core.Utils.Types;

namespace Core.Displays.Interfaces {
    /// <summary>
    /// Implemented by displays that show the frames of their recording one by one for a caller
    /// that reads them all, such as the upload of Core.Utils.Frame.Manager.
    /// </summary>
    public interface ISupportShowFrame {
        /// <summary>
        /// The number of frames of the recording shown.
        /// </summary>
        int FrameCount { get; }

        /// <summary>
        /// Shows the frame as the player's slider does and returns it with its position once its
        /// images are shown; null when it is not shown within waitTime milliseconds.
        /// </summary>
        Display3DFrame ShowFrame(int frameNr, int waitTime);
    }
}
