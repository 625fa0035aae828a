/*
 * Computes a string value for one attribute from an entity description and a feature.
 */
using Core.Utils.Types;
using NetTopologySuite.Features;

namespace ObneNex.Interfaces
{
	public delegate string AutoFillMethodDelegate(string attribute, EntityDescription entity, Feature feature);
}
