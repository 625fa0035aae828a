/*
 * Each script test fills an editable layer with the shared features and wraps other inputs in
 * static layers. It then asks a script factory for a script and runs the script's reader into its
 * writer through an Exporter, as the export job does. The scripts write back into the main layer,
 * so its feature collection holds the result. The split tests skip the exporter and call the bin
 * objects directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core.Layers.DataProviders;
using Core.Layers.Interfaces;
using Core.Layers.Interfaces.IO;
using Core.Layers.IO.Export;
using Core.Layers.IO.Scripts;
using Core.Layers.IO.Writers;
using Core.Layers.Scripting.GIS;
using Core.Layers.Scripting.Splitting.Types;
using Core.Utils.Gis.Projections;
using NetTopologySuite.Features;
using NetTopologySuite.Geometries;
using Xunit;

namespace Tests.GisData
{
    /// <summary>
    /// Layer scripts run as the export job runs them: the script's reader feeds its writer.
    /// </summary>
    public class LayerScriptTests
    {
        /// <summary>
        /// Builds an edit layer on a sketches provider with the shared schema. The features are
        /// written with MergeType.ALL, and the using block disposes the writer before the layer is
        /// returned.
        /// </summary>
        private static EditProviderLayer EditLayer(string name, IEnumerable<Feature> features)
        {
            var layer = new EditProviderLayer(new SketchesLayerDataProvider(name, GisTestData.Schema()), GisTestData.Schema());
            using (var writer = new EditFeatureWriter(layer))
            {
                writer.SetMergeType(EditFeatureWriter.MergeType.ALL);
                writer.Write(features);
            }
            return layer;
        }

        private static ProviderLayer StaticLayer(string name, params Feature[] features)
        {
            // Refresh loads the provider's features into the layer before a script or split reads
            // it.
            var layer = new ProviderLayer(new StaticLayerDataProvider(name, EPSG.WGS84.ToString(), features.ToList()));
            layer.Refresh();
            return layer;
        }

        private static void RunScript(ILayerScript script)
        {
            // Passing the report text as the assertion message shows why a failed export failed.
            var exporter = new Exporter(new ExportRequest(script.Reader, script.Writer, new ProjectionTransformProvider()));
            ExportTests.Run(exporter);
            Assert.False(exporter.Error, exporter.Report.Report);
        }

        [Fact]
        public void SetTheoryScriptKeepsTheFeaturesInsideTheOtherLayer()
        {
            var main = EditLayer("main", GisTestData.Features());
            // The square spans 4.4 to 4.55 east and 52.0 to 52.15 north. It holds Kerk at (4.5,
            // 52.1) but not Molen at (4.6, 52.2), so INTERSECTS keeps only Kerk.
            var area = new Polygon(new LinearRing(new[]
            {
                new Coordinate(4.4, 52.0), new Coordinate(4.55, 52.0), new Coordinate(4.55, 52.15), new Coordinate(4.4, 52.15), new Coordinate(4.4, 52.0)
            }));
            var settings = new GeoScriptSettings { MainLayer = main, Operation = GeoScript.SetOperation.INTERSECTS };
            settings.AdditionalLayers["area"] = StaticLayer("area", new Feature(area, new AttributesTable()));

            RunScript(new GeoSetTheoryScriptFactory().GetScript(settings));

            var kept = Assert.Single(main.FeatureCollection.Features);
            Assert.Equal("Kerk", kept.Attributes["name"]);
        }

        [Fact]
        public void DisjointScriptRemovesTheFeaturesInsideTheOtherLayer()
        {
            var main = EditLayer("main", GisTestData.Features());
            var settings = new GeoScriptSettings { MainLayer = main, Operation = GeoScript.SetOperation.DISJOINT };
            // The buffer of 0.01 around Molen's point covers only Molen, so DISJOINT removes Molen
            // and leaves Kerk.
            settings.AdditionalLayers["area"] = StaticLayer("area", new Feature(new Point(4.6, 52.2).Buffer(0.01), new AttributesTable()));

            RunScript(new GeoSetTheoryScriptFactory().GetScript(settings));

            var kept = Assert.Single(main.FeatureCollection.Features);
            Assert.Equal("Kerk", kept.Attributes["name"]);
        }

        [Fact]
        public void SplitByNumberBinsNamesOneLayerPerFilledBinAndFiltersItsFeatures()
        {
            var features = GisTestData.Features();
            features.Add(GisTestData.Feature(4.7, 52.3, "Toren", 14.0));
            features.Add(GisTestData.Feature(4.8, 52.4, "Put", 10.0));
            // The bins start at 0, 10 and 20. Heights 7.25, 12.5, 14.0 and 10.0 put one feature in
            // bin "0" and three in bin "10", and bin "20" stays empty.
            var split = new NumericalBin<double, BinPolicies> { Start = 0, Stop = 30, BinSize = 10 };

            var layers = split.NewLayersNames(StaticLayer("source", features.ToArray()), "height");
            // Filter("10") gives the filter for the bin named "10". Applied to the list, it keeps
            // the matching features in their input order.
            var second = split.Filter("10").Filter(features).Select(x => x.Attributes["name"]).ToList();

            // Empty bins give no layer; a bin holds its start and not its end.
            Assert.Equal(new Dictionary<string, int> { { "0", 1 }, { "10", 3 } }, layers);
            Assert.Equal(new[] { "Kerk", "Toren", "Put" }, second);
        }

        [Fact]
        public void SplitByDateWithTheDefaultBinSizeNamesNoLayers()
        {
            var features = GisTestData.Features();
            // Every feature gets the same date, and Initial is called with the layer and field
            // before NewLayersNames. With the default bin size, the test expects no layer names.
            foreach (var feature in features)
                feature.Attributes.Add("seen", new DateTime(2019, 3, 2));
            var split = new DateTimeBin();
            var layer = StaticLayer("source", features.ToArray());
            split.Initial(layer, "seen");

            Assert.Empty(split.NewLayersNames(layer, "seen"));
        }

        [Fact]
        public void GeocodingRunsToTheServiceAndAddsNoAddressWithoutAnswer()
        {
            var main = EditLayer("main", GisTestData.Features());
            var settings = new LayerScriptSettings { MainLayer = main };

            // The test expects the feature count to stay at 2 and no feature to gain an "Address"
            // attribute.
            RunScript(new GeocodingScriptFactory().GetScript(settings));

            Assert.Equal(2, main.FeatureCollection.Features.Count);
            Assert.All(main.FeatureCollection.Features, f => Assert.False(f.Attributes.Exists("Address")));
        }
    }
}
