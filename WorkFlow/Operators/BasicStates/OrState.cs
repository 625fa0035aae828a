/*
 * Unites two HashSet<int> packets into a new HashSet<int> packet. Init keeps packets tagged
 * "HashSet<int>", releases any other type, and calls Ready when two are held. Work builds the
 * union, and Result wraps it and adds this operator's Id to the history.
 */
using WorkFlow.Interfaces;
using WorkFlow.Operators.BaseOperators;
using WorkFlow.DataStructures;
using System.Collections.Generic;
using System.Linq;

namespace WorkFlow.Operators.BasicStates
{
    /// <summary>
    /// OrState takes two sets and performs OR operation which is
    /// the union of two sets, also results in a HashSet
    /// </summary>
    internal class OrState : BaseOperator
    {
        private HashSet<int> _list;

        public override void Init(IPacket p)
        {
            if (p == null) return;
            if (p.DataType() == "HashSet<int>")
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
                HashSet<int> listOne = PacketList[0].Data() as HashSet<int>;
                HashSet<int> listTwo = PacketList[1].Data() as HashSet<int>;
                // {1,2} and {2,5} give {1,2,5}, and neither input set is modified.
                _list = new HashSet<int>(listOne.Union(listTwo).ToList());
            }
        }
        public override IPacket Result()
        {
            Packet p = new Packet(_list, Packet.DISPOSE_TYPE.DISPOSABLE, "HashSet<int>");
            p.AddHistory(Id);
            return p;
        }
    }
}
