using System.Collections.Generic;

namespace Telviren.Vision.SFM
{
    /// <summary>
    /// Result of a sparse reconstruction: the estimated cameras, one per image, in image order.
    /// </summary>
    public class SFMDataSet
    {
        public SFMViewpoints viewpoints = new SFMViewpoints();
    }

    /// <summary>
    /// The reconstructed cameras of a data set.
    /// </summary>
    public class SFMViewpoints
    {
        public List<SFMCamera> cameras = new List<SFMCamera>();
    }

    /// <summary>
    /// One estimated camera: its rotation (row by row) and its position.
    /// </summary>
    public class SFMCamera
    {
        public double[] pose;
        public double[] position;
    }
}
