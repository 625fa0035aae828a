/*
 * Finds faces by running a Haar-like classifier, loaded from an XML specification in the
 * constructor, over an image. One overload builds an Emgu CV BGR image over a raw pixel buffer and
 * the other takes an Emgu image directly. Both return the rectangle of each detected region.
 */
using System.Drawing;
using Core.MachineLearning.Utils.HaarLike;
using Core.Utils.Types;
using Emgu.CV;
using Emgu.CV.Structure;
using System.Collections.Generic;
using System.Linq;

namespace Core.MachineLearning.Detection.FaceDetection
{
    public class FaceDetector
    {
        #region Attributes

        /// <summary>
        /// Face classifier
        /// </summary>
        private HaarLikeClassifier _classifier;

        /// <summary>
        /// Reassigned by each buffer-based Find call.
        /// </summary>
        private Image<Bgr, byte> _imgRef;

        #endregion

        #region Public Methods

        /// <summary>
        /// Constructor. Create the instance of this class passing the XML file to be loaded.
        /// These xml files must be trained in order to detect faces correctly.
        /// </summary>
        public FaceDetector(string xmlFile)
        {
            _classifier = new HaarLikeClassifier();

            _classifier.loadSpecification(xmlFile);
        }


        public List<Rectangle> Find(LordeTec image)
        {

            MCvAvgComp[] _faces;
            // When Width equals Stride, three bytes per pixel are assumed: width 640 gives stride
            // 1920.
            int stride = image.Width == image.Stride ? 3 * image.Width : image.Stride;

            unsafe
            {
                // Pinning keeps the buffer from moving, so detection runs inside this block.
                fixed (byte* ptr = image.Data)
                {
                    _imgRef = new Image<Bgr, byte>(
                        image.Width, image.Height, stride, (System.IntPtr)ptr);
                    _imgRef.ROI = new Rectangle(0, 0, image.Width, image.Height);
                    _faces = _classifier.regions(_imgRef);
                }
            }

            return _faces.Select(face => face.rect).ToList();
        }


        public List<Rectangle> Find(Image<Bgr, byte> inImage)
        {
            var faces = _classifier.regions(inImage);

            return faces.Select(face => face.rect).ToList();
        }

        #endregion
    }
}
