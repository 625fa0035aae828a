/*
 * Sets up a SharpMap label layer that draws annotation text for a layer's features. SetStyle names
 * DISPLAYTEXT as the label column, which AddCalculatedAttributesToRow fills per row, and sets
 * colour, font, offset and a contrasting halo. Labels are offered only below zoom 900.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using Core.Layers.Interfaces;
using Core.Maps.SMap;
using NetTopologySuite.Features;
using NetTopologySuite.Geometries;
using SharpMap;
using SharpMap.Data;
using SharpMap.Layers;

namespace ObneNex.Renderer.Sharpmap
{
    public class AnnotationLabelRenderer : AbstractLabelLayerRenderer
    {
        private const string SharpmapDisplayColumnName = "DISPLAYTEXT";

        /// <summary>
        /// The name is the layer name after annotation-label-, e.g. Roads gives
        /// annotation-label-Roads.
        /// </summary>
        public AnnotationLabelRenderer(Core.Layers.Interfaces.ILayer layers) : base(layers, "annotation-label-" + layers.Name) { }

        public override void SetStyle(LabelLayer mapLayer, double zoom)
        {
            mapLayer.SmoothingMode = SmoothingMode.AntiAlias;

            mapLayer.LabelColumn = SharpmapDisplayColumnName;

            //check for color, in layer symbology.
            if (Options.TryGetValue("layer-color", out object layerColor) && layerColor is Color)
                mapLayer.Style.ForeColor = (Color) layerColor;
            else
                mapLayer.Style.ForeColor = Color.Black;

            // Text is offset 20 pixels on each axis, and SharpMap label collision detection is
            // switched on.
            mapLayer.Style.Font = new Font("Arial CE", 12, FontStyle.Bold);
            mapLayer.Style.Offset = new PointF(20, 20);
            mapLayer.Style.CollisionDetection = true;
            mapLayer.Style.Halo = new Pen(GetHaloColor(mapLayer.Style.ForeColor), 3);
        }

        private static Color GetHaloColor(Color foreColor)
        {
            // Dark means all channels are below 20: the default black text gets a light gray halo,
            // while red (255,0,0) gets a black one.
            var foreColorIsTooDark = foreColor.R < 20 && foreColor.G < 20 && foreColor.B < 20;

            return !foreColorIsTooDark ? Color.Black : Color.LightGray;
        }

        protected override bool IsLayerVisibleAtZoomLevel(double zoom)
        {
            return zoom < 900.0;
        }

        protected override void AddCalculatedAttributesToRow(Feature feature, FeatureDataRow row)
        {
            //set the display text field, based on the stored display text.
            if (Layer is ILabelingLayer layer && layer.FeatureLabeler != null)
            {
                // Only an empty DISPLAYTEXT (DBNull or null) is filled from the labeler, so stored
                // text is kept. Without a labeling layer and labeler, rows stay unchanged.
                if (row[SharpmapDisplayColumnName] is DBNull || row[SharpmapDisplayColumnName] == null)
                {
                    row[SharpmapDisplayColumnName] = layer.FeatureLabeler.GetLabelForFeature(feature);
                }
            }
        }
    }
}
