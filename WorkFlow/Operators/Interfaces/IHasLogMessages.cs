using WorkFlow.Interfaces;

namespace WorkFlow.Operators.Interfaces
{
    /// <summary>
    /// An operator that writes its messages to a log sink (Set&lt;ILogMessages&gt;).
    /// </summary>
    public interface IHasLogMessages : IOperatorModifiable
    {
    }
}
