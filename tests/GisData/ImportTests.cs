/*
 * Writes small CSV, GeoJSON, KML, shapefile, SpatiaLite, GeoTIFF and DXF sources to paths given by
 * a GisTestData instance, then opens them and checks what comes back. Most tests build settings
 * with GisTestData, get a reader from ReaderProvider inside a using block and check the reader
 * type, the features' geometry and attributes, and the attribute definitions. The failure cases
 * check several refusals: SpatiaLiteWriter refuses a reserved column and an existing file, and a
 * GeoTIFF provider refuses settings without a no-data colour. An export of an unreadable drawing
 * must end with an error report.
 */
using System;
using System.IO;
using System.Linq;
using Core.Layers.Interfaces.IO;
using Core.Layers.IO.Readers;
using Core.Layers.IO.Writers;
using NetTopologySuite.Features;
using NetTopologySuite.Geometries;
using Xunit;

namespace Tests.GisData
{
    /// <summary>
    /// A layer is read from files the test writes, through the reader that ReaderProvider picks.
    /// </summary>
    public class ImportTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new instance of the class for each test, so every test gets its own
        /// GisTestData, and Dispose releases it when that test ends.
        /// </summary>
        private readonly GisTestData _data = new GisTestData();

        public void Dispose()
        {
            _data.Dispose();
        }

        [Fact]
        public void CsvWithWktGeometryAndTypedColumnsIsRead()
        {
            var file = _data.PathOf("points.csv");
            // Semicolons separate the columns and the geometry column holds WKT; the second row
            // writes its height with a comma, which the asserts below read as 725, not 7.25.
            File.WriteAllText(file, "geometry;name;height:d\nPOINT (4.5 52.1);Kerk;12.5\nPOINT (4.6 52.2);Molen;7,25\n");

            // Only the file is passed, with no format name; the assert below shows that the CSV
            // reader is the one picked for it.
            using (var reader = ReaderProvider.Get(GisTestData.Settings(file)))
            {
                Assert.IsType<CsvReader>(reader);
                var features = GisTestData.ReadAll(reader);

                Assert.Equal(2, features.Count);
                // The WKT point becomes the geometry, with x 4.5 and y 52.1 in the order written.
                Assert.Equal(new Coordinate(4.5, 52.1), features[0].Geometry.Coordinate);
                Assert.Equal("Kerk", features[0].Attributes["name"]);
                // The header's ":d" makes the column a double read with the invariant culture.
                Assert.Equal(12.5, features[0].Attributes["height"]);
                // Under the invariant culture the comma is a group separator, not a decimal point,
                // so "7,25" parses to 725.
                Assert.Equal(725.0, features[1].Attributes["height"]);
                // AttributeDefinitions pairs each column name with its CLR type; the typed header
                // makes height a double.
                Assert.Contains(reader.AttributeDefinitions, x => x.Key == "height" && x.Value == typeof(double));
            }
        }

        [Fact]
        public void GeoJsonFeatureCollectionIsRead()
        {
            var file = _data.PathOf("points.json");
            // A point with two properties and a line string with only a name, so the two features
            // carry different property sets.
            File.WriteAllText(file, "{\"type\":\"FeatureCollection\",\"features\":[" +
                "{\"type\":\"Feature\",\"geometry\":{\"type\":\"Point\",\"coordinates\":[4.5,52.1]},\"properties\":{\"name\":\"Kerk\",\"height\":12.5}}," +
                "{\"type\":\"Feature\",\"geometry\":{\"type\":\"LineString\",\"coordinates\":[[4.5,52.1],[4.6,52.2]]},\"properties\":{\"name\":\"Weg\"}}]}");

            using (var reader = ReaderProvider.Get(GisTestData.Settings(file, "GEOJSON")))
            {
                var features = GisTestData.ReadAll(reader);

                Assert.Equal(2, features.Count);
                Assert.IsType<Point>(features[0].Geometry);
                Assert.IsType<LineString>(features[1].Geometry);
                Assert.Equal("Kerk", features[0].Attributes["name"]);
                // The test does not fix the reader's numeric type for height, so the value is
                // converted before comparing.
                Assert.Equal(12.5, Convert.ToDouble(features[0].Attributes["height"]));
                Assert.Contains(reader.AttributeDefinitions, x => x.Key == "name");
            }
        }

        [Fact]
        public void GeoJsonFeaturesWithNullPropertiesOrALargeIdAreRead()
        {
            var file = _data.PathOf("ids.json");
            // The first feature's properties are JSON null; the second's id, 4294967296 (2^32), is
            // one past the largest 32-bit unsigned value, so only a 64-bit integer holds it.
            File.WriteAllText(file, "{\"type\":\"FeatureCollection\",\"features\":[" +
                "{\"type\":\"Feature\",\"geometry\":{\"type\":\"Point\",\"coordinates\":[4.5,52.1]},\"properties\":null}," +
                "{\"type\":\"Feature\",\"geometry\":{\"type\":\"Point\",\"coordinates\":[4.6,52.2]},\"properties\":{\"id\":4294967296}}]}");

            using (var reader = ReaderProvider.Get(GisTestData.Settings(file, "GEOJSON")))
            {
                var features = GisTestData.ReadAll(reader);

                // A null properties object still yields a feature, so both are counted.
                Assert.Equal(2, features.Count);
                Assert.Equal(4294967296L, Convert.ToInt64(features[1].Attributes["id"]));
            }
        }

        [Fact]
        public void KmlProjectPlacemarksAreRead()
        {
            var file = _data.PathOf("project.kml");
            // One placemark has ExtendedData and a point with three values; the other has a
            // two-point line string.
            File.WriteAllText(file, "<?xml version=\"1.0\"?><kml xmlns=\"http://www.opengis.net/kml/2.2\"><Document>" +
                "<Placemark><name>Kerk</name><ExtendedData><Data name=\"height\"><value>12.5</value></Data></ExtendedData>" +
                "<Point><coordinates>4.5,52.1,3</coordinates></Point></Placemark>" +
                "<Placemark><name>Weg</name><LineString><coordinates>4.5,52.1 4.6,52.2</coordinates></LineString></Placemark>" +
                "</Document></kml>");

            using (var reader = ReaderProvider.Get(GisTestData.Settings(file, "HORUSPROJECT")))
            {
                var features = GisTestData.ReadAll(reader);

                Assert.Equal(2, features.Count);
                // KML coordinates are longitude, latitude, altitude, so "4.5,52.1,3" becomes a
                // coordinate with z 3, and the geometry carries SRID 4326 (WGS 84).
                Assert.Equal(new CoordinateZ(4.5, 52.1, 3), features[0].Geometry.Coordinate);
                Assert.Equal(4326, features[0].Geometry.SRID);
                Assert.Equal("Kerk", features[0].Attributes["name"]);
                // ExtendedData values come back as strings, so height is "12.5" here, unlike in
                // the CSV and GeoJSON cases.
                Assert.Equal("12.5", features[0].Attributes["height"]);
                Assert.IsType<LineString>(features[1].Geometry);
            }
        }

        [Fact]
        public void ShapefileIsReadThroughFdo()
        {
            var file = _data.PathOf("points.shp");
            // NetTopologySuite writes the shared test features as the shapefile; the asserts below
            // check its second feature.
            NetTopologySuite.IO.Esri.Shapefile.WriteAllFeatures(GisTestData.Features().Cast<IFeature>(), file);

            // After the OSGeo.SHP provider name, the settings give the feature class "points" and
            // the schema "Default" as name/value pairs.
            var settings = GisTestData.Settings(file, "OSGeo.SHP", Constants.FEATURE_CLASS_NAME, "points", Constants.SCHEMA, "Default");
            using (var reader = ReaderProvider.Get(settings))
            {
                var features = GisTestData.ReadAll(reader);

                Assert.Equal(2, features.Count);
                Assert.Equal(new Coordinate(4.6, 52.2), features[1].Geometry.Coordinate);
                Assert.Equal("Molen", features[1].Attributes["name"]);
                Assert.Equal(7.25, Convert.ToDouble(features[1].Attributes["height"]));
            }
        }

        [Fact]
        public void SpatiaLiteLayerIsWrittenAndReadBack()
        {
            var file = _data.PathOf("points.sqlite");
            // The using block ends the writer before the reader opens the same file.
            using (var writer = new SpatiaLiteWriter(GisTestData.Settings(file, null, Constants.FEATURE_CLASS_NAME, "points")))
            {
                writer.Write(GisTestData.Features());
            }

            // No format name is given; the assert shows that the SpatiaLite reader is picked for
            // this file and feature class.
            using (var reader = ReaderProvider.Get(GisTestData.Settings(file, null, Constants.FEATURE_CLASS_NAME, "points")))
            {
                Assert.IsType<SpatiaLiteReader>(reader);
                var features = GisTestData.ReadAll(reader);

                Assert.Equal(2, features.Count);
                Assert.Equal(new Coordinate(4.5, 52.1), features[0].Geometry.Coordinate);
                // The SRID 4326 of the written features survives the round trip.
                Assert.Equal(4326, features[0].Geometry.SRID);
                Assert.Equal("Kerk", features[0].Attributes["name"]);
                Assert.Equal(12.5, features[0].Attributes["height"]);
                // The table's key comes with every feature, so edits can find their row.
                Assert.Equal(1, features[0].Attributes["id"]);
                // The key column comes with each feature but is not among the attribute
                // definitions, which list only the user columns in order.
                Assert.Equal(new[] { "name", "height" }, reader.AttributeDefinitions.Select(x => x.Key));
            }
        }

        [Fact]
        public void SpatiaLiteWriterRefusesReservedColumnsAndExistingFiles()
        {
            var file = _data.PathOf("points.sqlite");
            var reserved = GisTestData.Settings(file, null, Constants.FEATURE_CLASS_NAME, "points");
            // The key column's name is added as a user column, in upper case, and the constructor
            // already rejects it.
            reserved.AtrributeDefinitions.Add(new System.Collections.Generic.KeyValuePair<string, Type>("ID", typeof(int)));
            Assert.Throws<Core.Layers.Types.Exceptions.InvalidSchemaException>(() => new SpatiaLiteWriter(reserved));

            // An existing file, even an empty one, makes the constructor throw instead of
            // overwriting it.
            File.WriteAllText(file, string.Empty);
            Assert.Throws<Core.Layers.Types.Exceptions.CouldNotOverwriteDataSourceException>(
                () => new SpatiaLiteWriter(GisTestData.Settings(file, null, Constants.FEATURE_CLASS_NAME, "points")));
        }

        [Fact]
        public void GeoTiffLayerTakesTheNoDataColourOfItsSettingsAndRefusesSettingsWithoutIt()
        {
            var file = _data.PathOf("area.tif");
            // An empty .tif is enough here: the asserts check only the NoData attribute that comes
            // from the settings.
            File.WriteAllText(file, "");
            // The settings after the format come as name/value pairs: a no-data colour of #FFFFFF
            // and "include all files" set to no.
            var provider = Core.Layers.DataProviders.LayerDataProviderFactory.Get(null, GisTestData.Settings(file, "GEOTIFF", "no data color", "#FFFFFF", "include all files", "no"));
            var layer = new Core.Layers.DataProviders.ProviderLayer(provider);
            layer.Refresh();
            // The single feature's NoData attribute holds a System.Drawing.Color; ToArgb compares
            // the colour values, because Color equality also compares names and a named colour
            // differs from a parsed one.
            Assert.Equal(System.Drawing.Color.White.ToArgb(), ((System.Drawing.Color)layer.FeatureCollection.Features.Single().Attributes["NoData"]).ToArgb());

            // Without the no-data colour pair the factory throws instead of building a provider.
            Assert.Throws<ArgumentException>(() => Core.Layers.DataProviders.LayerDataProviderFactory.Get(null, GisTestData.Settings(file, "GEOTIFF")));
        }

        [Fact]
        public void UnreadableFileIsReportedByTheImportJob()
        {
            var file = _data.PathOf("broken.dxf");
            // No format name is given, and for this .dxf file the CAD reader is picked, as the
            // next assert shows.
            File.WriteAllText(file, "this is\nno drawing\n");
            var reader = ReaderProvider.Get(GisTestData.Settings(file));
            Assert.IsType<CadReader>(reader);
            // The export copies from the CAD reader into a CSV writer with a projection transform
            // provider, so the read failure shows up in the export job; ReaderProvider.Get itself
            // did not throw.
            var exporter = new Core.Layers.IO.Export.Exporter(new Core.Layers.IO.Export.ExportRequest(
                reader, WriterProvider.Get(GisTestData.Settings(_data.PathOf("copy.csv"))), new Core.Utils.Gis.Projections.ProjectionTransformProvider()));

            ExportTests.Run(exporter);

            // The job records the failure: Error is set, the report flags errors, names
            // FormatException and counts zero features read.
            Assert.True(exporter.Error);
            Assert.True(exporter.Report.Errors);
            Assert.Contains("FormatException", exporter.Report.Report);
            Assert.Contains("Features Read : 0", exporter.Report.Report);
        }
    }
}
