// Stand-in for the GoogleMapsApi client of Google's geocoding web service: no server is
// reachable here, so the network is never contacted and every query answers ZERO_RESULTS.
using System.Collections.Generic;
using GoogleMapsApi.Entities.Geocoding.Request;
using GoogleMapsApi.Entities.Geocoding.Response;

namespace GoogleMapsApi
{
    /// <summary>The entry points of the client.</summary>
    public static class GoogleMaps
    {
        /// <summary>The geocoding service.</summary>
        public static GeocodingEngine Geocode { get; } = new GeocodingEngine();
    }

    /// <summary>Answers geocoding requests.</summary>
    public class GeocodingEngine
    {
        /// <summary>Returns a response with status ZERO_RESULTS and no results.</summary>
        public GeocodingResponse Query(GeocodingRequest request)
        {
            return new GeocodingResponse { Status = Status.ZERO_RESULTS };
        }
    }
}

namespace GoogleMapsApi.Entities.Common
{
    /// <summary>A WGS84 position.</summary>
    public class Location
    {
        public double Latitude { get; set; }

        public double Longitude { get; set; }

        public Location(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }
    }
}

namespace GoogleMapsApi.Entities.Geocoding.Request
{
    /// <summary>A (reverse) geocoding request.</summary>
    public class GeocodingRequest
    {
        /// <summary>The position to find an address for.</summary>
        public GoogleMapsApi.Entities.Common.Location Location { get; set; }
    }
}

namespace GoogleMapsApi.Entities.Geocoding.Response
{
    /// <summary>The service's answer status.</summary>
    public enum Status
    {
        OK,
        ZERO_RESULTS
    }

    /// <summary>One found address.</summary>
    public class Result
    {
        public string FormattedAddress { get; set; }
    }

    /// <summary>The answer to a geocoding request.</summary>
    public class GeocodingResponse
    {
        public Status Status { get; set; }

        public IEnumerable<Result> Results { get; set; } = new List<Result>();
    }
}
