namespace Telviren.SDK.Interfaces
{
    /// <summary>
    /// The mounting offsets of the inertial unit against the camera: angles in degrees and the
    /// translation in metres.
    /// </summary>
    public interface IIMUSettings
    {
        decimal Roll { get; set; }
        decimal Pitch { get; set; }
        decimal Yaw { get; set; }
        decimal Tx { get; set; }
        decimal Ty { get; set; }
        decimal Tz { get; set; }

        /// <summary>Writes the settings to the given file.</summary>
        void Save(string path);
    }
}
