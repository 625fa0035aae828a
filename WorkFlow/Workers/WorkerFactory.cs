/*
 * Builds a worker of the requested type, sized by the given count.
 */
using WorkFlow.Interfaces;

namespace WorkFlow.Workers
{
    public static class WorkerFactory
    {
        public enum TYPE { MULTI_THREAD_POOL_WORKER = 0 };
        
        public static IWorker CreateWorker(TYPE worker, int numWokers)
        {

            switch (worker)
            {
                case TYPE.MULTI_THREAD_POOL_WORKER:
                    return new MultiThreadPoolWorker(numWokers);
                default:
                    // Any value cast outside the listed type yields null rather than an exception.
                    return null;
                }
        }
    }
}
