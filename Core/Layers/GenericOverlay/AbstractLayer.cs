using System;
using System.Collections.Generic;
using System.Linq;

using GeoAPI.CoordinateSystems.Transformations;
using NetTopologySuite.Features;

using Core.Layers.Interfaces;
using Core.Displays.Interfaces;

namespace Core.Layers.GenericOverlay
{
    /// <summary>
    /// Base class for a layer that generates features which can be overlaid onto maps.
    /// </summary>
    public abstract class AbstractLayer : IAbstractLayer
    {
        /// <summary>
        /// Lock to prevent multiple threads from modifying the collection of features at once.
        /// </summary>
        protected object _featureCollectionLock = new object();

        protected Core.Layers.Interfaces.FeatureCollection _featureCollection = new Core.Layers.Interfaces.FeatureCollection();

        public virtual bool FeaturesSelectable
        {
            get { return true; }
        }

        public virtual string GeometryFieldName
        {
            get { return "Geometry"; }
        }

        /// <summary>
        /// Layer's name.
        /// </summary>
        protected string _name;

        /// <summary>
        /// Features the layer contains.
        /// </summary>
        public Core.Layers.Interfaces.FeatureCollection FeatureCollection
        {
            get { return _featureCollection; }
            // The setter swaps the collection without taking the lock, so callers should not
            // replace it while a rebuild may be running.
            set { _featureCollection = value; }
        }

        /// <summary>
        /// Layer's name.
        /// </summary>
        public virtual string Name
        { 
            get { return _name; }
        }

        /// <summary>
        /// Should layer be hidden from user
        /// </summary>
        public virtual bool Hidden { get { return false; } }

        /// <summary>
        /// Feature attribute definitions.
        /// </summary>
        private List<KeyValuePair<string, Type>> _attributeDefinitions;

        /// <summary>
        /// Feature attribute definitions.
        /// </summary>
        public virtual List<KeyValuePair<string,Type>> AttributeDefinitions
        {
            // Null until a schema is supplied or a rebuild runs, so callers must handle a null
            // list on a freshly named layer.
            get{ return _attributeDefinitions; }
        }

        /// <summary>
        /// Construct a new AbstractLayer using the given name to identify it.
        /// </summary>
        public AbstractLayer( string layername )
        {
            _name = layername;
        }

        /// <summary>
        /// Construct a new AbstractLayer using the given name to identify it and the specified schema
        /// to validate schema against when features are associated.
        /// </summary>
        public AbstractLayer(string layername, List<KeyValuePair<string,Type>> schema)
        {
            _name = layername;
            _attributeDefinitions = schema;
        }

        /// <summary>
        /// Instance property indicating whether a concrete instance accepts new features.
        /// </summary>
        public virtual bool AcceptsNewFeatures
        {
            get { return false; }
        }

        /// <summary>
        /// Interface to a layer plugin which may acquire feature data from some datasource
        /// for this layer.
        /// </summary>
        public Core.Layers.Interfaces.ILayerDataProvider DataProvider
        {
            // This base never supplies a data provider, and the property is not virtual, so
            // subclasses cannot override it here.
            get { return null; }
        }

        /// <summary>
        /// Event that is fired just before the layer changes.
        /// </summary>
        public event LayerChangedDelegate LayerChangedEvent;

        public event FeatureSelectedDelegate FeatureSelectedEvent;

        /// <summary>
        /// Signals that data in the layer has changed and should be refreshed in renderers so that
        /// it is current.
        /// </summary>
        public void Invalidate()
        {
            // Invalidate passes this layer as the changed layer, so overrides of
            // OnLayerInvalidated see the same instance that raised the event.
            OnLayerInvalidated(this);
        }

        /// <summary>
        /// Triggers the 'layer changed' event which causes layer renderers to refresh their data.
        /// This method should be called whenever a change to the feature collection occurs.
        /// </summary>
        protected virtual void OnLayerInvalidated(ILayer layer)
        {
            // rebuild attribute definitions
            RebuildAttributeDefinitions();

            // fire 'layer changed' event
            if (LayerChangedEvent != null)
            {
                // Definitions are rebuilt before handlers run, so listeners reading
                // AttributeDefinitions in the handler see the updated set.
                LayerChangedEvent(this);
            }
        }

        /// <summary>
        /// Clearing first means that if the rebuild throws, AttributeDefinitions is left null
        /// instead of holding stale types.
        /// </summary>
        public void ForceRebuildAttributeDefinitions()
        {
            // invalidate attribute definitions
            _attributeDefinitions = null;
            
            // compute definitions
            RebuildAttributeDefinitions(); 
        }

        /// <summary>
        /// Rebuild feature attribute definitions from features in collection.
        /// </summary>
        protected virtual void RebuildAttributeDefinitions()
        {
            // Only the first non-null value seen for a name decides its type, so a later feature
            // holding a different type for the same name is not reflected; a name whose values are
            // all null gets no definition at all.
            Dictionary<string, Type> attrDefs = new Dictionary<string,Type>();

            // Holding the lock for the whole scan keeps another thread from changing the
            // collection mid-enumeration, which would make the foreach throw.
            lock (_featureCollectionLock)
            {
                // for each non null feature attribute list
                foreach (var f in _featureCollection.Features.Where(x=>x.Attributes!=null))
                {
                    string[] names = f.Attributes.GetNames();
                    foreach (string name in names)
                    {
                        if (!attrDefs.ContainsKey(name))
                        {
                            object oVal = f.Attributes[name];
                            if (oVal != null)
                            {
                                attrDefs.Add(name, oVal.GetType());
                            }
                        }
                    }
                }
            }

            // This replaces any schema passed to the constructor, so after the first invalidation
            // the definitions describe the features actually present; an empty collection yields
            // an empty list, not null.
            _attributeDefinitions = attrDefs.ToList();
        }

        /// <summary>
        /// An empty or null list is passed through unchanged; no check is made on whether the
        /// features belong to this layer.
        /// </summary>
        public void Selected(List<Feature> features)
        {
            if (FeatureSelectedEvent != null)
                FeatureSelectedEvent(this, features);
        }
    }
}
