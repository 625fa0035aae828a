using OpenTK;

namespace Telviren.SDK.Math.Geometries
{
    /// <summary>
    /// Converts between the recording's right-handed frame (X east, Y north, Z up) and OpenGL's
    /// (X right, Y up, Z towards the viewer).
    /// </summary>
    public static class RightHandRule
    {
        /// <summary>
        /// The same rotation expressed in OpenGL axes: (x, y, z) becomes (x, z, -y).
        /// </summary>
        public static Quaterniond ToOpenGL(Quaterniond q)
        {
            return new Quaterniond(q.X, q.Z, -q.Y, q.W);
        }
    }
}
