/*
 * Exports two point features from a CSV source through the background Exporter into CSV, GeoJSON,
 * KML, Excel, Shapefile and DXF, then reads each result back with a reader or inspects the file.
 * Run starts the job and waits for RunWorkerCompleted. Export builds the request from a source
 * reader, a target writer and a projection provider, and fails the test when the job reports an
 * error. Files go into a GisTestData folder disposed with the class, and one test round-trips KML
 * types through XmlSerializer without the exporter.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using Core.Layers.Interfaces.IO;
using Core.Layers.IO.Export;
using Core.Layers.IO.Readers;
using Core.Layers.IO.Writers;
using Core.Utils.Gis.Projections;
using Kml = Core.Utils.NetTopologySuite.IO.KML;
using NetTopologySuite.Features;
using NetTopologySuite.Geometries;
using OfficeOpenXml;
using Xunit;

namespace Tests.GisData
{
    /// <summary>
    /// The same features are exported through the export job to each format and read back where a
    /// reader exists.
    /// </summary>
    public class ExportTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new instance for each test and disposes it afterwards, so each test gets
        /// its own data folder.
        /// </summary>
        private readonly GisTestData _data = new GisTestData();

        public void Dispose()
        {
            _data.Dispose();
        }

        /// <summary>
        /// Runs the job and waits for its end.
        /// </summary>
        public static void Run(Exporter exporter)
        {
            using (var done = new ManualResetEvent(false))
            {
                // Subscribed before Start, so a job that ends at once cannot finish unobserved.
                exporter.RunWorkerCompleted += (sender, e) => done.Set();
                // The wait below polls with WaitOne(0) instead of blocking, since a blocked thread
                // could never run the completion handler posted to it and would never see the job
                // end.
                exporter.Start();
                // The end is posted to this thread when it holds the Windows Forms context.
                Assert.True(Tests.Visualizers.Ui.WaitFor(() => done.WaitOne(0), 60000), "the export did not end");
            }
        }

        /// <summary>
        /// Exports the test features from a CSV source to the given target settings.
        /// </summary>
        private Exporter Export(LayerIOSettings target)
        {
            var source = _data.PathOf("source.csv");
            // The suffix on the height column is not written to the exported header, as the CSV
            // test checks.
            File.WriteAllText(source, "geometry,name,height:d\nPOINT (4.5 52.1),Kerk,12.5\nPOINT (4.6 52.2),Molen,7.25\n");
            var exporter = new Exporter(new ExportRequest(
                ReaderProvider.Get(GisTestData.Settings(source)), WriterProvider.Get(target), new ProjectionTransformProvider()));
            Run(exporter);
            // The job's report text is the failure message, so a failed export shows its cause.
            Assert.False(exporter.Error, exporter.Report.Report);
            return exporter;
        }

        private static void AssertFeatures(System.Collections.Generic.List<Feature> features)
        {
            Assert.Equal(2, features.Count);
            Assert.Equal(4.5, features[0].Geometry.Coordinate.X, 6);
            Assert.Equal(52.2, features[1].Geometry.Coordinate.Y, 6);
            Assert.Equal("Molen", features[1].Attributes["name"]);
            Assert.Equal(7.25, Convert.ToDouble(features[1].Attributes["height"], System.Globalization.CultureInfo.InvariantCulture));
        }

        [Fact]
        public void CsvExportIsReadBack()
        {
            var file = _data.PathOf("out.csv");
            Export(GisTestData.Settings(file));

            var lines = File.ReadAllLines(file);
            Assert.Equal("geometry,name,height", lines[0]);
            using (var reader = ReaderProvider.Get(GisTestData.Settings(file)))
            {
                var features = GisTestData.ReadAll(reader);
                Assert.Equal("POINT (4.6 52.2)", features[1].Geometry.AsText());
                Assert.Equal("Molen", features[1].Attributes["name"]);
                // The CSV reader returns height as the string "7.25", not as a number.
                Assert.Equal("7.25", features[1].Attributes["height"]);
            }
        }

        [Fact]
        public void GeoJsonExportIsReadBack()
        {
            var file = _data.PathOf("out.json");
            Export(GisTestData.Settings(file, "GEOJSON"));

            using (var reader = ReaderProvider.Get(GisTestData.Settings(file, "GEOJSON")))
            {
                AssertFeatures(GisTestData.ReadAll(reader));
            }
        }

        [Fact]
        public void GeoJsonExportKeepsTheHoleOfAPolygon()
        {
            var source = _data.PathOf("park.csv");
            // The WKT is quoted because it holds commas; the outer ring is a 1 by 1 square and the
            // hole 0.2 by 0.2, so the area is 1 - 0.04 = 0.96.
            File.WriteAllText(source, "geometry,name\n\"POLYGON ((4 52, 5 52, 5 53, 4 53, 4 52), (4.2 52.2, 4.2 52.4, 4.4 52.4, 4.4 52.2, 4.2 52.2))\",Park\n");
            var file = _data.PathOf("park.json");
            var exporter = new Exporter(new ExportRequest(
                ReaderProvider.Get(GisTestData.Settings(source)), WriterProvider.Get(GisTestData.Settings(file, "GEOJSON")), new ProjectionTransformProvider()));
            Run(exporter);
            Assert.False(exporter.Error, exporter.Report.Report);

            using (var reader = ReaderProvider.Get(GisTestData.Settings(file, "GEOJSON")))
            {
                var polygon = Assert.IsType<Polygon>(Assert.Single(GisTestData.ReadAll(reader)).Geometry);
                Assert.Equal(1, polygon.NumInteriorRings);
                Assert.Equal(0.96, polygon.Area, 6);
            }
        }

        [Fact]
        public void KmlExportHoldsOnePlacemarkPerFeature()
        {
            var file = _data.PathOf("out.kml");
            Export(GisTestData.Settings(file, "KML"));

            var kml = System.Xml.Linq.XDocument.Load(file);
            // Matching by local name keeps the test independent of the KML namespace the writer
            // uses.
            var placemarks = kml.Descendants().Where(x => x.Name.LocalName == "Placemark").ToList();
            Assert.Equal(2, placemarks.Count);
            // KML writes longitude before latitude, so the second point appears as 4.6,52.2.
            Assert.Contains("4.6,52.2", placemarks[1].Descendants().First(x => x.Name.LocalName == "coordinates").Value);
            Assert.Contains("Molen", placemarks[1].ToString());
        }

        [Fact]
        public void KmlDocumentTypesWithANetworkLinkOrAChangeAreWrittenAndReadBack()
        {
            // Item1ElementName tells XmlSerializer which choice element to write for the link, and
            // it must come back as Url.
            var link = new Kml.NetworkLinkType { Item1ElementName = Kml.Item1ChoiceType.Url };
            var kml = new System.Xml.Serialization.XmlSerializer(typeof(Kml.KmlType));
            var written = new StringWriter();
            kml.Serialize(written, new Kml.KmlType { Item = link });
            var read = (Kml.KmlType)kml.Deserialize(new StringReader(written.ToString()));
            Assert.Equal(Kml.Item1ChoiceType.Url, ((Kml.NetworkLinkType)read.Item).Item1ElementName);

            // Items and ItemsElementName are parallel arrays: the name at each index says which
            // element the item at that index is written as.
            var change = new Kml.ChangeType
            {
                Items = new Kml.ObjectType[] { new Kml.PlacemarkType() },
                ItemsElementName = new[] { Kml.ItemsChoiceType.Placemark }
            };
            var changes = new System.Xml.Serialization.XmlSerializer(typeof(Kml.ChangeType));
            written = new StringWriter();
            changes.Serialize(written, change);
            Assert.Contains("<Placemark>", written.ToString());
            var readChange = (Kml.ChangeType)changes.Deserialize(new StringReader(written.ToString()));
            Assert.IsType<Kml.PlacemarkType>(Assert.Single(readChange.Items));
        }

        [Fact]
        public void ExcelExportFillsTheTemplateRowPerFeature()
        {
            var template = _data.PathOf("template.xlsx");
            using (var package = new ExcelPackage(new FileInfo(template)))
            {
                var sheet = package.Workbook.Worksheets.Add("Layer");
                sheet.Cells[1, 1].Value = "Name";
                sheet.Cells[1, 2].Value = "Height";
                // Row 2 is the template row; its placeholders are filled once per feature.
                sheet.Cells[2, 1].Value = "{name}";
                sheet.Cells[2, 2].Value = "{height}";
                sheet.Cells[3, 1].Value = "End";
                package.Save();
            }
            var file = _data.PathOf("out.xlsx");

            Export(GisTestData.Settings(file, "EXCEL", "Template", template, Constants.RecordingDirectory, _data.Folder));

            using (var package = new ExcelPackage(new FileInfo(file)))
            {
                // Worksheets are indexed from 1 here, so this is the first and only sheet.
                var sheet = package.Workbook.Worksheets[1];
                Assert.Equal("Name", sheet.Cells[1, 1].Text);
                // Feature rows replace the template row: Kerk fills row 2 and Molen row 3.
                Assert.Equal("Kerk", sheet.Cells[2, 1].Text);
                Assert.Equal("Molen", sheet.Cells[3, 1].Text);
                Assert.Equal(7.25, Convert.ToDouble(sheet.Cells[3, 2].Value));
                // The template row is expanded in place, so the rows below it move down.
                Assert.Equal("End", sheet.Cells[4, 1].Text);
            }
        }

        [Fact]
        public void ShapefileExportIsReadBack()
        {
            var file = _data.PathOf("out.shp");
            Export(GisTestData.Settings(file));

            // Read back through the OSGeo.SHP provider, with the feature class named after the
            // file and the schema Default.
            var settings = GisTestData.Settings(file, "OSGeo.SHP", Constants.FEATURE_CLASS_NAME, "out", Constants.SCHEMA, "Default");
            using (var reader = ReaderProvider.Get(settings))
            {
                AssertFeatures(GisTestData.ReadAll(reader));
            }
        }

        [Fact]
        public void CadExportWritesTheDrawingAndItsAttributes()
        {
            var file = _data.PathOf("out.dxf");
            Export(GisTestData.Settings(file, "DXF"));

            using (var reader = ReaderProvider.Get(GisTestData.Settings(file)))
            {
                var features = GisTestData.ReadAll(reader);
                Assert.Equal(2, features.Count);
                // X and Y are copied into a new Coordinate, so only those two are compared.
                Assert.Equal(new Coordinate(4.6, 52.2), new Coordinate(features[1].Geometry.Coordinate.X, features[1].Geometry.Coordinate.Y));
            }
            // A drawing holds no attributes: they go to a CSV file beside it.
            Assert.Contains("Molen", File.ReadAllText(_data.PathOf("out.csv")));
        }
    }
}
