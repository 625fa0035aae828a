/*
 * Extends a Windows Forms mouse event with geographic coordinates. The constructor copies button,
 * clicks, position and wheel delta from an existing event and adds longitude, latitude and
 * altitude.
 */
using System.Windows.Forms;

namespace Core.Utils.Types
{
    public class GeoMouseEventArgs : MouseEventArgs
    {
        /// <summary>
        /// Nullable, though the only constructor always assigns all three.
        /// </summary>
        public double? Longtitude { get; private set; }
        public double? Latitude { get; private set; }
        public double? Altitude { get; private set; }

        public GeoMouseEventArgs(MouseEventArgs args, double longitude, double latitude, double altitude)
            : base(args.Button, args.Clicks, args.X, args.Y, args.Delta)
        {
            this.Longtitude = longitude;
            this.Latitude = latitude;
            this.Altitude = altitude;
        }
    }
}
