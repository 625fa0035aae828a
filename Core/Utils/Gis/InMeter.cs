/*
 * Estimates by least squares the point where several lines of sight meet, each given as a position
 * and an azimuth. Calculate first sets the shared longitude scale from the first point, then
 * solves a 2x2 system, and reports the point in degrees along with the root mean square distance
 * of the lines from it, in meters.
 */
using System;
using System.Collections.Generic;

namespace Core.Utils.Gis
{
    public class InMeterPoint
    {
        public double Lat { get; set; }
        public double Lon { get; set; }
        /// <summary>
        /// Degrees clockwise from north: 0 looks along increasing latitude, 90 along increasing
        /// longitude.
        /// </summary>
        public double Azimuth { get; set; }
    }

    public class InMeterResult
    {
        public List<InMeterPoint> PointsUsed { get; set; }
        public double Lat { get; set; }
        public double Lon { get; set; }
        public double Variance { get; set; }
    }

    public class InMeter
    {
        // http://de.wikipedia.org/wiki/Erde
        public static double EARTH_EQUATORIAL_RADIUS_IN_METER = 6378137;
        public static double EARTH_POLAR_RADIUS_IN_METER = 6356752.3;
        public static double EARTH_MEAN_RADIUS_IN_METER = 6371009.0;


        public static double LINE_OF_VIEW_LENGTH = 75.00;


        private double _centerLat = 52.961955;
        /// <summary>
        /// Calculate overwrites this with the cosine of its first point's latitude, so every result
        /// uses that latitude and not _centerLat.
        /// </summary>
        private double _xfactor = 1.0;

        public InMeter()
        {
            CalcXFactor(_centerLat);
        }
        private void CalcXFactor(double centerLat)
        {
            _xfactor = System.Math.Cos(centerLat * System.Math.PI / 180.0);
        }
        private static double toRadians(double degrees)
        {
            return (degrees * System.Math.PI) / 180.0; ;
        }

        private static double toDegrees(double radians)
        {
            return (radians * 180.0) / System.Math.PI;
        }

        /// <summary>
        /// Returns null for fewer than two points, or when all lines are parallel.
        /// </summary>
        public InMeterResult Calculate(List<InMeterPoint> points)
        {
            if (points == null || points.Count < 2)
            {
                return null;
            }

            InMeterResult result = new InMeterResult();
            double aa_a = 0;
            double aa_b = 0;
            double aa_c = 0;
            double seite1 = 0;
            double seite2 = 0;

            CalcXFactor(points[0].Lat);

            foreach (InMeterPoint point in points)
            {
                double x = _xfactor * toRadians(point.Lon);
                double y = toRadians(point.Lat);
                // Turns the azimuth into a unit direction, with vxa pointing east and vya pointing
                // north; azimuth 90 gives vxa 1 and vya 0.
                double viewangleRadians = System.Math.PI / 2.0 - toRadians(point.Azimuth);
                double vya = System.Math.Sin(viewangleRadians);
                double vxa = System.Math.Cos(viewangleRadians);
                // Sums the normal equations of the summed squared perpendicular distance. Each
                // line adds the matrix [[vya², -vxa·vya], [-vxa·vya, vxa²]], and seite1 and seite2
                // add that matrix times the position.
                aa_a = aa_a + vya * vya;
                aa_b = aa_b - vya * vxa;
                aa_c = aa_c + vxa * vxa;
                seite1 = seite1 + (vya * vya * x) - (vya * vxa * y);
                seite2 = seite2 - (vya * vxa * x) + (vxa * vxa * y);

            }

            // The determinant is zero when all directions are parallel, for example only azimuths
            // 0 and 180, because then no single crossing exists.
            double d = (aa_a * aa_c) - (aa_b * aa_b);
            if (System.Math.Abs(d) < 1.0e-7)
            {
                return null;
            }

            // Cramer's rule. Example: azimuths 0 and 90 give aa_a 1, aa_b 0, aa_c 1 and d 1, so
            // solvedX is the x of the north-looking point and solvedY is the y of the east-looking
            // point.
            double solvedX = ((aa_c * seite1) - (aa_b * seite2)) / d;
            double solvedY = ((aa_a * seite2) - (aa_b * seite1)) / d;


            double var_result = 0;
            int index = 0;
            foreach (InMeterPoint point in points)
            {
                double x = _xfactor * toRadians(point.Lon);
                double y = toRadians(point.Lat);
                double viewangleRadians = System.Math.PI / 2.0 - toRadians(point.Azimuth);
                double vya = System.Math.Sin(viewangleRadians);
                double vxa = System.Math.Cos(viewangleRadians);
                double deltax = solvedX - x;
                double deltay = solvedY - y;
                // This is the offset's length along the line; subtracting it leaves the
                // perpendicular offset, whose squared length is summed.
                double var_len = (vxa * deltax) + (vya * deltay);
                var_result = var_result + ((deltax - var_len * vxa) * (deltax - var_len * vxa)) + ((deltay - var_len * vya) * (deltay - var_len * vya));
                index++;
            }

            // Takes the root mean square in radians and multiplies it by the mean Earth radius to
            // get meters.
            double variance = (EARTH_MEAN_RADIUS_IN_METER) * System.Math.Sqrt(var_result / index);

            result.Variance = variance;

            // Undoes the longitude scaling before converting back to degrees.
            result.Lon = toDegrees(solvedX / _xfactor);
            result.Lat = toDegrees(solvedY);

            result.PointsUsed = points;    
            return result;
        }
    }
}
