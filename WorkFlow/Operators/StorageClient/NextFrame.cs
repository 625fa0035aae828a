/*
 * Moves the storage client to the next frame for each packet except a false boolean, and returns a
 * "NULL" packet.
 */
using Core.Utils.Types;
using WorkFlow.DataStructures;
using WorkFlow.Interfaces;
using WorkFlow.Operators.BaseOperators;
using WorkFlow.Operators.Interfaces;
using Core.Storage;

namespace WorkFlow.Operators.StorageClient
{
    public class NextFrame : BaseOperator, IStorageClientOperator, IOperatorModifiable
    {
        private IStorageClient _sc;
        private SerializebleImageArray _si;
        public override void Init(IPacket p)
        {
            if (p == null) return;
            // Only a "bool" packet holding false is released without Ready; true and all other
            // types trigger a step.
            if(p.DataType()=="bool" && (bool)p.Data()==false)
            {
                p.Release();
                return;
            }
            PacketList.Add(p);
            Ready();
        }
        public override void Work()
        {
            // Without a client Work does nothing, and Result still returns "NULL".
            if (_sc != null)
                _sc.GotoFrame(GotoFrameModes.NextFrame);
        }
        public override IPacket Result()
        {
            _si = null;
            return new Packet("NULL", DataStructures.Packet.DISPOSE_TYPE.DISPOSABLE, "NULL");
        }
        public void Set<T>(T sc)
        {
            // The as-cast leaves the client null for any argument that is not an IStorageClient.
            _sc = sc as IStorageClient;
        }
    }
}
