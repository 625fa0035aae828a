namespace WorkFlow.Interfaces
{
    /// <summary>
    /// Runs tasks on its own threads.
    /// </summary>
    public interface IWorker
    {
        bool Process(IAbstractTask t);
        bool Available();
        bool AllDone();
    }
}
