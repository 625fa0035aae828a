/*
 * Picks a scalar or vector time series from the first data point's sensor dimension.
 */
using System.Collections.Generic;
using System.Linq;

namespace Core.Visualizers.SensorData
{
    internal class TimeSeriesFactory
    {
        internal static TimeSeries GetTimeSeries(string name, IEnumerable<SensorDataPoint> dataPoints, TimeRange timeRange)
        {
            var first = dataPoints.FirstOrDefault();

            if (first == null)
            {
                return new ScalarTimeSeries(name, dataPoints, timeRange, 0);
            }

            // Empty input, a missing or empty dimension list, or a leading dimension of 0 or 1
            // gives a scalar at index 0. A leading dimension of 3 gives a vector of three series.
            if (first.Sensor.Dimension == null ||first.Sensor.Dimension.Count == 0 || first.Sensor.Dimension[0] <= 1)
            {
                return new ScalarTimeSeries(name, dataPoints, timeRange, 0);
            }

            return new VectorTimeSeries(name, dataPoints, timeRange, first.Sensor.Dimension[0]);
        }
    }
}
