/*
 * Two workflow operators that gather camera numbers from an incoming packet and pass them in one
 * list to the storage client's AcknowledgeCameraImage. One reads the cam field of every image in
 * an image array; the other reads the int of every pair in a list. Set must supply the client, and
 * Init must accept a packet with the matching type tag, before Work runs. Result drops the held
 * data and returns a "NULL" packet.
 */
using System.Collections.Generic;
using System.Linq;
using Core.Utils.Types;
using WorkFlow.Interfaces;
using WorkFlow.Operators.BaseOperators;
using WorkFlow.Operators.Interfaces;
using Core.Storage;

namespace WorkFlow.Operators.StorageClient
{
    public class AcknowledgeAll : BaseOperator, IStorageClientOperator, IOperatorModifiable
    {
        private IStorageClient _sc;
        private SerializebleImageArray _si;
        public override void Init(IPacket p)
        {
            if (p == null) return;
            if ("SerializebleImageArray2CamIdLordeTecArray".Equals(p.DataType()))
            {
                // Only the second part of the pair, the image array, is kept; the int is not used.
                _si = _si = (p.Data() as Pair<int, SerializebleImageArray>).second;
                if (_si != null)
                {
                    // The packet is queued and Ready is signalled only when the array is present;
                    // otherwise Init leaves the packet as it is.
                    PacketList.Add(p); Ready();
                }
            }
        }
        public override void Work()
        {
            var li = new List<int>();
            // Images with cam 3, 5 and 3 give the list [3, 5, 3]; order and repeats are kept.
            for (var i = 0; i != _si.images.Count(); i++) li.Add(_si.images[i].cam);
            _sc.AcknowledgeCameraImage(li);
        }
        public override IPacket Result()
        {
            _si = null;
            return new DataStructures.Packet("NULL", DataStructures.Packet.DISPOSE_TYPE.DISPOSABLE, "NULL");
        }
        public void Set<T>(T sc)
        {
            // The as-cast makes any argument that is not an IStorageClient set the client to null.
            _sc = sc as IStorageClient;
        }
    }
    public class AcknowledgeAllLordeTecs : BaseOperator, IStorageClientOperator, IOperatorModifiable
    {
        List<Pair<int, LordeTec>> _list = null;

        private IStorageClient _sc;
        public override void Init(IPacket p)
        {
            if (p == null) return;
            if ("List<Pair<int, LordeTec>>".Equals(p.DataType()))
            {
                _list = p.Data() as List<Pair<int, LordeTec>>;
                if (_list != null)
                {
                    PacketList.Add(p); Ready();
                }
            }
        }
        public override void Work()
        {
            List<int> li = new List<int>();
            // The list sent is the first value of each pair in list order, for example [(7, a),
            // (2, b)] gives [7, 2].
            foreach (Pair<int, LordeTec> hi in _list) li.Add(hi.first);
            _sc.AcknowledgeCameraImage(li);
        }
        public override IPacket Result()
        {
            _list = null;
            return new DataStructures.Packet("NULL", DataStructures.Packet.DISPOSE_TYPE.DISPOSABLE, "NULL");
        }
        public void Set<T>(T sc)
        {
            _sc = sc as IStorageClient;
        }
    }
}
