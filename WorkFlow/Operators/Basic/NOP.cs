/*
 * Passes a packet through unchanged: Init stores a non-null packet and calls Ready, Work does
 * nothing, and Result returns the stored packet.
 */
using WorkFlow.Operators.BaseOperators;
using WorkFlow.Interfaces;

namespace WorkFlow.Operators.Basic
{
    // No Operation - does nothing with the data
    class NOP : BaseOperator
    {
        private IPacket _p;

        public override void Init(IPacket p)
        {
            // A null packet is ignored, so Ready is not called and any earlier packet is kept.
            if(p != null)
            {
                _p = p;
                this.Ready();
            }
        }

        public override void Work()
        {
            // NOP
        }

        public override IPacket Result()
        {
            return _p;
        }
    }
}
