/*
 * Styles a SharpMap label layer that draws each feature's Stamp column in black 12pt text, offset
 * from the feature and checked for collisions. The layer is enabled only while this renderer is
 * visible.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using Core.Layers.Interfaces;
using Core.Maps.SMap;
using SharpMap.Layers;

namespace ObneNex.Renderer.Sharpmap
{
    public class TravelLabelRenderer : AbstractLabelLayerRenderer, ICanProvideSharpLayer
    {
        public TravelLabelRenderer(Core.Layers.Interfaces.ILayer layers)
            : base(layers, "travellabelrenderer")
        {
        }


        public override void SetStyle(LabelLayer llayer, double zoom)
        {
            // copy the machines visbility state to the sharpmap layer - it's that layer that is being rendered
            llayer.Enabled = Visible;

            llayer.SmoothingMode = SmoothingMode.AntiAlias;
            llayer.LabelColumn = "Stamp";
            llayer.Style.ForeColor = Color.Black;
            llayer.Style.Font = new Font("Arial CE", 12);
            llayer.Style.Offset = new PointF(20, 20);
            llayer.Style.CollisionDetection = true;
            // The layer is drawn only up to zoom 35, far below the 1100 limit that the provider
            // labels use.
            llayer.MaxVisible = 35;
        }
    }
}
