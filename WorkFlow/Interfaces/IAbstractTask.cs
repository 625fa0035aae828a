namespace WorkFlow.Interfaces
{
    /// <summary>
    /// Wraps one scheduled element and runs its work.
    /// </summary>
    public interface IAbstractTask
    {
        void Add(ISchedulable obj);
        void PerformTask();
    }
}
