namespace Telviren.SDK.Interfaces.Messages.Coordinates
{
    /// <summary>
    /// A WGS84 position in degrees; a value is null when the source did not give it.
    /// </summary>
    public interface IGeographicCoordinate
    {
        double? Latitude { get; }

        double? Longitude { get; }

        double? Altitude { get; }
    }
}
