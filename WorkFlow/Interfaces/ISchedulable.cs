namespace WorkFlow.Interfaces
{
    /// <summary>
    /// Work that a scheduler queues and a worker runs later.
    /// </summary>
    public interface ISchedulable
    {
        void Set(IScheduler scheduler);
        void DoScheduledWork();
    }
}
