/*
 * Builds the layer data provider for a format. All four Get overloads end in the one taking
 * format, connection string and settings; the others first resolve the format from the connection
 * string and, where given, the settings. That method switches on the format to build a provider
 * directly or through one of three helpers (feature reader, direct FDO connection, WFS). It then
 * links any advanced provider to a near layer and runs the attribute scan. The feature-reader and
 * FDO helpers log their failures and return null, while exceptions from the WFS helper reach the
 * caller.
 */
using System.Xml.Schema;
using Core.Layers.IO.Readers;
using Core.Layers.Interfaces;
using Core.Layers.Interfaces.IO;
using Core.Layers.Utils;
using OSGeo.FDO.ClientServices;
using System;
using System.Collections.Generic;
using Core.Layers.DataProviders.Fdo;

namespace Core.Layers.DataProviders
{
    public static class LayerDataProviderFactory
    {
        /// <summary>
        /// A new list is built on each get, so a caller that changes it does not affect later
        /// calls. It holds eight formats, fewer than Get handles; for example GEOTIFF and SHP have
        /// cases in Get but are not listed here.
        /// </summary>
        public static IEnumerable<LayerDataProviderFormat> SupportedFormats
        {
            get
            {
                return new List<LayerDataProviderFormat>
                {
                    LayerDataProviderFormat.SPATIALITE,
                    LayerDataProviderFormat.Fdo_Wfs_Reader,
                    LayerDataProviderFormat.Fdo_Oracle_Reader,
                    LayerDataProviderFormat.Fdo_WfsOverHttp_Reader,
                    LayerDataProviderFormat.WFS_V1_0,
                    LayerDataProviderFormat.Fdo_WmsOverHttp_Reader,
                    LayerDataProviderFormat.OSM,
                    LayerDataProviderFormat.OsmLocal
                };
            }
        }  

        /// <summary>
        /// Returns null for a format without a case here, or when creating the provider fails.
        /// </summary>
        public static ILayerDataProvider Get(ILayerManager layerManager, LayerDataProviderFormat layerFormat, string connectionString, ILayerIOSettings settings)
        {
            // For a format with no case below, result stays null and both steps after the switch
            // are skipped.
            ILayerDataProvider result = null;
            switch (layerFormat)
            {
                case LayerDataProviderFormat.GEOTIFF:
                    result = new RasterDataProvider(settings);
                    break;
                case LayerDataProviderFormat.SKETCH:
                    result = new SketchesLayerDataProvider(settings);
                    break;
                case LayerDataProviderFormat.DRONE:
                    // This is the one provider here whose shown constructor allows null settings:
                    // the name then defaults to "Drone flightpath" and the default attribute
                    // schema is kept.
                    result = new FlightpathLayerDataProvider(settings);
                    break;
                case LayerDataProviderFormat.SPATIALITE:
                    // Only the connection string parameter is passed, not settings, so this case
                    // also works through the overloads that pass null settings.
                    result = new SpatiaLiteProvider(layerManager, connectionString);
                    break;
                case LayerDataProviderFormat.FDO:
                case LayerDataProviderFormat.SHP:                
                    // With schema and class known, SDF and SHP go through a feature reader;
                    // otherwise through a direct FDO connection. settings must not be null here.
                    if ( settings.Options.ContainsKey(Constants.ConnectionString) &&
                         settings.Options.ContainsKey(Constants.PROVIDER) &&
                         settings.Options.ContainsKey(Constants.FEATURE_CLASS_NAME) &&
                         settings.Options.ContainsKey(Constants.SCHEMA))
                    {
                        // The FeatureReaderProvider built here defers reading. It loads and
                        // reprojects every feature to WGS84 on its first Refresh, not during this
                        // call.
                        result = CreateFeatureProvider(settings, layerFormat);
                    }
                    else
                    {
                        result = CreateFdoLayerProvider(settings);
                    }
                    break;
                case LayerDataProviderFormat.Fdo_ArcSDE_Reader:
                case LayerDataProviderFormat.Fdo_Wfs_Reader:
                case LayerDataProviderFormat.Fdo_Oracle_Reader:
                case LayerDataProviderFormat.Fdo_WfsOverHttp_Reader:
                case LayerDataProviderFormat.Fdo_WmsOverHttp_Reader:
                case LayerDataProviderFormat.Fdo_EaglePoint_Reader:
                case LayerDataProviderFormat.OSM:
                case LayerDataProviderFormat.OsmLocal:
                case LayerDataProviderFormat.NTv2GRD:
                case LayerDataProviderFormat.LAS:
                case LayerDataProviderFormat.DWG:
                case LayerDataProviderFormat.DXF:
                case LayerDataProviderFormat.HORUSPROJECT:
                case LayerDataProviderFormat.PLY:
                case LayerDataProviderFormat.CSV:
                case LayerDataProviderFormat.HORUSDATAFILE:
                case LayerDataProviderFormat.GEOJSON:
                case LayerDataProviderFormat.MET:
                    // These formats share the feature-reader path. FeatureReaderProvider
                    // implements ISupportAttributeScan, so the 500-record scan below always runs
                    // for them, but it only reaches readers that support scanning themselves.
                    result = CreateFeatureProvider(settings, layerFormat);
                    break;
                case LayerDataProviderFormat.WFS_V1_0:
                    // Settings must not be null for WFS, because the helper reads settings.Options
                    // after connecting.
                    result = CreateWfsLayerProvider(layerManager, settings);
                    break;
            }
            // Every advanced provider is linked to the "travelpath" layer.
            if (result is IAdvancedLayerDataProvider)
            {
                (result as IAdvancedLayerDataProvider).AdvancedOptions.NearLayers.Add("travelpath");
            }
            // Scans up to 500 records for attribute definitions at creation, so attribute lists
            // are ready before the first refresh.
            if (result is ISupportAttributeScan)
            {
                (result as ISupportAttributeScan).ScanForAttributes(500);
            }
            return result;
        }

        /// <summary>
        /// The provider connects before its feature class is set. Nothing is caught here, so a
        /// failure in the constructor, Connect or SetFeatureClass leaves Get as an exception
        /// instead of null.
        /// </summary>
        private static ILayerDataProvider CreateWfsLayerProvider(ILayerManager layerManager, ILayerIOSettings settings)
        {
            var provider = new WfsLayerProvider(layerManager, settings);
            provider.Connect();
            if (settings.Options.ContainsKey(Constants.SCHEMA) && settings.Options.ContainsKey(Constants.FEATURE_CLASS_NAME))
            {
                provider.SetFeatureClass(settings.Options[Constants.SCHEMA], settings.Options[Constants.FEATURE_CLASS_NAME]);
            }
            return provider;
        }

        public static ILayerDataProvider Get(ILayerManager layerManager, LayerDataProviderFormat layerFormat, string connectionString)
        {
            // With null settings, the SDF, SHP, Flightpath-option and Wfs paths depend on their
            // own null handling.
            return Get(layerManager, layerFormat, connectionString, null);
        }

        public static ILayerDataProvider Get(ILayerManager layerManager, string connectionString)
        {            
            // The format comes from the connection string alone, and the call continues with null
            // settings.
            return Get(layerManager, LayerFormatResolver.Resolve(connectionString), connectionString);
        }       

        public static ILayerDataProvider Get(ILayerManager layerManager, ILayerIOSettings settings)
        {
            // Throws if the options lack a connection string.
            string connectionString = settings.Options[Constants.ConnectionString];
            // The resolver gets both the connection string and the settings, so settings can take
            // part in choosing the format.
            var layerFormat = LayerFormatResolver.Resolve(connectionString, settings);            
            return Get(layerManager, layerFormat, connectionString, settings);
        }

        /// <summary>
        /// Any reader creation failure is logged and turned into null.
        /// </summary>
        private static ILayerDataProvider CreateFeatureProvider(ILayerIOSettings settings, LayerDataProviderFormat format)
        {
            try
            {
                // The try covers both the reader lookup in ReaderProvider.Get and the provider
                // construction. Any exception from either is printed to the console and becomes a
                // null provider.
                return new FeatureReaderProvider(ReaderProvider.Get(settings), settings);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
            return null;
        }

        private static ILayerDataProvider CreateFdoLayerProvider(ILayerIOSettings settings)
        {
            OSGeo.FDO.Connections.ConnectionState state;
            OSGeo.FDO.Connections.IConnection connection = null;
            // The Provider and ConnectionString options must be present. This branch runs whenever
            // any of the four keys checked in Get is missing, and these two lookups sit outside
            // the try, so a missing key throws instead of returning null.
            string provider = settings.Options[Constants.PROVIDER];
            string connectionString = settings.Options[Constants.ConnectionString];
            // FDO file providers expect a DefaultFileLocation key, so a bare path gets this prefix
            // added once.
            if (!connectionString.StartsWith("DefaultFileLocation ="))
            {
                // For example, C:\data\roads.sdf becomes "DefaultFileLocation =C:\data\roads.sdf".
                // Only that exact spelling, with a space before the equals sign, counts as already
                // prefixed; "DefaultFileLocation=..." would be prefixed again.
                connectionString = "DefaultFileLocation =" + connectionString;
            }
            OSGeo.FDO.IConnectionManager manager;
            try
            {
                // Failures in getting the manager, creating the connection for the provider name,
                // setting its string or opening it are all logged, and null is returned.
                manager = FeatureAccessManager.GetConnectionManager();
                connection = manager.CreateConnection(provider);
                connection.ConnectionString = connectionString;
                state = connection.Open();

                // A connection that opens in any state but open returns null.
                if (state != OSGeo.FDO.Connections.ConnectionState.ConnectionState_Open)
                    return null;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex); 
                return null;
            }
            // The provider gets the prefixed string and the connection already opened above.
            var fdoLayerProvider = new FdoLayerProvider(connectionString) {Connection = connection};
            if (settings.Options.ContainsKey(Constants.SCHEMA) && settings.Options.ContainsKey(Constants.FEATURE_CLASS_NAME))
            {
                // As in the WFS helper, a feature class is selected only when both the schema and
                // the class name are given.
                fdoLayerProvider.SetFeatureClass(settings.Options[Constants.SCHEMA],
                                                 settings.Options[Constants.FEATURE_CLASS_NAME]);
            }

            // UNKOWN leaves the provider's own projection in place.
            if (settings.InputFormat != EPSG.UNKOWN)
            {
                // The EPSG member name is stored as text, the same form FeatureReaderProvider
                // reports for its Projection.
                fdoLayerProvider.Projection = settings.InputFormat.ToString();
            }

            return fdoLayerProvider;
        }
    }
}
