/*
 * Owns one UdpClient for the derived class's lifetime: it is created in the constructor and closed
 * both by Dispose and by the finalizer. Receive awaits the next datagram and wraps its bytes and
 * sender endpoint in a UDPMessage.
 */
using System;
using System.Threading.Tasks;
using System.Net.Sockets;

namespace Core.Visualizers.FrameFeed.udp
{
    public class UDPBase : IDisposable
    {
        protected UdpClient Client;

        protected UDPBase()
        {
            Client = new UdpClient();
        }

        ~UDPBase()
        {
            this.Dispose();
        }

        public void Dispose()
        {
            Client.Close();
        }

        /// <summary>
        /// UDP Listener
        /// </summary>
        /// <returns></returns>
        public async Task<IMessage> Receive()
        {
            var result = await Client.ReceiveAsync();
            return new UDPMessage(result.Buffer, result.RemoteEndPoint);
        }


    }
}
