using System;
using System.Linq;
using WorkFlow.Interfaces;
using WorkFlow.Operators.BaseOperators;

namespace WorkFlow.Operators.BasicStates
{
    /// <summary>
    /// IfState operator checks whether the previous operator has met given condition passed as a bool
    /// and passes on the other packet when the condition holds
    /// </summary>
    internal class IfState : BaseOperator
    {
        private IPacket _p;
        private bool _condition;
        public override void Init(IPacket p)
        {
            if (p == null) return;
            Console.WriteLine("IF ACCEPTED ===> " + p.DataType());
            PacketList.Add(p);
            // A "bool" packet sets the condition; any other packet becomes the one passed on. Two
            // packets of the same kind overwrite each other yet still count toward the two needed.
            if(p.DataType() == "bool")
            {
                _condition = (bool)p.Data();
            } else
            {
                _p = p;
            }

            if (PacketList.Count() == 2) Ready();
        }
        public override void Work()
        {
        }
        public override IPacket Result()
        {
            // The passed-on packet gets one more reference, since it leaves this operator while
            // still held in PacketList.
            if (_condition && _p != null) {
                _p.IncRefCountBy(1);
                return _p;
            }
            // A false condition passes nothing on.
            return null;
        }
    }
}
