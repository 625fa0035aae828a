/*
 * Styles point features with colours read from each row, keeping two styles per feature: one from
 * the COLOR_* columns for normal display and one from SELECTED_COLOR_* for selection. PointStyle,
 * installed as a SharpMap theme by SetStyle, builds both once per GUID. On every call it then
 * picks one of them by the row's SELECTED value. Any colour that cannot be read falls back to
 * Default.
 */
using Core.Layers.Interfaces;
using Core.Maps.SMap;
using Telviren.SDK.Data.Types;
using Core.Utils.Types;
using ObneNex.Properties;
using SharpMap;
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
    public class NMEAPointRenderer : AbstractVectorLayerRenderer
    {
        /// <summary>
        /// associates a certain gml-id with the layer-style with reg. to "selected" and "not selected"
        /// </summary>
        private Dictionary<string, Pair<VectorStyle, VectorStyle>> _mapping;

        /// <summary>
        /// default-color will be used, when instructed color cannot be loaded
        /// </summary>
        private Color _default;

        /// <summary>
        /// Changing Default affects only styles built afterwards; cached pairs keep their colours.
        /// </summary>
        public Color Default
        {
            get { return _default; }
            set { _default = value; }
        }

        public NMEAPointRenderer(Core.Layers.Interfaces.ILayer layer, string name)
            : base(layer, name)
        {
            _mapping = new Dictionary<string, Pair<VectorStyle, VectorStyle>>();
            _default = Color.Red;
        }

        private Color GetColor(string pre, FeatureDataRow row)
        {
            try
            {
                // -1 marks a component not read, and a DBNull column leaves it there.
                int alpha = -1;
                int red = -1;
                int green = -1;
                int blue = -1;

                if (!(row[pre + "_A"] is System.DBNull))
                {
                    // TryParse writes 0 on failure, so the value is reset to -1 to keep "not read"
                    // distinct from a real 0.
                    if (!Int32.TryParse(row[pre + "_A"] as string, out alpha)) alpha = -1;
                }
                if (!(row[pre + "_R"] is System.DBNull))
                {
                    if (!Int32.TryParse(row[pre + "_R"] as string, out red)) red = -1;
                }
                if (!(row[pre + "_G"] is System.DBNull))
                {
                    if (!Int32.TryParse(row[pre + "_G"] as string, out green)) green = -1;
                }
                if (!(row[pre + "_B"] is System.DBNull))
                {
                    if (!Int32.TryParse(row[pre + "_B"] as string, out blue)) blue = -1;
                }

                // All four components must be read; e.g. A=255, R=0, G=0, B=255 gives opaque blue,
                // while a DBNull B leaves the default.
                if (alpha != -1 && blue != -1 && red != -1 && green != -1)
                {
                    return Color.FromArgb(alpha, red, green, blue);
                }
            }
            catch (Exception)
            { }

            // Also reached when an exception is caught. Examples are a row without one of the
            // columns, which the DataRow indexer rejects, or a component outside 0–255 that
            // Color.FromArgb refuses.
            return _default;
        }

        /// <summary>
        /// First is the regular style and Second the selected one; PointStyle relies on this order.
        /// </summary>
        private Pair<VectorStyle, VectorStyle> CreateStyles(FeatureDataRow row)
        {
            VectorStyle regular = CreateStyle(GetColor("COLOR", row));
            VectorStyle selected = CreateStyle(GetColor("SELECTED_COLOR", row));

            return new Pair<VectorStyle, VectorStyle>(regular, selected);
        }

        private VectorStyle CreateStyle(Color cl)
        {
            VectorStyle s = new VectorStyle();
            s.Fill = new SolidBrush(cl);
            s.Line = new Pen(cl);
            s.Outline = Pens.Black;
            s.EnableOutline = true;

            // The point symbol is a 5×5 bitmap filled with the colour.
            var img = new Bitmap(5, 5);
            using (var gfx = Graphics.FromImage(img))
            {
                gfx.Clear(cl);
            }
            s.Symbol = img;
            // Enabled copies Visible when the style is built, and cached styles keep that value.
            s.Enabled = Visible;

            return s;
        }

        public VectorStyle PointStyle(FeatureDataRow row)
        {
            Pair<VectorStyle, VectorStyle> styles;
            // Cached per GUID, so colour columns are read only once for each feature. A row
            // whose GUID is not a string gives a null key; its styles are built without caching.
            string key = row["GUID"] as string;
            if (key == null)
            {
                styles = CreateStyles(row);
            }
            else if (!_mapping.TryGetValue(key, out styles))
            {
                styles = CreateStyles(row);
                _mapping.Add(key, styles);
            }

            bool selected = false;
            // SELECTED is read on every call rather than cached, so a row can switch between its
            // two styles. Only text exactly "True" (how a boolean true prints) counts, so "true"
            // or "1" do not.
            if (!(row["SELECTED"] is System.DBNull))
            {
                selected = (row["SELECTED"].ToString().Equals("True"));
            }
            // A selected row returns Second, which was built from SELECTED_COLOR, and an
            // unselected row returns First, built from COLOR.
            if (selected)
            {
                return styles.Second;
            }
            else
            {
                return styles.First;
            }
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
