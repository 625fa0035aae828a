/*
 * Plain data holders for WFS metadata. FeatureType is mutable and is what GetFeatureResponseParser
 * matches member elements against, while FeatureTypeDefinition is fixed at construction and
 * produced by DescribeFeatureTypeResponseParser.
 */
using System.Collections.Generic;

namespace WFSClient
{
    public class FeatureType
    {
        public string Name { get; set; }

        public IEnumerable<PropertyDefinition> Properties { get; set; }
    }

    public class FeatureTypeDefinition
    {
        public string Name { get; private set; }

        public IEnumerable<PropertyDefinition> Properties { get; private set; }

        public FeatureTypeDefinition(string name, IEnumerable<PropertyDefinition> properties)
        {
            Name = name;
            Properties = properties;
        }
    }
}
