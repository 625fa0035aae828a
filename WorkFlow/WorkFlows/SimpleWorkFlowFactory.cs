/*
 * Builds a graph from the XML file and wires a SimpleFlow to a pooled worker, a scheduler and a
 * mediator.
 */
using log4net;
using log4net.Config;
using WorkFlow.DataStructures;
using WorkFlow.Interfaces;
using WorkFlow.Mediators;
using WorkFlow.Operators.GraphOperators;
using WorkFlow.Schedulers;
using WorkFlow.Workers;


namespace WorkFlow.WorkFlows
{
    public class SimpleWorkFlowFactory : AbstractTelvirenWorkFlowFactory
    {
        private readonly IWorkflowServiceProvider _serviceProvider;

        public SimpleWorkFlowFactory(IWorkflowServiceProvider serviceProvider)
        {
            _serviceProvider = serviceProvider;
        }

        public override IWorkFlow CreateWorkFlow(string xmlFile)
        {
            var builder = new GraphBuilder<VertexOperator, Edge<VertexOperator>>(_serviceProvider);
            var graph = builder.Build(xmlFile);

            IWorkFlow wf = new SimpleFlow<VertexOperator, Edge<VertexOperator>>(graph, _serviceProvider);

            // Each call creates its own worker, scheduler and mediator, so workflows from one
            // factory share none of them.
            IWorker worker =  WorkerFactory.CreateWorker(WorkerFactory.TYPE.MULTI_THREAD_POOL_WORKER, 10);
            IScheduler scheduler = SchedulerFactory.CreateScheduler();
            IMediator mediator = MediatorFactory.CreateMediator();
            // The mediator receives the same scheduler instance that wf.Scheduler later pushes
            // into every vertex.
            mediator.Scheduler(scheduler);
            mediator.Worker(worker);

            wf.Mediator(mediator);
            wf.Scheduler(scheduler);

            // Returned unstarted; the caller must call Start.
            return wf;
        }
    }
}
