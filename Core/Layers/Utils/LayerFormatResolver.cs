/*
 * Maps a layer location or provider option to a data provider format. An explicit provider option
 * in the settings wins. It is checked in order as an enum name, an OSGeo. prefix, a project file
 * suffix and the word sketch. Otherwise the file extension decides, and unrecognised extensions
 * fall back to GeoJSON. ReplaceExtension swaps a connection string's extension for the one a
 * format uses.
 */
using System;
using System.IO;
using Core.Layers.Interfaces;

namespace Core.Layers.Utils
{
    public static class LayerFormatResolver
    {

        public static LayerDataProviderFormat Resolve(string url)
        {
            return Resolve(url, null);            
        }


        public static LayerDataProviderFormat Resolve(string url, ILayerIOSettings settings)
        {
            string value;
            if (settings != null && settings.Options.TryGetValue("provider", out value))
            {
                LayerDataProviderFormat format;
                // Parsing ignores case, so provider=shp yields SHP. This runs before the prefix
                // and suffix checks, so an enum name always wins.
                if (Enum.TryParse(value, true, out format))
                {
                    return format;
                }
                // Any provider value starting with "OSGeo." is routed to the FDO provider.
                if (value.StartsWith("OSGeo.", StringComparison.OrdinalIgnoreCase))
                {
                    return LayerDataProviderFormat.FDO;
                }
                if (value.EndsWith("TelvirenProject.kml", StringComparison.InvariantCultureIgnoreCase))
                {
                    return LayerDataProviderFormat.HORUSPROJECT;
                }
                if (value.Equals("sketch", StringComparison.CurrentCultureIgnoreCase))
                    return LayerDataProviderFormat.SKETCH;
            }
            // Reached when there are no settings, no provider option, or an option that matches
            // none of the checks above.
            try
            {
                return Resolve(new FileInfo(url));
            }
            catch (NotSupportedException)
            {
                return ResolveExtension(url.Substring(url.LastIndexOf('.')));    
            }
            
        }

        public static LayerDataProviderFormat Resolve(FileInfo f)
        {
            return ResolveExtension(f.Extension);
        }

        public static LayerDataProviderFormat ResolveExtension(string extension)
        {
            // The extension is lowercased first, so .SHP matches. An empty or unknown extension
            // lands on GEOJSON.
            switch (extension.ToLower())
            {
                case ".shp":
                    return LayerDataProviderFormat.SHP;
                case ".sqlite":
                    return LayerDataProviderFormat.SPATIALITE;
                case ".kml":
                    return LayerDataProviderFormat.KML;
                case ".las":
                    return LayerDataProviderFormat.LAS;
                case ".dwg":
                    return LayerDataProviderFormat.DWG;
                case ".dxf":
                    return LayerDataProviderFormat.DXF;
                case ".csv":
                    return LayerDataProviderFormat.CSV;
                case ".dat":
                    return LayerDataProviderFormat.HORUSDATAFILE;
                default:
                    return LayerDataProviderFormat.GEOJSON;
            }
        }

        public static string ReplaceExtension(string connection, LayerDataProviderFormat format)
        {
            var tempConn = (string) connection.Clone();
            // Everything from the last dot on is cut, so data.shp becomes data.
            tempConn = tempConn.Substring(0, tempConn.LastIndexOf('.')); //remove extension
            switch (format)
            {
                case LayerDataProviderFormat.SHP:
                    return tempConn + ".shp";
                case LayerDataProviderFormat.SPATIALITE:
                    return tempConn + ".sqlite";
                // Formats other than SHP and SPATIALITE get the name with no extension at all.
                default:
                    return tempConn;
            }
        }
    }
}
