/*
 * Finds the map features under a screen point by querying each feature-capable renderer that the
 * renderer manager holds. Every hit is wrapped in a LayerFeature together with the layer of the
 * renderer that found it. The Map property is only stored here; neither query reads it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Core.Utils.Gis;
using ObneNex.Properties;
using ObneNex.Interfaces;
using Core.Layers.Interfaces;
using Core.Views.Interfaces;

namespace ObneNex.Providers
{
    internal class ScreenToFeaturesProvider : IScreenToFeaturesProvider
    {
        #region Properties

        IMap _map;
        public IMap Map
        {
            get { return _map; }
            set { _map = value; }
        }

        readonly ILayerRendererManager _rendererManager;
        #endregion

        public ScreenToFeaturesProvider(ILayerRendererManager rendererManager)
        {
            _rendererManager = rendererManager;
        }


        /// <summary>
        /// Renderers that do not implement IGLFeatureLayerRenderer are skipped. Hits keep the
        /// manager's renderer order, and no hits give an empty list.
        /// </summary>
        public IEnumerable<ILayerFeature> GetFeaturesUnderSpherePoint(Point point)
        {
            var result = new List<ILayerFeature>();

            foreach (var renderer in _rendererManager.Renderers.OfType<IGLFeatureLayerRenderer>())
                result.AddRange(renderer.GetFeaturesUnderPoint(point).Select(x => (ILayerFeature)new LayerFeature(x, renderer.Layer)));

            return result;
        }

        public IEnumerable<ILayerFeature> GetFeaturesUnderSpherePoint(Point point, List<ILayer> layers)
        {
            var result = new List<ILayerFeature>();

            // Only renderers whose layer is in layers contribute. layers must not be null, and an
            // empty list yields no features.
            foreach (var renderer in _rendererManager.Renderers.OfType<IGLFeatureLayerRenderer>())
                if (layers.Contains(renderer.Layer))
                    result.AddRange(renderer.GetFeaturesUnderPoint(point).Select(x => (ILayerFeature)new LayerFeature(x, renderer.Layer)));

            return result;
        }
    }
}
