using WorkFlow.DataStructures;
using WorkFlow.Interfaces;
using WorkFlow.Operators.BaseOperators;

namespace WorkFlow.Operators.BasicStates
{
    /// <summary>
    /// IsNotNullState operator returns true if the previous operator
    /// generated a packet that has a valid data
    /// </summary>
    internal class IsNotNullState : BaseOperator
    {
        private IPacket _p;
        public override void Init(IPacket p)
        {
            if (p == null) return;
            _p = p;
            Ready();
        }
        public override void Work()
        {
        }
        public override IPacket Result()
        {
            // True for any packet whose data type is not "NULL"; the answer comes from the type
            // tag only, not from the data itself.
            return new Packet(!"NULL".Equals(_p.DataType()), Packet.DISPOSE_TYPE.DISPOSABLE, "bool");
        }
    }
}
