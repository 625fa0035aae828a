/*
 * Tracks which features are selected and the layer each belongs to, and raises
 * SelectedFeaturesChanged with the resulting list. A selection can be built one feature at a time,
 * replaced per layer or from layer features, trimmed by feature or by selected-feature entry,
 * toggled, or cleared.
 */
using System;
using System.Collections.Generic;
using Core.Layers.Interfaces;
using NetTopologySuite.Features;

namespace ObneNex.Interfaces
{
	public interface IFeatureSelectionManager
	{
		#region event

		event EventHandler<SelectedFeaturesChangedEventArgs> SelectedFeaturesChanged;

		#endregion

		IEnumerable<ISelectedFeature> SelectedFeatures { get; }

		void AddToSelection(ILayer layer, Feature feature);
		void RemoveFromSelection(params Feature[] features);
		void RemoveFromSelection(IEnumerable<Feature> features);
		void RemoveFromSelection(IEnumerable<ISelectedFeature> features);
		void SetSelection(ILayer layer, IEnumerable<Feature> features);
		void SetSelection(IEnumerable<ILayerFeature> features);
		bool IsSelected(Feature feature);
		void ClearSelection();

		IEnumerable<Feature> GetSelectedFeaturesForLayer(ILayer Layer);
		IEnumerable<Feature> GetSelectedFeatures();

		void ToggleSelection(IEnumerable<ILayerFeature> features);
	}
}
