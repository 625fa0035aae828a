/*
 * Host and port pair; ToString joins them, so localhost and 12233 give "localhost:12233".
 */
using System.Linq.Expressions;

namespace Core.Visualizers.FrameFeed.Services
{
    public class ConnectionInfo
    {
        public string host { get; set; }
        public uint port { get; set; }
        public bool Valid { get { return host != null && port != null; } }

        public string ToString()
        {
            return host + ":" + port;
        }
    }
}
