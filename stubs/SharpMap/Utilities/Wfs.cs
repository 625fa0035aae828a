// Stand-in for SharpMap 1.x: the WFS feature type's bounding box and the WKT reader.
namespace SharpMap.Utilities.Wfs
{
    /// <summary>Description of a WFS feature type; only its bounding box is served.</summary>
    public class WfsFeatureTypeInfo
    {
        /// <summary>A box in longitude and latitude.</summary>
        public class BoundingBox
        {
            public double _MaxLat;
            public double _MaxLong;
            public double _MinLat;
            public double _MinLong;
        }
    }
}

namespace SharpMap.Converters.WellKnownText
{
    /// <summary>Reads geometries from Well-Known Text.</summary>
    public static class GeometryFromWKT
    {
        /// <summary>The geometry the text describes.</summary>
        public static IGeometry Parse(string wellKnownText)
        {
            return new NetTopologySuite.IO.WKTReader().Read(wellKnownText);
        }
    }
}
