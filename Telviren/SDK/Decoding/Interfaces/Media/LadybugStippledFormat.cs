namespace Telviren.SDK.Decoding.Interfaces.Media
{
    /// <summary>
    /// The Bayer colour order of a Ladybug frame, numbered as the Ladybug SDK numbers it;
    /// STIPPLED_FORMAT means that the camera's own order applies.
    /// </summary>
    public enum LadybugStippledFormat
    {
        BGGR = 0,
        GBRG = 1,
        GRBG = 2,
        RGGB = 3,
        STIPPLED_FORMAT = 4
    }
}
