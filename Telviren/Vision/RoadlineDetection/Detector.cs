using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using Telviren.SDK.GIS;

namespace Telviren.Vision.RoadlineDetection
{
    /// <summary>
    /// Finds road markings in georeferenced ortho images (TIFFs tagged by GeoTiff): bright,
    /// elongated blobs on the darker road. Files are collected with addFile; finalize examines
    /// them all and gives each marking as a WKT line string in longitude and latitude, and writes
    /// them, one a line, to roadlines.wkt in the output folder when one is set.
    /// </summary>
    public class Detector
    {
        public const string OUTPUT_FILE = "roadlines.wkt";

        /// <summary>
        /// A marking pixel is at least this bright (0..255) and clearly brighter than its image.
        /// </summary>
        public int MinimumBrightness { get; set; }

        /// <summary>
        /// The smallest blob, in pixels, that counts as a marking.
        /// </summary>
        public int MinimumPixels { get; set; }

        /// <summary>
        /// How much longer than wide a blob must be to count as a line.
        /// </summary>
        public double MinimumElongation { get; set; }

        private readonly List<string> _files = new List<string>();
        private readonly List<string> _lines = new List<string>();
        private string _outputPath;
        private double _percentage;

        public Detector()
        {
            MinimumBrightness = 160;
            MinimumPixels = 20;
            MinimumElongation = 3;
        }

        public void addFile(string path)
        {
            lock (_files)
            {
                _files.Add(path);
            }
        }

        public void outputPath(string path)
        {
            _outputPath = path;
        }

        /// <summary>
        /// 0 before finalize, 100 when every file has been examined.
        /// </summary>
        public double percentageCompleted()
        {
            return _percentage;
        }

        public IEnumerable<string> geometryAsWKT()
        {
            lock (_lines)
            {
                return _lines.ToList();
            }
        }

        /// <summary>
        /// Examines every collected file in turn. A file that cannot be read, or has no tie
        /// points, adds no lines.
        /// </summary>
        public void finalize()
        {
            List<string> files;
            lock (_files)
            {
                files = _files.ToList();
            }
            for (int i = 0; i < files.Count; i++)
            {
                try
                {
                    var found = Detect(files[i]);
                    lock (_lines)
                    {
                        _lines.AddRange(found);
                    }
                }
                catch (Exception e)
                {
                    Console.WriteLine("Road line detection failed for " + files[i] + ": " + e.Message);
                }
                _percentage = 100.0 * (i + 1) / files.Count;
            }
            _percentage = 100;
            if (_outputPath != null && Directory.Exists(_outputPath))
            {
                File.WriteAllLines(Path.Combine(_outputPath, OUTPUT_FILE), geometryAsWKT());
            }
        }

        private List<string> Detect(string file)
        {
            var result = new List<string>();
            var ties = GeoTiff.ReadTiepoints(file);
            if (ties.Count < 4)
                return result;

            int width, height;
            byte[] gray;
            using (var bitmap = new Bitmap(file))
            {
                width = bitmap.Width;
                height = bitmap.Height;
                gray = new byte[width * height];
                for (int y = 0; y < height; y++)
                    for (int x = 0; x < width; x++)
                    {
                        Color c = bitmap.GetPixel(x, y);
                        gray[y * width + x] = (byte)((c.R * 299 + c.G * 587 + c.B * 114) / 1000);
                    }
            }

            double mean = gray.Average(b => (double)b);
            double sd = Math.Sqrt(gray.Average(b => (b - mean) * (b - mean)));
            double threshold = Math.Max(MinimumBrightness, mean + sd);

            var visited = new bool[gray.Length];
            for (int start = 0; start < gray.Length; start++)
            {
                if (visited[start] || gray[start] < threshold)
                    continue;
                var blob = Fill(gray, visited, width, height, start, threshold);
                if (blob.Count < MinimumPixels)
                    continue;
                double[] ends;
                if (Line(blob, width, out ends))
                {
                    var a = ToLonLat(ties, width, height, ends[0], ends[1]);
                    var b = ToLonLat(ties, width, height, ends[2], ends[3]);
                    result.Add(string.Format(CultureInfo.InvariantCulture, "LINESTRING ({0} {1}, {2} {3})", a[0], a[1], b[0], b[1]));
                }
            }
            return result;
        }

        private static List<int> Fill(byte[] gray, bool[] visited, int width, int height, int start, double threshold)
        {
            var blob = new List<int>();
            var stack = new Stack<int>();
            stack.Push(start);
            visited[start] = true;
            while (stack.Count > 0)
            {
                int p = stack.Pop();
                blob.Add(p);
                int x = p % width, y = p / width;
                foreach (int n in new[] { x > 0 ? p - 1 : -1, x < width - 1 ? p + 1 : -1, y > 0 ? p - width : -1, y < height - 1 ? p + width : -1 })
                {
                    if (n >= 0 && !visited[n] && gray[n] >= threshold)
                    {
                        visited[n] = true;
                        stack.Push(n);
                    }
                }
            }
            return blob;
        }

        /// <summary>
        /// The ends of the blob along its main axis (x1, y1, x2, y2 in pixel centres), when the
        /// blob is elongated enough to be a line.
        /// </summary>
        private bool Line(List<int> blob, int width, out double[] ends)
        {
            double mx = blob.Average(p => p % width + 0.5), my = blob.Average(p => p / width + 0.5);
            double sxx = 0, syy = 0, sxy = 0;
            foreach (int p in blob)
            {
                double dx = p % width + 0.5 - mx, dy = p / width + 0.5 - my;
                sxx += dx * dx;
                syy += dy * dy;
                sxy += dx * dy;
            }
            double angle = 0.5 * Math.Atan2(2 * sxy, sxx - syy);
            double ux = Math.Cos(angle), uy = Math.Sin(angle);
            var along = blob.Select(p => (p % width + 0.5 - mx) * ux + (p / width + 0.5 - my) * uy).ToList();
            var across = blob.Select(p => -(p % width + 0.5 - mx) * uy + (p / width + 0.5 - my) * ux).ToList();
            double length = along.Max() - along.Min() + 1, thickness = across.Max() - across.Min() + 1;
            ends = new[] { mx + along.Min() * ux, my + along.Min() * uy, mx + along.Max() * ux, my + along.Max() * uy };
            return length >= MinimumElongation * thickness;
        }

        /// <summary>
        /// Longitude and latitude of an image point, interpolated between the four tie points
        /// (upper-left, lower-left, upper-right, lower-right).
        /// </summary>
        private static double[] ToLonLat(List<double[]> ties, int width, double height, double x, double y)
        {
            double s = x / width, t = y / height;
            var ul = ties[0];
            var ll = ties[1];
            var ur = ties[2];
            var lr = ties[3];
            return new[]
            {
                (1 - s) * ((1 - t) * ul[2] + t * ll[2]) + s * ((1 - t) * ur[2] + t * lr[2]),
                (1 - s) * ((1 - t) * ul[3] + t * ll[3]) + s * ((1 - t) * ur[3] + t * lr[3])
            };
        }
    }
}
