/*
 * Measurement shapes; None is zero, so it is the default value.
 */
namespace ObneNex.Interfaces
{
	public enum MeasurementMode
	{
		None = 0,
		Point = 1,
		Line = 2,
		Multiline = 3,
		Polygon = 4,
		HeightLine = 5,
		Rectangle = 6,
		Arc = 7,
		Grid = 8
	}
}
