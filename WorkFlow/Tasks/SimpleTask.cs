/*
 * Takes all of AbstractTask's behaviour unchanged and adds no members of its own.
 */
namespace WorkFlow.Tasks
{
    using Interfaces;

    public class SimpleTask : AbstractTask{
        public SimpleTask()
        {
        }
    }
}
