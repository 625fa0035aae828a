/*
 * Builds a textured sphere mesh for one image of a panorama project. The constructor reads the
 * project file once and records each image's pixel size in file order, plus the panorama's pixel
 * size. Generate lays a regular pixel grid over the chosen image and pipes it through an external
 * program that maps image pixels to panorama pixels. It then turns those panorama positions into
 * points on a sphere of radius 10 and regroups the grid into four-vertex quads.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Core.Utils.Types;

namespace Core.Utils.MeshGenerators
{
    public class HuginMeshGenerator
    {
        private readonly string _projectFile;
        private readonly string _panoTrafoExe;

        /// <summary>
        /// One size per line starting with "i", in file order, so a camera number is an index into
        /// this list and NumCams is its count.
        /// </summary>
        private readonly List<Size> _cameraSize;
        /// <summary>
        /// Comes from the first line starting with "p"; Generate uses it to scale panorama pixels
        /// to angles.
        /// </summary>
        private Size _panoramaSize;

        public HuginMeshGenerator(string projectFile, string panoTrafoExe)
        {
            _projectFile = projectFile;
            _panoTrafoExe = panoTrafoExe;
            _cameraSize = new List<Size>();
            ParseHuginProjectFile();
        }

        public int NumCams()
        {
            if (_cameraSize != null)
            {
                return _cameraSize.Count;
            } else
            {
                return 0;
            }
        }
       
        private void ParseHuginProjectFile()
        {
            var lines = File.ReadAllLines(_projectFile).ToList();

            // Every line whose first character is "i" counts as an image, and each must carry "w"
            // and "h" tokens or parsing throws.
            List<string> lines_i = lines.FindAll(l => l.StartsWith("i"));

            foreach (string line in lines_i)
            {
                int w = GetIntParameter(line, "w");
                int h = GetIntParameter(line, "h");
                _cameraSize.Add(new Size(w, h));
            }

            var linePano = lines.FirstOrDefault(l => l.StartsWith("p"));
            int w2 = GetIntParameter(linePano, "w");
            int h2 = GetIntParameter(linePano, "h");

            _panoramaSize = new Size(w2, h2);
        }

        /// <summary>
        /// Splits on single spaces, takes the first token beginning with the prefix and parses the
        /// rest as an int, so "w4000" with prefix "w" gives 4000. A line without such a token
        /// throws.
        /// </summary>
        private int GetIntParameter(string line, string prefix)
        {
            var parts = line.Split(' ').ToList();
            string pw1 = parts.FirstOrDefault(lc => lc.StartsWith(prefix));
            var pw2 = pw1.Substring(prefix.Length);
            return int.Parse(pw2);
        }

        public List<Vertex> Generate(int cameraNr, int horizontalVertices, int verticalVertices)
        {
            // The spacing divides the full size by the vertex count, so the last row and column
            // stop one step short of the edge: width 4000 with 5 vertices gives x = 0, 800, 1600,
            // 2400, 3200.
            double verticalVerticleDist = _cameraSize[cameraNr].Height / (double)verticalVertices;
            double horizontalVerticalDist = _cameraSize[cameraNr].Width / (double)horizontalVertices;
            StringBuilder sb = new StringBuilder();
            // goto the top left corner
            for (int y = 0; y < verticalVertices; y++)
            {
                double dy = y * verticalVerticleDist;
                for (int x = 0; x < horizontalVertices; x++)
                {
                    double dx = x * horizontalVerticalDist;
                    sb.AppendLine($"{dx} {dy}");
                }

            }

            string s = sb.ToString();
            // Decimal commas from the current culture become dots so the external program reads
            // the coordinates as numbers.
            s = s.Replace(',', '.');

            //http://wiki.panotools.org/Panotools_Scripting_in_a_Nutshell#Examples
            //PTTRACK
            var cmd = new Process();
            cmd.StartInfo.FileName = _panoTrafoExe;
            // The program gets the quoted project path and the camera number as arguments, and
            // reads one "x y" pair per line on standard input.
            cmd.StartInfo.Arguments = $"\"{_projectFile}\" {cameraNr}";
            cmd.StartInfo.UseShellExecute = false;
            cmd.StartInfo.RedirectStandardInput = true;
            cmd.StartInfo.RedirectStandardOutput = true;
            cmd.StartInfo.CreateNoWindow = true;
            cmd.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
            cmd.Start();
            // Reading output starts before input is written, so output is drained while points are
            // still being sent; reading only after writing could leave both pipes full and
            // blocked.
            var outputText = cmd.StandardOutput.ReadToEndAsync();
            cmd.StandardInput.Write(s);
            cmd.StandardInput.Close();
            // Wait for the end of the script execution
            cmd.WaitForExit();

            // PTTRACK will generate an output that has the pano image points
            //  0 0
            //  360 180
            var panoPoints = new List<Vertex>();
            // Output lines must come in the same row-major order as the input points; the counter
            // verticalVertex walks them one per grid vertex.
            var readText = outputText.Result.Split(new[] { "\r\n", "\n" }, StringSplitOptions.None);

            var culture = new CultureInfo("en-us");

            int verticalVertex = 0;
            for (int i = 0; i < verticalVertices; i++)
            {
                double y0 = i * verticalVerticleDist;
                for (int j = 0; j < horizontalVertices; j++)
                {
                    double x0 = j * horizontalVerticalDist;

                    var tmp = readText[verticalVertex++].Split(' ');
                    double x = double.Parse(tmp[0], culture);
                    double y = double.Parse(tmp[1], culture);

                    // Panorama x maps linearly to longitude: with width 8000, x = 6000 gives phi =
                    // pi * 2000 / 4000 = pi/2.
                    var phi = System.Math.PI * (x - _panoramaSize.Width / 2.0) / (_panoramaSize.Width / 2.0); // from -pi to pi
                    // Panorama y maps to latitude, from +pi/2 at y = 0 down to -pi/2 at y =
                    // height, with the middle row at 0.
                    var theta = -System.Math.PI / 2 * (y - _panoramaSize.Height / 2.0) / (_panoramaSize.Height / 2.0);

                    // because z is depth.. and theta is 0 if it is on the horizontal plane
                    var px = 10f * (float)(System.Math.Cos(theta) * System.Math.Cos(phi));
                    var py = 10f * (float)System.Math.Sin(theta);
                    var pz = 10f * (float)(System.Math.Cos(theta) * System.Math.Sin(phi));

                    // Texture coordinates come from the untransformed grid position, so they span
                    // [0, 1) of the source image.
                    var tx = (float)(x0 / _cameraSize[cameraNr].Width);
                    var ty = (float)(y0 / _cameraSize[cameraNr].Height);

                    var vertex = new Vertex(px, py, pz, tx, ty);

                    panoPoints.Add(vertex);
                }
            }
            // list to quads
            var quadList = GenerateQuads(panoPoints, horizontalVertices, verticalVertices);
            return quadList;
        }
        /// <summary>
        /// Emits one quad per grid cell as top-left, top-right, bottom-right, bottom-left, so
        /// neighbouring quads repeat shared vertices. A 5 by 4 grid gives 4 * 3 = 12 quads and 48
        /// vertices; fewer than two vertices in either direction gives an empty list.
        /// </summary>
        private static List<Vertex> GenerateQuads(List<Vertex> grid,  int horizontal_segments, int vertical_segments)
        {
            List<Vertex> ReturnValue = new List<Vertex>();

            for (int row = 0; row < vertical_segments - 1; row++)
            {
                for (int col = 0; col < horizontal_segments - 1; col++)
                {
                    var tl = GetRowColumnVertex(grid, row, col, horizontal_segments);
                    var tr = GetRowColumnVertex(grid, row, col + 1, horizontal_segments);
                    var br = GetRowColumnVertex(grid, row + 1, col + 1, horizontal_segments);
                    var bl = GetRowColumnVertex(grid, row + 1, col, horizontal_segments);
                    // duplicate vertices because we need to 
                    // render a loop of vertices
                    ReturnValue.Add(tl);
                    ReturnValue.Add(tr);
                    ReturnValue.Add(br);
                    ReturnValue.Add(bl);
                }
            }
            return ReturnValue;
        }


        private static Vertex GetRowColumnVertex(List<Vertex> points, int r, int c, int cols)
        {
            return points[r * cols + c];
        }
    }
}
