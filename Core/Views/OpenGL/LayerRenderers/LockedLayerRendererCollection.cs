/*
 * Collects renderers together with the provider entries that supplied them. On Dispose it releases
 * each provider's lock, and because _isDisposed is checked under _lock, a second Dispose returns
 * without releasing the locks again.
 */
using System.Collections.Generic;
using Core.Layers.Interfaces;

namespace Core.Views.OpenGL.LayerRenderers
{
    public class LockedLayerRendererCollection : ILockedLayerRendererCollection
    {
        bool _isDisposed;
        
        List<ILayerRenderer> _renderers = new List<ILayerRenderer>();
        List<ILayerRenderProviderEntry> _providers = new List<ILayerRenderProviderEntry>();

        object _lock = new object();

        public LockedLayerRendererCollection() { }
        
        public void Add(ILayerRenderProviderEntry provider, IEnumerable<ILayerRenderer> renderers)
        {
            // Skipping both when either is null means a provider is stored only together with its
            // renderers.
            if(provider == null || renderers == null) { return; }


            _renderers.AddRange(renderers);
            _providers.Add(provider);
        }

        public IEnumerable<IRenderer> Renderers
        {
            // Returns the live list, so renderers added later show up through this property.
            get { return _renderers; }
        }

        public void Dispose()
        {
            lock(_lock)
            {
                if (_isDisposed) { return; }
                _isDisposed = true;

                _providers.ForEach(x => x.ReleaseLock());
            }
        }
    }
}
