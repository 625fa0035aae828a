/*
 * Serializable record for one GPS fix or generated frame, holding position, time, motion and
 * attitude values. NextFrame is the number of frames generated from this fix toward the next.
 */
using System;

namespace Core.Utils.Algorithms.GISInterpolation
{
    [Serializable]
    public class GISInterpolationPoint
    {
        private double _lat;
        private double _lon;
        public DateTime stamp { get; set; }
        public int FrameKey { get; set; }
        public int NextFrame { get; set; }

        public double Heading { get; set; }
        public double Altitude { get; set; }
        public double V { get; set; }

        public double A { get; set; }

        public double Roll { get; set; }
        public double Pitch { get; set; }
        public double Yaw { get; set; }

        public bool Original { get; set; }

        public double Lat
        {
            get { return _lat; }
            set { _lat = value; }
        }

        /// <summary>
        /// Y is a second name for Lat and X for Lon. Each pair reads and writes one shared field,
        /// so writing X or Y changes Lon or Lat.
        /// </summary>
        public double Y
        {
            get { return _lat; }
            set { _lat = value; }
        }

        public double Lon
        {
            get { return _lon; }
            set { _lon = value; }
        }

        public double X
        {
            get { return _lon; }
            set { _lon = value; }
        }
    }
}
