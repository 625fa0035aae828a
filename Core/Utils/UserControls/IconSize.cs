namespace Core.Utils.UserControls
{
  /// <summary>
  /// Specifies a common icon size.
  /// </summary>
  public enum IconSize
  {
    /// <summary>
    /// 16x16 icons.
    /// </summary>
    Small,
    /// <summary>
    /// 32x32 icons.
    /// </summary>
    Large
  }
}
