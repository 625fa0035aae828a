/*
 * Turns a LordeTec image into SURF features and stamps each feature with the color of the source
 * pixel at its location, reusing one extractor across calls.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Design;
using Core.Utils.ExtensionsMethods.LordeTec;
using Core.Utils.Types;
using Emgu.CV;
using Emgu.CV.Structure;
using Telviren.MachineLearning.BasicTypes;
using Telviren.MachineLearning.SURFTracking;

namespace Telviren.Vision.FeatureExtraction
{
    public class SURFHelper
    {
        IDescriptorExtractor _descExtractor;
        public SURFHelper(int hessianTreshold)
        {
            this._descExtractor = new SURFDescriptorExtractor(new MCvSURFParams(hessianTreshold, false));
        }
        public List<IFeature> Extract(LordeTec himage)
        {
            List<IFeature> result = null;
            using (Bitmap bitmapSample = himage.EmguBitmap())
            {
                // Descriptors are computed on a grayscale copy, while colors are read from the
                // original bitmap, which stays open until the loop ends.
                using (var frame = new Emgu.CV.Image<Gray, byte>(bitmapSample))
                {
                    result = _descExtractor.ExtractDescriptors(frame);
                }
                foreach (var des in result)
                {
                    // Coordinates are truncated, so a point at (12.8, 4.3) reads pixel (12, 4).
                    Color color = bitmapSample.GetPixel((int)des.Location.X, (int)des.Location.Y);
                    des.Red = color.R;
                    des.Blue = color.B;
                    des.Green = color.G;
                }
            }
            return result;
        }
    }
}
