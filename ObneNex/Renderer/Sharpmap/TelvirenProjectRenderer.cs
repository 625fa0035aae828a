/*
 * Draws project line features in a colour read from each row's COLOR_A, COLOR_R, COLOR_G and
 * COLOR_B columns. SetStyle installs MyLineStyle as a SharpMap theme. It builds a style once per
 * value of the row's Directory column and reuses it for every row sharing that value, so all lines
 * of one directory take the colour of the first row seen. Unreadable colours fall back to Default.
 */
using Core.Layers.Interfaces;
using Core.Maps.SMap;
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
    public class TelvirenProjectRenderer : AbstractVectorLayerRenderer
    {
        /// <summary>
        /// Keyed by Directory. Both halves of each pair hold the same style, and entries are never
        /// removed.
        /// </summary>
        private Dictionary<string, Pair<VectorStyle, VectorStyle>> _mapping;
        private Color _default;

        /// <summary>
        /// Affects only styles built after it is set.
        /// </summary>
        public Color Default
        {
            get { return _default; }
            set { _default = value; }
        }

        public TelvirenProjectRenderer(Core.Layers.Interfaces.ILayer layers)
            : base(layers, "TelvirenProjectRenderer")
        {
            _mapping = new Dictionary<string, Pair<VectorStyle, VectorStyle>>();
            _default = Color.Red;
        }

        /// <summary>
        /// The line is 2.75 wide, and MinVisible 100 sets the lower bound of the zoom range in
        /// which the SharpMap style is shown. Enabled copies Visible at build time.
        /// </summary>
        private VectorStyle CreateStyle(Color cl)
        {
            VectorStyle s = new VectorStyle();
            s.Enabled = Visible;
            s.Line.Color = cl;
            s.Line.Width = 2.75f;
            s.MinVisible = 100;
            return s;
        }

        public override void SetStyle(VectorLayer vlayer)
        {
            vlayer.Enabled = Visible;
            vlayer.SmoothingMode = SmoothingMode.AntiAlias;
            vlayer.Theme = new CustomTheme(MyLineStyle);
            if (vlayer.Style != null)
            {
                vlayer.Style.Enabled = Visible;
            }
        }

        public VectorStyle MyLineStyle(FeatureDataRow row)
        {
            Pair<VectorStyle, VectorStyle> styles;
            // A row whose Directory is not a string gives a null key; its style is built
            // without caching.
            string key = row["Directory"] as string;
            if (key == null)
            {
                return CreateStyles(row).First;
            }
            if (!_mapping.TryGetValue(key, out styles))
            {
                styles = CreateStyles(row);
                _mapping.Add(key, styles);
            }

            return styles.First;
        }

        private Pair<VectorStyle, VectorStyle> CreateStyles(FeatureDataRow row)
        {
            VectorStyle regular = CreateStyle(GetColor("COLOR", row));

            // Regular and selected are the same instance, so MyLineStyle returning only First
            // loses nothing.
            return new Pair<VectorStyle, VectorStyle>(regular, regular);
        }

        /// <summary>
        /// Reads &lt;pre&gt;_A/_R/_G/_B as strings. The default colour is returned unless all four
        /// parse; for example, COLOR_R = "abc" leaves red at -1.
        /// </summary>
        private Color GetColor(string pre, FeatureDataRow row)
        {
            try
            {
                int alpha = -1;
                int red = -1;
                int green = -1;
                int blue = -1;

                if (!(row[pre + "_A"] is System.DBNull))
                {
                    // TryParse writes 0 on failure, so -1 is restored to keep "unparsed" apart
                    // from a real 0.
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

                if (alpha != -1 && blue != -1 && red != -1 && green != -1)
                {
                    return Color.FromArgb(alpha, red, green, blue);
                }
            }
            catch (Exception)
            { }

            // Also reached when an exception is caught. Examples are a row lacking one of the
            // columns, which the DataRow indexer rejects, or a component outside 0–255 that
            // Color.FromArgb refuses.
            return _default;
        }
    }
}
