// Stand-in for CadLib's WW.Cad.IO: writes a model as plain ASCII DXF (HEADER, a LAYER table and
// the ENTITIES section; no handles, blocks or objects) and reads that form back. DwgWriter writes
// the same DXF text, since the binary DWG format is not available here.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using WW.Cad.Model;
using WW.Cad.Model.Entities;
using WW.Math;

namespace WW.Cad.IO
{
    /// <summary>Writes a model as ASCII DXF.</summary>
    public static class DxfWriter
    {
        private static readonly int[] AciRgb = { 0, 0xFF0000, 0xFFFF00, 0x00FF00, 0x00FFFF, 0x0000FF, 0xFF00FF, 0xFFFFFF, 0x808080, 0xC0C0C0 };

        /// <summary>
        /// Writes the model to the stream and leaves the stream open. A coordinate that is not a
        /// finite number (a NaN Z, say) is written as 0, as DXF has no such value.
        /// </summary>
        public static void Write(Stream stream, DxfModel model)
        {
            using (var w = new StreamWriter(stream, new UTF8Encoding(false), 4096, true))
            {
                w.NewLine = "\r\n";
                Section(w, "HEADER");
                Pair(w, 9, "$ACADVER");
                Pair(w, 1, "AC1015");
                Pair(w, 0, "ENDSEC");

                Section(w, "TABLES");
                Pair(w, 0, "TABLE");
                Pair(w, 2, "LAYER");
                Pair(w, 70, model.Layers.Count.ToString(CultureInfo.InvariantCulture));
                foreach (var layer in model.Layers)
                {
                    Pair(w, 0, "LAYER");
                    Pair(w, 2, layer.Name);
                    Pair(w, 70, "0");
                    Color(w, layer.Color.IsByLayer ? EntityColor.CreateFromRgb(255, 255, 255) : layer.Color);
                    Pair(w, 6, "CONTINUOUS");
                }
                Pair(w, 0, "ENDTAB");
                Pair(w, 0, "ENDSEC");

                Section(w, "ENTITIES");
                foreach (var entity in model.Entities)
                    Entity(w, entity);
                Pair(w, 0, "ENDSEC");
                Pair(w, 0, "EOF");
            }
        }

        private static void Entity(StreamWriter w, DxfEntity entity)
        {
            string layer = entity.Layer != null ? entity.Layer.Name : "0";
            Pair(w, 0, entity.EntityType);
            Pair(w, 8, layer);
            Color(w, entity.Color);
            // No extrusion direction (groups 210, 220, 230) or thickness (39) is written for any
            // entity, and the reader reads neither.
            switch (entity)
            {
                case DxfLine line:
                    Point(w, 10, line.Start);
                    Point(w, 11, line.End);
                    break;
                case DxfPoint point:
                    Point(w, 10, point.Position);
                    break;
                case DxfCircle circle:
                    Point(w, 10, circle.Center);
                    Pair(w, 40, Num(circle.Radius));
                    break;
                // Only the insertion point, height and string go out. The rotation (50),
                // justification (72, 73) and second alignment point (11) that a DXF TEXT entity
                // can carry are neither written nor read.
                case DxfText text:
                    Point(w, 10, text.AlignmentPoint1);
                    Pair(w, 40, Num(text.Height));
                    Pair(w, 1, text.Text ?? "");
                    break;
                // No bulge (42) or width (40, 41, 43) groups are written or read, so every segment
                // of an LWPOLYLINE is straight.
                case DxfLwPolyline lw:
                    Pair(w, 90, lw.Vertices.Count.ToString(CultureInfo.InvariantCulture));
                    Pair(w, 70, lw.Closed ? "1" : "0");
                    Pair(w, 38, Num(lw.Elevation));
                    foreach (var v in lw.Vertices)
                    {
                        Pair(w, 10, Num(v.X));
                        Pair(w, 20, Num(v.Y));
                    }
                    break;
                case DxfPolyline3D polyline:
                    Pair(w, 66, "1");
                    Point(w, 10, new Point3D(0, 0, 0));
                    Pair(w, 70, polyline.Closed ? "9" : "8");
                    foreach (var v in polyline.Vertices)
                    {
                        Pair(w, 0, "VERTEX");
                        Pair(w, 8, layer);
                        Point(w, 10, new Point3D(v.X, v.Y, v.Z));
                        Pair(w, 70, "32");
                    }
                    Pair(w, 0, "SEQEND");
                    Pair(w, 8, layer);
                    break;
            }
        }

        private static void Section(StreamWriter w, string name)
        {
            Pair(w, 0, "SECTION");
            Pair(w, 2, name);
        }

        private static void Pair(StreamWriter w, int code, string value)
        {
            w.WriteLine(code.ToString(CultureInfo.InvariantCulture).PadLeft(3));
            w.WriteLine(value);
        }

        private static void Point(StreamWriter w, int code, Point3D p)
        {
            Pair(w, code, Num(p.X));
            Pair(w, code + 10, Num(p.Y));
            Pair(w, code + 20, Num(p.Z));
        }

        private static string Num(double d)
        {
            return double.IsNaN(d) || double.IsInfinity(d) ? "0" : d.ToString("R", CultureInfo.InvariantCulture);
        }

        /// <summary>A true colour goes out as the nearest standard ACI index (62) and as RGB (420).</summary>
        private static void Color(StreamWriter w, EntityColor color)
        {
            if (color.IsByLayer)
                return;
            Pair(w, 62, NearestAci(color.Rgb).ToString(CultureInfo.InvariantCulture));
            Pair(w, 420, color.Rgb.ToString(CultureInfo.InvariantCulture));
        }

        private static int NearestAci(int rgb)
        {
            int best = 7;
            long bestDistance = long.MaxValue;
            for (int i = 1; i < AciRgb.Length; i++)
            {
                long dr = ((rgb >> 16) & 255) - ((AciRgb[i] >> 16) & 255);
                long dg = ((rgb >> 8) & 255) - ((AciRgb[i] >> 8) & 255);
                long db = (rgb & 255) - (AciRgb[i] & 255);
                long distance = dr * dr + dg * dg + db * db;
                if (distance < bestDistance)
                {
                    best = i;
                    bestDistance = distance;
                }
            }
            return best;
        }

        internal static EntityColor ColorOf(Record record)
        {
            if (record.Has(420))
                return EntityColor.FromRgb(record.Int(420));
            // In DXF a negative group 62 value on a layer marks it as off. Taking the absolute
            // value drops that state, so every layer read back is on.
            int aci = System.Math.Abs(record.Int(62));
            // In DXF, ACI 0 means BYBLOCK, but here it gives ByLayer, like a missing value or 256.
            // Indices 10 to 255 all read as the same grey, although the standard palette gives
            // each its own colour.
            return aci >= 1 && aci < AciRgb.Length ? EntityColor.FromRgb(AciRgb[aci]) : (aci > 9 && aci < 256 ? EntityColor.FromRgb(0x808080) : EntityColor.ByLayer);
        }
    }

    /// <summary>
    /// Writes a model for a ".dwg" file name. No DWG encoder is available, so this writes the same
    /// ASCII DXF as DxfWriter.
    /// </summary>
    public static class DwgWriter
    {
        /// <summary>Writes the model to the stream as ASCII DXF and leaves the stream open.</summary>
        public static void Write(Stream stream, DxfModel model)
        {
            DxfWriter.Write(stream, model);
        }
    }

    /// <summary>
    /// Reads ASCII DXF: layers from the LAYER table and the LINE, POINT, CIRCLE, TEXT, LWPOLYLINE
    /// and POLYLINE/VERTEX entities of the ENTITIES section; other records are skipped.
    /// </summary>
    public static class DxfReader
    {
        /// <summary>Reads the stream to its end and leaves it open.</summary>
        public static DxfModel Read(Stream stream)
        {
            var records = new List<Record>();
            using (var reader = new StreamReader(stream, Encoding.UTF8, true, 4096, true))
            {
                string code;
                string section = null;
                Record current = null;
                while ((code = reader.ReadLine()) != null)
                {
                    string value = reader.ReadLine();
                    if (value == null)
                        break;
                    if (code.Trim().Length == 0)
                        continue;
                    int group = int.Parse(code.Trim(), CultureInfo.InvariantCulture);
                    if (group == 0)
                    {
                        current = new Record(value.Trim(), section);
                        records.Add(current);
                    }
                    else if (current != null)
                    {
                        current.Pairs.Add(new KeyValuePair<int, string>(group, value));
                        if (group == 2 && current.Type == "SECTION")
                            section = value.Trim();
                    }
                    if (group == 0 && value.Trim() == "ENDSEC")
                        section = null;
                }
            }

            var model = new DxfModel(DxfVersion.AutoCad2000);
            for (int i = 0; i < records.Count; i++)
            {
                var r = records[i];
                if (r.Section == "TABLES" && r.Type == "LAYER")
                    Layer(model, r.Str(2)).Color = DxfWriter.ColorOf(r);
                if (r.Section != "ENTITIES")
                    continue;
                DxfEntity entity = null;
                switch (r.Type)
                {
                    case "LINE":
                        entity = new DxfLine(r.Point(10), r.Point(11));
                        break;
                    case "POINT":
                        entity = new DxfPoint(r.Point(10));
                        break;
                    case "CIRCLE":
                        entity = new DxfCircle { Center = r.Point(10), Radius = r.Num(40) };
                        break;
                    case "TEXT":
                        entity = new DxfText(r.Str(1), r.Point(10), r.Num(40));
                        break;
                    case "LWPOLYLINE":
                        var lw = new DxfLwPolyline { Closed = (r.Int(70) & 1) != 0, Elevation = r.Num(38) };
                        foreach (var pair in r.Pairs)
                        {
                            if (pair.Key == 10)
                                lw.Vertices.Add(new Point2D(Parse(pair.Value), 0));
                            else if (pair.Key == 20 && lw.Vertices.Count > 0)
                                lw.Vertices[lw.Vertices.Count - 1] = new Point2D(lw.Vertices[lw.Vertices.Count - 1].X, Parse(pair.Value));
                        }
                        entity = lw;
                        break;
                    case "POLYLINE":
                        // Every POLYLINE becomes a 3D polyline whatever its group 70 bits say. In
                        // DXF a polyline without bit 8 is 2D, and the polyface and mesh flags are
                        // ignored here as well.
                        var polyline = new DxfPolyline3D { Closed = (r.Int(70) & 1) != 0 };
                        while (i + 1 < records.Count && records[i + 1].Type == "VERTEX")
                        {
                            var v = records[++i].Point(10);
                            polyline.Vertices.Add(v.X, v.Y, v.Z);
                        }
                        if (i + 1 < records.Count && records[i + 1].Type == "SEQEND")
                            i++;
                        entity = polyline;
                        break;
                }
                if (entity == null)
                    continue;
                entity.Layer = Layer(model, r.Has(8) ? r.Str(8) : "0");
                entity.Color = DxfWriter.ColorOf(r);
                model.Entities.Add(entity);
            }
            return model;
        }

        private static DxfLayer Layer(DxfModel model, string name)
        {
            if (!model.Layers.Contains(name))
                model.Layers.Add(new DxfLayer(name));
            return model.Layers[name];
        }

        internal static double Parse(string value)
        {
            return double.Parse(value.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture);
        }
    }

    /// <summary>One DXF record: its type (the group 0 value) and the pairs after it.</summary>
    internal sealed class Record
    {
        public readonly string Type;
        public readonly string Section;
        public readonly List<KeyValuePair<int, string>> Pairs = new List<KeyValuePair<int, string>>();

        public Record(string type, string section)
        {
            Type = type;
            Section = section;
        }

        public bool Has(int code)
        {
            return Pairs.Exists(p => p.Key == code);
        }

        public string Str(int code)
        {
            var pair = Pairs.Find(p => p.Key == code);
            return pair.Value ?? "";
        }

        public double Num(int code)
        {
            return Has(code) ? DxfReader.Parse(Str(code)) : 0;
        }

        public int Int(int code)
        {
            return (int)Num(code);
        }

        public Point3D Point(int code)
        {
            return new Point3D(Num(code), Num(code + 10), Num(code + 20));
        }
    }
}
