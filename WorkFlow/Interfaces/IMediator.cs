namespace WorkFlow.Interfaces
{
    /// <summary>
    /// Takes tasks from a scheduler and hands them to a worker on its own thread.
    /// </summary>
    public interface IMediator
    {
        void Scheduler(IScheduler sc);
        void Worker(IWorker wr);
        void Start();
        void Stop();
        void Suspend();
        void Resume();
    }
}
