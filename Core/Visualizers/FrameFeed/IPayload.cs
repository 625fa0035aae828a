/*
 * Payload with string and byte-array forms; UDPTransport sends each string separately.
 */
using System.Collections.Generic;

namespace Core.Visualizers.FrameFeed
{
    public interface IPayload
    {
        List<string> AsString();
        List<byte[]> AsBytes();
    }
}
