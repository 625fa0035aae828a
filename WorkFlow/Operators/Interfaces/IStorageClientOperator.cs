using WorkFlow.Interfaces;

namespace WorkFlow.Operators.Interfaces
{
    /// <summary>
    /// An operator that takes the storage client (Set&lt;IStorageClient&gt;) that serves its
    /// frames.
    /// </summary>
    public interface IStorageClientOperator : IOperatorModifiable
    {
    }
}
