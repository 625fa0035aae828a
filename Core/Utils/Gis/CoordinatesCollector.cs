/*
 * Converts the geometry that a CAD wireframe draw passes to these callbacks into NetTopologySuite
 * features. Each override turns the points it receives into a point, line, polygon or multi-line
 * geometry and appends a Feature to the shared Features list. Every feature gets the same TYPE,
 * LAYER and COLOR attributes from CreateAttributes. The list only grows, so the caller reads
 * Features after drawing has finished.
 */
using System.Collections.Generic;
using System.Linq;
using WW.Cad.Model.Entities;
using WW.Math;
using WW.Cad.Drawing.DrawContext;
using WW.Drawing;
using WW.Math.Geometry;
using Feature = NetTopologySuite.Features.Feature;
using IAttributesTable = NetTopologySuite.Features.IAttributesTable;
using AttributesTable = NetTopologySuite.Features.AttributesTable;
using NetTopologySuite.Geometries;
using NetTopologySuite.Features;
using GeoAPI.Geometries;
using WW.Cad.Drawing;
using System.Drawing;

namespace Core.Utils.Gis
{
    internal class CoordinatesCollector : BaseWireframeGraphicsFactory
    {
        /// <summary>
        /// Collects every feature the callbacks produce, in the order they were called; nothing
        /// here clears it.
        /// </summary>
        public List<Feature> Features { get; set; }
        public CoordinatesCollector()
        {
            Features = new List<Feature>();
        }
        public override void CreateDot(DxfEntity entity, Wireframe drawContext, ArgbColor color, bool forText, Vector4D position)
        {
            // A dot becomes a single three-dimensional point that keeps the Z value.
            Features.Add(new Feature(new global::NetTopologySuite.Geometries.Point(position.X, position.Y, position.Z), CreateAttributes(entity, drawContext)));
        }
        public override void CreateLine(DxfEntity entity, Wireframe drawContext, ArgbColor color, bool forText, Vector4D start, Vector4D end)
        {
            // A line segment becomes a two-point line string with Z values.
            var geometry = new LineString(new Coordinate[] { new CoordinateZ(start.X, start.Y, start.Z), new CoordinateZ(end.X, end.Y, end.Z) });
            Features.Add(new Feature(geometry, CreateAttributes(entity, drawContext)));
        }
        public override void CreatePath(DxfEntity entity, Wireframe drawContext, ArgbColor color, bool forText, IList<Polyline4D> polylines, bool fill)
        {
            // Text outlines are skipped, so no feature is produced for them.
            if (forText) return;
            var polyline3d = entity as DxfPolyline3D;
            IPolygon polygon;
            // A closed 3D polyline is built from its own vertices rather than from the drawn
            // polylines; if it has fewer than three vertices, nothing is added.
            if (polyline3d != null && polyline3d.Closed)
            {
                polygon = CreatePolygon(polyline3d);
                if (polygon != null)
                    Features.Add(new Feature(polygon, CreateAttributes(entity, drawContext)));
                return;
            }
            // Filled paths become one polygon made from the first drawn polyline.
            if(fill)
            {
                polygon = CreateMultiPolygon(polylines);
                Features.Add(new Feature(polygon, CreateAttributes(entity, drawContext)));
                return;
            }
            // Closed lightweight polylines get their first point appended, so each of their line strings
            // ends where it began.
            var lwPolyline = entity is DxfLwPolyline && ((DxfLwPolyline)entity).Closed;
            var multiLineString = CreateMultiLineString(polylines, lwPolyline);
            if (multiLineString != null)
                Features.Add(new Feature(multiLineString, CreateAttributes(entity, drawContext)));
        }

        /// <summary>
        /// Returns null for fewer than three vertices, because the closed ring needs at least four
        /// points; for example, three vertices plus the repeated first one make four.
        /// </summary>
        private IPolygon CreatePolygon(DxfPolyline3D polyline3d)
        {
            if (polyline3d.Vertices.Count < 3) return null;
            List<Coordinate> coordinates = new List<Coordinate>();
            for (int i = 0; i < polyline3d.Vertices.Count; i++)
            {
                DxfVertex3D vertex = polyline3d.Vertices[i];
                coordinates.Add(new CoordinateZ(vertex.X, vertex.Y, vertex.Z));
            }
            // Repeating the first coordinate closes the ring, which LinearRing requires; Copy
            // gives the last point its own object.
            coordinates.Add(coordinates[0].Copy());
            var linearRing = new LinearRing(coordinates.ToArray());
            var polygon = new Polygon(linearRing);
            return polygon;
        }
        private IPolygon CreateMultiPolygon(IList<Polyline4D> polylines)
        {
            // Returns null when no polylines were drawn.
            if (polylines.Count > 0)
                return CreatePolygon(polylines[0]);
            return null;
        }
        private IPolygon CreatePolygon(Polyline4D polyline4D)
        {
            // Also returns null for fewer than three points, which keeps the ring at four or more
            // points.
            if (polyline4D.Count < 3)
                return null;
            var coordinates = CreateCoordinates(polyline4D);
            coordinates.Add(coordinates[0].Copy());
            var linearRing = new LinearRing(coordinates.ToArray());
            var polygon = new Polygon(linearRing);
            return polygon;
        }
        /// <summary>
        /// Keeps X, Y and Z of each vertex and ignores the fourth component.
        /// </summary>
        private List<Coordinate> CreateCoordinates(List<Vector4D> vertices)
        {
            if (vertices == null)
                return null;
            var coordinates = new List<Coordinate>();
            foreach (var v in vertices)
            {
                coordinates.Add(new CoordinateZ(v.X, v.Y, v.Z));
            }
            return coordinates;
        }
        /// <summary>
        /// Feature attributes: the entity type, its layer name, and the color resolved through the
        /// draw context, converted to a System.Drawing color.
        /// </summary>
        public static IAttributesTable CreateAttributes(DxfEntity entity, Wireframe drawContext)
        {
            var attr = new AttributesTable();
            attr.AddAttribute("TYPE", entity.EntityType);
            attr.AddAttribute("LAYER", entity.Layer.Name);
            var color = entity.GetColor(drawContext);
            attr.AddAttribute("COLOR", Color.FromArgb(color.Argb));
            return attr;
        }
        /// <summary>
        /// Polylines with fewer than two points are left out; if none remain, null is returned, so
        /// callers add no feature.
        /// </summary>
        private IMultiLineString CreateMultiLineString(IList<Polyline4D> polylines, bool close)
        {
            var lineStrings = new List<ILineString>();
            foreach (var item in polylines)
            {
                var lineString = CreateLineString(item, close);
                if(lineString != null)
                    lineStrings.Add(lineString);
            }
            if (lineStrings.Count > 0)
                return new MultiLineString(lineStrings.ToArray());
            else
                return null;
        }
        private ILineString CreateLineString(List<Vector4D> vertices, bool close)
        {
            // One point cannot form a line, so such polylines yield null.
            if (vertices.Count < 2)
                return null;
            var coordinates = CreateCoordinates(vertices);
            if(close)
                coordinates.Add(coordinates[0].Copy()); //closed
            return new LineString(coordinates.ToArray());
        }
        public override void CreatePathAsOne(DxfEntity entity, Wireframe drawContext, ArgbColor color, bool forText, IList<Polyline4D> polylines, bool fill)
        {
            // Unlike CreatePath, every lightweight polyline here gets its first point repeated at
            // the end, whether or not it is marked closed.
            var lwPolyline = entity is DxfLwPolyline;
            var multiLineString = CreateMultiLineString(polylines, lwPolyline);
            if (multiLineString != null)
                Features.Add(new Feature(multiLineString, CreateAttributes(entity, drawContext)));
        }
        public override void CreateShape(DxfEntity entity, Wireframe drawContext, ArgbColor color, bool forText, IShape4D shape)
        {
            var lwPolyline = entity is DxfLwPolyline;
            // The shape's outlines are turned into polylines and then into a multi-line string in
            // the same way as CreatePathAsOne.
            var multiLineString = CreateMultiLineString(shape.ToPolylines4D(), lwPolyline);
        }
    }
}
