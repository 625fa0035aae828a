/*
 * A mutable start and end pair. Duration is recomputed on every read and is negative when End is
 * before Start.
 */
using System;

namespace Core.Visualizers.SensorData
{
    internal class TimeRange
    {
        public TimeRange(DateTime start, DateTime end)
        {
            Start = start;
            End = end;
        }

        public DateTime Start { get; set; }
        public DateTime End { get; set; }
        public TimeSpan Duration
        {
            get { return End - Start; }
        }
    }
}
