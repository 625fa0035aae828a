/*
 * Payload of a selection change, holding the whole selected list with a helper that picks features
 * per layer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core.Layers.Interfaces;
using NetTopologySuite.Features;

namespace ObneNex.Interfaces
{
	public class SelectedFeaturesChangedEventArgs : EventArgs
	{
		public List<ISelectedFeature> SelectedFeatures { get; private set; }

		public SelectedFeaturesChangedEventArgs(List<ISelectedFeature> selectedFeatures)
		{
			 SelectedFeatures = selectedFeatures;
		}

		public IEnumerable<Feature> FeaturesForLayer(ILayer layer)
		{
			// Layers match by reference, so only the same layer instance counts. The query is lazy
			// and reads the stored list each time it is enumerated.
			return SelectedFeatures.Where(x => ReferenceEquals(x.ContainingLayer, layer))
				.Select(x => x.Feature);
		}
	}
}
