using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Xml;

using NetTopologySuite.Features;
using GeoAPI.Geometries;

namespace WFSClient
{
    /// <summary>
    /// Main WFS client library class
    /// </summary>
    public class WFSClient : IDisposable
    {
        /* The base URL of the WFS implementation */
        private Uri _baseUrl;
        /* Cached types of the features that are available through the WFS */
        private ReadOnlyCollection<FeatureType> _featureTypes;

        /* We use WebClient to retrieve the information from the WFS */
        private readonly WebClient _webClient;

        /* Used when caling IDisposable.Dispose */
        private bool _disposed;

        /// <summary>
        /// Gets the feature types that are available through the WFS.
        /// </summary>
        /// <value>The feature types.</value>
        public ReadOnlyCollection<FeatureType> FeatureTypes
        {
            get
            {
                // Cache the results once we've success
                if (_featureTypes == null)
                {
                    // Costs a GetCapabilities and a DescribeFeatureType download. If either
                    // throws, the cache stays null and the next read retries.
                    _featureTypes = RetrieveFeatureTypes().ToList().AsReadOnly();
                }
                return _featureTypes;
            }
        }

        /// <summary>
        /// Gets the describe feature type URL.
        /// </summary>
        /// <value>The describe feature type URL.</value>
        private Uri DescribeFeatureTypeUrl
        {
            get
            {
                var uri = _baseUrl.AbsoluteUri;
                
                // _baseUrl already ends in "?service=WFS&", so parameters append directly, and the
                // trailing "&" lets more follow.
                return new Uri(uri + "version=" + _wfsVersion + "&request=DescribeFeatureType&");
            }
        }

        /// <summary>
        /// Gets the get capabilities URI.
        /// </summary>
        /// <value>The get capabilities URI.</value>
        private Uri GetCapabilitiesUri
        {
            get
            {
                var uri = _baseUrl.AbsoluteUri;
                
                return new Uri(uri + "version=" + _wfsVersion + "&request=GetCapabilities&");

            }
        }

        /// <summary>
        /// Gets the get get feature URL.
        /// </summary>
        /// <returns>The get get feature URL.</returns>
        /// <param name="featureTypes">Feature types.</param>
        /// <param name="filter">Filter.</param>
        /// <param name="boundingBox">Bounding box.</param>
        /// <param name="maxFeatures">Max features.</param>
        private Uri GetGetFeatureUrl(IEnumerable<FeatureType> featureTypes, string filter, Envelope boundingBox, int? maxFeatures)
        {
            var serviceUri = _baseUrl.AbsoluteUri;
            // Qualified names joined with ", ", e.g. "a:roads, a:rivers", so one request covers
            // several types.
            var qualifiedTypeNames = string.Join(", ", featureTypes.Select(x => x.Name).ToArray());
            
            var url = String.Format(CultureInfo.InvariantCulture, "{0}version={1}&request=GetFeature&typeName={2}&", serviceUri, _wfsVersion, qualifiedTypeNames);
            
            // Only use filter if it is specified
            if (!String.IsNullOrEmpty(filter))
            {
                url = String.Format(CultureInfo.InvariantCulture, "{0}&Filter={1}", url, Uri.EscapeDataString(filter));
            }

            // Only use the maximum number of features if it is specified
            if (maxFeatures.HasValue)
            {
                url = String.Format(CultureInfo.InvariantCulture, "{0}&MaxFeatures={1}", url, maxFeatures.Value);
            }

            // Only use the bounding box if it is specified
            if (boundingBox != null)
            {
                url = String.Format(CultureInfo.InvariantCulture, "{0}&bbox={1}", url, FormatEnvelopeForUrl(boundingBox));
            }
            
            var uri = new Uri(url, UriKind.Absolute);
            return uri;
        }

        /// <summary>
        /// Formats the envelope for URL.
        /// </summary>
        /// <returns>The envelope for URL.</returns>
        /// <param name="boundingBox">Bounding box.</param>
        private static string FormatEnvelopeForUrl(Envelope boundingBox)
        {
            var minX = boundingBox.MinX;
            var minY = boundingBox.MinY;
            var maxX = boundingBox.MaxX;
            var maxY = boundingBox.MaxY;

            // Invariant culture keeps "." as the decimal mark, since "," separates the values.
            // Order is minX,minY,maxX,maxY, e.g. 4.5,51,5,52 gives "4.5,51,5,52".
            return String.Format(CultureInfo.InvariantCulture, "{0},{1},{2},{3}", minX, minY, maxX, maxY);
        }

        /// <summary>
        /// Used only by the first GetCapabilities request in the constructor. SetVersion then
        /// replaces it with the server's reported version.
        /// </summary>
        private string _wfsVersion = "2.0.0";

        /// <summary>
        /// Constructor ftw!
        /// </summary>
        /// <param name="serviceUrl">Service URL.</param>
        public WFSClient(Uri serviceUrl)
        {
            var uri = serviceUrl.AbsoluteUri;
            // Drops one trailing slash before the query starts, so "…/wfs/" becomes
            // "…/wfs?service=WFS&". The given URL is expected to have no query string of its own.
            if(uri.EndsWith("/")) uri = uri.Substring(0, uri.Length - 1);
            uri += "?service=WFS&";
            _baseUrl = new Uri(uri);
            _webClient = new WebClient();
            // Makes network requests, so construction fails with a WebException when
            // GetCapabilities cannot be downloaded.
            Configure();
        }

        /// <summary>
        /// Configures this instance.
        /// </summary>
        private void Configure()
        {
            // Sets up the proxy our web client should use
            IWebProxy proxy = WebRequest.GetSystemWebProxy();
            // The proxy has to be set before SetVersion, or the first request would bypass it.
            if (proxy != null) {
                proxy.Credentials = CredentialCache.DefaultCredentials;
                _webClient.Proxy = proxy;
            }
            SetVersion();
        }

        /// <summary>
        /// Sets the version.
        /// </summary>
        private void SetVersion()
        {
            XmlReader reader = null;
            MemoryStream _ms = null;
            XmlDocument doc = new XmlDocument();

            try
            {
                // Download failures are logged and rethrown. Malformed XML surfaces as an
                // exception from Load.
                _ms = new MemoryStream(_webClient.DownloadData(GetCapabilitiesUri.AbsoluteUri));
                reader = System.Xml.XmlReader.Create(_ms, new System.Xml.XmlReaderSettings());
            }
            catch (WebException e)
            {
                System.Console.WriteLine(e.Message);
                throw;
            }
            if (reader != null) doc.Load(reader);

            var root = doc.DocumentElement;

            // Every later request and the feature parser use this value.
            _wfsVersion = root.GetAttribute("version");
        }

        /// <summary>
        /// Retrieves the feature types.
        /// </summary>
        /// <returns>The feature types.</returns>
        private IEnumerable<FeatureType> RetrieveFeatureTypes()
        {
            XmlReader reader = null;
            MemoryStream _ms = null;
            XmlDocument doc = new XmlDocument();

            try
            {
                _ms = new MemoryStream(_webClient.DownloadData(GetCapabilitiesUri.AbsoluteUri));
                reader = System.Xml.XmlReader.Create(_ms, new System.Xml.XmlReaderSettings());
            }
            catch (WebException e)
            {
                System.Console.WriteLine(e.Message);
                throw;
            }
            if (reader != null) doc.Load(reader);
            
            
            var nameSpaceManager = CreateNamespaceManager(doc);
            
            var featureTypes = new List<FeatureType>();
            
            // "wfs" resolves either to an explicit xmlns:wfs declaration or to the root's default
            // namespace. If neither exists, the XPath query throws because the prefix is
            // undefined.
            var typeNodes = doc.SelectNodes("//wfs:FeatureTypeList/wfs:FeatureType", nameSpaceManager);
            
            foreach (XmlNode node in typeNodes)
            {
                var featureType = new FeatureType();
                // Matched by local name, so any prefix works. Types without a Name element are
                // left out.
                var nameElement = GetElements(node, "Name").FirstOrDefault();
                if (nameElement != null)
                {
                    featureType.Name = nameElement.InnerText;
                    featureTypes.Add(featureType);
                }
            }
            // Fills Properties in place on the objects in this list, using a second download.
            RetrieveMetadataForFeatureTypes(featureTypes);
            return featureTypes;
        }

        /// <summary>
        /// Gets the elements.
        /// </summary>
        /// <returns>The elements.</returns>
        /// <param name="node">Node.</param>
        /// <param name="elementName">Element name.</param>
        private static IEnumerable<XmlElement> GetElements(XmlNode node, string elementName)
        {
            // Looks only at direct children and ignores the namespace entirely.
            return node.ChildNodes.OfType<XmlElement>().Where(x => x.LocalName == elementName);
        }
        
        /// <summary>
        /// Retrieves the metadata for feature types.
        /// </summary>
        /// <param name="featureTypes">Feature types.</param>
        private void RetrieveMetadataForFeatureTypes(IEnumerable<FeatureType> featureTypes)
        {
            XmlReader reader = null;
            MemoryStream _ms = null;
            XmlDocument doc = new XmlDocument();

            try
            {
                _ms = new MemoryStream(_webClient.DownloadData(DescribeFeatureTypeUrl.AbsoluteUri));
                // A null resolver stops the reader from fetching external DTDs or entities.
                reader = new XmlTextReader(_ms) { XmlResolver = null };
            }
            catch
            {
                System.Console.WriteLine("Error connecting through proxy");
                throw;
            }

            // Any download failure above is logged and rethrown.
            if (reader != null) doc.Load(reader);

            CreateNamespaceManager(doc);

            var parser = new DescribeFeatureTypeResponseParser(doc);
            var featureTypeDefinitions = parser.FeatureTypeDefinitions;
            
            foreach (var featureType in featureTypes)
            {
                // "ns:Roads" is reduced to "Roads" and matched against a definition named
                // "RoadsType", ignoring case. Types without a match keep their current Properties.
                var localName = featureType.Name.Split(':').Last();
                var definition =
                    featureTypeDefinitions.FirstOrDefault(
                        x => x.Name.Equals(localName + "Type", StringComparison.OrdinalIgnoreCase));

                if (definition != null)
                {
                    featureType.Properties = definition.Properties;
                }
            }
        }

        /// <summary>
        /// Creates the namespace manager.
        /// </summary>
        /// <returns>The namespace manager.</returns>
        /// <param name="doc">Document.</param>
        internal static XmlNamespaceManager CreateNamespaceManager(XmlDocument doc)
        {
            var nameSpaceManager = new XmlNamespaceManager(doc.NameTable);
            var root = doc.DocumentElement;
            
            if (root != null)
            {
                var rootAttributes = root.Attributes;
                
                for (int i = 0; i != rootAttributes.Count; i++)
                {
                    var attribute = rootAttributes[i];

                    // We found the default namespace
                    if (attribute.Name.ToLowerInvariant().Equals("xmlns"))
                    {
                        // Whichever declaration appears first wins "wfs". If the default xmlns
                        // comes before xmlns:wfs, the default namespace is used for "wfs" and the
                        // explicit one is ignored.
                        nameSpaceManager.AddNamespace("", attribute.Value);

                        // Also create a workable default
                        if (string.IsNullOrEmpty(nameSpaceManager.LookupNamespace("wfs")))
                        {
                            nameSpaceManager.AddNamespace("wfs", attribute.Value);
                        }
                    }
                    else if (attribute.Name.ToLowerInvariant().StartsWith("xmlns"))
                    {
                        // If we get here, we have a non standard xmlns definition - we really should handle
                        // this case, but we'll just try to be flexible in parsing. 

                        // If there's no namespace for this yet, add it to the namespace manager, so that we can use
                        // it when retrieving elements and attributes.
                        if (string.IsNullOrEmpty(nameSpaceManager.LookupNamespace(attribute.LocalName)))
                        {
                            nameSpaceManager.AddNamespace(attribute.LocalName, attribute.Value);
                        }
                    }
                }
            }
            return nameSpaceManager;
        }

        /// <summary>
        /// Retrieves the features.
        /// </summary>
        /// <returns>The features.</returns>
        /// <param name="featureTypes">Feature types.</param>
        internal IEnumerable<Feature> RetrieveFeatures(IEnumerable<FeatureType> featureTypes)
        {
            // No filter, bounding box or feature limit is sent.
            return RetrieveFeatures(featureTypes, null, null, null);
        }
        
        /// <summary>
        /// Retrieves the features.
        /// </summary>
        /// <returns>The features.</returns>
        /// <param name="featureTypes">Feature types.</param>
        /// <param name="filter">Filter.</param>
        /// <param name="boundingBox">Bounding box.</param>
        /// <param name="maxResults">Max results.</param>
        internal IEnumerable<Feature> RetrieveFeatures(IEnumerable<FeatureType> featureTypes, string filter, Envelope boundingBox, int? maxResults)
        {
            XmlReader reader = null;
            MemoryStream _ms = null;
            XmlDocument doc = new XmlDocument();

            try
            {
                // As with DescribeFeatureType, failures here are logged and rethrown.
                _ms = new MemoryStream(_webClient.DownloadData(GetGetFeatureUrl(featureTypes, filter, boundingBox, maxResults).AbsoluteUri));
                reader = new XmlTextReader(_ms) { XmlResolver = null };
            }
            catch
            {
                System.Console.WriteLine("Error connecting through proxy");
                throw;
            }
            
            if (reader != null) doc.Load(reader);


            CreateNamespaceManager(doc);

            // Reading FeatureTypes may trigger the capabilities and schema downloads on first use.
            var parser = new GetFeatureResponseParser(doc, FeatureTypes, _wfsVersion);
            return parser.GetFeatures();
        }

        #region Implementation of IDisposable
        /// <summary>
        /// Releases all resource used by the <see cref="WFSClient.WFSClient"/> object.
        /// </summary>
        /// <remarks>Call <see cref="Dispose"/> when you are finished using the <see cref="WFSClient.WFSClient"/>. The
        /// <see cref="Dispose"/> method leaves the <see cref="WFSClient.WFSClient"/> in an unusable state. After
        /// calling <see cref="Dispose"/>, you must release all references to the <see cref="WFSClient.WFSClient"/> so
        /// the garbage collector can reclaim the memory that the <see cref="WFSClient.WFSClient"/> was occupying.</remarks>
        public void Dispose()
        {
            Dispose(true);
        }
        
        /// <summary>
        /// Releases unmanaged and - optionally - managed resources
        /// </summary>
        /// <param name="disposing"><c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.</param>
        protected virtual void Dispose(bool disposing)
        {
            // A second call does nothing. _disposed is set even when disposing is false, so the
            // web client is then never disposed.
            if (disposing && !_disposed)
            {
                _webClient.Dispose();
            }
            _disposed = true;
        }
        #endregion
    }
}
