/*
 * A BruTile file cache that also exposes the directory it was built with as a read-only property.
 */
using BruTile;
using BruTile.Cache;

namespace Core.Maps.SMap
{
    internal class TelvirenFileCache : FileCache
    {
        public string Directory { get; private set; }

        public TelvirenFileCache(string directory, string format) : base(directory, format)
        {
            Directory = directory;
        }
    }
}
