/*
 * Graph element types add curves to a ZedGraph pane through Init. Vector builds one Scalar per
 * component and forwards Init to each one.
 */
using System.Collections.ObjectModel;
using System.Drawing;
using System.Linq;
using ZedGraph;

namespace Core.Visualizers.SensorData.SensorTypes
{
    internal abstract class SensorType
    {
        public abstract void Init(GraphPane pane);
    }

    internal class Scalar : SensorType
    {
        private readonly PointPairList _points = new PointPairList();

        public Scalar(ReadOnlyCollection<SensorDataPoint> sensorData, int idx)
        {
        }

        public override void Init(GraphPane pane)
        {
            // Adds a black curve with an empty label from this instance's point list.
            pane.AddCurve("", _points, Color.Black);
        }
    }

    internal class Vector : SensorType
    {
        private readonly int _dimension;
        private readonly System.Collections.Generic.List<Scalar> _scalars = new System.Collections.Generic.List<Scalar>();

        public Vector(ReadOnlyCollection<SensorDataPoint> sensors)
        {
            // The size comes from the first data point's first dimension, so the collection must
            // not be empty. A dimension of 3 creates Scalars for indices 0, 1 and 2.
            _dimension = sensors[0].Sensor.Dimension.ElementAt(0);
            for (int i = 0; i != _dimension; i++)
            {
                _scalars.Add(new Scalar(sensors, i));
            }
        }

        public override void Init(GraphPane pane)
        {
            foreach (Scalar scalar in _scalars)
            {
                scalar.Init(pane);
            }
        }
    }
}
