namespace Core.Utils.Recognition
{
    /// <summary>
    /// A hypothesis that verifies the location of a lightpole.
    /// </summary>
    public class LightPoleLocationHypothesis : Hypothesis
    {
        /// <summary>
        /// Latitude of the light pole this hypothesis proposes, not of the camera.
        /// </summary>
        public double Lat{ get; set; }

        /// <summary>
        /// Longitude of the proposed light pole; pairs with Lat.
        /// </summary>
        public double Lon { get; set; }
    }
}
