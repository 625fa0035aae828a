/*
 * Pairs one sensor reading with the grabber timestamp it is plotted against. Both values are set
 * in the constructor and cannot be changed from outside.
 */
using System;
using Telviren.SDK.Interfaces.Messages.Sensors;

namespace Core.Visualizers.SensorData
{
    public class SensorDataPoint
    {
        public DateTime GrabberStamp { get; private set; }

        public ISensor Sensor { get; private set; }

        public SensorDataPoint(DateTime grabberStamp, ISensor sensor)
        {
            GrabberStamp = grabberStamp;
            Sensor = sensor;
        }
    }
}
