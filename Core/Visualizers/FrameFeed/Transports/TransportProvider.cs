/*
 * Lists and builds transports keyed by the Transports enum, which has the single value UDP.
 */
using System.Collections.Generic;
using System.Linq.Expressions;

namespace Core.Visualizers.FrameFeed.Transports
{
    public static class TransportProvider
    {
        public enum Transports
        {
            UDP
        }

        public static Dictionary<Transports, ITransport> Available()
        {
            // Returns a fresh dictionary of sample instances, which FrameFeedControl uses for
            // names and descriptions.
            return new Dictionary<Transports, ITransport>
            {
                {Transports.UDP, new UDPTransport()}                
            };
        }

        internal static ITransport Create(Transports transport)
        {
            switch (transport)
            {
                case Transports.UDP:
                    return new UDPTransport();
            }
            // Enum values without a case get null.
            return null;
        }
    }
}
