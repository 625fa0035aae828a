/*
 * Collects HashSet<int> packets through Init, signals Ready when the second one arrives, and on
 * Work builds their union, which Result wraps in a disposable HashSet<int> packet tagged with this
 * operator's Id.
 */
using System.Collections.Generic;
using System.Linq;
using WorkFlow.DataStructures;
using WorkFlow.Interfaces;
using WorkFlow.Operators.BaseOperators;

namespace WorkFlow.Operators.Set
{
    /// <summary>
    /// Merges two HashSet&lt;int&gt; packets, accepting the type Intersect emits rather than
    /// List&lt;int&gt;.
    /// </summary>
    class Union : BaseOperator
    {
        private HashSet<int> _list;

        public override void Init(IPacket p)
        {
            if (p == null)
                return;

            // List<int> packets are released here, not converted.
            if (p.DataType() == "HashSet<int>")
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
            // Only exactly two held packets are merged; at any other count _list keeps whatever
            // value it had before.
            if (PacketList.Count() == 2)
            {

                var a = PacketList[0].Data() as HashSet<int>;
                var b = PacketList[1].Data() as HashSet<int>;

                // Duplicates collapse, e.g. {1,2} and {2,3} give {1,2,3}.
                _list = new HashSet<int>(a.Union(b).ToList());
            }
        }

        public override IPacket Result()
        {
            // Emits the set from the most recent Work; if Work has not yet built one, _list is
            // still null here.
            var result = new Packet(_list, Packet.DISPOSE_TYPE.DISPOSABLE, "HashSet<int>");
            result.AddHistory(Id);
            return result;
        }
    }
}
