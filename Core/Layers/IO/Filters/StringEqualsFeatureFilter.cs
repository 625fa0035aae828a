/*
 * Keeps features whose named attribute equals the filter text, ignoring case under invariant
 * culture rules, and returns them as a new list in input order.
 */
using System.Collections.Generic;
using Core.Layers.Interfaces.IO;
using NetTopologySuite.Features;

namespace Core.Layers.IO.Filters
{
    public class StringEqualsFeatureFilter : IFeatureFilter
    {
        public string Attribute {
            get { return _attribute; }
        }

        public string FilterText {
            get { return _filter; }
        }

        readonly string _attribute;
        readonly string _filter;

        public StringEqualsFeatureFilter(string attribute, string filter) {
            _attribute = attribute;
            _filter = filter;
        }

        public IEnumerable<Feature> Filter(IEnumerable<Feature> features) {
            var fs = new List<Feature>();

            foreach (Feature f in features) {
                // Any feature whose lookup or string cast throws is left out silently; a null
                // filter text makes every check throw, so the result is then empty.
                try {
                    if (_filter.Equals((string) f.Attributes[_attribute], System.StringComparison.InvariantCultureIgnoreCase))
                    {
                        fs.Add(f);
                    }
                }
                catch (System.Exception ) {
                }
            }

            return fs;
        }
    }
}
