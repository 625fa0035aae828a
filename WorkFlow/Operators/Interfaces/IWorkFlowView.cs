using WorkFlow.Interfaces;

namespace WorkFlow.Operators.Interfaces
{
    /// <summary>
    /// The view of the program that takes the results of the workflow and gives it its input.
    /// </summary>
    public interface IWorkFlowView
    {
        void SetWorkFlowResult(IPacket p);
        IPacket GetWorkFlowResult();
    }
}
