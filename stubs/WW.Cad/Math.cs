// Stand-in for CadLib's WW.Math and WW.Drawing: the points, vectors and colours the code names.
using System.Collections.Generic;

namespace WW.Math
{
    /// <summary>A point in 2D.</summary>
    public struct Point2D
    {
        public double X;
        public double Y;

        public Point2D(double x, double y)
        {
            X = x;
            Y = y;
        }
    }

    /// <summary>A point in 3D.</summary>
    public struct Point3D
    {
        public double X;
        public double Y;
        public double Z;

        public Point3D(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }
    }

    /// <summary>A homogeneous point as handed to the wireframe factories (W is 1).</summary>
    public struct Vector4D
    {
        public double X;
        public double Y;
        public double Z;
        public double W;

        public Vector4D(double x, double y, double z, double w)
        {
            X = x;
            Y = y;
            Z = z;
            W = w;
        }
    }

    /// <summary>A drawn polyline: its points in order.</summary>
    public class Polyline4D : List<Vector4D>
    {
    }
}

namespace WW.Math.Geometry
{
    /// <summary>A drawn shape that can be flattened into polylines.</summary>
    public interface IShape4D
    {
        /// <summary>The shape as polylines.</summary>
        IList<WW.Math.Polyline4D> ToPolylines4D();
    }
}

namespace WW.Drawing
{
    /// <summary>A colour as a 32-bit ARGB value.</summary>
    public struct ArgbColor
    {
        /// <summary>The colour as 0xAARRGGBB.</summary>
        public int Argb { get; }

        public ArgbColor(int argb)
        {
            Argb = argb;
        }
    }
}
