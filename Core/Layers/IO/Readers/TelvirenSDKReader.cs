/*
 * Copies a slice of a Telviren layer into NetTopologySuite features. TelvirenProjectReader uses it
 * both to sample the first feature for its columns and to page through the layer. Each geometry is
 * rebuilt by parsing its WKT text, and attributes are copied by name.
 */
using GeoAPI.Geometries;
using Telviren.SDK.Interfaces;
using IFeature = Telviren.SDK.Interfaces.IFeature;
using NetTopologySuite.Features;
using NetTopologySuite.IO;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Core.Layers.IO.Readers
{
    public static class TelvirenSDKReader
    {
        public static List<Feature> Read(ILayer layer, int offset, int count)
        {
            var features = new List<Feature>();
            new WKBReader();
            WKTReader wktr = new WKTReader();
            try
            {
                // The bound stops at the layer's end: with 5 features, offset 4 and count 10, only
                // index 4 is read. An offset at or past the end gives an empty list.
                for (var i = offset; i < Math.Min(layer.Features.Count, offset + count); i++)
                {
                    IFeature f = layer.Features.ElementAt(i);

                    IGeometry gg = wktr.Read(f.Geometry.ToString());

                    Feature ff = new Feature(gg, new AttributesTable());
                    // The SRID is copied separately because parsing the WKT text doesn't set it.
                    ff.Geometry.SRID = f.Geometry.SRID;
                    if (f.Attributes != null)
                    {
                        foreach (var item in f.Attributes)
                        {
                            ff.Attributes.AddAttribute(item.Name, item.Value);
                        }
                    }

                    features.Add(ff);
                }

                return features;
            }
            catch (Exception)
            {
            }
            // After any exception, the features built before it are returned.
            return features;
        }
    }
}
