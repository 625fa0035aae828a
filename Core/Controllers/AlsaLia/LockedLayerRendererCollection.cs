using System.Collections.Generic;
using Core.Layers.Interfaces;
using System;

namespace Core.Controllers.AlsaLia
{
    /// <summary>
    /// Creates a collection of renderers on which a lock has been established.
    /// The lock is released when the collection is disposed.
    /// </summary>
    public class LockedLayerRendererCollection : ILockedLayerRendererCollection, IDisposable
    {
        private readonly List<IRenderer> _renderers = new List<IRenderer>();
        private readonly List<ILayerRenderProviderEntry> _providers = new List<ILayerRenderProviderEntry>();

        private readonly object _lock = new object();
        private bool _isDisposed;

        public LockedLayerRendererCollection()
        {
        }


        /// <summary>
        /// Add the given renderers to the collection if the provider is not null.
        /// </summary> 
        /// <param name="provider">Nullable.</param>
        /// <param name="renderers"></param>
        public void Add(ILayerRenderProviderEntry provider, IEnumerable<IRenderer> renderers)
        {
            // Renderers count only when both arguments are non-null, so each provider lock held
            // here has its renderers listed.
            if (provider != null && renderers != null)
            {
                _renderers.AddRange(renderers);
                _providers.Add(provider);
            }
        }

        /// <summary>
        /// Warning: Do not store references to items in this collection because they may fall out of scope at some future time
        /// (when a new query is executed on the layer).
        /// <para />
        /// The renderers to draw. All locks to relevant layers are in place as long as this
        /// object is not disposed.
        /// </summary>
        public IEnumerable<IRenderer> Renderers
        {
            get { return _renderers; }
        }

        /// <summary>
        /// Releases all locks on layer providers.
        /// </summary>
        public void Dispose()
        {
            // Releasing happens once; later Dispose calls return without releasing any lock again.
            lock (_lock)
            {
                if (_isDisposed)
                    return;

                _isDisposed = true;
                _providers.ForEach(x => x.ReleaseLock());
            }
        }
    }
}
