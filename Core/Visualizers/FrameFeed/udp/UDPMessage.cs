/*
 * An IMessage over a received datagram buffer and the sender's endpoint, with the bytes decoded as
 * ASCII on request.
 */
using System.Text;
using System.Net;

namespace Core.Visualizers.FrameFeed.udp
{
    public class UDPMessage : IMessage
    {       
        public IPEndPoint Sender;
        private byte[] _buffer;
        private IPEndPoint _endPoint;

        public UDPMessage()
        {
        }

        public UDPMessage(byte[] buffer, IPEndPoint end)
        {
            _buffer = buffer;
            _endPoint = end;
        }

        public string AsciiPayload()
        {
            return System.Text.Encoding.ASCII.GetString(_buffer);
        }

        public byte[] BytesPayload()
        {
            // Returns the stored array itself, so changes made by the caller show through
            // AsciiPayload.
            return _buffer;
        }
    }

}
