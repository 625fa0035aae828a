using WorkFlow.DataStructures;
using WorkFlow.Interfaces;
using WorkFlow.Operators.BaseOperators;

namespace WorkFlow.Operators.BasicStates
{
    /// <summary>
    /// IsNullState operator returns true if the previous operator
    /// generated a packet of the NULL data type
    /// </summary>
    internal class IsNullState : BaseOperator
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
            // True only when the data type tag is exactly "NULL"; the data itself is not
            // inspected.
            return new Packet("NULL".Equals(_p.DataType()), Packet.DISPOSE_TYPE.DISPOSABLE, "bool");
        }
    }
}
