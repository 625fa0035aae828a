using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using NetTopologySuite.Features;

namespace Core.Utils.Gis
{
    /// <summary>
    /// Writes features as comma separated text: a "geometry" column in WKT followed by the named
    /// attributes, in the form that Core.Layers.IO.Readers.CsvReader reads back.
    /// </summary>
    public static class CSVWriter
    {
        private const string GeometryColumn = "geometry";

        /// <summary>
        /// Writes the header line: the geometry column, then the attribute names.
        /// </summary>
        public static void WriteHeader(TextWriter writer, IList<string> attributeNames)
        {
            writer.WriteLine(string.Join(",", Columns(attributeNames).Select(Quote)));
        }

        /// <summary>
        /// Writes one line per feature; a missing attribute gives an empty field. With writeHeader
        /// the header line is written first.
        /// </summary>
        public static void Write(TextWriter writer, IList<string> attributeNames, IEnumerable<Feature> features, bool writeHeader)
        {
            if (writeHeader)
            {
                WriteHeader(writer, attributeNames);
            }

            foreach (var feature in features)
            {
                var fields = Columns(attributeNames).Select(name => Quote(Format(FieldValue(feature, name))));
                writer.WriteLine(string.Join(",", fields));
            }
        }

        private static IEnumerable<string> Columns(IList<string> attributeNames)
        {
            yield return GeometryColumn;
            foreach (var name in attributeNames.Where(x => !x.Equals(GeometryColumn, StringComparison.OrdinalIgnoreCase)))
            {
                yield return name;
            }
        }

        private static object FieldValue(Feature feature, string name)
        {
            if (name == GeometryColumn)
            {
                return feature.Geometry == null ? null : feature.Geometry.AsText();
            }
            return feature.Attributes != null && feature.Attributes.Exists(name) ? feature.Attributes[name] : null;
        }

        private static string Format(object value)
        {
            if (value == null) return string.Empty;
            var formattable = value as IFormattable;
            return formattable != null ? formattable.ToString(null, CultureInfo.InvariantCulture) : value.ToString();
        }

        private static string Quote(string field)
        {
            if (field.IndexOfAny(new[] { ',', ';', '"', '\r', '\n' }) < 0) return field;
            return "\"" + field.Replace("\"", "\"\"") + "\"";
        }
    }
}
