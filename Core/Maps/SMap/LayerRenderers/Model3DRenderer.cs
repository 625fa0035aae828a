/*
 * Styles 3D-model point features on a SharpMap vector layer: SetStyle installs a custom theme that
 * asks PointStyle for each row's style. PointStyle builds one solid colour from the row's COLOR_A,
 * COLOR_R, COLOR_G and COLOR_B strings and uses it for the fill, the line and a 3×3 symbol bitmap.
 * It caches the result per GUID, so each model's style is built once.
 */
using System.Collections.Generic;
using System.Drawing;
using Core.Layers.Interfaces;
using GeoAPI.Geometries;
using SharpMap.Data;
using SharpMap.Layers;
using SharpMap.Rendering.Thematics;
using SharpMap.Styles;
using SharpMap.UI;
using System.Drawing.Drawing2D;

namespace Core.Maps.SMap.LayerRenderers
{
    public class Model3DRenderer : AbstractVectorLayerRenderer, ICanProvideSharpLayer
    {
        /// <summary>
        /// Style cache keyed by the row's GUID column; rows without a string GUID get a new style
        /// on every call and are never cached.
        /// </summary>
        private Dictionary<string, VectorStyle> _mapping = new Dictionary<string, VectorStyle>();

        public Model3DRenderer(Core.Layers.Interfaces.ILayer layer) : base(layer, "3D-Model" + layer.Name)
        {
        }

        public VectorStyle PointStyle(SharpMap.Data.FeatureDataRow row)
        {
            VectorStyle style = null;
            string guid = row["GUID"] as string;
            if (guid != null && _mapping.TryGetValue(guid, out style))
            {
                return style;
            }
            style = new VectorStyle();
            Color c = Color.Red;
            // Channels start at 0, and a channel that is not a string or not numeric also ends as
            // 0, because TryParse writes 0 on failure; e.g. A "255", R "0", G "128" and B DBNull
            // give opaque (255,0,128,0), while a missing alpha gives a fully transparent colour; a
            // value outside 0–255 makes FromArgb throw.
            int a = 0;
            int r = 0;
            int g = 0;
            int b = 0;
            if (!((row["COLOR_A"] is System.DBNull)))
            {
                int.TryParse(row["COLOR_A"] as string, out a);
            }
            if (!((row["COLOR_R"] is System.DBNull)))
            {
                int.TryParse(row["COLOR_R"] as string, out r);
            }
            if (!((row["COLOR_G"] is System.DBNull)))
            {
                int.TryParse(row["COLOR_G"] as string, out g);
            }
            if (!((row["COLOR_B"] is System.DBNull)))
            {
                int.TryParse(row["COLOR_B"] as string, out b);
            }
            c = Color.FromArgb(a, r, g, b);

            style.Fill = new SolidBrush(c);
            style.Line = new Pen(c);
            style.Outline = Pens.Black;
            style.EnableOutline = true;
            var bmp = new Bitmap(3, 3);
            using (var graph = Graphics.FromImage(bmp))
            {
                graph.Clear(c);
            }
            style.Symbol = bmp;
            // Enabled is fixed from Visible when the style is built, and cached styles keep that
            // value.
            style.Enabled = Visible;
            if (guid != null)
                _mapping.Add(guid, style);
            return style;
        }

        public override SharpMap.Layers.ILayer GetSharpMapLayer(SharpMapControl control)
        {
            return base.GetSharpMapLayer(control);
        }

        public override void SetStyle(VectorLayer vlayer)
        {
            vlayer.Enabled = Visible;
            vlayer.SmoothingMode = SmoothingMode.AntiAlias;
            vlayer.Theme = new CustomTheme(PointStyle);
            if (vlayer.Style != null)
                vlayer.Style.Enabled = Visible;
        }
    }
}
