/*
 * Writes point features into a DWG drawing, drawing one symbol per feature at the centroid of its
 * geometry. Export sorts features into three lists by the numeric value of one attribute, and the
 * three Create methods turn each list into entities: blue circles, red triangles or green
 * ten-point stars. Every symbol uses the same RADIUS. All the Create methods place symbols through
 * GetPosition, which can convert coordinates to RD before drawing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NetTopologySuite.Features;
using WW.Cad.Model;
using System.Globalization;
using NetTopologySuite.IO;
using GeoAPI.Geometries;
using System.IO;
using WW.Cad.Model.Entities;
using WW.Cad.IO;
using WW.Math;

namespace Core.Utils.CAD.Brandweer
{
    using Math = System.Math;

    public class BrandweerExporter
    {
        /// <summary>
        /// Name of the attribute whose numeric text decides which symbol a feature gets.
        /// </summary>
        private const string ATTR_DIAMETER = "NENNWEITE_";
        /// <summary>
        /// Size of every symbol in drawing units: the circle radius, and the outer radius of the
        /// triangle and star.
        /// </summary>
        private const double RADIUS = 5;
        private const double SIN_30 = 0.5;
        /// <summary>
        /// Approximation of √3/2, so the triangle's lower corners sit at about ±4.33 from the
        /// centre.
        /// </summary>
        private const double COS_30 = 0.866;

        public void Export(IEnumerable<Feature> features, string dwgFileName, bool convertToRD)
        {
            DxfModel dxfModel = new DxfModel(DxfVersion.AutoCad2000);
            

            List<Feature> dots = new List<Feature>();
            List<Feature> triangles = new List<Feature>();
            List<Feature> stars = new List<Feature>();

            foreach(Feature feature in features)
            {
                string[] attributeNames = feature.Attributes.GetNames();
                // A missing attribute, or a value that is not a string, gives null here and falls
                // back to a dot.
                string diameter = attributeNames.Contains(ATTR_DIAMETER) ? feature.Attributes[ATTR_DIAMETER] as string : null;
                if (string.IsNullOrEmpty(diameter))
                {
                    dots.Add(feature);
                    continue;
                }
                
                double d = 0;
                // A failed parse leaves d at 0, so unreadable text is drawn as a dot. For example
                // "125" gives a triangle, and "160" or more gives a star.
                double.TryParse(diameter, NumberStyles.Float, CultureInfo.InvariantCulture, out d);
                if (d < 100.0)
                {
                    dots.Add(feature);
                }
                else if (d < 160.0)
                {
                    triangles.Add(feature);
                }
                else
                {
                    stars.Add(feature);
                }
            }

            var dotEntities = CreateDotEntities(dots, convertToRD);
            var starEntities = CreateStarEntities(stars, convertToRD);
            var triangleEntities = CreateTriangleEntities(triangles, convertToRD);

            // Entities are added dots first, then stars, then triangles, whatever order the input
            // had.
            dxfModel.Entities.AddRange(dotEntities);
            dxfModel.Entities.AddRange(starEntities);
            dxfModel.Entities.AddRange(triangleEntities);

            // FileMode.Create overwrites any existing file of that name.
            FileStream fs = new FileStream(dwgFileName, FileMode.Create);
            DwgWriter.Write(fs, dxfModel);
            fs.Close();
        }

        private List<DxfEntity> CreateTriangleEntities(List<Feature> triangles, bool convertToRD)
        {
            List<DxfEntity> triangleEntities = new List<DxfEntity>();

            foreach(Feature triangle in triangles)
            {
                DxfPolyline3D entity = CreateTriangle(triangle.Geometry.Centroid, convertToRD);
                triangleEntities.Add(entity);
            }

            return triangleEntities;
        }

        /// <summary>
        /// Builds an upward equilateral triangle inscribed in the RADIUS circle. The vertices sit
        /// at 90°, -30° and 210°: (0, 5), (4.33, -2.5) and (-4.33, -2.5) around the centre.
        /// </summary>
        private DxfPolyline3D CreateTriangle(IPoint point, bool convertToRD)
        {
            DxfPolyline3D triangle = new DxfPolyline3D(EntityColor.CreateFromRgb(0,0,255));

            Point3D position = GetPosition(point, convertToRD);
            
            // A missing Z (NaN) becomes 0, so every vertex gets a finite height.
            double z = double.IsNaN(position.Z) ? 0 : position.Z;
            triangle.Vertices.Add(position.X - 0, position.Y + RADIUS, z);
            triangle.Vertices.Add(position.X + RADIUS * COS_30, position.Y - RADIUS * SIN_30, z);
            triangle.Vertices.Add(position.X - RADIUS * COS_30, position.Y - RADIUS * SIN_30, z);

            triangle.Closed = true;

            // This overrides the constructor's blue, so triangles end up red.
            triangle.Color = EntityColor.CreateFromRgb (255, 0, 0);
            return triangle;
        }

        private List<DxfEntity> CreateStarEntities(List<Feature> stars, bool convertToRD)
        {
            List<DxfEntity> starEntities = new List<DxfEntity>();
            double sin = Math.Sin(Math.PI / 10.0);
            double cos = Math.Cos(Math.PI / 10.0);
            // With sin 18° ≈ 0.309, S ≈ 0.691 and x = -5·(1 - 1.382) ≈ 1.91. This positive x is
            // the inner radius where adjacent star arms meet.
            double S = 1.0 - sin;
            double x = -RADIUS * (1.0 - 2.0 * S);
            foreach (Feature star in stars)
            {
                Point3D position = GetPosition(star.Geometry.Centroid, convertToRD);
                
                DxfPolyline3D line = new DxfPolyline3D(EntityColor.CreateFromRgb(0,255,0));

                // Ten vertices alternate between the outer radius and the inner radius x, stepping
                // 36° each time from 90° at the top. The outer points land at 90°, 162°, 234°,
                // 306° and 18°; the inner points land at 126°, 198°, 270°, 342° and 54°. Closing
                // the polyline joins 54° back to the top.
                line.Vertices.Add(position.X - 0, position.Y + RADIUS, position.Z);
                line.Vertices.Add(position.X + x * Math.Cos(Math.PI / 5 + Math.PI / 2),
                   position.Y + x * Math.Sin(Math.PI / 5 + Math.PI / 2), position.Z);

                line.Vertices.Add(position.X + RADIUS * Math.Cos(Math.PI / 5 * 2 + Math.PI / 2),
                    position.Y + RADIUS * Math.Sin(Math.PI / 5 * 2 + Math.PI / 2), position.Z);

                line.Vertices.Add(position.X + x * Math.Cos(Math.PI / 5 * 3 + Math.PI / 2),
                    position.Y + x * Math.Sin(Math.PI / 5 * 3 + Math.PI / 2), position.Z);

                line.Vertices.Add(position.X + RADIUS * Math.Cos(Math.PI / 5 * 4 + Math.PI / 2),
                    position.Y + RADIUS * Math.Sin(Math.PI / 5 * 4 + Math.PI / 2), position.Z);

                line.Vertices.Add(position.X + x * Math.Cos(Math.PI / 5 * 5 + Math.PI / 2),
                    position.Y + x * Math.Sin(Math.PI / 5 * 5 + Math.PI / 2), position.Z);

                line.Vertices.Add(position.X + RADIUS * Math.Cos(Math.PI / 5 * 6 + Math.PI / 2),
                    position.Y + RADIUS * Math.Sin(Math.PI / 5 * 6 + Math.PI / 2), position.Z);

                line.Vertices.Add(position.X + x * Math.Cos(Math.PI / 5 * 7 + Math.PI / 2),
                    position.Y + x * Math.Sin(Math.PI / 5 * 7 + Math.PI / 2), position.Z);

                line.Vertices.Add(position.X + RADIUS * Math.Cos(Math.PI / 10),
                    position.Y + RADIUS * Math.Sin(Math.PI / 10), position.Z);

                line.Vertices.Add(position.X + x * Math.Cos(Math.PI * 3 / 10),
                    position.Y + x * Math.Sin(Math.PI * 3 / 10), position.Z);

                line.Closed = true;

                starEntities.Add(line);
            }

            return starEntities;
        }

        private List<DxfEntity> CreateDotEntities(List<Feature> dots, bool convertToRD)
        {
            List<DxfEntity> dotEntities = new List<DxfEntity>();

            foreach (Feature dot in dots)
            {
                DxfCircle circle = new DxfCircle();
                circle.Radius = RADIUS;                
                // The circle's centre takes Z unchanged, so a NaN Z from the source is kept.
                circle.Center = GetPosition(dot.Geometry.Centroid, convertToRD);
                circle.Color = EntityColor.CreateFromRgb(0, 0, 255);
                dotEntities.Add(circle);
            }

            return dotEntities;
        }

        private Point3D GetPosition(IPoint iPoint, bool convertToRD)
        {
            if (convertToRD)
            {
                double e1, n1, z1;
                // The point's Y is passed before X, and a NaN Z is sent as 0. The three outputs
                // become X, Y and Z of the result, in that order.
                Gis.RDNAP2LatLonAlt.etrs2rdnap(iPoint.Y, iPoint.X, double.IsNaN(iPoint.Z) ? 0 : iPoint.Z, out e1, out n1, out z1);
                return new Point3D(e1, n1, z1);
            }
            // Without conversion the coordinates are copied as they are, including a NaN Z.
            return new Point3D(iPoint.X, iPoint.Y, iPoint.Z);
        }
    }
}
