/*
 * Intersects two integer lists: Init collects List<int> packets and calls Ready at two, Work
 * intersects them, and Result wraps the set in a disposable packet recording this operator's Id.
 */
using System.Collections.Generic;
using System.Linq;
using WorkFlow.DataStructures;
using WorkFlow.Interfaces;
using WorkFlow.Operators.BaseOperators;

namespace WorkFlow.Operators.Set
{
    class Intersect : BaseOperator
    {
        private HashSet<int> _list;

        public override void Init(IPacket p)
        {
            if (p == null)
                return;

            // Other packet types are released, not kept, so they never count toward the pair.
            if (p.DataType() == "List<int>")
            {
                PacketList.Add(p);
                if (PacketList.Count() == 2)
                    Ready();
            }
            else
                p.Release();
        }

        public override void Work()
        {

            if (PacketList.Count() == 2)
            {
                var a = new HashSet<int>(PacketList[0].Data() as List<int>);
                var b = new HashSet<int>(PacketList[1].Data() as List<int>);

                // Example: [1,2,2,3] with [2,3,4] gives {2,3}.
                _list = new HashSet<int>(a.Intersect(b).ToList());
            }
        }

        public override IPacket Result()
        {
            var result = new Packet(_list, Packet.DISPOSE_TYPE.DISPOSABLE, "HashSet<int>");
            result.AddHistory(Id);
            return result;
        }
    }
}
