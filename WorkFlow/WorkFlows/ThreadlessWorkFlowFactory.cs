/*
 * Builds a graph of VertexThreadlessOperator vertices from the XML file and wraps it in a
 * ThreadlessWorkFlow, attaching nothing else.
 */
using WorkFlow.DataStructures;
using WorkFlow.Operators.GraphOperators;
using WorkFlow.Interfaces;


namespace WorkFlow.WorkFlows
{
    public class ThreadlessWorkFlowFactory : AbstractTelvirenWorkFlowFactory
    {
        private readonly IWorkflowServiceProvider _serviceProvider;

        public ThreadlessWorkFlowFactory(IWorkflowServiceProvider serviceProvider)
        {
            _serviceProvider = serviceProvider;
        }

        public override IWorkFlow CreateWorkFlow(string xmlFile)
        {
            var builder = new GraphBuilder<VertexThreadlessOperator, Edge<VertexThreadlessOperator>>(_serviceProvider);
            var graph = builder.Build(xmlFile);
            // Unlike SimpleWorkFlowFactory, no worker, scheduler or mediator is created here, and
            // the result accepts Insert without any Start call.
            return new ThreadlessWorkFlow<VertexThreadlessOperator, Edge<VertexThreadlessOperator>>(graph, _serviceProvider);
        }

    }
}
