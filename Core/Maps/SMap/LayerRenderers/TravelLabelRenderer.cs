/*
 * Configures a SharpMap label layer to draw each feature's "Stamp" value as black anti-aliased
 * text, offset from its point, and shown only up to a zoom of 35.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using Core.Layers.Interfaces;
using SharpMap.Layers;
using ILayer = Core.Layers.Interfaces.ILayer;

namespace Core.Maps.SMap.LayerRenderers
{
    public class TravelLabelRenderer: AbstractLabelLayerRenderer
    {
        public TravelLabelRenderer(ILayer layers) : base(layers,"travellabelrenderer")
        {
        }

        public override void SetStyle(LabelLayer llayer, double zoom)
        {
            llayer.Enabled = Visible;
            llayer.SmoothingMode = SmoothingMode.AntiAlias;
            llayer.LabelColumn = "Stamp";
            llayer.Style.ForeColor = Color.Black;
            llayer.Style.Font = new Font("Arial CE", 12);
            llayer.Style.Offset = new PointF(20, 20);
            // Labels that would overlap ones already placed are dropped, so dense clusters of
            // points show fewer labels.
            llayer.Style.CollisionDetection = true;
            llayer.MaxVisible = 35;
        }
    }
}
