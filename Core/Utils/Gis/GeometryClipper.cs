using log4net;

using System.Collections.Generic;

using GeoAPI.Geometries;

using NetTopologySuite.Geometries;
using System;

namespace Core.Utils.Gis
{

    public class GeometryClipper
    {
        /// <summary>
        /// Returns the source unchanged when there is no clip polygon or it lies fully inside;
        /// returns null when it lies outside, the intersection is empty, or a topology operation
        /// throws.
        /// </summary>
        public static IGeometry Clip(IGeometry source, IPolygon clipPolygon)
        {
            try
            {
                if (clipPolygon == null)
                {
                    return source;
                }
                // These shortcuts avoid the costlier intersection when the answer is already
                // known.
                if (clipPolygon.Contains(source))
                {
                    return source;
                }
                if (!source.Intersects((IGeometry)clipPolygon))
                {
                    return null;
                }
            }
            catch (Exception)
            {
                return null;
            }
            IGeometry result;
            try
            {
              result = source.Intersection(clipPolygon);
            }
            catch
            {
                return null;
            }
            
            if (result.IsEmpty)
            {
                return null;
            }
            return result;
        }
        
        /// <summary>
        /// Circular clip polygon; not implemented, always returns null.
        /// </summary>
        /// <param name="lat">Latitude of center of circle</param>
        /// <param name="lon">Longitude of center of circle</param>
        /// <param name="radius">Radius of the circle</param>
        /// <param name="segments">Number of segments of the circle</param>
        /// <returns></returns>
        public static IPolygon CreateCircularClipPolygon(double lat, double lon, double radius, int segments)
        {
            return null;
        }

        /// <summary>
        /// Calculates a squared clip polygon around the view point lat/lon, rotated to the heading.
        /// The corners lie at the given distance in the directions heading - 45, heading + 45,
        /// heading + 135 and heading - 135; the first corner is repeated to close the ring.
        /// </summary>
        /// <param name="lat"> Latitude of viewpoint/camera</param>
        /// <param name="lon"> Longitude of viewpoint/camera</param>
        /// <param name="distance"> distance from the viewpoint to each corner in meters</param>
        /// <param name="heading"> heading in degrees</param>
        public static IPolygon CreateSquaredClipPolygon(double lat, double lon, double distance, double heading)
        {
            List<Coordinate> points = new List<Coordinate>();

            // The fifth corner repeats the first so the linear ring is closed, as LinearRing
            // requires.
            Calculations.GisPoint point1 = Calculations.GetLocation(lat, lon, heading - 45.0d, distance);
            Calculations.GisPoint point2 = Calculations.GetLocation(lat, lon, heading + 45.0d, distance);
            // The four corners lie at heading -45, +45, +135 and -135 degrees, forming a square
            // rotated to the heading.
            Calculations.GisPoint point3 = Calculations.GetLocation(lat, lon, heading + 45.0d + 90.0d, distance);
            Calculations.GisPoint point4 = Calculations.GetLocation(lat, lon, heading - 45.0d - 90.0d, distance);
            Calculations.GisPoint point5 = Calculations.GetLocation(lat, lon, heading - 45.0d, distance);
            
            // Lat-Lon order must be inverted here, because in the geometrys is store it in another order Lon then Lat
            points.Add(new Coordinate(point1.Lon, point1.Lat));
            points.Add(new Coordinate(point2.Lon, point2.Lat));
            points.Add(new Coordinate(point3.Lon, point3.Lat));
            points.Add(new Coordinate(point4.Lon, point4.Lat));
            points.Add(new Coordinate(point5.Lon, point5.Lat));

            LinearRing shell = new LinearRing(points.ToArray());
            Polygon poly = new Polygon(shell);
            return poly;
        }
    }
}
