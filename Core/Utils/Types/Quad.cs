/*
 * Groups vertices into one quad that can be moved or checked as a unit.
 */
using System.Collections.Generic;

namespace Core.Utils.Types
{
  public class Quad
  {
    public List<Vertex> Vertices { get; set; }

    public Quad()
    {
      Vertices = new List<Vertex>();
    }

    public void Transpose(float x, float y, float z)
    {
      foreach(var v in Vertices){
        v.Transpose(x,y,z);
      }
    }

    public bool IsValid()
    {
      // Needs exactly four vertices, with vertex 0's X at most vertex 1's and vertex 3's X at most
      // vertex 2's.
      return Vertices != null && Vertices.Count == 4 && Vertices[0].X <= Vertices[1].X && Vertices[3].X <= Vertices[2].X;
    }
  }
}
