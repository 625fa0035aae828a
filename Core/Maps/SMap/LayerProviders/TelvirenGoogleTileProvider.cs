/*
 * Exposes Google tiles through the cached-provider interface by passing each tile request to an
 * inner Google tile source built from the same request and cache.
 */
using BruTile;
using BruTile.Cache;
using BruTile.Web;
using Core.Maps.Smap;

namespace Core.Maps.SMap.LayerProviders
{
    class TelvirenGoogleTileProvider : ICachedWebTileProvider
    {
        private readonly GoogleTileSource _gts;
        private MultiCache _cache;
        
        public TelvirenGoogleTileProvider(GoogleRequest request, MultiCache cache)
        {
            // Cache returns the same MultiCache instance the inner source was given.
            _cache = cache;
            _gts = new GoogleTileSource(request, cache);
        }
        public byte[] GetTile(TileInfo tileInfo)
        {
            return _gts.Provider.GetTile(tileInfo);
        }
        public MultiCache Cache
        {
            get { return _cache; }
        }

    }
}
