using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Telviren.SDK.Interfaces;

namespace Telviren.SDK.Data.IO.Met
{
    /// <summary>
    /// Reads measurement (.met) files: text in sections "[Profile]", "[Z1]", "[Z2]" and
    /// "[Points]", each a header line of column names followed by rows of values separated by
    /// spaces, tabs or ';'. The columns X, Y and Z give a point; the others become attributes.
    /// </summary>
    public static class MetLoader
    {
        public enum MetType
        {
            All,
            Profile,
            Z2,
            Details
        }

        private static readonly Dictionary<MetType, string[]> Sections = new Dictionary<MetType, string[]>
        {
            { MetType.All, new[] { "Profile", "Z1", "Z2", "Points" } },
            { MetType.Profile, new[] { "Profile" } },
            { MetType.Z2, new[] { "Z2" } },
            { MetType.Details, new[] { "Points" } }
        };

        /// <summary>
        /// The feature classes of a met file and their columns.
        /// </summary>
        public static Dictionary<string, List<KeyValuePair<string, Type>>> Schemas()
        {
            return Sections[MetType.All].ToDictionary(x => x, x => new List<KeyValuePair<string, Type>>
            {
                new KeyValuePair<string, Type>("Section", typeof(string))
            });
        }

        /// <summary>
        /// Adds the rows of the chosen sections to the layer; false when the file can't be read.
        /// </summary>
        public static bool TryInsert(ILayer layer, FileInfo file, int srid, MetType type)
        {
            try
            {
                string section = null;
                string[] columns = null;
                foreach (var raw in File.ReadAllLines(file.FullName))
                {
                    var line = raw.Trim();
                    if (line.Length == 0) continue;
                    if (line.StartsWith("[") && line.EndsWith("]"))
                    {
                        section = line.Substring(1, line.Length - 2);
                        columns = null;
                        continue;
                    }
                    if (section == null || !Sections[type].Contains(section, StringComparer.OrdinalIgnoreCase)) continue;
                    var fields = line.Split(new[] { ' ', '\t', ';' }, StringSplitOptions.RemoveEmptyEntries);
                    if (columns == null)
                    {
                        columns = fields.Select(x => x.ToUpperInvariant()).ToArray();
                        continue;
                    }
                    Insert(layer, srid, section, columns, fields);
                }
                return true;
            }
            catch (IOException)
            {
                return false;
            }
        }

        private static void Insert(ILayer layer, int srid, string section, string[] columns, string[] fields)
        {
            Func<string, double> value = name =>
            {
                var i = Array.IndexOf(columns, name);
                return i < 0 || i >= fields.Length ? 0 : double.Parse(fields[i], CultureInfo.InvariantCulture);
            };
            var feature = layer.Features.Add(string.Format(CultureInfo.InvariantCulture, "POINT Z({0} {1} {2})", value("X"), value("Y"), value("Z")), srid);
            feature.Attributes.Add("Section", section);
            for (var i = 0; i < columns.Length && i < fields.Length; i++)
            {
                if (columns[i] == "X" || columns[i] == "Y" || columns[i] == "Z") continue;
                double number;
                feature.Attributes.Add(columns[i], double.TryParse(fields[i], NumberStyles.Float, CultureInfo.InvariantCulture, out number) ? (object)number : fields[i]);
            }
        }
    }
}
