/*
 * Adapts a tile provider and schema to BruTile's ITileSource while keeping a typed reference to
 * the provider, so its cache stays reachable.
 */
using BruTile;

namespace Core.Maps.SMap
{
    class TelvirenTileSource : ITileSource
    {
        public ITileProvider Provider { get; private set; }
        public ITileSchema Schema { get; private set; }
        public Smap.ICachedWebTileProvider TelvirenWebTileProvider { get; private set; }
        public TelvirenTileSource(Smap.ICachedWebTileProvider tileProvider, ITileSchema tileSchema)
        {
            // One object serves as both the generic provider and the typed one.
            Provider = TelvirenWebTileProvider = tileProvider;
            Schema = tileSchema;
        }
        /// <summary>
        /// Wraps the Google source; the typed provider is non-null only when its provider is a
        /// TelvirenGoogleTileProvider.
        /// </summary>
        public TelvirenTileSource(LayerProviders.TelvirenGoogleTileSource hgts)
        {
            Provider = hgts.Provider;
            Schema = hgts.Schema;
            TelvirenWebTileProvider = hgts.Provider as LayerProviders.TelvirenGoogleTileProvider;
        }
        /// <summary>
        /// Returns a new default Extent on every read; it is not derived from the schema.
        /// </summary>
        public Extent Extent
        {
            get { return new Extent(); }
        }
    }
}
