using System;

namespace TestPanelFlyout
{
  /// <summary>
  /// The state a section header changed to.
  /// </summary>
  public class ListHeaderStateChangedEventArgs : EventArgs
  {
    public ListHeaderStateChangedEventArgs(ListHeaderState state)
    {
      State = state;
    }

    public ListHeaderState State { get; private set; }
  }
}
