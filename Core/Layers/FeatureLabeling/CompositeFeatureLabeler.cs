/*
 * Combines several labelers into one. Each inner labeler labels the feature in order, null or
 * empty labels are dropped, and the remaining labels are joined with Separator, which defaults to
 * a newline.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core.Layers.Interfaces;
using NetTopologySuite.Features;

namespace Core.Layers.FeatureLabeling
{
    public class CompositeFeatureLabeler: IFeatureLabeler
    {
        public IEnumerable<IFeatureLabeler> FeatureLabelers { get { return _labelers; } }

        public string Separator { get { return _separator; } set { _separator = value; } }

        public string Name
        {
            get; private set;
        }

        private string _separator = Environment.NewLine;

        private readonly IEnumerable<IFeatureLabeler> _labelers;

        public CompositeFeatureLabeler(string name, IEnumerable<IFeatureLabeler> labelers)
        {
            Name = name;
            _labelers = labelers;
        }

        public string GetLabelForFeature(Feature feature)
        {
            var labels = _labelers.Select(l => l.GetLabelForFeature(feature));
            // For labels "A", null and "B" the result is "A", a newline, then "B". If every label
            // is empty, the result is an empty string rather than null.
            return string.Join(_separator, labels.Where(label => !string.IsNullOrEmpty(label)).ToArray());
        }
    }
}
