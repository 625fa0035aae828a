using System.Collections.Generic;

namespace WorkFlow.Interfaces
{
    /// <summary>
    /// Node of a workflow graph: an id, its data (the operator name) and the nodes its edges lead
    /// to.
    /// </summary>
    public interface IVertex
    {
        void Construct(string id, object data, IOperatorBuilder builder);
        string Id();
        object Data();
        List<IVertex> Edges();
        void AddEdge(IVertex vertex);
        void BroadCast(object obj, string message);
        int Depth();
    }
}
