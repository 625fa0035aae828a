/*
 * Plain data holder for one detected SURF key point: its position, descriptor vector and key-point
 * attributes, plus red, green and blue values that the descriptor extractor leaves at 0.
 */
using System.Drawing;
using Telviren.MachineLearning.BasicTypes;

namespace Telviren.MachineLearning.SURFTracking
{
    public class SURFFeature : IFeature
    {
        public PointF Location { get; set; }
        public float[] Descriptor { get; set; }
        public float Angle { get; set; }
        public int ClassId { get; set; }
        public int Octave { get; set; }
        public float Response { get; set; }
        public float Size { get; set; }
        public int Red { get; set; }
        public int Green { get; set; }
        public int Blue { get; set; }
    }
}
