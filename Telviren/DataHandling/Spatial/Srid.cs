/*
 * Holds named SRID constants for spatial criteria; WGS84 is 4326.
 */
namespace Telviren.DataHandling.Spatial
{
	public static class Srid
	{
		public const int WGS84 = 4326;
	}
}
