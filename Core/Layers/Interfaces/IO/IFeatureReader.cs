/*
 * Reads features in batches of a requested count and reports its attribute definitions and EPSG.
 */
using Core.Utils.Types;
using GeoAPI.Geometries;
using NetTopologySuite.Features;
using System;
using System.Collections.Generic;

namespace Core.Layers.Interfaces.IO
{
    public interface IFeatureReader : IDisposable
    {
        IEnumerable<KeyValuePair<string, Type>> AttributeDefinitions { get; }

        EPSG Epsg { get; }

        IEnumerable<Feature> Read(Int32 count);
    }
}
