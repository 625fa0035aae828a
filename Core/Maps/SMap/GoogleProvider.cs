/*
 * Builds a Google tile layer for one map type: the request goes into a cached Google source, that
 * source into a tile source adapter, and the layer is named after the type.
 */
using BruTile.Cache;
using BruTile.Web;
using Core.Maps.SMap.LayerProviders;
using Core.Maps.Smap;

namespace Core.Maps.SMap
{
    static class GoogleProvider
    {
        public static TelvirenTileLayer Create(GoogleMapType type, MultiCache cache)
        {
            GoogleRequest request = new GoogleRequest(type);
            TelvirenGoogleTileSource src = new TelvirenGoogleTileSource(request, cache);
            TelvirenTileSource hts = new TelvirenTileSource(src);
            return new TelvirenTileLayer(hts, type.ToString());
        }
    }
}
