/*
 * Keeps an ordered, lock-guarded list of layers, each paired with the IO settings it was built
 * from, plus one selected layer. Insert and InsertFromFile build a layer through LayerFactory,
 * refresh it and Add it; Add also appends a trash layer for each editable provider layer and
 * raises LayerAddedEvent outside the lock. Remove finds entries by layer reference, clears the
 * selection, raises LayerRemovedEvent and disposes the layer. CopyLayerDetails writes each layer's
 * current labeler and configuration back into its settings options before handing out a copy of
 * the list.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Reflection;
using Core.Layers.Interfaces;
using Core.Layers.IO.Export;
using Core.Layers.DataProviders;
using NetTopologySuite.Features;
using Core.Layers.Types;

namespace Core.Controllers.AlsaLia
{
    public class LayerManager : ILayerManager
    {
        public event LayerManagerLayerAddedDelegate LayerAddedEvent;
        public event LayerManagerLayerRemovedDelegate LayerRemovedEvent;
        public event LayerManagerLayerSelectedDelegate LayerSelected;

        public ILayerFactory LayerFactory { get; private set; }


        /// <summary>
        /// Pairs a layer with its settings. Two details are equal when they hold the same layer
        /// reference, which lets List.Remove find an entry from a new LayerDetails built around the
        /// layer alone.
        /// </summary>
        protected class LayerDetails : IEquatable<LayerDetails>, ILayerDetails
        {
            public ILayerIOSettings Settings { get; private set; }
            public ILayer Layer { get; private set; }

            public LayerDetails(ILayer layer)
            {
                Layer = layer;
            }

            public LayerDetails(ILayer layer, ILayerIOSettings settings)
            {
                Layer = layer;
                Settings = settings;
            }

            public bool Equals(LayerDetails other)
            {
                return Layer == other.Layer;
            }
        }
        /// <summary>
        /// Guarded by locking the list itself; Clear relies on lock re-entry when it calls Remove
        /// while already holding the lock.
        /// </summary>
        protected readonly List<LayerDetails> _layers = new List<LayerDetails>();

        private ILayer _selected;
        public ILayer Selected
        {
            get { return _selected; }
        }

        public LayerManager()
        {
            // Passes itself so that data providers built by the factory can reach this manager.
            LayerFactory = new LayerFactory(this);
        }

        public List<ILayer> CopyLayers()
        {
            lock (_layers)
            {
                return new List<ILayer>(_layers.Select(x => x.Layer));
            }

        }

        public List<ILayerDetails> CopyLayerDetails()
        {
            lock (_layers)
            {
                // Only layers with stored settings are updated, and those settings objects are
                // changed in place and shared with the returned list. Labelers whose name contains
                // "anno" are not written.
                foreach (var layerDetail in _layers.Where(x => x.Layer is ILabelingLayer && x.Settings != null))
                {
                    var labelingLayer = layerDetail.Layer as ILabelingLayer;
                    if (labelingLayer.FeatureLabeler.Name.Contains("anno"))
                    {
                        continue;
                    }

                    layerDetail.Settings.Options["Labeler"] = (layerDetail.Layer as ILabelingLayer).FeatureLabeler.Name;
                }

                foreach (var layerDetail in _layers.Where(x => x.Layer is IConfigurableLayer && x.Settings != null))
                {
                    var configurableLayer = layerDetail.Layer as IConfigurableLayer;
                    if (configurableLayer.Configuration == null)
                    {
                        continue;
                    }

                    // see: http://stackoverflow.com/a/2781090
                    Type layerConfigurationType = configurableLayer.Configuration.GetType();
                    // Writes each property as ToString text under its Display name or property
                    // name; LayerFactory.CreateLayer reads the same keys but restores only enum
                    // properties.
                    foreach (var layerProperty in layerConfigurationType.GetProperties(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public))
                    {
                        var displayAttribute = layerProperty.GetCustomAttributes(typeof(DisplayAttribute), false).FirstOrDefault() as DisplayAttribute;
                        string optionName = displayAttribute != null ? displayAttribute.Name : layerProperty.Name;
                        object value = layerProperty.GetValue(configurableLayer.Configuration, null);
                        layerDetail.Settings.Options[optionName] = value != null ? value.ToString() : null;
                    }
                }

                // A new list holding the same LayerDetails objects, so later adds and removes on
                // the manager do not change it.
                return new List<ILayerDetails>(_layers);
             
            }
        }

        public void Select(ILayer layer)
        {
            // LayerSelected fires only when the selection changes; selecting the current layer
            // again raises nothing.
            if (_selected != layer)
            {
                _selected = layer;

                if (LayerSelected != null)
                {
                    LayerSelected(this, _selected);
                }
            }
        }

        public void Deselect(ILayer layer)
        {
            // Deselecting a layer that is not the selected one does nothing; otherwise handlers
            // receive null.
            if (_selected == layer)
            {
                _selected = null;

                if (LayerSelected != null)
                {
                    LayerSelected(this, _selected);
                }
            }
        }

        public ILayer LayerByName(string layername)
        {
            lock (_layers)
            {
                // The name match ignores case; with several matches the first in list order is
                // returned, and null when there is none.
                return _layers.Select(x => x.Layer).FirstOrDefault(x => x.Name.Equals(layername, StringComparison.OrdinalIgnoreCase));
            }
        }

        public void Replace(ILayer layer)
        {
            // Only the first same-named layer is removed, and the new layer is appended at the end
            // rather than taking the old position.
            ILayer sameNameLayer = LayerByName(layer.Name);
            if (sameNameLayer != null)
            {
                Remove(sameNameLayer);
            }

            Add(layer);
        }

        public ILayer this[int index]
        {
            get
            {
                lock (_layers)
                {
                    // Indexes the full list, trash layers included; an index out of range throws
                    // ArgumentOutOfRangeException.
                    return _layers[index].Layer;

                }
            }
        }

        private string getFeatureDescription(Feature feature)
        {
            // Builds a header line, a geometry line and one tab-indented name:value line per
            // attribute.
            string desc = "FEATURE:" + feature + "\n";
            desc += "\tGEOM:" + feature.Geometry + "\n";
            for (int i = 0; i < feature.Attributes.Count; i++)
            {
                desc += "\t" + feature.Attributes.GetNames()[i] + ":" + feature.Attributes.GetValues()[i] + "\n";
            }
            return desc;
        }

        public void Add(ILayer layer)
        {
            Add(layer, null);
        }

        public void Add(ILayer layer, ILayerIOSettings settings)
        {
            // if a editlayer create a trashcan

            ILayer trashCanLayer = null;
            lock (_layers)
            {
                // Both entries share the same settings object, and the trash layer sits right
                // after its source layer.
                _layers.Add(new LayerDetails(layer, settings));

                if (layer is IEditProviderLayer)
                {

                    trashCanLayer = new TrashProviderLayer(layer as IEditProviderLayer, this);
                    _layers.Add(new LayerDetails(trashCanLayer, settings));
                }

            }


            // Events are raised after the lock is released, so handlers can call back into the
            // manager; the source layer is announced before its trash layer.
            if (LayerAddedEvent != null)
            {
                LayerAddedEvent(this, layer);

                if (trashCanLayer != null)
                {
                    LayerAddedEvent(this, trashCanLayer);
                }

               
            }
            
            // select first annotation layer
            if (Selected == null && layer is AnnotationLayer)
            {
                // Goes through Select so LayerSelected fires as it would for a manual selection.
                Select(layer);
            }
        }

        public void Clear()
        {
            lock (_layers)
            {
                // Iterates a snapshot because Remove changes the list.
                var copy = CopyLayers();
                foreach (var layer in copy)
                {
                    Remove(layer);
                }
            }
        }

        public bool Contains(ILayer layer)
        {
            lock (_layers)
            {
                return _layers.Select(x => x.Layer).Contains(layer);
            }
        }

        public int Count
        {
            get
            {
                lock (_layers)
                {
                    return _layers.Count;
                }
            }
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        public bool Remove(ILayer layer)
        {
            bool result;
            lock (_layers)
            {
                // Matches by layer reference through LayerDetails.Equals, and only the first
                // matching entry is removed.
                result = _layers.Remove(new LayerDetails(layer));
            }

            if (result && Selected != null && Selected.Equals(layer))
            {
                Deselect(layer);
            }

            if (result && LayerRemovedEvent != null)
            {
                LayerRemovedEvent(this, layer);

            }

            // Disposal comes after the events, so handlers still see a live layer.
            if (layer is IDisposable)
            {
                (layer as IDisposable).Dispose();
            }

            return result;
        }

        public void RefreshDynamicLayers()
        {
            // important to get all layers for a real snapshot
            List<IProviderLayer> layers;
            lock (_layers)
            {
                layers = _layers.Select(x => x.Layer).OfType<IProviderLayer>().ToList();
            }

            // Refresh runs outside the lock, so a slow provider does not block other access to the
            // list.
            foreach (IProviderLayer providerLayer in layers)
            {
                providerLayer.Refresh();
            }
        }

        public ILayer Insert(ILayerIOSettings settings)
        {
            // When the factory returns a layer that is not a provider layer, it is added and no
            // refresh follows.
            ILayer layer = LayerFactory.CreateLayer(settings);

            // Refreshed before Add so the layer already has data when LayerAddedEvent handlers
            // run.
            var providerLayer = layer as IProviderLayer;
            if (providerLayer != null)
            {
                providerLayer.Refresh();
            }
            Add(layer, settings);
            
            return layer;
        }


        public ILayer InsertFromFile(string path)
        {
            // The path becomes the connection-string option, and the layer is then built the same
            // way as through Insert.
            ILayerIOSettings settings = LayerFactory.CreateSettings(path);
            return Insert(settings);
        }
    }
}
