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
    }
}
