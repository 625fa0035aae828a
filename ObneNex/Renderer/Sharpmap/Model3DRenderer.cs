/*
 * Gives each feature of a 3D-model layer a solid-colour point style built from its COLOR_A,
 * COLOR_R, COLOR_G and COLOR_B columns. SetStyle installs PointStyle as a SharpMap theme, so it is
 * called per row. Styles are cached by the row's GUID, so each feature's colours are parsed once.
 */
using Core.Layers.Interfaces;
using Core.Maps.SMap;
using ObneNex.Properties;
using SharpMap.Data;
using SharpMap.Layers;
using SharpMap.Rendering.Thematics;
using SharpMap.Styles;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace ObneNex.Renderer.Sharpmap
{
    /// <summary>
    /// Model3DRenderer is responsible for the rendering of camera objects on the Telviren Map.
    /// </summary>
    public class Model3DRenderer : AbstractVectorLayerRenderer
    {
        /// <summary>
        /// Keyed by GUID. Entries are never removed, so later colour or visibility changes to a
        /// feature do not reach its cached style.
        /// </summary>
        private Dictionary<string, VectorStyle> _mapping = new Dictionary<string, VectorStyle>();

        public Model3DRenderer(Core.Layers.Interfaces.ILayer layer)
            : base(layer, "3D-Model" + layer.Name)
        {
        }

        public VectorStyle PointStyle(FeatureDataRow row)
        {
            VectorStyle s;
            string guid = row["GUID"] as string;
            if (guid != null && _mapping.TryGetValue(guid, out s))
            {
                return s;
            }

            s = new VectorStyle();
            Color color = Color.Red;
            int alpha = 0;
            int red = 0;
            int green = 0;
            int blue = 0;

            // A non-string or unparsable component becomes 0, since TryParse writes 0 on failure.
            // With no COLOR_A the colour is fully transparent (alpha 0).
            if (!(row["COLOR_A"] is System.DBNull))
            {
                Int32.TryParse(row["COLOR_A"] as string, out alpha);
            }
            if (!(row["COLOR_R"] is System.DBNull))
            {
                Int32.TryParse(row["COLOR_R"] as string, out red);
            }
            if (!(row["COLOR_G"] is System.DBNull))
            {
                Int32.TryParse(row["COLOR_G"] as string, out green);
            }
            if (!(row["COLOR_B"] is System.DBNull))
            {
                Int32.TryParse(row["COLOR_B"] as string, out blue);
            }

            // Components must lie in 0–255, or Color.FromArgb throws; e.g. COLOR_A=255, COLOR_R=0,
            // COLOR_G=128, COLOR_B=0 gives opaque green.
            color = Color.FromArgb(alpha, red, green, blue);

            s.Fill = new SolidBrush(color);
            s.Line = new Pen(color);
            s.Outline = Pens.Black;
            s.EnableOutline = true;

            // The point symbol is a 3×3 bitmap filled solidly with the same colour.
            var img = new Bitmap(3, 3);
            using (var gfx = Graphics.FromImage(img))
            {
                gfx.Clear(color);
            }
            s.Symbol = img;
            // Enabled copies Visible at build time, and a cached style keeps that value.
            s.Enabled = Visible;

            // A non-string GUID gives no key, so its style is not cached.
            if (guid != null)
                _mapping.Add(guid, s);
            return s;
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
            {
                vlayer.Style.Enabled = Visible;
            }
        }
    }
}
