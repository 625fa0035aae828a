using GeoAPI.CoordinateSystems.Transformations;
using GeoAPI.Geometries;
using Core.Layers.Interfaces;
using NetTopologySuite.Geometries;

namespace Core.Utils.Gis
{
    public static class Transformations
    {
        public static IGeometry Transform(IGeometry iGeometry, ICoordinateTransformation trans)
        {
            IGeometry result = iGeometry;
            foreach (var coordinate in result.Coordinates)
            {
                // A NaN Z is set to 0 on the input coordinate itself, so the conversion gets a
                // number; a 2D coordinate has no Z to set.
                if (double.IsNaN(coordinate.Z) && coordinate is CoordinateZ)
                {
                    coordinate.Z = 0;
                }
                RD2LatLonAlt(coordinate);
            }
            result.SRID = EPSG_LIST.Entry[EPSG.WGS84];
            return result;
        }

        // RD coordinates
        public static void RD2LatLonAlt(Coordinate c)
        {
            double Lat = 0, Lon = 0, Alt = 0;
            //convert RD to WGS84 (ETRS89)
            RDNAP2LatLonAlt.rdnap2etrs(c.X, c.Y, c.Z, out Lat, out Lon, out Alt);
            // The output is X = longitude and Y = latitude.
            c.X = Lon;
            c.Y = Lat;
            if (c is CoordinateZ) c.Z = Alt;
        }

        /// <summary>
        /// The matrix scaled to length 1 (the root of the sum of its squared elements); a zero
        /// matrix comes back unchanged.
        /// </summary>
        public static Telviren.SDK.Data.Types.GeneralMatrix Normalize(Telviren.SDK.Data.Types.GeneralMatrix m)
        {
            double sum = 0;
            for (int i = 0; i < m.RowDimension; i++)
                for (int j = 0; j < m.ColumnDimension; j++)
                    sum += m.GetElement(i, j) * m.GetElement(i, j);
            return sum == 0 ? m.Multiply(1.0) : m.Multiply(1.0 / System.Math.Sqrt(sum));
        }
    }
}
