/*
 * Holds the current selection as a list of (layer, feature) pairs guarded by a
 * ReaderWriterLockSlim, and raises SelectedFeaturesChanged after changes. Each mutating method
 * takes the write lock, edits the list, releases the lock and only then raises the event.
 * Subscribers get a copy of the list built under a read lock. Readers likewise receive fresh lists
 * rather than the live one, so callers can enumerate without holding any lock. The nested
 * SelectedFeature type defines pair identity, which the list's Contains and Remove use to decide
 * duplicates and toggles.
 */
namespace ObneNex
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using Core.Layers.Interfaces;
    using Core.Utils.Gis;
    using GeoAPI.Geometries;
    using ObneNex.Interfaces;
    using NetTopologySuite.Features;

    /// <summary>
    /// The FeatureSelectionManager class.
    /// </summary>
    internal class FeatureSelectionManager : IFeatureSelectionManager
    {
        /// <summary>
        /// Pairs a feature with the layer it was selected in. Two instances are equal when both
        /// their Feature and ContainingLayer compare equal with ==.
        /// </summary>
        public class SelectedFeature : ISelectedFeature, IEquatable<ISelectedFeature>, IEquatable<SelectedFeature>
        {
            public ILayer ContainingLayer { get; private set; }
            public Feature Feature { get; private set; }

            public SelectedFeature(ILayer layer, Feature feature)
            {
                ContainingLayer = layer;
                Feature = feature;
            }

            public bool Equals(ISelectedFeature other)
            {
                return other.Feature == Feature && ContainingLayer == other.ContainingLayer;
            }

            /// <summary>
            /// Combines both parts as (17 * 23 + layerHash) * 23 + featureHash, using 0 for a null
            /// part, so equal pairs hash alike.
            /// </summary>
            public override int GetHashCode()
            {
                int hash = 17;
                hash = hash * 23 + (ContainingLayer != null ? ContainingLayer.GetHashCode() : 0);
                hash = hash * 23 + (Feature != null ? Feature.GetHashCode() : 0);
                return hash;
            }

            /// <summary>
            /// List&lt;SelectedFeature&gt;.Contains and Remove reach this overload through the
            /// default equality comparer, because Equals(object) is not overridden.
            /// </summary>
            public bool Equals(SelectedFeature other)
            {
                return Equals((ISelectedFeature)other);
            }
        }

        #region Constructors and Destructors

        /// <summary>
        /// The selected features.
        /// </summary>
        private readonly List<SelectedFeature> _selectedFeatures = new List<SelectedFeature>();

        /// <summary>
        /// Locks to guarantee thread safety when we read or write the selected features list.
        /// </summary>
        private readonly ReaderWriterLockSlim _selectedFeaturesLock = new ReaderWriterLockSlim();
        #endregion

        #region Public Events

        /// <summary>
        /// The selection changed.
        /// </summary>
        public event EventHandler<SelectedFeaturesChangedEventArgs> SelectedFeaturesChanged;

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the selected features.
        /// </summary>
        public IEnumerable<ISelectedFeature> SelectedFeatures
        {
            get
            {
                _selectedFeaturesLock.EnterReadLock();
                try
                {
                    // Returns a copy so callers can enumerate after the read lock is released.
                    return new List<ISelectedFeature>(_selectedFeatures);
                }
                finally
                {
                    _selectedFeaturesLock.ExitReadLock();
                }
            }
        }

        #endregion

        #region Public Methods and Operators

        private void OnSelectedFeaturesChanged()
        {
            // Copying the delegate first keeps the null check and the call on the same set of
            // subscribers.
            var handler = SelectedFeaturesChanged;
            if (handler != null)
            {
                List<ISelectedFeature> features = null;
                _selectedFeaturesLock.EnterReadLock();
                try
                {
                    // The snapshot is taken under a read lock, so the handlers see a consistent
                    // list even if another thread is editing.
                    features = new List<ISelectedFeature>(_selectedFeatures);
                }
                finally
                {
                    _selectedFeaturesLock.ExitReadLock();
                }
                
                // The handler runs outside any lock. The lock uses default settings, which forbid
                // recursion, so a handler calling back into this manager while a lock was held
                // would throw LockRecursionException.
                handler(this, new SelectedFeaturesChangedEventArgs(features));
            }
        }

        /// <summary>
        /// The remove from selection.
        /// </summary>
        /// <param name="features">
        /// The features.
        /// </param>
        public void RemoveFromSelection(params Feature[] features)
        {
            // A null array makes ToList throw ArgumentNullException.
            RemoveFromSelection(features.ToList());
        }

        /// <summary>
        /// The remove from selection.
        /// </summary>
        /// <param name="features">The features.</param>
        public void RemoveFromSelection(IEnumerable<Feature> features)
        {
            var removed = false;
            // The input is materialised before taking the lock, so a lazy sequence is never
            // enumerated while the write lock is held.
            var featuresList = features.ToList();
            _selectedFeaturesLock.EnterWriteLock();
            try
            {
                // Matches on the feature only, so a feature selected under several layers is
                // removed from all of them. The event fires only if at least one entry was
                // removed.
                removed = _selectedFeatures.RemoveAll(x => featuresList.Contains(x.Feature)) > 0;
            }
            finally
            {
                _selectedFeaturesLock.ExitWriteLock();
            }
            
            if (removed)
            {
                OnSelectedFeaturesChanged();
            }
        }

        public void RemoveFromSelection(IEnumerable<ISelectedFeature> features)
        {
            var removed = false;
            var featuresList = features.ToList();
            _selectedFeaturesLock.EnterWriteLock();
            try
            {
                // Here both layer and feature must match. Null entries in the input are skipped.
                removed = _selectedFeatures.RemoveAll(x => featuresList.Any(f => f != null && x.Equals(f))) > 0;
            }
            finally
            {
                _selectedFeaturesLock.ExitWriteLock();
            }

            if (removed)
            {
                OnSelectedFeaturesChanged();
            }
        }

        /// <summary>
        /// The is selected.
        /// </summary>
        /// <param name="feature">
        /// The feature.
        /// </param>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        public bool IsSelected(Feature feature)
        {
            _selectedFeaturesLock.EnterReadLock();
            try
            {
                // True if the feature is selected under any layer.
                return _selectedFeatures.Any(x => x.Feature == feature);
            }
            finally
            {
                _selectedFeaturesLock.ExitReadLock();
            }
        }

        /// <summary>
        /// The add to selection.
        /// </summary>
        /// <param name="layer">The layer.</param>
        /// <param name="feature">The feature.</param>
        public void AddToSelection(ILayer layer, Feature feature)
        {
            var changedSelection = false;

            var selectedFeature = new SelectedFeature(layer, feature);
            _selectedFeaturesLock.EnterWriteLock();
            try
            {
                // A pair already present is ignored and raises no event. The same feature under a
                // different layer counts as a new entry.
                if (!_selectedFeatures.Contains(selectedFeature))
                {
                    _selectedFeatures.Add(selectedFeature);
                    changedSelection = true;
                }
            }
            finally
            {
                _selectedFeaturesLock.ExitWriteLock();
            }
            
            if (changedSelection)
            {
                OnSelectedFeaturesChanged();
            }
        }

        public void ToggleSelection(ILayer layer, IEnumerable<Feature> features)
        {
            // Wraps each feature with the layer and defers to the ILayerFeature overload, which
            // materialises the sequence before locking.
            ToggleSelection(features.Select(x => new LayerFeature(x, layer)));
        }

        public void ToggleSelection(ILayer layer, Feature feature)
        {
            ToggleSelection(layer, new List<Feature> { feature });
        }

        /// <summary>
        /// The clear selection.
        /// </summary>
        public void ClearSelection()
        {
            var changedSelection = false;
            _selectedFeaturesLock.EnterWriteLock();
            try
            {
                // Clearing an already empty selection raises no event.
                changedSelection = _selectedFeatures.Count > 0;
                _selectedFeatures.Clear();
            }
            finally
            {
                _selectedFeaturesLock.ExitWriteLock();
            }
            
            if (changedSelection)
            {
                OnSelectedFeaturesChanged();
            }
        }

        /// <summary>
        /// The get selected features for layer.
        /// </summary>
        /// <param name="Layer">
        /// The layer.
        /// </param>
        /// <returns>
        /// The <see cref="T:List`1"/>.
        /// </returns>
        public IEnumerable<Feature> GetSelectedFeaturesForLayer(ILayer Layer)
        {
            List<Feature> selected;

            _selectedFeaturesLock.EnterReadLock();
            try
            {
                // Layers compare with == on the interface, so only entries holding this same layer
                // reference are returned.
                selected = new List<Feature>(_selectedFeatures.Where(x => x.ContainingLayer == Layer).Select(x => x.Feature));
            }
            finally
            {
                _selectedFeaturesLock.ExitReadLock();
            }

            return selected;
        }

        public void SetSelection(IEnumerable<ILayerFeature> features)
        {
            bool changedSelection = false;
            _selectedFeaturesLock.EnterWriteLock();
            try {
                // Unlike the other guarded mutators, this always reports a change. The event
                // therefore fires even when the new selection equals the old one or is empty.
                changedSelection = true;
                _selectedFeatures.Clear();
                // The input is enumerated inside the write lock, and duplicates are kept as given.
                // If enumeration throws, the list is already cleared, the finally block releases
                // the lock, and no event is raised.
                _selectedFeatures.AddRange(features.Select(x => new SelectedFeature(x.Layer, x.Feature)));
            }
            finally {
                _selectedFeaturesLock.ExitWriteLock();
            }
            if (changedSelection)
            {
                OnSelectedFeaturesChanged();
            }
        }

        public void SetSelection(ILayer layer, IEnumerable<Feature> features)
        {
            // The projection stays lazy, so it runs inside the other overload's write lock.
            SetSelection(features.Select(x => new LayerFeature(x, layer)));
        }

        public IEnumerable<Feature> GetSelectedFeatures()
        {
            _selectedFeaturesLock.EnterReadLock();
            try
            {
                // A feature selected under several layers appears once per layer.
                return new List<Feature>(_selectedFeatures.Select(x => x.Feature));
            }
            finally
            {
                _selectedFeaturesLock.ExitReadLock();
            }
        }

        public void ToggleSelection(IEnumerable<ILayerFeature> features)
        {
            // Materialised before locking. Items flip in input order, so a pair listed twice ends
            // where it started: an unselected A in [A, A] is added and then removed.
            var selectedFeatures = features.Select(x => new SelectedFeature(x.Layer, x.Feature)).ToList();
            _selectedFeaturesLock.EnterWriteLock();
            try
            {
                foreach (var selectedFeature in selectedFeatures)
                {
                    if (!_selectedFeatures.Contains(selectedFeature))
                    {
                        _selectedFeatures.Add(selectedFeature);
                    }
                    else
                    {
                        _selectedFeatures.Remove(selectedFeature);
                    }
                }
            }
            finally
            {
                _selectedFeaturesLock.ExitWriteLock();
            }
            
            // Raised after every call, even when the input was empty or nothing changed overall.
            OnSelectedFeaturesChanged();
        }
        #endregion
    }
}
