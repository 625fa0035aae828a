namespace Core.Utils.UserControls
{
  /// <summary>
  /// Specifies where a panel resides within a host.
  /// </summary>
  public enum DockLocation : byte
  {
    /// <summary>
    /// The panel is at the top of the host.
    /// </summary>
    Top = 1,
    /// <summary>
    /// The panel is at the left of the host.
    /// </summary>
    Left = 2,
    /// <summary>
    /// The panel is at the bottom of the host.
    /// </summary>
    Bottom = 3,
    /// <summary>
    /// The panel is at the right of the host.
    /// </summary>
    Right = 4,
    /// <summary>
    /// The panel is not docked and floats above the host.
    /// </summary>
    Floating = 5
  }
}
