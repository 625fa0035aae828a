/*
 * Tells click handlers whether a feature was clicked in the sphere view or on the map.
 */
namespace ObneNex.Interfaces
{
	public enum FeatureClickSource
	{
		Sphere,
		Map
	}
}
