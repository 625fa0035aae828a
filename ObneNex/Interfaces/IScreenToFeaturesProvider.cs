/*
 * Finds layer features under a point in the sphere view, with or without limiting the search to a
 * given list of layers.
 */
using System.Collections.Generic;
using System.Drawing;
using Core.Layers.Interfaces;

namespace ObneNex.Interfaces
{
	public interface IScreenToFeaturesProvider
	{
		IEnumerable<ILayerFeature> GetFeaturesUnderSpherePoint(Point point);
        IEnumerable<ILayerFeature> GetFeaturesUnderSpherePoint(Point location, List<ILayer> layers);
	}
}
