/*
 * Converts NetTopologySuite features into entities of a new AutoCAD 2000 model and writes that
 * model to a stream. Write skips features without geometry, Add maps each geometry to entities,
 * recursing into collections, Polyline builds the vertex lists, and Z replaces a missing height
 * with 0.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using NetTopologySuite.Features;
using NetTopologySuite.Geometries;
using WW.Cad.IO;
using WW.Cad.Model;
using WW.Cad.Model.Entities;
using WW.Math;

namespace Core.Utils.Gis
{
    /// <summary>
    /// Writes the geometries of features to a CAD drawing: points as points, lines and polygon
    /// rings as 3D polylines. Attributes are not written.
    /// </summary>
    public class CADWriter
    {
        public enum Format
        {
            SHX,
            DXF
        }

        private readonly Stream _stream;
        private readonly Format _format;

        public CADWriter(Stream stream, Format format)
        {
            _stream = stream;
            _format = format;
        }

        public void Write(IEnumerable<Feature> features)
        {
            var model = new DxfModel(DxfVersion.AutoCad2000);
            foreach (var feature in features.Where(x => x.Geometry != null))
            {
                Add(model, feature.Geometry);
            }

            // Only Format.DXF goes through DxfWriter; any other value, SHX included, is written
            // with DwgWriter.
            if (_format == Format.DXF)
                DxfWriter.Write(_stream, model);
            else
                DwgWriter.Write(_stream, model);
            // The stream is flushed but neither closed nor disposed here, so it stays open after
            // Write returns.
            _stream.Flush();
        }

        private static void Add(DxfModel model, Geometry geometry)
        {
            if (geometry is Point point)
            {
                model.Entities.Add(new DxfPoint(new Point3D(point.X, point.Y, Z(point.Coordinate))));
            }
            else if (geometry is LineString line)
            {
                // A LinearRing is also a LineString, so it is handled here and becomes a closed
                // polyline.
                model.Entities.Add(Polyline(line.Coordinates, line is LinearRing));
            }
            else if (geometry is Polygon polygon)
            {
                // Each hole becomes its own closed polyline, so the drawing keeps no link between
                // an outline and its holes.
                model.Entities.Add(Polyline(polygon.ExteriorRing.Coordinates, true));
                foreach (var hole in polygon.InteriorRings)
                {
                    model.Entities.Add(Polyline(hole.Coordinates, true));
                }
            }
            else if (geometry is GeometryCollection collection)
            {
                // Nested collections recurse until each part is a point, line or polygon; any
                // other geometry type adds nothing.
                foreach (var part in collection.Geometries)
                {
                    Add(model, part);
                }
            }
        }

        private static DxfPolyline3D Polyline(Coordinate[] coordinates, bool closed)
        {
            var polyline = new DxfPolyline3D { Closed = closed };
            // A closed ring repeats its first point at the end; DXF closes it by its flag.
            var count = closed && coordinates.Length > 1 && coordinates[0].Equals2D(coordinates[coordinates.Length - 1])
                ? coordinates.Length - 1 : coordinates.Length;
            // Example: a closed square ring of 5 coordinates whose last equals its first gives
            // count 4, so four vertices.
            for (var i = 0; i < count; i++)
            {
                polyline.Vertices.Add(coordinates[i].X, coordinates[i].Y, Z(coordinates[i]));
            }
            return polyline;
        }

        private static double Z(Coordinate c)
        {
            // NaN marks a coordinate without a height; such vertices and points are written at Z
            // 0.
            return double.IsNaN(c.Z) ? 0 : c.Z;
        }
    }
}
