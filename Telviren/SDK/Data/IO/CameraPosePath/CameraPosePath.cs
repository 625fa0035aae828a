/*
 * Reads a delimited text file of camera poses into an in-memory layer. OpenDocument takes the
 * first non-blank line as the header and finds the position columns. For every following line it
 * adds a POINT Z feature with SRID 4326, and the remaining fields become attributes.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Telviren.SDK.Data.Entities;
using Telviren.SDK.Interfaces;

namespace Telviren.SDK.Data.IO.CameraPosePath
{
    /// <summary>
    /// A camera pose path file: a header line of column names and one pose per line, separated by
    /// ',' or ';'. The columns Longitude/X, Latitude/Y and Altitude/Z give the camera position (WGS84);
    /// the others (time, yaw, pitch, roll, ...) become attributes.
    /// </summary>
    public class CameraPosePath
    {
        public ILayer Layer { get; private set; }

        public CameraPosePath()
        {
            Layer = new Layer("Camera Pose Path");
        }

        public void OpenDocument(FileInfo file)
        {
            // Blank lines are dropped everywhere, so the header is the first line with text; an
            // empty file leaves the layer empty.
            var lines = File.ReadAllLines(file.FullName).Where(x => x.Trim().Length > 0).ToList();
            if (lines.Count == 0) return;
            var separators = new[] { ',', ';' };
            var columns = lines[0].Split(separators).Select(x => x.Trim()).ToArray();
            // Column names match case-insensitively and the first match wins; with no altitude
            // column z is -1 and every point gets a height of 0.
            int x = Column(columns, "Longitude", "X"), y = Column(columns, "Latitude", "Y"), z = Column(columns, "Altitude", "Z");
            if (x < 0 || y < 0) throw new InvalidDataException("A camera pose path needs position columns: " + file.FullName);

            foreach (var line in lines.Skip(1))
            {
                var fields = line.Split(separators).Select(f => f.Trim()).ToArray();
                // Numbers are read with the invariant culture, so decimals must use '.'; a line
                // with too few fields or a non-numeric position throws.
                var wkt = string.Format(CultureInfo.InvariantCulture, "POINT Z({0} {1} {2})",
                    Number(fields[x]), Number(fields[y]), z < 0 ? 0 : Number(fields[z]));
                var feature = Layer.Features.Add(wkt, 4326);
                for (var i = 0; i < columns.Length && i < fields.Length; i++)
                {
                    if (i == x || i == y || i == z) continue;
                    double number;
                    // Fields that parse as numbers are stored as double and the rest as text, so
                    // "12.5" gives 12.5 and "north" stays "north"; fields beyond the header are
                    // ignored.
                    feature.Attributes.Add(columns[i], double.TryParse(fields[i], NumberStyles.Float, CultureInfo.InvariantCulture, out number) ? (object)number : fields[i]);
                }
            }
        }

        private static int Column(string[] columns, params string[] names)
        {
            // Returns -1 when no column matches any of the names.
            return Array.FindIndex(columns, c => names.Any(n => n.Equals(c, StringComparison.OrdinalIgnoreCase)));
        }

        private static double Number(string text)
        {
            return double.Parse(text, CultureInfo.InvariantCulture);
        }
    }
}
