/*
 * Turns a DescribeFeatureType XML Schema response into FeatureTypeDefinition objects, one per
 * named xsd:complexType, each holding the name and type pairs of its xsd:element descendants.
 * Parsing is lazy: the constructor only registers the gml and xsd prefixes, and the first read of
 * FeatureTypeDefinitions runs the parse and caches the list.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace WFSClient
{
    internal class DescribeFeatureTypeResponseParser
    {
        private readonly XmlNamespaceManager _namespaceManager;
        private XmlDocument _response;
        private IEnumerable<FeatureTypeDefinition> _featureTypeDefinitions;

        public IEnumerable<FeatureTypeDefinition> FeatureTypeDefinitions
        {
            get
            {
                // ParseXml always assigns a list, even an empty one, so the parse runs at most
                // once per parser.
                if (_featureTypeDefinitions == null)
                {
                    ParseXml();
                }
                return _featureTypeDefinitions;
            }
        }

        public DescribeFeatureTypeResponseParser(XmlDocument response)
        {
            _response = response;
            _namespaceManager = new XmlNamespaceManager(response.NameTable);
            _namespaceManager.AddNamespace("gml", "http://www.opengis.net/gml");
            _namespaceManager.AddNamespace("xsd", "http://www.w3.org/2001/XMLSchema");
        }

        private void ParseXml()
        {
            var featureTypeDefinitions = new List<FeatureTypeDefinition>();
            // Because the path is absolute, only complexType elements that sit directly under the
            // root xsd:schema and carry a name attribute are taken.
            var typeElements = _response.SelectNodes("/xsd:schema/xsd:complexType[@name]", _namespaceManager);
            foreach (XmlElement typeElement in typeElements)
            {
                string typeName = typeElement.GetAttribute("name");
                var properties = ParseProperties(typeElement).ToList();
                featureTypeDefinitions.Add(new FeatureTypeDefinition(typeName, properties.ToList()));
            }
            _featureTypeDefinitions = featureTypeDefinitions;
        }

        private IEnumerable<PropertyDefinition> ParseProperties(XmlElement typeElement)
        {
            // The .// axis also picks up elements nested deeper in the type, such as those inside
            // an xsd:sequence, and it skips elements that lack either a name or a type.
            var propertyNodes = typeElement.SelectNodes(".//xsd:element[@name and @type]", _namespaceManager);
            foreach (XmlElement propertyNode in propertyNodes)
            {
                string propertyName = propertyNode.GetAttribute("name");
                string propertyType = propertyNode.GetAttribute("type");
                yield return new PropertyDefinition(propertyName, propertyType);
            }
        }
    }
}
