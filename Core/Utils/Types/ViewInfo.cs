/*
 * Describes a view by its field of view, azimuth and pitch, and ViewPoint pairs such a view with a
 * Frame.
 */
namespace Core.Utils.Types
{
    public class ViewInfo
    {
        public double Fov { get; set; }
        public double Azimuth { get; set; }
        public double Pitch { get; set; }
    }

    public class ViewPoint
    {
        public ViewInfo ViewInfo { get; set; }
        public Frame Frame { get; set; }
    }
}
