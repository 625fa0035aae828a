using WorkFlow.DataStructures;
using WorkFlow.Interfaces;
using WorkFlow.Operators.BaseOperators;

namespace WorkFlow.Operators.BasicStates
{
    /// <summary>
    /// NotState takes one packet and assumes it's boolean and performs
    /// not operation on the data inside the packet
    /// </summary>
    internal class NotState : BaseOperator
    {
        private IPacket _p;
        private bool _condition;
        public override void Init(IPacket p)
        {
            if (p == null) return;
            // Non-boolean packets are released and the operator does not become ready.
            if(p.DataType() != "bool")
            {
                p.Release();
                return;
            }
            _condition = (bool)p.Data();
            Ready();
        }
        public override void Work()
        {
        }
        public override IPacket Result()
        {
            // Example: an input of true gives a new "bool" packet holding false.
            return new Packet(!_condition, Packet.DISPOSE_TYPE.DISPOSABLE, "bool");
        }
    }
}
