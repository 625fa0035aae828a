using System.Drawing;
using System.Drawing.Drawing2D;
using Core.Layers.Interfaces;
using SharpMap.Layers;
using ILayer = Core.Layers.Interfaces.ILayer;
using SharpMap.Styles;

namespace Core.Maps.SMap.LayerRenderers
{
    public class TravelLineRenderer : AbstractVectorLayerRenderer
    {
        public TravelLineRenderer(ILayer layers) : base(layers,"travellinerenderer")
        {
        }


        public override void SetStyle(VectorLayer vlayer)
        {
            vlayer.Enabled = Visible;
            vlayer.SmoothingMode = SmoothingMode.AntiAlias;
            // A fresh VectorStyle replaces the previous one, so settings from earlier calls do not
            // carry over.
            vlayer.Style = new VectorStyle();
            vlayer.Style.Enabled = Visible;
            vlayer.Style.Line.Color = Color.Red;
            vlayer.Style.Line.Width = (float) 2.75;
            vlayer.MinVisible = 100;
        }
    }
}
