/*
 * Intersects two integer lists that arrive as separate packets. Init keeps packets tagged
 * "List<int>" in PacketList, releasing any other type, and calls Ready when the second one
 * arrives. Work builds the intersection, and Result wraps it with this operator's Id in the
 * history.
 */
using System.Collections.Generic;
using System.Linq;
using WorkFlow.DataStructures;
using WorkFlow.Interfaces;
using WorkFlow.Operators.BaseOperators;

namespace WorkFlow.Operators.BasicStates
{
    /// <summary>
    /// AndState takes two lists and performs AND operation which is
    /// the intersection of two sets, also results in a HashSet
    /// </summary>
    class AndState : BaseOperator
    {
        private HashSet<int> _list;

        public override void Init(IPacket p)
        {
            if (p == null) return;
            if (p.DataType() == "List<int>")
            {
                PacketList.Add(p);
                if (PacketList.Count() == 2) Ready();
            }
            else p.Release();
        }
        public override void Work()
        {
            if (PacketList.Count() == 2)
            {
                HashSet<int> listOne = new HashSet<int>(PacketList[0].Data() as List<int>);
                HashSet<int> listTwo = new HashSet<int>(PacketList[1].Data() as List<int>);

                // Duplicates collapse: [1,2,2,3] and [2,3,4] give {2,3}.
                _list = new HashSet<int>(listOne.Intersect(listTwo).ToList());
            }
        }
        public override IPacket Result()
        {
            Packet p = new Packet(_list, Packet.DISPOSE_TYPE.DISPOSABLE,"HashSet<int>");
            p.AddHistory(Id);
            return p;
        }
    }
}
