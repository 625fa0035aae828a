/*
 * Turns groups of sensor readings into curves for a ZedGraph pane. TimeSeries holds a series'
 * name, color and units. Units come from the first reading, or are NORMALIZED when there are no
 * readings. ScalarTimeSeries turns each reading into a point whose X is seconds since the start of
 * a shared time range and whose Y is one chosen component of the sensor's values. It adds those
 * points as a curve when AddToGraphPane is called.
 */
using System.Linq;
using System.Collections.Generic;
using System.Drawing;
using ZedGraph;
using Telviren.SDK.Interfaces;
using Telviren.SDK.Interfaces.Enumerations;
using Telviren.SDK.Interfaces.Messages.Sensors;

namespace Core.Visualizers.SensorData
{
    abstract class TimeSeries
    {
        abstract internal void AddToGraphPane(GraphPane graphPane);

        public string Name { get; set; }

        public Units Units { get; private set; }

        public Color Color { get; protected set; }

        protected TimeSeries(string name, IEnumerable<SensorDataPoint> dataPoints, Color color)
        {
            Color = color;

            // Only the first reading sets the units; later readings are assumed to share them.
            var dataPoint = dataPoints.FirstOrDefault();

            Units = dataPoint != null ? dataPoint.Sensor.Units : Units.NORMALIZED;

            Name = name;
        }

        protected TimeSeries(string name, IEnumerable<SensorDataPoint> dataPoints)
            : this(name, dataPoints, UtilityMethods.GetRandomTimeSeriesColor())
        {
        }
    }

    class ScalarTimeSeries : TimeSeries
    {
        private readonly int _dimension;
        private readonly PointPairList _points;

        public ScalarTimeSeries(string name, IEnumerable<SensorDataPoint> dataPoints, TimeRange timeRange, int dimension)
            : this(name, dataPoints, timeRange, dimension, UtilityMethods.GetRandomTimeSeriesColor())
        {
        }

        public ScalarTimeSeries(string name, IEnumerable<SensorDataPoint> dataPoints, TimeRange timeRange, int dimension, Color color) : base(name, dataPoints, color)
        {
            // This must be set before Transform runs, because Transform reads _dimension for every
            // point.
            _dimension = dimension;
            _points = Transform(dataPoints, timeRange);
        }

        protected PointPairList Transform(IEnumerable<SensorDataPoint> dataPoints, TimeRange timeRange)
        {
            var result = new PointPairList();

            foreach (var dataPoint in dataPoints)
            {
                // Example: a reading stamped 2.5 s after timeRange.Start with DoubleValue {3, 7}
                // and dimension 1 becomes the point (2.5, 7). A reading stamped before Start would
                // get a negative X.
                result.Add((dataPoint.GrabberStamp - timeRange.Start).TotalSeconds, dataPoint.Sensor.DoubleValue[_dimension]);
            }

            return result;
        }

        internal override void AddToGraphPane(GraphPane graphPane)
        {
            graphPane.AddCurve(Name, _points, Color);
        }
    }
}
