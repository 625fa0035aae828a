/*
 * Keeps only the features whose geometry type name equals a given string, such as a name produced
 * by GeometryTypeSplit.
 */
using System;
using System.Collections.Generic;
using NetTopologySuite.Features;
using Core.Layers.Interfaces.IO;

namespace Core.Layers.Scripting.Splitting.Types
{
    public class GeometryTypeFilter : IFeatureFilter
    {
        private string _type;
        public GeometryTypeFilter(string type)
        {
            _type = type;
        }

        public IEnumerable<Feature> Filter(IEnumerable<Feature> features)
        {
            var list = new List<Feature>();

            foreach (var feature in features)
            {
                try
                {
                    // The comparison is exact and case-sensitive. A feature with no geometry
                    // throws here and is skipped by the catch.
                    if (feature.Geometry.GeometryType.Equals(_type))
                    {
                        list.Add(feature);
                    }
                }
                catch (Exception) { }
            }
            return list;
        }
    }
}
