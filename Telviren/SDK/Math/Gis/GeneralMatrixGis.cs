using Core.Utils.Gis;
using Telviren.SDK.Data.Types;

namespace Telviren.SDK.Math.Gis
{
    /// <summary>
    /// Conversions between geodetic points (rows of latitude, longitude in degrees and ellipsoidal
    /// height in meters), earth centred cartesian points (rows of x, y, z in meters) and local
    /// east, north, up frames, on the WGS84 ellipsoid.
    /// </summary>
    public static class GeneralMatrixGis
    {
        private const double A = 6378137.0, InverseFlattening = 298.257223563;

        public static GeneralMatrix GEO2ECEF(GeneralMatrix geo)
        {
            var result = new GeneralMatrix(geo.RowDimension, 3);
            for (int i = 0; i < geo.RowDimension; i++)
            {
                double[] r = result.A[i];
                RDNAP2LatLonAlt.geographic2cartesian(geo.A[i][0], geo.A[i][1], geo.A[i][2], A, InverseFlattening, ref r[0], ref r[1], ref r[2]);
            }
            return result;
        }

        public static GeneralMatrix ECEF2GEO(GeneralMatrix ecef)
        {
            var result = new GeneralMatrix(ecef.RowDimension, 3);
            for (int i = 0; i < ecef.RowDimension; i++)
            {
                double[] r = result.A[i];
                RDNAP2LatLonAlt.cartesian2geographic(ecef.A[i][0], ecef.A[i][1], ecef.A[i][2], A, InverseFlattening, ref r[0], ref r[1], ref r[2]);
            }
            return result;
        }

        /// <summary>
        /// The 3 x 3 rotation that turns an earth centred offset (a column) into east, north and up
        /// at the geodetic point in the first row of geo.
        /// </summary>
        public static GeneralMatrix ECEF2ENURotation(GeneralMatrix geo)
        {
            double phi = geo.A[0][0] * System.Math.PI / 180.0, lambda = geo.A[0][1] * System.Math.PI / 180.0;
            double sp = System.Math.Sin(phi), cp = System.Math.Cos(phi), sl = System.Math.Sin(lambda), cl = System.Math.Cos(lambda);
            var r = new GeneralMatrix(3, 3);
            r.A[0] = new[] { -sl, cl, 0 };
            r.A[1] = new[] { -sp * cl, -sp * sl, cp };
            r.A[2] = new[] { cp * cl, cp * sl, sp };
            return r;
        }

        /// <summary>
        /// The east, north, up offsets of the ecef rows from the reference row, as the columns of a
        /// 3 x n matrix.
        /// </summary>
        public static GeneralMatrix ECEF2ENU(GeneralMatrix ecef, GeneralMatrix reference, GeneralMatrix rotation)
        {
            var offsets = new GeneralMatrix(3, ecef.RowDimension);
            for (int i = 0; i < ecef.RowDimension; i++)
            {
                for (int j = 0; j < 3; j++)
                {
                    offsets.A[j][i] = ecef.A[i][j] - reference.A[0][j];
                }
            }
            return rotation * offsets;
        }
    }
}
