/*
 * A world coordinate with an optional tag object; the one-argument constructor leaves Tag null.
 */
using GeoAPI.Geometries;

namespace ObneNex.Interfaces
{
	public class WorldCoordinate
	{
		public Coordinate Coordinate { get; set; }
		public object Tag { get; set; }

		public WorldCoordinate(Coordinate coordinate)
		{
			Coordinate = coordinate;
		}

		public WorldCoordinate(Coordinate coordinate, object tag)
		{
			Coordinate = coordinate;
			Tag = tag;
		}
	}
}
