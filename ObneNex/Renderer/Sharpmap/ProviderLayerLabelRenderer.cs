/*
 * Sets up a SharpMap label layer for a core layer, reading each feature's text from a DISPLAYTEXT
 * column. SetStyle takes the text color from the "layer-color" option and picks a halo that
 * contrasts with it. AddCalculatedAttributesToRow fills that column from the layer's feature
 * labeler when a row has no text yet. Labels are drawn only below zoom 1100.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using Core.Layers.Interfaces;
using Core.Maps.SMap;
using NetTopologySuite.Features;
using SharpMap.Data;
using SharpMap.Layers;

namespace ObneNex.Renderer.Sharpmap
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

            object color;
            // A missing option, or a value that is not a Color, falls back to black.
            if (Options.TryGetValue("layer-color", out color) && color is Color)
            {
                mapLayer.Style.ForeColor = (Color)color;
            }
            else
            {
                mapLayer.Style.ForeColor = Color.Black;
            }
            
            mapLayer.Style.Font = new Font("Arial CE", 12, FontStyle.Bold);
            mapLayer.Style.Offset = new PointF(20, 20);
            mapLayer.Style.CollisionDetection = true;
            mapLayer.Style.Halo = new Pen(GetHaloColor(mapLayer.Style.ForeColor), 3f);
        }

        /// <summary>
        /// Text counts as very dark when every channel is below 20; it then gets a light gray halo
        /// and anything else gets black. For example, black (0,0,0) gets light gray and red
        /// (255,0,0) gets black.
        /// </summary>
        private static Color GetHaloColor(Color foreColor)
        {
            bool isVeryDark = foreColor.R < 20 && foreColor.G < 20 && foreColor.B < 20;
            if (!isVeryDark)
                return Color.Black;

            return Color.LightGray;
        }

        protected override bool IsLayerVisibleAtZoomLevel(double zoom)
        {
            return zoom < 1100;
        }

        protected override void AddCalculatedAttributesToRow(Feature feature, FeatureDataRow row)
        {
            var labelProvider = Layer as ILabelingLayer;
            if (labelProvider != null && labelProvider.FeatureLabeler !=  null)
            {
                // Text already in the row is kept; the labeler fills only null or DBNull cells,
                // and only when the layer is an ILabelingLayer with a labeler set.
                if (row[SharpmapDisplayColumnName] is DBNull || row[SharpmapDisplayColumnName] == null )
                {
                    row[SharpmapDisplayColumnName] = labelProvider.FeatureLabeler.GetLabelForFeature(feature);
                }
            }
        }
    }
}
