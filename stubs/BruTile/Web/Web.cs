// Stand-in for BruTile 0.x: web tile requests and providers. No tile server is reachable, so a
// provider gives only the tiles its cache holds and fetches nothing.
using System;
using System.Collections.Generic;
using System.Text;
using BruTile.Cache;
using BruTile.PreDefined;

namespace BruTile.Web
{
    /// <summary>Builds the address of a tile.</summary>
    public interface IRequest
    {
        Uri GetUri(TileInfo info);
    }

    /// <summary>Gives tiles from its cache; fetching from the web is not done.</summary>
    public class WebTileProvider : ITileProvider
    {
        private readonly ITileCache<byte[]> _cache;

        /// <summary>Uses the request and cache.</summary>
        public WebTileProvider(IRequest request, ITileCache<byte[]> fileCache)
            : this(request, fileCache, null, null, false)
        {
        }

        /// <summary>Uses the request and cache; the HTTP settings are kept but not used.</summary>
        public WebTileProvider(IRequest request, ITileCache<byte[]> fileCache, string userAgent, string referer, bool keepAlive)
        {
            Request = request;
            _cache = fileCache;
            UserAgent = userAgent;
            Referer = referer;
            KeepAlive = keepAlive;
        }

        public IRequest Request { get; private set; }

        public string UserAgent { get; private set; }

        public string Referer { get; private set; }

        public bool KeepAlive { get; private set; }

        /// <summary>The cached tile, or null.</summary>
        public byte[] GetTile(TileInfo tileInfo)
        {
            return _cache == null ? null : _cache.Find(tileInfo.Index);
        }
    }

    /// <summary>The Google map layers.</summary>
    public enum GoogleMapType
    {
        GoogleMap,
        GoogleSatellite,
        GoogleLabels,
        GoogleTerrain
    }

    /// <summary>Addresses Google map tiles.</summary>
    public class GoogleRequest : IRequest
    {
        public GoogleRequest(GoogleMapType mapType)
        {
            MapType = mapType;
        }

        public GoogleMapType MapType { get; private set; }

        public Uri GetUri(TileInfo info)
        {
            var layer = MapType == GoogleMapType.GoogleSatellite ? "s" : MapType == GoogleMapType.GoogleLabels ? "h"
                : MapType == GoogleMapType.GoogleTerrain ? "p" : "m";
            return new Uri(string.Format("http://mt{0}.google.com/vt/lyrs={1}&x={2}&y={3}&z={4}",
                (info.Index.Col + info.Index.Row) % 4, layer, info.Index.Col, info.Index.Row, info.Index.Level));
        }
    }

    /// <summary>Google tiles through a cache, in the spherical Mercator schema.</summary>
    [Serializable]
    public class GoogleTileSource : ITileSource
    {
        public GoogleTileSource(GoogleRequest request, ITileCache<byte[]> fileCache)
        {
            Provider = new WebTileProvider(request, fileCache);
            Schema = new SphericalMercatorInvertedWorldSchema();
        }

        public ITileProvider Provider { get; private set; }

        public ITileSchema Schema { get; private set; }
    }

    /// <summary>Addresses tiles as &lt;base&gt;/&lt;level&gt;/&lt;col&gt;/&lt;row&gt;.&lt;format&gt;.</summary>
    public class TmsRequest : IRequest
    {
        private readonly Uri _baseUrl;
        private readonly string _format;

        public TmsRequest(Uri baseUrl, string imageFormat, IDictionary<string, string> customParameters)
        {
            _baseUrl = baseUrl;
            _format = imageFormat;
        }

        public Uri GetUri(TileInfo info)
        {
            return new Uri(string.Format("{0}/{1}/{2}/{3}.{4}", _baseUrl.AbsoluteUri.TrimEnd('/'),
                info.Index.Level, info.Index.Col, info.Index.Row, _format));
        }
    }

    /// <summary>The Bing map layers.</summary>
    public enum BingMapType
    {
        Roads,
        Aerial,
        Hybrid
    }

    /// <summary>Addresses Bing tiles by quadkey.</summary>
    public class BingRequest : IRequest
    {
        /// <summary>Address pattern of the Bing tile servers.</summary>
        public const string UrlBing = "http://t{S}.tiles.virtualearth.net/tiles/{mapType}{QuadKey}.jpeg?g=517&token={UserKey}";

        /// <summary>Address pattern of the Bing staging servers.</summary>
        public const string UrlBingStaging = "http://t{S}.staging.tiles.virtualearth.net/tiles/{mapType}{QuadKey}.jpeg?g=517&token={UserKey}";

        private readonly string _url;
        private readonly string _token;
        private readonly BingMapType _mapType;

        public BingRequest(string baseUrl, string token, BingMapType mapType)
        {
            _url = baseUrl;
            _token = token;
            _mapType = mapType;
        }

        public Uri GetUri(TileInfo info)
        {
            var key = new StringBuilder();
            for (var i = info.Index.Level; i > 0; i--)
            {
                var mask = 1 << (i - 1);
                key.Append((char)('0' + ((info.Index.Col & mask) != 0 ? 1 : 0) + ((info.Index.Row & mask) != 0 ? 2 : 0)));
            }
            var type = _mapType == BingMapType.Aerial ? "a" : _mapType == BingMapType.Hybrid ? "h" : "r";
            return new Uri(_url.Replace("{S}", key.Length == 0 ? "0" : key[key.Length - 1].ToString()).Replace("{mapType}", type)
                .Replace("{QuadKey}", key.ToString()).Replace("{UserKey}", _token));
        }
    }

    /// <summary>The Bing schema: spherical Mercator with JPEG tiles.</summary>
    [Serializable]
    public class BingSchema : SphericalMercatorInvertedWorldSchema
    {
        public BingSchema()
        {
            Format = "jpg";
        }
    }
}
