/*
 * Reverse-geocodes coordinates through the OpenStreetMap Nominatim reverse endpoint and parses its
 * XML reply into a GeocodingAddress. FindAddress takes the full address text from the first child
 * of the root and picks road, city, postcode, country and country code by element name from the
 * next sibling. ReverseGeocode accepts only SRID 4326 points and passes Y as latitude and X as
 * longitude.
 */
using System;
using System.Xml;
using GeoAPI.Geometries;

namespace Core.Utils.Geocoding
{
    public class OSMGeocodingService : IGeocodingService
    {
        /// <summary>
        /// Placeholders: {0} latitude and {1} longitude.
        /// </summary>
        private readonly string _requestFormat = "http://nominatim.openstreetmap.org/reverse?format=xml&lat={0}&lon={1}&zoom=18&addressdetails=2";

        public GeocodingAddress FindAddress(double lat, double lon)
        {
            // Culture-dependent ToString; a comma decimal separator is turned into a dot, for
            // example "51,5" becomes "51.5".
            string latitude = lat.ToString().Replace(',', '.');
            string longitude = lon.ToString().Replace(',', '.');

            string requestUrl = string.Format(_requestFormat, latitude, longitude);
            Uri url = new Uri(requestUrl);
            System.Net.WebClient webClient = new System.Net.WebClient();
            var xmlContent = webClient.DownloadString(url);
            webClient.Dispose();

            XmlDocument geocodings = new XmlDocument();
            geocodings.LoadXml(xmlContent);

            // If the reply has no root reversegeocode element, geocoding is null and the next
            // lines throw.
            XmlNode geocoding = geocodings.SelectSingleNode("reversegeocode");
            GeocodingAddress ga = new GeocodingAddress();

            // Depends on element order: the first child holds the address text and its next
            // sibling holds the address parts.
            var addressNode = geocoding.FirstChild;
            var addressGeocodingNode = geocoding.FirstChild.NextSibling;
            ga.Address = addressNode.InnerText;
            var split = addressNode.InnerText.Split(',');

            ga.StreetName = GetSubNodeInnerText(addressGeocodingNode, "road");
            // The reply is never read for a house number, so it is always "0".
            ga.StreetNumber = "0";

            if (split.Length > 2)
            {
                ga.City = split[2].Trim();
            }
            ga.City = GetSubNodeInnerText(addressGeocodingNode, "city");
            ga.PostalCode = GetSubNodeInnerText(addressGeocodingNode, "postcode");
            ga.Country = GetSubNodeInnerText(addressGeocodingNode, "country");
            ga.CountryCode = GetSubNodeInnerText(addressGeocodingNode, "country_code");

            return ga;
        }

        /// <summary>
        /// Returns the text of the first direct child whose name matches exactly, or an empty
        /// string when there is none; deeper descendants are not searched.
        /// </summary>
        private string GetSubNodeInnerText(XmlNode node, string elementName)
        {
            if (node.HasChildNodes)
            {
                foreach (XmlNode childNode in node.ChildNodes)
                {
                    if (childNode.Name == elementName)
                    {
                        return childNode.InnerText;
                    }
                }
            }
            return string.Empty;
        }

        public GeocodingAddress ReverseGeocode(IPoint point)
        {
            if (point.SRID != 4326)
            {
                //-- can do this when needed. http://en.wikipedia.org/wiki/WGS_84#Datum_transformation 
                throw new NotImplementedException("projection transformations are not supported");
            }
            return FindAddress(point.Y, point.X);
        }

        public IEnvelope Geocode(string address, IEnvelope bounds)
        {
            throw new NotImplementedException();
        }
    }
}
