/*
 * Checks the hydrant drawing exporter and a geocoding service. Export writes point features to a
 * drawing file in a fresh temporary folder. It then reads the file back with the DXF reader and
 * returns its entities in drawing order, so tests can check each symbol's kind, size and position.
 * The diameter attribute picks each hydrant's symbol, and the convertToRD flag decides whether the
 * input is projected to RD coordinates.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Core.Utils.CAD.Brandweer;
using Core.Utils.Geocoding;
using NetTopologySuite.Features;
using NetTopologySuite.Geometries;
using WW.Cad.IO;
using WW.Cad.Model.Entities;
using Xunit;

namespace Tests.Layers
{
    public class ExportTests
    {
        private static Feature Hydrant(double x, double y, string diameter)
        {
            var attributes = new AttributesTable();
            // A null diameter leaves the attribute out entirely.
            if (diameter != null)
            {
                attributes.Add("NENNWEITE_", diameter);
            }
            return new Feature(new Point(x, y), attributes);
        }

        private static List<DxfEntity> Export(IEnumerable<Feature> features, bool convertToRD)
        {
            string file = Path.Combine(FeatureLayerTests.TempDir(), "hydrants.dwg");
            new BrandweerExporter().Export(features, file, convertToRD);
            using (var stream = File.OpenRead(file))
            {
                return DxfReader.Read(stream).Entities.ToList();
            }
        }

        [Fact]
        public void BrandweerExporterDrawsEachHydrantBySizeIntoTheDrawing()
        {
            // Diameters 160, none, 99.5 and 100. The hydrants with no diameter and with 99.5
            // become dots, 160 becomes a star and 100 a triangle.
            var entities = Export(new[] { Hydrant(10, 20, "160"), Hydrant(30, 40, null), Hydrant(50, 60, "99.5"), Hydrant(70, 80, "100") }, false);

            // Dots first, then stars, then triangles.
            Assert.Equal(new[] { "CIRCLE", "CIRCLE", "POLYLINE", "POLYLINE" }, entities.Select(e => e.EntityType));
            var dot = (DxfCircle)entities[0];
            Assert.Equal(5, dot.Radius);
            Assert.Equal(30, dot.Center.X);
            Assert.Equal(60, ((DxfCircle)entities[1]).Center.Y);
            var star = (DxfPolyline3D)entities[2];
            Assert.Equal(10, star.Vertices.Count);
            Assert.True(star.Closed);
            // The first star vertex lies 5 above the hydrant at y 20.
            Assert.Equal(25, star.Vertices[0].Y, 9);
            var triangle = (DxfPolyline3D)entities[3];
            // A triangle of radius 5 around (70, 80). The apex is at y 85, and the base corners
            // are 2.5 below the centre and 5 cos 30 = 4.33 to each side.
            Assert.Equal(new[] { 70.0, 74.33, 65.67 }, triangle.Vertices.Select(v => Math.Round(v.X, 2)));
            Assert.Equal(new[] { 85.0, 77.5, 77.5 }, triangle.Vertices.Select(v => v.Y));
            Assert.Equal(0, triangle.Vertices[0].Z);
        }

        [Fact]
        public void BrandweerExporterConvertsToRDWhenAsked()
        {
            // The origin of RD (Amersfoort).
            var dot = (DxfCircle)Export(new[] { Hydrant(5.38720621, 52.15517440, "abc") }, true).Single();
            // A non-numeric diameter still yields a single dot.
            Assert.Equal(155000, dot.Center.X, 0);
            Assert.Equal(463000, dot.Center.Y, 0);
        }

        [Fact]
        public void MapPointGeocodingTakesOnlyWgs84Points()
        {
            var service = new MappointGeocodingService();
            Assert.Null(service.ReverseGeocode(new Point(5, 52) { SRID = 4326 }));
            // Only points in SRID 4326 are handled; other points, and forward geocoding, throw.
            Assert.Throws<NotImplementedException>(() => service.ReverseGeocode(new Point(5, 52) { SRID = 28992 }));
            Assert.Throws<NotImplementedException>(() => service.Geocode("Main Street 1", new Envelope(4, 6, 51, 53)));
        }
    }
}
