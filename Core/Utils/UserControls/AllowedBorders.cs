using System;

namespace Core.Utils.UserControls
{
  /// <summary>
  /// Specifies which borders to allow when docking
  /// panels.
  /// </summary>
  [Flags]
  public enum AllowedBorders
  {
    /// <summary>
    /// Do not allow any docking.
    /// </summary>
    None = 0,
    /// <summary>
    /// Allow docking on the top of the host.
    /// </summary>
    Top = 1,
    /// <summary>
    /// Allow docking on the left of the host.
    /// </summary>
    Left = 2,
    /// <summary>
    /// Allow docking on the bottom of the host.
    /// </summary>
    Bottom = 4,
    /// <summary>
    /// Allow docking on the right of the host.
    /// </summary>
    Right = 8,
    /// <summary>
    /// Allow docking on all sides of the host.
    /// </summary>
    All = Top | Left | Bottom | Right
  }
}
