/*
 * Plain mutable point of latitude, longitude and spatial reference id that GeometryHelper reads
 * and writes as WKT.
 */
namespace Telviren.DataHandling.Spatial
{
	using Telviren.DataHandling.Interfaces.Data;

	public class Point : IPoint
	{
		public double Latitude { get; set; }
		public double Longitude { get; set; }

		/// <summary>
		/// Not part of the WKT text, so GeometryHelper leaves it unchanged.
		/// </summary>
		public int Srid { get; set; }

		public Point() { }

		public Point(double lat, double lng, int srid)
		{
			Latitude = lat;
			Longitude = lng;
			Srid = srid;
		}
	}
}
