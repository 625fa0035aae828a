/*
 * XML-serializable snapshot of a session: open layers, recording path, frame, optional
 * coordinates, layer handling flag and base map name, with the layer list never null.
 */
namespace Core.Utils.Sessions.XML
{
    using System.Collections.Generic;
    public class ObneNexSession
    {
        public List<SerializableLayerIOSettings> OpenLayers { get; set; }
        public string CurrentFile { get; set; }
        public int FrameNumber { get; set; }
        public double? Latitude { get; set; }
        public double? Longitude { get; set; }
        public bool IgnoreLayers { get; set; }
		public string map { get; set; }

        public ObneNexSession()
        {
            OpenLayers = new List<SerializableLayerIOSettings>();
        }
    }
}
