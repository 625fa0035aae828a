/*
 * Payload of a project feature click, holding the features and the click point.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GeoAPI.Geometries;

namespace ObneNex.Interfaces.Tools
{
	public class TelvirenProjectFeatureClickEventArgs : EventArgs
	{
		public List<ILayerFeature> Features { get; private set; }
		public Coordinate ClickPoint { get; private set; }
		public TelvirenProjectFeatureClickEventArgs(IEnumerable<ILayerFeature> features, Coordinate clickPoint)
		{
			// ToList copies the sequence once, so later changes to the source do not show here;
			// passing null throws.
			Features = features.ToList();
			ClickPoint = clickPoint;
		}
	}
}
