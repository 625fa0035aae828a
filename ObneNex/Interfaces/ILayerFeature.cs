/*
 * Pairs a feature with the layer that holds it.
 */
using Core.Layers.Interfaces;
using NetTopologySuite.Features;

namespace ObneNex.Interfaces
{
	public interface ILayerFeature
	{
		Feature Feature { get; }
		ILayer Layer { get; }
	}
}
