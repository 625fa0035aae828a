/*
 * Lists the camera ids present in a frame: for an image-array packet, the ids of its images in
 * order, and for a Ladybug image packet, the fixed ids 1 to 6. Work clears both inputs after
 * building the list, so a Work run without a new packet yields an empty list.
 */
using System;
using System.Collections.Generic;
using WorkFlow.Operators.BaseOperators;
using WorkFlow.Interfaces;
using Core.Utils.Types;
using WorkFlow.DataStructures;
using Core.Utils.JPEG;

namespace WorkFlow.Operators.Converters
{
    public delegate void SetImagesDelegate(List<Pair<int, LordeTec>> images);

    public class SerializebleImageArray2IntList : BaseOperator
    {
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(typeof(SerializebleImageArray2IntList));

        private SerializebleImageArray _si;
        private SerializableLadybugImage _slady;

        private List<int> _list;
        public override void Init(IPacket p)
        {
            if (log.IsInfoEnabled)
            {
                log.Info("Init");
            }
            // Packets of any other type are released at once and never make the operator ready.
            if ("SerializebleLadyBugImage".Equals(p.DataType()))
            {
                _slady = p.Data() as SerializableLadybugImage;
                if (_slady == null)
                {
                    p.Release();
                    return;
                }
                PacketList.Add(p);
                Ready();
            }
            else if ("SerializebleImageArray2CamIdLordeTecArray".Equals(p.DataType()))
            {
                _si = (p.Data() as Pair<int, SerializebleImageArray>).second;
                if (_si == null)
                {
                    p.Release();
                    return;
                }
                PacketList.Add(p);
                Ready();
            }
            else
            {
                p.Release();
            }
        }
        
        public override void Work()
        {
            if (log.IsInfoEnabled)
            {
                log.Info("Work");
            }
            _list = new List<int>();
            if (_si != null) {
                foreach (SerializebleImage si in _si.images)
                {
                    // Every entry is listed, including entries typed "Null image" and repeated
                    // ids.
                    _list.Add(si.cam);
                }
            }
            // When both kinds of packet arrived before Work, the Ladybug list replaces the ids
            // taken from the array.
            if (_slady != null)
            {
                _list = new List<int>{1,2,3,4,5,6};
            }
  
            _slady = null;
            _si = null;

        }

        public override IPacket Result()
        {
            if (log.IsInfoEnabled)
            {
                log.Info("Result");
            }
            Packet p = new Packet(_list, Packet.DISPOSE_TYPE.DISPOSABLE, "List<int>");
            // The packet records this operator's Id in its history.
            p.AddHistory(Id);
            return p;
        }
    }
}
