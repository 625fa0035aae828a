/*
 * Builds the renderers for a map layer based on the layer type that Resolver reports, and passes
 * the renderers' events on through this provider's own events. Create constructs one or two
 * renderers per type and hooks their cursor, project, update and rebuild events to private
 * handlers, which re-raise them here. A cursor position entered through NewLonLat reaches every
 * cursor renderer subscribed to MapCursorPositionChanged. Destroy disposes annotation renderers
 * only, and Get and TryGet go through Manager or return an empty collection when no Manager is
 * set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Core.Layers.Interfaces;
using Core.Layers.Utils;
using Core.Maps.SMap.LayerRenderers;
using Core.Utils.Types;
using GeoAPI.Geometries;
using ObneNex.Interfaces;
using NetTopologySuite.Features;
using SharpMap.Layers;
using ILayer = Core.Layers.Interfaces.ILayer;
using SharpMap.Rendering;
using SharpMap.Rendering.Thematics;
using SharpMap.Styles;

namespace Core.Maps.SMap
{
    public class SharpMapRendererProvider : ILayerRendererProvider
    {
        /// <summary>
        /// Decides which renderers a layer gets; while it is null, Create returns an empty list,
        /// and Destroy calls it without a null check, so it must be set before Destroy.
        /// </summary>
        public ILayerResolver Resolver { get; set; }
        /// <summary>
        /// Get and TryGet pass this provider to the manager, which presumably selects the
        /// collection that belongs to it.
        /// </summary>
        public ILayerRendererManager Manager { get; set; }

        public event FeatureDoubleClickedDelegate RendererFeatureDoubleClicked;
        public event FeatureClickedDelegate RendererAnnotationClicked;
        public event GeoFeatureClickedDelegate RendererTelvirenProjectClicked;
        public event FeatureClickedDelegate NMEAPointClicked;
        public event FeatureClickedDelegate RendererTravelpathClicked;

        public event LayersGPSInfoDelegate GPSInfoEvent;
        
        public event FeatureNew NewFeature;
        public event FeatureSave SaveFeature;
        public event FeatureCancel CancelFeature;

        public event UpdateLayerDelegate UpdateLayer;
        public event RebuildLayerDelegate RebuildLayer;
        public event CollectionChanged CollectionChanged;
        public event MeasurementCompleteDelegate MeasurementCompleted;

        public event LayerChangedDelegate CursorLayerChanged;
        public event CursorPositionChangedDelegate CursorPositionChanged;
        public event MapCursorPositionChangedDelegate MapCursorPositionChanged;

        /// <summary>
        /// Takes latitude first, the reverse of NewLonLat's parameter order.
        /// </summary>
        public delegate void MapCursorPositionChangedDelegate(double lat, double lon);

        private readonly ICanRenderLayers _renderer = null;
        public FieldOfViewLayerRenderer FovRenderer;
        private readonly IFeatureSelectionManager _selectionManager;
        private readonly IPositionProvider _positionProvider;

        /// <summary>
        /// The selection manager is handed to annotation and provider-layer renderers, and the
        /// position provider to cursor renderers.
        /// </summary>
        public SharpMapRendererProvider(ICanRenderLayers renderer, IFeatureSelectionManager selectionManager, IPositionProvider positionProvider)
        {
            _positionProvider = positionProvider;
            _renderer = renderer;
            _selectionManager = selectionManager;
        }

        private void OnRendererAnnotationClicked(ILayerRenderer layerrenderer, List<Feature> features, MouseEventArgs args)
        {
        }

        private void OnRendererTravelpathClicked(ILayerRenderer layerrenderer, List<Feature> features, MouseEventArgs args)
        {
        }

        private void OnRendererFeatureDoubleClicked(ILayerRenderer layerrenderer, List<Feature> features, MouseEventArgs args)
        {
        }

        private void OnRendererTelvirenProjectClicked(ILayerRenderer layerrenderer, List<Feature> features, GeoMouseEventArgs args)
        {
        }

        /// <summary>
        /// The null check lets a click arrive with no subscribers without throwing.
        /// </summary>
        private void OnNMEAPointClicked(ILayerRenderer layerrenderer, List<Feature> features, MouseEventArgs args)
        {
            if (NMEAPointClicked != null)
            {
                NMEAPointClicked.Invoke(layerrenderer, features, args);
            }
        }

        private void OnGPSInfo(SerializebleGPSInfo gps)
        {
            if (GPSInfoEvent != null)
            {
                GPSInfoEvent.Invoke(gps);
            }
        }

        /// <summary>
        /// Subscribed in Create for every renderer that implements ICanProvideSharpLayer, so any
        /// such renderer's update reaches this provider's subscribers.
        /// </summary>
        private void OnUpdateLayer(ICanProvideSharpLayer layer)
        {
            if (UpdateLayer != null) UpdateLayer(layer);
        }

        private void OnRebuildLayer(ICanProvideSharpLayer layer)
        {
            if (RebuildLayer != null) RebuildLayer(layer);
        }

        public void OnCollectionChanged()
        {
            if (CollectionChanged != null) CollectionChanged();
        }

        public void OnMeasurementCompleted()
        {
            if (MeasurementCompleted != null) MeasurementCompleted();
        }



        /// <summary>
        /// Swaps the arguments into lat, lon order; for example, NewLonLat(10, 50) raises
        /// MapCursorPositionChanged(50, 10).
        /// </summary>
        public void NewLonLat(double lon, double lat)
        {
            if (MapCursorPositionChanged != null)
                MapCursorPositionChanged(lat, lon);
        }

        public void OnCursorPositionChanged(object sender, double lat, double lon)
        {
            if (CursorPositionChanged != null) CursorPositionChanged(sender, lat, lon);
        }

        /// <summary>
        /// Returns a new list on each call; a layer type the resolver does not match gives an empty
        /// list rather than null.
        /// </summary>
        public IEnumerable<ILayerRenderer> Create(ILayer layer)
        {
            var renderers = new List<ILayerRenderer>();
            if (Resolver == null) return renderers;
            LayerType type = Resolver.Resolve(layer);
            switch (type)
            {
                case LayerType.RASTERLAYER:
                {
                    // A raster layer can yield several renderers, and all of them are copied into
                    // the result.
                    var rasterRenderers = RasterRenderer.Renderers(layer);
                    foreach (var renderer in rasterRenderers)
                     {
                        renderers.Add(renderer);
                    }
                    break;
                }

                case LayerType.ANNOTATIONLAYER:
                    {
                        var renderer = new AnnotationRenderer(layer, _selectionManager);
                        renderers.Add(renderer);
                        break;
                    }

                case LayerType.CURSORLAYER:
                    {
                        var renderer = new CursorRenderer(layer, _positionProvider);
                        // Each cursor renderer created here adds another handler to this event, so
                        // every cursor renderer built so far receives each NewLonLat. Destroy does
                        // not detach them, because it only handles annotation layers.
                        MapCursorPositionChanged += renderer.CursorMoved;
                        renderer.CursorPositionChanged+=OnCursorPositionChanged;
                        renderer.Layer.LayerChangedEvent += OnCursorLayerChanged;
                        renderers.Add(renderer);
                        break;
                    }

                case LayerType.HORUSPROJECT:
                    {
                        var renderer = new TelvirenProjectRenderer(layer);
                        renderer.GeoFeatureClicked += OnRendererTelvirenProjectClicked;
                        renderers.Add(renderer);
                        break;
                    }
                case LayerType.MODEL3DLAYER:
                    {
                        renderers.Add(new Model3DRenderer(layer));
                        break;
                    }
                case LayerType.PROVIDERLAYER:
                    {
                        // The `as` cast gives null when the layer does not implement
                        // IProviderLayer, so a PROVIDERLAYER result from the resolver relies on
                        // the layer implementing that interface.
                        var renderer = new ProviderLayerRenderer(layer as IProviderLayer, _selectionManager);
                        renderers.Add(renderer);
                       
                        // The feature renderer is added before its label renderer, so the label
                        // renderer comes later in the returned order.
                        renderers.Add(new ProviderLayerLabelRenderer(layer as IProviderLayer));
                        break;
                    }
                case LayerType.SIMPLIFIEDTRAVELPATH:
                    {
                        renderers.Add(new TravelLineRenderer(layer));
                        break;
                    }
                case LayerType.TRAVELPATH:
                    {
                        var renderer = new TravelPointRenderer(layer);
                        renderers.Add(renderer);
                       
                        // Travel paths get a point renderer followed by a label renderer.
                        // Simplified travel paths get only a line renderer.
                        renderers.Add(new TravelLabelRenderer(layer));
                        break;
                    }
                default:
                    {
                        break;
                    }
            }
            // OfType picks up renderers of every branch that implement ICanProvideSharpLayer,
            // raster renderers included, and skips the rest.
            foreach (ICanProvideSharpLayer renderer in renderers.OfType<ICanProvideSharpLayer>())
            {
                renderer.UpdateLayer += OnUpdateLayer;
                renderer.RebuildLayer += OnRebuildLayer;
            }

            return renderers;
        }
        public void OnCursorLayerChanged(ILayer layer)
        {
            if (CursorLayerChanged!=null)
            {
                CursorLayerChanged(layer);
            }
        }

        /// <summary>
        /// Resolves the type again from the renderer's layer. Renderers of any other type are left
        /// alone and are not disposed here.
        /// </summary>
        public void Destroy(ILayerRenderer renderer)
        {
            LayerType type = Resolver.Resolve(renderer.Layer);
            switch (type)
            {
                case LayerType.ANNOTATIONLAYER:
                    {
                        ((IDisposable)renderer).Dispose();
                        break;
                    }
            }
        }

        /// <summary>
        /// The public entry point for GPS data; it re-raises GPSInfoEvent for subscribers.
        /// </summary>
        public void SetGPSInfo(SerializebleGPSInfo gps)
        {
            OnGPSInfo(gps);
        }

        public ILockedLayerRendererCollection Get()
        {
            if (Manager != null)
                return Manager.Get(this);
            // With no Manager, each call returns a fresh empty collection, so callers always get a
            // non-null result.
            return new LockedLayerRendererCollection();
        }

        public ILockedLayerRendererCollection TryGet()
        {
            // Mirrors Get but uses the manager's TryGet, with the same empty fallback when Manager
            // is null.
            if (Manager != null)
                return Manager.TryGet(this);
            return new LockedLayerRendererCollection();
        }
    }
}
