/*
 * Either asks the storage client to jump to a frame by GUID or passes on an image array it was
 * given. Init queues "GUID" packets in PacketList, stores image-array packets directly, releases
 * anything else, and signals Ready for both accepted kinds. Work looks at the newest queued packet
 * and, for a GUID, clears stored image data and calls GotoFrame. Result emits the stored image
 * data if any, else a "NULL" packet. Set registers ImageHandler with the client.
 */
using System;
using System.Linq;
using Core.Utils.Types;
using WorkFlow.DataStructures;
using WorkFlow.Interfaces;
using WorkFlow.Operators.BaseOperators;
using WorkFlow.Operators.Interfaces;
using Core.Storage;
using log4net;

namespace WorkFlow.Operators.StorageClient
{
    public partial class GetFrame : BaseOperator, IStorageClientOperator, IOperatorModifiable
    {
        private static readonly ILog log =
            LogManager.GetLogger(typeof(GetFrame));

        private IStorageClient _sc;
        private bool _frameCalled;
        private Pair<int, SerializebleImageArray> _imageData;

        public override void Init(IPacket p)
        {
            if (log.IsInfoEnabled)
                log.Info("Init");
            
            if (p == null) return;

            if (p.DataType() == "GUID" || p.DataType() == "SerializebleImageArray2CamIdLordeTecArray")
            {
                if (p.DataType() == "GUID")
                    PacketList.Add(p);
                else if (p.DataType() == "SerializebleImageArray2CamIdLordeTecArray")
                    _imageData = p.Data() as Pair<int, SerializebleImageArray>;
                Ready(); 
            }
            else p.Release();
        }
        public override void Work()
        {
            if (log.IsInfoEnabled)
                log.Info("Work");
            if (_sc != null && PacketList.Count > 0)
            {
                // Only the newest queued packet is used; earlier GUIDs in the list are not acted
                // on.
                var p = PacketList.Last();
                if (p.DataType() == "GUID")
                {
                    // An unboxing cast, which throws if the packet data is not a Guid.
                    var guid = (Guid)p.Data();

                    _frameCalled = true;
                    // Image data from an earlier packet is cleared so it is not re-emitted after
                    // the jump.
                    _imageData = null;

                    _sc.GotoFrame(guid);
                }
            }
        }
        public override IPacket Result()
        {
            if (log.IsInfoEnabled)
                log.Info("Result");

            if (_imageData != null)
                return new Packet(_imageData, DataStructures.Packet.DISPOSE_TYPE.DISPOSABLE, "SerializebleImageArray2CamIdLordeTecArray");
            return new Packet("NULL", DataStructures.Packet.DISPOSE_TYPE.DISPOSABLE, "NULL");
        }
        public void Set<T>(T obj)
        {
            if (typeof(T) == typeof(IStorageClient))
            {
                _sc = (IStorageClient)(object)obj;

                // The handler is registered again on every Set call that passes a client.
                _sc.SetImageHandler(ImageHandler);
            }
        }
    }
}
