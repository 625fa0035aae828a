/*
 * Builds four-corner polygons, closed or not, for an area in front of a vehicle from its position
 * and heading. Rectangles are described in a local metric frame, turned by the heading with a yaw
 * rotation and reprojected to latitude and longitude by TransformModel around the vehicle point.
 * The result's rows are then read as latitude in column 0 and longitude in column 1, giving
 * coordinates with longitude as X. GenerateRectangle instead steps along bearings with
 * Calculations.GetLocation.
 */
using Core.Utils.Gis;
using Core.Visualizers.OrthoProjection.interfaces;
using GeoAPI.Geometries;
using NetTopologySuite.Geometries;
using Telviren.SDK.Data.Types;
using Telviren.SDK.Math.Gis;
using System.Collections.Generic;

namespace Core.Visualizers.OrthoProjection.model
{
    public class PolygonCapturer
    {
        /// <summary>
        /// Degrees-to-radians factor, pi/180.
        /// </summary>
        static double TO_RADIAN = 0.0174532925;

        public static Coordinate[] GenerateRectangle(double lat, double lon, double heading, double height, double distanceFromCar, double distanceRectangle)
        {
            // The near corners lie distanceFromCar away on bearings heading+45 and heading-45.
            // Adding 360 and taking % 360 keeps the bearing in 0–360, so heading 10 gives 55 and
            // 325. The far corners move each of them distanceRectangle along the heading.
            Calculations.GisPoint pup = Calculations.GetLocation(lat, lon, (heading + 45 + 360) % 360, distanceFromCar);
            Calculations.GisPoint pdown = Calculations.GetLocation(lat, lon, (heading - 45 + 360) % 360, distanceFromCar);

            Calculations.GisPoint pnew_up = Calculations.GetLocation(pup.Lat, pup.Lon, heading, distanceRectangle);
            Calculations.GisPoint pnew_down = Calculations.GetLocation(pdown.Lat, pdown.Lon, heading, distanceRectangle);

            // The order is near, far, far, near, and the fifth coordinate repeats the first to
            // close the ring.
            Coordinate[] coords = new Coordinate[5];
            coords[0] = new CoordinateZ(pup.Lon, pup.Lat, height);
            coords[1] = new CoordinateZ(pnew_up.Lon, pnew_up.Lat, height);

            coords[2] = new CoordinateZ(pnew_down.Lon, pnew_down.Lat, height);
            coords[3] = new CoordinateZ(pdown.Lon, pdown.Lat, height);
            coords[4] = new CoordinateZ(coords[0].X, coords[0].Y, coords[0].Z);

            return coords;
        }

        public static GeneralMatrix RectangleHorizontalPlane(double rectangleWidth, double rectangleHeigth, double alt)
        {
            // The corners, three values each, are (0,0,alt), (w,0,alt), (w,h,alt) and (0,h,alt).
            // TransformRectangle reads row i of the transposed result as corner i.
            var geometryp3x3 = new double[12];
            geometryp3x3[2] = alt;

            geometryp3x3[3] = rectangleWidth;
            geometryp3x3[5] = alt;

            geometryp3x3[6] = rectangleWidth;
            geometryp3x3[7] = rectangleHeigth;
            geometryp3x3[8] = alt;

            geometryp3x3[10] = rectangleHeigth;
            geometryp3x3[11] = alt;

            return new GeneralMatrix(geometryp3x3, 3).Transpose();
        }

        public static GeneralMatrix RectangleHorizontalPlane(IRectangleDescription rect)
        {
            // Same corner order as above, starting at (x, y) at height z. x=-2, y=5, width 4 and
            // height 6 give (-2,5), (2,5), (2,11) and (-2,11).
            return new GeneralMatrix(new double[]{ 
                rect.x, rect.y, rect.z,
                rect.x + rect.width, rect.y, rect.z,
                rect.x + rect.width, rect.y + rect.height, rect.z,
                rect.x, rect.y + rect.height, rect.z,}, 3).Transpose();
        }

        public static GeneralMatrix RectangleHorizontalPlane(IRectangleDescription rect, double headingDegrees)
        {
            var r = RectangleHorizontalPlane(rect);
            // The corner rows are multiplied on the left of the rotation, and the heading in
            // degrees is negated before conversion; GenerateRectangle2 uses the same rotation.
            var R_yaw = GeneralMatrix.Rotation(0, 0, -headingDegrees * TO_RADIAN);
            return r.Multiply(R_yaw);
        }

        public static GeneralMatrix RectangleHorizontalPlaneWGS(IRectangleDescription rectEnu, double headingDegrees, double lat, double lon, double alt)
        {
            // The reprojection origin is the vehicle point, given as lat, lon, alt in that order.
            var geopoint1x3 = new GeneralMatrix(new List<double>() { lat, lon, alt }.ToArray(), 3).Transpose();
            var m = new TransformModel(geopoint1x3);
            var rectLatLon = RectangleHorizontalPlane(rectEnu, headingDegrees);
            var rectLatLonTransform = m.ReProject(rectLatLon);
            return rectLatLonTransform;
        }

        public static Coordinate[] TransformRectangle(GeneralMatrix mtrx, bool close, double altfrom, double altto)
        {
            // close adds a fifth coordinate equal to the first, making a ring.
            var length = (close) ? 5 : 4;
            var c = new Coordinate[length];
            for (int i = 0; i != 2; i++)
            {
                // Column 0 is read as latitude and column 1 as longitude, and the matrix's own z
                // is ignored. The first two corners take altfrom and the last two altto, so the
                // two pairs can sit at different heights.
                c[i] = new CoordinateZ(mtrx.A[i][1], mtrx.A[i][0], altfrom);
            }
            for (int i = 2; i != 4; i++)
            {
                c[i] = new CoordinateZ(mtrx.A[i][1], mtrx.A[i][0], altto);
            }
            if (close)
                c[4] = new CoordinateZ(c[0].X, c[0].Y, c[0].Z);
            return c;
        }

        public static Coordinate[] TransformRectangle(GeneralMatrix mtrx, bool close, double alt)
        {
            // All four corners share one altitude.
            return TransformRectangle(mtrx, close, alt, alt);
        }

        public static Coordinate[] GenerateRectangle2(double lat, double lon, double alt, double heading, double distanceFromCar, double rectangleWidth, double rectangleHeigth)
        {
            var geopoint1x3 = new GeneralMatrix(new List<double>() { lat, lon, alt }.ToArray(), 3).Transpose();
            var m = new TransformModel(geopoint1x3);

            var rect = RectangleHorizontalPlane(rectangleWidth, rectangleHeigth, alt);
            // The offset (-w/2, distanceFromCar, 0) given to Translate matches the x and y that
            // GeometryFromControlSettings computes with zero shift; z stays at alt from the base
            // rectangle.
            var measurepoint1x3 = new GeneralMatrix(new List<double>() { -rectangleWidth / 2, distanceFromCar, 0 }.ToArray(), 3).Transpose();

            var R_yaw = GeneralMatrix.Rotation(0, 0, -heading * TO_RADIAN);

            rect.Translate(measurepoint1x3);
            var rectEnu = rect.Multiply(R_yaw);
            var r = m.ReProject(rectEnu);

            var mtrx = r;
            var c = new Coordinate[5];

            for (int i = 0; i != c.Length - 1; i++)
            {
                // Unlike TransformRectangle, every corner takes the input alt, and the result is
                // always closed.
                c[i] = new CoordinateZ(mtrx.A[i][1], mtrx.A[i][0], alt);
            }
            c[4] = new CoordinateZ(c[0].X, c[0].Y, c[0].Z);
            return c;
        }
    }
}
