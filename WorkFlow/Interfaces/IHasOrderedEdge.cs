namespace WorkFlow.Interfaces
{
    /// <summary>
    /// A vertex whose outgoing edges are kept in the order of an index.
    /// </summary>
    public interface IHasOrderedEdge
    {
        void AddEdge(IVertex vertex, int idx);
    }
}
