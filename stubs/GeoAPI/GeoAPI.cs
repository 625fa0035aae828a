// Stand-in for GeoAPI, which no registry serves: NetTopologySuite 2 and ProjNET 2 hold its types.
// The GeoAPI namespaces are declared empty so that the project's using lines stay, and the
// interface names the project uses are aliases of the NetTopologySuite and ProjNET classes.
global using IGeometry = NetTopologySuite.Geometries.Geometry;
global using IPoint = NetTopologySuite.Geometries.Point;
global using ILineString = NetTopologySuite.Geometries.LineString;
global using ILinearRing = NetTopologySuite.Geometries.LinearRing;
global using IPolygon = NetTopologySuite.Geometries.Polygon;
global using IMultiPoint = NetTopologySuite.Geometries.MultiPoint;
global using IMultiLineString = NetTopologySuite.Geometries.MultiLineString;
global using IMultiPolygon = NetTopologySuite.Geometries.MultiPolygon;
global using IGeometryCollection = NetTopologySuite.Geometries.GeometryCollection;
global using IGeometryFactory = NetTopologySuite.Geometries.GeometryFactory;
global using IPrecisionModel = NetTopologySuite.Geometries.PrecisionModel;
global using ICoordinateSequence = NetTopologySuite.Geometries.CoordinateSequence;
global using ICoordinate = NetTopologySuite.Geometries.Coordinate;
global using IEnvelope = NetTopologySuite.Geometries.Envelope;
global using Coordinate = NetTopologySuite.Geometries.Coordinate;
global using Envelope = NetTopologySuite.Geometries.Envelope;
global using OgcGeometryType = NetTopologySuite.Geometries.OgcGeometryType;
global using ICoordinateSystem = ProjNet.CoordinateSystems.CoordinateSystem;
global using IProjectedCoordinateSystem = ProjNet.CoordinateSystems.ProjectedCoordinateSystem;
global using IGeographicCoordinateSystem = ProjNet.CoordinateSystems.GeographicCoordinateSystem;
global using ICoordinateTransformation = ProjNet.CoordinateSystems.Transformations.ICoordinateTransformation;
global using IMathTransform = ProjNet.CoordinateSystems.Transformations.MathTransform;

namespace GeoAPI.Geometries { }
namespace GeoAPI.CoordinateSystems { }
namespace GeoAPI.CoordinateSystems.Transformations { }
namespace GeoAPI.Operation.Buffer { }
namespace GeoAPI.Utilities { }

namespace NetTopologySuite.Features
{
    /// <summary>
    /// The NetTopologySuite 1 name of IAttributesTable.Add, which the project calls.
    /// </summary>
    internal static class GeoApiAttributesTableExtensions
    {
        public static void AddAttribute(this IAttributesTable table, string attributeName, object value)
        {
            table.Add(attributeName, value);
        }
    }
}
