// Stand-in for CadLib's WW.Cad.Model.Entities: the entities the code names, each drawn as
// wireframe geometry in its own coordinates.
using System.Collections.Generic;
using WW.Cad.Drawing;
using WW.Cad.Drawing.DrawContext;
using WW.Drawing;
using WW.Math;

namespace WW.Cad.Model.Entities
{
    /// <summary>A drawing entity on a layer with a colour.</summary>
    public abstract class DxfEntity
    {
        /// <summary>The DXF entity name, e.g. "LINE".</summary>
        public abstract string EntityType { get; }

        public DxfLayer Layer { get; set; }

        /// <summary>The entity's colour; by layer unless set.</summary>
        public EntityColor Color { get; set; }

        /// <summary>The colour the entity is drawn in: its own, or its layer's (white without a layer).</summary>
        public ArgbColor GetColor(Wireframe context)
        {
            var color = Color;
            if (color.IsByLayer)
                color = Layer != null ? Layer.Color : EntityColor.CreateFromRgb(255, 255, 255);
            return new ArgbColor(unchecked((int)0xFF000000) | color.Rgb);
        }

        /// <summary>Hands the entity's geometry to the factory.</summary>
        public abstract void Draw(Wireframe context, IWireframeGraphicsFactory factory);

        internal static Vector4D V(double x, double y, double z)
        {
            return new Vector4D(x, y, z, 1);
        }

        internal static List<Polyline4D> One(Polyline4D polyline)
        {
            return new List<Polyline4D> { polyline };
        }
    }

    /// <summary>A straight line.</summary>
    public class DxfLine : DxfEntity
    {
        public Point3D Start { get; set; }

        public Point3D End { get; set; }

        public override string EntityType => "LINE";

        public DxfLine(Point3D start, Point3D end)
        {
            Start = start;
            End = end;
        }

        public override void Draw(Wireframe context, IWireframeGraphicsFactory factory)
        {
            factory.CreateLine(this, context, GetColor(context), false, V(Start.X, Start.Y, Start.Z), V(End.X, End.Y, End.Z));
        }
    }

    /// <summary>A single point.</summary>
    public class DxfPoint : DxfEntity
    {
        public Point3D Position { get; set; }

        public override string EntityType => "POINT";

        public DxfPoint(Point3D position)
        {
            Position = position;
        }

        public override void Draw(Wireframe context, IWireframeGraphicsFactory factory)
        {
            factory.CreateDot(this, context, GetColor(context), false, V(Position.X, Position.Y, Position.Z));
        }
    }

    /// <summary>A circle in a plane parallel to XY, drawn as a closed 72-segment polyline.</summary>
    public class DxfCircle : DxfEntity
    {
        public Point3D Center { get; set; }

        public double Radius { get; set; }

        public override string EntityType => "CIRCLE";

        public override void Draw(Wireframe context, IWireframeGraphicsFactory factory)
        {
            var polyline = new Polyline4D();
            for (int i = 0; i <= 72; i++)
            {
                double a = 2 * System.Math.PI * i / 72;
                polyline.Add(V(Center.X + Radius * System.Math.Cos(a), Center.Y + Radius * System.Math.Sin(a), Center.Z));
            }
            factory.CreatePath(this, context, GetColor(context), false, One(polyline), false);
        }
    }

    /// <summary>
    /// A single line of text at AlignmentPoint1; drawn as the outline of its estimated extent
    /// (0.6 × height per character), marked as text.
    /// </summary>
    public class DxfText : DxfEntity
    {
        public string Text { get; set; }

        public Point3D AlignmentPoint1 { get; set; }

        public double Height { get; set; }

        public override string EntityType => "TEXT";

        public DxfText(string text, Point3D position, double height)
        {
            Text = text;
            AlignmentPoint1 = position;
            Height = height;
        }

        public override void Draw(Wireframe context, IWireframeGraphicsFactory factory)
        {
            var p = AlignmentPoint1;
            double w = 0.6 * Height * (Text ?? "").Length;
            var box = new Polyline4D
            {
                V(p.X, p.Y, p.Z), V(p.X + w, p.Y, p.Z), V(p.X + w, p.Y + Height, p.Z), V(p.X, p.Y + Height, p.Z), V(p.X, p.Y, p.Z)
            };
            factory.CreatePath(this, context, GetColor(context), true, One(box), false);
        }
    }

    /// <summary>A vertex of a 3D polyline.</summary>
    public class DxfVertex3D
    {
        public double X { get; set; }

        public double Y { get; set; }

        public double Z { get; set; }

        public DxfVertex3D(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }
    }

    /// <summary>The vertices of a 3D polyline.</summary>
    public class DxfVertex3DCollection : List<DxfVertex3D>
    {
        /// <summary>Appends a vertex and returns it.</summary>
        public DxfVertex3D Add(double x, double y, double z)
        {
            var vertex = new DxfVertex3D(x, y, z);
            Add(vertex);
            return vertex;
        }
    }

    /// <summary>A 3D polyline (DXF POLYLINE with VERTEX records).</summary>
    public class DxfPolyline3D : DxfEntity
    {
        public DxfVertex3DCollection Vertices { get; } = new DxfVertex3DCollection();

        /// <summary>True when the last vertex joins the first.</summary>
        public bool Closed { get; set; }

        public override string EntityType => "POLYLINE";

        public DxfPolyline3D()
        {
        }

        public DxfPolyline3D(EntityColor color)
        {
            Color = color;
        }

        /// <summary>Draws the vertices as one polyline; a closed one repeats its first vertex at the end.</summary>
        public override void Draw(Wireframe context, IWireframeGraphicsFactory factory)
        {
            var polyline = new Polyline4D();
            foreach (var v in Vertices)
                polyline.Add(V(v.X, v.Y, v.Z));
            if (Closed && polyline.Count > 0)
                polyline.Add(polyline[0]);
            factory.CreatePath(this, context, GetColor(context), false, One(polyline), false);
        }
    }

    /// <summary>A 2D polyline at an elevation (DXF LWPOLYLINE).</summary>
    public class DxfLwPolyline : DxfEntity
    {
        public List<Point2D> Vertices { get; } = new List<Point2D>();

        public bool Closed { get; set; }

        /// <summary>The Z of every vertex.</summary>
        public double Elevation { get; set; }

        public override string EntityType => "LWPOLYLINE";

        /// <summary>Draws the vertices as one polyline, without repeating the first one even when closed.</summary>
        public override void Draw(Wireframe context, IWireframeGraphicsFactory factory)
        {
            var polyline = new Polyline4D();
            foreach (var v in Vertices)
                polyline.Add(V(v.X, v.Y, Elevation));
            factory.CreatePath(this, context, GetColor(context), false, One(polyline), false);
        }
    }
}
