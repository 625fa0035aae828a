namespace WorkFlow.Interfaces
{
    /// <summary>
    /// Directed edge of a workflow graph, made empty and filled in by Construct.
    /// </summary>
    public interface IEdge
    {
        void Construct(IVertex from, IVertex to);
        IVertex From();
        IVertex To();
    }
}
