/*
 * Geography values carry a spatial reference id, and a point adds latitude and longitude.
 */
namespace Telviren.DataHandling.Interfaces.Data
{
    public interface IGeography
    {
        int Srid { get; set; }
    }

    public interface IPoint : IGeography
    {
        double Latitude { get; set; }
        double Longitude { get; set; }
    }
}
