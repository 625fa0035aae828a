using OpenTK;

namespace Core.Interfaces
{
    /// <summary>
    /// An orientation of the camera, as the views and layer renderers apply it.
    /// </summary>
    public interface IPose
    {
        Quaterniond Quaternion { get; }
    }

    /// <summary>
    /// A pose from the quaternion components of a recorded pose record.
    /// </summary>
    public class Pose : IPose
    {
        public Pose(double w, double x, double y, double z)
        {
            Quaternion = new Quaterniond(x, y, z, w);
        }

        public Quaterniond Quaternion { get; private set; }
    }
}
