/*
 * Contract for factories that turn a graph XML file into a workflow.
 */
using WorkFlow.Interfaces;

namespace WorkFlow.WorkFlows
{
    public abstract class AbstractTelvirenWorkFlowFactory
    {
        public abstract IWorkFlow CreateWorkFlow(string xmlFile);
    }
}
