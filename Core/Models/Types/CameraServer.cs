/*
 * Describes one camera server by recorder, address and type strings, and holds its camera window
 * configuration.
 */
using System;

namespace Core.Models.Types
{
    [Serializable]
    public class CameraServer
    {
        public string Recoder { get; set; }
        public string Address { get; set; }
        public String Type { get; set; }

        public CameraServer() { }
        public CameraServer(string type)
        {
            this.Type = type;
        }

        public CameraWindowConfiguration CameraWindowConfiguration { get; set; }
    }
}
