/*
 * Follows clicked points from one video frame to the next with pyramidal Lucas-Kanade optical
 * flow. Both frames go through ConvertToGray, each object's last location is fed to the flow, and
 * the found point is appended to that object's history. The public static settings are shared by
 * every call.
 */
using System.Drawing;
using Emgu.CV;
using Emgu.CV.CvEnum;
using Emgu.CV.Structure;

namespace Core.Utils.Recognition
{
    public enum NormalizationMethod
    {
        NoNormalization,
        ContrastStretching,
        HistogramEqualization
    };

    public class ObjectTracker
    {
        public static Size _windowSize = new Size(25, 25);

        /// <summary>
        /// Refining a point stops after 20 iterations or once its update falls under 0.03.
        /// </summary>
        public static MCvTermCriteria _terminationCriteria = new MCvTermCriteria(20, 0.03);

        public static NormalizationMethod _normalizationMethod = NormalizationMethod.ContrastStretching;

        public static bool EnablePanoramicOptimization = true;

        private static void SetROI(Image<Bgr, byte> image, int width, int height)
        {
            image.ROI = new Rectangle(0, 0, width, height);
        }

        private static void SetRightHalfROI(Image<Bgr, byte> image)
        {
            image.ROI = new Rectangle(image.Width / 2, 0, image.Width / 2, image.Height);
        }

        private static void SetLeftHalfROI(Image<Bgr, byte> image)
        {
            image.ROI = new Rectangle(0, 0, image.Width / 2, image.Height);
        }

        /// <summary>
        /// The first object's frame count serves as the last index for all objects, so every object
        /// must hold the same number of results, which one append per object per frame keeps; at
        /// least one object is required.
        /// </summary>
        private static PointF[] GetPreviousLocations(MultiObjectTrackerResult resultsSoFar)
        {
            PointF[] results = new PointF[resultsSoFar.ObjectResults.Count];
            int frameCount = resultsSoFar.ObjectResults[0].FrameResults.Count;
            for (int i = 0; i < results.Length; i++)
            {
                results[i] = resultsSoFar.ObjectResults[i].FrameResults[frameCount - 1].Location;
            }
            return results;
        }

        /// <summary>
        /// Follows every tracked object from the previous image into the current one with
        /// pyramidal Lucas-Kanade optical flow, starting at its last location, and adds the found
        /// location and its track error as the object's next frame result. Objects that were lost
        /// get a result as well (with a large error), so every object keeps one result per frame.
        /// </summary>
        public static MultiObjectTrackerResult TrackObjectsOnline(Image<Bgr, byte> currentImage, Image<Bgr, byte> previousImage, MultiObjectTrackerResult resultsSoFar)
        {
            // Skipping here also keeps GetPreviousLocations from reading object 0 of an empty
            // list.
            if (resultsSoFar.ObjectResults.Count == 0)
            {
                return resultsSoFar;
            }

            PointF[] currentLocations;
            byte[] status;
            float[] trackErrors;
            using (Image<Gray, byte> previous = ConvertToGray(previousImage))
            using (Image<Gray, byte> current = ConvertToGray(currentImage))
            {
                // The 3 is the maximal pyramid level; output point i belongs to object i.
                OpticalFlow.PyrLK(previous, current, GetPreviousLocations(resultsSoFar), _windowSize, 3, _terminationCriteria,
                    out currentLocations, out status, out trackErrors);
            }

            for (int i = 0; i < currentLocations.Length; i++)
            {
                // Status 0 marks a point PyrLK did not find; its returned location is still
                // stored, with float.MaxValue as error.
                resultsSoFar.ObjectResults[i].FrameResults.Add(new ObjectFrameResult
                {
                    Location = currentLocations[i],
                    TrackError = status[i] == 0 ? float.MaxValue : trackErrors[i],
                    ImageWidth = currentImage.Width,
                    ImageHeight = currentImage.Height
                });
            }
            return resultsSoFar;
        }

        public static Image<Gray, byte> ConvertToGray(Image<Bgr, byte> initialImage)
        {
            // Convert returns a new image that the caller must dispose, as TrackObjectsOnline does
            // with using.
            Image<Gray, byte> result = initialImage.Convert<Gray, byte>();
            switch (_normalizationMethod)
            {
                case NormalizationMethod.ContrastStretching:
                    // Min-max stretching in place: gray values from 50 to 150 map 50 to 0, 150 to
                    // 255 and 100 to about 128.
                    CvInvoke.cvNormalize(result, result, 0, 255, NORM_TYPE.CV_MINMAX, System.IntPtr.Zero);
                    break;
                case NormalizationMethod.HistogramEqualization:
                    result._EqualizeHist();
                    break;
            }
            return result;
        }
    }
}
