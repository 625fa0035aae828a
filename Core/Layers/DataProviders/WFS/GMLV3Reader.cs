using System.IO;
using System.Xml;
using GeoAPI.Geometries;

namespace Core.Layers.DataProviders.WFS
{
    /// <summary>
    /// Reads GML 3 geometries (gml:pos and gml:posList as well as gml:coordinates) with the
    /// reader's geometry factory.
    /// </summary>
    internal partial class GMLV3Reader
    {
        public IGeometry Read(string xmlText)
        {
            return Reader().Read(xmlText);
        }

        public IGeometry Read(XmlDocument document)
        {
            return Reader().Read(document);
        }

        public IGeometry Read(StringReader stringReader)
        {
            return Reader().Read(stringReader);
        }

        public IGeometry Read(XmlReader reader)
        {
            return Reader().Read(reader);
        }

        private NetTopologySuite.IO.GML2.GMLReader Reader()
        {
            return new NetTopologySuite.IO.GML2.GMLReader(_factory);
        }
    }
}
