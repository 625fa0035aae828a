/*
 * Holds a pixel position, a width and a height as integers, plus yaw and pitch angles as doubles.
 */
namespace Core.Utils.Types
{
    public class ClickInfo
    {
        public int X { get; set; }
        public int Y { get; set; }

        public int Width { get; set; }
        public int Height { get; set; }
        public double Yaw { get; set; }
        public double Pitch { get; set; }
    }
}
