/*
 * Acknowledges a set of camera numbers through the storage client, then notifies optional
 * listeners. Init takes a HashSet<int> or List<int> and signals Ready, and releases any other
 * packet. Work sends the numbers to AcknowledgeCameraImage and clears them. Result posts an unlock
 * packet to the void callback and hands the returned "NULL" packet to the workflow view. Set
 * routes the client, callback and view by the generic type argument, so they can be attached in
 * any order before Work.
 */
using System.Collections.Generic;
using WorkFlow.Interfaces;
using WorkFlow.Operators.BaseOperators;
using WorkFlow.Operators.Interfaces;
using Core.Storage;
using System.Linq;
using log4net;

namespace WorkFlow.Operators.StorageClient
{
    public class Acknowledger : BaseOperator, IStorageClientOperator, IHasVoidCallback, IHasWorkFlowView, IOperatorModifiable
    {
        private static readonly ILog log =
            LogManager.GetLogger(typeof(Acknowledger));
        
        private IStorageClient _sc;
        private List<int> _ackList;
        private IVoidCallback _voidCallback = null;
        private IWorkFlowView _workFlowView = null;

        public override void Init(IPacket p)
        {
            if (log.IsInfoEnabled)
                log.Info("Init");
            
            if (p == null || p.Data() == null)
                return;
            if ("HashSet<int>".Equals(p.DataType()))
            {
                // ToList copies the set into a new list in the set's enumeration order, without
                // repeats.
                _ackList = (p.Data() as HashSet<int>).ToList();
                Ready();
            }
            else if ("List<int>".Equals(p.DataType()))
            {
                // The list is kept by reference, so the sender's list object is what Work passes
                // on.
                _ackList = p.Data() as List<int>;
               
            }
            else
            {
                // Packets of any other type are released here and no Ready is signalled.
                p.Release(); 
                return;
            }
            Ready();
        }

        public override void Work()
        {
            if (log.IsInfoEnabled)
                log.Info("Work");
            
            if (log.IsDebugEnabled)
                log.Debug("ACK1");
            
            _sc.AcknowledgeCameraImage(_ackList);
            
            if (log.IsDebugEnabled)
                log.Debug("ACK2");

            // Clearing the field means each Work call needs a fresh Init to have data.
            _ackList = null;
        }
        public override IPacket Result()
        {
            if (log.IsInfoEnabled)
                log.Info("Result");

            if (_voidCallback != null)
            {
                // The callback gets its own packet with null data and the tag "Acknowledger
                // UNLOCK", separate from the one returned.
                _voidCallback.SetVoidCallbackResult(new DataStructures.Packet(null, DataStructures.Packet.DISPOSE_TYPE.DISPOSABLE,
                    "Acknowledger UNLOCK"));
            }
            var result = new DataStructures.Packet("NULL", DataStructures.Packet.DISPOSE_TYPE.DISPOSABLE, "NULL");
            // The view set through Set is told that the frame has been handled.
            if (_workFlowView != null)
                _workFlowView.SetWorkFlowResult(result);
            return result;
        } 
        public void Set<T>(T obj)
        {
            if (log.IsDebugEnabled)
                log.Debug("Set<T>");
            
            // Matching is on the compile-time type argument, so passing a concrete client class as
            // T matches no branch and is ignored.
            if (typeof(T) == typeof(IStorageClient))
            {
                _sc = (IStorageClient)(object)obj; return;
            }

            if (typeof(T) == typeof(IVoidCallback))
            {
                _voidCallback = (IVoidCallback)(object)obj;
                return;
            }

            if (typeof(T) == typeof(IWorkFlowView))
                _workFlowView = (IWorkFlowView)(object)obj;
        }
    }
}
