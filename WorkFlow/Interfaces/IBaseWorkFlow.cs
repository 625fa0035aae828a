namespace WorkFlow.Interfaces
{
    /// <summary>
    /// A workflow over a graph of the given vertex and edge types.
    /// </summary>
    public interface IBaseWorkFlow<VERTEX, EDGE>
    {
    }
}
