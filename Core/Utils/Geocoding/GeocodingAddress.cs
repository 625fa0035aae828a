namespace Core.Utils.Geocoding
{
    /// <summary>
    /// An address found by a geocoding service, split into its parts.
    /// </summary>
    public class GeocodingAddress
    {
        /// <summary>
        /// The whole address as the service wrote it.
        /// </summary>
        public string Address { get; set; }

        public string StreetName { get; set; }

        public string StreetNumber { get; set; }

        public string PostalCode { get; set; }

        public string City { get; set; }

        public string Country { get; set; }

        public string CountryCode { get; set; }
    }
}
