/*
 * A selected feature with its containing layer; implementations of IEquatable decide when two
 * entries match.
 */
using System;
using Core.Layers.Interfaces;
using NetTopologySuite.Features;

namespace ObneNex.Interfaces
{
	public interface ISelectedFeature:IEquatable<ISelectedFeature>
	{
		ILayer ContainingLayer { get; }
		Feature Feature { get; }
	}
}
