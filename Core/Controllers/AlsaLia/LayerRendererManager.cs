using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Core.Layers.Interfaces;
using Core.Layers.Types;

namespace Core.Controllers.AlsaLia
{
    /// <summary>
    /// Keeps, for every renderer provider (the panorama view, the map), the renderers it made for
    /// each layer, and hands them out locked: a view draws from a collection it got with Get and
    /// disposes it afterwards, while layers are added and removed on other threads.
    /// </summary>
    public class LayerRendererManager : ILayerRendererManager
    {
        private readonly object _sync = new object();
        private readonly List<ILayerRendererProvider> _providers = new List<ILayerRendererProvider>();
        private readonly List<ILayer> _layers = new List<ILayer>();
        private readonly List<Entry> _entries = new List<Entry>();

        /// <summary>
        /// The renderers of one provider for one layer (or, with a null layer, the renderers added
        /// to the provider by hand), guarded by a lock that the holder of a collection keeps.
        /// </summary>
        private class Entry : ILayerRenderProviderEntry
        {
            public Entry(ILayerRendererProvider provider, ILayer layer)
            {
                Provider = provider;
                Layer = layer;
                Entries = new List<IRenderer>();
            }

            public ILayerRendererProvider Provider { get; private set; }

            public ILayer Layer { get; private set; }

            public List<IRenderer> Entries { get; private set; }

            public void Lock()
            {
                Monitor.Enter(this);
            }

            public bool TryGetLock()
            {
                return Monitor.TryEnter(this);
            }

            public void ReleaseLock()
            {
                Monitor.Exit(this);
            }
        }

        public IEnumerable<IRenderer> Renderers
        {
            get
            {
                lock (_sync)
                {
                    return _entries.SelectMany(x => x.Entries).ToList();
                }
            }
        }

        public IEnumerable<ILayerRendererProvider> Providers
        {
            get
            {
                lock (_sync)
                {
                    return _providers.ToList();
                }
            }
        }

        /// <summary>
        /// Registers a provider and makes its renderers for the layers known so far. A provider
        /// without a resolver gets the layer resolver of the layer types.
        /// </summary>
        public void Add(ILayerRendererProvider provider)
        {
            List<ILayer> layers;
            lock (_sync)
            {
                if (provider == null || _providers.Contains(provider))
                    return;
                _providers.Add(provider);
                layers = _layers.ToList();
            }

            provider.Manager = this;
            if (provider.Resolver == null)
                provider.Resolver = new LayerResolver();

            foreach (ILayer layer in layers)
                Create(provider, layer);
            provider.OnCollectionChanged();
        }

        /// <summary>
        /// Makes the renderers of a layer in every provider; a layer that is already known is left
        /// as it is.
        /// </summary>
        public void Add(ILayer layer)
        {
            List<ILayerRendererProvider> providers;
            lock (_sync)
            {
                if (layer == null || _layers.Contains(layer))
                    return;
                _layers.Add(layer);
                providers = _providers.ToList();
            }

            foreach (ILayerRendererProvider provider in providers)
            {
                Create(provider, layer);
                provider.OnCollectionChanged();
            }
        }

        /// <summary>
        /// Adds a renderer that belongs to no layer of the layer manager to a provider.
        /// </summary>
        public void Add(ILayerRendererProvider provider, IRenderer renderer)
        {
            Entry entry;
            lock (_sync)
            {
                entry = _entries.FirstOrDefault(x => x.Provider == provider && x.Layer == null);
                if (entry == null)
                {
                    entry = new Entry(provider, null);
                    _entries.Add(entry);
                }
            }

            entry.Lock();
            try
            {
                entry.Entries.Add(renderer);
            }
            finally
            {
                entry.ReleaseLock();
            }
            provider.OnCollectionChanged();
        }

        /// <summary>
        /// Called when the layer manager removes a layer.
        /// </summary>
        public void Remove(ILayerManager manager, ILayer layer)
        {
            Delete(layer);
        }

        /// <summary>
        /// Removes the renderers of a layer from every provider, which destroys them.
        /// </summary>
        public void Delete(ILayer layer)
        {
            List<Entry> removed;
            lock (_sync)
            {
                _layers.Remove(layer);
                removed = _entries.Where(x => x.Layer == layer && layer != null).ToList();
                _entries.RemoveAll(removed.Contains);
            }

            foreach (Entry entry in removed)
            {
                entry.Lock();
                try
                {
                    foreach (ILayerRenderer renderer in entry.Entries.OfType<ILayerRenderer>())
                        entry.Provider.Destroy(renderer);
                    entry.Entries.Clear();
                }
                finally
                {
                    entry.ReleaseLock();
                }
                entry.Provider.OnCollectionChanged();
            }
        }

        public ILockedLayerRendererCollection TryGet(ILayerRendererProvider provider)
        {
            var collection = new LockedLayerRendererCollection();
            foreach (Entry entry in EntriesOf(x => x.Provider == provider))
            {
                if (!entry.TryGetLock())
                {
                    collection.Dispose();
                    return null;
                }
                collection.Add(entry, entry.Entries.ToList());
            }
            return collection;
        }

        public ILockedLayerRendererCollection Get(ILayerRendererProvider provider)
        {
            return Lock(EntriesOf(x => x.Provider == provider));
        }

        public ILockedLayerRendererCollection Get(ILayer layer)
        {
            return Lock(EntriesOf(x => x.Layer == layer));
        }

        private List<Entry> EntriesOf(System.Func<Entry, bool> predicate)
        {
            lock (_sync)
            {
                return _entries.Where(predicate).ToList();
            }
        }

        private static ILockedLayerRendererCollection Lock(IEnumerable<Entry> entries)
        {
            var collection = new LockedLayerRendererCollection();
            foreach (Entry entry in entries)
            {
                entry.Lock();
                collection.Add(entry, entry.Entries.ToList());
            }
            return collection;
        }

        private void Create(ILayerRendererProvider provider, ILayer layer)
        {
            var entry = new Entry(provider, layer);
            entry.Entries.AddRange(provider.Create(layer));
            lock (_sync)
            {
                _entries.Add(entry);
            }
        }
    }
}
