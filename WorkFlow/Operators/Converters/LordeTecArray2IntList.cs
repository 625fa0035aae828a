/*
 * Reduces a list of camera-id/image pairs to a list of just the camera ids, once a true bool
 * signal has also come in. The list packet must arrive before the bool packet, because Init
 * returns right after storing the list, so only a later bool packet can call Ready.
 */
using System;
using System.Collections.Generic;
using WorkFlow.Operators.BaseOperators;
using WorkFlow.Interfaces;
using Core.Utils.Types;
using WorkFlow.DataStructures;

namespace WorkFlow.Operators.Converters
{
    public class LordeTecArray2IntList : BaseOperator
    {

        private List<int> _list;
        private List<Pair<int, LordeTec>> _inputList;
        private bool _ready;

        public override void Init(IPacket p)
        {
            if ("List<Pair<int, LordeTec>>".Equals(p.DataType()))
            {
                _inputList = p.Data() as List<Pair<int, LordeTec>>;
                return;
            }
            else if (p.DataType() == "bool")
            {
                _ready = (bool)p.Data();
            }

            if (_ready && _inputList != null) { Ready(); }
        }


        public override void Work()
        {
            _list = new List<int>();
            foreach (Pair<int, LordeTec> item in _inputList)
            {
                _list.Add(item.first);
            }
            // Clearing both inputs makes the next run wait for a fresh list and a fresh true
            // signal.
            _ready = false;
            _inputList = null;
        }

        public override IPacket Result()
        {
            return new Packet(_list, Packet.DISPOSE_TYPE.DISPOSABLE, "List<int>");
        }
    }

}
