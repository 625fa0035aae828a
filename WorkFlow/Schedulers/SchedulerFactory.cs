using WorkFlow.DataStructures;
using WorkFlow.Interfaces;
using WorkFlow.Operators.GraphOperators;
using WorkFlow.Tasks;

namespace WorkFlow.Schedulers
{
    public class SchedulerFactory
    {
        /// <summary>
        /// This scheduler queues each inserted element straight away, with no depth ordering.
        /// </summary>
        public static IScheduler CreateScheduler()
        {
            // return a FIFO scheduler storing vertex operators in simple tasks
            return new FIFOScheduler<VertexOperator, SimpleTask>();
        }
    }
}
