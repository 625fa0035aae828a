/*
 * Pairs a spherical-Mercator inverted world tile schema with a TelvirenGoogleTileProvider built
 * from the given request and cache, so BruTile sees both through one ITileSource. Both are created
 * once in the constructor and exposed read-only through Schema and Provider.
 */
using System;
using BruTile;
using BruTile.PreDefined;
using BruTile.Web;

namespace Core.Maps.SMap.LayerProviders
{
    [Serializable]
    internal class TelvirenGoogleTileSource : ITileSource
    {
        public const string UserAgent = @"Mozilla/5.0 (Windows; U; Windows NT 6.0; en-US; rv:1.9.1.7) Gecko/20091221 Firefox/3.5.7";
        public const string Referer = @"http://maps.google.com/";

        private readonly SphericalMercatorInvertedWorldSchema _tileSchema;
        private readonly ITileProvider _tileProvider;

        public ITileProvider Provider { get { return _tileProvider; } }
        public ITileSchema Schema { get { return _tileSchema; } }

        public TelvirenGoogleTileSource(GoogleRequest request, MultiCache cache)
        {
            _tileSchema = new SphericalMercatorInvertedWorldSchema();
            _tileProvider = new TelvirenGoogleTileProvider(request, cache);
        }

        /// <summary>
        /// A new default-constructed Extent is returned on each read; the schema's extent is not
        /// used here.
        /// </summary>
        public Extent Extent
        {
            get { return new Extent(); }
        }
    }
}
