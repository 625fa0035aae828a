/*
 * Reads a KML document into an in-memory layer. OpenDocument walks every Placemark and turns its
 * first Point, LineString or Polygon into WKT with Z values through Wkt and Coordinates. It adds
 * that geometry with SRID 4326, together with the placemark's name, description and Data values as
 * attributes. Elements are matched by local name only, so any namespace is accepted.
 */
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Telviren.SDK.Data.Entities;
using Telviren.SDK.Interfaces;

namespace Telviren.SDK.Data.FileFormat.TelvirenProject
{
    /// <summary>
    /// A project saved as KML: every placemark with a point, line string or polygon becomes a
    /// feature (WGS84) with its name, description and extended data as attributes.
    /// </summary>
    public class TelvirenKmlProject
    {
        public ILayer Layer { get; private set; }

        public TelvirenKmlProject()
        {
            Layer = new Layer("Telviren Project");
        }

        public void OpenDocument(FileInfo file)
        {
            var document = XDocument.Load(file.FullName);
            foreach (var placemark in document.Descendants().Where(x => x.Name.LocalName == "Placemark"))
            {
                var wkt = Wkt(placemark);
                // Placemarks with no supported geometry or no coordinates are skipped.
                if (wkt == null) continue;
                var feature = Layer.Features.Add(wkt, 4326);
                foreach (var name in new[] { "name", "description" })
                {
                    var element = placemark.Elements().FirstOrDefault(x => x.Name.LocalName == name);
                    if (element != null) feature.Attributes.Add(name, element.Value);
                }
                // A later Data with a name already present replaces the earlier value, because
                // AttributeCollection.Add keeps one entry per name.
                foreach (var data in placemark.Descendants().Where(x => x.Name.LocalName == "Data"))
                {
                    var value = data.Elements().FirstOrDefault(x => x.Name.LocalName == "value");
                    feature.Attributes.Add((string)data.Attribute("name"), value == null ? null : value.Value);
                }
            }
        }

        private static string Wkt(XElement placemark)
        {
            var geometry = placemark.Descendants().FirstOrDefault(x => x.Name.LocalName == "Point" ||
                x.Name.LocalName == "LineString" || x.Name.LocalName == "Polygon");
            if (geometry == null) return null;
            // Each coordinates element below the geometry becomes one ring; a point or line string
            // uses only the first, and a polygon joins all of them in the order they appear in the
            // file.
            var rings = geometry.Descendants().Where(x => x.Name.LocalName == "coordinates").Select(x => Coordinates(x.Value)).ToList();
            if (rings.Count == 0) return null;
            switch (geometry.Name.LocalName)
            {
                case "Point":
                    return "POINT Z(" + rings[0] + ")";
                case "LineString":
                    return "LINESTRING Z(" + rings[0] + ")";
                default:
                    return "POLYGON Z(" + string.Join(", ", rings.Select(r => "(" + r + ")")) + ")";
            }
        }

        private static string Coordinates(string text)
        {
            // Tuples are split on whitespace and then on commas, and a missing altitude becomes 0,
            // so "10,50 11,51,100" gives "10 50 0, 11 51 100"; a tuple without a comma throws
            // IndexOutOfRangeException.
            return string.Join(", ", text.Split(new[] { ' ', '\n', '\r', '\t' }, System.StringSplitOptions.RemoveEmptyEntries)
                .Select(t => t.Split(','))
                .Select(c => string.Join(" ", c[0], c[1], c.Length > 2 ? c[2] : "0")));
        }
    }
}
