/*
 * Fetches the camera server configuration from the storage client and emits it as a
 * "CameraServerConfiguration" packet. Init signals Ready only when a packet arrives and the client
 * is already set, so Set must come first; the incoming packet is neither stored nor released. Work
 * also checks the client. Result returns whatever Work last fetched, or null data if Work never
 * ran.
 */
using Core.Models.Types;
using Core.Utils.Interfaces;
using WorkFlow.Interfaces;
using WorkFlow.Operators.BaseOperators;
using WorkFlow.Operators.Interfaces;
using Core.Storage;
using WorkFlow.DataStructures;

namespace WorkFlow.Operators.StorageClient
{
    public class GetCameraServerConfiguration : BaseOperator, IStorageClientOperator, IHasImageStatus, IHasLogMessages, IOperatorModifiable
    {
        IStorageClient _sc;
        CameraServerConfiguration _cameraServerConfiguration = null;
        public override void Init(IPacket p) 
        {
            if (p == null || _sc == null)
                return;

            Ready();
        }
        public override void Work()
        {
            if (_sc != null)
            {
                _cameraServerConfiguration = _sc.GetCameraServerConfig();
                // LogMessage uses the log sink given through Set.
                LogMessage("Finished retrieving camera server configuration");
            }
        }
        public override IPacket Result()
        {
            return new Packet(_cameraServerConfiguration, DataStructures.Packet.DISPOSE_TYPE.DISPOSABLE,
                "CameraServerConfiguration");
        }
        public void Set<T>(T obj)
        {
            if (typeof(T) == typeof(IStorageClient))
            {
                _sc = (IStorageClient)(object)obj;
                return;
            }
            if (typeof(T) == typeof(ILogMessages))
            {
                // This stores into an inherited field, which LogMessage uses.
                _logMessages = (ILogMessages)(object)obj;
            }
        }
    }
}
