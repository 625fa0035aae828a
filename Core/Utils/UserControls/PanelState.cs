namespace Core.Utils.UserControls
{
  /// <summary>
  /// Specifies whether a panel is expanded or collapsed.
  /// </summary>
  public enum PanelState
  {
    /// <summary>
    /// The panel is minimized.
    /// </summary>
    Collapsed,
    /// <summary>
    /// The panel is expanded to its normal size.
    /// </summary>
    Expanded
  }
}
