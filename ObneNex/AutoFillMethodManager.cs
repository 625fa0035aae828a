/*
 * Keeps a thread-safe registry of auto-fill methods keyed by name. Both registration overloads go
 * through one locked dictionary write, so re-registering a name replaces the earlier method. The
 * two RegisteredMethods views copy the contents under the same lock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObneNex.Interfaces;

namespace ObneNex
{
    internal class AutoFillMethodManager : IAutoFillMethodManager
    {
        private readonly object _lock = new object();
        /// <summary>
        /// Key is the method's Name. The registration overload that takes an AutoFillMethod rejects
        /// null or empty names, so every key here is non-empty.
        /// </summary>
        private readonly Dictionary<string, AutoFillMethod> _methods = new Dictionary<string, AutoFillMethod>();

        public IEnumerable<KeyValuePair<string, AutoFillMethod>> RegisteredMethods
        {
            get
            {
                lock (_lock)
                {
                    // ToList copies the entries while the lock is held. Callers then enumerate a
                    // snapshot, and later registrations cannot disturb it.
                    return _methods.ToList();
                }
            }
        }

        IEnumerable<AutoFillMethod> IAutoFillMethodManager.RegisteredMethods
        {
            get
            {
                lock (_lock)
                {
                    // The interface view returns only the methods, copied under the lock like the
                    // public view.
                    return _methods.Values.ToList();
                }
            }
        }

        public void RegisterAutoFillMethod(string name, AutoFillMethodDelegate method, bool newOnly)
        {
            RegisterAutoFillMethod(new AutoFillMethod(name, method, newOnly));
        }

        public void RegisterAutoFillMethod(AutoFillMethod method)
        {
            if (method == null)
            {
                throw new ArgumentNullException("method");
            }
            if (string.IsNullOrEmpty(method.Name))
            {
                throw new ArgumentException("method.Name cannot be null or empty");
            }

            lock (_lock)
            {
                // The indexer overwrites an existing entry, so the last registration under a given
                // name wins.
                _methods[method.Name] = method;
            }
        }
    }
}
