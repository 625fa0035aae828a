/*
 * Stores one point's X and Y coordinates and slope, paired with a chart-library DataPoint; every
 * property stays settable after construction.
 */
using System.Windows.Forms.DataVisualization.Charting;

namespace Core.Visualizers.HeightProfiler
{
    public class ChartPoint
    {
        public double X { get; set; }
        public double Y { get; set; }
        public DataPoint DataPoint { get; set; }
        public double Slope { get; set; }

        /// <summary>
        /// Copies each argument into its property unchecked, so a null dataPoint is accepted.
        /// </summary>
        public ChartPoint(double x, double y, DataPoint dataPoint, double slope)
        {
            X = x;
            Y = y;
            DataPoint = dataPoint;
            Slope = slope;
        }
    }
}
