namespace WorkFlow.Interfaces
{
    /// <summary>
    /// Queue of tasks between the vertices that are ready and the mediator that dispatches them.
    /// </summary>
    public interface IScheduler
    {
        void Insert(ISchedulable element);
        IAbstractTask Extract();
        IAbstractTask Peek();
        int Count();
        void Interrupt();
        void Resume();
        bool Next();
    }
}
