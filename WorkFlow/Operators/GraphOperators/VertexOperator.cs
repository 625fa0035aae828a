/*
 * Wraps an operator, built by name, in a graph vertex whose work runs through a scheduler.
 * Construct builds the operator and hooks its re-send event to Init. BroadCast hands the scheduler
 * down the graph. Init feeds packets to the operator and queues the vertex once the operator is
 * ready. The scheduler then calls DoScheduledWork, whose Notify passes the result along every
 * outgoing edge.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using log4net;
using WorkFlow.DataStructures;
using WorkFlow.Interfaces;
using WorkFlow.Operators.Builder;

namespace WorkFlow.Operators.GraphOperators
{
    public class VertexOperator : Vertex, ISchedulable, IOperationable, IVertexOperator
    {
        private IScheduler _scheduler;
        private IBaseOperator _object;

        public VertexOperator()
        {
        }

        #region Overriden methods

        public override void Construct(string id, object operatorName, IOperatorBuilder builder)
        {
            base.Construct(id, operatorName, builder);

            _object = builder.Build(operatorName as string);
            
            // time to resubscribe to asynch ops listenere
            var reInitOperator = _object as IHaveReInit;
            if (reInitOperator != null)
            {
                // Packets the operator raises on this event re-enter through Init, so they pass
                // the same state checks and scheduling as packets from upstream vertices.
                reInitOperator.SendPacketToMyselfEvent += Init;
            }
            _object.Id = id;
        }

        public void Set(IScheduler scheduler)
        {
            _scheduler = scheduler;
        }

        public override void BroadCast(object obj, string message)
        {
            // The "scheduler" message is consumed here instead of reaching the base class; every
            // message is then forwarded to each outgoing vertex, so it spreads through the whole
            // downstream graph.
            if (message == "scheduler")
            {
                _scheduler = (IScheduler) obj;
            }
            else
            {
                base.BroadCast(obj, message);
            }

            foreach (var vertex in Edges())
            {
                vertex.BroadCast(obj, message);
            }
        }

        #endregion
        #region IOperationable methods

        /// <summary>
        /// Synchronized locks this instance, so calls from upstream vertices and from the
        /// operator's own event never feed the operator at the same time.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public void Init(IPacket packet)
        {
            if(packet.RefCount() == 0)
            {
                throw new Exception("null RefCount detected");
            }

            // Until the operator is built and a scheduler has arrived through Set or BroadCast,
            // the method returns here without doing anything with the packet.
            if (_object == null || _scheduler == null)
            {
                return;
            }
            if (_object.ScheduleState() == SCHEDULE_STATE.DEACTIVE)
            {
                if (packet.DataType().Equals("SerializebleImageArray2CamIdLordeTecArray") ||
                    packet.DataType().Equals("List<Pair<int, LordeTec>>"))
                {
                    Console.WriteLine("drop packet {0}, object {1}", packet.DataType(), Id());
                }
                packet.Release();
                return;
            }

            _object.Init(packet);
            if (_object.MachineState() == MACHINE_STATE.MACHINE_TYPE_READY)
            {
                _scheduler.Insert(this);
            }
        }

        public void DoScheduledWork()
        {
            _object.Work();
            Notify();
        }

        public void Notify()
        {
            IPacket result = _object.Result();
            _object.Reset();

            if (result == null)
            {
                return;
            }

            // One reference is added per outgoing edge before a single release; a result holding
            // one reference with three edges goes 1, 4, 3, leaving one for each downstream Init.
            result.IncRefCountBy(Edges().Count());
            result.Release();

            foreach (var vertex in Edges().ToList())
            {
                ((VertexOperator)vertex).Init(result);

            }
        }
        #endregion
        #region IVertexOperator methods

        public IBaseOperator getBaseOperator()
        {
            return _object;
        }
        #endregion

    }
}
