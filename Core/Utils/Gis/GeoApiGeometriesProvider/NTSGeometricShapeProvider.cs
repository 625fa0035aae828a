using System.Linq;
using Core.Layers.Interfaces;

namespace Core.Utils.Gis.GeoApiGeometriesProvider
{
    /// <summary>
    /// Builds NetTopologySuite shapes, converted between the projections of EPSG.
    /// </summary>
    public static partial class NTSGeometricShapeProvider
    {
        /// <summary>
        /// The radius of the sphere of spherical Mercator (EPSG 3857), in meters.
        /// </summary>
        private const double EarthRadius = 6378137.0;

        private static double Radians(double degrees)
        {
            return degrees * System.Math.PI / 180;
        }

        /// <summary>
        /// The envelope converted from one projection to another: the bounds of its four corners
        /// after conversion. A copy when both projections are the same; null for a conversion
        /// other than from WGS84 to RD or spherical Mercator and back, or for a null envelope.
        /// </summary>
        public static Envelope Envelope(Envelope envelope, EPSG from, EPSG to)
        {
            if (envelope == null)
            {
                return null;
            }
            if (from == to)
            {
                return envelope.Copy();
            }

            var corners = new[]
            {
                new Coordinate(envelope.MinX, envelope.MinY), new Coordinate(envelope.MinX, envelope.MaxY),
                new Coordinate(envelope.MaxX, envelope.MinY), new Coordinate(envelope.MaxX, envelope.MaxY)
            };
            double x, y, z;
            if (from == EPSG.RD && to == EPSG.WGS84)
            {
                // rdnap2etrs gives latitude first, which becomes Y.
                corners = corners.Select(c =>
                {
                    RDNAP2LatLonAlt.rdnap2etrs(c.X, c.Y, 0, out y, out x, out z);
                    return new Coordinate(x, y);
                }).ToArray();
            }
            else if (from == EPSG.WGS84 && to == EPSG.RD)
            {
                corners = corners.Select(c =>
                {
                    RDNAP2LatLonAlt.etrs2rdnap(c.Y, c.X, 0, out x, out y, out z);
                    return new Coordinate(x, y);
                }).ToArray();
            }
            else if (from == EPSG.WGS84 && to == EPSG.SPHERICAL_MERCATOR)
            {
                corners = corners.Select(c => new Coordinate(Radians(c.X) * EarthRadius,
                    System.Math.Log(System.Math.Tan(System.Math.PI / 4 + Radians(c.Y) / 2)) * EarthRadius)).ToArray();
            }
            else if (from == EPSG.SPHERICAL_MERCATOR && to == EPSG.WGS84)
            {
                corners = corners.Select(c => new Coordinate(c.X / EarthRadius * 180 / System.Math.PI,
                    (2 * System.Math.Atan(System.Math.Exp(c.Y / EarthRadius)) - System.Math.PI / 2) * 180 / System.Math.PI)).ToArray();
            }
            else
            {
                return null;
            }

            var result = new Envelope();
            foreach (var corner in corners)
            {
                result.ExpandToInclude(corner);
            }
            return result;
        }
    }
}
