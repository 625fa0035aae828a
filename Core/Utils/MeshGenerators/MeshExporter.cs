/*
 * Writes a vertex list to a text file; Save picks the writer by format, and only ASC produces
 * output, so any other format writes nothing.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Core.Utils.MeshGenerators
{
    public class MeshExporter
    {
        public static void Save(string path, List<MeshVertex> mesh, MeshFormat fmt)
        {
            switch (fmt)
            {
                case MeshFormat.ASC:
                    SaveAsAsc(path, mesh);
                    break;
                default:
                    break;

            }
        }
        /// <summary>
        /// One line per vertex with X, Y and Z separated by tabs; W, U and V are not written, and
        /// decimal commas become dots.
        /// </summary>
        private static void SaveAsAsc(string path, List<MeshVertex> mesh)
        {
            var sb = new System.Text.StringBuilder();

            foreach (var t in mesh)
            {
                var v = t;
                sb.Append(v.Coord.X);
                sb.Append("\t");
                sb.Append(v.Coord.Y);
                sb.Append("\t");
                sb.Append(v.Coord.Z);
                sb.Append(Environment.NewLine);
            }
            string s = sb.ToString();
            s = s.Replace(',', '.');
            File.WriteAllText(path, s);
        }
    }
}
