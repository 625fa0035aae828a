/*
 * Loads a grayscale image from box.png, shows its bitmap in the source pan-and-zoom box, then runs
 * SURF descriptor extraction on it with a Hessian threshold of 500.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Emgu.CV.Structure;
using Telviren.MachineLearning.BasicTypes;
using Telviren.MachineLearning.SURFTracking;
using Core.Utils.MachineLearning.Types;
using Emgu.CV;

namespace Telviren.Vision.FeatureExtraction
{
    public partial class FeatureExtractionForm : Form
    {
        Core.Utils.MachineLearning.Types.IKeyPointExtractor _keyPointExtractor;
        IDescriptorExtractor _descExtractor;
        IImage _modelImage;
        public FeatureExtractionForm()
        {
            InitializeComponent();
            // The relative path resolves against the process's current working directory.
            _modelImage = new Emgu.CV.Image<Gray, Byte>("box.png");
            panAndZoomPictureBoxSrc.Image = _modelImage.Bitmap;
            doSURF();
        }

        public void doSURF()
        {
            this._descExtractor = new SURFDescriptorExtractor(new MCvSURFParams(500, false));
            this._descExtractor.ExtractDescriptors(_modelImage);
        }
    }
}
