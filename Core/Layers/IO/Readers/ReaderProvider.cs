/*
 * Picks a feature reader for a layer, a set of layers or a set of IO settings, and returns null
 * for null input. For settings, LayerFormatResolver reads the connection string together with the
 * settings, and the resolved format selects the concrete reader class. A missing connection string
 * or an unlisted format also returns null.
 */
using Core.Layers.Interfaces;
using Core.Layers.Interfaces.IO;
using Core.Layers.Utils;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
namespace Core.Layers.IO.Readers
{
    public static class ReaderProvider
    {
        public static IFeatureReader Get(ILayer layer)
        {
            if (layer == null)
                return null;

            // Every non-null layer is given a LayerReader.
            return new LayerReader(layer);
        }

        public static IFeatureReader Get(IEnumerable<ILayer> layers)
        {
            if (layers == null)
                return null;

            // Both branches use only the first layer; an empty sequence makes First throw
            // InvalidOperationException.
            if (layers.Count() == 1)
                return Get(layers.First());
            return Get(layers.First());//multiple!
        }

        public static IFeatureReader Get(ILayerIOSettings settings)
        {
            if (settings == null)
                return null;

            if (settings.Options.ContainsKey(Constants.ConnectionString))
            {
                LayerDataProviderFormat format = LayerFormatResolver.Resolve(settings.Options[Core.Layers.Interfaces.IO.Constants.ConnectionString], settings);
                switch (format)
                {
                    case LayerDataProviderFormat.SHP:
                        // ShapeReader is an OSGeoReader, so shape files are read through FDO in
                        // the same way as the FDO case.
                        return new ShapeReader(settings);
                    case LayerDataProviderFormat.SPATIALITE:
                        return new SpatiaLiteReader(settings);
                    case LayerDataProviderFormat.LAS:
                        return new LasReader(settings);
                    case LayerDataProviderFormat.DWG:
                        // DWG and DXF share one reader class, which is told its format explicitly.
                        return new CadReader(settings, LayerDataProviderFormat.DWG);
                    case LayerDataProviderFormat.DXF:
                        return new CadReader(settings, LayerDataProviderFormat.DXF);
                    case LayerDataProviderFormat.HORUSPROJECT:
                        return new TelvirenProjectReader(settings);
                    case LayerDataProviderFormat.FDO:
                        return new OSGeoReader(settings);
                    case LayerDataProviderFormat.PLY:
                        return new PlyReader(settings);
                    case LayerDataProviderFormat.CSV:
                        return new CsvReader(settings);
                    case LayerDataProviderFormat.HORUSDATAFILE:
                        return new TelvirenDataReader(settings);
                    case LayerDataProviderFormat.GEOJSON:
                        return new GeoJsonReader(settings);
                    case LayerDataProviderFormat.MET:
                        return new MetReader(settings);
                    default: return null;
                }

            }
            return null;
        }

        
    }
}
