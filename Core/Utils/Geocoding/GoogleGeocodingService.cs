/*
 * Resolves coordinates to a postal address and address text to a bounding envelope by sending HTTP
 * requests to the Google Maps web services. FindAddress downloads a JSON reverse-geocode reply and
 * retries while the status reports the request limit. It then fills a GeocodingAddress from the
 * first placemark and splits its comma-separated address text into street, number, postal code and
 * city. ReverseGeocode checks the point's SRID and hands Y and X to FindAddress. Geocode
 * URL-encodes the address, limits the search to the given envelope, and builds the result from the
 * bounds corners in the XML reply. Every call blocks on network I/O, and on sleeps while retrying.
 */
using System;
using System.Collections;
using System.Linq;
using System.Xml;
using System.Linq;
using System.IO;
using System.Xml.XPath;
using System.Xml;
using System.Globalization;
using System.Web;
using GeoAPI.Geometries;
using NetTopologySuite.Geometries;
using System.Xml.Serialization;
using Core.Utils.TypesSharpMap;

namespace Core.Utils.Geocoding
{
    public class GoogleGeocodingService : IGeocodingService
    {
        /// <summary>
        /// Inserted as the third placeholder of the reverse-geocode URL.
        /// </summary>
        private const string _key = "YOUR_GOOGLE_MAPS_API_KEY";
        /// <summary>
        /// Placeholders: {0} latitude and {1} longitude, joined by a URL-encoded comma (%2C), then
        /// {2} the key.
        /// </summary>
        private const string _requestFormatReverseGeocode = "http://maps.google.com/maps/geo?output=json&oe=utf-8&ll={0}%2C{1}&key={2}&mapclient=jsapi&hl=nl";
        /// <summary>
        /// Placeholders: {0} the encoded address, {1},{2} the south-west latitude and longitude,
        /// and {3},{4} the north-east latitude and longitude, with the two corners separated by a
        /// pipe.
        /// </summary>
        private const string _requestFormatGeocode = "http://maps.googleapis.com/maps/api/geocode/xml?address={0}&bounds={1},{2}|{3},{4}&sensor=false";
        /// <summary>
        /// Invariant culture formats and parses numbers with '.' as the decimal separator whatever
        /// the thread culture is; Geocode and getPoint both use it.
        /// </summary>
        IFormatProvider formatter = CultureInfo.InvariantCulture;

        /// <summary>
        /// whole address required for example check at https://developers.google.com/maps/documentation/geocoding/
        /// </summary>
        public GeocodingAddress FindAddress(double lat, double lon)
        {
            // ToString follows the current culture, so a comma decimal separator is turned into a
            // dot; for example "52,37" becomes "52.37".
            string latitude = lat.ToString().Replace(',', '.');
            string longitude = lon.ToString().Replace(',', '.');

            string requestUrl = string.Format(_requestFormatReverseGeocode, latitude, longitude, _key);
            Uri uri = new Uri(requestUrl);
            System.Net.WebClient webClient = new System.Net.WebClient();
            var responseJson = webClient.DownloadString(uri);
            webClient.Dispose();

            // The reply is read as a Hashtable holding "Status" with a "code"; if the decoded
            // value is not a Hashtable, table is null and the status lookup below throws.
            Hashtable table = JSON.JsonDecode(responseJson) as Hashtable;

            /*
             * MSG: {"Status":{"code":620,"request":"geocode"}}
             * A status code 620 indicates that the client agent has made too many requests in a given amount of time.
            */
            var code = ((Hashtable)table["Status"])["code"].ToString();
            //this loop is a workaround to requests limits
            for (int i = 0, j = REQUESTS_MAX; (code == BLOCKED_BY_GOOGLE_CODE_STR && i < j); i++)
            {
                // Waits 5000 ms before each new download of the same URI. With at most 10 retries,
                // a lasting 620 costs about 50 seconds, and the method then returns null.
                System.Threading.Thread.Sleep(SLEEP_BEFORE_REQUEST_RETRY);

                // A fresh WebClient is used for each attempt and disposed right after its
                // download.
                webClient = new System.Net.WebClient();
                responseJson = webClient.DownloadString(uri);
                webClient.Dispose();

                table = JSON.JsonDecode(responseJson) as Hashtable;
                code = ((Hashtable)table["Status"])["code"].ToString();
            }
            // Only status "200" yields an address; any other code, including 620 after all
            // retries, returns null.
            if (code == OK_CODE)
            {
                // Every field starts as an empty string, so fields stay empty if a placemark
                // lookup below throws before setting them.
                GeocodingAddress ga = new GeocodingAddress();
                ga.Address = "";
                ga.City = "";
                ga.Country = "";
                ga.CountryCode = "";
                ga.PostalCode = "";
                ga.StreetName = "";
                ga.StreetNumber = "";

                try
                {
                    // Reads the first placemark's address and the country name and code under
                    // AddressDetails/Country; a missing level throws, and the empty catch keeps
                    // whatever was already set.
                    ga.Address = ((Hashtable)((ArrayList)table["Placemark"])[0])["address"] as string;
                    ga.Country = ((Hashtable)((Hashtable)((Hashtable)((ArrayList)table["Placemark"])[0])["AddressDetails"])["Country"])["CountryName"] as string;
                    ga.CountryCode = ((Hashtable)((Hashtable)((Hashtable)((ArrayList)table["Placemark"])[0])["AddressDetails"])["Country"])["CountryNameCode"] as string;

                    // These defaults are replaced below only when the address text splits into
                    // exactly three parts.
                    ga.StreetNumber = "0";
                    ga.StreetName = string.Empty;
                    ga.PostalCode = string.Empty;
                    ga.City = string.Empty;
                }
                catch (Exception)
                {
                }

                // Expects "street number, postcode city, country": "Main Street 12, 1234 Town,
                // Country" gives StreetName "Main Street", StreetNumber "12", PostalCode "1234",
                // City "Town".
                string[] splitAddress = ga.Address.Split(',');
                if (splitAddress.Length == 3)
                {
                    // An empty separator array makes Split break on whitespace.
                    string[] splitNumberAndStreetName = splitAddress[0].Trim().Split(new char[] { });
                    if (splitNumberAndStreetName.Length > 0)
                    {
                        // A single word becomes the street name, and the number stays "0".
                        if (splitNumberAndStreetName.Length == 1)
                        {
                            ga.StreetName = splitNumberAndStreetName[0].Trim();
                        }
                        else
                        {
                            // All words but the last form the street name; the last word is taken
                            // as the number.
                            ga.StreetName = string.Join(" ", splitNumberAndStreetName, 0, splitNumberAndStreetName.Length - 1);
                            ga.StreetNumber = splitNumberAndStreetName[splitNumberAndStreetName.Length - 1].Trim();
                        }
                    }

                    //-- Zip code and city are joined together in a single string. Separate these first (comma separated). 
                    var splitZipAndCity = splitAddress[1].Trim().Split(new char[] { });

                    // With fewer than two words, the postal code and city stay empty.
                    if (splitZipAndCity.Length >= 2)
                    {
                        ga.PostalCode = splitZipAndCity[0].Trim();
                        ga.City = string.Join(" ", splitZipAndCity, 1, splitZipAndCity.Length - 1);
                    }
                }

                return ga;
            }

            return null;
        }

        /// <summary>
        /// Status code that means too many requests were made within a period of time.
        /// </summary>
        const string BLOCKED_BY_GOOGLE_CODE_STR = "620";
        const string OK_CODE = "200";
        /// <summary>
        /// Retries after the first attempt, so there are up to 11 downloads in total.
        /// </summary>
        const int REQUESTS_MAX = 10;
        /// <summary>
        /// Pause before each retry, in milliseconds.
        /// </summary>
        const int SLEEP_BEFORE_REQUEST_RETRY = 5000;

        const string _addressMarker = @"""address"": ";
        const string _addressDetailsMarker = @"""AddressDetails"":";

        public GeocodingAddress ReverseGeocode(IPoint point)
        {
            // Only WGS84 points (SRID 4326) are accepted; Y is passed as latitude and X as longitude.
            if (point.SRID != 4326)
            {
                //-- can do this when needed. http://en.wikipedia.org/wiki/WGS_84#Datum_transformation 
                throw new NotImplementedException("projection transformations are not supported");
            }
            return FindAddress(point.Y, point.X);
        }

        /// <summary>
        /// Returns the envelope of the first result's bounds, or null when the reply has no such
        /// element.
        /// </summary>
        public IEnvelope Geocode(string address, IEnvelope bounds)
        {
            //-- Encode the address string to url safe format. 
            address = HttpUtility.UrlEncode(address);

            string request = _requestFormatGeocode;
            // Bounds are latitude,longitude pairs, so the Y values come first: an envelope with X
            // 4..5 and Y 52..53 gives "52,4|53,5".
            var uri = string.Format(request,
                address,
                bounds.MinY.ToString(formatter),
                bounds.MinX.ToString(formatter),
                bounds.MaxY.ToString(formatter),
                bounds.MaxX.ToString(formatter));

            var webClient = new System.Net.WebClient();
            var xml = webClient.DownloadString(uri);

            var document = new XmlDocument();

            document.Load(new StringReader(xml));
            XPathNavigator navigator = document.CreateNavigator();

            //-- Get the bounding box.
            var expression = navigator.Compile("/GeocodeResponse/result/geometry/bounds");
            // SelectSingleNode takes the first matching result when the reply holds several.
            var node = navigator.SelectSingleNode(expression);

            //-- Exit when node does not exist.
            if (node == null)
            {
                return null;
            }

            // The corners are looked up relative to the bounds node.
            expression = node.Compile("southwest");
            var southWest = node.SelectSingleNode(expression);

            expression = node.Compile("northeast");
            var northEast = node.SelectSingleNode(expression);

            var box = new TelvirenBoundingBox(getPoint(southWest), getPoint(northEast));

            return box.Envelope();
        }

        /// <summary>
        /// Reads the lat and lng child texts with the invariant culture and returns a Point with
        /// longitude as X and latitude as Y.
        /// </summary>
        private Point getPoint(XPathNavigator node)
        {
            var expression = node.Compile("lat");
            var latitude = node.SelectSingleNode(expression);

            expression = node.Compile("lng");
            var longitude = node.SelectSingleNode(expression);

            return new Point(Convert.ToDouble(longitude.InnerXml, formatter), Convert.ToDouble(latitude.InnerXml, formatter));
        }


    }
}
