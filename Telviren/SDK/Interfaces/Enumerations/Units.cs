namespace Telviren.SDK.Interfaces.Enumerations
{
    /// <summary>
    /// The unit of a sensor reading.
    /// </summary>
    public enum Units
    {
        /// <summary>
        /// A value without unit, scaled to 0..1.
        /// </summary>
        NORMALIZED = 0,
        PERCENTAGE = 1
    }
}
