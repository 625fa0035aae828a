/*
 * Two-value state for a list header: expanded or collapsed.
 */
namespace TestPanelFlyout
{
  public enum ListHeaderState
  {
    Expanded,
    Collapsed
  }
}
