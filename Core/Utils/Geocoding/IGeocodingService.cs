/*
 * Declares reverse geocoding by coordinates or point, and address lookup within an envelope.
 */
using GeoAPI.Geometries;

namespace Core.Utils.Geocoding
{
    public interface IGeocodingService
    {
        GeocodingAddress FindAddress(double lat, double lon);

        GeocodingAddress ReverseGeocode(IPoint point);

        IEnvelope Geocode(string address, IEnvelope bounds);
    }
}
