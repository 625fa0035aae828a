/*
 * Builds the renderers for a layer by asking the resolver for the layer's type and wiring each new
 * renderer to the shared services passed to the constructor. Events raised by layers and renderers
 * are forwarded through this provider's own public events. Destroy switches on the same resolved
 * type to detach what Create attached. SetGPSInfo refreshes every GL feature renderer in the
 * managed collection through the UpdateLayerRenderer hook, then re-raises the GPS data. Resolver,
 * and for most layer types UpdateLayerRenderer, must be assigned before Create is called.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Core.Layers.Interfaces;
using Core.Layers.Types;
using Core.Views.Interfaces;
using ObneNex.Interfaces;
using NetTopologySuite.Features;
using NetTopologySuite.Geometries;
using Core.Utils.Types;
using System.Collections;

namespace Core.Views.OpenGL.LayerRenderers
{
    public class OpenGlRendererProvider : ILayerRendererProvider
    {
        /// <summary>
        /// Create and Destroy both switch on the type this resolver returns, so it must be set
        /// through Resolver first. It must also resolve a layer the same way both times, so that
        /// Destroy undoes the matching subscriptions.
        /// </summary>
        private ILayerResolver _resolver;
        private ICanRenderLayers _renderer;
        private ICanExposeRenderControl _renderControl;
        private ICanSetViewDirection _setViewDirection;
        /// <summary>
        /// The constructor puts a DummyFeatureSelectionManager here when null is passed, so this
        /// field is never null; the other services are stored exactly as given.
        /// </summary>
        private readonly IFeatureSelectionManager _selectionManager;
        private readonly ICursorManager _cursorManager;
        private readonly IInMeterOptionsProvider _optionsProvider;
        private readonly IScreenToWorldTransformation _screenToWorldTransformation;
        private readonly IToolsManager _toolsManager;
        private readonly IPositionProvider _positionProvider;

        public ILayerResolver Resolver
        {
            get { return _resolver; }
            set { _resolver = value; }
        }

        /// <summary>
        /// When this is null, Get and TryGet hand back a new LockedLayerRendererCollection instead
        /// of asking a manager.
        /// </summary>
        public ILayerRendererManager Manager { get; set; }

        /// <summary>
        /// Each raiser method below checks for subscribers before invoking, so raising an event
        /// with no handlers attached does nothing.
        /// </summary>
        public event FeatureDoubleClickedDelegate RendererFeatureDoubleClicked;
        public event FeatureClickedDelegate RendererAnnotationClicked;
        public event GeoFeatureClickedDelegate RendererTelvirenProjectClicked;
        public event FeatureClickedDelegate NMEAPointClicked;
        public event FeatureClickedDelegate RendererTravelpathClicked;
        public event LayersGPSInfoDelegate GPSInfoEvent;
        public event FeatureNew NewFeature;
        public event FeatureSave SaveFeature;
        public event FeatureCancel CancelFeature;
        public event MeasurementCompleteDelegate MeasurementCompleted;
        public event CollectionChanged CollectionChanged;
        public event LayerChangedDelegate CursorLayerChanged;
        public event CursorPositionChangedDelegate CursorPositionChanged;

        public OpenGlRendererProvider(ICanRenderLayers renderer, ICanExposeRenderControl renderControl, ICanSetViewDirection setviewDirection, 
                                      IFeatureSelectionManager selectionManager, ICursorManager cursorManager, IInMeterOptionsProvider optionsProvider, 
                                      IScreenToWorldTransformation transformation, IToolsManager toolsManager, IPositionProvider positionProvider)
        {
            _selectionManager = selectionManager ?? new DummyFeatureSelectionManager();
            _cursorManager = cursorManager;
            _renderer = renderer;
            _renderControl = renderControl;
            _setViewDirection = setviewDirection;
            _optionsProvider = optionsProvider;
            _screenToWorldTransformation = transformation;
            _toolsManager = toolsManager;
            _positionProvider = positionProvider;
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

        private void OnNMEAPointClicked(ILayerRenderer layerrenderer, List<Feature> features, MouseEventArgs args)
        {
        }

        /// <summary>
        /// SetGPSInfo calls this from its finally block, so subscribers, including camera-pose
        /// renderers, receive the GPS data even if refreshing the renderers threw.
        /// </summary>
        private void OnGPSInfo(SerializebleGPSInfo gps)
        {
            if (GPSInfoEvent != null)
            {
                GPSInfoEvent(gps);
            }
        }

        /// <summary>
        /// This raiser and OnMeasurementCompleted are public, so code outside the provider can
        /// raise these events.
        /// </summary>
        public void OnCollectionChanged()
        {
            if (CollectionChanged != null)
            {
                CollectionChanged();
            }
        }

        /// <summary>
        /// This and the next two methods forward the edit events of annotation layers subscribed in
        /// Create, passing the layer and feature on unchanged.
        /// </summary>
        private void OnFeatureNewEvent(IEditLayer layer, IEditFeature feature)
        {
            if (this.NewFeature != null)
            {
                this.NewFeature(layer, feature);
            }
        }

        private void OnFeatureSaveEvent(IEditLayer layer, IEditFeature feature)
        {
            if (this.SaveFeature != null)
            {
                this.SaveFeature(layer, feature);
            }
        }

        private void OnFeatureCancelEvent(IEditLayer layer, IEditFeature feature)
        {
            if (this.CancelFeature != null)
            {
                this.CancelFeature(layer, feature);
            }
        }

        public void OnMeasurementCompleted()
        {
            if (MeasurementCompleted != null)
            {
                MeasurementCompleted();
            }
        }

        private void OnCursorLayerChangedEvent(ILayer layer)
        {
            if (this.CursorLayerChanged != null)
            {
                CursorLayerChanged(layer);
            }
        }

        /// <summary>
        /// Relays a cursor renderer's position as latitude and longitude, keeping the original
        /// sender.
        /// </summary>
        private void OnCursorPositionChanged(object sender, double lat, double lon)
        {
            if (CursorPositionChanged != null)
                CursorPositionChanged(sender, lat, lon);
        }

        /// <summary>
        /// Returns zero, one or two renderers. A type that matches no case yields an empty list,
        /// SIMPLIFIEDTRAVELPATH yields a compass and an axis renderer, and every other case yields
        /// one. defaultParameters is built on every call, even by cases that do not use it.
        /// </summary>
        public IEnumerable<ILayerRenderer> Create(ILayer layer)
        {
            var renderers = new List<ILayerRenderer>();
            var defaultParameters = new GLFeatureLayerRendererParameters(layer, _selectionManager, _cursorManager, _screenToWorldTransformation, _toolsManager, _positionProvider);

            switch (_resolver.Resolve(layer))
            {
                case LayerType.CURSORLAYER:
                    var cursorRenderer = new CursorLayerRenderer(defaultParameters);
                    // Renderers that take mouse input are attached to the control returned by the
                    // render-control provider.
                    cursorRenderer.SetInteractionControl(_renderControl.GetRenderControl());
                    cursorRenderer.CursorPositionChanged += OnCursorPositionChanged;
                cursorRenderer.Visible = true;
                    renderers.Add(cursorRenderer);
                    break;
                case LayerType.SIMPLIFIEDTRAVELPATH:
                    // The compass renderer is obtained through getInstance with its own parameters
                    // over a DummyLayer rather than the resolved layer. Both the compass and the
                    // axis renderers start hidden.
                    var compassRenderer = CompassLayerRenderer.getInstance(new GLFeatureLayerRendererParameters(new DummyLayer(), _selectionManager, _cursorManager, _screenToWorldTransformation, _toolsManager, _positionProvider));
                    compassRenderer.Visible = false;
                    renderers.Add(compassRenderer);
                    var axisRenderer = new AxisLayerRenderer(defaultParameters);
                    // The axis renderer's layer is replaced with a separate DummyLayer named AXIS,
                    // in place of the resolved layer it received through defaultParameters.
                    DummyLayer axisLayer = new DummyLayer();
                    axisLayer.Name = "AXIS";
                    axisRenderer.Layer = axisLayer;
                    axisRenderer.Visible = false;
                    renderers.Add(axisRenderer);
                    break;
                case LayerType.ANNOTATIONLAYER:
                    var renderer = Default(layer, _selectionManager, _cursorManager);
                    // The resolver must return ANNOTATIONLAYER only for AnnotationLayer instances;
                    // otherwise al is null and the subscriptions below throw.
                    var al = (layer as AnnotationLayer);
                    // Single clicks on annotation and provider renderers are routed to
                    // OnRendererAnnotationClicked.
                    renderer.FeatureClicked += new FeatureClickedDelegate(OnRendererAnnotationClicked);
                    al.FeatureNewEvent += OnFeatureNewEvent;
                    al.FeatureSaveEvent += OnFeatureSaveEvent;
                    al.FeatureCancelEvent += OnFeatureCancelEvent;
                    renderers.Add(renderer);
                    break;
                case LayerType.PROVIDERLAYER:
                    var variousRenderer = Default(layer, _selectionManager, _cursorManager);
                    variousRenderer.FeatureClicked += new FeatureClickedDelegate(OnRendererAnnotationClicked);
                    renderers.Add(variousRenderer);
                    break;
                case LayerType.HORUSPROJECT:
                    var atomprojectRenderer = Default(layer, _selectionManager, _cursorManager);
                    renderers.Add(atomprojectRenderer);
                    break;
                case LayerType.TRAVELPATH:
                    var camerapose = new CameraPoseLayerRenderer(layer);
                    // The camera-pose renderer is not a GLFeatureLayerRenderer and so is skipped
                    // by the refresh in SetGPSInfo; it only gets GPS through this event, until
                    // Destroy detaches it.
                    GPSInfoEvent += camerapose.SetGPSInfo;
                    // The camera-pose renderer is given the view-direction setter and is shown but
                    // not interactive.
                    camerapose.Add(_setViewDirection);
                    camerapose.Interactive = false;
                    camerapose.Visible = true;
                    renderers.Add(camerapose);
                    break;
                case LayerType.MODEL3DLAYER:
                    var model = new Model3DLayerRenderer(defaultParameters);
                    model.Visible = true;
                    model.SetInteractionControl(_renderControl.GetRenderControl());
                    renderers.Add(model);
                    break;
                case LayerType.NCLICKLAYER:
                    var measure = new NClickInMeterLayerRenderer(defaultParameters);
                    measure.SetInteractionControl(_renderControl.GetRenderControl());
                    measure.Interactive = true;
                    // UpdateLayerRenderer is invoked here, and in Default, before the renderer is
                    // made visible. The hook must therefore be assigned before Create runs for
                    // NCLICK, ORTHONORMALIZATION, ANNOTATION, PROVIDER and HORUSPROJECT layers;
                    // invoking a null delegate throws.
                    UpdateLayerRenderer(measure);
                    measure.Visible = true;
                    renderers.Add(measure);
                    break;
                case LayerType.ORTHONORMALIZATIONLAYER:
                    var renderer1 = new OrthoNormalizationRenderer(defaultParameters);
                    renderer1.SetInteractionControl(_renderControl.GetRenderControl());
                    renderer1.Interactive = true;
                    UpdateLayerRenderer(renderer1);
                    renderer1.Visible = true;
                    renderers.Add(renderer1);
                    break;
            }

            return renderers;
        }

        /// <summary>
        /// Builds a plain GLFeatureLayerRenderer with fresh parameters from the given selection and
        /// cursor managers. It is made interactive, has its double clicks forwarded and is
        /// refreshed once through the hook. It starts hidden for ITrashProviderLayer layers and
        /// visible for all others.
        /// </summary>
        private GLFeatureLayerRenderer Default(ILayer layer, IFeatureSelectionManager selectionManager, ICursorManager cursorManager)
        {
            var rv = new GLFeatureLayerRenderer(new GLFeatureLayerRendererParameters(layer, selectionManager, cursorManager, _screenToWorldTransformation, _toolsManager, _positionProvider));
            rv.SetInteractionControl(_renderControl.GetRenderControl());
            rv.Interactive = true;
            rv.FeatureDoubleClicked += new FeatureDoubleClickedDelegate(OnRendererFeatureDoubleClicked);
            UpdateLayerRenderer(rv);
            rv.Visible = (layer is ITrashProviderLayer) ? false : true;
            return rv;
        }

        /// <summary>
        /// Resolves the type from renderer.Layer, so it must be called while that property is still
        /// set. Types with no case are returned without any change.
        /// </summary>
        public void Destroy(ILayerRenderer renderer)
        {
            switch (_resolver.Resolve(renderer.Layer))
            {
                case LayerType.ANNOTATIONLAYER:
                    var r = renderer as GLFeatureLayerRenderer;
                    var al = (renderer.Layer as AnnotationLayer);
                    r.FeatureClicked -= OnRendererAnnotationClicked;

                    al.FeatureNewEvent -= OnFeatureNewEvent;
                    al.FeatureSaveEvent -= OnFeatureSaveEvent;
                    al.FeatureCancelEvent -= OnFeatureCancelEvent;

                    // Layer is cleared only after the annotation events were detached through al,
                    // which was read from it earlier.
                    r.Layer = null;
                    break;

                case LayerType.ORTHONORMALIZATIONLAYER:
                    var orthoLayer = renderer.Layer as OrthoNormalizationLayer;

                    orthoLayer.FeatureNewEvent -= OnFeatureNewEvent;
                    orthoLayer.FeatureSaveEvent -= OnFeatureSaveEvent;
                    orthoLayer.FeatureCancelEvent -= OnFeatureCancelEvent;
                    break;

                case LayerType.TRAVELPATH:
                    // The renderer must be a CameraPoseLayerRenderer or the cast throws. Removing
                    // the method group for this instance removes the subscription that Create
                    // added for it.
                    GPSInfoEvent -= ((CameraPoseLayerRenderer)renderer).SetGPSInfo;
                    break;
            }
        }

        /// <summary>
        /// This refresh hook is supplied from outside and is called for each GL feature renderer,
        /// both at creation and on every GPS update.
        /// </summary>
        public Action<GLFeatureLayerRenderer> UpdateLayerRenderer { get; set; }

        /// <summary>
        /// Example: with two GLFeatureLayerRenderer instances and one CameraPoseLayerRenderer in
        /// the collection, the hook runs twice, and the camera-pose renderer gets gps only when
        /// OnGPSInfo runs. Any exception is written to the console and not rethrown.
        /// </summary>
        public void SetGPSInfo(SerializebleGPSInfo gps)
        {
            try
            {
                // The using block disposes the locked collection before the finally block runs, so
                // GPSInfoEvent handlers run after it is released. ToList copies the renderers
                // before the hook runs on each one.
                using (var locked = Get())
                {
                    locked.Renderers
                        .OfType<GLFeatureLayerRenderer>()
                        .ToList()
                        .ForEach(x => UpdateLayerRenderer(x));
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }
            finally
            {
                OnGPSInfo(gps);
            }
        }

        public ILockedLayerRendererCollection Get()
        {
            if (Manager != null)
            {
                return Manager.Get(this);
            }
            else
            {
                return new LockedLayerRendererCollection();
            }
        }

        /// <summary>
        /// Mirrors Get but calls the manager's TryGet; without a manager, both methods return a new
        /// LockedLayerRendererCollection.
        /// </summary>
        public ILockedLayerRendererCollection TryGet()
        {
            if (Manager != null)
            {
                return Manager.TryGet(this);
            }
            else
            {
                return new LockedLayerRendererCollection();
            }
        }

        /// <summary>
        /// A minimal ILayer for renderers that need a layer but no data. It reports itself hidden,
        /// not selectable and accepting no new features. Every read of AttributeDefinitions or
        /// FeatureCollection returns a new instance.
        /// </summary>
        private class DummyLayer : ILayer
        {
            public string GeometryFieldName
            {
                get;
                set;
            }

            /// <summary>
            /// These events exist to satisfy ILayer; nothing in this class raises them.
            /// </summary>
            public event LayerChangedDelegate LayerChangedEvent;
            public event FeatureSelectedDelegate FeatureSelectedEvent;

            /// <summary>
            /// The name stays "dummy" unless it is set, as Create does with AXIS for the axis
            /// layer.
            /// </summary>
            private string _name = "dummy";

            public string Name
            {
                get { return _name; }
                set
                {
                    _name = value;
                }
            }

            public bool AcceptsNewFeatures
            {
                get { return false; }
            }

            public List<KeyValuePair<string, Type>> AttributeDefinitions
            {
                get { return new List<KeyValuePair<string, Type>>(); }
            }

            public Core.Layers.Interfaces.FeatureCollection FeatureCollection
            {
                get { return new Core.Layers.Interfaces.FeatureCollection(); }
            }

            /// <summary>
            /// Invalidate and Selected ignore their calls, since this layer holds no features to
            /// redraw or select.
            /// </summary>
            public void Invalidate()
            {

            }

            public void Selected(List<Feature> features)
            {
            }

            public bool Hidden
            {
                get { return true; }
            }

            public bool FeaturesSelectable
            {
                get { return false; }
            }
        }
    }
}
