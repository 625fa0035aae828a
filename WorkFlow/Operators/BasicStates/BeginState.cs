using WorkFlow.Interfaces;
using WorkFlow.Operators.BaseOperators;
using static WorkFlow.DataStructures.Packet;

namespace WorkFlow.Operators.BasicStates
{
    /// <summary>
    /// Initiates the flow between operators by passing on
    /// the packet it receives
    /// </summary>
    class BeginState : BaseOperator
    {
        /// <summary>
        /// Holds the packet that Result hands on unchanged.
        /// </summary>
        private IPacket _p;
        
        public override void Init(IPacket p)
        {
            // A null packet is ignored, so the operator never becomes ready without data.
            if(p != null)
            {
                _p = p;
                Ready();
            } 
        }
        public override void Work() {}
        public override IPacket Result()
        {
            return _p;
        }
    }
}
