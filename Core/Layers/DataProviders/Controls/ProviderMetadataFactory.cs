/*
 * Resolves a provider name to a value of LayerDataProviderFormat, then to metadata from a fixed
 * static table. It returns null when the name is not a member name or the format has no entry.
 */
using System;
using System.Collections.Generic;
using Core.Layers.Interfaces;

namespace Core.Layers.DataProviders.Controls
{
    class ProviderMetadataFactory : IProviderMetadataFactory
    {
        /// <summary>
        /// Lookups hand out these same shared instances, so a caller that changes Filter or
        /// DefaultUrl changes them for every later lookup. SPATIALITE leaves DefaultUrl null, while
        /// the other entries set it to an empty string.
        /// </summary>
        private static readonly System.Collections.Generic.Dictionary<LayerDataProviderFormat, ProviderMetadata> LayerDataProviderFormatMap = new System.Collections.Generic.Dictionary<LayerDataProviderFormat, ProviderMetadata>
        {
            { LayerDataProviderFormat.SPATIALITE, new ProviderMetadata(true, "Spatialite files (*.sqlite)|*.sqlite") },
            { LayerDataProviderFormat.CSV, new ProviderMetadata(true, "CSV files (*.csv)|*.csv"){DefaultUrl=""} },
            { LayerDataProviderFormat.DWG, new ProviderMetadata(true, "DWG files (*.dwg)|*.dwg"){DefaultUrl=""} },
            { LayerDataProviderFormat.DXF, new ProviderMetadata(true, "DXF files (*.dxf)|*.dxf"){DefaultUrl=""} },
            { LayerDataProviderFormat.KML, new ProviderMetadata(true, "KML files (*.kml)|*.kml"){DefaultUrl=""} },
            { LayerDataProviderFormat.LAS, new ProviderMetadata(true, "LAS files (*.las)|*.las"){DefaultUrl=""} },
            { LayerDataProviderFormat.SHP, new ProviderMetadata(true, "SHP files (*.shp)|*.shp"){DefaultUrl=""} },
            { LayerDataProviderFormat.HORUSDATAFILE, new ProviderMetadata(true, "Telviren data files (*.dat)|*.dat"){DefaultUrl=""} },
            { LayerDataProviderFormat.FDO, new ProviderMetadata(false){DefaultUrl=""} },
        };

        public ProviderMetadata GetMetadata(string provider)
        {
            LayerDataProviderFormat providerEnum;
            // The match ignores case, so "csv" gives CSV. A numeric string also parses, even for
            // an undefined value, and then misses the table. A null name fails to parse.
            if (Enum.TryParse(provider, true, out providerEnum))
            {
                ProviderMetadata metadata;
                if (LayerDataProviderFormatMap.TryGetValue(providerEnum, out metadata))
                {
                    return metadata;
                }
                else
                {
                    // This differs from the FDO factory, which falls back to default metadata.
                    // Here callers must handle null.
                    return null;
                }
            }
            else
            {
                return null;
            }
        }
    }
}
