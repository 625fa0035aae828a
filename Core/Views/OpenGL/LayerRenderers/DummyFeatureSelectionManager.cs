/*
 * Implements IFeatureSelectionManager while keeping no selection at all. Every call that would
 * change the selection does nothing, and IsSelected always returns false. Every query returns a
 * new empty list, so callers can enumerate the results without null checks.
 */
using System;
using System.Collections.Generic;
using Core.Layers.Interfaces;
using ObneNex.Interfaces;
using NetTopologySuite.Features;

namespace Core.Views.OpenGL.LayerRenderers
{
    /// <summary>
    /// This is used as placeholder for renderers that are created outside of the normal scope of the application.
    /// </summary>
    internal class DummyFeatureSelectionManager : IFeatureSelectionManager
    {
        /// <summary>
        /// The event is never raised here, so handlers attached to it are never called.
        /// </summary>
        public event EventHandler<SelectedFeaturesChangedEventArgs> SelectedFeaturesChanged;

        public IEnumerable<ISelectedFeature> SelectedFeatures
        {
            get { return new List<ISelectedFeature>(); }
        }

        public void AddToSelection(ILayer layer, Feature feature)
        {
        }

        /// <summary>
        /// Like every mutator here, this ignores its arguments, including an empty params array. A
        /// later IsSelected on the same feature still returns false.
        /// </summary>
        public void RemoveFromSelection(params Feature[] features)
        {
        }

        public void RemoveFromSelection(IEnumerable<Feature> features)
        {
        }

        public void RemoveFromSelection(IEnumerable<ISelectedFeature> features)
        {
        }

        public void ToggleSelection(ILayer layer, Feature feature)
        {
        }

        public void ToggleSelection(ILayer layer, IEnumerable<Feature> features)
        {
        }

        public bool IsSelected(Feature feature)
        {
            return false;
        }

        public void ClearSelection()
        {
        }

        /// <summary>
        /// The layer argument is ignored; the result is empty for any layer, including null.
        /// </summary>
        public IEnumerable<Feature> GetSelectedFeaturesForLayer(ILayer Layer)
        {
            return new List<Feature>();
        }

        public void SetSelection(ILayer layer, IEnumerable<Feature> features)
        {
        }

        public IEnumerable<Feature> GetSelectedFeatures()
        {
            return new List<Feature>();
        }

        public void SetSelection(IEnumerable<ILayerFeature> features)
        {
        }

        public void ToggleSelection(IEnumerable<ILayerFeature> features)
        {
        }
    }
}
