using WorkFlow.Interfaces;

namespace WorkFlow.Operators.Interfaces
{
    /// <summary>
    /// An operator that signals the program through a callback (Set&lt;IVoidCallback&gt;).
    /// </summary>
    public interface IHasVoidCallback : IOperatorModifiable
    {
    }
}
