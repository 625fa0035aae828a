/*
 * Reads a text file holding one or more vertex grids of the same size and turns each grid into a
 * list of four-vertex quads. A header "cols N rows M" is followed, for each grid, by N * M lines
 * of "x,y,z" in row order. Each point's axes are reordered and it gets texture coordinates from
 * its grid position.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading;

namespace Core.Utils.MeshGenerators
{
    public class MeshImporter
    {
        /// <summary>
        /// Checks existence first so a missing path gives a FileNotFoundException naming it; the
        /// stream is disposed even if parsing throws.
        /// </summary>
        public static List<List<MeshVertex>> LoadMultiMeshFile(string path)
        {
            if (!File.Exists(path))
            {
                throw new FileNotFoundException("file not found", path);
            }
            FileStream fsIn  = null;
            try
            {
                fsIn = new FileStream(path, FileMode.Open);
                return LoadMultiMeshFileFromStream(fsIn);
            }
            finally
            {
                fsIn?.Dispose();
            }
        }

        public static List<List<MeshVertex>> LoadMultiMeshFileFromStream(Stream s)
        {
            // create and backup cultureinfo
            CultureInfo originalCI = Thread.CurrentThread.CurrentCulture;
            // The thread culture is en-US for the whole parse and is restored in finally, even on
            // error, so double.Parse reads dots as decimal separators on any machine.
            try
            {
                // set default culture to en-US
                // it does not matter readline lines is split using spaces..
                Thread.CurrentThread.CurrentCulture = new CultureInfo("en-us");

                if (!s.CanRead)
                {
                    throw new ArgumentException("supplied stream cannot be read", "s");
                }
                var readText = new StreamReader(s);
                // read the file into an array
                List<string> tmpMeshList = new List<string>();
                var line = readText.ReadLine();
                while (line != null)
                {
                    tmpMeshList.Add(line);
                    line = readText.ReadLine();
                }

                // Disposing the reader also closes the stream that was passed in.
                readText.Dispose();

                string[] data = tmpMeshList.ToArray();

                List<List<MeshVertex>> meshes = new List<List<MeshVertex>>();
                int rows = 0;
                int cols = 0;
                // expecting lines cols 10 rows 10
                if (data.Length > 1)
                {
                    // Split with no arguments splits on whitespace, so the header must be exactly
                    // four tokens; only the second and fourth are read, as cols and rows.
                    var firstLineParts = data[0].Split();
                    if (firstLineParts.Length != 4)
                    {
                        throw new FormatException("file should start with 'cols <nr_cols> rows <nr_rows>'");
                    }

                    cols = int.Parse(firstLineParts[1]);
                    rows = int.Parse(firstLineParts[3]);
                }

                if (data.Length > rows * cols)
                {
                    // Starts at 1 to skip the header and is not reset per grid, so each grid
                    // continues where the previous one ended.
                    int lineCount = 1;
                    // calculate the nr of models
                    var nr_meshes = (data.Length - 1) / (rows * cols);
                    // Lines after the header are cut into whole grids, and a partial grid at the
                    // end is dropped: with 10 by 10 and 251 lines, (251 - 1) / 100 = 2 grids.
                    for (int c = 0; c < nr_meshes; c++)
                    {
                        var grid = new List<MeshVertex>();
                        for (int r = 0; r < rows; r++)
                        {
                            for (int rr = 0; rr < cols; rr++)
                            {
                                // Each point line is split on commas and must give exactly three
                                // numbers.
                                var row = data[lineCount].Split(',');
                                if (row.Length != 3)
                                {
                                    throw new System.FormatException("coordinates should consist of 3 floating point values");
                                }
                                MeshVertex tmp = new MeshVertex();
                                double z = double.Parse(row[2]);
                                double y = double.Parse(row[1]);
                                double x = double.Parse(row[0]);
                                // The file's x becomes Z, its y becomes -X and its z becomes Y.
                                tmp.Coord.X = -1 * y;
                                tmp.Coord.Y = z;
                                tmp.Coord.Z = x;

                                // U runs from 0 at the first column toward 1, and V from 1 at the
                                // first row toward 0; with 10 columns, column 5 gives U = 0.5.
                                // Neither reaches the opposite end.
                                tmp.U = (rr / (double)cols);
                                tmp.V = 1 - (r / (double)rows);

                                grid.Add(tmp);
                                lineCount++;
                            }
                        }

                        // list to quads
                        var quadList = new List<MeshVertex>();
                        // Same quad order as the grid: top-left, top-right, bottom-right,
                        // bottom-left, each quad holding its own copies of the shared vertices.
                        for (int qr = 0; qr < rows - 1; qr++)
                        {
                            for (int qc = 0; qc < cols - 1; qc++)
                            {
                                var tl = GetRowColumnVertex(grid, qr, qc, cols);
                                var tr = GetRowColumnVertex(grid, qr, qc + 1, cols);
                                var br = GetRowColumnVertex(grid, qr + 1, qc + 1, cols);
                                var bl = GetRowColumnVertex(grid, qr + 1, qc, cols);
                                quadList.Add(tl);
                                quadList.Add(tr);
                                quadList.Add(br);
                                quadList.Add(bl);
                            }
                        }

                        meshes.Add(quadList);
                    }
                }

                return meshes;
            }
            finally
            {
                // reset culture
                Thread.CurrentThread.CurrentCulture = originalCI;
            }
        }
        /// <summary>
        /// Row-major index with cols vertices per row.
        /// </summary>
        private static MeshVertex GetRowColumnVertex(List<MeshVertex> points, int r, int c, int cols)
        {
            return points[r * cols + c];
        }
    }
}
