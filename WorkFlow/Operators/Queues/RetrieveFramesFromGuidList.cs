using System;
using System.Collections.Generic;
using System.Linq;

using log4net;

using Core.Utils.Types;
using Core.Utils.Interfaces;
using Core.Storage;
using Core.Models;

using WorkFlow.Operators.BaseOperators;
using WorkFlow.Operators.Interfaces;
using WorkFlow.Interfaces;

namespace WorkFlow.Operators.Queues
{
    //pay special attention to Init, Work, and Result
    //the lifecyce of an Operator (outside of SEQ/PAR) is based on it's properties
    /// <summary>
    /// <para>
    /// Work with a list of guid which are then used to retrieve data from database.
    /// </para>
    /// <para>
    /// The following operator accepts incoming packets of types: 
    /// <list type="number">
    /// <item>bool type with value true only! Once operator recieves a bool = true it may start working!!!</item>
    /// <item>long type, the latest complete frame (long value of a <see cref="System.DateTime "/>)</item>
    /// <item><see cref="System.Collection.Generic.List{T}<see cref="Core.Utils.Types.Pair{Guid,DateTime}"/></see></item>
    /// </list>
    /// </para>
    /// </summary>
    public class RetrieveFramesFromGuidList : BaseOperator, IStorageClientOperator, IHasLogMessages, IHasImageStatus, IHasWorkFlowView, IOperatorModifiable
    {
        #region members
        private IStorageClient _sc;
        private List<Pair<Guid, DateTime>> _frames2Retrieve;
        private Int32 _framesWalker = -1;
        private bool _ready;
        DataStructures.Packet _p;
        long _lastLegacyNumber; //latest frame all cameras are in sync
        bool _recievedLastLegacyNumber; //catch override during flow changes
        private IImageStatus _imageStatus;
        private IWorkFlowView _workFlowView;

        //prevent contestents around entries
        private bool SetFramesWalker()
        {
            // The walker is positioned only once both the list and the last synchronized number
            // are present, whichever arrived first.
            if (_frames2Retrieve != null && _recievedLastLegacyNumber)
            {
                if (_lastLegacyNumber > 0)
                {
                    //try to find by list index the matching _lastLegacyNumber
                    DateTime dt = new DateTime(_lastLegacyNumber);
                    _framesWalker = _frames2Retrieve.FindIndex(delegate(Pair<Guid, DateTime> p)
                        {
                            return p.second.Equals(dt);
                        });
                }
                // A value of 0, or a timestamp with no match (index -1), restarts from the first
                // frame.
                if ((_framesWalker < 0) || (_framesWalker > _frames2Retrieve.Count())) _framesWalker = 0;
                if (_imageStatus != null) _imageStatus.ShowImageStatus(_framesWalker, _frames2Retrieve.Count());
                return true;
            }
            return false;

        }
        #endregion

        #region operators implemntation
        /// <summary>
        /// Set packet.
        /// </summary>
        /// <param name="p"></param>
        public override void Init(IPacket p)
        {
            // Packets that arrive before the storage client is set are dropped.
            if (p == null || _sc == null) return;
            
            //if p is a list<pair> then we have indeed recieved a guid list we can work with
            if (p.DataType() == "GPSPositions")
            {
                _frames2Retrieve = p.Data() as List<Pair<Guid, DateTime>>;
                // A new list resets the walker to the start; SetFramesWalker below may then move
                // it to the resume point.
                _framesWalker = 0;
                LogMessage("RetrieveFramesFromGuidList, received list of " + _frames2Retrieve.Count + " entries");
           
            }
            //bool indicate that init was not all commitment which we are actually waiting for
            else if (p.DataType() == "bool")
            {
                // A false bool packet falls through to the SetFramesWalker check.
                if ((bool)p.Data())
                {
                    Ready();
                    return;
                } 
            }
            //latest full frame
            else if (p.DataType() == "LastLegacyNumber")
            {
                _lastLegacyNumber = (Int64)p.Data();
                _recievedLastLegacyNumber = true;
            }

            if (SetFramesWalker())
            {
                Ready();
            }
        }//Set
    
        /// <summary>
        /// Start operator to work.
        /// </summary>
        public override void Work()
        {
            
            // When the walker passes the end, each call to Work produces a finished packet instead
            // of a GUID. _frames2Retrieve has to be set before Work runs.
            if (_frames2Retrieve.Count() > 0 && _framesWalker < _frames2Retrieve.Count())
            {
                _p = new DataStructures.Packet(_frames2Retrieve[_framesWalker].first, DataStructures.Packet.DISPOSE_TYPE.DISPOSABLE, "GUID");

                //ui
                if (_imageStatus != null) _imageStatus.ShowImageStatus(_framesWalker, _frames2Retrieve.Count());

                // The walker moves forward only after the status display has shown the index of
                // the frame just emitted.
                _framesWalker++;
            }
            else
            {
                LogMessage("RetrieveFramesFromGuidList, FINISHED handled all entries");
                _p = new DataStructures.Packet(true, DataStructures.Packet.DISPOSE_TYPE.DISPOSABLE, "RetrieveFramesFromGuidListFinished");
                if(_workFlowView != null) _workFlowView.SetWorkFlowResult(_p);
            }

           
        }

        /// <summary>
        /// Retrieve operator results
        /// </summary>
        /// <returns></returns>
        public override WorkFlow.Interfaces.IPacket Result()
        {
            return _p;
        }
        #endregion

        #region Interfaces implementation
        //ISetter
        /// <summary>
        /// Set template to allow various sets to be typed safe.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="obj"></param>
        public void Set<T>(T obj)
        {
            if (typeof(T) == typeof(IStorageClient))
            {
                _sc = obj as IStorageClient;
                return;
            }
            if (typeof(T) == typeof(ILogMessages))
            {
                // A null argument is stored as null, which turns off logging for this interface.
                _logMessages = (ILogMessages)(!Object.ReferenceEquals(null, obj) ? (ILogMessages)obj : null);
                return;
            }
            if (typeof(T) == typeof(IImageStatus))
            {
                _imageStatus = (IImageStatus)(!Object.ReferenceEquals(null, obj) ? (IImageStatus)obj : null);
                return;
            }
            if (typeof(T) == typeof(IWorkFlowView))
            {
                _workFlowView = (IWorkFlowView)(!Object.ReferenceEquals(null, obj) ? (IWorkFlowView)obj : null);
                return;
            }
        }//Set
        #endregion

    }
}//Queues
