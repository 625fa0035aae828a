/*
 * Contract for creating features, setting an attribute value by key, and exposing the
 * name-and-type schema.
 */
using System;
using System.Collections.Generic;
using NetTopologySuite.Features;

namespace Core.Layers.IO.Readers
{
    public interface IFeatureBuilder
    {
        void Update(Feature f, string key, object value);

        Feature New();

        List<KeyValuePair<string, Type>> Schema { get; }
    }
}
