using Emgu.CV;
using Emgu.CV.Structure;
using System;

namespace Core.Utils.Recognition
{
    /// <summary>
    /// An options class that holds the current options used by LightPoleLocationHypothesisProvider.
    /// </summary>
    public class LightPoleLocationHypothesisProviderOptions : HypothesisProviderOptions
    {
        /// <summary>
        /// The video file currently loaded (used for obtaining the UTM zone frame's GPS-position).
        /// Clicking on an object requires knowledge of to which frame in the UTM zone this object corresponds.
        /// This requires working with absolute timestamps, where the description packet's timestamp is not useful.
        /// We have to search for the frame with the timestamp closest to the description packet's timestamp.
        /// </summary>
        public string SourceFile { get; set; }

        /// <summary>
        /// The currently displayed image's frame number in the source video.
        /// </summary>
        public int CurrentFrameNr { get; set; }

        /// <summary>
        /// The current image to process.
        /// </summary>
        public Image<Bgr, Byte> ImageToProcess { get; set; }

        /// <summary>
        /// The image's latitude.
        /// </summary>
        public double ImageLat { get; set; }

        /// <summary>
        /// The image's longitude.
        /// </summary>
        public double ImageLon { get; set; }

        /// <summary>
        /// The image's currently-travelled course on a compass.
        /// </summary>
        public double ImageTravelCourse { get; set; }

        //shape algorithm options
        /// <summary>
        /// Sets the Canny edge detection threshold.
        /// </summary>
        public double CannyThreshold { get; set; }

        //shape algorithm options
        /// <summary>
        /// Sets the Canny edge detection linking threshold.
        /// </summary>
        public double CannyThresholdLinking { get; set; }
    }
}
