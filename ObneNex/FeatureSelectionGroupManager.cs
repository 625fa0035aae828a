/*
 * Keeps named feature selection managers in one dictionary, and the entry under the key "default"
 * acts as the active selection. Copy(name) saves the default selection into a named group, and
 * Read(name) loads a named group back into the default. Both methods create an empty group when
 * the name is unknown, clear the target first, and then add each feature from the source. All
 * dictionary access happens under a lock on the dictionary. Default must be set before Read or
 * Copy(name) can succeed.
 */
namespace ObneNex
{
    using System;
    using System.Collections.Generic;

    using ObneNex.Interfaces;

    /// <summary>
    /// The FeatureSelectionGroupManager class.
    /// </summary>
    public class FeatureSelectionGroupManager : IFeatureSelectionGroupManager
    {
        private static string DEFAULT = "default";

        /// <summary>
        /// The _managers.
        /// </summary>
        private Dictionary<string, IFeatureSelectionManager> _managers = new Dictionary<string, IFeatureSelectionManager>();

        /// <summary>
        /// Gets or sets the default.
        /// </summary>
        public IFeatureSelectionManager Default
        {
            // Throws KeyNotFoundException when no default manager has been set yet. Read and
            // Copy(name) catch this and return false.
            get
            {
                lock (this._managers)
                {
                    return this._managers[DEFAULT];
                }
            }
            set
            {
                lock (this._managers)
                {
                    if (this._managers.ContainsKey(DEFAULT))
                    {
                        this._managers[DEFAULT] = value;
                    }
                    else
                    {
                        this._managers.Add(DEFAULT, value);
                    }
                }
            }
        }

        /// <summary>
        /// The try get group.
        /// </summary>
        /// <param name="name">
        /// The name.
        /// </param>
        /// <param name="manager">
        /// The manager.
        /// </param>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        public bool TryGetGroup(string name, out IFeatureSelectionManager manager)
        {
            lock (this._managers)
            {
                // Returns false and a null manager for an unknown name. A null name makes
                // TryGetValue throw ArgumentNullException, and nothing here catches it.
                return this._managers.TryGetValue(name, out manager);
            }
        }

        /// <summary>
        /// The copy.
        /// </summary>
        /// <param name="source">
        /// The source.
        /// </param>
        /// <param name="destination">
        /// The destination.
        /// </param>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        public bool Copy(IFeatureSelectionManager source, IFeatureSelectionManager destination)
        {
            // A null on either side gives false without touching the destination.
            if (source == null || destination == null)
            {
                return false;
            }

            try
            {
                // With a FeatureSelectionManager source, SelectedFeatures hands back a copy, so
                // this loop is not disturbed if the source changes while copying.
                foreach (var feature in source.SelectedFeatures)
                {
                    destination.AddToSelection(feature.ContainingLayer, feature.Feature);
                }
            }
            catch (Exception e)
            {
                // Features added before the failure stay in the destination. The caller only sees
                // false.
                Console.WriteLine(e);
                return false;
            }

            return true;
        }

        /// <summary>
        /// The read.
        /// </summary>
        /// <param name="name">
        /// The name.
        /// </param>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        public bool Read(string name)
        {
            lock (this._managers)
            {
                try
                {
                    // Reading Default takes the lock this method already holds, which Monitor
                    // allows on the same thread.
                    var dest = this.Default;
                    IFeatureSelectionManager source = null;
                    if (!this._managers.TryGetValue(name, out source))
                    {
                        // An unknown name is registered as a new empty group. Reading it therefore
                        // leaves the default selection empty and still returns true.
                        source = new FeatureSelectionManager();
                        this._managers.Add(name, source);
                    }
                    // Clearing first makes the default hold exactly the group's features
                    // afterwards, rather than a union with what it held before.
                    dest.ClearSelection();
                    return this.Copy(source, dest);
                }
                catch (Exception e)
                {
                    Console.WriteLine(e);
                    return false;
                }
            }
        }

        /// <summary>
        /// The copy.
        /// </summary>
        /// <param name="name">
        /// The name.
        /// </param>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        public bool Copy(string name)
        {
            lock (this._managers)
            {
                try
                {
                    var source = this.Default;
                    IFeatureSelectionManager dest = null;
                    // A new name creates its group here. An existing name has its previous
                    // contents overwritten, because of the clear below.
                    if (!this._managers.TryGetValue(name, out dest))
                    {
                        dest = new FeatureSelectionManager();
                        this._managers.Add(name, dest);
                    }
                    dest.ClearSelection();
                    return this.Copy(source, dest);
                }
                catch (Exception e)
                {
                    Console.WriteLine(e);
                    return false;
                }
            }
        }
    }
}
