/*
 * Turns the wrapped layer's features into a cached SharpMap vector layer and maps rendered rows
 * back to the source features for hit tests. GetSharpMapLayer rebuilds only when _rebuildLayer is
 * set. A layer change, any edit event from an IEditLayer, any assignment to Visible and
 * RequestRebuildLayer all set it. Each rebuild makes a table whose columns are the union of all
 * features' attributes, gives every row a fresh GUID key and records key-to-feature pairs in
 * _layermapping. CheckGeometryClicked, GetFeature and GetFeatureRow rely on that mapping, so they
 * depend on GetSharpMapLayer having built a layer first.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using Core.Layers.Interfaces;
using Core.Utils.Gis;
using GeoAPI.Geometries;
using ObneNex.Interfaces;
using NetTopologySuite.Features;
using SharpMap.Data;
using SharpMap.Data.Providers;
using SharpMap.Layers;
using SharpMap.Styles;
using SharpMap.Utilities.Wfs;

namespace Core.Maps.SMap
{
    /// <summary>
    /// Рендер векторного слоя
    /// </summary>
    public abstract class AbstractVectorLayerRenderer : AbstractLayerRenderer
    {
        /// <summary>
        /// Starts true so the first GetSharpMapLayer call always builds the layer.
        /// </summary>
        protected bool _rebuildLayer = true;
        private bool _visible = true;

        public Dictionary<string, Feature> LayerMapping
        {
            get { return _layermapping; }
        }

        public VectorLayer VectorLayer
        {
            get { return _vlayer; }
        }

        /// <summary>
        /// Any assignment, even of the current value, marks the cached layer for rebuild.
        /// </summary>
        public override bool Visible
        {
            get { return _visible; }
            set
            {
                _rebuildLayer = true;
                _visible = value;
            }
        }

        /// <summary>
        /// Maps each row key to its source feature. It is replaced wholesale on each rebuild, so
        /// keys from an earlier build stop resolving.
        /// </summary>
        protected Dictionary<string, Feature> _layermapping;
        protected VectorLayer _vlayer;

        /// <summary>
        /// Only edit-capable layers get these subscriptions: commit and rollback, and new, edit,
        /// save and cancel of a single feature, all lead to RequestRebuildLayer.
        /// </summary>
        public AbstractVectorLayerRenderer(Core.Layers.Interfaces.ILayer layer, string renderername) : base(layer, renderername)
        {
            if (layer is IEditLayer)
            {
                #region feature Edit Events

                var editlayer = (IEditLayer) layer;
                editlayer.EditLayerCommitEvent += IEditlayerEvent;
                editlayer.EditLayerRollbackEvent += IEditlayerEvent;
                editlayer.FeatureCancelEvent += IEditlayer_FeatureEvent;
                editlayer.FeatureEditEvent += IEditlayer_FeatureEvent;
                editlayer.FeatureNewEvent += IEditlayer_FeatureEvent;
                editlayer.FeatureSaveEvent += IEditlayer_FeatureEvent;

                #endregion
            }
        }

        /// <summary>
        /// Besides flagging a rebuild, this restyles the currently cached layer at once, so
        /// SetStyle changes reach it before any rebuild.
        /// </summary>
        public void RequestRebuildLayer()
        {
            _rebuildLayer = true;
            if (_vlayer != null)
            {
                SetStyle(_vlayer);
            }
        }

        #region Ilayer Event Functions

        public override void layer_LayerChanged(Core.Layers.Interfaces.ILayer layer)
        {
            // The cached layer holds the old features, so the map's rebuild must build it anew.
            _rebuildLayer = true;
            base.layer_LayerChanged(layer);
        }

        private void IEditlayer_FeatureEvent(IEditLayer layer, IEditFeature feature)
        {
            RequestRebuildLayer();
        }

        private void IEditlayerEvent(IEditLayer layer)
        {
            RequestRebuildLayer();
        }

        #endregion

        public override SharpMap.Layers.ILayer GetSharpMapLayer(SharpMapControl control)
        {
            // The cached layer is reused until an edit, a layer change, a visibility change or
            // RequestRebuildLayer sets the flag again.
            if (!_rebuildLayer)
            {
                return _vlayer;
            }
            // The flag is cleared before building, so if the build throws, the next call does not
            // retry. It returns the layer as far as it got until something sets the flag again.
            _rebuildLayer = false;
            _vlayer = new VectorLayer(_renderername);
            // Copies the feature list so the build iterates over a snapshot.
            var features = new List<Feature>(Layer.FeatureCollection.Features);
            var ft = new FeatureDataTable();
            _layermapping = new Dictionary<string, Feature>();

            #region покажем временный БАГ
            
            try
            {

            #endregion

            // Columns are the union over all features. For example, features with {name} and
            // {name, type} give hashcode-reference, selected, name, type. With no features the
            // table gets no columns at all.
            if (features.Count > 0)
            {
                //Две обязательыне колонки SharpMap
                ft.Columns.Add("hashcode-reference");
				ft.Columns.Add("selected");
                for (int i = 0; i < features.Count; i++)
                {
                    if (features[i].Attributes != null)
                    {
                        foreach (string attributeName in features[i].Attributes.GetNames())
                        {
                            if (!ft.Columns.Contains(attributeName))
                            {
                                ft.Columns.Add(attributeName);
                            }
                        }
                    }
                }
            }

            foreach (Feature feature in features)
            {
                if (feature.Geometry == null)
                {
                    continue;
                }
                FeatureDataRow row = ft.NewRow();
                row.Geometry = feature.Geometry;
                // A fresh GUID on each rebuild, so row keys are not stable across rebuilds; only
                // the current _layermapping resolves them.
                string hash = Guid.NewGuid().ToString();
                row["hashcode-reference"] = hash;
                if (feature.Attributes != null)
                {
                    var attributeNames = feature.Attributes.GetNames();
                    foreach (var attr in attributeNames)
                    {
                        // No column check is needed, since the union built above contains every
                        // attribute name.
                        row[attr] = feature.Attributes[attr];
                    }
                }
                ft.AddRow(row);
                // Features without a geometry get neither a row nor a mapping entry.
                _layermapping.Add(hash, feature);
            }
            SetStyle(_vlayer);

            var dp = new GeometryFeatureProvider(ft);

            _vlayer.DataSource = dp;
            _vlayer.SRID = 4326;
            _vlayer.CoordinateTransformation = control.MapTransformation();

            #region временный БАГ

            }
            catch (Exception ex)
            {
                // The exception is written to the console, and the layer is returned anyway.
                Console.WriteLine("Exception at the AbstractVectorLayerRenderer {0}", ex);
            }

            #endregion
            return _vlayer;
        }

        /// <summary>
        /// Returns null when the row's key is not in the current mapping, for example a row from an
        /// earlier build.
        /// </summary>
        protected Feature GetFeature(FeatureDataRow row)
        {
            string hash = (string) row["hashcode-reference"];
            Feature find;
            _layermapping.TryGetValue(hash, out find);
            return find;
        }

        protected FeatureDataRow GetFeatureRow(Feature feature)
        {
            var fds = new FeatureDataSet();
            // An envelope spanning the whole double range returns every row. The loop then scans
            // them in order, matching the mapped feature against the argument, and null means the
            // feature is not in this build.
            _vlayer.ExecuteIntersectionQuery(new Envelope(Double.MinValue, Double.MaxValue, Double.MinValue, Double.MaxValue), fds);
            foreach (FeatureDataRow row in fds.Tables[0].Rows)
            {
                string hash = (string) row["hashcode-reference"];
                Feature find = null;
                if (_layermapping.TryGetValue(hash, out find) && find == feature)
                {
                    return row;
                }
            }
            return null;
        }


        public virtual void SetStyle(VectorLayer vlayer)
        {
            vlayer.SmoothingMode = SmoothingMode.AntiAlias;
            // A new VectorStyle replaces the previous one, so settings made on the old style
            // object do not carry over.
            vlayer.Style = new VectorStyle();
            vlayer.Style.Line.Color = System.Drawing.Color.Chocolate;
            vlayer.Style.Line.Width = 1.75f;
        }

        public override List<ILayerFeature> CheckGeometryClicked(Envelope box)
        {
            var features = new List<ILayerFeature>();

            // Returns an empty list when the renderer is not interactive or no layer has been
            // built yet.
            if (Interactive && _vlayer != null && _vlayer.DataSource != null)
            {
                var fds = new FeatureDataSet();
                // The envelope is converted through TelvirenBoundingBox before querying the data
                // source directly.
                var boundingBox = new Core.Utils.TypesSharpMap.TelvirenBoundingBox(box);
                _vlayer.DataSource.ExecuteIntersectionQuery(
                    boundingBox.Envelope(), fds);

                {
                    var selFeatureList = new List<Feature>();
                    foreach (FeatureDataRow row in fds.Tables[0].Rows)
                    {
                        var hash = row["hashcode-reference"].ToString();
                        // Rows whose key is not in the mapping are skipped rather than causing a
                        // failure.
                        if (_layermapping.ContainsKey(hash))
                        {
                            var feature = _layermapping[hash];
                            selFeatureList.Add(feature);
                        }
                    }
                    // Each hit is wrapped together with this renderer's own Layer.
                    features.AddRange(selFeatureList.Select(x=>new LayerFeature(x, Layer)));
                }
            }
            return features;
        }

        /// <summary>
        /// Compares squared centroid distances, which keep the same order as true distances without
        /// a square root. For example, centroids (1,1) and (3,0) against point (0,0) give 2 and 9,
        /// so the first wins; on a tie the earlier feature is kept. Empty input gives null, and a
        /// single feature is returned without reading its geometry.
        /// </summary>
        private Feature FindClosest(List<Feature> features, WfsFeatureTypeInfo.BoundingBox box,
                                    NetTopologySuite.Geometries.Point point)
        {
            Feature closestFeature = null;
            double closestDistance = 0;
            if (features.Count == 0)
            {
                return null;
            }
            if (features.Count == 1)
            {
                return features[0];
            }
            foreach (Feature feature in features)
            {
                IPoint centroid = feature.Geometry.Centroid;
                double distance = ((centroid.X - point.X) * (centroid.X - point.X)) +
                                  ((centroid.Y - point.Y) * (centroid.Y - point.Y));
                if (((distance < closestDistance) || (closestFeature == null)))
                {
                    closestFeature = feature;
                    closestDistance = distance;
                }
            }
            return closestFeature;
        }
    }
}
