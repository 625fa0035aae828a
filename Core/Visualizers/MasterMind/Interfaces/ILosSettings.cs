namespace Core.Visualizers.MasterMind.Interfaces {
  /// <summary>
  /// Distance bounds and heights that are read as input for line-of-sight calculation.
  /// </summary>
  public interface ILosSettings {
    /// <summary>
    /// Gets the minimum distance.
    /// </summary>
    double MinDistance { get; }

    /// <summary>
    /// Gets the maximum distance.
    /// </summary>
    double MaxDistance { get; }

    /// <summary>
    /// Gets the height of the passenger.
    /// </summary>
    double PassengerHeight { get; }

    /// <summary>
    /// Gets the height of the camera.
    /// </summary>
    double CameraHeight { get; }

    /// <summary>
    /// Gets the height of the target.
    /// </summary>
    double TargetHeight { get; }
  }
}
