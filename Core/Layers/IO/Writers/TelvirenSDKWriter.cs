/*
 * Copies a window of features into a new SDK layer named "TEMP", passing each geometry as text
 * with its SRID and copying every attribute by name.
 */
using Telviren.SDK.Data.Entities;
using Telviren.SDK.Interfaces;
using NetTopologySuite.Features;
using System.Collections.Generic;
using System.Linq;

namespace Core.Layers.IO.Writers
{
    public static class TelvirenSDKWriter
    {
        public static ILayer Write(List<NetTopologySuite.Features.Feature> features, int offset, int count)
        {
            ILayer layer = new Layer("TEMP");
            // Skip and Take clamp to the list: 10 features with offset 8 and count 5 copy only
            // features 8 and 9.
            foreach (var feature in features.Skip(offset).Take(count))
            {
                var feat = layer.Features.Add(feature.Geometry.ToString(), feature.Geometry.SRID);

                var names = feature.Attributes.GetNames();
                foreach (var name in names)
                {
                    feat.Attributes.Add(name, feature.Attributes[name]);
                }
            }

            return layer;
        }
    }
}
