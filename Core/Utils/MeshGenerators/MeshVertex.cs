/*
 * Serializable vertex value: a 4D position whose W the constructor sets to 0, plus U and V texture
 * coordinates.
 */
using OpenTK;

namespace Core.Utils.MeshGenerators
{
    [System.Serializable]
    public struct MeshVertex
    {
        public Vector4d Coord;
        public double U;
        public double V;

        public MeshVertex(double x, double y, double z, double u, double v)
        {
            Coord.X = x;
            Coord.Y = y;
            Coord.Z = z;
            Coord.W = 0;
            U = u;
            V = v;
        }
    }
}
