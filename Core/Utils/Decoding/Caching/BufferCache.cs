/*
 * Wraps a generic dictionary of cached values, offering lookup, indexed get and set, a count and
 * an enumerator, plus a Dispose that disposes disposable keys and values and leaves the cache
 * empty.
 */
using System.Collections.Generic;
using System;

namespace Core.Utils.Decoding.Caching
{

    /// <summary>
    /// Dictionary wrapper class to allow for a dictionary with no predefined types.
    /// </summary>
    public class BufferCache<T1, T2>
    {
        private Dictionary<T1, T2> _cache;

        public BufferCache()
        {
            _cache = new Dictionary<T1, T2>();
        }

        public bool ContainsKey(T1 key)
        {
            return _cache.ContainsKey(key);
        }

        public T2 this[T1 key]
        {
            // Reading a key that is absent throws KeyNotFoundException, so check ContainsKey
            // first.
            get
            {
                return _cache[key];
            }
            // Adds a new entry or overwrites the value of an existing key.
            set
            {
                _cache[key] = value;
            }
        }

        public int Count
        {
            get
            {
                return _cache.Count;
            }
        }

        /// <summary>
        /// The enumerator walks the live dictionary, so changing the cache during enumeration makes
        /// MoveNext throw.
        /// </summary>
        public IEnumerator<KeyValuePair<T1, T2>> Cache()
        {
            return _cache.GetEnumerator();
        }

        public void Dispose()
        {
            var dictionaryEnumerator = _cache.GetEnumerator();
            while(dictionaryEnumerator.MoveNext())
            {
                // Key and value are tested separately, so one entry may dispose both.
                var keyValuePairDisposable = dictionaryEnumerator.Current.Key as IDisposable;
                var valueDisposable = dictionaryEnumerator.Current.Value as IDisposable;
                if(keyValuePairDisposable != null)
                {
                    keyValuePairDisposable.Dispose();
                }
                if(valueDisposable != null)
                {
                    valueDisposable.Dispose();
                }
            }
            _cache.Clear();
            // The instance stays usable after Dispose and starts again with no entries.
            _cache = new Dictionary<T1, T2>();
        }
    }

}
