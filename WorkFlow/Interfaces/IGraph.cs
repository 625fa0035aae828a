using System.Collections.Generic;

namespace WorkFlow.Interfaces
{
    /// <summary>
    /// The vertices and edges of a workflow.
    /// </summary>
    public interface IGraph<VERTEX, EDGE>
    {
        List<VERTEX> Vertices();
    }
}
