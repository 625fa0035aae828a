using System.Drawing;

namespace Core.Utils.Recognition
{
    public class ObjectFrameResult
    {
        /// <summary>
        /// Zero for the initial clicked frame.
        /// </summary>
        public double TrackError { get; set; }

        /// <summary>
        /// Measured in pixels of an image of ImageWidth by ImageHeight.
        /// </summary>
        public PointF Location { get; set; }

        // contains size of image where tracking info was found... to make sure different results are comparable!
        public int ImageWidth { get; set; }
        public int ImageHeight { get; set; }
    }
}
