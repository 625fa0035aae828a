using WorkFlow.Interfaces;

namespace WorkFlow.Operators.Interfaces
{
    /// <summary>
    /// An operator that shows positions on the map (Set&lt;IMap&gt;).
    /// </summary>
    public interface IHasMap : IOperatorModifiable
    {
    }
}
