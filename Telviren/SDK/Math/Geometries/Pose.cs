namespace Telviren.SDK.Math.Geometries
{
    /// <summary>
    /// An orientation as a unit quaternion (W, X, Y, Z).
    /// </summary>
    public class Pose
    {
        public double W { get; set; }
        public double X { get; set; }
        public double Y { get; set; }
        public double Z { get; set; }

        /// <summary>
        /// The rotation yaw about Z, then pitch about Y, then roll about X; angles in radians.
        /// </summary>
        public static Pose FromRollPitchYaw(double roll, double pitch, double yaw)
        {
            double cr = System.Math.Cos(roll / 2), sr = System.Math.Sin(roll / 2);
            double cp = System.Math.Cos(pitch / 2), sp = System.Math.Sin(pitch / 2);
            double cy = System.Math.Cos(yaw / 2), sy = System.Math.Sin(yaw / 2);
            return new Pose
            {
                W = cr * cp * cy + sr * sp * sy,
                X = sr * cp * cy - cr * sp * sy,
                Y = cr * sp * cy + sr * cp * sy,
                Z = cr * cp * sy - sr * sp * cy
            };
        }
    }
}
