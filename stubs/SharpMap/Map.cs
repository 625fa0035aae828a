// Stand-in for SharpMap 1.x: the map view (layers, centre, zoom, image/world conversion).
using System.Drawing;
using SharpMap.Layers;

namespace SharpMap
{
    /// <summary>
    /// A map view: its layers and the window onto the world that an image of <see cref="Size"/> shows.
    /// </summary>
    public class Map
    {
        private double _zoom = 1;

        /// <summary>Creates a 640x480 map centred on the origin.</summary>
        public Map() : this(new Size(640, 480))
        {
        }

        /// <summary>Creates a map for an image of the given size.</summary>
        public Map(Size size)
        {
            Size = size;
            Center = new Coordinate(0, 0);
            Layers = new LayerCollection();
            VariableLayers = new LayerCollection();
            BackColor = Color.Transparent;
        }

        /// <summary>The layers, drawn first to last.</summary>
        public LayerCollection Layers { get; private set; }

        /// <summary>Layers that are redrawn on their own timer.</summary>
        public LayerCollection VariableLayers { get; private set; }

        /// <summary>Size of the map image in pixels.</summary>
        public Size Size { get; set; }

        /// <summary>Background colour of <see cref="GetMap"/>.</summary>
        public Color BackColor { get; set; }

        /// <summary>World coordinate at the image centre.</summary>
        public Coordinate Center { get; set; }

        /// <summary>Width of the view in world units.</summary>
        public double Zoom
        {
            get { return _zoom; }
            set { _zoom = value > 0 ? value : _zoom; }
        }

        /// <summary>Height of the view in world units.</summary>
        public double MapHeight
        {
            get { return Size.Width == 0 ? 0 : Zoom * Size.Height / Size.Width; }
        }

        /// <summary>World units per pixel.</summary>
        public double PixelSize
        {
            get { return Size.Width == 0 ? 0 : Zoom / Size.Width; }
        }

        /// <summary>The world box the view shows.</summary>
        public Envelope Envelope
        {
            get
            {
                return new Envelope(Center.X - Zoom / 2, Center.X + Zoom / 2,
                    Center.Y - MapHeight / 2, Center.Y + MapHeight / 2);
            }
        }

        /// <summary>The union of the layers' extents, or null when no layer has one.</summary>
        public Envelope GetExtents()
        {
            Envelope result = null;
            foreach (var layer in Layers)
            {
                var box = layer.Envelope;
                if (box == null || box.IsNull)
                {
                    continue;
                }
                if (result == null)
                {
                    result = new Envelope(box);
                }
                else
                {
                    result.ExpandToInclude(box);
                }
            }
            return result;
        }

        /// <summary>Zooms to the extents of all layers.</summary>
        public void ZoomToExtents()
        {
            ZoomToBox(GetExtents());
        }

        /// <summary>Centres on the box and zooms so that all of it is in view.</summary>
        public void ZoomToBox(Envelope bbox)
        {
            if (bbox == null || bbox.IsNull)
            {
                return;
            }
            var zoom = bbox.Width;
            if (Size.Height > 0 && bbox.Height * Size.Width / Size.Height > zoom)
            {
                zoom = bbox.Height * Size.Width / Size.Height;
            }
            Zoom = zoom;
            Center = bbox.Centre;
        }

        /// <summary>Converts an image position (pixels, y down) to world coordinates.</summary>
        public Coordinate ImageToWorld(PointF p, bool careAboutMapTransform = false)
        {
            return new Coordinate(Center.X - Zoom / 2 + p.X * PixelSize, Center.Y + MapHeight / 2 - p.Y * PixelSize);
        }

        /// <summary>Converts world coordinates to an image position (pixels, y down).</summary>
        public PointF WorldToImage(Coordinate p, bool careAboutMapTransform = false)
        {
            var size = PixelSize;
            if (size == 0)
            {
                return PointF.Empty;
            }
            return new PointF((float)((p.X - Center.X + Zoom / 2) / size), (float)((Center.Y + MapHeight / 2 - p.Y) / size));
        }

        /// <summary>The map image: the background colour only, as layers draw nothing.</summary>
        public Image GetMap()
        {
            var bmp = new Bitmap(System.Math.Max(1, Size.Width), System.Math.Max(1, Size.Height));
            using (var g = Graphics.FromImage(bmp))
            {
                g.Clear(BackColor);
                foreach (var layer in Layers)
                {
                    if (layer.Enabled)
                    {
                        layer.Render(g, this);
                    }
                }
            }
            return bmp;
        }
    }
}
