/*
 * Writes feature sequences under an EPSG value and accepts extra name/type attribute definitions
 * through MergeAttributeDefinitions.
 */
using NetTopologySuite.Features;
using System;
using System.Collections.Generic;

namespace Core.Layers.Interfaces.IO
{
    public interface IFeatureWriter : IDisposable
    {
        EPSG Epsg { get;}

        void Write(IEnumerable<Feature> features);

        void MergeAttributeDefinitions(IEnumerable<KeyValuePair<String, Type>> attributeDefinitions);
    }
}
