/*
 * Wraps a GDAL raster layer so it can act as a layer renderer. The object is itself the SharpMap
 * layer it hands out, and Visible maps straight onto the layer's Enabled flag. The static
 * Renderers method builds one such renderer per feature of an application layer, reading each
 * raster's path and no-data colour from the feature's attributes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using Core.Layers.Interfaces;
using ObneNex.Interfaces;
using Core.Utils.TypesSharpMap;
using NetTopologySuite.Features;
using SharpMap;
using SharpMap.Layers;
using SharpMap.Utilities;
using TelvirenBoundingBox = Core.Utils.TypesSharpMap.TelvirenBoundingBox;
using SharpMap.UI;

namespace Core.Maps.SMap.LayerRenderers
{
    public class RasterRenderer : GdalRasterLayer, ILayerRenderer, ICanProvideSharpLayer
    {
        #region Construct and destruct

        public RasterRenderer(String name, string uri)
            : base(name, uri)
        {
            // Options starts empty, and the option methods below change nothing.
            Options = new Dictionary<string, object>();
        }

        #endregion

        #region ILayerRenderer

        public Core.Layers.Interfaces.ILayer Layer { get; set; }

        public bool Visible
        {
            get { return Enabled; }
            set { Enabled = value; }
        }

        public bool Interactive { get; set; }

        public Dictionary<string, object> Options { get; set; }

        public void UpdateRenderParameters()
        {
        }

        public void SetOption(string option, object value)
        {
        }

        public void ClearOption(string option)
        {
        }

        /// <summary>
        /// Creates one renderer per feature from its "GeoTiff" path and "NoData" colour. A feature
        /// whose renderer fails is skipped silently; the other features still get theirs.
        /// </summary>
        public static List<RasterRenderer> Renderers(Core.Layers.Interfaces.ILayer layer)
        {
            List<RasterRenderer> renderers = new List<RasterRenderer>();
            // Create renderers for each feature 
            foreach (IFeature feature in layer.FeatureCollection.Features)
            {
                try
                {
                    // The GeoTiff path is both the layer name and the raster source. A feature
                    // without a Color under "NoData" throws on the cast and is skipped.
                    string uri = (String)feature.Attributes["GeoTiff"];
                    var color = (Color)feature.Attributes["NoData"];
                    var renderer = new RasterRenderer(uri, uri);
                    renderer.NoDataInitColor = color;
                    renderer.Layer = layer;
                    renderers.Add(renderer);
                }
                catch (Exception)
                {
                }
            }
            return renderers;
        }

        #endregion

        #region Events

        public event UpdateLayerDelegate UpdateLayer;

        public event RebuildLayerDelegate RebuildLayer;
        #endregion

        #region ICanProvideSharpMapLayer Members

        public SharpMap.Layers.ILayer GetSharpMapLayer(SharpMapControl control)
        {
            // Returns this instance, so the SharpMap layer and the renderer are one object.
            return this;
        }

        #endregion

    }
}
