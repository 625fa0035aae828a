/*
 * Combines several BruTile tile caches into one. Add and Remove go to every registered cache,
 * while Find tries caches in the order they were added and returns the first hit. Caches hands out
 * a copy of the list, so callers can enumerate it while caches are added or removed.
 */
using System.Collections.Generic;
using System.Linq;
using BruTile.Cache;

namespace Core.Maps.SMap
{
    class MultiCache : ITileCache<byte[]>
    {
        public IEnumerable<ITileCache<byte[]>> Caches { get { return _caches.ToList(); } } 
        private readonly List<ITileCache<byte[]>> _caches = new List<ITileCache<byte[]>>();

        public MultiCache()
        {
        }
        public MultiCache(ITileCache<byte[]> initialCache)
        {
            AddCache(initialCache);
        }

        public void AddCache(ITileCache<byte[]> cache)
        {
            _caches.Add(cache);
        }

        public void RemoveCache(ITileCache<byte[]> cache)
        {
            // List.Remove drops only the first matching reference, so a cache added twice stays
            // registered once.
            _caches.Remove(cache);
        }

        public void Add(BruTile.TileIndex index, byte[] image)
        {
            foreach (var cache in _caches)
            {
                cache.Add(index, image);
            }
        }

        /// <summary>
        /// Returns null when no cache holds the tile, including when no cache is registered.
        /// </summary>
        public byte[] Find(BruTile.TileIndex index)
        {
            foreach (var cache in _caches)
            {
                var image = cache.Find(index);
                if (image != null) return image;
            }
            return null;
        }

        public void Remove(BruTile.TileIndex index)
        {
            foreach (var cache in _caches)
            {
                cache.Remove(index);
            }
        }
    }
}
