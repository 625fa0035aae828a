/*
 * Extends BruTile's web tile provider with a Cache property that returns the MultiCache passed to
 * the constructor; the base receives the same cache.
 */
using BruTile.Cache;
using BruTile.Web;

namespace Core.Maps.SMap
{
    class TelvirenWebTileProvider : WebTileProvider, Smap.ICachedWebTileProvider
    {
        private readonly MultiCache _cache;
        public MultiCache Cache
        {
            get { return _cache; }
        }
        public TelvirenWebTileProvider(IRequest request, MultiCache cache) : base(request, cache)
        {
            _cache = cache;
        }
        /// <summary>
        /// Like the other constructor, but it also passes HTTP request settings to the base.
        /// </summary>
        public TelvirenWebTileProvider(IRequest request, MultiCache cache, string userAgent, string referer, bool keepAlive)
            : base(request, cache, userAgent, referer, keepAlive)
        {
            this._cache = cache;
        }
    }
}
