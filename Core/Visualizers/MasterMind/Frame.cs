namespace Core.Visualizers.MasterMind
{
    /// <summary>
    /// One route point. Latitude and longitude are decimal degrees and altitude is in meters.
    /// </summary>
    public class Frame
    {
        // Properties.
        // ************
        /// <summary>
        /// Latitude value in DD.
        /// </summary>
        public double Latitude;

        /// <summary>
        /// Longitude value in DD.
        /// </summary>
        public double Longitude;

        /// <summary>
        /// Altitude in meters.
        /// </summary>
        public double Altitude;

        // Constructors.
        // **************
        public Frame()
        { }

        public Frame(double lat, double lon, double alt)
        {
            Latitude = lat;
            Longitude = lon;
            Altitude = alt;
        }
    }
}
