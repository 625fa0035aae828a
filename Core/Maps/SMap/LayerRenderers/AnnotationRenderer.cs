/*
 * Draws an annotation layer whose features are styled one row at a time. Icons come from an Icons
 * folder beside the assembly, and selected features get a red highlight. The constructor wires two
 * events: a click hands the clicked features to the selection manager, and the manager's change
 * event rebuilds the list of selected titles. PointStyle, called through the theme that SetStyle
 * installs, reads that list under a lock and returns either the highlight style or the normal icon
 * style. Dispose detaches both handlers.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Core.Layers.Interfaces;
using Core.Layers.Utils;
using Core.Utils.Gis;
using Core.Utils.TypesSharpMap;
using ObneNex.Interfaces;
using NetTopologySuite.Features;
using GeoAPI.Geometries;
using NetTopologySuite.Geometries;
using SharpMap.Data;
using SharpMap.Layers;
using ILayer = Core.Layers.Interfaces.ILayer;
using SharpMap.Rendering.Thematics;
using SharpMap.Styles;
using SharpMap.Utilities.Wfs;

namespace Core.Maps.SMap.LayerRenderers
{
    public class AnnotationRenderer : AbstractVectorLayerRenderer
    {


        private DateTime _lastEvent;
        /// <summary>
        /// Shared by every instance and guarded by locking on the dictionary itself; it holds only
        /// icons that loaded successfully.
        /// </summary>
        protected static readonly Dictionary<string, Bitmap> IconsMap = new Dictionary<string, Bitmap>();
        /// <summary>
        /// A feature is highlighted when its title is in this list. The event handler and
        /// PointStyle both lock it, so a rebuild and a lookup never interleave.
        /// </summary>
        protected readonly List<string> _currentSelectedFeatureTitles = new List<string>();
        private readonly IFeatureSelectionManager _selectionManager;

        /// <summary>
        /// Subscribing here lets the selection manager hold this renderer until Dispose removes the
        /// handler.
        /// </summary>
        public AnnotationRenderer(ILayer layer, IFeatureSelectionManager selectionManager)
            : base(layer, "annotation-" + layer.Name)
        {
            _selectionManager = selectionManager;
            this.FeatureClicked += AnnotationRenderer_FeatureClicked;
            this._selectionManager.SelectedFeaturesChanged += this.selectionManager_SelectedFeaturesChanged;
            _lastEvent = DateTime.Now;
        }
        ~AnnotationRenderer()
        {
            Console.WriteLine("Finalized AnnotationRenderer");
        }
        public override void Dispose()
        {
            Console.WriteLine("Disposed AnnotationRenderer");
            this.FeatureClicked -= AnnotationRenderer_FeatureClicked;
            this._selectionManager.SelectedFeaturesChanged -= this.selectionManager_SelectedFeaturesChanged;
        }

        private void selectionManager_SelectedFeaturesChanged(object sender, SelectedFeaturesChangedEventArgs e)
        {
            lock (_currentSelectedFeatureTitles)
            {
                // Clearing and refilling under one lock means PointStyle sees either the old
                // titles or the complete new set; null titles are dropped.
                _currentSelectedFeatureTitles.Clear();
                _currentSelectedFeatureTitles.AddRange(FeatureUtilities.GetAttributeValues<string>(e.FeaturesForLayer(this.Layer), "title").Where(x => x != null));
            }
        }


        void AnnotationRenderer_FeatureClicked(ILayerRenderer layerrenderer, List<Feature> features, MouseEventArgs args)
        {
            this._selectionManager.SetSelection(this.Layer, features);
        }

        /// <summary>
        /// Theme callback for one row. Option values are unboxed directly, so "layer-icon-scale"
        /// and "transparency-percentage" must hold doubles. Colors fall back to black when the
        /// option is missing or is not a Color.
        /// </summary>
        public VectorStyle PointStyle(FeatureDataRow row)
        {
            var iconReference = (string)row["icon"];
            double scale = 1;
            if (Options.ContainsKey("layer-icon-scale"))
                scale = (double)Options["layer-icon-scale"];

            var title = row["title"] as string;

            var highlighted = false;
            if (!string.IsNullOrEmpty(title))
                lock (_currentSelectedFeatureTitles)
                    highlighted = this._currentSelectedFeatureTitles.Contains(title);

            Color outlineColor;
            object outlineColorObject;
            if (Options.TryGetValue("layer-color", out outlineColorObject)
                && (outlineColorObject is Color))
            {
                outlineColor = (Color)outlineColorObject;
            }
            else
            {
                outlineColor = Color.Black;
            }
            Color fillColor;
            object transparencyPercentageObj = null;
            // Alpha starts at 255 and is scaled by the option as a fraction: 0.5 gives 127.5,
            // which is truncated to 127. Color.FromArgb accepts only 0 to 255, so the fraction
            // must lie between 0 and 1. The default black fill skips this and stays opaque.
            double transparency = 0xff;
            if (Options.TryGetValue("transparency-percentage", out transparencyPercentageObj))
            {
                transparency *= (double)transparencyPercentageObj;
            }
            object fillColorObject;
            if (Options.TryGetValue("fill-color", out fillColorObject)
                && (fillColorObject is Color))
            {
                fillColor = Color.FromArgb((int)transparency, (Color)fillColorObject);
            }
            else
            {
                fillColor = Color.Black;
            }



            if (highlighted)
            {
                //highlighted point
                return CreateSelectedPointStyle(row, iconReference, scale, outlineColor, fillColor);
            }
            else
            {

                VectorStyle style = new VectorStyle();

                // Null when the icon file is missing or unreadable; the style then has no symbol.
                var bmp = LoadIcon(iconReference);

                style.Symbol = bmp;
                // Shifts the symbol by half its height using integer division, so a 33-pixel icon
                // moves 16 pixels.
                if (bmp != null)
                    style.SymbolOffset = new PointF(style.SymbolOffset.X, style.SymbolOffset.Y - style.Symbol.Height / 2);
                style.SymbolScale = (float)scale;
                
                // Set up the pens, brushes and icon
                switch (row.Geometry.OgcGeometryType)
                {
                    // Polygons put the layer color on the outline pen and black on the line pen;
                    // every other geometry swaps them.
                    case OgcGeometryType.Polygon:
                        style.Fill = new SolidBrush(fillColor);

                        style.Outline = new Pen(outlineColor);
                        style.Line = Pens.Black;
                        break;
                    default:

                        style.Fill = new SolidBrush(fillColor);

                        style.Line = new Pen(outlineColor);
                        style.Outline = Pens.Black;
                        break;
                }
                style.EnableOutline = true;
                
                
                return style;
            }
        }

        /// <summary>
        /// Uses red 3-pixel pens for both outline and line on polygons, but only for the line on
        /// other geometries, whose outline keeps the layer color. The fill is the computed fill
        /// color, and no symbol is assigned.
        /// </summary>
        private static VectorStyle CreateSelectedPointStyle(FeatureDataRow row, string iconReference, double scale, Color outlineColor, Color fillColor)
        {
            VectorStyle style = new VectorStyle();

            Pen outlinePen = new Pen(outlineColor);
            Pen linePen;
            Brush fillBrush = new SolidBrush(fillColor);


            switch (row.Geometry.OgcGeometryType)
            {
                case OgcGeometryType.Polygon:
                    outlinePen = new Pen(Brushes.Red, 3);
                    linePen = new Pen(Brushes.Red, 3);
                    break;
                default:
                    linePen = new Pen(Brushes.Red, 3);
                    break;
            }
            style.Outline = outlinePen;
            style.Line = linePen;
            style.Fill = fillBrush;
            style.EnableOutline = true;

            return style;
        }

        /// <summary>
        /// Looks up the reference in the cache, or else loads Icons/&lt;reference&gt;.png from the
        /// executing assembly's folder. Only successful loads are cached, so a missing or bad file
        /// is looked up again on every call and returns null. Holding the lock across the load
        /// keeps two threads from adding the same key.
        /// </summary>
        private static Bitmap LoadIcon(string iconReference)
        {
            lock (IconsMap)
            {
                Bitmap bmp = null;
                if (IconsMap.TryGetValue(iconReference, out bmp))
                {
                    return bmp;
                }

                var info = new FileInfo(Assembly.GetExecutingAssembly().Location);
                var dir = Path.Combine(info.DirectoryName, "Icons", iconReference + ".png");
                if (File.Exists(dir))
                {
                    try
                    {
                        bmp = new Bitmap(dir);
                        IconsMap.Add(iconReference, bmp);
                    }
                    catch (Exception)
                    {
                        //just return null
                    }
                }
                return bmp;
            }
        }

        /// <summary>
        /// A per-row theme makes PointStyle run for each feature at draw time, so it picks up the
        /// current options and selection.
        /// </summary>
        public override void SetStyle(VectorLayer vlayer)
        {
            vlayer.Enabled = Visible;
            vlayer.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            vlayer.Theme = new CustomTheme(PointStyle);
            if (vlayer.Style != null)
                vlayer.Style.Enabled = Visible;
        }
        public override void SetOption(string option, object value)
        {
            // The base method handles every option; the switch does nothing for any key.
            base.SetOption(option, value);
            //for now we can use the default method for all options
            //pay attention if in the future you need to use a custom style method for some options
            switch (option)
            {
                case "layer-color":
                case "line-color":
                case "fill-color":
                    //no action
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Returns every feature in the box, not only the nearest one. It returns an empty list
        /// when the renderer is not interactive or has no layer or data source. Rows that
        /// GetFeature turns into null are skipped.
        /// </summary>
        public override List<ILayerFeature> CheckGeometryClicked(Envelope box)
        {
            List<ILayerFeature> layerFeatures = new List<ILayerFeature>();
            if (Interactive && _vlayer != null && _vlayer.DataSource != null)
            {
                FeatureDataSet ds = new FeatureDataSet();
                var hbox = new TelvirenBoundingBox(box);
                this._vlayer.DataSource.ExecuteIntersectionQuery(hbox.Envelope(), ds);
                List<Feature> features = new List<Feature>();
                foreach (FeatureDataRow row in ds.Tables[0].Rows)
                {
                    Feature feat = this.GetFeature(row);
                    if (feat != null)
                    {
                        features.Add(feat);
                    }
                }
                layerFeatures.AddRange(features.Select(x => new LayerFeature(x, Layer)));
            }


            return layerFeatures;
        }

        /// <summary>
        /// Compares squared centroid distances, which give the same order as real distances. For
        /// centroids (1,1) and (3,0) and the point (0,0), the values are 2 and 9, so the first
        /// wins. An empty list gives null, and a single feature is returned without measuring.
        /// </summary>
        private Feature FindClosest(List<Feature> features, WfsFeatureTypeInfo.BoundingBox box, NetTopologySuite.Geometries.Point point)
        {
            Feature current = null;
            double currentDistance = 0;
            if (features.Count == 0)
            {
                return null;
            }
            if (features.Count == 1)
            {
                return features[0];
            }
            foreach (var f in features)
            {
                var point1 = f.Geometry.Centroid;
                double distance = (point1.X - point.X) * (point1.X - point.X) + (point1.Y - point.Y) * (point1.Y - point.Y);
                // The current == null test makes the first feature the starting candidate even
                // though currentDistance starts at 0; ties keep the earlier feature.
                if (distance < currentDistance || current == null)
                {
                    current = f;
                    currentDistance = distance;
                }
            }
            return current;
        }
    }
}
