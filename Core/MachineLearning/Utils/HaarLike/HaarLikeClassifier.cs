using Emgu.CV;
using Emgu.CV.CvEnum;
using Emgu.CV.Structure;
using System;
using System.Drawing;

namespace Core.MachineLearning.Utils.HaarLike
{
    /// <summary>
    /// Call loadSpecification before regions, either directly or through the filename constructor.
    /// </summary>
    public class HaarLikeClassifier
    {
        #region Constructors

        #region HaarLikeClassifier
        /// <summary>
        /// Constructor
        /// </summary>
        public HaarLikeClassifier() { }
        

        
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="filename">Required. The classifier specification filename path.</param>
        public HaarLikeClassifier(string filename)
        {
            loadSpecification(filename);
        }
        #endregion

        #endregion

        #region Attributes
        
        /// <summary>
        /// Classifier data
        /// </summary>
        private HaarCascade _haar;
        
        #endregion

        #region Methods
        #region loadSpecification
        /// <summary>
        /// Load a classifier specification
        /// </summary>
        /// <param name="filename">Required. The classifier specification filename path.</param>
        public void loadSpecification(string filename)
        {
            try
            {
                // If loading fails the exception is written to the console and rethrown,
                // and _haar is left null.
                _haar = new HaarCascade(filename);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.ToString());
                _haar = null;
                throw;
            }
        }
        #endregion

        #region regions
        /// <summary>
        /// Extract the regions that contain objects to detect.
        /// </summary>
        /// <param name="inImage">Required. The image to process.</param>
        /// <returns>Image regions that contain objects to detect.</returns>
        public MCvAvgComp[] regions(Image<Bgr, Byte> inImage)
        {
            #region Variables

            MCvAvgComp[] regions;

            #endregion

            #region Execution

            // Scale step 1.4 grows the search window by 40% per pass, and 4 neighbouring hits are
            // needed to keep a region. The minimum size uses integer division, so a 640x480 image
            // ignores objects under 80x60. Only channel [0] of the result is returned.
            regions = inImage.DetectHaarCascade(
                _haar,
                1.4,
                4,
                HAAR_DETECTION_TYPE.DO_CANNY_PRUNING,
                new Size(inImage.Width / 8, inImage.Height / 8))[0];

            #endregion

            #region Return
            return regions;
            #endregion
        }
        #endregion
        #endregion
    }
}
