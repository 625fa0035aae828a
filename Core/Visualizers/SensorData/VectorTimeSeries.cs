/*
 * Shows a multi-element sensor series as one scalar series per element index. All of them use the
 * inherited Color, and each is added to the pane in index order.
 */
using System.Collections.Generic;
using ZedGraph;

namespace Core.Visualizers.SensorData
{
    internal class VectorTimeSeries : TimeSeries
    {
        private readonly List<ScalarTimeSeries> _scalars = new List<ScalarTimeSeries>();

        public VectorTimeSeries(string name, IEnumerable<SensorDataPoint> dataPoints, TimeRange timeRange, int dimensions) : base(name, dataPoints)
        {
            for (int i = 0; i < dimensions; i++)
            {
                // Each component gets the full data point sequence and its own index, so a
                // dimension of 2 makes components 0 and 1.
                _scalars.Add(new ScalarTimeSeries(name, dataPoints, timeRange, i, Color));
            }
        }

        internal override void AddToGraphPane(GraphPane graphPane)
        {
            foreach (var scalarTimeSeries in _scalars)
            {
                scalarTimeSeries.AddToGraphPane(graphPane);
            }
        }
    }
}
