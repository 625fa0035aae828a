using System;

namespace Core.Utils.UserControls
{
  /// <summary>
  /// Specifies where certain panels are allowed to dock
  /// within their parents.
  /// </summary>
  [Flags]
  public enum AllowedDockLocation : byte
  {
    /// <summary>
    /// Panels can dock at the top of their hosts.
    /// </summary>
    Top = 1,
    /// <summary>
    /// Panels can dock at the left of their hosts.
    /// </summary>
    Left = 2,
    /// <summary>
    /// Panels can dock at the bottom of their hosts.
    /// </summary>
    Bottom = 4,
    /// <summary>
    /// Panels can dock at the right of their hosts.
    /// </summary>
    Right = 8,
    /// <summary>
    /// Panels can float.
    /// </summary>
    Floating = 16
  }
}
