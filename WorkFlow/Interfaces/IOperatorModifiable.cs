namespace WorkFlow.Interfaces
{
    /// <summary>
    /// An operator that takes settings or services from outside the workflow.
    /// </summary>
    public interface IOperatorModifiable
    {
        void Set<T>(T obj);
    }
}
