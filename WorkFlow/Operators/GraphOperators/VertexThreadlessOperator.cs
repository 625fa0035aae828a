/*
 * Wraps an operator, built by name, in a graph vertex that does its work inline, with no
 * scheduler. Init feeds a packet to the operator and, once the operator reports ready, runs it and
 * calls Notify on the same thread. Notify hands the result to each outgoing vertex's Init, so one
 * packet can drive the downstream graph depth first before the first call returns.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using log4net;
using WorkFlow.DataStructures;
using WorkFlow.Interfaces;
using WorkFlow.Operators.Builder;

namespace WorkFlow.Operators.GraphOperators
{
    public class VertexThreadlessOperator : Vertex, IOperationable, IVertexOperator, IDisposable
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(VertexThreadlessOperator));

        private IBaseOperator _operator;
        private OperatorBuilder _operatorBuilder;

        public VertexThreadlessOperator()
        {
        }

        public override void Construct(string id, object operatorName, IOperatorBuilder builder)
        {
            base.Construct(id, operatorName, builder);

            _operator = builder.Build(operatorName as string);

            // A missing operator is logged as a warning and then stops construction with an
            // exception.
            if (_operator == null)
            {
                String errorMessage = "Could not load the operator:" + operatorName + " for the path: " + (_operatorBuilder != null ? _operatorBuilder.DllPath : null);
                if(log.IsWarnEnabled)
                {
                    log.Warn(errorMessage);
                }
                throw new Exception(errorMessage);
            }

            // time to resubscribe to asynch ops listenere
            var reInitOperator = _operator as IHaveReInit;
            if (reInitOperator != null)
            {
                reInitOperator.SendPacketToMyselfEvent += Init;
            }
            _operator.Id = id;
        }


        #region IOperationable methods
        /// <summary>
        /// Synchronized locks this instance for the whole call, including the inline Work and every
        /// downstream Init, so each vertex along the chain stays locked until propagation returns.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public void Init(IPacket packet)
        {
            if (log.IsDebugEnabled)
            {
                log.Debug("Init");
            }

            if (packet.RefCount() == 0)
            {
                throw new Exception("null RefCount detected");
            }
            // A deactivated operator gets no data; the packet's reference is released and the
            // packet is dropped.
            if (_operator.ScheduleState() == SCHEDULE_STATE.DEACTIVE)
            {
                packet.Release();

                return;
            }
            
            _operator.Init(packet);
            if (_operator.MachineState() == MACHINE_STATE.MACHINE_TYPE_READY)
            {
                _operator.Work();
                Notify();
            }
        }

        public void Notify()
        {
            if (log.IsDebugEnabled)
            {
                log.Debug("Notify");
            }

            // Reset runs before the null check, so the operator is cleared even when it produced
            // no result.
            IPacket result = _operator.Result();
            _operator.Reset();

            if (result == null)
            {
                return;
            }

            result.IncRefCountBy(Edges().Count());
            result.Release();

            foreach (var vertex in Edges().ToList())
            {
                ((VertexThreadlessOperator)vertex).Init(result);
            }
        }
        #endregion
        #region IVertexOperator methods

        public IBaseOperator getBaseOperator()
        {
            if (log.IsDebugEnabled)
            {
                log.Debug("getBaseOperator");
            }
            return _operator;
        }
        #endregion

        public void Dispose()
        {
            // The operator is disposed only if its runtime type implements IDisposable.
            System.Type type = _operator.GetType();
            if (type.GetInterfaces().Contains(typeof(IDisposable)))
            {
                (_operator as IDisposable).Dispose();
            }
        }
    }
}
