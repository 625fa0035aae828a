// Stand-in for Microsoft MapPoint's ActiveX control and its interop types (MapPoint is a host
// program that can't be had): the control holds an empty map; nothing is drawn or found.
namespace MapPoint
{
    /// <summary>The region a new map covers.</summary>
    public enum GeoMapRegion
    {
        geoMapEurope
    }

    /// <summary>How a map is drawn.</summary>
    public enum GeoMapStyle
    {
        geoMapStyleRoadData
    }

    /// <summary>A map: its style and whether it counts as saved.</summary>
    public class Map
    {
        public GeoMapStyle MapStyle { get; set; }

        public bool Saved { get; set; }
    }
}

namespace AxMapPoint
{
    using MapPoint;

    /// <summary>The MapPoint control: an empty ActiveX host that holds the map NewMap made.</summary>
    public class AxMappointControl : System.Windows.Forms.AxHost
    {
        public AxMappointControl() : base("00000000-0000-0000-0000-000000000000")
        {
        }

        /// <summary>The map NewMap made; null before.</summary>
        public Map ActiveMap { get; private set; }

        /// <summary>Makes an empty map of the region the active map.</summary>
        public Map NewMap(GeoMapRegion region)
        {
            ActiveMap = new Map();
            return ActiveMap;
        }
    }
}
