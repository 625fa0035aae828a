// Stand-in for BruTile 0.x: tile caches; the file cache keeps tiles as files on disk.
using System.IO;

namespace BruTile.Cache
{
    /// <summary>Stores tiles by index.</summary>
    public interface ITileCache<T>
    {
        void Add(TileIndex index, T image);

        void Remove(TileIndex index);

        /// <summary>The stored tile, or the default value when there is none.</summary>
        T Find(TileIndex index);
    }

    /// <summary>Keeps each tile as the file &lt;directory&gt;/&lt;level&gt;/&lt;col&gt;/&lt;row&gt;.&lt;format&gt;.</summary>
    public class FileCache : ITileCache<byte[]>
    {
        private readonly object _lock = new object();
        private readonly string _directory;
        private readonly string _format;

        /// <summary>Uses the given folder (created if missing) and file extension.</summary>
        public FileCache(string directory, string format)
        {
            _directory = directory;
            _format = format;
            Directory.CreateDirectory(directory);
        }

        public void Add(TileIndex index, byte[] image)
        {
            lock (_lock)
            {
                var file = GetFileName(index);
                Directory.CreateDirectory(Path.GetDirectoryName(file));
                File.WriteAllBytes(file, image);
            }
        }

        public void Remove(TileIndex index)
        {
            lock (_lock)
            {
                var file = GetFileName(index);
                if (File.Exists(file))
                {
                    File.Delete(file);
                }
            }
        }

        public byte[] Find(TileIndex index)
        {
            lock (_lock)
            {
                var file = GetFileName(index);
                return File.Exists(file) ? File.ReadAllBytes(file) : null;
            }
        }

        /// <summary>The file that holds the tile.</summary>
        protected string GetFileName(TileIndex index)
        {
            return Path.Combine(_directory, index.Level.ToString(), index.Col.ToString(), index.Row + "." + _format);
        }
    }
}
