/*
 * A workflow with no mediator, scheduler or worker: Start, Stop, Scheduler and Mediator do
 * nothing, and Insert passes each packet to the root vertex's Init.
 */
using System;
using log4net;
using WorkFlow.DataStructures;
using WorkFlow.Interfaces;

namespace WorkFlow.WorkFlows
{
    public class ThreadlessWorkFlow<VERTEX, EDGE> : BaseWorkFlow<VERTEX, EDGE>, IWorkFlow, IDisposable
        where VERTEX : IVertex,IVertexOperator, new()
        where EDGE : IEdge, new()
    {
        private IVertexOperator _root;

        public ThreadlessWorkFlow(Graph<VERTEX, EDGE> graph, IWorkflowServiceProvider serviceProvider) :base(graph, serviceProvider)
        {
                // Null when the graph has no single root, which makes Insert a no-op.
                _root = RootNode();                
        }

        public void Start(){
        }

        public void Stop(){
        }

        public void Scheduler(IScheduler scheduler){
        }

        public void Mediator(IMediator mediator)
        {
        }

        public void Insert(object o){
            try{
                if (_root != null){
                    _root.Init((IPacket)o);
                }
            }
            catch (Exception e){
                // Errors, including an argument that is not an IPacket, are printed to the console
                // and swallowed.
                Console.WriteLine(e);
            }
        }


    }
}
