/*
 * Runs scheduled work by passing each PerformTask call to the one object stored through Add, so
 * Add must come first.
 */
namespace WorkFlow.Tasks
{
    using Interfaces;

    public class AbstractTask : IAbstractTask
    {
        private ISchedulable d_obj;

        public AbstractTask()
        {
        }

        public void Add(ISchedulable obj)
        {
            // A later Add replaces the earlier object rather than queueing it.
            d_obj = obj;
			
        }

        public virtual void PerformTask()
        {
            d_obj.DoScheduledWork();
        }
    }
}
