/*
 * Client side of UDPBase: ConnectTo creates a client and sets its default remote host, so Send
 * needs no endpoint.
 */
using System.Text;

namespace Core.Visualizers.FrameFeed.udp
{
    public class UDPClient : UDPBase
    {
        public UDPClient() 
            : base()
        { }

        public static UDPClient ConnectTo(string hostname, int port)
        {
            UDPClient connection = new UDPClient();
            connection.Client.Connect(hostname, port);
            return connection;
        }       

        public void Send(string message)
        {
            // Characters outside ASCII are encoded as '?'.
            byte[] data = Encoding.ASCII.GetBytes(message);
            Client.Send(data, data.Length);
        }
    }

}
