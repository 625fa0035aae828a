using Core.Layers.Interfaces.IO;
using GeoAPI.Geometries;

namespace WFSClient
{
    /// <summary>
    /// Reads the GML 2 geometries of WFS 1.0.0 responses.
    /// </summary>
    internal class GMLReader : NetTopologySuite.IO.GML2.GMLReader, IGMLReader
    {
        public GMLReader()
        {
        }

        public GMLReader(IGeometryFactory factory)
            : base(factory)
        {
        }
    }
}
