/*
 * Labels a feature with the text of one named attribute, and the labeler's Name is that attribute
 * name.
 */
using Core.Layers.Interfaces;
using NetTopologySuite.Features;

namespace Core.Layers.FeatureLabeling
{
    public class AttributeFeatureLabeler: IFeatureLabeler
    {
        private string _attribute;

        public string Name
        {
            get; private set;
        }

        public AttributeFeatureLabeler(string attribute)
        {
            Name = attribute;
            _attribute = attribute;
        }

        public string GetLabelForFeature(Feature feature)
        {
            // A missing attribute and an attribute whose value is null both yield null, so no
            // label is shown.
            if (feature.Attributes.Exists(_attribute))
            {
                var obj = feature.Attributes[_attribute];
                return obj?.ToString();
            }
            return null;
        }
    }
}
