/*
 * Registers a copy of the source layer in a layer manager for map display. Init needs Layer and
 * SetOptions("layermanager", …) to be set first. It subscribes to the source layer's change event,
 * then builds a MyGeometryLayer that shares the same feature objects. That copy replaces Layer and
 * is added to the manager unless a layer of the same name is already there. Later change events
 * from the source invalidate the copy.
 */
using System.Collections.Generic;
using Core.Layers.Interfaces;
using Core.Maps.Interfaces;
using GeoAPI.Geometries;
using ObneNex.Interfaces;
using log4net;
using NetTopologySuite.Features;
using SharpMap.Data;
using SharpMap.Rendering.Thematics;
using SharpMap.Styles;

namespace Core.Layers.GenericOverlay
{
    public class GeometryLayerMapRenderer : ILayerRenderer
    {
        private ILayerManager _layers;
        private ILayer _geometryLayer;

        /// <summary>
        /// A single static logger is shared by all instances.
        /// </summary>
        private static ILog log = LogManager.GetLogger(typeof (GeometryLayerMapRenderer));

        public string Name { get; set; }
        public bool Enabled { get; set; }
        public double Opacity { get; set; }

        public ILayer Layer
        {
            get { return _geometryLayer; }
            set { _geometryLayer = value; }
        }

        public ICanRenderLayers Viewer { get; set; }
        public bool Visible { get; set; }
        public bool Interactive { get; set; }

        public void Dispose()
        {
            
        }

        public Dictionary<string, object> Options { get; set; }

        public virtual void SetOption(string option, object value)
        {
            Options[option] = value;
        }

        public virtual void ClearOption(string option)
        {
            Options.Remove(option);
        }

        public void UpdateRenderParameters()
        {
            
        }

        public void SetOptions(string name, object value)
        {
            // Other names are ignored. A value that is not an ILayerManager leaves _layers null,
            // and Init then stays inactive.
            if (name == "layermanager")
            {
                _layers = value as ILayerManager;
            }
        }

        /// <summary>
        /// Does nothing unless both Layer and the layer manager (given through
        /// SetOptions("layermanager", ...)) are present.
        /// </summary>
        public void Init()
        {
            if (Layer != null && _layers != null)
            {
                // The handler is attached while Layer still refers to the source. A second Init
                // would treat the copy as the source and subscribe to it instead.
                Layer.LayerChangedEvent += Layer_LayerChanged;
                // The new layer starts with the source layer's features, and it is then
                // assigned to Layer itself.
                _geometryLayer = CreateGeometryLayer(Layer, Layer.Name);
                // The copy carries the source's name. If the source is already registered as
                // "Roads", LayerByName("Roads") finds it and the copy is not added.
                if (_layers.LayerByName(_geometryLayer.Name) == null)
                {
                    _layers.Add(_geometryLayer);
                }
            }
        }

        private void Layer_LayerChanged(ILayer layer)
        {
            // The copy is invalidated, not the layer passed to the handler, which is ignored.
            _geometryLayer.Invalidate();
        }

        /// <summary>
        /// Creates a clone of the supplied Geometry layer with all the feature...
        /// </summary>
        /// <param name="layer">Layer to clone</param>
        private ILayer CreateGeometryLayer(ILayer layer, string name)
        {
            var geometryLayer = new MyGeometryLayer(name);
            if (layer != null)
            {
                foreach (var loLayerFeature in layer.FeatureCollection.Features)
                {
                    // The same Feature objects are shared, so edits to a feature show in both
                    // layers. Features added to the source later are not copied over.
                    geometryLayer.FeatureCollection.Features.Add(loLayerFeature);
                }
                // Called once, after all the features have been added.
                geometryLayer.FeatureCollection.RefreshExtent();
            }
            return geometryLayer;
        }

        public void Close()
        {
            
        }

        public void Render()
        {
            
        }

        public event FeatureClickedDelegate FeatureClicked;
        public event FeatureDoubleClickedDelegate FeatureDoubleClicked;
    }
}
