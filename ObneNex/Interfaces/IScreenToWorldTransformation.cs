/*
 * Maps a yaw, pitch and height, seen from a position, to a world coordinate.
 */
using Core.Layers.Interfaces;

namespace ObneNex.Interfaces
{
	public interface IScreenToWorldTransformation
	{
		WorldCoordinate YawPitchToWorld(IPosition currentPosition, double yaw, double pitch, double height);
	}
}
