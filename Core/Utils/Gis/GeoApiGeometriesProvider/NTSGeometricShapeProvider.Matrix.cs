using System.Collections.Generic;
using System.Linq;
using NetTopologySuite.Geometries;
using Telviren.SDK.Data.Types;

namespace Core.Utils.Gis.GeoApiGeometriesProvider
{
    public static partial class NTSGeometricShapeProvider
    {
        /// <summary>
        /// The coordinates as rows x, y, z of a matrix; with latitudeFirst as rows y, x, z (the
        /// latitude, longitude, height order of the geodetic conversions).
        /// </summary>
        public static GeneralMatrix Points(IList<Coordinate> coordinates, bool latitudeFirst)
        {
            var result = new GeneralMatrix(coordinates.Count, 3);
            for (var i = 0; i < coordinates.Count; i++)
            {
                var c = coordinates[i];
                result.SetElement(i, 0, latitudeFirst ? c.Y : c.X);
                result.SetElement(i, 1, latitudeFirst ? c.X : c.Y);
                result.SetElement(i, 2, double.IsNaN(c.Z) ? 0 : c.Z);
            }
            return result;
        }

        /// <summary>
        /// A polygon through the rows x, y, z of the matrix; the ring is closed when it is not.
        /// </summary>
        public static Polygon Polygon(GeneralMatrix points)
        {
            var coordinates = Enumerable.Range(0, points.RowDimension)
                .Select(i => (Coordinate)new CoordinateZ(points.GetElement(i, 0), points.GetElement(i, 1), points.GetElement(i, 2)))
                .ToList();
            if (coordinates.Count > 0 && !coordinates[0].Equals2D(coordinates[coordinates.Count - 1]))
            {
                coordinates.Add(coordinates[0].Copy());
            }
            return new Polygon(new LinearRing(coordinates.ToArray()));
        }
    }
}
