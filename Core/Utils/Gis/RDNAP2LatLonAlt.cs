namespace Core.Utils.Gis
{
    /// <summary>
    /// Converts between Dutch RD coordinates with NAP heights and ETRS89 (WGS84) latitude,
    /// longitude and ellipsoidal height in degrees and meters, and between geographic and earth
    /// centred cartesian coordinates. RD and ETRS89 are linked by the published polynomial series,
    /// which agree with the official transformation to within about a meter; NAP heights differ
    /// from ellipsoidal heights by a mean quasi-geoid height.
    /// </summary>
    public static class RDNAP2LatLonAlt
    {
        /// <summary>
        /// The RD origin (Amersfoort) in RD meters and in ETRS89 degrees.
        /// </summary>
        private const double X0 = 155000.0, Y0 = 463000.0, Lat0 = 52.15517440, Lon0 = 5.38720621;

        /// <summary>
        /// The mean height of the quasi-geoid above the ellipsoid over the Netherlands; the true
        /// value differs from place to place by a few meters.
        /// </summary>
        private const double GeoidHeight = 43.0;

        // RD to latitude and longitude: {power of dX, power of dY, coefficient in arc seconds}.
        private static readonly double[,] K =
        {
            { 0, 1, 3235.65389 }, { 2, 0, -32.58297 }, { 0, 2, -0.24750 }, { 2, 1, -0.84978 },
            { 0, 3, -0.06550 }, { 2, 2, -0.01709 }, { 1, 0, -0.00738 }, { 4, 0, 0.00530 },
            { 2, 3, -0.00039 }, { 4, 1, 0.00033 }, { 1, 1, -0.00012 }
        };

        private static readonly double[,] L =
        {
            { 1, 0, 5260.52916 }, { 1, 1, 105.94684 }, { 1, 2, 2.45656 }, { 3, 0, -0.81885 },
            { 1, 3, 0.05594 }, { 3, 1, -0.05607 }, { 0, 1, 0.01199 }, { 3, 2, -0.00256 },
            { 1, 4, 0.00128 }, { 0, 2, 0.00022 }, { 2, 0, -0.00022 }, { 5, 0, 0.00026 }
        };

        // Latitude and longitude to RD: {power of dLat, power of dLon, coefficient in meters}.
        private static readonly double[,] R =
        {
            { 0, 1, 190094.945 }, { 1, 1, -11832.228 }, { 2, 1, -114.221 }, { 0, 3, -32.391 },
            { 1, 0, -0.705 }, { 3, 1, -2.340 }, { 1, 3, -0.608 }, { 0, 2, -0.008 }, { 2, 3, 0.148 }
        };

        private static readonly double[,] S =
        {
            { 1, 0, 309056.544 }, { 0, 2, 3638.893 }, { 2, 0, 73.077 }, { 1, 2, -157.984 },
            { 3, 0, 59.788 }, { 0, 1, 0.433 }, { 2, 2, -6.439 }, { 1, 1, -0.032 }, { 0, 4, 0.092 },
            { 1, 4, -0.054 }
        };

        private static double Series(double[,] terms, double a, double b)
        {
            double sum = 0.0;
            for (int i = 0; i < terms.GetLength(0); i++)
            {
                sum += terms[i, 2] * System.Math.Pow(a, terms[i, 0]) * System.Math.Pow(b, terms[i, 1]);
            }
            return sum;
        }

        /// <summary>
        /// RD x, y and NAP height to ETRS89 latitude, longitude and ellipsoidal height.
        /// </summary>
        public static void rdnap2etrs(double x, double y, double nap, out double lat, out double lon, out double h)
        {
            double dX = (x - X0) * 1e-5;
            double dY = (y - Y0) * 1e-5;
            lat = Lat0 + Series(K, dX, dY) / 3600.0;
            lon = Lon0 + Series(L, dX, dY) / 3600.0;
            h = nap + GeoidHeight;
        }

        /// <summary>
        /// ETRS89 latitude, longitude and ellipsoidal height to RD x, y and NAP height.
        /// </summary>
        public static void etrs2rdnap(double lat, double lon, double h, out double x, out double y, out double nap)
        {
            double dLat = 0.36 * (lat - Lat0);
            double dLon = 0.36 * (lon - Lon0);
            x = X0 + Series(R, dLat, dLon);
            y = Y0 + Series(S, dLat, dLon);
            nap = h - GeoidHeight;
        }

        /// <summary>
        /// Latitude and longitude in degrees and ellipsoidal height to earth centred x, y, z on
        /// the ellipsoid with semi-major axis a and inverse flattening invF.
        /// </summary>
        public static void geographic2cartesian(double lat, double lon, double h, double a, double invF, ref double x, ref double y, ref double z)
        {
            double e2 = EccentricitySquared(invF);
            double phi = lat * System.Math.PI / 180.0;
            double lambda = lon * System.Math.PI / 180.0;
            double n = a / System.Math.Sqrt(1 - e2 * System.Math.Sin(phi) * System.Math.Sin(phi));
            x = (n + h) * System.Math.Cos(phi) * System.Math.Cos(lambda);
            y = (n + h) * System.Math.Cos(phi) * System.Math.Sin(lambda);
            z = (n * (1 - e2) + h) * System.Math.Sin(phi);
        }

        /// <summary>
        /// The inverse of geographic2cartesian.
        /// </summary>
        public static void cartesian2geographic(double x, double y, double z, double a, double invF, ref double lat, ref double lon, ref double h)
        {
            double e2 = EccentricitySquared(invF);
            double p = System.Math.Sqrt(x * x + y * y);
            double phi = System.Math.Atan2(z, p * (1 - e2));
            double n = a;
            // A few fixed point steps give the latitude to well below a millimeter.
            for (int i = 0; i < 10; i++)
            {
                n = a / System.Math.Sqrt(1 - e2 * System.Math.Sin(phi) * System.Math.Sin(phi));
                h = p / System.Math.Cos(phi) - n;
                phi = System.Math.Atan2(z, p * (1 - e2 * n / (n + h)));
            }
            lat = phi * 180.0 / System.Math.PI;
            lon = System.Math.Atan2(y, x) * 180.0 / System.Math.PI;
        }

        private static double EccentricitySquared(double invF)
        {
            double f = 1.0 / invF;
            return f * (2 - f);
        }
    }
}
