/*
 * Builds a SharpMap label layer from the wrapped layer's features, creating it anew on every
 * GetSharpMapLayer call with nothing cached between calls. The table's columns come from the first
 * feature's attributes plus the label column. Rows are then filled from every feature that has a
 * geometry, unless the zoom check suppresses them. Subclasses shape the result through three
 * hooks: SetStyle for appearance, IsLayerVisibleAtZoomLevel to suppress rows, and
 * AddCalculatedAttributesToRow to add derived values. Labels are never hit by a click, because the
 * hit test always returns an empty list.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Reflection;
using GeoAPI.Geometries;
using ObneNex.Interfaces;
using log4net;
using NetTopologySuite.Features;
using SharpMap.Data;
using SharpMap.Data.Providers;
using SharpMap.Layers;

namespace Core.Maps.SMap
{
    /// <summary>
    /// Базовый для отрисовки страз
    /// </summary>
    public abstract class AbstractLabelLayerRenderer : AbstractLayerRenderer
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public AbstractLabelLayerRenderer(Core.Layers.Interfaces.ILayer layer, string renderername) : base(layer, renderername)
        {
        }

        public void Dispose()
        {
        }

        public override SharpMap.Layers.ILayer GetSharpMapLayer(SharpMapControl control)
        {
            var layer = new LabelLayer(_renderername);
            // A hidden renderer still returns a layer, disabled and without a data source, so the
            // caller always receives a layer object.
            if (!Visible)
            {
                layer.Enabled = false;
                return layer;
            }

            // The current zoom is passed so an override can vary the style by scale; the base
            // style ignores it.
            SetStyle(layer, control.Zoom);
            var features = Layer.FeatureCollection.Features;
            var ft = BuildFeatureTableDefinition(features, layer.LabelColumn);
            // When the zoom check fails, the table keeps its columns but gets no rows, so nothing
            // is labelled at that zoom.
            if ((IsLayerVisibleAtZoomLevel(control.Zoom)))
            {
                FillFeatureTable(features, ft);
            }

            var dp = new GeometryFeatureProvider(ft);

            layer.DataSource = dp;
            layer.SRID = 4326;
            layer.CoordinateTransformation = control.MapTransformation();

            return layer;
        }

        protected virtual bool IsLayerVisibleAtZoomLevel(double zoom)
        {
            return true;
        }

        private void FillFeatureTable(List<Feature> features, FeatureDataTable featureTable)
        {
            foreach (var feature in features)
            {
                if (feature.Geometry == null)
                {
                    continue;
                }

                var row = featureTable.NewRow();
                row.Geometry = feature.Geometry;
                // A new GUID is made for each row on each build, and no map from it back to the
                // feature is kept here.
                var hash = Guid.NewGuid().ToString();
                row[HASHCODE_REFERENCE] = hash;
                if (feature.Attributes != null)
                {
                    var attributeNames = feature.Attributes.GetNames();
                    foreach (var attr in attributeNames)
                    {
                        // Columns come only from the first feature, so an attribute that appears
                        // only on later features is skipped rather than failing on a missing
                        // column.
                        if (row.Table.Columns.Contains(attr))
                        {
                            row[attr] = feature.Attributes[attr];
                        }
                    }
                }

                // Runs after the stored attributes are copied, so an override can overwrite them
                // or fill the label column.
                AddCalculatedAttributesToRow(feature, row);

                featureTable.AddRow(row);
            }
        }

        protected virtual void AddCalculatedAttributesToRow(Feature feature, FeatureDataRow row)
        {
        }
        
        private static FeatureDataTable BuildFeatureTableDefinition(List<Feature> features, string labelColumn)
        {
            var ft = new FeatureDataTable();

            // With no features the table gets no key or "selected" column, only the label column
            // if one is named. For example, two features where the first has {name}, with label
            // column "title", give columns hashcode-reference, selected, name, title.
            if (features.Count > 0)
            {
                ft.Columns.Add(HASHCODE_REFERENCE);
				ft.Columns.Add("selected");
                if (features[0].Attributes != null)
                {
                    foreach (string attributeName in features[0].Attributes.GetNames())
                    {
                        if (!ft.Columns.Contains(attributeName))
                        {
                            ft.Columns.Add(attributeName);
                        }
                    }
                }
            }

            if (!string.IsNullOrEmpty(labelColumn))
            {
                if (!ft.Columns.Contains(labelColumn))
                {
                    ft.Columns.Add(labelColumn);
                }
            }

            return ft;
        }

        public virtual void SetStyle(LabelLayer llayer, double zoom)
        {
            llayer.SmoothingMode = SmoothingMode.AntiAlias;
            llayer.Style.ForeColor = Color.Black;
            llayer.Style.Font = new Font("Arial CE", 12);
            llayer.Style.Offset = new PointF(20f, 20f);
        }

        public override List<ILayerFeature> CheckGeometryClicked(Envelope box)
        {
            return new List<ILayerFeature>();
        }

        /// <summary>
        /// Overrides the base getter to always return null, so a size set through ClickBox(Size)
        /// has no effect for label layers.
        /// </summary>
        public override Size? ClickBox()
        {
            return null;
        }
    }
}
