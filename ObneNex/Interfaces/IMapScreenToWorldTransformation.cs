/*
 * Converts a screen point on the map into a world coordinate.
 */
using System.Drawing;
using GeoAPI.Geometries;

namespace ObneNex.Interfaces
{
	public interface IMapScreenToWorldTransformation
	{
		Coordinate ScreenToWorld(Point screenCoodinate);
	}
}
