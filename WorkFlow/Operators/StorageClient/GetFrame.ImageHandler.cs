using Core.Utils.Types;
using WorkFlow.DataStructures;

namespace WorkFlow.Operators.StorageClient
{
    public partial class GetFrame
    {
        /// <summary>
        /// Image handler of the storage client: the frame that a GUID jump asked for comes back
        /// into this operator as image data, which Result then hands on. Frames that this
        /// operator did not ask for are left alone.
        /// </summary>
        private void ImageHandler(object o)
        {
            var si = o as SerializebleImageArray;
            if (si == null || !_frameCalled)
                return;

            _frameCalled = false;
            CallInit(new Packet(new Pair<int, SerializebleImageArray>(-1, si), Packet.DISPOSE_TYPE.DISPOSABLE,
                "SerializebleImageArray2CamIdLordeTecArray"));
        }
    }
}
