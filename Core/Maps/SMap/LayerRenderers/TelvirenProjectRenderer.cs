/*
 * Draws project line features, colouring each one from the COLOR_A, COLOR_R, COLOR_G and COLOR_B
 * strings of its row and falling back to the Default colour. SetStyle installs a custom theme that
 * calls MyLineStyle for each row, and MyLineStyle caches one style per value of the Directory
 * column. All rows of one directory therefore share the colour of the first row styled.
 * CheckGeometryClicked does hit testing by querying the built vector layer for features that
 * intersect a box.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Core.Layers.Interfaces;
using Core.Utils.Gis;
using Core.Utils.Types;
using Core.Utils.TypesSharpMap;
using GeoAPI.Geometries;
using ObneNex.Interfaces;
using NetTopologySuite.Features;
using SharpMap.Data;
using SharpMap.Layers;
using SharpMap.Rendering.Thematics;
using SharpMap.Styles;
using SharpMap.UI;
using System.Drawing.Drawing2D;

namespace Core.Maps.SMap.LayerRenderers
{
    public class TelvirenProjectRenderer : AbstractVectorLayerRenderer, ICanProvideSharpLayer
    {
        private GeoFeatureClickedDelegate _geoFeatureClicked;
        /// <summary>
        /// Style cache keyed by Directory; both members of each pair are the same style, and only
        /// First is used.
        /// </summary>
        private Dictionary<string, Pair<VectorStyle, VectorStyle>> _mapping;
        /// <summary>
        /// Fallback colour used whenever a row's four channels do not all parse.
        /// </summary>
        private Color _default = Color.Red;

        #region Public properties

        public event GeoFeatureClickedDelegate GeoFeatureClicked
        {
            add { _geoFeatureClicked += value; }
            remove { _geoFeatureClicked -= value; }
        }

        public Color Default
        {
            get { return _default; }
            set { _default = value; }
        }
        #endregion
        #region Constructor

        public TelvirenProjectRenderer(Core.Layers.Interfaces.ILayer layers) : base(layers, "TelvirenProjectRenderer")
        {
            _mapping = new Dictionary<string, Pair<VectorStyle, VectorStyle>>();
        }
        #endregion

        #region Public methods

        /// <summary>
        /// Returns an empty list when the renderer is hidden, not interactive, or has no vector
        /// layer or data source yet. Otherwise the box becomes an envelope, intersecting rows are
        /// queried into a dataset and rows that map to no feature are dropped. Each remaining
        /// feature is paired with this renderer's Layer.
        /// </summary>
        public override List<ILayerFeature> CheckGeometryClicked(Envelope box)
        {
            var ret = new List<ILayerFeature>();
            if (!Visible)
            {
                return ret;
            }
            // Only process if visible, clickable and a vector layer exists
            if (Interactive && _vlayer != null && _vlayer.DataSource != null)
            {
                FeatureDataSet ds = new FeatureDataSet();
                TelvirenBoundingBox bb = new TelvirenBoundingBox(box);
                _vlayer.DataSource.ExecuteIntersectionQuery(bb.Envelope(), ds);

                List<Feature> geometryCollection = new List<Feature>();
                foreach (FeatureDataRow row in ds.Tables[0].Rows)
                {
                    Feature feature = GetFeature(row);
                    if (feature != null)
                    {
                        geometryCollection.Add(feature);
                    }
                }
                ret.AddRange(geometryCollection.Select(x => new LayerFeature(x, Layer)));
            }
            return ret;
        }

        private VectorStyle CreateStyle(Color cl)
        {
            VectorStyle style = new VectorStyle();
            style.Enabled = Visible;
            style.Line.Color = cl;
            // Lines are 2.75 pixels wide, and MinVisible 100 sets the smallest map zoom at which
            // the style is drawn. Enabled takes Visible at creation, so cached styles keep that
            // value.
            style.Line.Width = 2.75f;
            style.MinVisible = 100;
            return style;
        }
        #endregion

        #region Overrides

        public override void SetStyle(VectorLayer vlayer)
        {
            vlayer.Enabled = Visible;
            vlayer.SmoothingMode = SmoothingMode.AntiAlias;
            vlayer.Theme = new CustomTheme(MyLineStyle);
            if (vlayer.Style != null)
                vlayer.Style.Enabled = Visible;
        }

        public VectorStyle MyLineStyle(SharpMap.Data.FeatureDataRow row)
        {
            Pair<VectorStyle, VectorStyle> style;
            // Rows with a null or non-string Directory all share the empty-string key. E.g. two
            // rows with Directory "A" and different colours both get the style built from
            // whichever row was styled first.
            string key = row["Directory"] as string ?? string.Empty;
            if(!_mapping.TryGetValue(key, out style))
            {
                style = CreateStyles(row);
                _mapping.Add(key, style);
            }
            return style.First;
        }

        private Pair<VectorStyle, VectorStyle> CreateStyles(SharpMap.Data.FeatureDataRow row)
        {
            VectorStyle style = CreateStyle(GetColor("COLOR", row));
            return new Pair<VectorStyle, VectorStyle>(style, style);
        }

        /// <summary>
        /// Returns Default unless all four channels parse. A channel that is DBNull, non-string or
        /// unparsable stays -1, and an out-of-range value makes FromArgb throw, which the catch
        /// turns into Default.
        /// </summary>
        private Color GetColor(string pre, SharpMap.Data.FeatureDataRow row)
        {
            try
            {
                int a = -1;
                int r = -1;
                int g = -1;
                int b = -1;
                if (!((row[pre + "_A"] is DBNull)))
                {
                    // Reset to -1 because TryParse writes 0 on failure, which would otherwise pass
                    // the check below as a valid channel.
                    if (!int.TryParse(row[pre + "_A"] as string, out a)) a = -1;
                }
                if (!((row[pre + "_R"] is DBNull)))
                {
                    if (!int.TryParse(row[pre + "_R"] as string, out r)) r = -1;
                }
                if (!((row[pre + "_G"] is DBNull)))
                {
                    if (!int.TryParse(row[pre + "_G"] as string, out g)) g = -1;
                }
                if (!((row[pre + "_B"] is DBNull)))
                {
                    if (!int.TryParse(row[pre + "_B"] as string, out b)) b = -1;
                }
                // E.g. A "255", R "0", G "0" and B "255" give opaque blue, while A "300" passes
                // this check but makes FromArgb throw, so Default is returned.
                if (a != -1 && b != -1 && r != -1 && g != -1)
                {
                    return Color.FromArgb(a, r, g, b);
                }
            }
            catch (Exception)
            {
            }
            return _default;
        }
        #endregion
    }
}
