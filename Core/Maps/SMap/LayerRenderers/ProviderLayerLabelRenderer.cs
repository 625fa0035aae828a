/*
 * Configures a SharpMap label layer for a provider layer. Labels come from the DISPLAYTEXT column,
 * which is filled per feature from the layer's FeatureLabeler when it is empty, and they are drawn
 * bold with an offset, collision detection and a halo that contrasts with the text colour. Labels
 * are shown only at zooms below 1100.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using Core.Layers.Interfaces;
using NetTopologySuite.Features;
using SharpMap.Data;
using SharpMap.Layers;
using SharpMap.UI;

namespace Core.Maps.SMap.LayerRenderers
{
    internal class ProviderLayerLabelRenderer : AbstractLabelLayerRenderer, ICanProvideSharpLayer
    {
        private const string SharpmapDisplayColumnName = "DISPLAYTEXT";

        public ProviderLayerLabelRenderer(Core.Layers.Interfaces.ILayer layers)
            : base(layers, "provider-label-" + layers.Name)
        {
        }

        public override SharpMap.Layers.ILayer GetSharpMapLayer(SharpMapControl control)
        {
            return base.GetSharpMapLayer(control);
        }


        public override void SetStyle(LabelLayer mapLayer, double zoom)
        {
            mapLayer.SmoothingMode = SmoothingMode.AntiAlias;
            mapLayer.LabelColumn = SharpmapDisplayColumnName;

            object value;
            // The option is used only when it holds a Color; any other value, or no value, gives
            // black text.
            if (Options.TryGetValue("layer-color", out value) && value is Color)
            {
                mapLayer.Style.ForeColor = (Color) value;
            }
            else
            {
                mapLayer.Style.ForeColor = Color.Black;
            }
            mapLayer.Style.Font = new Font("Arial CE", 12, FontStyle.Bold);
            mapLayer.Style.Offset = new PointF(20f, 20f);
            mapLayer.Style.CollisionDetection = true;
            mapLayer.Style.Halo = new Pen(GetHaloColor(mapLayer.Style.ForeColor), 3f);
        }

        /// <summary>
        /// Picks a halo that contrasts with the text: a near-black colour, with each RGB channel
        /// below 20, such as (10,10,10) gets LightGray, and anything else, such as red, gets Black.
        /// </summary>
        private static Color GetHaloColor(Color foreColor)
        {
            bool isBlack = foreColor.R < 20 && foreColor.G < 20 && foreColor.B < 20;
            if (!isBlack)
            {
                return Color.Black;
            }
            else
            {
                return Color.LightGray;
            }
        }

        protected override bool IsLayerVisibleAtZoomLevel(double zoom)
        {
            return zoom < 1100d;
        }

        protected override void AddCalculatedAttributesToRow(Feature feature, FeatureDataRow row)
        {
            ILabelingLayer feLayer = Layer as ILabelingLayer;
            if (feLayer != null && feLayer.FeatureLabeler != null)
            {
                // Only empty cells are filled, so a text already in the row is kept; nothing is
                // written when the layer is not an ILabelingLayer or has no labeler.
                if (row[SharpmapDisplayColumnName] is DBNull || row[SharpmapDisplayColumnName] == null)
                {
                    row[SharpmapDisplayColumnName] = feLayer.FeatureLabeler.GetLabelForFeature(feature);
                }
            }
        }
    }
}
