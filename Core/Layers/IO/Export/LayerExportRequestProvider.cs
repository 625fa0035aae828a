/*
 * Builds ExportRequest objects from a reader and writer pair, from a layer script, or from
 * settings describing a source to be copied into a SpatiaLite store; when no projection provider
 * is supplied a new ProjectionTransformProvider is used.
 */
using System;
using Core.Utils.Gis.Projections;
using Core.Layers.Interfaces.IO;
using Core.Layers.Interfaces;
using Core.Layers.IO.Writers;
using Core.Layers.IO.Readers;
using Core.Layers.Types;

namespace Core.Layers.IO.Export
{
    public static class LayerExportRequestProvider
    {
        public static ExportRequest Request(IFeatureReader r, IFeatureWriter w, IProjectionTransformProvider p)
        {
            return new ExportRequest(r,w,p);
        }


        public static ExportRequest RequestSpatialDB(ILayerIOSettings settings)
        {
            ILayerIOSettings ioSettings = (ILayerIOSettings)((ICloneable)settings).Clone();

            // The caller's settings object is modified here to request WGS84 output, and the
            // writer settings cloned below inherit that value.
            settings.OutputFormat = EPSG.WGS84;
            IFeatureReader reader = ReaderProvider.Get(settings);
            
            // The settings must implement ICloneable, otherwise the cast throws
            // InvalidCastException.
            ILayerIOSettings outSettings = (ILayerIOSettings)((ICloneable)settings).Clone();
            
            string conString = outSettings.Options[Constants.ConnectionString];
            
            // The writer's connection string is the source's passed through ReplaceExtension for
            // SpatiaLite, and its provider option is set to SpatiaLite to match.
            conString = Core.Layers.Utils.LayerFormatResolver.ReplaceExtension(conString,LayerDataProviderFormat.SPATIALITE);

            outSettings.Options[Constants.ConnectionString] = conString;
            outSettings.Options[Constants.PROVIDER] = LayerDataProviderFormat.SPATIALITE.ToString();


            IFeatureWriter writer = WriterProvider.Get(outSettings);
            
            return Request(reader, writer, new ProjectionTransformProvider());
        }

        public static  ExportRequest Request(IFeatureReader r, IFeatureWriter w)
        {
            return Request(r,w,new ProjectionTransformProvider());
        }

        public static  ExportRequest ExportRequest(ILayerScript script)
        {
            
            IFeatureReader fr = script.Reader;
            IFeatureWriter fw = script.Writer;

            return Request(fr,fw);
        }
    }
}
