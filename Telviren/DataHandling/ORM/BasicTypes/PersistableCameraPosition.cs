/*
 * Holds one camera's pose and position for a frame; array lengths are never checked.
 */
namespace Telviren.DataHandling.ORM.BasicTypes
{
    public class PersistableCameraPosition
    {
        public int Id { get; set; }

        public int FrameId { get; set; }

        public int CamId { get; set; }

        public double[] Pose { get; set; }

        public double[] Position { get; set; }
    }
}
