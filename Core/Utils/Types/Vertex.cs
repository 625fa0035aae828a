/*
 * Stores a point's X, Y and Z position together with its S and T texture coordinates, and can move
 * the position by an offset.
 */
using System;

namespace Core.Utils.Types
{
    [Serializable]
    public class Vertex
    {
        // Vertex
        //
        // Stores spatial/positional information: X, Y, Z.
        // Stores texture information: S, T.
        #region [-- Constructors and builders --]

        public float X { get; set; }
        public float Y { get; set; }
        public float Z { get; set; }

        public float S { get; set; }
        public float T { get; set; }


        public Vertex() { }

        public Vertex(float x, float y, float z, float s, float t)
        {
            this.X = x;
            this.Y = y;
            this.Z = z;
            this.S = s;
            this.T = t;
        }

        #endregion

        /// <summary>
        /// Adds the offsets to the position in place and leaves S and T unchanged; for example, (1,
        /// 2, 3) moved by (1, 0, -1) becomes (2, 2, 2).
        /// </summary>
        public void Transpose(float x, float y, float z)
        {
            this.X += x;
            this.Y += y;
            this.Z += z;
        }
    }
}
