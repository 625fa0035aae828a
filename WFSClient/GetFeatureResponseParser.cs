/*
 * Extracts NetTopologySuite features from a WFS GetFeature response. GetFeatures selects the
 * member elements with a version-specific XPath. ParseFeature then matches each member's first
 * child against the known feature types by name and fills a Feature, where text-only fields become
 * string attributes and fields with nested markup are read as geometry through the GML reader for
 * the same version. Members with no matching type or no geometry are dropped.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Core.Layers.DataProviders.WFS;
using NetTopologySuite.Features;

namespace WFSClient
{
    internal class GetFeatureResponseParser
    {
        private XmlDocument _document;
        private XmlNamespaceManager _namespaceManager;
        private List<FeatureType> _featureTypes;
        private readonly string _wfsVersion;

        private XmlNamespaceManager NamespaceManager
        {
            get { return _namespaceManager; }
        }

        /// <summary>
        /// Keys must match the wfsVersion passed to the constructor, because any other version
        /// makes the dictionary lookup in GetFeatures throw KeyNotFoundException.
        /// </summary>
        private readonly Dictionary<string, string> _queries = new Dictionary<string, string>
            {
                {"1.0.0", "/wfs:FeatureCollection/gml:featureMember"},
                {"1.1.0", "/wfs:FeatureCollection/gml:featureMember"},
                {"2.0.0", "/wfs:FeatureCollection/wfs:member"}
            };

        public GetFeatureResponseParser(XmlDocument document, IEnumerable<FeatureType> featureTypes, string wfsVersion)
        {
            _document = document;
            // Copied into a list because ParseFeature searches it once for every member.
            _featureTypes = featureTypes.ToList();
            _namespaceManager = WFSClient.CreateNamespaceManager(_document);
            _wfsVersion = wfsVersion;
        }

        /// <summary>
        /// This is an iterator, so the XPath query runs only when enumeration starts, not when the
        /// method is called.
        /// </summary>
        public IEnumerable<Feature> GetFeatures()
        {
            var featureElements = _document.SelectNodes(_queries[_wfsVersion], this.NamespaceManager);
            foreach (XmlElement featureElement in featureElements)
            {
                var feature = ParseFeature((XmlElement)featureElement.FirstChild);
                if (feature == null || feature.Geometry == null)
                {
                    continue;
                }
                yield return feature;
            }
        }

        private Feature ParseFeature(XmlElement featureElement)
        {
            // Compares the element's qualified name, prefix included, without regard to case.
            var featureType = _featureTypes.FirstOrDefault(x => x.Name.Equals(featureElement.Name, System.StringComparison.OrdinalIgnoreCase));
            if (featureType == null)
            {
                return null;
            }
            var feature = new Feature() { Attributes = new AttributesTable() };
            foreach (XmlElement fieldElement in featureElement.ChildNodes)
            {
                var element = fieldElement.FirstChild;
                if (element == null)
                    continue;
                // A field whose first child has children of its own, such as a geometry element,
                // is treated as complex, while a field holding only text is treated as simple.
                if (element.HasChildNodes)
                {
                    ParseComplexField(fieldElement, featureType, feature);
                }
                else
                {
                    ParseSimpleField(fieldElement, featureType, feature);
                }
            }
            return feature;
        }

        private void ParseSimpleField(XmlElement fieldElement, FeatureType featureType, Feature feature)
        {
            string attributeName = fieldElement.LocalName;
            // If a field name repeats within a feature, the first value is kept and later ones are
            // ignored.
            if (!feature.Attributes.Exists(attributeName))
            {
                feature.Attributes.AddAttribute(attributeName, fieldElement.InnerText);
            }
        }

        private void ParseComplexField(System.Xml.XmlElement fieldElement, FeatureType featureType, Feature feature)
        {
            // A new reader is built for every geometry field using the default geometry factory.
            // If the version has no reader, the geometry stays unset and GetFeatures drops the
            // feature.
            var gmlReader = GMLReaderFactory.CreateReader(_wfsVersion);
            if (gmlReader == null)
                return;
            var geometry = gmlReader.Read(fieldElement.InnerXml);
            // When a feature has several complex fields, the last one read overwrites the
            // geometry.
            feature.Geometry = geometry;
        }

    }
}
