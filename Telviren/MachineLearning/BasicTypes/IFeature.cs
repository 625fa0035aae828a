using System.Drawing;

namespace Telviren.MachineLearning.BasicTypes
{
    /// <summary>
    /// One image keypoint with its descriptor and the colour of the image at that point.
    /// </summary>
    public interface IFeature
    {
        PointF Location { get; }
        float[] Descriptor { get; }
        float Angle { get; }
        int ClassId { get; }
        int Octave { get; }
        float Response { get; }
        float Size { get; }
        int Red { get; set; }
        int Green { get; set; }
        int Blue { get; set; }
    }
}
