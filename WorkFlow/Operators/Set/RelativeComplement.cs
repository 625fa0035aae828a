/*
 * Returns the integers of the current List<int> packet absent from the one Work processed before
 * it: Init calls Ready per accepted packet, and Work keeps the last set in _previous between
 * calls.
 */
using System.Collections.Generic;
using System.Linq;
using WorkFlow.DataStructures;
using WorkFlow.Interfaces;
using WorkFlow.Operators.BaseOperators;

namespace WorkFlow.Operators.Set
{
    class RelativeComplement : BaseOperator
    {
        HashSet<int> _previous;
        HashSet<int> _result;
        public override void Init(IPacket p)
        {
            if (p == null)
                return;

            if (p.DataType() == "List<int>")
            {
                PacketList.Add(p);
                Ready();
            }
            else
                p.Release();
        }

        public override void Work()
        {
            if (PacketList.Count() == 1)
            {
                var a = new HashSet<int>(PacketList[0].Data() as List<int>);

                _result = new HashSet<int>(a);

                // On the first run there is no earlier set, so the whole input passes through.
                if (_previous != null)
                    _result.ExceptWith(_previous);

                // Example: inputs [1,2,3] then [2,3,4] give {1,2,3} then {4}.
                _previous = a;
            }
        }

        public override IPacket Result()
        {
            var result = new Packet(_result, Packet.DISPOSE_TYPE.DISPOSABLE, "HashSet<int>");
            result.AddHistory(Id);
            return result;
        }
    }
}
