/*
 * Chooses the feature writer for a set of layer IO settings. Get checks, in order, the
 * one-file-per-feature options, then a registered factory named by the PROVIDER option, and
 * finally the format resolved from the connection string; the first match wins.
 * OneFilePerFeatureWriter calls back into Get for each feature after removing its own options.
 */
using Core.Layers.Interfaces;
using Core.Layers.Interfaces.IO;
using Core.Layers.IO.Export;
using Core.Layers.Utils;
using System.Collections.Generic;
using System.Linq;

namespace Core.Layers.IO.Writers
{
    /// <summary>
    /// Provides the correct feature writer.
    /// </summary>
    public static class WriterProvider
    {
        /// <summary>
        /// List of all the feature writer factories that can be
        /// plugged into a 'IOSettings'.
        /// </summary>
        public static IEnumerable<IFeatureWriterFactory> WriterFactories
        {
            get
            {
                return _writerFactories;
            }
        }

        /// <summary>
        /// List of all the feature writer factories that can be
        /// plugged into a 'IOSettings'.
        /// </summary>
        private static List<IFeatureWriterFactory> _writerFactories = new List<IFeatureWriterFactory>()
        {
            new ExcelFeatureWriterFactory()
        };

        /// <summary>
        /// Returns the correct file writer based on the options that are
        /// plugged in the IOSettings.
        /// </summary>
        /// <returns>An IFeatureWriter</returns>
        /// <param name="settings">The IO Settings</param>
        public static IFeatureWriter Get(ILayerIOSettings settings)
        {
            // Both keys are required; either one alone falls through to the normal format choice.
            if (settings.Options.ContainsKey(Interfaces.IO.Constants.OneFilePerFeatureOption) &&
                settings.Options.ContainsKey(Interfaces.IO.Constants.OneFilePerFeatureOutputFilenameTemplate))
            {
                return new OneFilePerFeatureWriter(settings);
            }

            if (settings.Options.ContainsKey(Interfaces.IO.Constants.ConnectionString))
            {
                if (settings.Options.ContainsKey(Interfaces.IO.Constants.PROVIDER))
                {
                    // A missing factory, or a factory that returns null, falls through to format
                    // resolution instead of failing.
                    var factory = _writerFactories.FirstOrDefault(x => x.Name == settings.Options[Interfaces.IO.Constants.PROVIDER]);
                    if (factory != null)
                    {
                        var writer = factory.Create(settings);
                        if (writer != null)
                        {
                            return writer;
                        }
                    }
                }
                switch (LayerFormatResolver.Resolve(settings.Options[Interfaces.IO.Constants.ConnectionString], settings))
                {
                    case LayerDataProviderFormat.SPATIALITE:
                        return new SpatiaLiteWriter(settings);
                    case LayerDataProviderFormat.CSV:
                        return new CsvWriter(settings);
                    case LayerDataProviderFormat.KML:
                        return new KmlWriter(settings);
                    case LayerDataProviderFormat.PLY:
                        return new PlyWriter(settings);
                    case LayerDataProviderFormat.GEOJSON:
                        return new GeoJsonWriter(settings);
                    case LayerDataProviderFormat.DXF:
                    case LayerDataProviderFormat.DWG:
                        // The CAD Writer cannot write attribute data. That's why we write a .csv file as well here.
                        var featureWriterCollectionWriter = new FeatureWriterCollectionWriter();
                        // The CAD format is parsed from the PROVIDER option, so that option must
                        // hold a LayerDataProviderFormat member name; Enum.Parse throws on other
                        // text.
                        featureWriterCollectionWriter.Add(new CadWriter(settings, 
                            (LayerDataProviderFormat)System.Enum.Parse(typeof(LayerDataProviderFormat), settings.Options[Interfaces.IO.Constants.PROVIDER])));
                        // A clone keeps the caller's settings intact, and its connection string
                        // gets a .csv extension, so "plan.dxf" also produces "plan.csv".
                        var csvSettings = (ILayerIOSettings)settings.Clone();
                        csvSettings.Options[Interfaces.IO.Constants.ConnectionString] = System.IO.Path.ChangeExtension(csvSettings.Options[Interfaces.IO.Constants.ConnectionString], ".csv");
                        featureWriterCollectionWriter.Add(new CsvWriter(csvSettings));
                        return featureWriterCollectionWriter;
                    case LayerDataProviderFormat.SHP:
                        // The format is resolved again, without the settings, and passed to the
                        // writer.
                        return new ShapeWriter(settings,
                            LayerFormatResolver.Resolve(settings.Options[Interfaces.IO.Constants.ConnectionString]));
                }
            }

            // Reached when there is no connection string, or when the resolved format has no case
            // above.
            return null;
        }

        public static IFeatureWriter Get(IEditLayer layer)
        {
            // Edit layers always get an EditFeatureWriter, whatever the options.
            return new EditFeatureWriter(layer);
        }
    }
}
