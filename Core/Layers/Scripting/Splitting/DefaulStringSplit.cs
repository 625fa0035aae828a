/*
 * Groups a layer's features by the exact string value of one attribute and counts how many
 * features carry each value. Each distinct value can then become the name of a new layer.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Core.Layers.Interfaces;
using NetTopologySuite.Features;

namespace Core.Layers.Scripting.Splitting
{
    internal partial class DefaulStringSplit : ISplitType
    {
        [Browsable(false)]
        public Type Supports
        {
            get { return typeof(string); }
        }

        [Browsable(false)]
        public string Name
        {
            get { return "Attributes to Layers"; }
        }

        [Browsable(false)]
        public string Attribute { get; private set; }

        public StringComparison Comparison { get; set; }

        public DefaulStringSplit()
        {
            Comparison = StringComparison.InvariantCultureIgnoreCase;
        }

        public Dictionary<string, int> NewLayersNames(ILayer layer, string attribute)
        {
            Attribute = attribute;
            var layers = new Dictionary<string, int>();

            string value;
            foreach (Feature feature in layer.FeatureCollection.Features)
            {
                try
                {
                    // A value that is not a string fails the cast, and a null value makes
                    // ContainsKey throw. Both are caught, so such features are left out of every
                    // count. Example: the values "a", "b", "a" give {a: 2, b: 1}.
                    value = (string)(feature.Attributes[attribute]);
                    if (!layers.ContainsKey(value))
                        layers.Add(value, 0);

                    layers[value]++;
                }
                catch (Exception) { }
            }
            return layers;
        }

        public void Initial(ILayer layer, string attribute)
        {
        }
    }
}
