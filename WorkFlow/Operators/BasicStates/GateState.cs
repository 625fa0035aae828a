/*
 * Holds back or forwards a packet depending on a mode set through a string dictionary. Config, or
 * Set, switches between closed, open and single-shot. Init stores the packet and calls Ready only
 * when the gate is not closed, and Result hands back the stored packet. Work closes a single-shot
 * gate, so later packets are dropped until it is reconfigured.
 */
using WorkFlow.DataStructures;
using WorkFlow.Interfaces;
using WorkFlow.Operators.BaseOperators;
using WorkFlow.Operators.Interfaces;
using System.Collections.Generic;

namespace WorkFlow.Operators.BasicStates
{

    /// <summary>
    /// Gate works as hardware implementation of Gate, having different modes
    /// in the configuration (CLOSED, OPEN, SINGLESHOT)
    /// </summary>
    internal class GateState : BaseOperator, IHasDictionary, IOperatorModifiable
    {
        private IPacket _packet;
        private enum STATE {SINGLESHOT, OPEN, CLOSED}
        /// <summary>
        /// Starts closed, so every packet is ignored until Config sets another mode.
        /// </summary>
        private STATE _state = STATE.CLOSED;

        public override void Init(IPacket p)
        {
            if (p == null || _state == STATE.CLOSED) return;
            _packet = p;
            Ready();
        }
        public void Set<T>(T obj)
        {
            // Only an exact IDictionary<string, string> type argument is handled; T as
            // Dictionary<string, string> fails this typeof check.
            if (typeof(T) == typeof(IDictionary<string, string>)) Config(obj as IDictionary<string, string>);
        }
        public void Config(IDictionary<string, string> config)
        {
            // Unknown values leave the mode unchanged, and the last "state" key enumerated wins.
            foreach (KeyValuePair<string, string> pair in config)
                if ("state".Equals(pair.Key.ToLower()))
                    switch (pair.Value.ToLower())
                    {
                        case "closed":
                            { _state = STATE.CLOSED; break; }
                        case "open":
                            { _state = STATE.OPEN; break; }
                        case "singleshot":
                            { _state = STATE.SINGLESHOT; break; }
                    }
        }
        public override void Work()
        {
            if (_state == STATE.SINGLESHOT) _state = STATE.CLOSED;
        }
        public override IPacket Result()
        {
            return _packet;
        }
    }
}
