using System;
using System.Collections.Generic;
using Core.Utils.Types;
using OpenTK.Graphics.OpenGL;

namespace Core.Utils.OpenGL
{
    /// <summary>
    /// Quads compiled into an OpenGL display list that a render strategy calls. Building and
    /// disposing need a current GL context.
    /// </summary>
    public class QuadMesh : IDisposable
    {
        private List<Quad> _quads;

        /// <summary>The display list, 0 until quads are set.</summary>
        public int DisplayListID { get; private set; }

        /// <summary>
        /// One quad from (left, top) to (right, bottom) with the whole texture on it: texture
        /// coordinate (0, 0) at (left, top) and (1, 1) at (right, bottom), so swapping two bounds
        /// mirrors the image.
        /// </summary>
        public static QuadMesh CreateDefault(float left, float right, float bottom, float top, bool multiTexture)
        {
            var quad = new Quad();
            quad.Vertices.Add(new Vertex(left, top, 0, 0, 0));
            quad.Vertices.Add(new Vertex(right, top, 0, 1, 0));
            quad.Vertices.Add(new Vertex(right, bottom, 0, 1, 1));
            quad.Vertices.Add(new Vertex(left, bottom, 0, 0, 1));

            var mesh = new QuadMesh();
            mesh.InitQuads(new List<Quad> { quad }, multiTexture);
            return mesh;
        }

        /// <summary>
        /// Compiles the quads into a new display list, replacing the old one. With multiTexture the
        /// texture coordinates go to the mask unit (1) as well as to unit 0.
        /// </summary>
        public void InitQuads(List<Quad> quads, bool multiTexture)
        {
            DeleteList();
            _quads = quads;
            DisplayListID = GL.GenLists(1);
            GL.NewList(DisplayListID, ListMode.Compile);
            GL.Begin(PrimitiveType.Quads);
            foreach (Quad quad in quads)
            {
                foreach (Vertex v in quad.Vertices)
                {
                    GL.MultiTexCoord2(TextureUnit.Texture0, v.S, v.T);
                    if (multiTexture)
                    {
                        GL.MultiTexCoord2(TextureUnit.Texture1, v.S, v.T);
                    }
                    GL.Vertex3(v.X, v.Y, v.Z);
                }
            }
            GL.End();
            GL.EndList();
        }

        /// <summary>The quads of the mesh, or null before any were set.</summary>
        public List<Quad> GetQuads()
        {
            return _quads;
        }

        /// <summary>Deletes the display list.</summary>
        public void Dispose()
        {
            DeleteList();
        }

        private void DeleteList()
        {
            if (DisplayListID != 0)
            {
                GL.DeleteLists(DisplayListID, 1);
                DisplayListID = 0;
            }
        }
    }
}
