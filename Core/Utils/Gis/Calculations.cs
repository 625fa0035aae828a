using System;
using System.Collections.Generic;
using System.Linq;

namespace Core.Utils.Gis
{
    /// <summary>
    /// Distances, bearings and areas on the earth, taken as a sphere. Latitudes, longitudes,
    /// bearings and azimuths are in degrees (bearings clockwise from north), distances in meters.
    /// </summary>
    public static class Calculations
    {
        /// <summary>
        /// The mean radius of the earth in meters.
        /// </summary>
        public const double EarthRadius = 6371000.0;

        /// <summary>
        /// A position in WGS84 degrees with an altitude in meters; Tag carries what the caller
        /// wants to find back, e.g. a frame index.
        /// </summary>
        public class GisPoint
        {
            public double Lat { get; set; }

            public double Lon { get; set; }

            public double Alt { get; set; }

            public object Tag { get; set; }

            /// <summary>
            /// The distance to another point along the earth's surface.
            /// </summary>
            public double GetDistance(GisPoint other)
            {
                return Calculations.GetDistance(this, other);
            }

            public static double GetDistance(double lat1, double lon1, double lat2, double lon2)
            {
                return Calculations.GetDistance(lat1, lon1, lat2, lon2);
            }
        }

        private static double Rad(double degrees)
        {
            return degrees * System.Math.PI / 180.0;
        }

        private static double Deg(double radians)
        {
            return radians * 180.0 / System.Math.PI;
        }

        /// <summary>
        /// The great circle distance between two positions (haversine).
        /// </summary>
        public static double GetDistance(double lat1, double lon1, double lat2, double lon2)
        {
            double dLat = Rad(lat2 - lat1);
            double dLon = Rad(lon2 - lon1);
            double h = System.Math.Sin(dLat / 2) * System.Math.Sin(dLat / 2) +
                       System.Math.Cos(Rad(lat1)) * System.Math.Cos(Rad(lat2)) * System.Math.Sin(dLon / 2) * System.Math.Sin(dLon / 2);
            return 2 * EarthRadius * System.Math.Asin(System.Math.Min(1.0, System.Math.Sqrt(h)));
        }

        public static double GetDistance(GisPoint p1, GisPoint p2)
        {
            return GetDistance(p1.Lat, p1.Lon, p2.Lat, p2.Lon);
        }

        /// <summary>
        /// The distance including the difference in altitude.
        /// </summary>
        public static double GetDistance3D(GisPoint p1, GisPoint p2)
        {
            double d = GetDistance(p1, p2);
            double h = p2.Alt - p1.Alt;
            return System.Math.Sqrt(d * d + h * h);
        }

        /// <summary>
        /// The initial bearing from the first position to the second, in [0, 360).
        /// </summary>
        public static double GetAzimuth(double lat1, double lon1, double lat2, double lon2)
        {
            double phi1 = Rad(lat1);
            double phi2 = Rad(lat2);
            double dLon = Rad(lon2 - lon1);
            double y = System.Math.Sin(dLon) * System.Math.Cos(phi2);
            double x = System.Math.Cos(phi1) * System.Math.Sin(phi2) - System.Math.Sin(phi1) * System.Math.Cos(phi2) * System.Math.Cos(dLon);
            return (Deg(System.Math.Atan2(y, x)) + 360.0) % 360.0;
        }

        public static double GetAzimuth(GisPoint from, GisPoint to)
        {
            return GetAzimuth(from.Lat, from.Lon, to.Lat, to.Lon);
        }

        /// <summary>
        /// The position reached from a start position by going the distance along the bearing.
        /// </summary>
        public static GisPoint GetLocation(double lat, double lon, double bearing, double distance)
        {
            double delta = distance / EarthRadius;
            double theta = Rad(bearing);
            double phi1 = Rad(lat);
            double phi2 = System.Math.Asin(System.Math.Sin(phi1) * System.Math.Cos(delta) +
                                           System.Math.Cos(phi1) * System.Math.Sin(delta) * System.Math.Cos(theta));
            double lambda = Rad(lon) + System.Math.Atan2(System.Math.Sin(theta) * System.Math.Sin(delta) * System.Math.Cos(phi1),
                                                         System.Math.Cos(delta) - System.Math.Sin(phi1) * System.Math.Sin(phi2));
            return new GisPoint { Lat = Deg(phi2), Lon = (Deg(lambda) + 540.0) % 360.0 - 180.0 };
        }

        /// <summary>
        /// As GetLocation(lat, lon, bearing, distance); the altitude of the start is kept.
        /// </summary>
        public static GisPoint GetLocation(GisPoint start, double bearing, double distance)
        {
            GisPoint p = GetLocation(start.Lat, start.Lon, bearing, distance);
            p.Alt = start.Alt;
            return p;
        }

        /// <summary>
        /// The centroid of a geometry (X is the longitude) with the altitude of its first
        /// coordinate, NaN when it has none.
        /// </summary>
        public static GisPoint GetPoint(IGeometry geometry)
        {
            var centroid = geometry.Centroid;
            return new GisPoint { Lat = centroid.Y, Lon = centroid.X, Alt = geometry.Coordinate.Z };
        }

        /// <summary>
        /// The length in meters of a line along the earth: the distances between its successive
        /// coordinates, summed over every part of a multi-line.
        /// </summary>
        public static double GetLength(this IGeometry geometry)
        {
            double length = 0.0;
            for (int n = 0; n < geometry.NumGeometries; n++)
            {
                var coordinates = geometry.GetGeometryN(n).Coordinates;
                for (int i = 1; i < coordinates.Length; i++)
                {
                    length += GetDistance(coordinates[i - 1].Y, coordinates[i - 1].X, coordinates[i].Y, coordinates[i].X);
                }
            }
            return length;
        }

        /// <summary>
        /// The point of the list closest to the given one; null for an empty list.
        /// </summary>
        public static GisPoint GetNearest(GisPoint point, IEnumerable<GisPoint> points)
        {
            return points.OrderBy(p => GetDistance(point, p)).FirstOrDefault();
        }

        /// <summary>
        /// The area in square meters enclosed by the points, taken in order as a ring on a plane
        /// touching the earth at the first point.
        /// </summary>
        public static double GetArea(IList<GisPoint> points)
        {
            return Area(points, false);
        }

        /// <summary>
        /// As GetArea, but the ring keeps the altitudes of the points (NaN counts as 0), so a
        /// tilted surface gets its own area, not that of its shadow on the ground.
        /// </summary>
        public static double GetArea3D(this IList<GisPoint> points)
        {
            return Area(points, true);
        }

        private static double Area(IList<GisPoint> points, bool withAlt)
        {
            if (points.Count < 3)
            {
                return 0.0;
            }
            double lat0 = Rad(points[0].Lat);
            var xyz = points.Select(p => new[]
            {
                Rad(p.Lon - points[0].Lon) * System.Math.Cos(lat0) * EarthRadius,
                Rad(p.Lat - points[0].Lat) * EarthRadius,
                withAlt && !double.IsNaN(p.Alt) ? p.Alt : 0.0
            }).ToList();
            // Newell's method: half the length of the summed cross products of the edges.
            double nx = 0, ny = 0, nz = 0;
            for (int i = 0; i < xyz.Count; i++)
            {
                var a = xyz[i];
                var b = xyz[(i + 1) % xyz.Count];
                nx += a[1] * b[2] - a[2] * b[1];
                ny += a[2] * b[0] - a[0] * b[2];
                nz += a[0] * b[1] - a[1] * b[0];
            }
            return System.Math.Sqrt(nx * nx + ny * ny + nz * nz) / 2.0;
        }
    }
}
