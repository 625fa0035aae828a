/*
 * Emits the values of an incoming integer list that were absent from the list handled before it.
 * Init takes a "List<int>" packet and calls Ready at once. Result wraps the difference with this
 * operator's Id in its history.
 */
using System.Collections.Generic;
using System.Linq;
using WorkFlow.DataStructures;
using WorkFlow.Interfaces;
using WorkFlow.Operators.BaseOperators;

namespace WorkFlow.Operators.BasicStates
{
    /// <summary>
    /// SubtractWithPreviousSet takes a list and subtracts the previously received list from it
    /// resulting in the output to be a HashSet
    /// </summary>
    internal class SubtractWithPreviousSet : BaseOperator
    {
        private HashSet<int> _previous;
        private HashSet<int> _result;

        public override void Init(IPacket p)
        {
            if (p == null) return;
            if (p.DataType() == "List<int>")
            {
                PacketList.Add(p);
                Ready();
            }
            else p.Release();
        }
        public override void Work()
        {
            if (PacketList.Count() == 1)
            {
                HashSet<int> current = new HashSet<int>(PacketList[0].Data() as List<int>);
                _result = new HashSet<int>(current);

                // With no earlier set, nothing is subtracted: [3,1,3] gives {1,3}.
                if (_previous != null)
                {
                    _result.ExceptWith(_previous);
                }

                // The unsubtracted current set is kept, so the next round subtracts the full
                // previous list, not the previous result.
                _previous = current;
            }
        }
        public override IPacket Result()
        {
            Packet p = new Packet(_result, Packet.DISPOSE_TYPE.DISPOSABLE, "HashSet<int>");
            p.AddHistory(Id);
            return p;
        }
    }
}
