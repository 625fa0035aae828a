/*
 * Holds one point with integer red, green, blue and alpha values and single-precision X, Y and Z
 * coordinates.
 */
namespace Core.Utils.Types
{
    public class ColorPoint
    {
        public int R { get; set; }
        public int G { get; set; }
        public int B { get; set; }
        public int A { get; set; }
        public float X { get; set; }
        public float Y { get; set; }
        public float Z { get; set; }
    }
}
