/*
 * Mutable record of a Bonjour service's interface, names, address, port, TXT record and
 * DNSSDService object.
 */
using Bonjour;

namespace Core.Utils.Streaming
{
    public class ResolveData
    {
        public uint InterfaceIndex;
        public string FullName;
        public string HostName;
        public string IPAddress;
        public int Port = 0;
        public TXTRecord TxtRecord;
        public DNSSDService Resolver;

        /// <summary>
        /// Returns FullName, which is null until set.
        /// </summary>
        public override string ToString()
        {
            return FullName;
        }
    }
}
