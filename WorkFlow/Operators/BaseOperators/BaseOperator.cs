using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using WorkFlow.Interfaces;
using log4net;
using Core.Utils.Interfaces;
namespace WorkFlow.Operators.BaseOperators
{
    /// <summary>
    /// Derived operators supply Init, Work and Result; the base class keeps the state and the held
    /// packets.
    /// </summary>
    public abstract class BaseOperator : IBaseOperator, IHaveReInit
    {
        static readonly ILog log = LogManager.GetLogger(typeof(BaseOperator));

        public event SendPacketToMyselfDelegate SendPacketToMyselfEvent;

        protected MACHINE_STATE d_machineState;
        protected SCHEDULE_STATE d_scheduleState;
        protected List<IPacket> d_packetList;
        public string Id
        {
            get;
            set;
        }
        protected List<IPacket> PacketList
        {
            get { return d_packetList; }
        }
        public BaseOperator()
        {
            d_machineState = MACHINE_STATE.MACHINE_TYPE_IDLE;
            d_scheduleState = SCHEDULE_STATE.SCHEDULE_TYPE_NONE;
            d_packetList = new List<IPacket>();
            Id = "Undefinied";
        }
        
        /*
         * Reset function will release any packets held by the operator, and then it will clear the packet list.
         * */
        [MethodImpl(MethodImplOptions.Synchronized)]
        public void Reset()
        {
            // Every held packet is released before the list is cleared, so a packet is dropped
            // from tracking only after Release has been called on it.
            foreach (IPacket p in d_packetList)
            {
                p.Release();
            }
            d_packetList.Clear();
            // Both states go back to the same values the constructor sets, so a reset operator
            // starts like a new one.
            d_scheduleState = SCHEDULE_STATE.SCHEDULE_TYPE_NONE;
            d_machineState = MACHINE_STATE.MACHINE_TYPE_IDLE;
        }
        /*
        * Ready function will set the schedule state to Ready and machine state to Ready.
        * */
        public void Ready()
        {
            // Ready is not synchronized, unlike Reset, so calls from different threads are not
            // serialized against a running Reset.
            d_scheduleState = SCHEDULE_STATE.SCHEDULE_TYPE_READY;
            d_machineState = MACHINE_STATE.MACHINE_TYPE_READY;
        }
        /*
         * A call to send the packet back to myself.
         * */
        public void CallInit(IPacket p)
        {
            // The null check means CallInit does nothing when no handler is subscribed; the packet
            // is neither sent nor released.
            if(SendPacketToMyselfEvent!=null)
            {
                SendPacketToMyselfEvent(p);
            }
        }

        /*
         * This function returns the  machine state
         * */
        public MACHINE_STATE MachineState()
        {
            return d_machineState;
        }
        /*
         * This function returns the schedule state.
         * */
        public SCHEDULE_STATE ScheduleState()
        {
            return d_scheduleState;
        }
        protected ILogMessages _logMessages;
        public void LogMessage(string message)
        {
            // The debug check skips building the prefixed string when debug logging is off.
            if(log.IsDebugEnabled)
            {
                log.Debug("LogMessage:"+message);
            }
            // Messages still reach log4net when no ILogMessages sink has been assigned.
            if (_logMessages != null)
            {
                _logMessages.LogMessage(message);
            }
        }

        /*
         * This function is defined by each derived operator, it will be use to initialise the operator's properties with the given packet p.
         * */
        public abstract void Init(IPacket p);
        /*
         * This function defines the task being perfom by every operator.
         * */
        public abstract void Work();
        /*
         * This function returns the desire packet p(in most cases is the resulting packet from ther work performed).
         * */
        public abstract IPacket Result();
    }
}
