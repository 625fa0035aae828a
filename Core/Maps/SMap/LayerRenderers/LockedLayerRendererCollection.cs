/*
 * Collects renderers together with the provider entries that supplied them, and on disposal calls
 * ReleaseLock on each recorded provider in the order they were added. Callers add provider and
 * renderer pairs, read the flattened Renderers list, then dispose the collection to release the
 * providers.
 */
using System;
using System.Collections.Generic;
using Core.Layers.Interfaces;

namespace Core.Maps.SMap.LayerRenderers
{
    public class LockedLayerRendererCollection : ILockedLayerRendererCollection
    {
        #region Private Fields

        private bool _isDisposed;
        /// <summary>
        /// Renderers from every accepted Add call, concatenated in call order and exposed directly
        /// by Renderers.
        /// </summary>
        private List<IRenderer> _renderers = new List<IRenderer>();
        private List<ILayerRenderProviderEntry> _providers = new List<ILayerRenderProviderEntry>();
        private object _lock = new object();

        #endregion

        #region Constructors and Destructor

        public LockedLayerRendererCollection()
        {
        }

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// Ignores the call when either argument is null, so a provider is recorded, and later
        /// released, only together with its renderers.
        /// </summary>
        public void Add(ILayerRenderProviderEntry provider, IEnumerable<IRenderer> renderers)
        {
            if (provider == null || renderers == null)
            {
                return;
            }

            _renderers.AddRange(renderers);
            _providers.Add(provider);
        }

        public IEnumerable<IRenderer> Renderers
        {
            get { return _renderers; }
        }

        #endregion

        #region Implemented Interfaces

        #region IDisposable

        public void Dispose()
        {
            lock (_lock)
            {
                // The flag makes any second Dispose a no-op, so ReleaseLock runs at most once per
                // added entry.
                if (!_isDisposed) {
                    _isDisposed = true;
                    _providers.ForEach(x =>
                    {
                        x.ReleaseLock();
                    });
                }
            }
        }

        #endregion
        #endregion
    }
}
