/*
 * Runs the graph through a mediator and scheduler: the scheduler is pushed into every vertex,
 * packets enter through the root vertex's Init, and Start and Stop forward to the mediator. Both
 * Scheduler and Mediator must be set before Start or Stop does anything beyond logging.
 */
using log4net;
using System;
using WorkFlow.DataStructures;
using WorkFlow.Interfaces;

namespace WorkFlow.WorkFlows
{
    public class SimpleFlow<VERTEX, EDGE> : BaseWorkFlow<VERTEX, EDGE>, IWorkFlow, IDisposable
        where VERTEX : IVertex, IVertexOperator, new()
        where EDGE : IEdge, new()
    {
        private IVertexOperator _root;
        private IScheduler _scheduler;
        private IMediator _mediator;

        private static readonly ILog log = LogManager.GetLogger(typeof(SimpleFlow<VERTEX, EDGE>));
        
        public SimpleFlow(Graph<VERTEX, EDGE> graph, IWorkflowServiceProvider serviceProvider) :base(graph, serviceProvider)
        {
            if (log.IsDebugEnabled)
            {
                log.Debug("SimpleFlow");
            }
            // May be null when the graph lacks a single root; Insert then ignores every packet.
            _root = RootNode();     
        }

        public void Scheduler(IScheduler scheduler){
            if (log.IsDebugEnabled)
            {
                log.Debug("Scheduler");
            }
            // A null scheduler is ignored, keeping any earlier one.
            if (scheduler != null) {
                this._scheduler = scheduler;
                ISchedulable schedule;
                foreach (VERTEX vertex in Graph().Vertices()){
                   // The cast throws InvalidCastException for any vertex that does not implement
                   // ISchedulable.
                   schedule = (ISchedulable)vertex; 
                   schedule.Set(scheduler);
                }
            }
        }

        public void Mediator(IMediator mediator) { 
            if (log.IsDebugEnabled)
            {
                log.Debug("IMediator");
            }
            if (mediator!=null) {
                this._mediator = mediator;
            }
        }

        /// <summary>
        /// A separate overload from the base Insert(IPacket): it bypasses the queue and hands the
        /// packet straight to the root vertex.
        /// </summary>
        public void Insert(object o){
            if (log.IsDebugEnabled) {
                log.Debug("Insert");
            }
            // Any failure, including an argument that is not an IPacket, is logged as a warning
            // and not rethrown.
            try {
                if (_root != null) {
                    _root.Init((IPacket)o);
                }
            }
            catch (Exception e) {
                if (log.IsWarnEnabled) {
                    log.Warn("Error in Insert", e);
                }
            }
        }

        public void Start() {
            if (log.IsDebugEnabled) {
                log.Debug("Start");
            }
            if (_mediator == null && log.IsInfoEnabled) {
                log.Info("Mediator = null ");
            }
            // Requires both to be set: with a mediator but no scheduler, the mediator stays
            // unstarted.
            if (this._scheduler != null && this._mediator != null) {
                this._mediator.Start();
                if (log.IsInfoEnabled) {
                    log.Info("Mediator started");
                }
            } else if (log.IsInfoEnabled) {
                log.Info("Mediator could not be started");
            }
        }

        public void Stop() {
            if (log.IsDebugEnabled) {
                log.Debug("Stop");
            }
            if (this._mediator== null && log.IsInfoEnabled) {
                log.Info("Mediator = null ");
            }
            // Same guard as Start, so Stop only logs unless both were set.
            if (this._scheduler != null && this._mediator != null) {
                this._mediator.Stop();
                if (log.IsInfoEnabled) {
                    log.Info("Mediator stopped");
                }
            } else if (log.IsInfoEnabled) {
                log.Info("Mediator could not be stopped");
            }
        }
    }
}
