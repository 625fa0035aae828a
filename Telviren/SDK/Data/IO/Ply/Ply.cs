using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using NetTopologySuite.IO;
using Telviren.SDK.Interfaces;

namespace Telviren.SDK.Data.IO.Ply
{
    /// <summary>
    /// The vertices of an ASCII PLY file: the property names and one row of values per vertex.
    /// </summary>
    public class PlyObject
    {
        public List<string> Properties { get; private set; }

        public List<double[]> Vertices { get; private set; }

        public PlyObject(IEnumerable<string> properties)
        {
            Properties = properties.ToList();
            Vertices = new List<double[]>();
        }
    }

    /// <summary>
    /// Reads the vertices of an ASCII PLY stream into a layer, one point feature per vertex; the
    /// properties other than x, y and z become attributes.
    /// </summary>
    public static class PlyLoader
    {
        /// <summary>
        /// Returns false, leaving the layer as it was, when the stream is no ASCII PLY.
        /// </summary>
        public static bool TryInsert(ILayer layer, StreamReader reader, int srid)
        {
            if (reader.ReadLine() != "ply") return false;
            var properties = new List<string>();
            var vertexCount = 0;
            var inVertex = false;
            string line;
            while ((line = reader.ReadLine()) != null && line.Trim() != "end_header")
            {
                var parts = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                if (parts.Length == 0) continue;
                if (parts[0] == "format" && (parts.Length < 2 || parts[1] != "ascii")) return false;
                if (parts[0] == "element")
                {
                    inVertex = parts.Length > 2 && parts[1] == "vertex";
                    if (inVertex) vertexCount = int.Parse(parts[2], CultureInfo.InvariantCulture);
                }
                else if (parts[0] == "property" && inVertex)
                {
                    properties.Add(parts[parts.Length - 1]);
                }
            }

            int x = properties.IndexOf("x"), y = properties.IndexOf("y"), z = properties.IndexOf("z");
            if (line == null || x < 0 || y < 0) return false;
            for (var i = 0; i < vertexCount && (line = reader.ReadLine()) != null; i++)
            {
                var values = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries)
                    .Select(v => double.Parse(v, CultureInfo.InvariantCulture)).ToArray();
                var wkt = string.Format(CultureInfo.InvariantCulture, "POINT Z({0} {1} {2})", values[x], values[y], z < 0 ? 0 : values[z]);
                var feature = layer.Features.Add(wkt, srid);
                for (var p = 0; p < properties.Count; p++)
                {
                    if (p != x && p != y && p != z) feature.Attributes.Add(properties[p], values[p]);
                }
            }
            return true;
        }
    }

    /// <summary>
    /// Makes the PLY vertices of a layer: the coordinates of every geometry, with the numeric
    /// attributes of the first feature as further properties.
    /// </summary>
    public static class PlyCreator
    {
        public static PlyObject From(ILayer layer)
        {
            var first = layer.Features.FirstOrDefault();
            var names = first == null ? new List<string>() :
                first.Attributes.Where(a => a.Value != null && Type.GetTypeCode(a.Value.GetType()) >= TypeCode.SByte && Type.GetTypeCode(a.Value.GetType()) <= TypeCode.Decimal).Select(a => a.Name).ToList();
            var ply = new PlyObject(new[] { "x", "y", "z" }.Concat(names));
            var reader = new WKTReader();
            foreach (var feature in layer.Features)
            {
                var extra = names.Select(n => Convert.ToDouble(feature.Attributes[n] ?? 0.0, CultureInfo.InvariantCulture));
                foreach (var c in reader.Read(feature.Geometry.ToString()).Coordinates)
                {
                    ply.Vertices.Add(new[] { c.X, c.Y, double.IsNaN(c.Z) ? 0 : c.Z }.Concat(extra).ToArray());
                }
            }
            return ply;
        }
    }

    /// <summary>
    /// Writes an ASCII PLY file of vertices.
    /// </summary>
    public static class PlyWriter
    {
        public static void Write(PlyObject ply, string path)
        {
            using (var writer = new StreamWriter(path))
            {
                writer.WriteLine("ply");
                writer.WriteLine("format ascii 1.0");
                writer.WriteLine("element vertex " + ply.Vertices.Count);
                foreach (var property in ply.Properties)
                {
                    writer.WriteLine("property double " + property);
                }
                writer.WriteLine("end_header");
                foreach (var vertex in ply.Vertices)
                {
                    writer.WriteLine(string.Join(" ", vertex.Select(v => v.ToString("R", CultureInfo.InvariantCulture))));
                }
            }
        }
    }
}
