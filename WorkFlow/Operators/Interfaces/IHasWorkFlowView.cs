using WorkFlow.Interfaces;

namespace WorkFlow.Operators.Interfaces
{
    /// <summary>
    /// An operator that hands results to the view of the program (Set&lt;IWorkFlowView&gt;).
    /// </summary>
    public interface IHasWorkFlowView : IOperatorModifiable
    {
    }
}
